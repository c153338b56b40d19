/*
 * One row of a friend list or search result: a commander's data plus an action button and a
 * unit-detail button. The creator must call `SetTransform`, `SetUserInfo`, `SwitchBtn` and both
 * lock callbacks before any click, because the handlers call them without checks. The action
 * button locks, asks for confirmation when removing a friend or cancelling an application, writes
 * the target into the shared `friendView.reqUserParam`, runs the request and shows a done popup
 * with a category-specific message. Closing the done popup unlocks and refreshes the affected
 * lists on `friendView.friendWindow`. The detail button requests the user's unit and shows it in a
 * `UnitCheckPopup`. At most one popup is tracked in `popup`, and `ClosePopup` destroys it.
 */
using System;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Friend
{
    /// <summary>
    /// 戦友の一覧・検索結果の1行. 司令官の情報と、タブに合わせた操作ボタン(戦友解除・承認する・取り消し・申請する)、部隊を見るボタン
    /// </summary>
    public class FriendUnitRow : MonoBehaviour
    {
        [SerializeField]
        Image imgThumbnail;

        [SerializeField]
        Text lblName;

        [SerializeField]
        Text lblLv;

        [SerializeField]
        Text lblTitle;

        [SerializeField]
        Text lblUnitName;

        [SerializeField]
        Text lblLastLogin;

        [Header("Button"), SerializeField]
        UGUIMenuButton btnAction;

        [SerializeField]
        UGUIMenuButton btnDetail;

        FriendView friendView;
        FriendView.UserInfo userInfo;
        /// <summary>
        /// Set by `SwitchBtn`. It decides the button label, the request type, the completion
        /// message and which lists are refreshed.
        /// </summary>
        FriendDef.ShowCategory category;

        /// <summary>
        /// Both callbacks are invoked with no null check, so they must be set before the first
        /// click.
        /// </summary>
        Action callbackLock;
        Action callbackUnlock;

        /// <summary>
        /// The popup this row last opened. It is replaced each time a new one opens and cleared by
        /// `ClosePopup`.
        /// </summary>
        BasePopup popup;

        #region Unity Event
        void Start()
        {
            btnAction.onClick = OnClickAction;
            btnDetail.onClick = OnClickDetail;
        }
        #endregion
        #region method
        public void SetTransform(Vector3 pos, Transform parent, FriendView view)
        {
            // `SetParent(Transform)` keeps the world position, so scale and local position are
            // reset afterwards.
            transform.SetParent(parent);
            transform.localScale = Vector3.one;
            transform.localPosition = pos;
            friendView = view;
        }

        public void SetUserInfo(FriendView.UserInfo info, Sprite thumbnail)
        {
            userInfo = info;
            imgThumbnail.sprite = thumbnail;
            lblName.text = info.name;
            // For example, a level of 12 shows "Lv.12".
            lblLv.text = "Lv." + info.lv;
            lblTitle.text = info.title;
            lblUnitName.text = info.unit_name;
            lblLastLogin.text = info.last_login;
        }

        /// <summary>
        /// タブに合わせて操作ボタンを切り替える
        /// </summary>
        public void SwitchBtn(FriendDef.ShowCategory showCategory)
        {
            category = showCategory;
            // A category outside these four leaves the label as it was.
            switch (category)
            {
                case FriendDef.ShowCategory.Friends:
                    btnAction.Text = FriendDef.DleteBtnName;
                    break;
                case FriendDef.ShowCategory.Unapproved:
                    btnAction.Text = FriendDef.ApprovedBtnName;
                    break;
                case FriendDef.ShowCategory.Applying:
                    btnAction.Text = FriendDef.ApplyCancelName;
                    break;
                case FriendDef.ShowCategory.Search:
                    btnAction.Text = FriendDef.ApplyBtnName;
                    break;
            }
        }

        public void CallbackLock(Action callback)
        {
            callbackLock = callback;
        }

        public void CallbcackUnLock(Action callback)
        {
            callbackUnlock = callback;
        }

        void SetUserParam()
        {
            // Writes into `friendView`'s shared request object, so it must run just before the
            // request that reads it.
            friendView.reqUserParam.other_pid = userInfo.pid;
            friendView.reqUserParam.other_pf = userInfo.pf;
        }

        // 解除と申請の取り消しは確認してから、承認と申請はそのまま送る
        void RequestAction()
        {
            SetUserParam();
            // `Search`, and any other unmatched category, sends an application. Removing a friend
            // and cancelling an application both use the delete request.
            var reqCategory = FriendDef.ReqCategory.FriendApplying;
            switch (category)
            {
                case FriendDef.ShowCategory.Friends:
                case FriendDef.ShowCategory.Applying:
                    reqCategory = FriendDef.ReqCategory.FriendDelete;
                    break;
                case FriendDef.ShowCategory.Unapproved:
                    reqCategory = FriendDef.ReqCategory.FrindApproval;
                    break;
            }
            StartCoroutine(friendView.WaitForRequest(reqCategory, CallbackEndAction));
        }

        string CompMsg()
        {
            switch (category)
            {
                case FriendDef.ShowCategory.Friends:
                    return FriendDef.DeleteCompMsg;
                case FriendDef.ShowCategory.Applying:
                    return FriendDef.CancelApplyMsg;
                case FriendDef.ShowCategory.Unapproved:
                    return FriendDef.ApproveCompMsg;
                default:
                    // Covers `Search`, whose action is an application.
                    return FriendDef.ApplyCompMsg;
            }
        }

        void ClosePopup()
        {
            // Does nothing when no popup is open.
            if (popup != null)
            {
                Destroy(popup.gameObject);
                popup = null;
            }
        }
        #endregion
        #region Button Callback
        void OnClickAction(ClickableObj sender)
        {
            btnAction.Prepare();
            callbackLock();
            // These two categories wait for a confirmation. The click lock stays on until
            // `CallbackConfirm` receives an answer.
            if (category == FriendDef.ShowCategory.Friends || category == FriendDef.ShowCategory.Applying)
            {
                var confirm = Instantiate(Resources.Load<GeneralConfirmPopup>("Prefabs/Common/Popup/GeneralConfirmPopup"));
                confirm.SetTransform(friendView.TransPopuupCanvas);
                // The title is shared; the message depends on whether a friend is removed or an
                // application cancelled.
                confirm.Show(FriendDef.FriendName, category == FriendDef.ShowCategory.Friends ? FriendDef.DeleteConfMsg : FriendDef.CancelConfMsg, CallbackConfirm);
                popup = confirm;
                return;
            }
            RequestAction();
        }

        void CallbackConfirm(int act)
        {
            ClosePopup();
            // Any answer other than yes unlocks without sending anything.
            if (act == (int)FriendDef.Action.yes)
            {
                RequestAction();
                return;
            }
            callbackUnlock();
        }

        void CallbackEndAction(string jsonStr)
        {
            friendView.HideLoadCircle();
            var done = Instantiate(Resources.Load<DonePopup>("Prefabs/Common/Popup/DonePopup"));
            done.SetTransform(friendView.TransPopuupCanvas);
            done.Show(CallbackCloseDone);
            // The message is chosen by `category`, like the request in `RequestAction`.
            done.SetMsg(CompMsg());
            done.ShowPopup();
            popup = done;
        }

        // 変わった一覧は取り直す. 申請した司令官は申請中の一覧に入る
        void CallbackCloseDone(int act)
        {
            // Close and unlock first, then refresh the lists.
            ClosePopup();
            callbackUnlock();
            var window = friendView.friendWindow;
            switch (category)
            {
                case FriendDef.ShowCategory.Search:
                    // The new application belongs in the Applying list, so only that list is
                    // cleared. This row's button is disabled so the same result cannot be applied
                    // to again.
                    window.ClearList(FriendDef.ShowCategory.Applying);
                    btnAction.IsEnable = false;
                    break;
                case FriendDef.ShowCategory.Unapproved:
                    // An approved user moves to Friends, so that list is cleared too. The
                    // Unapproved list is cleared and shown again.
                    window.ClearList(FriendDef.ShowCategory.Friends);
                    window.ClearList(category);
                    window.ShowList(category);
                    break;
                default:
                    // Removing a friend or cancelling an application changes only the current
                    // list, which is cleared and shown again.
                    window.ClearList(category);
                    window.ShowList(category);
                    break;
            }
        }

        void OnClickDetail(ClickableObj sender)
        {
            btnDetail.Prepare();
            callbackLock();
            // The detail request reads the same shared `other_pid`/`other_pf` fields as the action
            // requests.
            SetUserParam();
            StartCoroutine(friendView.WaitForRequest(FriendDef.ReqCategory.FriendDetail, CallbackEndDetail));
        }

        void CallbackEndDetail(string jsonStr)
        {
            // Reads the unit from the response before the popup is built.
            var unit = JsonUtil.Deserialize<FriendView.ResUserDetail>(jsonStr).unit;
            friendView.HideLoadCircle();
            var check = Instantiate(Resources.Load<UnitCheckPopup>(FriendDef.UnitCheckPopup));
            check.SetTransform(friendView.TransPopuupCanvas);
            check.Show(CallbackCloseDetail);
            check.PlayerUnitRow.SetPlayerName(userInfo.name);
            check.PlayerUnitRow.SetPlayerLV(userInfo.lv);
            check.PlayerUnitRow.SetPlayerTitle(userInfo.title);
            check.PlayerUnitRow.SetUnitName(unit.name);
            // `faces` is built in the same order as `unit.member`, so `CreateUnit` can pair each
            // member with its face.
            var faces = new List<Sprite>();
            foreach (var member in unit.member)
            {
                faces.Add(friendView.GetThumbnailSprite(member.img));
            }
            check.PnlBanner.CreateUnit(unit.member, faces, unit.leader);
            check.CheckUnitNum(unit.member.Count);
            check.ShowPopup();
            popup = check;
        }

        void CallbackCloseDetail(int act)
        {
            ClosePopup();
            // Closing the detail popup only unlocks; no list changes.
            callbackUnlock();
        }
        #endregion
    }
}
