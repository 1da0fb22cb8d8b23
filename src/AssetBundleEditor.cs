/*
 * Provides a Unity editor window that prepares the project's folders, tags and layers, gathers
 * unlabeled assets from the scene folder and from each subfolder of Assets/AssetBundle, and lets
 * the user assign AssetBundle names, variants and a shared label list before building bundles into
 * a fixed output folder. Initialize is the hub: it resets the two sub-editors, runs ScenePathInit,
 * reloads the label list from platform/assetlabel.txt, and rebuilds the dictionaries and fold
 * lists that the check views draw. The static Platform flags, set by AddDefineSymbol, decide which
 * tabs and folders exist. The static instance field lets the Scene view callback reach the open
 * window.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace AssetbundleEditor
{
    /// <summary>
    /// Maps the running platform to the folder name used for bundle builds.
    /// </summary>
    public class Utility
    {
        public const string AssetBundlesOutputPath = "AssetBundles";                // AssetBundle 빌드 파일이 생성되는 기본 경로

        /// <summary>
        /// AssetBundle 빌드 경로에 포함된 플랫폼 명을 반환합니다.
        /// </summary>
        /// <returns>플랫폼 명</returns>
        public static string GetPlatformName()
        {
            return GetPlatformForAssetBundles(Application.platform);
        }

        private static string GetPlatformForAssetBundles(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WebGLPlayer:
                    return "WebGL";
                case RuntimePlatform.WindowsPlayer:
                    return "Windows";
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                // Add more build targets for your own.
                default:
                    // Any platform not listed above yields null, and that includes the editor
                    // platforms that Application.platform reports while running inside the Editor.
                    return null;
            }
        }
    }

    public class AssetBundleEditor : EditorWindow
    {
        // AssetBundle Label
        private string[] strBundleLabels;

        /// <summary>
        /// Scene assets from 0_Master/98_Scenes, keyed by file name with extension; only assets
        /// that carry no asset labels are added.
        /// </summary>
        private Dictionary<string, AssetSetting> m_dicScene = new Dictionary<string, AssetSetting>();
        /// <summary>
        /// The outer key is the group, which is "Etc" plus one entry per subfolder of
        /// Assets/AssetBundle; the inner key is the file name inside that folder.
        /// </summary>
        private Dictionary<string, Dictionary<string,AssetSetting>> m_dicAssetBundle = new Dictionary<string,Dictionary<string, AssetSetting>>();
        /// <summary>
        /// Bundle-name choices in file order from assetlabel.txt, followed by project bundle names
        /// not already present; AddLabel appends to this list and rewrites the file.
        /// </summary>
        private List<string> listlabels = new List<string>();
        /// <summary>
        /// Open state of each group foldout, kept at the same index as the group's name in
        /// assetBundleFoldName.
        /// </summary>
        private List<bool> assetBundleFold = new List<bool>();
        private List<string> assetBundleFoldName = new List<string>();

        private int iBundleTap = 0;
        private string[] stAssetBundleTap;

        /// <summary>
        /// Choices for the Bundel Check popup: index 0 lists assets without a bundle name and index
        /// 1 lists those with one.
        /// </summary>
        private string[] stAssetTap = { "None Set Asset ", "Set Asset" };
        private int iAssetTap = 0;
        private string strLabels = string.Empty;
        private string[] tabSubject = { "Bundel Setting", "Bundel Check" };
        /// <summary>
        /// Sub-tab names for Bundel Setting; Initialize replaces this with one entry when
        /// Platform.bOtherPlatform is set, and with Scene and Obstacle otherwise.
        /// </summary>
        private string[] tabBundleSubject = { "Obstacle" };

        private SceneEditor m_SceneEditor = new SceneEditor();
        private ObjectEditor m_ObjectEditor = new ObjectEditor();

        private Vector2 m_scrollPos;

        /// <summary>
        /// A single foldout flag for the scene group, shared by the set and unset views, so opening
        /// it in one view leaves it open in the other.
        /// </summary>
        private bool SceneColumn = false;

        public int tabIndex = 0;
        public int tabtabBundleIndex;
        public static string strTagClipboard = string.Empty;
        /// <summary>
        /// The root objects that the editors place in the scene; closing the window destroys these
        /// and leaves the user's own objects.
        /// </summary>
        public static List<GameObject> listSceneObject = new List<GameObject>();

        #region static func
        // 빌드
        public static void BundleStart(BuildTarget buildTarget = BuildTarget.StandaloneWindows64, bool Release = false)
        {
            // The root output folder is fixed and is created before the target check, so it exists
            // even when an unsupported target makes the method return without building.
            string strPath = "C:/ExtraAssetBundle/";
            // 빌드 타켓의 대한 폴더 생성
            DirectoryInfo directory2 = new DirectoryInfo(strPath);
            if (directory2.Exists == false)
            {
                directory2.Create();
            }

            Debug.Log("[Asset Bundle] Build Start " + buildTarget.ToString());

            // Only the two standalone 64-bit targets get a subfolder, e.g. StandaloneLinux64
            // builds into C:/ExtraAssetBundle/lin_extra/; every other target returns here.
            switch (buildTarget)
            {
                case BuildTarget.StandaloneWindows64:
                    strPath += "win_extra/";
                    break;
                case BuildTarget.StandaloneLinux64:
                    strPath += "lin_extra/";
                    break;
                default:
                    return;
            }

            // 빌드 타켓의 대한 폴더 생성
            directory2 = new DirectoryInfo(strPath);
            if (directory2.Exists == false)
            {
                directory2.Create();
            }

            // Builds every asset that has a bundle name assigned into the target folder, using
            // default options.
            BuildPipeline.BuildAssetBundles(strPath, BuildAssetBundleOptions.None, buildTarget);
        }
        #endregion

        #region UI custom func

        /// <summary>
        /// Draws a full-width box 1 pixel high, tinted with the given color and padded by 10 pixels
        /// above and below, as a separator.
        /// </summary>
        private void Line(Color color)
        {
            EditorGUILayout.Space(10);
            EditorGUILayout.BeginHorizontal();
            {
                GUI.backgroundColor = color;
                GUILayout.Box("", GUILayout.ExpandWidth(true), GUILayout.Height(1));
                GUI.backgroundColor = Color.white;
            }
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.Space(10);
        }

        /// <summary>
        /// Tints every control the action draws, then resets the tint to white rather than to the
        /// previous color; a null action only sets and resets the tint.
        /// </summary>
        void SetBackColorAction(Color color, System.Action _action)
        {
            GUI.backgroundColor = color;
            if (_action != null)
            {
                _action();
            }
            GUI.backgroundColor = Color.white;
        }

        #endregion

        [MenuItem("Build/AssetBundles/AssetBundle Editor")]
        static void InitBuildEditor()
        {
            // GetWindow returns the open window or creates one; the null check skips the call once
            // OnEnable has set instance.
            if (instance == null)
            {
                instance = (AssetBundleEditor)EditorWindow.GetWindow(typeof(AssetBundleEditor));
            }

            instance.titleContent = new GUIContent("AssetBundle Editor");
            instance.minSize = new Vector2(800, 500);

            instance.Show();
            // Initialize runs on every menu open, so each open rescans the folders and rewrites
            // tags and layers through ScenePathInit.
            instance.Initialize();
        }

        /// <summary>
        /// Set in OnEnable, also when Unity reopens the window without the menu; OnSceneGUI reads
        /// its tab and editors through this field.
        /// </summary>
        public static AssetBundleEditor instance = null;

        /// <summary>
        /// Records the symbol in the Platform statics first, so even the early return below leaves
        /// bOtherPlatform true for any non-empty symbol and false for a null or empty one.
        /// </summary>
        public void AddDefineSymbol(string symbol)
        {
            Platform.bOtherPlatform = string.IsNullOrEmpty(symbol) == false ? true : false;
            Platform.strOtherPlatform = symbol;

            // The define list of the selected build target group is split on ';', so an empty
            // define string gives a single empty entry.
            List<string> arrayData = new StringBuilder(PlayerSettings.GetScriptingDefineSymbolsForGroup(EditorUserBuildSettings.selectedBuildTargetGroup)).ToString().Split(';').ToList();

            bool ExistenceCheck = false;
            // Returns as soon as any entry equals the symbol, so an existing symbol is never added
            // twice; reaching the end of the loop means no entry matched.
            foreach (var array in arrayData)
            {
                ExistenceCheck = array.Equals(symbol);
                if (ExistenceCheck)
                {
                    return;
                }
            }

            if (!ExistenceCheck)
            {
                arrayData.Add(symbol);
            }

            // Joins the list back with ';', e.g. "A;B" plus the symbol C is written as "A;B;C".
            PlayerSettings.SetScriptingDefineSymbolsForGroup(EditorUserBuildSettings.selectedBuildTargetGroup, string.Join(";", arrayData.ToArray()));
        }

        /// <summary>
        /// Creates the folder tree the editors expect, resets the project tags and layers to the
        /// names in BundleObjectTag and BundleLayer, and initializes both sub-editors once the
        /// folders exist.
        /// </summary>
        private void ScenePathInit()
        {
            // 만약 경로가 없으면 경로를 생성해준다.
            DirectoryInfo directoryInfo = new DirectoryInfo(Application.dataPath + "/0_Master/");
            if (directoryInfo.Exists == false)
            {
                directoryInfo.Create();
            }

            // The mesh data, scene, per-scene MgeoData and scene prefab folders are made only for
            // the main platform; the custom-object, AssetBundle and obstacle folders are made for
            // both.
            if (Platform.bOtherPlatform == false)
            {
                directoryInfo = new DirectoryInfo(Application.dataPath + "/0_Master/97_MeshGeneraterData/");
                if (directoryInfo.Exists == false)
                {
                    directoryInfo.Create();
                }

                directoryInfo = new DirectoryInfo(Application.dataPath + "/0_Master/98_Scenes/");
                if (directoryInfo.Exists == false)
                {
                    directoryInfo.Create();
                }

                // Each existing subfolder of 98_Scenes gets its own MgeoData folder, e.g.
                // 98_Scenes/Town/MgeoData.
                DirectoryInfo[] directoryInfos = directoryInfo.GetDirectories();
                for (int i = 0; i < directoryInfos.Length; i++)
                {
                    directoryInfo = new DirectoryInfo(directoryInfos[i].FullName + "/MgeoData");

                    if (directoryInfo.Exists == false)
                    {
                        directoryInfo.Create();
                    }
                }

                directoryInfo = new DirectoryInfo(Application.dataPath + "/AssetBundle/extrasceneprefab");
                if (directoryInfo.Exists == false)
                {
                    directoryInfo.Create();
                }
            }
            directoryInfo = new DirectoryInfo(Application.dataPath + "/0_Master/99_CustomObjects/");
            if (directoryInfo.Exists == false)
            {
                directoryInfo.Create();
            }

            directoryInfo = new DirectoryInfo(Application.dataPath + "/AssetBundle/");
            if (directoryInfo.Exists == false)
            {
                directoryInfo.Create();
            }

            directoryInfo = new DirectoryInfo(Application.dataPath + "/AssetBundle/obstacle");
            if (directoryInfo.Exists == false)
            {
                directoryInfo.Create();
            }

            // Init runs after the folders above have been created.
            m_SceneEditor.Init();
            m_ObjectEditor.Init();

            // default.mat 생성
            if (!File.Exists(Application.dataPath + "/0_Master/97_MeshGeneraterData/default.mat"))
            {
                // The material is created only when the file is missing, so an existing
                // default.mat is kept; the null check skips creation when no material results.
                Material mtrl = new Material(Shader.Find("ProBuilder/Standard Vertex Color"));
                if (mtrl != null)
                {
                    AssetDatabase.CreateAsset(mtrl, "Assets/0_Master/97_MeshGeneraterData/default.mat");
                }
            }

            // 태그와 레이어를 추가.
            UnityEngine.Object asset = AssetDatabase.LoadMainAssetAtPath("ProjectSettings/TagManager.asset");
            // Edits ProjectSettings/TagManager.asset through SerializedObject, which is how editor
            // code changes tags and layers.
            SerializedObject tagManager = new SerializedObject(asset);

            SerializedProperty tags = tagManager.FindProperty("tags");
            int iBundletageSize = tags.arraySize;

            // Setting the size to zero removes every custom tag before the enum tags are added
            // back, so tags that are not in BundleObjectTag are dropped.
            tags.arraySize = 0;
            tagManager.ApplyModifiedProperties();
            tagManager.Update();

            // Layers
            SerializedProperty layers = tagManager.FindProperty("layers");
            int iBundlelayersSize = layers.arraySize;

            // Every layer slot's name is blanked, so CreateLayer's duplicate check starts from
            // empty names, and layers that are not in BundleLayer lose their names.
            for (int i = 0; i < iBundlelayersSize; i++)
            {
                SerializedProperty data = layers.GetArrayElementAtIndex(i);
                data.stringValue = "";

                tagManager.ApplyModifiedProperties();
            }

            tagManager.Update();
            AssetDatabase.Refresh();

            Array tagArray = Enum.GetValues(typeof(BundleObjectTag));
            foreach (var v in tagArray)
            {
                // Underscores in enum names become spaces, e.g. a member named A_B becomes the tag
                // "A B".
                CreateTag(v.ToString().Replace("_", " "), asset);
            }

            Array layerArray = Enum.GetValues(typeof(BundleLayer));
            foreach (var v in layerArray)
            {
                // The enum's numeric value is used as the layer slot index, so each BundleLayer
                // member's value decides which layer it occupies.
                int iData = (int)v;
                string strData = v.ToString();
                CreateLayer(iData, strData, asset);
            }
            AssetDatabase.Refresh();
        }

        /**
        * Creates a layer on a SerializedProject asset as a quick shortcut for us
        * @require 'layer' is a string that we pass
        * @return void
        */
        public static void CreateLayer(int value, string layer, UnityEngine.Object asset)
        {
            // A null asset does nothing.
            if (asset != null)
            {
                SerializedObject tagManager = new SerializedObject(asset);

                SerializedProperty layers = tagManager.FindProperty("layers");
                int iBundlelayersSize = layers.arraySize;

                // If any slot already holds this name the method returns, so one name never fills
                // two slots.
                for (int i = 0; i < iBundlelayersSize; i++)
                {
                    SerializedProperty data = layers.GetArrayElementAtIndex(i);
                    if (data.stringValue == layer)
                    {
                        return;
                    }
                }

                // Writes into slot value directly and replaces that slot's name, e.g. value 8 with
                // name Ground sets layer 8 to Ground.
                layers.GetArrayElementAtIndex(value).stringValue = layer;
                tagManager.ApplyModifiedProperties();
                tagManager.Update();
            }
        }

        /**
        * Creates a tag on a SerializedProject asset
        * @require 'tag' is a string that we pass
        * @return void
        */
        public static void CreateTag(string tag, UnityEngine.Object asset)
        {
            if (asset != null)
            {
                SerializedObject tagManager = new SerializedObject(asset);

                SerializedProperty tags = tagManager.FindProperty("tags");
                int iBundletageSize = tags.arraySize;

                // Tags are matched by exact string, so a name already in the list is not inserted
                // again.
                for (int i = 0; i < iBundletageSize; i++)
                {
                    SerializedProperty data = tags.GetArrayElementAtIndex(i);
                    if (data.stringValue == tag)
                    {
                        return;
                    }
                }

                // Inserting at the current size appends one element, which then receives the tag
                // name.
                tags.InsertArrayElementAtIndex(iBundletageSize);
                tags.GetArrayElementAtIndex(iBundletageSize).stringValue = tag;

                tagManager.ApplyModifiedProperties();
                tagManager.Update();
            }
        }

        #region MonoBehaviour
        private void OnEnable()
        {
            instance = this;
            // Subscribes the Scene view callback; OnDestroy removes the same method.
            SceneView.duringSceneGui += OnSceneGUI;
        }

        private void OnDestroy()
        {
            SceneView.duringSceneGui -= OnSceneGUI;
            // Both sub-editors are released before scene objects are removed.
            m_SceneEditor.Release();
            m_ObjectEditor.Release();

            // 생성한 객체들을 모두 삭제처리 한다.
            GameObject[] arryGameobject = GameObject.FindObjectsOfType<GameObject>();
            // Only root objects listed in listSceneObject are destroyed, and their children go
            // with them.
            for (int i = 0; i < arryGameobject.Length; i++)
            {
                if (arryGameobject[i] != null)
                {
                    // Parent가 없고 에디터가 생성한 것만 삭제처리
                    if (arryGameobject[i].transform.parent == null && listSceneObject.Contains(arryGameobject[i]))
                    {
                        UnityEngine.Object.DestroyImmediate(arryGameobject[i]);
                    }
                }
            }
            // Clearing the static list drops the references to the destroyed objects, because
            // static fields outlive the window.
            listSceneObject.Clear();
        }

        #endregion
        private static void OnSceneGUI(SceneView sceneView)
        {
            // Runs on each Scene view GUI pass; on the Bundel Setting tab it lets the scene editor
            // read the view and repaints the window when SetViewPoint returns true.
            switch (instance.tabIndex)
            {
                // Scene 번들 설정
                case 0:
                    if (instance.m_SceneEditor.SetViewPoint(sceneView))
                    {
                        instance.Repaint();
                    }

                    break;
                case 8:
                    break;
            }
        }

        /// <summary>
        /// 초기화 함수
        /// </summary>
        public void Initialize()
        {
            // The sub-editors are released before folders and data are rebuilt; ScenePathInit
            // calls their Init again later.
            m_SceneEditor.Release();
            m_ObjectEditor.Release();

            if (Platform.bOtherPlatform==true)
            {
                tabBundleSubject = new string[] { "Obstacle" };
            }
            else
            {
                tabBundleSubject = new string[] { "Scene", "Obstacle" };
            }

            ScenePathInit();

            listlabels.Clear();
            // The platform folder sits beside Assets at the project root, because dataPath ends in
            // /Assets.
            DirectoryInfo directory = new DirectoryInfo(Application.dataPath + "/../platform");
            if (directory.Exists == false)
            {
                directory.Create();
            }

            if (!File.Exists(Application.dataPath + "/../platform/assetlabel.txt"))
            {
                // Creates an empty file and closes the handle at once, so ReadAllText below can
                // open it.
                File.Create(Application.dataPath + "/../platform/assetlabel.txt").Close();
            }

            string strData = File.ReadAllText(Application.dataPath + "/../platform/assetlabel.txt");
            // Labels are separated by '/'; since AddLabel ends each label with '/', a saved file
            // leaves an empty last entry, and an empty file yields one empty entry.
            listlabels.AddRange(strData.Split('/'));

            // Bundle names already assigned in the project are merged in and lowercased when
            // added; names already in the list are skipped.
            strBundleLabels = AssetDatabase.GetAllAssetBundleNames();
            foreach (string item in strBundleLabels)
            {
                if (listlabels.FindIndex(x => x.Equals(item)) == -1)
                {
                    listlabels.Add(item.ToLower());
                }
            }

            strBundleLabels = listlabels.ToArray();

            m_dicScene.Clear();
            m_dicAssetBundle.Clear();

            assetBundleFold.Clear();
            assetBundleFoldName.Clear();

            #region Scene
            directory = new DirectoryInfo(Application.dataPath + "/0_Master/98_Scenes/");

            if (directory.Exists)
            {
                FileInfo[] arryfile = directory.GetFiles();

                for (int i = 0; i < arryfile.Length; i++)
                {
                    // Meta files are skipped; any other file whose asset has no asset labels
                    // becomes an entry.
                    if (arryfile[i].Name.Contains(".meta") == false)
                    {
                        string strpath = string.Format("Assets/0_Master/98_Scenes/{0}", arryfile[i].Name.ToString());
                        UnityEngine.Object obj = AssetDatabase.LoadAssetAtPath<UnityEngine.Object>(strpath);

                        if (obj != null)
                        {
                            string[] strlabels = AssetDatabase.GetLabels(obj);

                            if (strlabels == null || strlabels.Length == 0)
                            {
                                string name = obj.name;

                                AssetSetting assetSetting = new AssetSetting(arryfile[i].Name, strpath, obj);
                                // GetImplicitAssetBundleName returns the asset's bundle name, or
                                // an empty string when it has none, and that decides whether the
                                // entry shows in the set view or the unset view.
                                assetSetting.BundleName = AssetDatabase.GetImplicitAssetBundleName(strpath);

                                // An entry counts as labeled when its asset name is in the label
                                // list or its bundle name equals the lowercase asset name; e.g.
                                // asset Rock with bundle rock passes the second test.
                                assetSetting.CheckLabelName = listlabels.Contains(name) || assetSetting.BundleName.Equals(name.ToLower());

                                if (assetSetting.CheckLabelName)
                                {
                                    // ilabelNum becomes the popup index of the bundle name in
                                    // listlabels, or -1 when that name is missing; entries that
                                    // fail the check keep the value AssetSetting gives them.
                                    assetSetting.ilabelNum = listlabels.FindIndex(x => x.Equals(assetSetting.BundleName));
                                }

                                m_dicScene.Add(arryfile[i].Name, assetSetting);
                            }
                        }
                    }
                }
            }
            #endregion

            // Direct subfolders become groups, and only the files at the top of each subfolder are
            // read, not nested ones.
            DirectoryInfo AssetBundledirectory = new DirectoryInfo(Application.dataPath + "/AssetBundle/");
            DirectoryInfo[] AssetBundlearrydirec = AssetBundledirectory.GetDirectories();
            // Etc is added first and receives no files here, so it shows as an empty group; a
            // subfolder also named Etc would make the Add below throw.
            m_dicAssetBundle.Add("Etc", new Dictionary<string, AssetSetting>());

            foreach (DirectoryInfo item in AssetBundlearrydirec)
            {
                m_dicAssetBundle.Add(item.Name, new Dictionary<string, AssetSetting>());
                FileInfo[] arryfile = item.GetFiles();
                foreach (FileInfo file in arryfile)
                {
                    if (file.Name.Contains(".meta") == false)
                    {
                        // Converts the absolute path to a project path, e.g.
                        // <project>/Assets/AssetBundle/obstacle/rock.prefab becomes
                        // Assets/AssetBundle/obstacle/rock.prefab; backslashes are turned into
                        // forward slashes first so that the dataPath prefix matches.
                        string fName = file.FullName.Replace( @"\", "/");
                        fName = "Assets" + fName.Replace(Application.dataPath, "");
                        string strpath = fName;
                        UnityEngine.Object obj = AssetDatabase.LoadAssetAtPath<UnityEngine.Object>(strpath);

                        if (obj != null)
                        {
                            string[] strlabels = AssetDatabase.GetLabels(obj);

                            if (strlabels == null || strlabels.Length == 0)
                            {
                                string name = obj.name;

                                AssetSetting assetSetting = new AssetSetting(file.Name, strpath, obj);
                                assetSetting.BundleName = AssetDatabase.GetImplicitAssetBundleName(strpath);

                                assetSetting.CheckLabelName = listlabels.Contains(name) || assetSetting.BundleName.Equals(name.ToLower());
                                
                                if (assetSetting.CheckLabelName)
                                {
                                    assetSetting.ilabelNum = listlabels.FindIndex(x => x.Equals(assetSetting.BundleName));
                                }

                                m_dicAssetBundle[item.Name].Add(file.Name, assetSetting);
                            }
                        }
                    }
                }
            }

            // Fold names and flags are rebuilt in key order, all closed, so their indexes line up
            // with stAssetBundleTap.
            stAssetBundleTap = m_dicAssetBundle.Keys.ToArray();
            for (int i = 0; i < stAssetBundleTap.Length; i++)
            {
                assetBundleFoldName.Add(stAssetBundleTap[i]);
                assetBundleFold.Add(false);
            }
        }

        private void OnGUI()
        {

            EditorGUILayout.BeginVertical();
            {
                // Initialize reloads everything from disk, which drops the popup choices held only
                // in memory in the unset view.
                if (GUILayout.Button("Initialize"))
                {
                    Initialize();
                }
                if (GUILayout.Button("Build Bundle"))
                {
                    // Any active target other than StandaloneWindows64 builds Linux bundles.
                    if (EditorUserBuildSettings.activeBuildTarget == BuildTarget.StandaloneWindows64)
                    {
                        BundleStart(BuildTarget.StandaloneWindows64, false);
                    }
                    else
                    {
                        BundleStart(BuildTarget.StandaloneLinux64, false);
                    }
                }

                Line(Color.red);

                m_scrollPos = EditorGUILayout.BeginScrollView(m_scrollPos, false, false);

                // The child methods end this horizontal row and open new ones to put controls on
                // separate lines, and they always leave one row open so the EndHorizontal below
                // stays balanced.
                EditorGUILayout.BeginHorizontal();
                {
                    // Index 0 is Bundel Setting and 1 is Bundel Check; OnSceneGUI reads it too.
                    tabIndex = GUILayout.Toolbar(tabIndex, tabSubject, GUILayout.ExpandWidth(true), GUILayout.Height(20));
                    if (tabIndex == 0)
                    {
                        BundleSetting();
                    }
                    else
                    {
                        BundleCheck();
                    }
                }
                EditorGUILayout.EndHorizontal();

                EditorGUILayout.EndScrollView();
            }
            EditorGUILayout.EndVertical();
        }

        private void BundleSetting()
        {
            // Ends the row that holds the tab toolbar so the content starts on a new line.
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            {
                // When another platform is set, only the object editor is shown, without the
                // sub-tab toolbar.
                if (Platform.bOtherPlatform == true)
                {
                    m_ObjectEditor.Setting();
                }
                else
                {
                    tabtabBundleIndex = GUILayout.Toolbar(tabtabBundleIndex, tabBundleSubject, GUILayout.ExpandWidth(true), GUILayout.Height(20));
                    EditorGUILayout.EndHorizontal();
                    EditorGUILayout.BeginHorizontal();

                    // Index 0 is the scene editor and index 1 is the object editor, matching the
                    // two-entry tabBundleSubject built for the main platform.
                    switch (tabtabBundleIndex)
                    {
                        // Scene 번들 설정
                        case 0:
                            {
                                // Creates a new editor if the field is null; the new editor is not
                                // passed through Init here.
                                if (m_SceneEditor == null)
                                {
                                    m_SceneEditor = new SceneEditor();
                                }

                                m_SceneEditor.Setting();
                            }
                            break;
                        // Object 번들 설정
                        case 1:
                            {
                                if (m_ObjectEditor == null)
                                {
                                    m_ObjectEditor = new ObjectEditor();
                                }

                                m_ObjectEditor.Setting();
                            }
                            break;
                    }
                }
            }
        }

        private void BundleCheck()
        {
            iAssetTap = EditorGUILayout.Popup("", iAssetTap, stAssetTap);

            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();

            if (iAssetTap == 0)
            {
                ViewNotSetAsset();
            }
            else
            {
                ViewSetAsset();
            }
        }

        /// <summary>
        /// Asset bundle 설정이 안되어있는 data 조회 
        /// </summary>
        private void ViewNotSetAsset()
        {
            SceneColumn = EditorGUILayout.Foldout(SceneColumn, "Scene Column");
            if (SceneColumn)
            {
                // Scenes use the fixed variant scene, and the groups below use their folder name
                // as the variant, e.g. obstacle.
                ValueNoneSetting( m_dicScene , "scene");
            }

            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            // Each group has its own foldout flag, kept in assetBundleFold at the same index as
            // its name.
            for (int i = 0; i < assetBundleFold.Count; i++)
            {
                EditorGUILayout.EndHorizontal();
                EditorGUILayout.BeginHorizontal();
                assetBundleFold[i] = EditorGUILayout.Foldout(assetBundleFold[i], string.Format("{0} Column", assetBundleFoldName[i]));
                if (assetBundleFold[i])
                {
                    ValueNoneSetting( m_dicAssetBundle[assetBundleFoldName[i]], assetBundleFoldName[i]);
                }
            }

            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
        }

        /// <summary>
        /// Asset bundle 설정이 되어있는 data 조회
        /// </summary>
        private void ViewSetAsset()
        {
            SceneColumn = EditorGUILayout.Foldout(SceneColumn, "Scene Column");
            if (SceneColumn)
            {
                ValueSetting(m_dicScene, "scene");
            }

            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            for (int i = 0; i < assetBundleFold.Count; i++)
            {
                EditorGUILayout.EndHorizontal();
                EditorGUILayout.BeginHorizontal();
                assetBundleFold[i] = EditorGUILayout.Foldout(assetBundleFold[i], string.Format("{0} Column", assetBundleFoldName[i]));
                if (assetBundleFold[i])
                {
                    ValueSetting( m_dicAssetBundle[assetBundleFoldName[i]], assetBundleFoldName[i]);
                }
            }

            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
        }

        /// <summary>
        /// 번들명이 설정된 Asset 목록을 표시하고 라벨을 변경합니다.
        /// </summary>
        /// <param name="dicValue"> Asset의 data </param>
        /// <param name="assetBundleVariant"> Asset Bundle Variant </param>
        private void ValueSetting( Dictionary<string, AssetSetting> dicValue, string assetBundleVariant)
        {
            EditorGUI.indentLevel++;
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            foreach (var item in dicValue)
            {
                // Only assets that already have a bundle name appear here.
                if (!string.IsNullOrEmpty(item.Value.BundleName))
                {
                    EditorGUILayout.EndHorizontal();
                    EditorGUILayout.BeginHorizontal();
                    EditorGUILayout.BeginVertical();
                   
                    item.Value.asset = EditorGUILayout.ObjectField(item.Value.Key, item.Value.asset, typeof(UnityEngine.Object), true);

                    int iLabelNum = EditorGUILayout.Popup(item.Value.ilabelNum, strBundleLabels);

                    if (item.Value.ilabelNum != iLabelNum)
                    {
                        item.Value.ilabelNum = iLabelNum;

                        // A new choice is written to the importer at once; e.g. picking index 2 of
                        // [a, b, c] in the obstacle group sets bundle c with variant obstacle.
                        AssetImporter.GetAtPath(item.Value.Path).SetAssetBundleNameAndVariant(strBundleLabels[item.Value.ilabelNum], assetBundleVariant);
                    }

                    // The button appears only for assets whose name is not yet a label; it adds
                    // the lowercase asset name to the list and to the file.
                    if (!item.Value.CheckLabelName)
                    {
                        SetBackColorAction(Color.blue, () =>
                        {
                            if (GUILayout.Button("Name to Label Add"))
                            {
                                item.Value.CheckLabelName = true;

                                AddLabel(item.Value.asset.name);
                            }
                        });
                    }

                    EditorGUILayout.EndVertical();
                    EditorGUILayout.Space(10);
                }
            }
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            EditorGUI.indentLevel--;
        }

        /// <summary>
        /// 번들명이 설정되지 않은 Asset 목록을 표시하고 일괄 처리합니다.
        /// </summary>
        /// <param name="dicValue"> Asset의 data </param>
        /// <param name="assetBundleVariant"> Asset Bundle Variant </param>
        private void ValueNoneSetting(Dictionary<string, AssetSetting> dicValue, string assetBundleVariant)
        {
            EditorGUI.indentLevel++;
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();

            // Adds each asset's name to the label list through AddLabel, which rewrites the file
            // on every call; bundle names are left unchanged.
            if (GUILayout.Button("All Name Add BundleName"))
            {
                foreach (var item in dicValue)
                {
                    item.Value.CheckLabelName = true;

                    AddLabel(item.Value.asset.name);
                }
            }

            if (GUILayout.Button("All Name to BundleName"))
            {
                // Gives each unnamed asset its lowercase asset name as bundle name plus this
                // group's variant, e.g. Rock in obstacle gets bundle rock with variant obstacle.
                foreach (var item in dicValue)
                {
                    if (string.IsNullOrEmpty(item.Value.BundleName))
                    {
                        item.Value.BundleName = item.Value.asset.name.ToLower();
                        AssetImporter.GetAtPath(item.Value.Path).SetAssetBundleNameAndVariant(item.Value.asset.name.ToLower(), assetBundleVariant);
                    }
                }
            }

            // Renames every file in the group to a lowercase name and then rebuilds all data.
            if (GUILayout.Button("Asset Name Upper to Lower Delete"))
            {
                foreach (var item in dicValue)
                {
                    // Key is the file name, e.g. Rock.prefab splits into Rock and prefab, and the
                    // second part picks the branch below.
                    string[] strPrefabName = item.Value.Key.Split('.');

                    // Removing the file name and the Assets/ prefix leaves the folder relative to
                    // dataPath, e.g. Assets/AssetBundle/obstacle/Rock.prefab gives
                    // AssetBundle/obstacle/.
                    string str1 = item.Value.Path.Replace(item.Value.Key, "");
                    str1 = str1.Replace("\\", "/").Replace("Assets/","");
                    

                    string metafile =  $"{Application.dataPath}/{str1}{item.Value.Key}.meta";

                    // Prefab일때 
                    if (strPrefabName[1].Contains("prefab"))
                    {
                        // Prefabs are rebuilt instead of moved: an instance is saved under the
                        // lowercase path after the original file is deleted; Instantiate adds
                        // (Clone), which becomes (clone) after lowercasing and is then removed by
                        // Replace.
                        GameObject go = GameObject.Instantiate<GameObject>(AssetDatabase.LoadAssetAtPath<GameObject>(item.Value.Path));
                        go.name = go.name.ToLower().Replace("(clone)", "");


                        str1 = $"{str1}{item.Value.Key.ToLower()}";

                        // 경로에 파일이 있으면 삭제
                        if (File.Exists(item.Value.Path))
                        {
                            File.Delete(item.Value.Path);
                        }

                        PrefabUtility.SaveAsPrefabAsset(go, "Assets/" + str1);

                        // The temporary instance is removed from the scene once it has been saved.
                        UnityEngine.Object.DestroyImmediate(go);
                    }
                    else
                    {
                        // Other files lose their .meta and are moved to the lowercase name; Unity
                        // writes a new .meta for the moved file during the Refresh below.
                        if (File.Exists(metafile))
                        {
                            File.Delete(metafile);
                        }

                        string strLower = $"{Application.dataPath}/{str1}{item.Value.Key.ToLower()}";
                        FileInfo file = new FileInfo($"{Application.dataPath}/{str1}{item.Value.Key}");
                        file.MoveTo(strLower);
                    }
                }

                // Refresh picks up the renamed files, and Initialize rebuilds every dictionary
                // because the existing entries still hold the old paths.
                AssetDatabase.Refresh();
                Initialize();
            }
            EditorGUILayout.EndHorizontal();
            Line(Color.red);

            EditorGUILayout.BeginHorizontal();

            // Lists only assets that have no bundle name; choosing a label here only stores the
            // index and writes nothing to the importer.
            foreach (var item in dicValue)
            {
                if (string.IsNullOrEmpty(item.Value.BundleName))
                {
                    EditorGUILayout.EndHorizontal();
                    EditorGUILayout.BeginHorizontal();
                    EditorGUILayout.BeginVertical();
                    EditorGUILayout.BeginHorizontal();
                    
                    item.Value.asset = EditorGUILayout.ObjectField(item.Value.Key, item.Value.asset, typeof(UnityEngine.Object), true);

                    int iLabelNum = EditorGUILayout.Popup(item.Value.ilabelNum, strBundleLabels);

                    if (item.Value.ilabelNum != iLabelNum)
                    {
                        item.Value.ilabelNum = iLabelNum;
                    }

                    if (!item.Value.CheckLabelName)
                    {
                        SetBackColorAction(Color.blue, () =>
                        {
                            if (GUILayout.Button("Name to Label Add"))
                            {
                                item.Value.CheckLabelName = true;

                                AddLabel(item.Value.asset.name);
                            }
                        });
                    }

                    EditorGUILayout.EndHorizontal();
                    EditorGUILayout.EndVertical();
                    EditorGUILayout.Space(10);
                }
            }
            EditorGUILayout.EndHorizontal();
            EditorGUILayout.BeginHorizontal();
            EditorGUI.indentLevel--;
        }

        private void AddLabel(string labels)
        {
            // Null or empty names are ignored.
            if (!string.IsNullOrEmpty(labels))
            {
                // Labels are kept lowercase and unique, e.g. adding Rock when rock exists leaves
                // the list unchanged, although the file is still rewritten.
                if (!listlabels.Contains(labels.ToLower()))
                {
                    listlabels.Add(labels.ToLower());
                }

                labels = string.Empty;
                StringBuilder builder = new StringBuilder();

                // Writes every label followed by '/', e.g. [road, rock] is saved as road/rock/,
                // which is the format Initialize splits back.
                foreach (var item in listlabels)
                {
                    builder.Append(item.ToLower());
                    builder.Append("/");
                }

                // The popup array is refreshed so the new label can be picked at once.
                strBundleLabels = listlabels.ToArray();
                File.WriteAllText(Application.dataPath + "/../platform/assetlabel.txt", builder.ToString());
            }
        }
    }
}
