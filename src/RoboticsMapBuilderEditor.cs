/*
 * Editor panel that builds floor and wall meshes in the open scene from floor_set and wall_set
 * JSON under Assets/Resources. Setting shows the Generate button only while Clicked is true.
 * GenerateMesh then loads floors, builds flat ProBuilder polygons, loads walls and extrudes them,
 * and adds a MeshCollider to each object built in that run. Nothing is saved as an asset, objects
 * keep their lowercase idx names, and exceptions are not caught here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;
using UnityEngine.ProBuilder;
using UnityEngine.ProBuilder.MeshOperations;

namespace AssetbundleEditor
{
    public class RoboticsMapBuilderEditor : EditorBase
    {
        /// <summary>
        /// Set from outside; Init resets it to false, so the panel starts with no button.
        /// </summary>
        public bool Clicked { get; set; }
        private List<GameObject> m_listObj = new List<GameObject>();

        private ProBuilderMesh m_proBuilderMesh;

        private List<FloorData> m_listFloorData = new List<FloorData>();
        private List<WallData> m_listWallData = new List<WallData>();

        public override void Init()
        {
            base.Init();
            Clicked = false;
            // With Clicked just reset to false, this call draws nothing beyond the base Setting.
            Setting();
        }

        public override void Setting()
        {
            base.Setting();

            if (Clicked)
            {
                EditorGUILayout.Space();
                EditorGUILayout.Space();
                EditorGUILayout.Space();
                EditorGUILayout.LabelField("Set Floor and Wall data file(.json)");
                EditorGUILayout.Space();
                EditorGUILayout.Space();
                EditorGUILayout.Space();
                if (GUILayout.Button("Generate"))
                {
                    GenerateMesh();
                }
            }
        }

        public override void Release()
        {
            base.Release();
            // Only the lists are cleared; generated objects stay in the scene.
            m_listFloorData.Clear();
            m_listWallData.Clear();
            m_listObj.Clear();
        }

        private void GenerateMesh()
        {
            // Both files are read by name from this folder, e.g. <dataPath>/Resources/floor_set.
            string strAssetPath = Application.dataPath + "/Resources/";
            string strFloorName = "floor_set";
            string strWallName = "wall_set";
            // Objects of an earlier run stay in the scene but leave the list, so they get no
            // second collider.
            m_listObj.Clear();

            m_listFloorData = ProbuilderUtils.LoadJsonFile<FloorData>(strAssetPath + strFloorName);
            CreateFloorPoly();

            m_listWallData = ProbuilderUtils.LoadJsonFile<WallData>(strAssetPath + strWallName);
            CreateWall();
            AttachCollider();
        }

        /// <summary>
        /// 바닥 생성
        /// </summary>
        private void CreateFloorPoly()
        {
            // Height 0 keeps each floor flat at y = 0; the object keeps its lowercase idx as its
            // name.
            for (int i = 0; i < m_listFloorData.Count; ++i)
            {
                var tempObj = new GameObject(m_listFloorData[i].idx.ToLower());
                m_listObj.Add(tempObj);
                m_proBuilderMesh = tempObj.AddComponent<ProBuilderMesh>();
                AppendElements.CreateShapeFromPolygon(m_proBuilderMesh, m_listFloorData[i].GetVector3s(), 0f, false); //Only Last Polygon wanna wall, and polygon must counter-clock wise.
                DumpColor(m_proBuilderMesh);

                // Loaded by name from a Resources folder; if no material named default exists, the
                // renderer gets null.
                var material = Resources.Load("default") as Material;
                m_proBuilderMesh.GetComponent<MeshRenderer>().material = material;

                tempObj.isStatic = true;
                m_proBuilderMesh.Refresh(RefreshMask.All);
            }
        }

        /// <summary>
        /// 벽 생성
        /// </summary>
        private void CreateWall()
        {
            // Only a wall's first two points are used, so each needs at least two; the footprint
            // built from them and the thickness is extruded up by height.
            for (int i = 0; i < m_listWallData.Count; ++i)
            {
                WallData _wallData = m_listWallData[i];
                var tempObj = new GameObject(_wallData.idx.ToLower());
                m_listObj.Add(tempObj);
                m_proBuilderMesh = tempObj.AddComponent<ProBuilderMesh>(); 

                List<Vector3> _vlistForMesh = ProbuilderUtils.GetMeshVers(_wallData.GetVector3s()[0], _wallData.GetVector3s()[1], _wallData.thickness);
                AppendElements.CreateShapeFromPolygon(m_proBuilderMesh, _vlistForMesh, _wallData.height, false);
                DumpColor(m_proBuilderMesh);

                var material = Resources.Load("default") as Material;
                m_proBuilderMesh.GetComponent<MeshRenderer>().material = material;

                tempObj.isStatic = true;
                m_proBuilderMesh.Refresh(RefreshMask.All);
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
            var _color = UnityEngine.Random.ColorHSV();
            // All faces of one mesh share a single random color.
            for (int i = 0; i < _mesh.faces.Count; ++i)
                _mesh.SetFaceColor(_mesh.faces[i], _color);
        }
    }
}
