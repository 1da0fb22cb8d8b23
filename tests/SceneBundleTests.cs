/*
 * Builds map1's meshes, presses Create Bundle for that map and opens its fold-out, then changes
 * tags, object types and colliders per entry. It picks the ego start point with scene clicks and
 * checks what SaveAsset writes into the map1 bundle folder. Other tests check that the button is
 * missing without a scene folder, that a miss or a right click sets nothing, and that a mesh
 * without a collider is offered Add Mesh Collider.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

namespace AssetbundleEditor.Tests
{
    /// <summary>J3-J6: a scene bundle, its meshes' tags and colliders, the ego start pose, SaveAsset.</summary>
    public class SceneBundleTests
    {
        const string Bundle = "Assets/AssetBundle/extrasceneprefab/map1/";

        /// <summary>J2's meshes of map1 and a MgeoData file, with "Create Bundle" pressed and the fold-out open.</summary>
        static void CreateBundle()
        {
            Editor.NewProject();
            Editor.WriteMap("Assets/0_Master/97_MeshGeneraterData/map1/");
            Editor.Write(Editor.Scenes + "map1/MgeoData/links.txt", "mgeo");
            Editor.Open("Mesh Generate", "map1#2", "Create Bundle", "map1#3");
        }

        [Fact]
        public void SceneBundleKeepsTagsCollidersAndTheEgoStartPose()
        {
            CreateBundle();
            JObject meta = JObject.Parse(File.ReadAllText("Assets/AssetBundle/extrasceneprefab/map1.meta"));
            Assert.Equal(("map1", "extramap"), ((string)meta["assetBundleName"], (string)meta["assetBundleVariant"]));

            // Editor.Entry turns a mesh name into its 1-based place in the fold-out, so each
            // action targets that entry; wall_0 becomes an Obstacle and its tag is then attached
            // to wall_1.
            Editor.Do($"Object Type=Obstacle#{Editor.Entry("wall_0")}", $"Tag Copy#{Editor.Entry("wall_0")}", $"Tag Attach#{Editor.Entry("wall_1")}", $"MeshCollider Convex#{Editor.Entry("floor_1")}");
            Editor.Do("scene:5,5");
            // (5, 0) lies on wall_0, now tagged Obstacle, so the start point set by the floor
            // click stays.
            Editor.Do("scene:5,0");

            Assert.Contains("[Vector3Field] Ego Start Position: (5.00, 1.00, 5.00)", Editor.Lines);
            GameObject marker = Object.FindObjectsOfType<GameObject>().Single(go => go.name == "Cube");
            Editor.Equal(5f, 1f, 5f, marker.transform.position);
            // The marker cube is placed at the start point and its material has full red.
            Assert.Equal(1f, marker.GetComponent<MeshRenderer>().sharedMaterial.color.r);

            Editor.Do("SaveAsset");

            Assert.Equal("mgeo", File.ReadAllText(Bundle + "links.txt"));
            // startpoint.txt holds the start point and the rotation, each formatted to two places.
            Assert.Equal("StartPoint:(5.00, 1.00, 5.00)\nStartRotation:(0.00, 0.00, 0.00)\n", File.ReadAllText(Bundle + "startpoint.txt"));
            foreach (var (strName, strTag, bConvex) in new[] { ("floor_0", "Asphalt", false), ("floor_1", "Asphalt", true), ("wall_0", "Obstacle", false), ("wall_1", "Obstacle", false) })
            {
                GameObject prefab = Editor.Prefab(Bundle + strName + ".prefab");
                GameObject mesh = prefab.transform.GetChild(0).gameObject;
                // Each saved prefab wraps its mesh as the first child on layer 31, SceneMesh;
                // wall_1 has Obstacle from Tag Attach and floor_1 alone is convex.
                Assert.Equal((strName, strName, strTag, 31), (prefab.name, mesh.name, mesh.tag, mesh.layer));
                Assert.Equal(bConvex, mesh.GetComponent<MeshCollider>().convex);
            }

            Editor.Do("close");

            // Closing the window removes every scene object.
            Assert.Empty(Object.FindObjectsOfType<GameObject>());
        }

        [Fact]
        public void CreateBundleIsNotOfferedWithoutASceneFolder()
        {
            Editor.NewProject();
            Editor.WriteMap("Assets/0_Master/97_MeshGeneraterData/map1/");
            Editor.Open();

            // Without a 98_Scenes/map1 folder, no control answers Create Bundle and no bundle
            // folder is made.
            Assert.False(EditorLoop.Frame("Create Bundle"));
            Assert.Empty(Directory.GetDirectories("Assets/AssetBundle/extrasceneprefab"));
        }

        [Fact]
        public void SetViewPointIgnoresAMissAnotherTagAndARightClick()
        {
            CreateBundle();
            Editor.Do($"Object Type=Obstacle#{Editor.Entry("wall_0")}");

            Editor.Do("scene:50,50", "scene:5,0");
            // Button 1, a right click, on a floor point.
            EditorLoop.Click(5f, 5f, 1);
            Editor.Do();

            Assert.Contains("[Vector3Field] Ego Start Position: (0.00, 0.00, 0.00)", Editor.Lines);
            Assert.DoesNotContain(Object.FindObjectsOfType<GameObject>(), go => go.name == "Cube");
        }

        [Fact]
        public void AMeshWhoseColliderWasRemovedOffersAddMeshCollider()
        {
            CreateBundle();
            GameObject wall = Object.FindObjectsOfType<GameObject>().First(go => go.name == "wall_0" && go.transform.parent != null);
            Object.DestroyImmediate(wall.GetComponent<MeshCollider>());

            Editor.Do("Add Mesh Collider");

            Assert.NotNull(wall.GetComponent<MeshCollider>());
        }
    }
}
