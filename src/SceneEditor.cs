using UnityEngine;

namespace AssetbundleEditor
{
    //Extra용 씬에 넣을 데이터 클래스... 추가 데이터와 키를 관리함.
    public class FoldClass
    {
        public bool Fold;

        public string strKey = string.Empty;

        public ExtraAddData extraAddData;

        public FoldClass(ExtraAddData _extraAddData, string _strKey, bool _Fold = false)
        {
            extraAddData = _extraAddData;
            strKey = _strKey;
            Fold = _Fold;
        }
    }

    public class SceneEdit
    {
        public BundleObjectTag ObjectType;
        public GameObject goMasterPrefab;
        public MeshFilter MeshFilter;
        public MeshCollider meshCollider;
    }

    public class ObjectEdit
    {
        public GameObject goMasterPrefab;
    }

    /// <summary>
    /// An empty base type, so FoldClass can hold any kind of extra data, such as ExtaSceneAddData.
    /// </summary>
    public class ExtraAddData
    {
        
    }

    //Extra 씬에 사용할 추가 데이터
    public class ExtaSceneAddData : ExtraAddData
    {
        public Vector3 vStartPoint = Vector3.zero;
        public Vector3 vStartRotation = Vector3.zero;
    }

    //Extra 씬 데이터에서 시작지점을 부모로 하위 오브젝트들을 관리할 클래스
    public class ExtraDataParent
    {
        public string strPath;
        public GameObject m_go;
        public string strKey = string.Empty;
    }
}
