/*
 * Drives the AssetBundle Editor window to build floor and wall meshes from the map that
 * Editor.WriteMap writes, and checks the saved mesh assets, their prefabs and the scene objects
 * left behind. A second map folder then checks that only the chosen map gets a bundle folder. A
 * second test checks that a missing wall_set.json is logged as an error and nothing is saved.
 */
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.ProBuilder;
using Xunit;

namespace AssetbundleEditor.Tests
{
    /// <summary>J2: map meshes from floor_set.json and wall_set.json.</summary>
    public class MapTests
    {
        const string Data = "Assets/0_Master/97_MeshGeneraterData/map1/";
        const string Scene = Editor.Scenes + "map1/";

        static (float, float, float)[] Vertices(string strAsset)
        {
            return Rounded(AssetDatabase.LoadAssetAtPath<Mesh>(Scene + strAsset).vertices);
        }

        /// <summary>
        /// Rounds to four places so that float noise in values such as 10 ± 0.2 still compares
        /// equal.
        /// </summary>
        static (float, float, float)[] Rounded(Vector3[] vertices)
        {
            return vertices.Select(v => ((float)System.Math.Round(v.x, 4), (float)System.Math.Round(v.y, 4), (float)System.Math.Round(v.z, 4))).ToArray();
        }

        [Fact]
        public void MeshGenerateSavesAMeshAndPrefabForEachFloorAndWall()
        {
            Editor.NewProject();
            Editor.WriteMap(Data);

            Editor.Open("map1#1", "Mesh Generate");

            Assert.Equal(new[] { (0f, 0f, 0f), (10f, 0f, 0f), (10f, 0f, 10f), (0f, 0f, 10f) }, Vertices("floor_0.asset"));
            Assert.Equal(new[] { (20f, 0f, 0f), (30f, 0f, 0f), (30f, 0f, 5f), (25f, 0f, 5f), (25f, 0f, 10f), (20f, 0f, 10f) }, Vertices("floor_1.asset"));
            // The footprint start-n, end-n, end+n, start+n with n = (-d.z, 0, d.x) * thickness / 2,
            // then the same raised to the wall's height.
            Assert.Equal(new[] { (0f, 0f, -0.1f), (10f, 0f, -0.1f), (10f, 0f, 0.1f), (0f, 0f, 0.1f), (0f, 3f, -0.1f), (10f, 3f, -0.1f), (10f, 3f, 0.1f), (0f, 3f, 0.1f) }, Vertices("wall_0.asset"));
            // W2 runs from (10, 0) to (10, 10) with thickness 0.4, so the unit direction (0, 0, 1)
            // gives n = (-0.2, 0, 0) and start-n = (10.2, 0, 0) leads the list; height 2 sets the
            // top ring.
            Assert.Equal(new[] { (10.2f, 0f, 0f), (10.2f, 0f, 10f), (9.8f, 0f, 10f), (9.8f, 0f, 0f), (10.2f, 2f, 0f), (10.2f, 2f, 10f), (9.8f, 2f, 10f), (9.8f, 2f, 0f) }, Vertices("wall_1.asset"));
            foreach (string strName in new[] { "floor_0", "floor_1", "wall_0", "wall_1" })
            {
                GameObject prefab = Editor.Prefab(Scene + strName + ".prefab");
                // Each prefab must keep the same vertices as its saved mesh asset, the material
                // named "default" and a MeshCollider, without a ProBuilderMesh.
                Assert.Equal(Vertices(strName + ".asset"), Rounded(prefab.GetComponent<MeshFilter>().sharedMesh.vertices));
                Assert.Equal("default", prefab.GetComponent<MeshRenderer>().sharedMaterial.name);
                Assert.NotNull(prefab.GetComponent<MeshCollider>());
                Assert.Null(prefab.GetComponent<ProBuilderMesh>());
            }
            Assert.True(Directory.Exists("Assets/AssetBundle/extrasceneprefab/map1"));
            // The four generated objects stay in the scene until Mesh Clear removes all of them.
            Assert.Equal(4, Object.FindObjectsOfType<GameObject>().Length);

            Editor.Do("Mesh Clear");

            Assert.Empty(Object.FindObjectsOfType<GameObject>());

            // The map listed second, whichever folder that is, gets its own bundle folder.
            Editor.WriteMap("Assets/0_Master/97_MeshGeneraterData/map2/");
            Editor.Do("Initialize");
            // The popup line reads like "(options: a, b)", so the second option is split off and
            // its closing parenthesis trimmed; the map1 bundle folder is then deleted so the check
            // sees only the new one.
            string strMap = Editor.Lines.First(l => l.StartsWith("[Popup]")).Split(", ")[1].TrimEnd(')');
            Directory.Delete("Assets/AssetBundle/extrasceneprefab/map1");
            Editor.Do(strMap + "#1", "Mesh Generate");
            Assert.Equal(new[] { strMap }, Directory.GetDirectories("Assets/AssetBundle/extrasceneprefab").Select(Path.GetFileName));
        }

        [Fact]
        public void MeshGenerateWithoutWallSetLogsAnErrorAndSavesNothing()
        {
            Editor.NewProject();
            Editor.WriteMap(Data);
            File.Delete(Data + "wall_set.json");

            // Nothing is selected, yet map1's scene folder is checked, so Mesh Generate is
            // expected to act on map1; the missing file appears as a logged error and is not
            // thrown.
            string strLog = Editor.Console(() => Editor.Open("Mesh Generate"));

            Assert.Contains("Error: System.IO.FileNotFoundException", strLog);
            Assert.Empty(Directory.GetFiles(Scene));
        }
    }
}
