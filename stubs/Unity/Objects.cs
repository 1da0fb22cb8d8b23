// Stand-in for Unity (UnityEngine): objects, the scene, game objects, components and transforms,
// only the members that src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_bDestroyed;
        /// <summary>The asset path of an object read from disk or saved with CreateAsset.</summary>
        internal string m_strAssetPath;
        string m_strName = string.Empty;

        public virtual string name
        {
            get => m_strName;
            set => m_strName = value;
        }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool bNullA = a is null || a.m_bDestroyed;
            bool bNullB = b is null || b.m_bDestroyed;
            return bNullA || bNullB ? bNullA == bNullB : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Reference equality only, unlike Unity, whose Equals uses the same null-aware comparison
        /// as ==, so a destroyed object equals null there.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        internal virtual void Destroy()
        {
            m_bDestroyed = true;
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                obj.Destroy();
            }
        }

        /// <summary>Copies a game object and its children into the scene, named "&lt;name&gt;(Clone)".</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Only a GameObject can be cloned here, since the cast fails for any other Object;
            // Unity also clones a component's whole game object and returns the cloned component.
            // The copy is made by writing the object out and reading it back.
            GameObject go = UnityEditor.AssetFile.ReadGameObject(UnityEditor.AssetFile.Write((GameObject)(Object)original), true);
            go.name = original.name + "(Clone)";
            return (T)(Object)go;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only game objects are found here, because the scene list holds nothing else; Unity
            // also finds components such as Transform.
            return GameObject.s_listScene.OfType<T>().ToArray();
        }
    }

    public enum PrimitiveType
    {
        Cube,
    }

    public sealed class GameObject : Object
    {
        /// <summary>Every game object in the scene, in order of creation.</summary>
        internal static readonly List<GameObject> s_listScene = new List<GameObject>();
        internal readonly List<Component> m_listComponent = new List<Component>();
        internal string m_strTag = "Untagged";

        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool bInScene)
        {
            this.name = name;
            AddComponent<Transform>();
            if (bInScene)
            {
                s_listScene.Add(this);
            }
        }

        public Transform transform => (Transform)m_listComponent[0];

        /// <summary>Only "Untagged" or a tag of ProjectSettings/TagManager.asset may be set.</summary>
        public string tag
        {
            get => m_strTag;
            set
            {
                if (value != "Untagged" && !UnityEditor.ProjectSettings.Read("TagManager")["tags"].Any(t => (string)t == value))
                {
                    throw new UnityException("Tag: " + value + " is not defined.");
                }
                m_strTag = value;
            }
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            Mesh mesh = new Mesh { name = type.ToString() };
            mesh.vertices = BoxCollider.s_corners.ToArray();
            mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = Material.s_default;
            go.AddComponent<BoxCollider>();
            return go;
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Attach(typeof(T));
            component.OnAdded();
            return component;
        }

        internal Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_gameObject = this;
            m_listComponent.Add(component);
            return component;
        }

        public T GetComponent<T>() => m_listComponent.OfType<T>().FirstOrDefault();

        /// <summary>This object first, then its children depth first.</summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => SelfAndChildren().SelectMany(go => go.m_listComponent.OfType<T>()).ToArray();

        internal IEnumerable<GameObject> SelfAndChildren()
        {
            return new[] { this }.Concat(transform.m_listChild.SelectMany(child => child.gameObject.SelfAndChildren()));
        }

        internal override void Destroy()
        {
            foreach (GameObject go in SelfAndChildren().ToList())
            {
                go.m_bDestroyed = true;
                go.m_listComponent.ForEach(c => c.m_bDestroyed = true);
                s_listScene.Remove(go);
            }
            transform.Reparent(null);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;

        public override string name
        {
            get => m_gameObject.name;
            set => m_gameObject.name = value;
        }

        /// <summary>What Unity's RequireComponent and import defaults add with the component.</summary>
        internal virtual void OnAdded()
        {
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();

        internal override void Destroy()
        {
            base.Destroy();
            m_gameObject.m_listComponent.Remove(this);
        }
    }

    public class MonoBehaviour : Component
    {
    }

    /// <summary>Position and rotation compose through the parents; scale is only stored.</summary>
    public sealed class Transform : Component
    {
        internal readonly List<Transform> m_listChild = new List<Transform>();
        Transform m_parent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => m_parent;
        public int childCount => m_listChild.Count;

        public Transform GetChild(int index) => m_listChild[index];

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.position + m_parent.rotation * localPosition;
            // Parent scale is ignored in both directions here, unlike Unity, where a scaled parent
            // scales the child's offset.
            set => localPosition = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
        }

        public Quaternion rotation => m_parent == null ? localRotation : m_parent.rotation * localRotation;

        /// <summary>A local point in world space: scaled, rotated and moved by this transform, then by each parent.</summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 v = localPosition + localRotation * new Vector3(position.x * localScale.x, position.y * localScale.y, position.z * localScale.z);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 vPosition = position;
            Quaternion qRotation = rotation;
            Reparent(newParent);
            position = vPosition;
            localRotation = m_parent == null ? qRotation : Quaternion.Inverse(m_parent.rotation) * qRotation;
        }

        /// <summary>Keeps the local position and rotation.</summary>
        internal void Reparent(Transform newParent)
        {
            m_parent?.m_listChild.Remove(this);
            m_parent = newParent;
            m_parent?.m_listChild.Add(this);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
