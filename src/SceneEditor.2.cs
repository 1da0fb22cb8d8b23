/*
 * Draws an editor panel that turns folders under Assets/0_Master into scene prefabs marked for an
 * asset bundle. Setting runs on each GUI pass; on the first pass it only scans the
 * 97_MeshGeneraterData and 98_Scenes subfolders into two popups. After that, MapGenerater can
 * build meshes from a data folder and save them as prefabs in the matching scene folder.
 * SceneCreater loads a scene folder's models into m_dicSceneDatas and offers tagging, colliders
 * and saving. SetViewPoint, fed scene-view events, places a marker on ground tagged Asphalt, and
 * SceneCreater copies the marker's position and rotation into the start point that SaveAsset
 * writes beside the prefabs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;

namespace AssetbundleEditor
{
    public class SceneEditor : EditorBase
    {
        #region Variable
        /// <summary>
        /// -1 means the folders have not been scanned yet; Setting responds by calling SettingInit
        /// and skipping the draw.
        /// </summary>
        public int tabScenesIndex = -1;
        /// <summary>
        /// One entry per scene folder loaded with Create Bundle; each value holds one
        /// ExtraSceneData per accepted model file.
        /// </summary>
        public Dictionary<FoldClass, List<ExtraSceneData>> m_dicSceneDatas = new();
        MapBuilderEditor mapBuilderEditor = new();
        public int tabMapdataIndex = -1;
        string[] tabScenes;
        string[] tabMapdata;
        public float fPointSize = 3f;
        /// <summary>
        /// Last clicked start point, with a flag marking it as new; SceneCreater copies it once and
        /// then clears the flag.
        /// </summary>
        Vector3 vStartPoint;
        bool StartPointcheck;
        /// <summary>
        /// Marker cube for the start point, created on the first accepted click and reused after
        /// that.
        /// </summary>
        GameObject goSphere;

        #endregion Variable
        #region OnSceneGUI

        /// <summary>
        /// Handles only a left mouse-down. The ray from the cursor must hit a collider on an object
        /// tagged Asphalt, and the hit point is raised by one unit: a hit at (10,0,5) puts the
        /// marker at (10,1,5). Returns true only when the marker is placed; misses and hits on
        /// other tags leave the stored start point unchanged.
        /// </summary>
        public bool SetViewPoint(SceneView sceneView)
        {
            var param = Event.current;
            // Raycast
            if (Event.current.type == EventType.MouseDown && Event.current.button == 0)
            {
                if (Physics.Raycast(HandleUtility.GUIPointToWorldRay(Event.current.mousePosition), out RaycastHit hit, Mathf.Infinity))
                {
                    GameObject p = hit.collider.gameObject; // Raycast가 닿은 오브젝트 받아옴
                    if(p.tag != "Asphalt")
                        return false;
                    vStartPoint = hit.point;
                    vStartPoint.y += 1f;
                    StartPointcheck = true;
                    if (goSphere == null)
                    {
                        goSphere = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        // Added to AssetBundleEditor.listSceneObject, like the parent objects that
                        // SceneCreater creates.
                        AssetBundleEditor.listSceneObject.Add(goSphere);
                        goSphere.GetComponent<MeshRenderer>().sharedMaterial.color = Color.red;
                    }
                    goSphere.transform.localScale = new Vector3(2,2,5);
                    goSphere.transform.position = vStartPoint;
                    return true;
                }
            }
            return false;
        }

        #endregion OnSceneGUI
        #region Event

        /// <summary>
        /// Unlike Init, this also drops the scanned scene names and index, so the next Setting pass
        /// rescans the folders.
        /// </summary>
        public override void Release()
        {
            base.Release();
            m_dicSceneDatas.Clear();
            mapBuilderEditor.Release();
            tabScenesIndex = -1;
            tabScenes = null;
        }
        /// <summary>
        /// Keeps the popups and their selection; only the loaded scene data and the builder's
        /// objects are dropped.
        /// </summary>
        public override void Init()
        {
            base.Init();
            mapBuilderEditor.Release();
            m_dicSceneDatas.Clear();
        }
        public override void Setting()
        {
            // Until both popups are filled, a pass only scans and draws nothing; the panel appears
            // on the following GUI pass.
            if (this.tabScenesIndex == -1 ||  tabScenes == null || this.tabMapdataIndex == -1 || tabMapdata == null)
            { SettingInit(); return; }     

            EditorGUILayout.Space(20f);
            DirectoryInfo info = new DirectoryInfo(Application.dataPath + "/0_Master/97_MeshGeneraterData/");
            DirectoryInfo[] dirInfo = info.GetDirectories();   
            // Expects the caller to have a horizontal group open. Each section closes it and opens
            // a new one, leaving one open on return, so every End must stay paired with a Begin.
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            //Map Setting
            if (dirInfo.Length != 0)
            {
                // Shown only when 97_MeshGeneraterData has at least one subfolder.
                MapGenerater();
                EditorGUILayout.EndHorizontal();
                EditorGUILayout.BeginHorizontal();
            }
            //Scene Editor
            SceneCreater();            
            
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            
        }

        /// <summary>
        /// Fills both popups from the subfolder names of 98_Scenes and 97_MeshGeneraterData, in the
        /// order GetDirectories returns, and selects the first entry of each. The index is set to 0
        /// even when a folder has no subfolders, and a missing base folder makes GetDirectories
        /// throw.
        /// </summary>
        void SettingInit()
        {
            DirectoryInfo info = new DirectoryInfo(Application.dataPath + "/0_Master/98_Scenes/");
            DirectoryInfo[] dirInfo = info.GetDirectories();
            tabScenes = new string[dirInfo.Length];
            for (int i = 0; i < dirInfo.Length; i++)
            {
                tabScenes[i] = dirInfo[i].Name;
            }
            this.tabScenesIndex = 0;

            info = new DirectoryInfo(Application.dataPath + "/0_Master/97_MeshGeneraterData/");
            dirInfo = info.GetDirectories();
            tabMapdata = new string[dirInfo.Length];
            for (int i = 0; i < dirInfo.Length; i++)
            {
                tabMapdata[i] = dirInfo[i].Name;
            }
            this.tabMapdataIndex = 0;

        }

        #endregion Event

        #region Generator GUI
        void MapGenerater()
        {
            //Make Mapdata
            if (this.tabMapdataIndex == -1 || tabMapdata == null || (tabMapdata != null && tabMapdata.Length == 0))
            { SettingInit(); }            
            GUIStyle style_r;
            style_r = new GUIStyle("Label");
            style_r.alignment = TextAnchor.MiddleCenter;
            EditorGUILayout.LabelField("MeshData Generation", style_r);

            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            tabMapdataIndex = EditorGUILayout.Popup("", tabMapdataIndex, tabMapdata);
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            if (GUILayout.Button("Mesh Generate"))
            {
                // The scene folder with the same name must exist before SaveAsPrefabAsset writes
                // into it.
                DirectoryInfo info = new DirectoryInfo(Application.dataPath + "/0_Master/98_Scenes/" + tabMapdata[tabMapdataIndex]);
                if (!info.Exists)
                {
                    info.Create();
                }
                // The built objects are saved only when generation succeeds, each as <map>/<object
                // name>.prefab under 98_Scenes. Objects with equal names overwrite each other's
                // file.
                if (mapBuilderEditor.GenerateMesh(Application.dataPath + "/0_Master/97_MeshGeneraterData/" + tabMapdata[tabMapdataIndex] + "/", tabMapdata[tabMapdataIndex]))
                {
                    foreach (var go in mapBuilderEditor.m_listObj)
                        PrefabUtility.SaveAsPrefabAsset(go, "Assets/0_Master/98_Scenes/" + tabMapdata[tabMapdataIndex] + "/" + go.name + ".prefab");
                    
                }
                // The bundle output folder is created whether or not generation succeeded.
                DirectoryInfo m_ExtrascenePrefabAssetPath = new DirectoryInfo(Application.dataPath + "/AssetBundle/extrasceneprefab/" + tabMapdata[tabMapdataIndex]);
                if (!m_ExtrascenePrefabAssetPath.Exists)
                {
                    m_ExtrascenePrefabAssetPath.Create();
                }
                // Rescan so the scene popup lists the folder this step may have just created; it
                // resets the selection, so it runs after the last use of the selected map.
                SettingInit();
                AssetDatabase.Refresh();
            }
            if (GUILayout.Button("Mesh Clear"))
            {
                // Releases only the builder's objects; prefabs already saved stay on disk.
                mapBuilderEditor.Release();
            }
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            EditorGUILayout.Space(30f);
        }
        #endregion Generator GUI

        #region Scene Editor GUI
        /// <summary>
        /// Draws the scene popup, a Create Bundle button for a scene not yet loaded, and the
        /// editing view for the loaded selected scene.
        /// </summary>
        void SceneCreater()
        {
            #region Map Create
            GUIStyle style;
            style = new GUIStyle("Label");
            style.alignment = TextAnchor.MiddleCenter;
            EditorGUILayout.LabelField("Map Create", style);
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            tabScenesIndex = EditorGUILayout.Popup("", tabScenesIndex, tabScenes);
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            // Becomes true when the selected scene already has an entry. That hides Create Bundle,
            // which keeps one entry per scene name.
            bool check = false;
            foreach (var item in m_dicSceneDatas)
            {                
                if (tabScenes[tabScenesIndex] == item.Key.strKey)
                {
                    check = true;
                    break; 
                }
            }
            
            // With no scene folder there is nothing to bundle, so the button is not shown.
            if(!check && tabScenes.Length != 0 && GUILayout.Button("Create Bundle"))
            {
                // Clears the map builder's objects before the scene's models are loaded.
                mapBuilderEditor.Release(); 
                Debug.Log("Scene Editor Create Scene Bundle editor : " + tabScenes[tabScenesIndex]);
                DirectoryInfo scenePath = new DirectoryInfo(Application.dataPath + "/0_Master/98_Scenes/" + tabScenes[tabScenesIndex]);
                FileInfo[] scenefile = scenePath.GetFiles();
                string strExtrascenePrefabAssetPath = Application.dataPath + "/AssetBundle/extrasceneprefab/" + tabScenes[tabScenesIndex];
                DirectoryInfo m_ExtrascenePrefabPath = new DirectoryInfo(strExtrascenePrefabAssetPath);
                if (!m_ExtrascenePrefabPath.Exists)
                {
                    m_ExtrascenePrefabPath.Create();
                    // Imports the new folder, so its importer below is not null.
                    AssetDatabase.Refresh();
                }
                strExtrascenePrefabAssetPath = "Assets/AssetBundle/extrasceneprefab/" + tabScenes[tabScenesIndex];
                // Needs the folder to exist and to be imported (done above); otherwise the importer
                // is null.
                var importer = AssetImporter.GetAtPath(strExtrascenePrefabAssetPath);
                // Sets the bundle name to the scene folder name, with variant extramap, on the
                // whole output folder.
                importer.SetAssetBundleNameAndVariant(tabScenes[tabScenesIndex], "extramap");

                // The fold starts closed; the ExtaSceneAddData on the key carries this scene's
                // start point.
                FoldClass keySceneData = new FoldClass(new ExtaSceneAddData(), tabScenes[tabScenesIndex], false);
                List<ExtraSceneData> missionDatas = new List<ExtraSceneData>();
                m_dicSceneDatas.Add(keySceneData, missionDatas);

                foreach (FileInfo file in scenefile)
                {
                    // Contains is case-sensitive, so a.prefab.meta is skipped here and a.FBX is
                    // skipped by the next check.
                    if (file.Name.Contains(".meta"))
                        continue;
                    if (!file.Name.Contains(".prefab") && !file.Name.Contains(".obj") && !file.Name.Contains(".fbx"))
                        continue;
                    ExtraSceneData sceneData = new ExtraSceneData();
                    sceneData.strKey = tabScenes[tabScenesIndex];
                    string strAssetPath = "Assets/0_Master/98_Scenes/" + tabScenes[tabScenesIndex] + "/" + file.Name;
                    Debug.Log("AssetPath : " + strAssetPath);
                    // Each model is instantiated and wrapped in a new empty parent with the same
                    // name. The parent, not the instance, is what SaveAsset later saves as the
                    // prefab.
                    GameObject go = MonoBehaviour.Instantiate(AssetDatabase.LoadAssetAtPath<GameObject>(strAssetPath));
                    go.name = go.name.Replace("(Clone)", "");
                    GameObject goParent = new GameObject(go.name);
                    AssetBundleEditor.listSceneObject.Add(goParent);
                    go.transform.SetParent(goParent.transform);
                    string strPrefabName = go.name + ".prefab";
                    // Target path is Assets/AssetBundle/extrasceneprefab/<scene>/<model>.prefab.
                    string strPrefabPath = strExtrascenePrefabAssetPath + "/" + strPrefabName;
                    Debug.Log("Save Prefab Path : " + strPrefabPath);
                    // Layer 31 goes on the root and on each child with a MeshFilter; other
                    // children keep their layer.
                    go.layer = 31;
                    MeshFilter[] meshs = go.GetComponentsInChildren<MeshFilter>();
                    List<SceneEdit> listSceneEdit = new List<SceneEdit>();

                    foreach (var mesh in meshs)
                    {
                        mesh.gameObject.layer = 31;
                        SceneEdit sceneEdit = new SceneEdit();
                        sceneEdit.MeshFilter = mesh;
                        sceneEdit.goMasterPrefab = mesh.gameObject;
                        // May be null; the fold-out view below adds a collider in that case.
                        sceneEdit.meshCollider = mesh.GetComponent<MeshCollider>();
                        listSceneEdit.Add(sceneEdit);
                    }
                    sceneData.strPath = strPrefabPath;
                    sceneData.m_go = goParent;
                    sceneData.sceneEdit = listSceneEdit;

                    m_dicSceneDatas[keySceneData].Add(sceneData);

                }
          
                

            }
            // Only the entry for the selected scene is drawn; entries for other scenes stay
            // loaded.
            foreach(var item in m_dicSceneDatas)
            {
                if (tabScenes[tabScenesIndex] != item.Key.strKey)
                    continue;
                List<ExtraSceneData> extraSceneDatas = item.Value;
                EditorGUILayout.EndHorizontal();
                EditorGUILayout.BeginHorizontal();
                item.Key.Fold = EditorGUILayout.Foldout(item.Key.Fold, string.Format("{0} ", item.Key.strKey));
                ExtaSceneAddData extaSceneAddData = item.Key.extraAddData as ExtaSceneAddData;

                GUI.backgroundColor = Color.green;
                if (GUILayout.Button("SaveAsset"))
                {
                    Debug.Log("Scene Editor SaveAsset Scene Bundle editor : " + tabScenes[tabScenesIndex]);
                    foreach (var item2 in extraSceneDatas)
                    {
                        // Relative path, resolved against the working directory, which in the
                        // editor is the project folder. The non-meta MgeoData files are copied,
                        // overwriting, into the bundle folder once for each entry in the list.
                        string strMgeoPath = "Assets/0_Master/98_Scenes/" + tabScenes[tabScenesIndex] + "/MgeoData";
                        DirectoryInfo mgeoPath = new DirectoryInfo(strMgeoPath);
                        if (mgeoPath.Exists)
                        {
                            FileInfo[] mgeofile = mgeoPath.GetFiles();
                            foreach(var file2 in mgeofile)
							{
                                if (file2.Name.Contains(".meta"))
                                    continue;
                                strMgeoPath = Application.dataPath + "/AssetBundle/extrasceneprefab/" + tabScenes[tabScenesIndex] + "/" + file2.Name;
                                File.Copy(file2.FullName, strMgeoPath, true);
                            }
                        }
                        // Rebuilds the prefab's folder under dataPath by dropping the leading
                        // Assets segment and the file name.
                        // Assets/AssetBundle/extrasceneprefab/S/N.prefab gives dataPath +
                        // /AssetBundle/extrasceneprefab/S/startpoint.txt.
                        string []temp = item2.strPath.Split(new char[]{ '/' });
                        string strPath = Application.dataPath + "/";
                        for (int i = 1; i < temp.Length - 1; i++)
                        {
                            strPath += (temp[i] + "/");
                        }    
                        strPath += "startpoint.txt";
                        // Written as two lines, StartPoint and StartRotation, in Vector3's default
                        // string form. Every model in the scene writes the same file.
                        string sPoint = string.Format("StartPoint:{0}\n", extaSceneAddData.vStartPoint);
                        sPoint += string.Format("StartRotation:{0}\n", extaSceneAddData.vStartRotation);

                        File.WriteAllText(strPath, sPoint);
                        // Saves the parent hierarchy as the prefab and connects the scene instance
                        // to it.
                        PrefabUtility.SaveAsPrefabAssetAndConnect(item2.m_go, item2.strPath, InteractionMode.AutomatedAction);
                    }
                    AssetDatabase.Refresh();
                }
                GUI.backgroundColor = Color.white;
                EditorGUILayout.EndHorizontal();
                EditorGUILayout.BeginHorizontal();
                // Takes in a click from SetViewPoint exactly once.
                if(StartPointcheck)
                {
                    extaSceneAddData.vStartPoint = vStartPoint;
                    StartPointcheck = false;
                }
                // While the marker exists, its position and rotation overwrite the fields on every
                // repaint. Values typed below therefore last only while there is no marker.
                if(goSphere != null)
                {
                    extaSceneAddData.vStartPoint = goSphere.transform.position;
                    extaSceneAddData.vStartRotation = goSphere.transform.localRotation.eulerAngles;
                }
                extaSceneAddData.vStartPoint = EditorGUILayout.Vector3Field("Ego Start Position : ", extaSceneAddData.vStartPoint);
                extaSceneAddData.vStartRotation = EditorGUILayout.Vector3Field("Ego Start Rotation : ", extaSceneAddData.vStartRotation);


                EditorGUILayout.EndHorizontal();
                EditorGUILayout.BeginHorizontal();

                EditorGUILayout.EndHorizontal();
                EditorGUILayout.BeginHorizontal();
                

                // Each model gets its own block; its SceneEdit rows are drawn only while the
                // scene's fold is open.
                foreach (var item2 in extraSceneDatas)
                {
                    if(item.Key.Fold)
                    {
                        EditorGUI.indentLevel += 1;

                        EditorGUILayout.EndHorizontal();
                        EditorGUILayout.BeginHorizontal();

                        foreach (SceneEdit item3 in item2.sceneEdit)
                        {

                            GUI.backgroundColor = Color.green;
                            // is null checks the real reference, so a missing collider is added
                            // automatically. The == check further down also treats a destroyed
                            // collider as null, which is the only case where the Add Mesh Collider
                            // button appears.
                            if (item3.meshCollider is null)
                            {
                                item3.meshCollider = item3.goMasterPrefab.AddComponent<MeshCollider>();
                            }
                            // The object field can retarget the row to another GameObject; the tag
                            // and collider lines below then act on that object.
                            item3.goMasterPrefab = EditorGUILayout.ObjectField("GameObject ", item3.goMasterPrefab, typeof(GameObject), true) as GameObject;
 
                            GUI.backgroundColor = Color.white;
                            item3.ObjectType = (BundleObjectTag)EditorGUILayout.EnumPopup("Object Type ", item3.ObjectType);

                            // Enum names map to tags by turning underscores into spaces, so A_B
                            // becomes the tag A B. The tag is rewritten from ObjectType on every
                            // repaint and must exist in the project's tag list.
                            string str = item3.ObjectType.ToString();
                            if (str.Contains("_"))
                            {
                                str = str.Replace("_", " ");
                            }
                            item3.goMasterPrefab.tag = str;                            

                            if (GUILayout.Button("Tag Copy"))
                            {                                
                                // The clipboard is static on AssetBundleEditor, so a tag copied
                                // from one row can be attached to any other row.
                                AssetBundleEditor.strTagClipboard = str;
                            }
                            if (GUILayout.Button("Tag Attach"))
                            {
                                // Spaces are turned back into underscores so the text parses as
                                // the enum. The tag is applied only when parsing succeeds, and
                                // ObjectType then keeps that tag on later repaints.
                                str = AssetBundleEditor.strTagClipboard;
                                if (str.Contains(" "))
                                {
                                    str = str.Replace(" ", "_");
                                }
                                if (Enum.TryParse(str, out item3.ObjectType))
                                {
                                    item3.goMasterPrefab.tag = AssetBundleEditor.strTagClipboard;
                                }
                            }
                      

                            if (item3.meshCollider == null)
                            {                                
                                if (GUILayout.Button("Add Mesh Collider"))
                                {
                                    item3.meshCollider = item3.goMasterPrefab.AddComponent<MeshCollider>();
                                }
                            }
                            else
                            {
                                // The toggle writes straight to the collider component.
                                item3.meshCollider.convex = EditorGUILayout.Toggle("MeshCollider Convex : ", item3.meshCollider.convex);
                            }

                        }
                        // Paired with the increment above so the indentation returns to its
                        // previous level.
                        EditorGUI.indentLevel -= 1;
                    }
                    EditorGUILayout.EndHorizontal();
                    EditorGUILayout.BeginHorizontal();
                    EditorGUILayout.Space(10f);
                }                         
            }



            #endregion Map Create
        }
        #endregion Scene Editor GUI
    }
}
