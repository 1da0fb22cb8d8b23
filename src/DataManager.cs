/*
 * Reads and writes JSON text files as UTF-8 for the editor tools, and builds a network file name.
 * Paths come from two roots: Application.dataPath with a folder appended, or a SaveFile folder
 * that GetFolderPath builds several levels above it and creates on demand. BinarySerialize and
 * BinaryDeserialize use Newtonsoft.Json, while the LoadJson methods parse with Unity's
 * JsonUtility, so a file should be read back through the library that wrote it. Folder arguments
 * are joined either by plain concatenation or by Path.Combine, and that choice decides whether a
 * leading slash is expected.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;

namespace AssetbundleEditor
{
    public class Util
    {

        /// <summary>
        /// Returns NetworkInfo_&lt;name&gt;.json, so A1 gives NetworkInfo_A1.json. Null or empty
        /// input falls back to Network.json and logs a warning.
        /// </summary>
        public static string GetNetworkFileName(string strName)
        {
            string filename = "Network.json";
            if (!string.IsNullOrEmpty(strName))
            {
                filename = "NetworkInfo_" + strName + ".json";
            }
            else
            {
                Debug.LogWarning("GetNetworkFileName: VehicleName is null pointer");
            }
            return filename;
        }
    }
    public class DataManager
    {
        #region Variable
        /// <summary>
        /// Appended directly after the climbing path in GetFolderPath; the slashes on both sides
        /// keep the segments apart.
        /// </summary>
        public const string strSaveFileFoler = @"/SaveFile/";
        #endregion VaRiable   

        #region Diserialize
        /// <summary>
        /// Despite the name, this writes JSON text. folder and filePath are concatenated onto
        /// Application.dataPath, so folder needs slashes on both ends, as in /SaveFile/.
        /// FileMode.Create replaces any existing file.
        /// </summary>
        public static void BinarySerialize<T>(T t, string folder, string filePath)
        {
            string path = Application.dataPath + folder;
            DirectoryInfo directoryInfo = new DirectoryInfo(path);
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }

            string a_Json = Newtonsoft.Json.JsonConvert.SerializeObject(t);
            System.IO.FileStream a_Stream = new System.IO.FileStream(path + filePath, System.IO.FileMode.Create);
            byte[] data = Encoding.UTF8.GetBytes(a_Json);
            a_Stream.Write(data, 0, data.Length);
            a_Stream.Close();

        }

        /// <summary>
        /// Reverse of BinarySerialize with the same path rules. FileMode.Open throws if the file
        /// does not exist.
        /// </summary>
        public static T BinaryDeserialize<T>(string folder, string filePath)
        {
            string path = Application.dataPath + folder;
            System.IO.FileStream a_Stream = new System.IO.FileStream(path + filePath, System.IO.FileMode.Open);
            byte[] data = new byte[a_Stream.Length];
            a_Stream.Read(data, 0, data.Length);
            a_Stream.Close();
            T t = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data));
            return t;
        }

        public static void CreateJsonPathFile(string folder, string fileName, string jsonData)
        {
            // Every slash is stripped so the name cannot reach into a subfolder: a/b.json becomes
            // ab.json.
            fileName = fileName.Replace("/", string.Empty);
            string filePath = Path.Combine(GetFolderPath(folder), fileName);
            Debug.Log(string.Format("Save Json File {0}", filePath));
            FileStream fileStream = new(filePath, FileMode.Create);
            byte[] data = Encoding.UTF8.GetBytes(jsonData);
            fileStream.Write(data, 0, data.Length);
            fileStream.Close();
        }

        public static void OpenFolder(string strPath)
        {
            System.Diagnostics.Process.Start(strPath);
        }

        /// <summary>
        /// Builds dataPath + /../../../../ + /SaveFile/ + folder + /, which points four directories
        /// above the Assets folder. It creates the SaveFile folder and then the subfolder if either
        /// is missing. The result ends in a slash, ready for Path.Combine with a file name.
        /// </summary>
        public static string GetFolderPath(string folder)
        {
            DirectoryInfo saveDirectoryInfo = new DirectoryInfo(Directory.GetCurrentDirectory());
            StringBuilder sb = new StringBuilder(Application.dataPath);
            sb.Append("/../../../../");
            sb.Append(strSaveFileFoler);
            DirectoryInfo directoryInfo = new DirectoryInfo(sb.ToString());
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
            sb.Append(folder);
            sb.Append("/");
            directoryInfo = new DirectoryInfo(sb.ToString());
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
            Debug.Log(string.Format("GetFolderPath {0}", sb.ToString()));
            return sb.ToString();
        }




        public static void CreateJsonFile(string folder, string filePath, string jsonData)
        {
            filePath = filePath.Replace("/", string.Empty);
            // Path.Combine discards dataPath when folder is rooted, for example when it starts
            // with a slash. So folder must be relative here, unlike in the concatenating methods.
            string path = Path.Combine(Application.dataPath, folder);
            DirectoryInfo directoryInfo = new DirectoryInfo(path);
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
            FileStream fileStream = new(Path.Combine(path, filePath), FileMode.Create);
            byte[] data = Encoding.UTF8.GetBytes(jsonData);
            fileStream.Write(data, 0, data.Length);
            fileStream.Close();
        }
        /// <summary>
        /// Writes to filePath exactly as given. No folder is created, so the directory must already
        /// exist.
        /// </summary>
        public static void CreateJsonFile(string filePath, string jsonData)
        {
            
            FileStream fileStream = new(filePath, FileMode.Create);
            byte[] data = Encoding.UTF8.GetBytes(jsonData);
            fileStream.Write(data, 0, data.Length);
            fileStream.Close();
        }
        /// <summary>
        /// Concatenates paths like BinaryDeserialize but parses with JsonUtility, so folder takes
        /// the /name/ form.
        /// </summary>
        public static T LoadJsonFile2<T>(string folder, string filePath)
        {
            FileStream fileStream = new FileStream(Application.dataPath + folder + filePath, FileMode.Open);
            byte[] data = new byte[fileStream.Length];
            fileStream.Read(data, 0, data.Length);
            fileStream.Close();
            return JsonUtility.FromJson<T>(Encoding.UTF8.GetString(data));
        }

        public static T LoadJsonPathFile<T>(string folder, string fileName)
        {
            // Uses the same slash stripping as CreateJsonPathFile, so a name saved there is found
            // again here.
            fileName = fileName.Replace("/", string.Empty);
            string filePath = Path.Combine(GetFolderPath(folder), fileName);
            Debug.Log(string.Format("Load Json File {0}", filePath));
            FileStream fileStream = new(filePath, FileMode.Open);
            byte[] data = new byte[fileStream.Length];
            fileStream.Read(data, 0, data.Length);
            fileStream.Close();
            return JsonUtility.FromJson<T>(Encoding.UTF8.GetString(data));
        }

        public static T LoadJsonFile<T>(string folder, string filePath)
        {
            return JsonUtility.FromJson<T>(LoadJsonFileToString(folder, filePath));
        }

        public static string LoadJsonFileToString(string folder, string filePath)
        {
            // Joined with Path.Combine, so folder must not begin with a slash or dataPath is
            // dropped.
            FileStream fileStream = new FileStream(Path.Combine(Application.dataPath, folder ,filePath), FileMode.Open);
            byte[] data = new byte[fileStream.Length];
            fileStream.Read(data, 0, data.Length);
            fileStream.Close();
            return Encoding.UTF8.GetString(data);
        }
        #endregion Diserialize
    }
}
