// Stand-in for Unity (UnityEngine): Application, Debug, JsonUtility and Resources, only the
// members that src/ calls.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        IPhonePlayer,
        Android,
        WebGLPlayer,
        LinuxEditor,
    }

    public static class Application
    {
        /// <summary>The absolute Assets folder of the project, the current directory.</summary>
        public static string dataPath => Directory.GetCurrentDirectory().Replace('\\', '/') + "/Assets";

        /// <summary>This stand-in is the editor.</summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxEditor;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Hands on to Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public static class Resources
    {
        /// <summary>Assets/Resources/&lt;path&gt;.* when present, else null.</summary>
        public static Object Load(string path)
        {
            string strFolder = Application.dataPath + "/Resources/";
            string strFile = Directory.Exists(strFolder) ? Directory.GetFiles(strFolder, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta")) : null;
            return strFile == null ? null : UnityEditor.AssetDatabase.LoadAssetAtPath<Object>("Assets/Resources/" + Path.GetFileName(strFile));
        }
    }
}
