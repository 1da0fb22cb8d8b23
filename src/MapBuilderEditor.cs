/*
 * Builds floor and wall meshes from two JSON files with ProBuilder and saves them as mesh assets.
 * GenerateMesh first calls Release to destroy the previous run's objects. It then loads floor_set
 * and builds flat floor polygons, loads wall_set and extrudes wall footprints, and adds a
 * MeshCollider to each created object. m_listObj tracks every object built, and both Release and
 * the asset-saving loop walk it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;
using UnityEngine.ProBuilder;
using UnityEngine.ProBuilder.MeshOperations;

namespace AssetbundleEditor
{
    public class MapBuilderEditor
    {
        public List<FloorData> m_listFloorData = new List<FloorData>();
        public List<WallData> m_listWallData = new List<WallData>();

        public List<GameObject> m_listObj = new List<GameObject>();

        /// <summary>
        /// Points only at the most recently created mesh; each floor and wall overwrites it.
        /// </summary>
        public ProBuilderMesh m_proBuilderMesh;

        public void Release()
        {
            foreach (var tempObj in m_listObj)
            {
                GameObject.DestroyImmediate(tempObj);
            }

            m_proBuilderMesh = null;
            m_listFloorData.Clear();
            m_listWallData.Clear();
            m_listObj.Clear();
        }

        public bool GenerateMesh(string strPath, string strDirectory)
        {
            bool _isSuccess = true;

            // Clears the previous run first so m_listObj holds only this run's objects before
            // colliders and assets are made.
            Release();
            try
            {
                string strAssetPath = strPath;
                string strFloorName = "floor_set";
                string strWallName = "wall_set";
                m_listFloorData = ProbuilderUtils.LoadJsonFile<FloorData>(strAssetPath + strFloorName);
                CreateFloorPoly();

                m_listWallData = ProbuilderUtils.LoadJsonFile<WallData>(strAssetPath + strWallName);
                CreateWall();
                AttachCollider();
            }
            catch (System.Exception ex)
            {
                // A failure in loading or building stops the rest of the run; objects made so far
                // stay in the scene and in m_listObj, and no assets are written.
                _isSuccess = false;
                Debug.LogError(ex.ToString());
            }

            if (_isSuccess)
            {
                foreach (var tempObj in m_listObj)
                {
                    MeshFilter t_meshFilter = tempObj.GetComponent<MeshFilter>();
                    // The mesh filter carries the object's name, so the second floor is saved as
                    // Assets/0_Master/98_Scenes/<strDirectory>/floor_1.asset.
                    AssetDatabase.CreateAsset(t_meshFilter.sharedMesh, "Assets/0_Master/98_Scenes/" + strDirectory +"/" + t_meshFilter.name + ".asset");

                    // After its mesh is saved, the ProBuilderMesh component is removed, leaving a
                    // plain mesh filter and renderer on the object.
                    ProBuilderMesh t_probuilderMesh = tempObj.GetComponent<ProBuilderMesh>();
                    if(t_probuilderMesh != null)
                        GameObject.DestroyImmediate(t_probuilderMesh);
                }
            }

            return _isSuccess;
        }

        private void CreateFloorPoly()
        { 
            for (int i = 0; i < m_listFloorData.Count; ++i)
            {
                FloorData tempData = m_listFloorData[i];
                var tempObj = new GameObject(tempData.idx.ToLower());
                m_listObj.Add(tempObj);
                m_proBuilderMesh = tempObj.AddComponent<ProBuilderMesh>();
                // Floors use height 0, so each polygon stays flat at y = 0.
                AppendElements.CreateShapeFromPolygon(m_proBuilderMesh, tempData.GetVector3s(), 0f, false); //Only Last Polygon wanna wall, and polygon must counter-clock wise.
                DumpColor(m_proBuilderMesh);

                var material = AssetDatabase.LoadAssetAtPath("Assets/0_Master/97_MeshGeneraterData/default.mat",
                    typeof(Material)) as Material;
                m_proBuilderMesh.GetComponent<MeshRenderer>().sharedMaterial = material;

                tempObj.isStatic = true;
                m_proBuilderMesh.Refresh(RefreshMask.All);

                // The idx name is only temporary; floor and wall indices both start at 0, so the
                // prefixes keep saved names apart, e.g. floor_0 and wall_0.
                tempObj.name = "floor_" + i;
            }
        }

        private void CreateWall()
        {
            for (int i = 0; i < m_listWallData.Count; ++i)
            {
                WallData _wallData = m_listWallData[i];
                var tempObj = new GameObject(_wallData.idx.ToLower());
                m_listObj.Add(tempObj);
                m_proBuilderMesh = tempObj.AddComponent<ProBuilderMesh>();

                // Only the first two points are read, so each wall needs at least two; GetMeshVers
                // turns that segment and the thickness into a footprint, which is then extruded
                // upward by height.
                List<Vector3> _vlistForMesh = ProbuilderUtils.GetMeshVers(_wallData.GetVector3s()[0], _wallData.GetVector3s()[1], _wallData.thickness);
                AppendElements.CreateShapeFromPolygon(m_proBuilderMesh, _vlistForMesh, _wallData.height, false);
                DumpColor(m_proBuilderMesh);

                var material = AssetDatabase.LoadAssetAtPath("Assets/0_Master/97_MeshGeneraterData/default.mat",
                    typeof(Material)) as Material;
                m_proBuilderMesh.GetComponent<MeshRenderer>().material = material;

                tempObj.isStatic = true;
                m_proBuilderMesh.Refresh(RefreshMask.All);

                tempObj.name = "wall_" + i;
            }
        }

        private void AttachCollider()
        {
            // Runs after floors and walls exist, so both kinds get a MeshCollider.
            for (int i = 0; i < m_listObj.Count; ++i)
                m_listObj[i].AddComponent<MeshCollider>();
        }

        private void DumpColor(ProBuilderMesh _mesh)
        {
            // Random color to detecting probuilder's bug
            var _color = Random.ColorHSV();
            // One random HSV color is shared by all faces of a mesh.
            for (int i = 0; i < _mesh.faces.Count; ++i)
                _mesh.SetFaceColor(_mesh.faces[i], _color);
        }
    }
}
