// Stand-in for Unity (UnityEngine, UnityEngine.AI): meshes, materials, renderers, colliders,
// rigidbodies, nav mesh obstacles and raycasts, only the members that src/ calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, even one that names no shader, unlike Unity, whose
        /// Shader.Find returns null for an unknown shader.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        /// <summary>The material of primitives, shared as in Unity.</summary>
        internal static readonly Material s_default = new Material(Shader.Find("Standard")) { name = "Default-Material" };

        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;

        /// <summary>
        /// The getter returns the shared material itself, unlike Unity, where reading material
        /// gives the renderer its own copy of the shared material.
        /// </summary>
        public Material material
        {
            get => sharedMaterial;
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous,
        ContinuousDynamic,
    }

    public enum RigidbodyInterpolation
    {
        None,
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;
    }

    public abstract class Collider : Component
    {
        /// <summary>The points whose world bounds the raycast tests, in local space.</summary>
        internal abstract IEnumerable<Vector3> LocalPoints();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The corners of the unit cube around the origin.</summary>
        internal static readonly Vector3[] s_corners = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)).ToArray();

        internal override IEnumerable<Vector3> LocalPoints() => s_corners.Select(c => center + new Vector3(c.x * size.x, c.y * size.y, c.z * size.z));
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;

        /// <summary>Takes the mesh of the object's MeshFilter, as Unity does.</summary>
        internal override void OnAdded()
        {
            sharedMesh = GetComponent<MeshFilter>()?.sharedMesh;
        }

        internal override IEnumerable<Vector3> LocalPoints() => sharedMesh?.vertices ?? new Vector3[0];
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>The nearest hit of the ray with the world bounds of a scene collider.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float fBest = maxDistance;
            foreach (Collider collider in GameObject.s_listScene.SelectMany(go => go.m_listComponent.OfType<Collider>()).ToList())
            {
                Vector3[] points = collider.LocalPoints().Select(p => collider.transform.position + collider.transform.rotation * p).ToArray();
                if (points.Length > 0 && Enter(ray, points.Aggregate(Vector3.Min), points.Aggregate(Vector3.Max), out float fDistance) && fDistance <= fBest)
                {
                    fBest = fDistance;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * fDistance, collider = collider };
                }
            }
            return hitInfo.collider is not null;
        }

        /// <summary>Slab test of a ray against a box; the distance where the ray enters it.</summary>
        static bool Enter(Ray ray, Vector3 vMin, Vector3 vMax, out float fEnter)
        {
            fEnter = 0f;
            float fExit = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (ray.direction[i] == 0f)
                {
                    if (ray.origin[i] < vMin[i] || ray.origin[i] > vMax[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (vMin[i] - ray.origin[i]) / ray.direction[i];
                float t2 = (vMax[i] - ray.origin[i]) / ray.direction[i];
                fEnter = System.Math.Max(fEnter, System.Math.Min(t1, t2));
                fExit = System.Math.Min(fExit, System.Math.Max(t1, t2));
                if (fEnter > fExit)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshObstacle : Component
    {
        public bool carving;
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
}
