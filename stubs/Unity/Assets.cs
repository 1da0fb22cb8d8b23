// Stand-in for Unity (UnityEditor): assets on disk, prefabs and asset importers, only the members
// that src/ calls. Assets are kept in the stand-in's own plain JSON; .obj models are read, .fbx is not.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public enum InteractionMode
    {
        AutomatedAction,
        UserAction,
    }

    public static class AssetDatabase
    {
        /// <summary>The file of a project path; '\' is read as '/'.</summary>
        internal static string FullPath(string path) => Path.Combine(Directory.GetCurrentDirectory(), path.Replace('\\', '/'));

        public static void CreateAsset(Object asset, string path)
        {
            asset.name = Path.GetFileNameWithoutExtension(path);
            asset.m_strAssetPath = path;
            File.WriteAllText(FullPath(path), AssetFile.WriteAsset(asset).ToString());
        }

        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            string strFile = FullPath(assetPath);
            if (!File.Exists(strFile))
            {
                return null;
            }
            // Files other than .prefab, .asset, .mat and .obj load as a plain Object, so an .fbx
            // model asked for as a GameObject gives null here, unlike Unity, which imports the
            // model and returns it as a GameObject.
            Object asset = Path.GetExtension(strFile).ToLowerInvariant() switch
            {
                ".prefab" => AssetFile.ReadGameObject(JObject.Parse(File.ReadAllText(strFile)), false),
                ".asset" or ".mat" => AssetFile.ReadAsset(JObject.Parse(File.ReadAllText(strFile))),
                ".obj" => AssetFile.ReadObj(strFile),
                _ => new Object(),
            };
            asset.name = Path.GetFileNameWithoutExtension(strFile);
            asset.m_strAssetPath = assetPath;
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static T LoadAssetAtPath<T>(string assetPath) where T : Object => (T)LoadAssetAtPath(assetPath, typeof(T));

        public static Object LoadMainAssetAtPath(string assetPath) => LoadAssetAtPath(assetPath, typeof(Object));

        public static string[] GetLabels(Object obj) => AssetFile.Meta(obj.m_strAssetPath)["labels"]?.ToObject<string[]>() ?? new string[0];

        /// <summary>The asset's own bundle name or its nearest folder's; "" when none.</summary>
        public static string GetImplicitAssetBundleName(string assetPath) => AssetFile.Bundle(assetPath)?.Item1 ?? string.Empty;

        /// <summary>"name.variant" of every bundle named in a .meta file under Assets.</summary>
        public static string[] GetAllAssetBundleNames()
        {
            return Directory.GetFiles(Application.dataPath, "*.meta", SearchOption.AllDirectories)
                .Select(f => AssetFile.Meta(f.Substring(0, f.Length - 5)))
                .Where(m => !string.IsNullOrEmpty((string)m["assetBundleName"]))
                .Select(m => AssetFile.BundleFile((string)m["assetBundleName"], (string)m["assetBundleVariant"]))
                .Distinct().OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// This stub does nothing here, unlike Unity, whose Refresh imports the assets that changed
        /// on disk.
        /// </summary>
        public static void Refresh()
        {
        }
    }

    public class AssetImporter : Object
    {
        string m_strPath;

        /// <summary>Null for a path that is not on disk.</summary>
        public static AssetImporter GetAtPath(string path)
        {
            string strFile = AssetDatabase.FullPath(path);
            // This stub always returns a plain AssetImporter, unlike Unity, which returns the
            // importer of the asset's kind, such as a ModelImporter for a model.
            return File.Exists(strFile) || Directory.Exists(strFile) ? new AssetImporter { m_strPath = path } : null;
        }

        /// <summary>Writes the bundle, in lower case as Unity keeps it, into the .meta file beside the asset.</summary>
        public void SetAssetBundleNameAndVariant(string assetBundleName, string assetBundleVariant)
        {
            JObject meta = AssetFile.Meta(m_strPath);
            meta["assetBundleName"] = assetBundleName.ToLowerInvariant();
            meta["assetBundleVariant"] = assetBundleVariant.ToLowerInvariant();
            File.WriteAllText(AssetDatabase.FullPath(m_strPath) + ".meta", meta.ToString());
        }
    }

    public static class PrefabUtility
    {
        /// <summary>Refuses a path that is not inside Assets, as Unity does.</summary>
        public static GameObject SaveAsPrefabAsset(GameObject instanceRoot, string assetPath)
        {
            if (!assetPath.Replace('\\', '/').StartsWith("Assets/"))
            {
                Debug.LogError("Can't save a prefab outside the Assets folder: " + assetPath);
                return null;
            }
            File.WriteAllText(AssetDatabase.FullPath(assetPath), AssetFile.Write(instanceRoot).ToString());
            return AssetDatabase.LoadAssetAtPath<GameObject>(assetPath);
        }

        /// <summary>
        /// This stub ignores the interaction mode and only saves the prefab, unlike Unity, which
        /// also connects the scene object to the new prefab asset.
        /// </summary>
        public static GameObject SaveAsPrefabAssetAndConnect(GameObject instanceRoot, string assetPath, InteractionMode action)
        {
            return SaveAsPrefabAsset(instanceRoot, assetPath);
        }
    }

    /// <summary>The stand-in's plain JSON for game objects, meshes, materials and .meta files.</summary>
    internal static class AssetFile
    {
        /// <summary>The object tree: names, layers, tags, transforms and each component's public fields.</summary>
        internal static JObject Write(GameObject go)
        {
            Transform transform = go.transform;
            return new JObject
            {
                ["name"] = go.name,
                ["layer"] = go.layer,
                ["tag"] = go.m_strTag,
                ["isStatic"] = go.isStatic,
                ["localPosition"] = JToken.FromObject(transform.localPosition),
                ["localRotation"] = JToken.FromObject(transform.localRotation),
                ["localScale"] = JToken.FromObject(transform.localScale),
                ["components"] = new JArray(go.m_listComponent.Skip(1).Select(c => new JObject(Fields(c.GetType())
                    .Where(f => Storable(f.FieldType) && f.GetValue(c) != null)
                    .Select(f => new JProperty(f.Name, f.GetValue(c) is Object asset ? WriteAsset(asset) : JToken.FromObject(f.GetValue(c))))
                    .Prepend(new JProperty("type", c.GetType().FullName))))),
                ["children"] = new JArray(transform.m_listChild.Select(child => Write(child.gameObject))),
            };
        }

        internal static GameObject ReadGameObject(JObject data, bool bInScene)
        {
            GameObject go = new GameObject((string)data["name"], bInScene)
            {
                layer = (int)data["layer"],
                m_strTag = (string)data["tag"],
                isStatic = (bool)data["isStatic"],
            };
            go.transform.localPosition = data["localPosition"].ToObject<Vector3>();
            go.transform.localRotation = data["localRotation"].ToObject<Quaternion>();
            go.transform.localScale = data["localScale"].ToObject<Vector3>();
            foreach (JObject jo in data["components"])
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType((string)jo["type"])).First(t => t != null);
                Component component = go.Attach(type);
                foreach (FieldInfo field in Fields(type).Where(f => jo[f.Name] != null))
                {
                    field.SetValue(component, typeof(Object).IsAssignableFrom(field.FieldType) ? ReadAsset((JObject)jo[field.Name]) : jo[field.Name].ToObject(field.FieldType));
                }
            }
            foreach (JObject child in data["children"])
            {
                ReadGameObject(child, bInScene).transform.Reparent(go.transform);
            }
            return go;
        }

        static FieldInfo[] Fields(Type type) => type.GetFields(BindingFlags.Public | BindingFlags.Instance);

        static bool Storable(Type type) => type.IsValueType || type == typeof(string) || type == typeof(Mesh) || type == typeof(Material);

        /// <summary>A mesh with its vertices inline, or a material with its colour and asset path.</summary>
        internal static JObject WriteAsset(Object asset)
        {
            JObject data = new JObject { ["type"] = asset.GetType().Name, ["name"] = asset.name, ["path"] = asset.m_strAssetPath };
            if (asset is Mesh mesh)
            {
                data["vertices"] = JToken.FromObject(mesh.vertices);
                data["triangles"] = JToken.FromObject(mesh.triangles);
            }
            else if (asset is Material material)
            {
                data["shader"] = material.shader?.name;
                data["color"] = JToken.FromObject(material.color);
            }
            return data;
        }

        internal static Object ReadAsset(JObject data)
        {
            Object asset = (string)data["type"] switch
            {
                "Mesh" => new Mesh { vertices = data["vertices"].ToObject<Vector3[]>(), triangles = data["triangles"].ToObject<int[]>() },
                "Material" => new Material(Shader.Find((string)data["shader"])) { color = data["color"].ToObject<Color>() },
                _ => new Object(),
            };
            asset.name = (string)data["name"];
            asset.m_strAssetPath = (string)data["path"];
            return asset;
        }

        /// <summary>A Wavefront model as one game object with a MeshFilter and a MeshRenderer.</summary>
        internal static GameObject ReadObj(string strFile)
        {
            Mesh mesh = new Mesh { name = Path.GetFileNameWithoutExtension(strFile) };
            var vertices = new System.Collections.Generic.List<Vector3>();
            var triangles = new System.Collections.Generic.List<int>();
            // Only vertex positions and face vertex indices are read, so normals, texture
            // coordinates and materials in the file are dropped, unlike Unity's model importer,
            // which keeps them.
            foreach (string[] words in File.ReadLines(strFile).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                if (words.Length > 3 && words[0] == "v")
                {
                    float[] f = words.Skip(1).Take(3).Select(w => float.Parse(w, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    vertices.Add(new Vector3(f[0], f[1], f[2]));
                }
                else if (words.Length > 3 && words[0] == "f")
                {
                    int[] index = words.Skip(1).Select(w => int.Parse(w.Split('/')[0]) - 1).ToArray();
                    triangles.AddRange(Enumerable.Range(1, index.Length - 2).SelectMany(i => new[] { index[0], index[i], index[i + 1] }));
                }
            }
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            GameObject go = new GameObject(mesh.name, false);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>();
            return go;
        }

        /// <summary>The .meta file beside an asset or folder; empty when it has none.</summary>
        internal static JObject Meta(string assetPath)
        {
            string strFile = assetPath == null ? null : AssetDatabase.FullPath(assetPath) + ".meta";
            return strFile != null && File.Exists(strFile) ? JObject.Parse(File.ReadAllText(strFile)) : new JObject();
        }

        /// <summary>The bundle name and variant of the asset or of its nearest folder that has one.</summary>
        internal static Tuple<string, string> Bundle(string assetPath)
        {
            for (string strPath = assetPath.Replace('\\', '/').TrimEnd('/'); !string.IsNullOrEmpty(strPath); strPath = Path.GetDirectoryName(strPath))
            {
                JObject meta = Meta(strPath);
                if (!string.IsNullOrEmpty((string)meta["assetBundleName"]))
                {
                    return Tuple.Create((string)meta["assetBundleName"], (string)meta["assetBundleVariant"]);
                }
            }
            return null;
        }

        internal static string BundleFile(string strName, string strVariant) => string.IsNullOrEmpty(strVariant) ? strName : strName + "." + strVariant;
    }
}
