/// <summary>
/// 画面をまたいで使う共通リソースの定義
/// </summary>
public static class CommonRes
{
    /// <summary>
    /// 汎用文言 (Resources/Texts/GenInfoTexts_jp の行番号)
    /// </summary>
    public enum GenInfoText
    {
        ConnectionErrorTitle,       // 通信エラーのタイトル
        ConnectionErrorMessage,     // 通信エラーの本文
        ConnectionTimeOutMessage,   // タイムアウトの本文
        ServerErrorTitle,           // サーバーエラーのタイトル
        ServerMaintenanceTitle,     // メンテナンスのタイトル
        ServerMaintenanceMessage,   // メンテナンスの本文
        NewVersion,                 // 新バージョンのタイトル
        BackToTitle,                // タイトルへ戻る旨
        BackToHome,                 // ホームへ戻る旨
        ReloadPage,                 // ページ再読み込みの案内(Web)
        ReloadApp,                  // アプリ再起動の案内
        PlayerNameInputError,       // 司令官名の入力エラー
        SallyErrorTytle,            // 出撃できない時のタイトル
        UnitOverErrorMessage,       // 隊員数オーバー ({0}:所持数 {1}:上限)
        EquipOverErrorMessgae,      // 装備数オーバー ({0}:所持数 {1}:上限)
        LeaderAbsenceMessage,       // リーダー不在
    }

    #region オペレーター
    // オペレーターの立ち絵のアセットバンドル
    private const string OperatorStandBundlePath = "/Images/Character/Stand/";
    private const string OperatorResName = "bg_00001";
    private const string OperatorStandSuffix = "_StandL_";

    /// <summary>
    /// オペレーターのポーズ
    /// </summary>
    public enum OperatorPoseType
    {
        HandOnHip,  // 腰に手
    }

    /// <summary>
    /// オペレーターの装飾品
    /// </summary>
    public enum Accessories
    {
        Cap,    // 帽子
    }

    /// <summary>
    /// オペレーターの表情
    /// </summary>
    public enum OperatorExpression
    {
        Normal, // 通常
        Smile,  // 笑顔
    }

    // 立ち絵の番号 [ポーズ][装飾品][表情]
    private static readonly int[][][] OperatorImageNo =
    {
        new int[][] {
            new int[] { 1, 9 },
        },
    };

    /// <summary>
    /// オペレーター立ち絵のアセットバンドルのパス (例: /Images/Character/Stand/bg_00001_StandL_09)
    /// </summary>
    public static string GetOperatorImagePath(OperatorPoseType pose, Accessories accessory, OperatorExpression expression)
    {
        int no = OperatorImageNo[(int)pose][(int)accessory][(int)expression];
        return OperatorStandBundlePath + OperatorResName + OperatorStandSuffix + no.ToString("00");
    }
    #endregion

    #region アイテムアイコン
    // アイテムアイコンのアセットバンドル
    private const string ItemIconBundlePath = "/Images/Icons/ItemIcon/ItemIcon_";
    // ショップ商品アイコンのアセットバンドル
    private const string ShopIconBundlePath = "/Images/Icons/ShopIcon/ShopIcon_";

    /// <summary>
    /// アイテムの種別と詳細IDからアイコンのキーを作る (例: 4_12)
    /// </summary>
    public static string GetItemKindID(int kind, int id)
    {
        return string.Format("{0}_{1}", kind, id);
    }

    /// <summary>
    /// アイテムアイコンのアセットバンドルのパス
    /// </summary>
    public static string GetItemIconsBundlePath(int kind, int id)
    {
        return ItemIconBundlePath + GetItemKindID(kind, id);
    }

    /// <summary>
    /// ショップ商品アイコンのアセットバンドルのパス
    /// </summary>
    /// <param name="gno">商品番号</param>
    public static string GetShopIconBundlePath(int gno)
    {
        return ShopIconBundlePath + gno.ToString();
    }

    /// <summary>
    /// ショップ商品アイコンのアセットバンドルのパス
    /// </summary>
    public static string GetShopIconBundlePath(SHPItem item)
    {
        return GetShopIconBundlePath(item.no);
    }
    #endregion
}
