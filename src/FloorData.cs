/*
 * Floor polygon read from floor_set JSON, with thickness and id.
 */
using System;
using UnityEngine;


namespace AssetbundleEditor
{
    [Serializable]
    public class FloorData : MGeoData
    {
        public float thickness;
        public string idx = String.Empty;
    }
}
