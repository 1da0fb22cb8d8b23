/*
 * Holds one asset's key, path, loaded object, bundle name, ilabelNum and CheckLabelName flag for
 * the bundle editor.
 */
using System;
using UnityEngine;
using UnityEditor;


namespace AssetbundleEditor
{
    public class AssetSetting
    {
        public string Key;
        public string Path;
        public string BundleName;
        public int ilabelNum = 0;
        public bool CheckLabelName;
        public UnityEngine.Object asset;

        /// <summary>
        /// BundleName and ilabelNum are not set here; they stay null and 0 until assigned.
        /// </summary>
        public AssetSetting(string _Key, string _Path, UnityEngine.Object _asset, bool _CheckLabelName = false)
        {
            Key = _Key;
            Path = _Path;
            asset = _asset;
            CheckLabelName = _CheckLabelName;
        }
    }
}
