public class GenAudioRes
{
    // デフォルトのフェードアウト時間
    public const float DefaultFadeOutBGMTime = 2.0f;

    public enum BGMClips
    {
        MainMenu,   // アンロック前後処理
        Sally,      // 出撃
        SallyMagma, // 出撃強行
        RepairLine, // 補給線整備
        Remodel, // 補給線整備
        Battle, // マップ移動後の戦闘前
        BossBattle, // OP開戦NPC戦闘
        GetItem, // マップドロップ発見
        PVPBattle, // 他プレイヤーとの戦闘前
        RaidBattle, // レイドバトル戦闘前
        ADVJoyful,  // ジャストミート後
        Marriage,  // 結婚
    }

    public enum JingleClip
    {
        ExpeditionSuccess,  // 威力偵察成功
        ExpeditionFailed,   // 威力偵察失敗
        BattleWin,          // 戦闘勝利
        BattleLose,         // 戦闘敗北
        GetBaseGirl,        // アンロック完了
        DevelopLevelUp,     // 人材育成内イベント
        GetUnit,            // 1000本引き
        ArmDevelopFinish,   // 兵器開発完成
        ArmMakeSuccess,   // 兵器製造 正解
        ArmMakeFailed,   // 兵器製造 失敗
        AbilityLvUp,   // 能力評価 「検閲Lv Up」
        ClassUp,   // 昇格ステップアップ
        ClassDown,   // 緊急招集
        RaidWin,   // レイド 討伐成功
        RaidLose,   // レイド 討伐失敗
        Marriage,      // 結婚
    }

    /// <summary>
    /// SEClips
    /// </summary>
    public enum SEClips
    {
        DecideNormal,
        DecideMain,
        Cancel,
        NGAct,
        SwitchTabPaper, // 書類系タブ
        SwitchTabMonitor, // モニタ系タブ
        ShowPopup, // ポップアップ表示
        Invest, // 投資実行
        ConsumeMaterial, // 兵器製造時の実行音
        RaidAlert, // レイドアラート
        RaidBossAppear, // レイドボス
        Escape,  // 逃げる
        RaidBossRoar, // レイドボス 咆哮
        None,
    }
}
