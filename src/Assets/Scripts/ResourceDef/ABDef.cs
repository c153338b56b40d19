/*
 * Holds shared constants for asset bundle loading: error and load-state codes, the bundles and
 * voice classes fetched first, folder names and the remote address. GetFullURL builds a download
 * address from the base address, a folder that GetPlatformFolderForAssetBundles picks from the
 * running platform, and the bundle name.
 */
using UnityEngine;

namespace Quarotor.Common.Resource
{
    public class ABDef
    {
        public enum ErrorType
        {
            None,
            NoConnect,
            Critical,
            TimeOut
        }

        public enum LoadState
        {
            Ready,
            Connecting,
            Error,
            Success
        }

        // 初回にダウンロードするバンドル
        // 配列なので追加で指定したいバンドルがあればForeachを回せばおｋ
        public enum FirstDLTargetBundle
        {
            StandImage,
            Voice,
        }

        public static readonly string[] FirstDLTargetBundles = new string[] {
            "images/character/stand/", //スタンドバンドル
            "voices/"		//ボイスバンドル
        };

        /// <summary>
        /// Voice classes loaded first; this array is separate from the first-download bundle paths
        /// above.
        /// </summary>
        public static readonly VoiceDef.VoiceClass[] FirstLoadVoices = new VoiceDef.VoiceClass[]{
            VoiceDef.VoiceClass._combat_voice,    // 連隊戦
            VoiceDef.VoiceClass._leader_voice,    // リーダー
            VoiceDef.VoiceClass._usualy_voice,    // 平常時
            VoiceDef.VoiceClass._introduction,    // 入手/イベント紹介/イベロビ/神格化紹介/伝説/超越
        };

        public const string bundlesOutputPath = "AssetBundles"; // CRCリストを含めた保存用/読み込み用フォルダ
        public const string bundlesInputPath = "AssetBundles";  // ASSET用

        public const string BaseURL = "https://game-assets.example/assetbundles/";

        public static string GetRelativePath()
        {
            // 公式サーバのパスを返す
            return BaseURL;
        }

        /// <summary>
        /// The three parts are joined with no separator, so on Android a name "/chara" yields the
        /// base address followed by "Android/chara".
        /// </summary>
        public static string GetFullURL(string assetBundleName)
        {
            return GetRelativePath() + GetPlatformFolderForAssetBundles() + assetBundleName;
        }

        public static string GetPlatformFolderForAssetBundles()
        {
            // 環境別にフォルダ名を返す
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return PlatformAndroid;
                case RuntimePlatform.IPhonePlayer:
                    return PlatformiOS;
                case RuntimePlatform.WindowsPlayer:
                // The Windows and macOS editors share the Windows folder, while a built macOS
                // player gets its own folder below.
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    return PlatformWindows;
                case RuntimePlatform.WebGLPlayer:
                    return PlatformWebGL;
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    return PlatformWebPlayer;
                case RuntimePlatform.OSXPlayer:
                    return PlatformMacOSX;
                // An unlisted platform gets null, which C# string concatenation in GetFullURL
                // treats as empty, so the bundle name follows the base address directly.
                default:
                    return null;
            }
        }

        // 開発：Editor以外のフォルダ名
        public const int BundleVersion = 1;
        public const string PlatformWindows = "Windows";
        public const string PlatformMacOSX = "MacOSX";
        public const string PlatformiOS = "iOS";
        public const string PlatformAndroid = "Android";
        public const string PlatformWebGL = "WebGL";
        public const string PlatformWebPlayer = "WebPlayer";
        public const string CRCDataAssetName = "crc_list";
        /// <summary>
        /// The leading slash lets this be appended straight onto a folder path.
        /// </summary>
        public const string CRCDataPath = "/" + CRCDataAssetName;
    }
}
