using UnityEditor;
using UnityEngine;

namespace AssetbundleEditor
{
    /// <summary>
    /// Set by AddDefineSymbol; static, so it resets whenever scripts reload.
    /// </summary>
    public class Platform
    {
        //다른 플랫폼용 설정인지 확인 플래그
        public static bool bOtherPlatform = false;
        //다른 플랫폼일 경우, define symbol 저장
        public static string strOtherPlatform = string.Empty;
    }
}
