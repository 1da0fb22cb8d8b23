/*
 * Fits a BoxCollider on this object around all mesh vertices found under goParent. SetBoxColl gets
 * or adds the collider and gathers every vertex of the skinned and plain meshes below goParent in
 * world space. It reduces those vertices to a minimum and maximum on each axis and writes the
 * center and size into the collider. The vertex list, the per-name dictionary, the mesh name list
 * and VerticeCount are cleared and refilled on each call, so they describe only the latest run.
 */
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

namespace AssetbundleEditor
{
    public class BoxCalcurate : MonoBehaviour
    {
        #region Variable
        /// <summary>
        /// SetBoxColl fills this lazily, reusing a BoxCollider already on this object before adding
        /// a new one.
        /// </summary>
        public BoxCollider m_boxCollider;
        public Vector3 vCenter;
        /// <summary>
        /// World-space bounds from the last SetBoxColl. vMin starts at float.MaxValue and vMax at
        /// float.MinValue, so the first vertex replaces both.
        /// </summary>
        public Vector3 vMin;
        public Vector3 vMax;
        public Vector3 vSize;
        /// <summary>
        /// Total vertex count over every skinned and plain mesh included in the last run.
        /// </summary>
        public int VerticeCount;
        /// <summary>
        /// Root searched for meshes; it must be assigned before SetBoxColl, which dereferences it
        /// without a check.
        /// </summary>
        public GameObject goParent;
        List<Vector3> vector3s = new List<Vector3>();
        /// <summary>
        /// Names of MeshFilter meshes only, one entry per filter, so a shared mesh can appear more
        /// than once; skinned meshes are not listed.
        /// </summary>
        public List<string> meshNamelist= new List<string>();
        /// <summary>
        /// World-space vertices grouped by mesh name; meshes that share a name end up in one list.
        /// </summary>
        Dictionary<string, List<Vector3>> dicvector3s = new Dictionary<string, List<Vector3>>();

        #endregion Variable
        #region Method

        public void SetBoxColl()
        {

            
            if (m_boxCollider == null)
            {
                m_boxCollider = gameObject.GetComponent<BoxCollider>();
                if (m_boxCollider == null)
                {
                    m_boxCollider = gameObject.AddComponent<BoxCollider>();
                }
            }



            vector3s.Clear();
            dicvector3s.Clear();
            meshNamelist.Clear();
            VerticeCount = 0;
            // GetComponentsInChildren also returns goParent's own components and, by default,
            // skips inactive children.
            SkinnedMeshRenderer[] skins = goParent.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            MeshFilter[] meshfilters = goParent.transform.GetComponentsInChildren<MeshFilter>();
            if (skins != null && skins.Length > 0)
            {
                for (int i = 0; i < skins.Length; i++)
                {
                    if (skins[i] == null || skins[i].sharedMesh == null)
                        continue;

                    VerticeCount += skins[i].sharedMesh.vertices.Length;
                    for (int j = 0; j < skins[i].sharedMesh.vertices.Length; j++)
                    {
                        // Vertices are taken to world space through the transform's scale,
                        // rotation and position.
                        Vector3 v = skins[i].transform.TransformPoint(skins[i].sharedMesh.vertices[j]);
                        vector3s.Add(v);
                        if (!dicvector3s.ContainsKey(skins[i].sharedMesh.name))
                        {
                            dicvector3s.Add(skins[i].sharedMesh.name, new List<Vector3>());
                        }
                        dicvector3s[skins[i].sharedMesh.name].Add(v);
       
                    }
                }
            }
            if (meshfilters != null && meshfilters.Length > 0)
            {
                for (int i = 0; i < meshfilters.Length; i++)
                {
                    // This object's own mesh, such as the BoxColl cube, is not part of the bounds.
                    if (meshfilters[i] == null || meshfilters[i].gameObject == gameObject)
                        continue;
                    if (meshfilters[i].sharedMesh == null)
                        continue;

                    meshNamelist.Add(meshfilters[i].sharedMesh.name);
                    VerticeCount += meshfilters[i].sharedMesh.vertices.Length;
                    for (int j = 0; j < meshfilters[i].sharedMesh.vertices.Length; j++)
                    {
                        Vector3 v = meshfilters[i].transform.TransformPoint(meshfilters[i].sharedMesh.vertices[j]);
                        vector3s.Add(v);
                        if (!dicvector3s.ContainsKey(meshfilters[i].sharedMesh.name))
                        {
                            dicvector3s.Add(meshfilters[i].sharedMesh.name, new List<Vector3>());
                        }
                        dicvector3s[meshfilters[i].sharedMesh.name].Add(v);
       

                    }
                }
            }


            // With no vertices at all, the center comes out as zero, since float.MinValue is the
            // negative of float.MaxValue. The size then overflows to negative infinity on each
            // axis.
            vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            foreach (Vector3 v in vector3s)
            {
                if (vMax.x < v.x)
                    vMax.x = v.x;
                if (vMax.y < v.y)
                    vMax.y = v.y;
                if (vMax.z < v.z)
                    vMax.z = v.z;
                if (vMin.x > v.x)
                    vMin.x = v.x;
                if (vMin.y > v.y)
                    vMin.y = v.y;
                if (vMin.z > v.z)
                    vMin.z = v.z;
            }
            // Midpoint of the bounds: min (1,0,-2) and max (3,4,2) give a center of (2,2,0).
            vCenter = (vMax + vMin) / 2;

            m_boxCollider.center = vCenter;
            // The size is the span of the bounds. Example: min (1,0,-2) and max (3,4,2) give (2,4,4).
            m_boxCollider.size = vMax - vMin;
            // The name is rewritten with both corners on every call, so it reflects the last fit.
            this.name = "BoxColl_" + vMax.ToString() + "_" + vMin.ToString();
        }
        #endregion Method
    }
}
