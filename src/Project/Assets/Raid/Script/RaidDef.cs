/*
 * Holds shared constants for the raid screens: layout offsets, Japanese UI labels and messages,
 * resource paths for prefabs, window positions, a bundle path, state and relationship enums, and
 * panel colors. Everything is static and has no behavior, so any class can read these values
 * directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class RaidDef
{
    public const float RaidAdjHeight = 165f;
    public const float RaidRwdAdjHeight = 85f;
    public const string DiscoverName = "発見者：";
    public const string ForPlayerContributionName = "司令官の貢献度：";
    public const string ContributionName = "貢献度：";
    public const string RaidLvName = "M";
    public const string RaidCostBuyDone = "共闘コストが回復しました。";
    public const string RaidReliefDone = "救援要請を行いました";
    public const string RaidMoveMsg = "マグマ軍遊撃要塞を観測しました。";
    public const string KaiName = "回";
    public const string TaiName = "体";
    public const string CrushCompName = "討伐完了 ";
    public const string RaidCostLackMsg = "共闘コストが不足しています";

    #region Prefabパス
    public const string RaidPrefabFolderPath = "Prefabs/RaidView/";
    /// <summary>
    /// Each path here is built from RaidPrefabFolderPath at compile time, so renaming that folder
    /// moves all of these together.
    /// </summary>
    public const string RewardItemPath = RaidPrefabFolderPath + "RewardItem";
    public const string RaidMainPrefabPath = RaidPrefabFolderPath + "RaidMainWindow";
    public const string RaidBossPnlPath = RaidPrefabFolderPath + "RaidBossPanel";
    public const string RaidRecordModalPath = RaidPrefabFolderPath + "RaidRecordModal";
    public const string RaidRulePopup = RaidPrefabFolderPath + "Popup/RaidRulePopup";
    public const string RaidStoryPopup = RaidPrefabFolderPath + "Popup/RaidStoryPopup";
    public const string RaidRCPurchesPath = RaidPrefabFolderPath + "Popup/PopupRCPurchaseConf";
    public const string RaidRewardPopup = RaidPrefabFolderPath + "Popup/RaidRewardPopup";
    public const string RaidReliefPopup = RaidPrefabFolderPath + "Popup/RaidReliefPopup";
    public const string RaidBtlConfPopup = RaidPrefabFolderPath + "Popup/RaidBtlConfPopup";
    /// <summary>
    /// These two paths and DebugBossLv sit under the common prefab folder, so a change to
    /// RaidPrefabFolderPath leaves them alone.
    /// </summary>
    public const string RaidUnitsRepairPopup = "Prefabs/Common/Popup/RepairBattalionConfPopup";
    public const string RaidUnitsRepairResultPopup = "Prefabs/Common/Popup/RepairBattalionResultPopup";
    public const string DebugBossLv = "Prefabs/Common/DebugBossLv";
    #endregion

    #region Unityウィンドウの座標

    /// <summary>
    /// These are static readonly rather than const because Vector3 is a struct and C# allows const
    /// only for primitive types and strings.
    /// </summary>
    public static readonly Vector3 raidBossBasePos = new Vector3(235f, 0f, 0f);
    public static readonly Vector3 raidRwdBasePos = new Vector3(325f, -85f, 0f);

    #endregion

    #region バンドルのパス

    public const string BundlePathRaidRule = "/Images/raid/tutorial";

    #endregion

    #region Enum

    public enum BossState
    {
        Alive,
        Crush,
    }

    public enum PnlColors
    {
        Normal,
        Own,
        Reward,
        Frind,
    }

    public enum Relationship
    {
        Own,
        Friend,
        Others,
    }

    #endregion

    #region Color
    /// <summary>
    /// Holds four colors, one for each of the four PnlColors members in the same declaration order.
    /// </summary>
    static public readonly List<Color> ColorPnl = new List<Color>()
    {
        Color.white,
        new Color(0.33f, 0.58f, 0.00f),
        new Color(0.96f, 0.75f, 0.05f),
        new Color(0.54f, 0.91f, 1.00f),
    };
    #endregion
}
