/*
 * Builds obstacle prefabs from the .obj models under 0_Master/99_CustomObjects through the
 * window's Obstacle panel. It checks names, layers, tags, bundle labels and the box colliders
 * fitted to each model. With an other-platform define symbol set, the panel instead adds a
 * Rigidbody, a carving NavMeshObstacle and a root BoxCollider. BoxCalcurate is also measured on
 * its own, against a moved, turned and scaled mesh and against a rotated skinned mesh.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace AssetbundleEditor.Tests
{
    /// <summary>J7 and J10: obstacle prefabs with fitted colliders, and the other-platform mode.</summary>
    public class ObstacleTests
    {
        const string Rock = "Assets/AssetBundle/obstacle/rock.prefab";

        /// <summary>
        /// Writes three models and one folder holding only a text file, so the tests can check that
        /// a folder without a model makes no prefab.
        /// </summary>
        static void CreateObstacles(params string[] actions)
        {
            Editor.NewProject();
            Editor.WriteRock();
            Editor.Write(Editor.Obstacles + "Tree/Tree.obj", "v 0 0 0\nv 1 0 0\nv 0 4 1\nf 1 2 3\n");
            // Above the ground and away from the origin: x 2..4, y 1..2, z 3..5.
            Editor.Write(Editor.Obstacles + "Crate/Crate.obj", "v 2 1 3\nv 4 1 3\nv 4 2 5\nv 2 2 5\nf 1 2 3\nf 1 3 4\n");
            // No model, only a text file.
            Editor.Write(Editor.Obstacles + "Notes/readme.txt", "notes");
            Editor.Open(actions);
        }

        [Fact]
        public void CreateBundleBuildsEachModelWithFittedBoxes()
        {
            CreateObstacles("Obstacle", "Create Bundle");

            GameObject root = Editor.Prefab(Rock);
            GameObject model = root.transform.GetChild(0).gameObject;
            // The root prefab is named in lower case after its folder, and the model under it sits
            // on layer 13, which WindowTests shows is the Obstacle layer.
            Assert.Equal(("rock", "Rock(Clone)", 13, "Obstacle"), (root.name, model.name, model.layer, model.tag));
            Assert.NotNull(model.GetComponent<MeshCollider>());
            // Raised by |vMin.y|, since the model reached 0.5 below the ground.
            Editor.Equal(0f, 0.5f, 0f, model.transform.localPosition);
            GameObject box = model.transform.GetChild(0).gameObject;
            GameObject trigger = model.transform.GetChild(1).gameObject;
            // The box's name records the model's max and min corners to two places, (2, 2, 1.5)
            // and (-1, -0.5, -1); both boxes sit on layer 28, ObstacleBoxCollider.
            Assert.Equal(("BoxColl_(2.00, 2.00, 1.50)_(-1.00, -0.50, -1.00)", 28, "BoxCollTrigger", 28), (box.name, box.layer, trigger.name, trigger.layer));
            foreach (BoxCollider collider in new[] { box.GetComponent<BoxCollider>(), trigger.GetComponent<BoxCollider>() })
            {
                // The center is the corners' midpoint, ((2 + -1) / 2, (2 + -0.5) / 2, (1.5 + -1) /
                // 2) = (0.5, 0.75, 0.25), and the size is their difference, (3, 2.5, 2.5).
                Editor.Equal(0.5f, 0.75f, 0.25f, collider.center);
                Editor.Equal(3f, 2.5f, 2.5f, collider.size);
            }
            // The measuring BoxCalcurate component must be gone from the saved prefab.
            Assert.Empty(root.GetComponentsInChildren<BoxCalcurate>());
            JObject meta = JObject.Parse(File.ReadAllText(Rock + ".meta"));
            Assert.Equal(("rock", "obstacle"), ((string)meta["assetBundleName"], (string)meta["assetBundleVariant"]));
            Assert.Equal("tree", Editor.Prefab("Assets/AssetBundle/obstacle/tree.prefab").name);
            // The bounds' span, around the crate alone; it stays where it is.
            GameObject crate = Editor.Prefab("Assets/AssetBundle/obstacle/crate.prefab").transform.GetChild(0).gameObject;
            // The crate's lowest y is 1, above the ground, so no raise is applied.
            Editor.Equal(0f, 0f, 0f, crate.transform.localPosition);
            BoxCollider[] colliders = crate.GetComponentsInChildren<BoxCollider>();
            Assert.Equal(2, colliders.Length);
            foreach (BoxCollider collider in colliders)
            {
                Editor.Equal(3f, 1.5f, 4f, collider.center);
                Editor.Equal(2f, 1f, 2f, collider.size);
            }
            // Notes holds only readme.txt, so no notes prefab is made.
            Assert.False(File.Exists("Assets/AssetBundle/obstacle/notes.prefab"));
        }

        [Fact]
        public void OtherPlatformShowsOnlyTheObstaclePanelAndAddsNavigation()
        {
            CreateObstacles();

            // A define symbol switches the editor into other-platform mode, and the window is
            // initialized again before its toolbar is checked.
            AssetBundleEditor.instance.AddDefineSymbol("SYMBOL");
            Editor.Do("Initialize");

            Assert.DoesNotContain(Editor.Lines, l => l.Contains("options: Scene, Obstacle"));
            Editor.Do("Create Bundle");
            GameObject root = Editor.Prefab(Rock);
            GameObject model = root.transform.GetChild(0).gameObject;
            Rigidbody rigidbody = root.GetComponent<Rigidbody>();
            // In this mode the root gains a heavy, damped Rigidbody with mass 100000 and drag 5.
            Assert.Equal((100000f, 5f), (rigidbody.mass, rigidbody.drag));
            NavMeshObstacle obstacle = model.GetComponent<NavMeshObstacle>();
            Assert.True(obstacle.carving);
            // The model's own vertices, in local space, without the BoxColl cube under it.
            Editor.Equal(3f, 2.5f, 2.5f, obstacle.size);
            Editor.Equal(2f, 1f, 2f, Editor.Prefab("Assets/AssetBundle/obstacle/crate.prefab").transform.GetChild(0).GetComponent<NavMeshObstacle>().size);
            // The root BoxCollider takes the rock's size but is centred at half its height, 2.5 /
            // 2 = 1.25. The model moves up by the same 1.25 in place of the 0.5 used without the
            // symbol, and gets no MeshCollider.
            Editor.Equal(3f, 2.5f, 2.5f, root.GetComponent<BoxCollider>().size);
            Editor.Equal(0f, 1.25f, 0f, root.GetComponent<BoxCollider>().center);
            Editor.Equal(0f, 1.25f, 0f, model.transform.localPosition);
            Assert.Null(model.GetComponent<MeshCollider>());
        }

        [Fact]
        public void AddDefineSymbolAddsTheSymbolOnceAndAnEmptyOneClearsTheFlag()
        {
            Editor.NewProject();
            PlayerSettings.SetScriptingDefineSymbolsForGroup(BuildTargetGroup.Standalone, "KEEP");
            Editor.Open();

            AssetBundleEditor.instance.AddDefineSymbol("SYMBOL");
            AssetBundleEditor.instance.AddDefineSymbol("SYMBOL");

            // The second call with the same symbol leaves the list unchanged, and KEEP, set
            // earlier, stays first.
            Assert.Equal("KEEP;SYMBOL", PlayerSettings.GetScriptingDefineSymbolsForGroup(BuildTargetGroup.Standalone));
            Assert.Equal((true, "SYMBOL"), (Platform.bOtherPlatform, Platform.strOtherPlatform));
            // An empty symbol clears the flag but removes nothing from the define list.
            AssetBundleEditor.instance.AddDefineSymbol("");
            Assert.False(Platform.bOtherPlatform);
            Assert.Equal("KEEP;SYMBOL", PlayerSettings.GetScriptingDefineSymbolsForGroup(BuildTargetGroup.Standalone));
        }

        /// <summary>
        /// Points a fresh BoxCalcurate at the model and runs SetBoxColl; the callers then read a
        /// BoxCollider from the measuring object.
        /// </summary>
        static BoxCalcurate Measure(GameObject model)
        {
            BoxCalcurate calcurate = new GameObject("box").AddComponent<BoxCalcurate>();
            calcurate.goParent = model;
            calcurate.SetBoxColl();
            return calcurate;
        }

        [Fact]
        public void BoxCalcurateFitsTheWorldBoundsOfAMovedTurnedAndScaledMesh()
        {
            Editor.NewProject();
            GameObject model = new GameObject("model");
            GameObject child = new GameObject("child");
            child.transform.SetParent(model.transform);
            model.transform.position = new Vector3(10f, 0f, 0f);
            child.transform.localRotation = new Quaternion(0f, 0.7071068f, 0f, 0.7071068f);
            child.transform.localScale = new Vector3(2f, 2f, 2f);
            child.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 2f, 3f) } };

            BoxCollider collider = Measure(model).GetComponent<BoxCollider>();

            // (1, 2, 3) scaled to (2, 4, 6), turned 90 degrees about y to (6, 4, -2) and moved to
            // (16, 4, -2).
            Editor.Equal(13f, 2f, -1f, collider.center);
            // World corners (10, 0, 0) and (16, 4, -2) give the center ((10 + 16) / 2, 2, -1) =
            // (13, 2, -1) and the size (6, 4, 2).
            Editor.Equal(6f, 4f, 2f, collider.size);
        }

        [Fact]
        public void BoxCalcurateTurnsASkinnedMeshByItsOwnRotation()
        {
            Editor.NewProject();
            GameObject model = new GameObject("model");
            model.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { vertices = new[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 2f, 3f) } };
            model.transform.localRotation = new Quaternion(0.7071068f, 0f, 0f, 0.7071068f);

            BoxCalcurate calcurate = Measure(model);

            // 90 degrees about x takes (x, y, z) to (x, -z, y).
            Editor.Equal(1f, 0f, 2f, calcurate.vMax);
            // The turned corners (0, 0, 0) and (1, -3, 2) give min (0, -3, 0) and max (1, 0, 2),
            // so the center is (0.5, -1.5, 1) and the size (1, 3, 2).
            Editor.Equal(0.5f, -1.5f, 1f, calcurate.GetComponent<BoxCollider>().center);
            Editor.Equal(1f, 3f, 2f, calcurate.GetComponent<BoxCollider>().size);
        }
    }
}
