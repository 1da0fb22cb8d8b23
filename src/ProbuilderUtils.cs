using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace AssetbundleEditor
{
    /// <summary>
    /// Helpers of the map builders: reading map data and shaping wall footprints for ProBuilder.
    /// </summary>
    public class ProbuilderUtils
    {
        /// <summary>
        /// Reads path + ".json" as a JSON array of T. Newtonsoft is used because JsonUtility cannot
        /// read the nested point lists of MGeoData.
        /// </summary>
        public static List<T> LoadJsonFile<T>(string path)
        {
            return JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(path + ".json"));
        }

        /// <summary>
        /// The footprint of a wall from start to end, thickness wide: start-n, end-n, end+n,
        /// start+n, counter-clockwise in x,z as CreateShapeFromPolygon needs.
        /// </summary>
        public static List<Vector3> GetMeshVers(Vector3 start, Vector3 end, float thickness)
        {
            Vector3 vDir = end - start;
            float fLength = Mathf.Sqrt(vDir.x * vDir.x + vDir.y * vDir.y + vDir.z * vDir.z);
            // n = (-d.z, 0, d.x) * thickness / 2, with d the unit direction.
            Vector3 vNormal = new Vector3(-vDir.z, 0f, vDir.x) * (thickness / 2f / fLength);

            return new List<Vector3> { start - vNormal, end - vNormal, end + vNormal, start + vNormal };
        }
    }
}
