/*
 * Per-folder obstacle data; adds no members of its own.
 */
using UnityEngine;
using UnityEditor;

namespace AssetbundleEditor
{
    public class ExtraObjectData : ExtraDataParent
    {
        public ExtraObjectData()
        {
        }
    }
}
