/// <summary>
/// Gathers title screen constants: prefab paths, an asset bundle name, and two bundle paths that
/// begin with a slash. It also holds progress message formats whose {0} placeholder takes a
/// percentage, the "Code:" prefix for a player code, and three pairs of error dialog titles and
/// bodies. Each body uses \n to split into two lines. Two of the error pairs carry identical text
/// but are separate constants, so editing one leaves the other unchanged.
/// </summary>
public static class TitleDef {
    public const string UnitResIDListBundlePath = "/Other/unitresidlist";
    public const string AssetBundlePreloaderPrefabPath = "Prefabs/TitleView/AssetBundlePreloader";
    public const string PFTakeoverPopupPrefabPath = "Prefabs/Takeover/PFTakeoverPopup";
    public const string NameInputPopupPrefabPath = "Prefabs/TitleView/NameInputPopup";
    public const string TakeoverPopupPrefabPath = "Prefabs/Takeover/TakeoverPopup";
    public const string CacheDelConfirmPopupPrefabPath = "Prefabs/TitleView/CacheDeleteConfirmPopup";
    public const string AttentionPanelPrefabPath = "Prefabs/TitleView/AttentionPanel";
    public const string PrologueStoryPanelPrefPath = "Prefabs/TitleView/StoryPanel";
    public const string PrologueBGBundleName = "PrologueBack";
    public const string PrologueBGBundlePath = "/Prefabs/TitleView/PrologueBack";
    public const string ResourceCheckMessage = "リソースチェック{0}%";
    public const string ResourceDLMessage = "データDL:{0}%";
    public const string YahooMobageErrorTitle = "通信エラー";
    public const string YahooMobageErrorMessage = "ユーザー情報を取得出来ませんでした。\nページをリロードして下さい。";
    public const string MultiPlatformAPIErrorTitle = "通信エラー";
    public const string MultiPlatformAPIErrorMessage = "ユーザー情報を取得出来ませんでした。\nページをリロードして下さい。";
    public const string NijiMobileAuthErrorTitle = "認証エラー";
    public const string NijiMobileAuthErrorMessage = "ユーザー情報を取得出来ませんでした。\nアプリケーションを起動しなおして下さい。";
    public const string PlayerIcdString = "Code:";
}
