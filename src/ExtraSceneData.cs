/*
 * Scene extra data that adds a list of scene edits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;

namespace AssetbundleEditor
{
    public class ExtraSceneData : ExtraDataParent
    {
        public List<SceneEdit> sceneEdit = new List<SceneEdit>();
    }
}
