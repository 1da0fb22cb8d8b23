using System;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

// The editor keeps static state and the current directory is the Unity project.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AssetbundleEditor.Tests
{
    /// <summary>
    /// A new Unity project in a folder of its own, and the window driven as the host example does.
    /// </summary>
    static class Editor
    {
        public const string Scenes = "Assets/0_Master/98_Scenes/";
        public const string Obstacles = "Assets/0_Master/99_CustomObjects/";

        /// <summary>Four folders deep, so that DataManager's SaveFile stays inside this project's folder.</summary>
        public static void NewProject()
        {
            Platform.bOtherPlatform = false;
            EditorLoop.OpenProject(Path.Combine(Path.GetTempPath(), "abe-tests", Guid.NewGuid().ToString("N"), "a", "b", "c", "project"));
        }

        public static void Open(params string[] actions)
        {
            EditorLoop.OpenMenu("Build/AssetBundles/AssetBundle Editor");
            Do(actions);
        }

        /// <summary>One frame per action, each answered by a control, then one plain frame.</summary>
        public static void Do(params string[] actions)
        {
            foreach (string strAction in actions)
            {
                Assert.True(EditorLoop.Frame(strAction), "no control answers " + strAction);
            }
            EditorLoop.Frame();
        }

        public static string[] Lines => EditorLoop.Lines.Select(l => l.Trim()).ToArray();

        /// <summary>The 1-based place of a fold-out entry's object among the frame's ObjectFields.</summary>
        public static int Entry(string strName)
        {
            return Array.IndexOf(Lines.Where(l => l.StartsWith("[ObjectField]")).ToArray(), "[ObjectField] GameObject: " + strName) + 1;
        }

        public static void Write(string strPath, string strText)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(strPath)));
            File.WriteAllText(strPath, strText);
        }

        /// <summary>Two floors, the second L-shaped, and two walls.</summary>
        public static void WriteMap(string strFolder)
        {
            Write(strFolder + "floor_set.json", "[{\"idx\": \"F1\", \"thickness\": 0.1, \"points\": [[0, 0], [10, 0], [10, 10], [0, 10]]},"
                + "{\"idx\": \"F2\", \"thickness\": 0.1, \"points\": [[20, 0], [30, 0], [30, 5], [25, 5], [25, 10], [20, 10]]}]");
            Write(strFolder + "wall_set.json", "[{\"idx\": \"W1\", \"thickness\": 0.2, \"height\": 3, \"points\": [[0, 0], [10, 0]]},"
                + "{\"idx\": \"W2\", \"thickness\": 0.4, \"height\": 2, \"points\": [[10, 0], [10, 10]]}]");
        }

        /// <summary>A model reaching below the ground: x -1..2, y -0.5..2, z -1..1.5.</summary>
        public static void WriteRock()
        {
            Write(Obstacles + "Rock/Rock.obj", "o Rock\nv -1 -0.5 -1\nv 2 -0.5 -1\nv 2 2 -1\nv -1 2 1.5\nf 1 2 3\nf 1 3 4\n");
        }

        public static GameObject Prefab(string strPath) => AssetDatabase.LoadAssetAtPath<GameObject>(strPath);

        public static void Equal(float x, float y, float z, Vector3 v)
        {
            Assert.Equal((x, y, z), ((float)Math.Round(v.x, 4), (float)Math.Round(v.y, 4), (float)Math.Round(v.z, 4)));
        }

        /// <summary>What the project's code printed while the action ran.</summary>
        public static string Console(Action action)
        {
            TextWriter previous = System.Console.Out;
            StringWriter writer = new StringWriter();
            System.Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(previous);
            }
            return writer.ToString();
        }
    }
}
