/*
 * Tests for the Bundel Check tab, Build Bundle and closing the window. Each test starts a new
 * project with Editor.NewProject, writes assets, opens the window through a chain of tab and
 * button labels, and presses further buttons by label with Editor.Do. Results are then checked in
 * four places: the rendered lines in Editor.Lines, file names on disk, the assetBundleName and
 * assetBundleVariant pair in each asset's .meta JSON, and the label list in
 * platform/assetlabel.txt. The last test also checks the scene through FindObjectsOfType.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace AssetbundleEditor.Tests
{
    /// <summary>J8, J9 and J11: the Bundel Check tab, Build Bundle and closing the window.</summary>
    public class BundleCheckTests
    {
        /// <summary>A prefab and a text file with capitals directly in 98_Scenes.</summary>
        static void NewProjectWithSceneAssets()
        {
            Editor.NewProject();
            Directory.CreateDirectory(Editor.Scenes);
            PrefabUtility.SaveAsPrefabAsset(new GameObject("Sign"), Editor.Scenes + "Sign.prefab");
            File.WriteAllText(Editor.Scenes + "Notes.txt", "notes");
        }

        /// <summary>
        /// Labels are kept as one '/'-separated string, so a trailing slash gives an empty last
        /// entry: "boulder/" splits into "boulder" and "".
        /// </summary>
        static string[] Labels => File.ReadAllText("platform/assetlabel.txt").Split('/');

        static (string, string) Bundle(string strPath)
        {
            // The .meta file is read as JSON; a missing key gives null in either half of the
            // returned pair.
            JObject meta = JObject.Parse(File.ReadAllText(strPath + ".meta"));
            return ((string)meta["assetBundleName"], (string)meta["assetBundleVariant"]);
        }

        [Fact]
        public void NoneSetAssetAddsLabelsOnceAndNamesTheBundles()
        {
            NewProjectWithSceneAssets();
            Editor.Open("Bundel Check", "None Set Asset", "Scene Column");
            // The count of 2 matches the two assets written by NewProjectWithSceneAssets.
            Assert.Equal(2, Editor.Lines.Count(l => l == "[Button] Name to Label Add"));

            Editor.Do("Name to Label Add");

            // After one press, exactly one of the two names is in the label list.
            Assert.Single(Labels, l => l == "sign" || l == "notes");
            // Pressing twice and then finding each name only once shows that labels are not
            // duplicated.
            Editor.Do("All Name Add BundleName", "All Name Add BundleName");
            Assert.Equal((1, 1), (Labels.Count(l => l == "sign"), Labels.Count(l => l == "notes")));
            Editor.Do("All Name to BundleName");
            // The bundle name is the lower-cased asset name and the variant is "scene".
            Assert.Equal(("sign", "scene"), Bundle(Editor.Scenes + "Sign.prefab"));
            Assert.Equal(("notes", "scene"), Bundle(Editor.Scenes + "Notes.txt"));
        }

        [Fact]
        public void UpperToLowerRenamesTheFilesInsideAssets()
        {
            NewProjectWithSceneAssets();

            Editor.Open("Bundel Check", "Scene Column", "Asset Name Upper to Lower Delete");

            // .meta files are filtered out and the rest sorted, so the check covers only the
            // renamed assets.
            Assert.Equal(new[] { "notes.txt", "sign.prefab" }, Directory.GetFiles(Editor.Scenes).Select(Path.GetFileName).Where(f => !f.EndsWith(".meta")).OrderBy(f => f));
            Assert.Equal("sign", Editor.Prefab(Editor.Scenes + "sign.prefab").name);
            Assert.Contains("[ObjectField] sign.prefab: sign", Editor.Lines);
        }

        [Fact]
        public void SetAssetPopupGivesTheEntryThePickedBundle()
        {
            Editor.NewProject();
            Editor.WriteRock();
            Editor.Write("platform/assetlabel.txt", "boulder/");
            // The label file holds only "boulder", so that is the one real entry the Set Asset
            // popup can offer for rock.prefab.
            Editor.Open("Obstacle", "Create Bundle", "Initialize", "Bundel Check", "Set Asset", "obstacle Column");
            Assert.Contains("[ObjectField] rock.prefab: rock", Editor.Lines);

            Editor.Do("boulder");

            Assert.Equal(("boulder", "obstacle"), Bundle("Assets/AssetBundle/obstacle/rock.prefab"));
        }

        [Fact]
        public void BuildBundleWritesTheBundlesForTheActiveTarget()
        {
            Editor.NewProject();
            Editor.WriteRock();
            Editor.Open("Obstacle", "Create Bundle", "Build Bundle");

            // With the default Windows target, bundles go to win_extra, and the file is named
            // "name.variant" and lists the asset path.
            Assert.Equal(new[] { "Assets/AssetBundle/obstacle/rock.prefab" }, File.ReadAllLines("C:/ExtraAssetBundle/win_extra/rock.obstacle"));
            // Only the active build target changes between the two builds, so the change of folder
            // from win_extra to lin_extra comes from that target alone.
            EditorUserBuildSettings.SwitchActiveBuildTarget(BuildTargetGroup.Android, BuildTarget.Android);
            Editor.Do("Build Bundle");
            Assert.Equal(new[] { "Assets/AssetBundle/obstacle/rock.prefab" }, File.ReadAllLines("C:/ExtraAssetBundle/lin_extra/rock.obstacle"));
        }

        [Fact]
        public void ClosingTheWindowDestroysTheObjectsTheEditorsPlaced()
        {
            Editor.NewProject();
            Editor.WriteRock();
            Editor.Open("Obstacle", "Create Bundle");
            Assert.Contains(Object.FindObjectsOfType<GameObject>(), go => go.name == "rock");
            // An object the window did not create; it must survive the close.
            new GameObject("user");

            Editor.Do("close");

            // Single throws unless exactly one game object is left, so every object the editors
            // placed, including rock, must be gone.
            Assert.Equal("user", Object.FindObjectsOfType<GameObject>().Single().name);
            // The == here is the stub's null-aware operator, so a destroyed instance also counts
            // as null.
            Assert.True(AssetBundleEditor.instance == null);
        }
    }
}
