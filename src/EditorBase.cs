using UnityEditor;
using UnityEngine;

namespace AssetbundleEditor
{
    /// <summary>
    /// Base Class For A.B. Editor Scripts
    /// </summary>
    public class EditorBase
    {
        /// <summary>
        /// GUI Line Setting
        /// </summary>
        /// <param name="color"></param>
        protected void Line(Color color)
        {
            // Draws a one pixel colored bar with ten units of space above and below it.
            EditorGUILayout.Space(10);
            EditorGUILayout.BeginHorizontal();
            GUI.backgroundColor = color;
            GUILayout.Box("", GUILayout.ExpandWidth(true), GUILayout.Height(1));
            // Restores the background color so later controls are not tinted.
            GUI.backgroundColor = Color.white;
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.Space(10);
        }

        /// <summary>
        /// Init Value in Awake
        /// </summary>
        public virtual void Init()
        {
            
        }
        /// <summary>
        /// Setting GUI
        /// </summary>
        public virtual void Setting()
        {
            
        }
        /// <summary>
        /// Release when A. B Factory Close
        /// </summary>
        public virtual void Release()
        {
        }

        #region Utils
        /// <summary>
        /// Quaternion to Vector4
        /// </summary>
        /// <param name="rot"></param>
        /// <returns></returns>
        protected Vector4 QuaternionToVector4(Quaternion rot)
        {
            // Component order is kept as x, y, z, w, so ConvertToQuaternion reverses this exactly.
            return new Vector4(rot.x, rot.y, rot.z, rot.w);
        }
        /// <summary>
        /// Vector4 to Quaternion
        /// </summary>
        /// <param name="v4"></param>
        /// <returns></returns>
        protected Quaternion ConvertToQuaternion(Vector4 v4)
        {
            return new Quaternion(v4.x, v4.y, v4.z, v4.w);
        }
        /// <summary>
        /// vetor3 to absolute value
        /// </summary>
        /// <param name="vector3"></param>
        /// <returns></returns>
        protected Vector3 AbsVector(Vector3 vector3)
        {
            // Used for how far a model reaches below the ground, e.g. min y -0.5 gives 0.5.
            return new Vector3(Mathf.Abs(vector3.x),
                Mathf.Abs(vector3.y),
                Mathf.Abs(vector3.z));
        }

        /// <summary>
        /// Set layer and tag on the object and all its children
        /// </summary>
        /// <param name="go"></param>
        /// <param name="Layer"></param>
        /// <param name="Tag"></param>
        public void SetLayer(GameObject go, int Layer, string Tag)
        {


            // The child count is read before recursing; children are visited depth first with the
            // same layer and tag.
            int chCount = go.transform.childCount;
            go.layer = Layer;
            // The tag must already exist in the project's tag list or Unity throws.
            go.tag = Tag;


            for (int i = 0; i < chCount; ++i)
            {
                SetLayer(go.transform.GetChild(i).gameObject, Layer, Tag);
            }
        }
        #endregion
    }
}
