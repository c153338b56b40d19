/*
 * Holds the shared constants and enums for the friend screens: request kinds, list tabs, panel
 * positions and sizes, a row height, popup action codes, Japanese UI text and Resources prefab
 * paths. In this document, FriendWindow maps ShowCategory tabs to ReqCategory list requests and
 * stacks rows using FriendPnlBasePos and FriendPnlHeight. UnitCheckPopup reports Action.none and
 * shows NotInSelecUnitMsg.
 */
using UnityEngine;

public class FriendDef {
    /// <summary>
    /// Passed to FriendView.WaitForRequest to pick the request to send; FriendWindow here uses only
    /// FriendList, UnapprovedList and ApplyingList.
    /// </summary>
    public enum ReqCategory
    {
        FriendList,
        UnapprovedList,
        ApplyingList,

        UserSearch,
        RandomSearch,

        FriendApplying,
        FriendDelete,

        FriendDetail,
        FrindApproval
    }

    /// <summary>
    /// Tabs of the friend window; Search has no case in FriendWindow's ShowList or ChangeList, so
    /// showing it there gives an empty row list.
    /// </summary>
    public enum ShowCategory
    {
        Friends,
        Unapproved,
        Applying,
        Search
    }

    public static readonly Vector3 FriendPnlBasePos = new Vector3(10, 0, 0);
    public static readonly Vector3 SearchPnlPos = new Vector3(40, -30, 0);
    public static readonly Vector2 SearchPnlSize = new Vector2(1060, 450.0f);

    public static readonly Vector3 RecommendPnlPos = new Vector3(40, 0, 0);
    public static readonly Vector2 RecommendPnlSize = new Vector2(1060, 510.0f);


    /// <summary>
    /// Vertical step between stacked rows, which FriendWindow also adds up into the scroll content
    /// height; for example, three rows sit at y offsets 0, -135 and -270 from the base, with a
    /// content height of 405.
    /// </summary>
    public const float FriendPnlHeight = 135;

    /// <summary>
    /// Int codes handed to popup act callbacks; UnitCheckPopup sends none (0) once its hide
    /// animation ends.
    /// </summary>
    public enum Action
    { 
        none = 0,
        yes = 1,
        other = 2
    }

    public const string FriendName = "戦友";
    public const string FriendCountName = "戦友数：";

    public const string DleteBtnName = "戦友解除";
    public const string ApplyBtnName = "申請する";
    public const string ApplyCancelName = "取り消し";
    public const string ApprovedBtnName = "承認する";

    public const string DeleteConfMsg = "本当に戦友を解除しますか？";
    public const string DeleteCompMsg = "戦友を解除しました。"; 
    
    public const string CancelConfMsg = "戦友申請を取り消しますか？";
    public const string CancelApplyMsg = "戦友申請を取り消しました。";

    public const string ApplyCompMsg = "申請しました。";

    public const string ApproveCompMsg = "承認しました。";

    //部隊編成なし
    public const string NotInSelecUnitMsg = "選抜部隊が編成されていません";

    //戦友説明
    public const string FriendHelpMsg = "\n・戦友\n「戦友」とは共闘にて遊撃要塞を撃破できなかった場合に救援要請を送信できる特定の相手のことです。\n\n・戦友申請\n戦友申請は「検索」画面の「おすすめ」と「名前検索」から行うことができます。\n「おすすめ」は自分の司令官レベルに近い司令官がリストに表示されますので、申請したい司令官へ「申請する」ボタンより申請送信を行ってください。\n「名前検索」では、予め申請したい相手がいる場合にその司令官名を入力することで、戦友を希望する司令官を検索することができます。\n検索した名前と一致する司令官がいた場合はリストに表示されますので、「申請する」ボタンより申請送信を行ってください。\n申請を行ったユニットは「申請中」タブにて確認することができます。\n\n・戦友申請承認\n戦友申請を承認するには「未承認」タブにて表示される司令官に対して「承認する」にて戦友申請を承認しましょう。\n承認を行うとその司令官との戦友登録が完了となり、「戦友」タブに表示されます。\n\n・戦友解除\n「戦友」タブにて戦友を解除するユーザーに対して「戦友解除」にて戦友を解除することができます。\n再度、戦友となるには申請を送信する必要があります。\n\n・戦友を増やすことメリット\n戦友を2人登録するごとに戦術Ptが1増加します。（最大10Ptまで）\n(戦友人数が減少しても獲得した戦術Ptが減少することはありません)\n\n※戦友申請は72時間を過ぎると自動で戦友申請が破棄されます。\n※選抜部隊のリーダーが編制されていない場合は『市ヶ谷 愛』が表示されるようになります。\n";

    /// <summary>
    /// Paths are relative to a Resources folder and the others are built by concatenation;
    /// FriendWindow loads the row, search and help prefabs with literal strings of the same value,
    /// so editing these constants does not change what it loads.
    /// </summary>
    public const string FriendPrefabPath = "Prefabs/FriendView/";
    public const string FriendWindowPath = FriendPrefabPath + "FriendWindow";
    public const string FrindPnlRowPath = FriendPrefabPath + "pnlFriendRow";
    public const string UnitCheckPopup = FriendPrefabPath + "Popup/UnitCheckPopup";
    public const string FriendHelpPopup = FriendPrefabPath + "Popup/FriendHelpPopup";
    public const string FriendSearchPopup = FriendPrefabPath + "Popup/UserSearchModal";

}
