/*
 * Turns JSON point pairs into ground-plane Vector3s and caches them for mesh building.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AssetbundleEditor
{
    public class MGeoData
    {
        /// <summary>
        /// Dont touch. For GenerateMesh.cs
        /// </summary>
        public List<List<float>> points;

        private List<Vector3> m_listVec = new List<Vector3>();

        /// <summary>
        /// Dont touch. For GenerateMesh.cs
        /// </summary>
        
        public List<Vector3> GetVector3s()
        {
            if (m_listVec.Count > 0)
                return m_listVec;

            // Each inner list holds x then z, with y fixed at 0, so [3, 5] becomes (3, 0, 5); once
            // filled, the cache ignores later edits to points.
            for (int i = 0; i < points.Count; ++i)
            {
                m_listVec.Add(new Vector3(points[i][0], 0f, points[i][1]));
            }

            return m_listVec;
        }
    }
}
