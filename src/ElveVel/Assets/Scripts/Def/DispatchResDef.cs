/*
 * Constants for the dispatch result popup: reward slots, their titles, result codes and display
 * strings.
 */
using UnityEngine;

public static class DispatchResDef 
{
    /// <summary>
    /// 任務結果
    /// </summary>
    public enum RewardList
    {
        /// <summary>
        /// The names must match the reward child objects, and their order defines the default
        /// layout slots.
        /// </summary>
        RewardFuel,         /// 燃料
        RewardAmmo,         /// 弾薬
        RewardSteel,        /// 鋼材
        RewardFurnitureCoin,/// Rコイン
        RewardItem1,        /// アイテム
        RewardItem2,        /// アイテム
    }
    /// <summary>
    /// 報酬タイトル
    /// </summary>
    public static readonly string[] RewardTitles =
    {
        "燃料",// RewardFuel
        "弾薬",// RewardAmmo
        "鋼材",// RewardSteel
        "Ｒコイン",// RewardFurnitureCoin
    };
    /// <summary>
    /// 報酬接辞
    /// </summary>
    public static string GetRewardPrefix(RewardList reward)
    {
        // RewardTitles covers only the first four values, so RewardItem1 (4) and RewardItem2 (5)
        // get an empty string.
        if (reward < 0 || (int)reward >= RewardTitles.Length)
        {
            return string.Empty;
        }
        return RewardTitles[(int)reward];
    }

    /// <summary>
    /// 報酬タイプ
    /// </summary>
    public enum RewardType
    {
        Item = 4,
    }


    public enum ResultType
    {

        /// <summary>
        /// These are compared with the raw res value of a result; 2 is the failure code that the
        /// popup checks directly.
        /// </summary>
        Failure = 2,
        Success = 3,
        Triumph = 4,
    }
    public const string RewardExpPrefix = "獲得EXP:";
    public const string ResultPrefixText = "結果:";

    public const string TextFailure = "失敗";
    public const string TextSuccess = "成功";
    public const string TextTriumph = "大成功";

    public const string DispathResultInfoText = "部隊{0}が任務を終え帰還しました。";
}
