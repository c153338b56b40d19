/*
 * Holds the shared constants for the home screen: the info panel, quest icons, resource reload
 * steps, home button colours, login bonus assets and mission bingo layout. Several tables are
 * parallel arrays indexed by an enum's value, so the order of enum members and array entries must
 * stay matched. Everything is static or const, so nothing holds state.
 */
using UnityEngine;

/// <summary>
/// ホーム画面で使う定義
/// </summary>
public class HMDefine
{
    #region 情報パネル
    /// <summary>
    /// 情報パネルの種類 (InfoFinishedStrs, InfoTypeLineName の添字)
    /// </summary>
    public enum InfoType
    {
        /// <summary>
        /// None is 0 and maps to the empty string in both tables; each later member's value is its
        /// index into InfoFinishedStrs and InfoTypeLineName.
        /// </summary>
        None,
        Investigation,  // 製造ライン
        RepairLine,     // 修理ライン
        Dispatch,       // 派遣
        Order,          // 任務
    }

    // 時間切れ(完了)時に残り時間の代わりに出す文言
    public static readonly string[] InfoFinishedStrs =
    {
        "",
        "製造完了",
        "修理完了",
        "派遣完了",
        "達成",
    };

    // 情報パネルの各行の名前 ({0}はライン番号)
    public static readonly string[] InfoTypeLineName =
    {
        "",
        "製造ライン{0}",
        "修理ライン{0}",
        "派遣部隊{0}",
        "任務{0}",
    };

    /// <summary>
    /// 任務の種類 (OLDefine.OrderType* と同じ値)
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// Values are fixed explicitly so they line up with another set of constants; renumbering
        /// breaks that match.
        /// </summary>
        MainQuest = 0,
        DailyQuest = 1,
        WeaklyQuest = 2,
        EventQuest = 3,
    }

    // 任務アイコンの大きさ
    public static readonly Vector2 MainIconSize = new Vector2(60f, 60f);
    /// <summary>
    /// All four quest types currently use the same 60 by 60 size.
    /// </summary>
    public static readonly Vector2 DailyIconSize = new Vector2(60f, 60f);
    public static readonly Vector2 WeeklyIconSize = new Vector2(60f, 60f);
    public static readonly Vector2 EventIconSize = new Vector2(60f, 60f);
    #endregion

    #region 読み込み手順
    // リソース読み込みの手順
    public enum LoadStep
    {
        /// <summary>
        /// The three reload-step enums share the same None, Start, Load, Finish sequence.
        /// </summary>
        None,
        Start,
        Load,
        Finish,
    }

    // 修理完了後の再読み込みの手順
    public enum RepairReloadStep
    {
        None,
        Start,
        Load,
        Finish,
    }

    // 派遣結果の再読み込みの手順
    public enum DisPatchReloadStep
    {
        None,
        Start,
        Load,
        Finish,
    }
    #endregion

    #region ホームボタン
    // 吹き出しのアニメーション
    public static readonly int HashIDBaloonAnim = Animator.StringToHash("Baloon");

    // クールタイム中の演習アイコンの色
    public static readonly Color PVPIconHideColor = new Color(0.4f, 0.4f, 0.4f, 1f);

    // 遊撃要塞の警報色 (0:非出現, 1:低, 2:中, 3:高, 4:危/出現中)
    public static readonly Color[] RaidAlarmColor =
    {
        new Color(1.0f, 1.0f, 1.0f, 1f),
        new Color(0.4f, 0.9f, 0.4f, 1f),
        new Color(1.0f, 0.9f, 0.2f, 1f),
        new Color(1.0f, 0.55f, 0.1f, 1f),
        new Color(1.0f, 0.2f, 0.2f, 1f),
    };

    // 遊撃要塞の警報色 (点滅用の暗い色)
    public static readonly Color[] RaidAlarmDarkColor =
    {
        new Color(0.5f, 0.5f, 0.5f, 1f),
        new Color(0.1f, 0.4f, 0.1f, 1f),
        new Color(0.5f, 0.45f, 0.0f, 1f),
        new Color(0.5f, 0.25f, 0.0f, 1f),
        new Color(0.5f, 0.0f, 0.0f, 1f),
    };

    // 戦闘中断データがある時の確認文言
    public const string CombatResumeMessage = "中断された戦闘データがあります。\n戦闘を再開しますか？";
    #endregion

    #region ログインボーナス
    // ログインボーナスのパネル色 (EventPanelPath, EventTxtColor の添字)
    public enum EventPanel
    {
        /// <summary>
        /// red is 0, blue 1 and yellow 2, so each value picks the same-order entry in
        /// EventPanelPath and EventTxtColor.
        /// </summary>
        red,
        blue,
        yellow,
    }

    // パネル画像
    public static readonly string[] EventPanelPath =
    {
        "Images/HomeView/LoginBonus/loginbonus_base_red",
        "Images/HomeView/LoginBonus/loginbonus_base_blue",
        "Images/HomeView/LoginBonus/loginbonus_base_yellow",
    };

    // パネルの文字色
    public static readonly Color[] EventTxtColor =
    {
        new Color32(255,  72,  72, 255),
        new Color32( 72, 160, 255, 255),
        new Color32(255, 210,  40, 255),
    };

    // ログインボーナスのSE (LBSeNames の添字)
    public enum Se_LoginBonus_Typedef
    {
        /// <summary>
        /// STAMP is 0 and CHECK 1; they index LBSeNames.
        /// </summary>
        STAMP,
        CHECK,
    }

    /// <summary>
    /// Entries are resource paths in the same order as Se_LoginBonus_Typedef.
    /// </summary>
    public static readonly string[] LBSeNames =
    {
        "Sounds/SE/HomeView/se_loginbonus_stamp",
        "Sounds/SE/HomeView/se_loginbonus_check",
    };
    #endregion

    #region ミッションビンゴ
    // ビンゴの進行
    public enum BingoStep
    {
        /// <summary>
        /// Listed in the order the bingo performance runs, from applying data through stamps and
        /// rewards to waiting for input.
        /// </summary>
        init,
        reflection,         // ビンゴデータの反映
        misAchieveGetItem,  // 達成報酬の表示
        pnlAchievePerform,  // パネルを開く演出
        bingoStumpPerfom,   // スタンプ演出
        bingoStumpSE,       // スタンプ音
        bingoGetItem,       // ビンゴ報酬の表示
        binegoPerformEnd,   // 演出終了
        AllCmpPlaySE,       // 全達成のフレーズ
        AllComp,            // 全達成
        wait,               // 操作待ち
    }

    // ミッションパネル(3x3)の位置
    public static readonly Vector3[] missionPanelPos =
    {
        new Vector3(-150f,  150f, 0f), new Vector3(0f,  150f, 0f), new Vector3(150f,  150f, 0f),
        new Vector3(-150f,    0f, 0f), new Vector3(0f,    0f, 0f), new Vector3(150f,    0f, 0f),
        new Vector3(-150f, -150f, 0f), new Vector3(0f, -150f, 0f), new Vector3(150f, -150f, 0f),
    };

    // カード番号ごとのシャッターの色 (0は未使用)
    public static readonly Color[] mbBtnColor =
    {
        new Color32(255, 255, 255, 255),
        new Color32( 80, 140, 220, 255),
        new Color32(220,  90,  90, 255),
        new Color32( 90, 180,  90, 255),
        new Color32(230, 180,  60, 255),
        new Color32(160,  90, 200, 255),
        new Color32( 80, 140, 220, 255),
        new Color32(220,  90,  90, 255),
        new Color32( 90, 180,  90, 255),
        new Color32(230, 180,  60, 255),
        new Color32(160,  90, 200, 255),
    };

    // カード番号ごとの吹き出し背景の色 (0は未使用)
    public static readonly Color[] bubbleBGColor =
    {
        new Color32(255, 255, 255, 255),
        new Color32(200, 225, 255, 255),
        new Color32(255, 210, 210, 255),
        new Color32(210, 245, 210, 255),
        new Color32(255, 240, 200, 255),
        new Color32(235, 215, 250, 255),
        new Color32(200, 225, 255, 255),
        new Color32(255, 210, 210, 255),
        new Color32(210, 245, 210, 255),
        new Color32(255, 240, 200, 255),
        new Color32(235, 215, 250, 255),
    };

    // 達成報酬一覧の土台の大きさ (報酬1件ごとに MisItemBaseAdjus ずつ広げる)
    public static readonly Vector2 MisItemBaseDefSize = new Vector2(520f, 80f);
    /// <summary>
    /// Only the height grows; the width stays 520. Each step of 60 matches the row spacing, and
    /// MisItemBaseHalfHeight below is half of it.
    /// </summary>
    public static readonly Vector2 MisItemBaseAdjus = new Vector2(0f, 60f);
    // 報酬1件の高さの半分 (行の間隔は60)
    public const float MisItemBaseHalfHeight = 30f;
    #endregion
}
