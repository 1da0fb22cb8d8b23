// Stand-in for Unity's ProBuilder package (UnityEngine.ProBuilder, .MeshOperations), only the
// members that src/ calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.ProBuilder
{
    public enum RefreshMask
    {
        All,
    }

    public sealed class Face
    {
        public int[] indexes;
        public Color color = Color.white;
    }

    public sealed class ProBuilderMesh : MonoBehaviour
    {
        internal readonly List<Vector3> m_listPosition = new List<Vector3>();
        internal readonly List<Face> m_listFace = new List<Face>();

        public IList<Face> faces => m_listFace;

        /// <summary>Adds the MeshFilter and MeshRenderer that the component requires.</summary>
        internal override void OnAdded()
        {
            if (GetComponent<MeshFilter>() == null)
            {
                gameObject.AddComponent<MeshFilter>();
            }
            if (GetComponent<MeshRenderer>() == null)
            {
                gameObject.AddComponent<MeshRenderer>();
            }
        }

        public void SetFaceColor(Face face, Color color)
        {
            face.color = color;
        }

        /// <summary>Writes the positions and face triangles into the MeshFilter's mesh.</summary>
        public void Refresh(RefreshMask mask = RefreshMask.All)
        {
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            meshFilter.sharedMesh ??= new Mesh { name = "pb_Mesh" + gameObject.name };
            meshFilter.sharedMesh.vertices = m_listPosition.ToArray();
            meshFilter.sharedMesh.triangles = m_listFace.SelectMany(f => f.indexes).ToArray();
        }
    }
}

namespace UnityEngine.ProBuilder.MeshOperations
{
    public static class AppendElements
    {
        /// <summary>
        /// The points as positions, and a copy raised by extrude when it is above zero, with the
        /// faces between them (each polygon triangulated as a fan from its first point).
        /// </summary>
        public static void CreateShapeFromPolygon(ProBuilderMesh mesh, IList<Vector3> points, float extrude, bool flipNormals)
        {
            int n = points.Count;
            mesh.m_listPosition.Clear();
            mesh.m_listFace.Clear();
            mesh.m_listPosition.AddRange(points);
            mesh.m_listFace.Add(new Face { indexes = Enumerable.Range(1, n - 2).SelectMany(i => new[] { 0, i + 1, i }).ToArray() });
            if (extrude > 0f)
            {
                mesh.m_listPosition.AddRange(points.Select(p => p + new Vector3(0f, extrude, 0f)));
                mesh.m_listFace.Add(new Face { indexes = Enumerable.Range(1, n - 2).SelectMany(i => new[] { n, n + i, n + i + 1 }).ToArray() });
                mesh.m_listFace.AddRange(Enumerable.Range(0, n).Select(i => new Face { indexes = new[] { i, (i + 1) % n, n + (i + 1) % n, i, n + (i + 1) % n, n + i } }));
            }
            if (flipNormals)
            {
                mesh.m_listFace.ForEach(f => f.indexes = f.indexes.Reverse().ToArray());
            }
        }
    }
}
