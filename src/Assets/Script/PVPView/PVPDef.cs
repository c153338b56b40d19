using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// PVPデフォルト値定義クラス
/// </summary>
public static class PVPDef
{
    /// <summary>
    /// クラス
    /// </summary>
    public enum PVPClass
    {
        /// <summary>
        /// 未設定
        /// </summary>
        none = 0,
        /// <summary>
        /// A
        /// </summary>
        A = 1,
        /// <summary>
        /// B
        /// </summary>
        B = 2,
        /// <summary>
        /// C
        /// </summary>
        C = 3,
        /// <summary>
        /// D
        /// </summary>
        D = 4,
        /// <summary>
        /// E
        /// </summary>
        E = 5,
        /// <summary>
        /// F
        /// </summary>
        F = 6,
        /// <summary>
        /// G
        /// </summary>
        G = 7,
    }

    /// <summary>
    /// 配色種別
    /// </summary>
    public enum PVPColorIndex
    {
        /// <summary>
        /// 未設定
        /// </summary>
        none = 0,
        /// <summary>
        /// 自
        /// </summary>
        ally = 1,
        /// <summary>
        /// 敵
        /// </summary>
        enemy = 2,
        /// <summary>
        /// ストライカー
        /// </summary>
        striker = 3,

        // 別名
        None = none,
    }

    /// <summary>
    /// スキル状態
    /// </summary>
    public enum PVPIsOpen
    {
        /// <summary>
        /// 制限
        /// </summary>
        coolTime = 0,
        /// <summary>
        /// 解除
        /// </summary>
        open = 1,
    }

    #region 状態

	/// <summary>
	/// PVP MAIN 状態
	/// </summary>
	public const int PVP_VIEW_STAT_NONE = 0;
	/// <summary>
	/// PVP MAIN 状態
	/// </summary>
	public const int PVP_VIEW_STAT_DONE = 1;
	/// <summary>
	/// PVP MAIN 状態
	/// </summary>
	public const int PVP_VIEW_STAT_CANCEL = 2;
	/// <summary>
	/// PVP MAIN 状態
	/// </summary>
	public const int PVP_VIEW_STAT_CONNECT = 3;
	/// <summary>
	/// PVP MAIN 状態
	/// </summary>
	public const int PVP_VIEW_STAT_BCRECOVERY = 4;
	/// <summary>
	/// PVP MAIN 状態
	/// </summary>
	public const int PVP_VIEW_STAT_BATTLE = 5;
    /// <summary>
    /// PVP MAIN 状態
    /// </summary>
    public const int PVP_VIEW_STAT_BATTLE_MIRROR = 6;

    #endregion
    #region グローバルメニュー

    /// <summary>
    /// PVP グローバルメニュー 初期化
    /// </summary>
    public const int PVPGM_INIT = 0;
	/// <summary>
	/// PVP グローバルメニュー 状態 初期化
	/// </summary>
	public const int PVPGS_INIT = 0;
	/// <summary>
	/// PVP グローバルメニュー 状態 初期ロード
	/// </summary>
	public const int PVPGS_INIT_LOAD = 1;
	/// <summary>
	/// PVP グローバルメニュー 状態 初期ロード
	/// </summary>
	public const int PVPGS_INIT_RESOURCE_LOAD = 2;
    /// <summary>
    /// PVP グローバルメニュー  メイン
    /// </summary>
    public const int PVPGM_MAIN = 1;
	/// <summary>
	/// PVP グローバルメニュー メイン 状態 初期化
	/// </summary>
	public const int PVPGS_MAIN_INIT = 10;
    /// <summary>
    /// PVP グローバルメニュー メイン 状態 ロード
    /// </summary>
    public const int PVPGS_MAIN_LOAD = 12;
    /// <summary>
    /// PVP グローバルメニュー メイン 状態 メイン
    /// </summary>
    public const int PVPGS_MAIN = 13;
	/// <summary>
	/// PVP グローバルメニュー メイン 状態 バトルセットアップ
	/// </summary>
	public const int PVPGS_MAIN_BATTLE_INIT = 14;
	/// <summary>
	/// PVP グローバルメニュー メイン 状態 バトル前アニメ
	/// </summary>
	public const int PVPGS_MAIN_BATTLE_WAITANIM = 16;
	/// <summary>
	/// PVP グローバルメニュー メイン 状態 バトル後アニメ
	/// </summary>
	public const int PVPGS_MAIN_BATTLE_ENDANIM = 17;
	/// <summary>
	/// PVP グローバルメニュー メイン 状態 完了
	/// </summary>
	public const int PVPGS_MAIN_BATTLE_DONE = 18;
    /// <summary>
    /// PVP グローバルメニュー  ランキング
    /// </summary>
    public const int PVPGM_RANNKING = 2;
    /// <summary>
    /// PVP グローバルメニュー ランキング 状態 初期化
    /// </summary>
    public const int PVPGS_RANNKING_INIT = 20;
    /// <summary>
    /// PVP グローバルメニュー ランキング 状態 ロード
    /// </summary>
    public const int PVPGS_RANKING_LOAD = 21;
    /// <summary>
    /// PVP グローバルメニュー ランキング 状態 リロード
    /// </summary>
    public const int PVPGS_RANNKING_RESLOAD = 22;

    public const int PVPGS_RANNKING_MAIN = 23;
    /// <summary>
    /// PVP グローバルメニュー  ルール説明
    /// </summary>
    public const int PVPGM_RULE = 3;
    /// <summary>
    /// PVP グローバルメニュー ルール説明 状態 初期化
    /// </summary>
    public const int PVPGS_RULE_INIT = 30;
    /// <summary>
    /// PVP グローバルメニュー ルール説明 状態 メイン
    /// </summary>
    public const int PVPGS_RULE_MAIN = 31;
    /// <summary>
    /// PVP グローバルメニュー  交換所
    /// </summary>
    public const int PVPGM_ITEMEXCHANGE = 4;       
    /// <summary>
    /// PVP グローバルメニュー 交換所 状態 初期化
    /// </summary>
    public const int PVPGS_ITEMEXCHANGE_INIT = 40;    
    /// <summary>
    /// PVP グローバルメニュー 交換所 状態 ロード
    /// </summary>
    public const int PVPGS_ITEMEXCHANGE_LOAD = 41;     
    /// <summary>
    /// PVP グローバルメニュー 交換所 状態 リロード
    /// </summary>
    public const int PVPGS_ITEMEXCHANGE_RESLOAD = 42;
    /// <summary>
    /// PVP グローバルメニュー 交換所 状態 メイン
    /// </summary>
    public const int PVPGS_ITEMEXCHANGE_MAIN = 43;  
    public const int PVPGM_BC_RECOVERY = 5; // PVP グローバルメニュー  戦競コスト補充
    public const int PVPGS_BC_RECOVERY_INIT = 50; // PVP グローバルメニュー 戦競コスト補充 状態 初期化
    public const int PVPGS_BC_RECOVERY_CONF = 51; // PVP グローバルメニュー 戦競コスト補充  状態 メイン
    public const int PVPGS_BC_RECOVERY_DONE_INIT = 52; // PVP グローバルメニュー 戦競コスト補充 状態 メイン
    public const int PVPGS_BC_RECOVERY_DONE = 53; // PVP グローバルメニュー 戦競コスト補充  状態 メイン
    public const int PVPGM_CLASS_RESET = 6; // PVP グローバルメニュー  クラスリセット
    public const int PVPGS_CLASS_RESET_INIT = 60; // PVP グローバルメニュー クラスリセット 状態 初期化
    public const int PVPGS_CLASS_RESET_MAIN = 61; // PVP グローバルメニュー クラスリセット メイン
    public const int PVPGM_STORY = 7; // PVP グローバルメニュー  物語
    public const int PVPGS_STORY_INIT = 70; // PVP グローバルメニュー 物語 状態 初期化
    public const int PVPGS_STORY_MAIN = 71; // PVP グローバルメニュー 物語 状態 メイン
    public const int PVPGM_UNIT_REPAIR = 8; // PVP グローバルメニュー ユニット修復
    public const int PVPGS_UNIT_REPAIR_INIT = 80; // PVP グローバルメニュー ユニット修復 状態 初期化
    public const int PVPGS_UNIT_REPAIR_CONF_INIT = 81; // PVP グローバルメニュー ユニット修復 修復確認 初期化
    public const int PVPGS_UNIT_REPAIR_CONF = 82; // PVP グローバルメニュー ユニット修復 状態 修復確認
    public const int PVPGS_UNIT_REPAIR_DONE_INIT = 83; // PVP グローバルメニュー ユニット修復 修復完了 初期化
    public const int PVPGS_UNIT_REPAIR_DONE = 84; // PVP グローバルメニュー ユニット修復 状態 修復完了
    #endregion

    /// <summary>
    /// 共通
    /// </summary>
    public const int PVPGM_COMMON = 100;

    /// <summary>
    /// ClassResetメッセージ1
    /// </summary>
    public const string ClassResetMsg1 = "前回の成績により\n";
    /// <summary>
    /// ClassResetメッセージ2
    /// </summary>
    public const string ClassResetMsg2 = "枚獲得しました。\n今回は【";
    /// <summary>
    /// ClassResetメッセージ3
    /// </summary>
    public const string ClassResetMsg4 = "】からスタートです!";

    //Bundlkパス
    /// <summary>
    /// PVPルール説明ページ画像
    /// </summary>
    public const string BundlePathPVPRule = "/Images/pvp/tutorial";
    /// <summary>
    /// PVPストーリー画像
    /// </summary>
    public const string BundlePathPVPStory = "/Images/pvp/story/storyboad_senkyou";

    //プレハブパス
    /// <summary>
    /// プレハブパス
    /// </summary>
    public const string PrefabPath = "Prefabs/PVPView/";
    /// <summary>
    /// PVPMain プレハブパス
    /// </summary>
    public const string PVPMainPrefabPath = "Prefabs/PVPView/PVPMainRoot";
    /// <summary>
    /// PVPランキング プレハブパス
    /// </summary>
    public const string PVPRankPrefabPath = "Prefabs/PVPView/PVPRankingModal";
    /// <summary>
    /// PVPルール説明 プレハブパス
    /// </summary>
    public const string PVPRulePrefabPath = "Prefabs/PVPView/PVPRuleRoot";
    /// <summary>
    /// PVPストーリー プレハブパス
    /// </summary>
    public const string PVPStoryPrefabPath = "Prefabs/PVPView/PVPStoryRoot";
    /// <summary>
    /// 交換所画面 プレハブパス
    /// </summary>
    public const string PVPItemExPrefabPath = "Prefabs/PVPView/PVPItemExModal";
    /// <summary>
    /// 交換所確認ポップアップ プレハブパス
    /// </summary>
    public const string PVPItemExConfirmPrefabPath = "Prefabs/PVPView/Popup/PVPItemExConfirmPopup";
    /// <summary>
    /// クラスリセットポップアップ プレハブパス
    /// </summary>
    public const string PVPClassResrtPrefabPath = "Prefabs/PVPView/Popup/PopupClassReset";
    /// <summary>
    /// 戦競アイテムパス
    /// </summary>
    public const string PVPBattleCostPrefabPath = "Prefabs/PVPView/BC";
    /// <summary>
    /// PVPチャレンジャー表示Unit Prefabパス
    /// </summary>
    public const string PVPBannerUnitPath = "Prefabs/PVPView/charaBanner";
    /// <summary>
    /// 戦競アイテム補充ポップアップ プレハブパス
    /// </summary>
    public const string PVPBCRecoveryPopupPrefabPath = "Prefabs/PVPView/Popup/PopupBCBuyConf";
    /// <summary>
    /// 戦競アイテム補充完了ポップアップ プレハブパス
    /// </summary>
    public const string PVPBCRecoveryDonePrefabPath = "Prefabs/PVPView/Popup/PopupBCBuyDone";
    /// <summary>
    /// Battle電脳XpPrefabパス
    /// </summary>
    public const string PVPEnemyPanelPrefabPath = "Prefabs/PVPView/EnemyPanel";
    /// <summary>
    /// PVP ユニット修復 ユニット修復ポップアップパス
    /// </summary>
    public const string PVPRepairBattalionConfPopupPrefabPath = "Prefabs/Common/Popup/RepairBattalionConfPopup";
    /// <summary>
    /// PVP ユニット修復 ユニット修復結果ポップアップパス
    /// </summary>
    public const string PVPRepairBattalionResultPopupPrefabPath = "Prefabs/Common/Popup/RepairBattalionResultPopup";

    //イメージパス
    /// <summary>
    /// イメージパス
    /// </summary>
    public const string ImagePath = "Images/PVPView/";
    /// <summary>
    /// 戦競アイテム ON スプライトパス
    /// </summary>
    public const string BattleCostOnPath = "Images/PVPView/bp_icon_on";
    /// <summary>
    /// 戦競アイテム OFF スプライトパス
    /// </summary>
    public const string BattleCostOffPath = "Images/PVPView/bp_icon_off";
    /// <summary>
    /// PVP 選択ユニット チェックボックスパス
    /// </summary>
    public const string SelectedUnitPath = "Images/PVPView/icon_daitai_senkyou";

    /// <summary>
    /// Batteleユニット最大表示可能数
    /// </summary>
    public const int UnitDispMaxNum = 6;

    /// <summary>
    /// Coinの位置  
    /// </summary>
    public static readonly Vector3 PosCoin = new Vector3(-188f, -220f, 0f);

    /// <summary>
    /// Coinの位置  
    /// </summary>
    public static readonly Vector3 PosCoinNum = new Vector3(-40f, -224f, 0f);

    /// <summary>
    /// Classの色  
    /// </summary>
    public static readonly List<Color> PVPSkillColor
    = new List<Color>
    {
            Color.white,
            new Color(255f/255f,243f/255f,104f/255f),
            new Color(244f/255f,89f/255f,95f/255f),
             new Color(0f/255f,255f/255f,255f/255f)
    };

    /// <summary>
    /// PVP用のClass画像のパス
    /// </summary>
    public static readonly List<string> ClassImgPathList
    = new List<string>
    {
            string.Empty,
            "Images/PVPView/pvp_class_a",
            "Images/PVPView/pvp_class_b",
            "Images/PVPView/pvp_class_c",
            "Images/PVPView/pvp_class_d",
            "Images/PVPView/pvp_class_e",
            "Images/PVPView/pvp_class_f",
            "Images/PVPView/pvp_class_g"
    };

    /// <summary>
    /// クールタイムパネルの位置
    /// </summary>
    public static readonly Vector3 CoolTimeNGPanelPos = new Vector3(344.5f, 0f, 0f);

    /// <summary>
    /// クールタイムパネルの位置
    /// </summary>
    public static readonly Vector3 NGPanelPos = new Vector3(-200f, -45f, 0f);

    /// <summary>
    /// Unit表示座標
    /// </summary>
    public static readonly List<Vector3> BannerPos = new List<Vector3>
    {
        new Vector3(-170, 190, 0),
        new Vector3(0, 190, 0),
        new Vector3(170, 190, 0),
        new Vector3(-170, 0, 0),
        new Vector3(0, 0, 0),
        new Vector3(170, 0, 0),
    };

    /// <summary>
    /// 戦競サイズ
    /// </summary>
    public static readonly Vector2 BattleCostSize = new Vector2(70, 69);

    /// <summary>
    /// 戦競アイテム位置
    /// </summary>
    public static readonly List<Vector3> BattleCostPos = new List<Vector3>
    {
        new Vector3(-430, -13, 0),
        new Vector3(-360, -13, 0),
        new Vector3(-290, -13, 0),
        new Vector3(-220, -13, 0),
        new Vector3(-150, -13, 0),
    };
}
