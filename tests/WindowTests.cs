/*
 * Opens the AssetBundle Editor window in a fresh project and checks the folders, default material,
 * tags and layers it sets up, and that CreateLayer fills one slot. A second test reopens the
 * window without its menu and checks that a scene click sets the instance again.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEditor;
using Xunit;

namespace AssetbundleEditor.Tests
{
    public class WindowTests
    {
        [Fact]
        public void OpeningTheWindowPreparesFoldersMaterialTagsAndLayers()
        {
            Editor.NewProject();
            // A scene folder named map1, so the window also creates map1's MgeoData subfolder.
            Directory.CreateDirectory(Editor.Scenes + "map1");

            Editor.Open();

            foreach (string strFolder in new[] { "0_Master/97_MeshGeneraterData", "0_Master/98_Scenes/map1/MgeoData", "0_Master/99_CustomObjects", "AssetBundle/extrasceneprefab", "AssetBundle/obstacle" })
            {
                Assert.True(Directory.Exists("Assets/" + strFolder), strFolder);
            }
            Assert.True(File.Exists("Assets/0_Master/97_MeshGeneraterData/default.mat"));
            Assert.True(File.Exists("platform/assetlabel.txt"));
            JObject tagManager = JObject.Parse(File.ReadAllText("ProjectSettings/TagManager.asset"));
            Assert.Equal(new[] { "Asphalt", "Obstacle" }, tagManager["tags"].Values<string>());
            string[] layers = tagManager["layers"].Values<string>().ToArray();
            // The tag manager keeps all 32 layer slots; the window fills slots 13, 28 and 31.
            Assert.Equal(32, layers.Length);
            Assert.Equal(("Obstacle", "ObstacleBoxCollider", "SceneMesh"), (layers[13], layers[28], layers[31]));
            Assert.Contains("[Toolbar] Bundel Setting (options: Bundel Setting, Bundel Check)", Editor.Lines);

            // A new layer takes its own slot and moves no other.
            AssetBundleEditor.CreateLayer(20, "Extra", AssetDatabase.LoadMainAssetAtPath("ProjectSettings/TagManager.asset"));
            layers = JObject.Parse(File.ReadAllText("ProjectSettings/TagManager.asset"))["layers"].Values<string>().ToArray();
            Assert.Equal(("Extra", "ObstacleBoxCollider", "SceneMesh"), (layers[20], layers[28], layers[31]));
        }

        [Fact]
        public void AWindowReopenedWithoutTheMenuTakesSceneClicks()
        {
            Editor.NewProject();
            Editor.Open("close");
            // With the static instance cleared and the window reopened through GetWindow, a scene
            // click alone must set the instance again.
            AssetBundleEditor.instance = null;

            EditorWindow.GetWindow(typeof(AssetBundleEditor));
            EditorLoop.Click(5f, 5f, 0);

            Assert.NotNull(AssetBundleEditor.instance);
        }
    }
}
