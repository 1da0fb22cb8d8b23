/*
 * Turns each model folder under Assets/0_Master/99_CustomObjects into an obstacle prefab with its
 * own asset bundle. Init scans the folders and maps a FoldClass for each folder to the model's key
 * and project-relative path. Setting draws a button that runs CreateAsset, so Init must have
 * filled the map first. CreateAsset wraps each model in a root object, adds colliders and helper
 * boxes, and lifts models that reach below the ground. It can add a NavMesh obstacle, then saves
 * the root as a prefab and assigns its bundle name and obstacle variant.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEditor;
using UnityEngine.AI;

namespace AssetbundleEditor
{
    public class ObjectEditor : EditorBase
    {
        /// <summary>
        /// Each folder gets a fresh FoldClass key, and only folders holding a model are added.
        /// </summary>
        public Dictionary<FoldClass, ExtraObjectData> m_dicSceneDatas = new Dictionary<FoldClass, ExtraObjectData>();
        public override void Init()
        {
            base.Init();

            // Cleared first so a repeated Init rebuilds the map instead of adding the folders
            // again.
            m_dicSceneDatas.Clear();
            var m_strPath = Application.dataPath + "/0_Master/99_CustomObjects/";
            DirectoryInfo dic = new DirectoryInfo(m_strPath);
            DirectoryInfo[] dChilds = dic.GetDirectories();
            
            
            foreach (DirectoryInfo dChild in dChilds)
            {
                var newFold = new FoldClass(new ExtaSceneAddData(), dChild.Name, false);
                FileInfo[] fChild = dChild.GetFiles();

                var m_extSceneData = new ExtraObjectData();
                foreach (var t_fileInfo in fChild)
                {
                    // Every model overwrites the path, so with several models only the last one
                    // listed is kept.
                    if (!t_fileInfo.Name.Contains(".meta"))
                    {
                        // Only a model is taken, as in the scene editor; other files, such as
                        // textures, are skipped.
                        if (!t_fileInfo.Name.Contains(".prefab") && !t_fileInfo.Name.Contains(".obj") && !t_fileInfo.Name.Contains(".fbx"))
                            continue;
                        // Backslashes are swapped first so the dataPath prefix matches;
                        // <dataPath>/0_Master/99_CustomObjects/Chair/chair.fbx becomes
                        // Assets/0_Master/99_CustomObjects/Chair/chair.fbx.
                        var replaceSprit = t_fileInfo.FullName.Replace("\\", "/");
                        replaceSprit = "Assets" + replaceSprit.Replace(Application.dataPath, "");
                        m_extSceneData.strKey = dChild.Name;
                        m_extSceneData.strPath = replaceSprit;
                    }
                }
                // A folder with no model gets no entry.
                if (!string.IsNullOrEmpty(m_extSceneData.strPath))
                {
                    m_dicSceneDatas.Add(newFold, m_extSceneData);
                }
            }
        }
        public override void Setting()
        {
            Line(Color.green);
            // EndHorizontal assumes the caller has a horizontal group open; this closes it and
            // starts a new row for the button.
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            if (GUILayout.Button("Create Bundle"))
            {
                CreateAsset();
            }
        }

        private void CreateAsset()
        {
            foreach (var item in m_dicSceneDatas)
            {
                // An empty root named after the lowercase folder key becomes the prefab; the model
                // is placed under it at the origin with unit scale.
                GameObject _loadObject = new GameObject();
                _loadObject.name = item.Value.strKey.ToLower();
                AssetBundleEditor.listSceneObject.Add(_loadObject);
                GameObject _Object =
                    UnityEngine.Object.Instantiate(
                        AssetDatabase.LoadAssetAtPath<GameObject>(item.Value.strPath));
                _Object.transform.SetParent(_loadObject.transform);
                _Object.transform.localPosition = new Vector3(0f, 0f, 0f);
                _Object.transform.localScale = Vector3.one;
                _Object.AddComponent<MeshCollider>();

                GameObject _box = GameObject.CreatePrimitive(PrimitiveType.Cube);
                _box.name = "BoxColl";
                GameObject _boxTrigger = new GameObject("BoxCollTrigger");

                // Layer 13 and the Obstacle tag are applied before the two helper boxes are
                // parented, so the helpers keep the layer 28 set below and their own tag.
                SetLayer(_loadObject, 13, BundleObjectTag.Obstacle.ToString());

                _box.layer = 28;
                _boxTrigger.layer = 28;
                _box.transform.SetParent(_Object.transform);
                _boxTrigger.transform.SetParent(_Object.transform);

                // After SetBoxColl, BoxCalcurate supplies vCenter, vMin and vMax for the trigger
                // box; the component is removed again once these are read.
                var _bCal = _box.AddComponent<BoxCalcurate>();
                _bCal.goParent = _Object;
                _bCal.SetBoxColl();

                BoxCollider _bColl = _boxTrigger.AddComponent<BoxCollider>();
                _bColl.center = _bCal.vCenter;
                // The size is the span of the bounds, e.g. min (1, 0, -1) and max (2, 2, 1) give
                // (1, 2, 2).
                _bColl.size = _bCal.vMax - _bCal.vMin;

                //foor bugfix
                if (_bCal.vMin.y + _Object.transform.position.y < 0f)
                {
                    // A model whose lowest point falls below y = 0 is raised by that depth: vMin.y
                    // -0.5 at position y 0 moves it to local y 0.5, and its child boxes move with
                    // it.
                    var temcenter = _Object.transform.localPosition;
                    temcenter.y += AbsVector(_bCal.vMin).y;
                    _Object.transform.localPosition = temcenter;
                }

                GameObject.DestroyImmediate(_bCal);


                string strAssetPath = "Assets/AssetBundle/obstacle/" + _loadObject.name + ".prefab";
                // AddNavObstacle later sets the model's local position again, replacing this lift.
                if (Platform.bOtherPlatform)
                {
                    AddNavObstacle(ref _Object);
                }

                item.Value.m_go = _loadObject;
                // The root is saved and linked to Assets/AssetBundle/obstacle/<name>.prefab, and
                // that asset gets the lowercase key as bundle name with variant obstacle.
                PrefabUtility.SaveAsPrefabAssetAndConnect(_loadObject, strAssetPath, InteractionMode.AutomatedAction);
                AssetImporter.GetAtPath(strAssetPath).SetAssetBundleNameAndVariant(item.Value.strKey.ToLower(), "obstacle");
            }

            AssetDatabase.Refresh();
            
        }


        /// <summary>
        /// Makes the model a carving NavMesh obstacle. The root gets a heavy Rigidbody unless one
        /// already sits under the model, plus a BoxCollider sized to the mesh bounds.
        /// </summary>
        private void AddNavObstacle(ref GameObject goLoadObject)
        {
            GameObject goClone = goLoadObject;
            if (goLoadObject.GetComponentInChildren<Rigidbody>() == null)
            {
                var rigidbody = goClone.transform.parent.gameObject.AddComponent<Rigidbody>();
                rigidbody.mass = 100000f;
                rigidbody.drag = 5f;
                rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                rigidbody.interpolation = RigidbodyInterpolation.None;
            }

            // One collider is removed: the first found, searching the model itself before its
            // children, such as the MeshCollider added in CreateAsset.
            var collider = goLoadObject.GetComponentInChildren<Collider>();
            if (collider != null)
                UnityEngine.Object.DestroyImmediate(collider);

            NavMeshObstacle navObstacle = goClone.GetComponent<NavMeshObstacle>();

            if (navObstacle == null)
                navObstacle = goClone.AddComponent<NavMeshObstacle>();

            navObstacle.carving = true;
            MeshFilter[] meshfilters = goClone.GetComponentsInChildren<MeshFilter>();

            Vector3 max_point = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            Vector3 min_point = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

            // Bounds use the raw local vertex positions of every mesh under the model, with no
            // transform applied, and skip the layer 28 BoxColl cube.
            foreach (var mesh in meshfilters)
            {
                // The BoxColl cube (layer 28) is a helper, not part of the model.
                if (mesh.gameObject.layer == 28)
                    continue;
                foreach (var vertex in mesh.sharedMesh.vertices)
                {
                    if (vertex.x > max_point.x)
                        max_point.x = vertex.x;
                    if (vertex.y > max_point.y)
                        max_point.y = vertex.y;
                    if (vertex.z > max_point.z)
                        max_point.z = vertex.z;

                    if (vertex.x < min_point.x)
                        min_point.x = vertex.x;
                    if (vertex.y < min_point.y)
                        min_point.y = vertex.y;
                    if (vertex.z < min_point.z)
                        min_point.z = vertex.z;
                }
            }

            // For min (-1, 0, -1) and max (1, 2, 1), the center is (0, 1, 0) and the size is (2,
            // 2, 2).
            var center = (min_point + max_point) / 2f;

            navObstacle.center = center;
            navObstacle.size = max_point - min_point;

            var boxCollider = goClone.transform.parent.gameObject.GetComponent<BoxCollider>();
            if (boxCollider == null)
                boxCollider = goClone.transform.parent.gameObject.AddComponent<BoxCollider>();

            boxCollider.size = navObstacle.size;
            // The collider copies the obstacle size, but both it and the model sit at half that
            // height, e.g. size y 2 puts each at local y 1.
            boxCollider.center = new Vector3(0f, navObstacle.size.y * 0.5f, 0f);

            goLoadObject.transform.localPosition = new Vector3(0f, navObstacle.size.y * 0.5f, 0f);

        }

    }
}
