using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AssetbundleEditor.Tests
{
    public class WindowTests
    {
        [Fact]
        public void OpeningTheWindowPreparesFoldersMaterialTagsAndLayers()
        {
            Editor.NewProject();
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
            Assert.Equal(32, layers.Length);
            Assert.Equal(("Obstacle", "ObstacleBoxCollider", "SceneMesh"), (layers[13], layers[28], layers[31]));
            Assert.Contains("[Toolbar] Bundel Setting (options: Bundel Setting, Bundel Check)", Editor.Lines);
        }
    }
}
