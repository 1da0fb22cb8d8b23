// Stand-in for Unity (UnityEditor): ProjectSettings (tags, layers, define symbols), build settings
// and BuildPipeline, only the members that src/ calls. No real bundle format is written.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    /// <summary>The files of ProjectSettings/, in the stand-in's plain JSON.</summary>
    internal static class ProjectSettings
    {
        internal static string FileOf(string strName) => "ProjectSettings/" + strName + ".asset";

        /// <summary>A new project's TagManager has no tags and Unity's built-in names in layers 0-7.</summary>
        internal static JObject Read(string strName)
        {
            string strFile = AssetDatabase.FullPath(FileOf(strName));
            if (File.Exists(strFile))
            {
                return JObject.Parse(File.ReadAllText(strFile));
            }
            string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
            return strName == "TagManager" ? new JObject { ["tags"] = new JArray(), ["layers"] = new JArray(layers.Concat(Enumerable.Repeat("", 24))) } : new JObject();
        }

        internal static void Write(string strName, JObject data)
        {
            Directory.CreateDirectory(AssetDatabase.FullPath("ProjectSettings"));
            File.WriteAllText(AssetDatabase.FullPath(FileOf(strName)), data.ToString());
        }
    }

    public class SerializedObject
    {
        readonly string m_strPath;
        readonly JObject m_data;

        public SerializedObject(Object obj)
        {
            m_strPath = obj.m_strAssetPath;
            m_data = JObject.Parse(File.ReadAllText(AssetDatabase.FullPath(m_strPath)));
        }

        public SerializedProperty FindProperty(string propertyPath) => new SerializedProperty((JArray)m_data[propertyPath], -1);

        /// <summary>Writes the file; layers keep their 32 slots.</summary>
        public bool ApplyModifiedProperties()
        {
            // Here the file is always written and true is returned, unlike Unity, which returns
            // false when nothing changed.
            if (m_data["layers"] is JArray layers)
            {
                while (layers.Count > 32)
                {
                    layers.RemoveAt(32);
                }
            }
            File.WriteAllText(AssetDatabase.FullPath(m_strPath), m_data.ToString());
            return true;
        }

        /// <summary>
        /// Empty here: the data is read only once, in the constructor, unlike Unity, where Update
        /// refreshes it from the object.
        /// </summary>
        public void Update()
        {
        }
    }

    /// <summary>A string array of a settings file, or one element of it.</summary>
    public class SerializedProperty
    {
        readonly JArray m_array;
        readonly int m_iIndex;

        internal SerializedProperty(JArray array, int iIndex)
        {
            m_array = array;
            m_iIndex = iIndex;
        }

        public int arraySize
        {
            get => m_array.Count;
            set
            {
                while (m_array.Count > value)
                {
                    m_array.RemoveAt(m_array.Count - 1);
                }
                while (m_array.Count < value)
                {
                    m_array.Add("");
                }
            }
        }

        /// <summary>Inserts a copy of the element at that index (an empty one past the end).</summary>
        public void InsertArrayElementAtIndex(int index) => m_array.Insert(index, index < m_array.Count ? m_array[index].DeepClone() : "");

        public SerializedProperty GetArrayElementAtIndex(int index) => new SerializedProperty(m_array, index);

        public string stringValue
        {
            get => (string)m_array[m_iIndex];
            set => m_array[m_iIndex] = value;
        }
    }

    public enum BuildTarget
    {
        StandaloneWindows64,
        StandaloneLinux64,
        Android,
    }

    public enum BuildTargetGroup
    {
        Standalone,
        Android,
    }

    public enum BuildAssetBundleOptions
    {
        None,
    }

    public static class EditorUserBuildSettings
    {
        public static BuildTarget activeBuildTarget { get; private set; } = BuildTarget.StandaloneWindows64;
        public static BuildTargetGroup selectedBuildTargetGroup = BuildTargetGroup.Standalone;

        public static bool SwitchActiveBuildTarget(BuildTargetGroup targetGroup, BuildTarget target)
        {
            // targetGroup is ignored and the switch always succeeds here; Unity returns false when
            // the target cannot be switched to.
            activeBuildTarget = target;
            return true;
        }
    }

    /// <summary>Define symbols are kept per build target group in ProjectSettings/ProjectSettings.asset.</summary>
    public static class PlayerSettings
    {
        public static string GetScriptingDefineSymbolsForGroup(BuildTargetGroup targetGroup)
        {
            return (string)ProjectSettings.Read("ProjectSettings")["scriptingDefineSymbols"]?[targetGroup.ToString()] ?? string.Empty;
        }

        /// <summary>Empty entries are dropped, as Unity does.</summary>
        public static void SetScriptingDefineSymbolsForGroup(BuildTargetGroup targetGroup, string defines)
        {
            JObject settings = ProjectSettings.Read("ProjectSettings");
            JObject symbols = settings["scriptingDefineSymbols"] as JObject ?? new JObject();
            symbols[targetGroup.ToString()] = string.Join(";", defines.Split(';').Select(d => d.Trim()).Where(d => d.Length > 0));
            settings["scriptingDefineSymbols"] = symbols;
            ProjectSettings.Write("ProjectSettings", settings);
        }
    }

    public static class BuildPipeline
    {
        /// <summary>One file per "name.variant" in the output folder, listing the assets the bundle holds.</summary>
        public static void BuildAssetBundles(string outputPath, BuildAssetBundleOptions options, BuildTarget targetPlatform)
        {
            // Returns nothing and writes no manifest files here, unlike Unity, which returns an
            // AssetBundleManifest.
            var bundles = Directory.GetFiles(Application.dataPath, "*", SearchOption.AllDirectories)
                .Where(f => !f.EndsWith(".meta"))
                .Select(f => "Assets" + f.Replace('\\', '/').Substring(Application.dataPath.Length))
                .Select(path => new { path, bundle = AssetFile.Bundle(path) })
                .Where(a => a.bundle != null)
                .GroupBy(a => AssetFile.BundleFile(a.bundle.Item1, a.bundle.Item2));
            foreach (var bundle in bundles)
            {
                File.WriteAllLines(Path.Combine(outputPath, bundle.Key), bundle.Select(a => a.path).OrderBy(p => p, System.StringComparer.Ordinal));
            }
        }
    }
}
