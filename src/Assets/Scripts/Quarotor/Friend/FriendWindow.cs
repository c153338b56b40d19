/*
 * Runs the friend window, which has three tabbed user lists (friends, unapproved, applying). Each
 * list is fetched through FriendView once and cached until ClearList nulls it. Start wires the
 * buttons and shows Friends; a tab click locks input and calls ShowList, which either starts a
 * WaitForRequest coroutine or goes straight to ChangeList when the list is cached. The coroutine's
 * callback deserializes the JSON, stores the list and calls ChangeList. ChangeList rebuilds the
 * row panels in the scroll view and then releases the menu lock, loading circle and click lock.
 * The search modal and help popup lock input while open, and their close callbacks unlock it and
 * destroy them.
 */
using System.Collections.Generic;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Friend
{
    public class FriendWindow : BaseWindow
    {
        [SerializeField]
        Text lblFriendNum;

        [SerializeField]
        Text lblCaption;

        [SerializeField]
        Image imgRequest;

        [SerializeField]
        CustomScrollRect scrFriends;

        [Header("Button"), SerializeField]
        UGUIMenuButton btnUserSearch;

        [SerializeField]
        RadioButtonObj btnFriend;

        [SerializeField]
        RadioButtonObj btnUnapproved;

        [SerializeField]
        RadioButtonObj btnApplying;

        [SerializeField]
        UGUIMenuButton btnHelp;

        /// <summary>
        /// Backing field for friendView; Unity's == null also holds for a destroyed component, so
        /// the getter looks it up on the main camera again in that case.
        /// </summary>
        FriendView refFriendView;
        FriendView friendView
        {
            get
            {
                if (refFriendView == null)
                {
                    refFriendView = Camera.main.GetComponent<FriendView>();
                }
                return refFriendView;
            }
        }

        /// <summary>
        /// Set only in ChangeList, so it names the tab whose rows are on screen, not a tab whose
        /// request is still pending.
        /// </summary>
        FriendDef.ShowCategory currentCategory;
        public FriendDef.ShowCategory refCurrentCategory { get { return currentCategory; } }

        /// <summary>
        /// Per-tab caches: null means not fetched or cleared by ClearList and makes ShowList send a
        /// request; an empty list is a valid cached result and is shown without a request.
        /// </summary>
        List<FriendView.UserInfo> listFriend;
        List<FriendView.UserInfo> listApplying;
        List<FriendView.UserInfo> listUnapproved;

        /// <summary>
        /// Rows currently on screen; null only until the first ClearUserRowsList call replaces it.
        /// </summary>
        List<FriendUnitRow> listUserRows;

        FriendSearchModal friendSearchModal;

        #region Window
        protected override void Start()
        {
            base.Start();

            InitBtns();

            ShowList(FriendDef.ShowCategory.Friends);
        }
        #endregion
        #region method
        /// <summary>
        /// For an uncached tab, sets mode on FriendView's shared request object and starts the
        /// coroutine, then returns early so ChangeList runs from the callback instead. Cached tabs
        /// and Search fall through to ChangeList at once.
        /// </summary>
        public void ShowList(FriendDef.ShowCategory category)
        {
            switch (category)
            {
                case FriendDef.ShowCategory.Friends:
                    if (listFriend == null)
                    {
                        friendView.reqUserList.mode = (int)FriendView.ListMode.Friend;
                        StartCoroutine(friendView.WaitForRequest(FriendDef.ReqCategory.FriendList, CallbackEndReqFriend));
                        return;
                    }
                    break;
                case FriendDef.ShowCategory.Unapproved:
                    if (listUnapproved == null)
                    {
                        friendView.reqUserList.mode = (int)FriendView.ListMode.Unapproved;
                        StartCoroutine(friendView.WaitForRequest(FriendDef.ReqCategory.UnapprovedList, CallbackEndReqUnaproved));
                        return;
                    }
                    break;
                case FriendDef.ShowCategory.Applying:
                    if (listApplying == null)
                    {
                        friendView.reqUserList.mode = (int)FriendView.ListMode.Apply;
                        StartCoroutine(friendView.WaitForRequest(FriendDef.ReqCategory.ApplyingList, CallbackEndReqApplying));
                        return;
                    }
                    break;
            }
            ChangeList(category);
        }

        /// <summary>
        /// Search has no case, so targetList stays the fresh empty list. After the rows are built,
        /// this releases the menu lock, the loading circle and the click lock taken by the tab
        /// handlers.
        /// </summary>
        void ChangeList(FriendDef.ShowCategory category)
        {
            List<FriendView.UserInfo> targetList = new List<FriendView.UserInfo>();
            switch (category)
            {
                case FriendDef.ShowCategory.Friends:
                    targetList = listFriend;
                    break;
                case FriendDef.ShowCategory.Unapproved:
                    targetList = listUnapproved;
                    break;
                case FriendDef.ShowCategory.Applying:
                    targetList = listApplying;
                    break;
            }
            currentCategory = category;
            CreatePanels(category, targetList);
            mainFunction.LockMenuBtn(false);
            friendView.HideLoadCircle();
            UnlockClick();
        }

        /// <summary>
        /// userList must be non-null, since the foreach throws on null. Old rows are destroyed
        /// first, then one row per user is placed one FriendPnlHeight below the previous one,
        /// starting from FriendPnlBasePos.
        /// </summary>
        void CreatePanels(FriendDef.ShowCategory category, List<FriendView.UserInfo> userList)
        {
            ClearUserRowsList();

            var pnlPos = FriendDef.FriendPnlBasePos;
            float pnlHeight = 0.0f;
            foreach (var userInfo in userList)
            {
                FriendUnitRow userRow = Instantiate(Resources.Load<FriendUnitRow>("Prefabs/FriendView/pnlFriendRow"));
                userRow.SetTransform(pnlPos, scrFriends.content, friendView);

                pnlPos.y -= FriendDef.FriendPnlHeight;
                pnlHeight += FriendDef.FriendPnlHeight;

                userRow.SetUserInfo(userInfo, friendView.GetThumbnailSprite(userInfo.img));
                userRow.SwitchBtn(category);
                // Lets a row lock and unlock the whole window and the menu buttons through
                // LockCallback and UnlockCallback.
                userRow.CallbackLock(LockCallback);
                userRow.CallbcackUnLock(UnlockCallback);

                listUserRows.Add(userRow);
            }

            // Content height is set to the summed row height so the scroll range fits the rows,
            // e.g. four users give 540; position 1.0 scrolls back to the top.
            Vector2 sizeFriendPanel = scrFriends.content.sizeDelta;
            sizeFriendPanel.y = pnlHeight;
            scrFriends.content.sizeDelta = sizeFriendPanel;
            scrFriends.verticalNormalizedPosition = 1.0f;

            // The caption label is shown only when the list is empty.
            lblCaption.enabled = userList.Count > 0 ? false : true;

            scrFriends.FindLockClick();
            FindLockClick();
        }

        /// <summary>
        /// Undoes the locks taken in OnClickUserSearch and destroys the modal, nulling the field so
        /// ErrorProcess will not destroy it again.
        /// </summary>
        void CallBackCloseModal(BaseModal closeModal)
        {
            UnlockClick();
            mainFunction.LockMenuBtn(false);
            if (friendSearchModal != null)
            {
                Destroy(friendSearchModal.gameObject);
                friendSearchModal = null;
            }
        }

        /// <summary>
        /// The act code is ignored; this undoes OnClickHelp's locks and destroys the popup stored
        /// in popupObject.
        /// </summary>
        void CallbackClosePopup(int act = 0)
        {
            UnlockClick();
            mainFunction.LockMenuBtn(false);
            if (popupObject != null)
            {
                Destroy(popupObject);
                popupObject = null;
            }
        }

        /// <summary>
        /// Only drops the cache so the next ShowList for that tab fetches again; rows already on
        /// screen stay until the list is redrawn, and Search is ignored.
        /// </summary>
        public void ClearList(FriendDef.ShowCategory category)
        {
            switch (category)
            {
                case FriendDef.ShowCategory.Friends:
                    listFriend = null;
                    break;
                case FriendDef.ShowCategory.Applying:
                    listApplying = null;
                    break;
                case FriendDef.ShowCategory.Unapproved:
                    listUnapproved = null;
                    break;
                default:
                    break;
            }
        }

        void ClearUserRowsList()
        {
            if (listUserRows != null)
            {
                foreach (var item in listUserRows)
                {
                    // Skips rows whose GameObject was already destroyed elsewhere, which Unity's
                    // == null reports as null.
                    if (item != null)
                    {
                        Destroy(item.gameObject);
                    }
                }
            }
            listUserRows = new List<FriendUnitRow>();
        }

        void LockCallback()
        {
            mainFunction.LockMenuBtn(true);
            FindLockClick();
            LockClick();
        }

        /// <summary>
        /// Besides reversing LockCallback, this also hides the loading circle.
        /// </summary>
        void UnlockCallback()
        {
            mainFunction.LockMenuBtn(false);
            UnlockClick();
            friendView.HideLoadCircle();
        }

        /// <summary>
        /// Destroys an open search modal and unlocks clicks; unlike CallBackCloseModal, it leaves
        /// the menu-button lock as it is.
        /// </summary>
        public void ErrorProcess()
        {
            if (friendSearchModal != null)
            {
                Destroy(friendSearchModal.gameObject);
                friendSearchModal = null;
            }
            UnlockClick();
        }
        #endregion
        #region InitButtons
        /// <summary>
        /// Each serialized button is null-checked so an unassigned one is skipped; the Friends
        /// radio starts selected to match the tab Start shows.
        /// </summary>
        void InitBtns()
        {
            if (btnUserSearch != null)
            {
                btnUserSearch.onClick = OnClickUserSearch;
            }
            if (btnFriend != null)
            {
                btnFriend.onClick = OnClickFriend;
                btnFriend.isSelect = true;
            }
            if (btnUnapproved != null)
            {
                btnUnapproved.onClick = OnClickUnapproved;
            }
            if (btnApplying != null)
            {
                btnApplying.onClick = OnClickApplying;
            }
            if (btnHelp != null)
            {
                btnHelp.onClick = OnClickHelp;
            }
        }

        void OnClickFriend(ClickableObj sender)
        {
            // The click lock taken here is released by ChangeList, straight away for a cached list
            // or after the request callback otherwise.
            LockClick();
            ShowList(FriendDef.ShowCategory.Friends);
        }

        void CallbackEndReqFriend(string jsonStr)
        {
            var res = JsonUtil.Deserialize<FriendView.ResFriendBase>(jsonStr);
            listFriend = res.user;
            // Only the friend list response updates the request marker (shown when request_num >
            // 0) and the count label; friend_now 3 and friend_max 20 give "戦友数：3/20人".
            imgRequest.enabled = (res.request_num > 0) ? true : false;
            lblFriendNum.text = "戦友数：" + res.friend_now + "/" + res.friend_max + "人";
            ChangeList(FriendDef.ShowCategory.Friends);
        }

        void OnClickUnapproved(ClickableObj sender)
        {
            LockClick();
            ShowList(FriendDef.ShowCategory.Unapproved);
        }

        void CallbackEndReqUnaproved(string jsonStr)
        {
            var res = JsonUtil.Deserialize<FriendView.ResFriendBase>(jsonStr);
            listUnapproved = res.user;
            ChangeList(FriendDef.ShowCategory.Unapproved);
        }

        void OnClickApplying(ClickableObj sender)
        {
            LockClick();
            ShowList(FriendDef.ShowCategory.Applying);
        }

        void CallbackEndReqApplying(string jsonStr)
        {
            var res = JsonUtil.Deserialize<FriendView.ResFriendBase>(jsonStr);
            listApplying = res.user;
            ChangeList(FriendDef.ShowCategory.Applying);
        }

        void OnClickUserSearch(ClickableObj sender)
        {
            (sender as UGUIMenuButton).Prepare();
            // The menu and click locks are undone in CallBackCloseModal, which the modal receives
            // through Show.
            mainFunction.LockMenuBtn(true);
            LockClick();
            var instModal = Instantiate(Resources.Load<FriendSearchModal>("Prefabs/FriendView/Popup/UserSearchModal"));
            instModal.name = "FriendSearchModal";
            instModal.Show(friendView.TransPopuupCanvas, CallBackCloseModal);
            instModal.friendView = friendView;
            friendSearchModal = instModal;
        }

        void OnClickHelp(ClickableObj sender)
        {
            (sender as UGUIMenuButton).Prepare();
            // The menu and click locks are undone in CallbackClosePopup, which Show receives;
            // storing the instance in popupObject lets that callback destroy it.
            mainFunction.LockMenuBtn(true);
            LockClick();
            var inst = Instantiate(Resources.Load<FriendHelpPopup>("Prefabs/FriendView/Popup/FriendHelpPopup"));
            inst.SetTransform(friendView.TransPopuupCanvas);
            inst.Show(CallbackClosePopup);
            inst.SetHelp(FriendDef.FriendHelpMsg);
            inst.ShowPopup();

            popupObject = inst.gameObject;
        }
        #endregion
    }
}
