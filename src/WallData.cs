/*
 * Wall segment from wall_set JSON: points, thickness, height and id.
 */
using System;
using UnityEngine;

namespace AssetbundleEditor
{
    [Serializable]
    public class WallData : MGeoData
    {
        public float thickness;
        public float height;
        public string idx = String.Empty;
    }
}
