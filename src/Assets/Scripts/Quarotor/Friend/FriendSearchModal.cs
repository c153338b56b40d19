/*
 * Lists commanders the player can send a friend application to, in two modes. Recommendations are
 * requested as soon as the modal starts. A name search is sent from the search button. Both paths
 * write the shared `friendView.reqUserSearch`, run `friendView.WaitForRequest` as a coroutine and
 * end in `CallbackEndSearch`, which rebuilds the rows and unlocks. Clicks stay locked from the
 * request until the rows exist. Each row also receives `LockClick` and `UnlockCallback`, so its
 * own requests lock this modal too. `friendView` must be assigned before `Start`, because
 * `ShowRecommend` uses it at once.
 */
using System.Collections.Generic;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Friend
{
    /// <summary>
    /// 戦友の検索. 「おすすめ」はレベルの近い司令官を、「名前検索」は入力した名前の司令官を一覧にし、申請できる
    /// </summary>
    public class FriendSearchModal : BaseModal
    {
        [Header("Button"), SerializeField]
        RadioButtonObj btnRecommend;

        [SerializeField]
        RadioButtonObj btnNameSearch;

        [SerializeField]
        UGUIMenuButton btnSearch;

        [SerializeField]
        UGUIMenuButton btnClose;

        [SerializeField]
        InputField inputName;

        [SerializeField]
        CustomScrollRect scrUsers;

        [SerializeField]
        Text lblCaption;

        /// <summary>
        /// Set by the opener. `Start` dereferences it immediately through `ShowRecommend`.
        /// </summary>
        public FriendView friendView { get; set; }

        /// <summary>
        /// Rows currently shown. `ClearUserRows` destroys them before every rebuild and when
        /// switching to name search.
        /// </summary>
        List<FriendUnitRow> listUserRows = new List<FriendUnitRow>();

        #region Modal
        protected override void Start()
        {
            base.Start();

            btnRecommend.onClick = OnClickRecommend;
            // The recommend tab starts selected to match the `ShowRecommend` call at the end of
            // `Start`.
            btnRecommend.isSelect = true;
            btnNameSearch.onClick = OnClickNameSearch;
            btnSearch.onClick = OnClickSearch;
            btnClose.onClick = OnClickClose;

            ShowRecommend();
        }
        #endregion
        #region method
        void ShowRecommend()
        {
            SwitchPanel(FriendView.SearchMode.Random);
            LockClick();
            friendView.reqUserSearch.mode = (int)FriendView.SearchMode.Random;
            // Empties any keyword left from an earlier name search, since the request object is
            // shared.
            friendView.reqUserSearch.kwd = string.Empty;
            StartCoroutine(friendView.WaitForRequest(FriendDef.ReqCategory.RandomSearch, CallbackEndSearch));
        }

        // 名前検索の時だけ入力欄を出し、一覧をその下に置く
        void SwitchPanel(FriendView.SearchMode mode)
        {
            bool isName = mode == FriendView.SearchMode.Name;
            inputName.gameObject.SetActive(isName);
            btnSearch.gameObject.SetActive(isName);
            // Name mode places the list at `SearchPnlPos`/`SearchPnlSize`; recommend mode uses
            // `RecommendPnlPos`/`RecommendPnlSize`.
            scrUsers.transform.localPosition = isName ? FriendDef.SearchPnlPos : FriendDef.RecommendPnlPos;
            scrUsers.GetComponent<RectTransform>().sizeDelta = isName ? FriendDef.SearchPnlSize : FriendDef.RecommendPnlSize;
        }

        void CreatePanels(List<FriendView.UserInfo> userList)
        {
            ClearUserRows();

            // Rows stack downward. Each row sits `FriendPnlHeight` below the previous one, and the
            // content height grows by the same amount. With 3 users the content is 3 ×
            // `FriendPnlHeight` tall.
            var pnlPos = FriendDef.FriendPnlBasePos;
            float pnlHeight = 0.0f;
            foreach (var userInfo in userList)
            {
                FriendUnitRow userRow = Instantiate(Resources.Load<FriendUnitRow>(FriendDef.FrindPnlRowPath));
                userRow.SetTransform(pnlPos, scrUsers.content, friendView);

                pnlPos.y -= FriendDef.FriendPnlHeight;
                pnlHeight += FriendDef.FriendPnlHeight;

                userRow.SetUserInfo(userInfo, friendView.GetThumbnailSprite(userInfo.img));
                userRow.SwitchBtn(FriendDef.ShowCategory.Search);
                // The row locks and unlocks this modal around its own requests and popups.
                userRow.CallbackLock(LockClick);
                userRow.CallbcackUnLock(UnlockCallback);

                listUserRows.Add(userRow);
            }

            Vector2 sizeContent = scrUsers.content.sizeDelta;
            sizeContent.y = pnlHeight;
            scrUsers.content.sizeDelta = sizeContent;
            // A value of 1 scrolls the list back to the top for each new result.
            scrUsers.verticalNormalizedPosition = 1.0f;

            // The caption is enabled only when the result list is empty.
            lblCaption.enabled = userList.Count == 0;

            scrUsers.FindLockClick();
            FindLockClick();
        }

        void ClearUserRows()
        {
            foreach (var row in listUserRows)
            {
                // Unity's overloaded null check also skips rows that are already destroyed.
                if (row != null)
                {
                    Destroy(row.gameObject);
                }
            }
            listUserRows.Clear();
            lblCaption.enabled = false;
        }

        // 一覧の表示・行の操作が終わった(メニューはモーダルを閉じるまでロックしたまま)
        void UnlockCallback()
        {
            friendView.HideLoadCircle();
            UnlockClick();
        }
        #endregion
        #region Button Callback
        void OnClickRecommend(ClickableObj sender)
        {
            ShowRecommend();
        }

        void OnClickNameSearch(ClickableObj sender)
        {
            // Only clears old results and shows the input; nothing is requested until the search
            // button is pressed.
            ClearUserRows();
            SwitchPanel(FriendView.SearchMode.Name);
        }

        void OnClickSearch(ClickableObj sender)
        {
            btnSearch.Prepare();
            // An empty name sends nothing and leaves clicks unlocked.
            if (string.IsNullOrEmpty(inputName.text))
            {
                return;
            }
            LockClick();
            friendView.reqUserSearch.mode = (int)FriendView.SearchMode.Name;
            friendView.reqUserSearch.kwd = inputName.text;
            StartCoroutine(friendView.WaitForRequest(FriendDef.ReqCategory.UserSearch, CallbackEndSearch));
        }

        void CallbackEndSearch(string jsonStr)
        {
            // Takes the `user` list from the response, then unlocks only after the rows are built.
            CreatePanels(JsonUtil.Deserialize<FriendView.ResFriendBase>(jsonStr).user);
            UnlockCallback();
        }

        void OnClickClose(ClickableObj sender)
        {
            // Locks first so nothing else can be clicked while the modal hides.
            LockClick();
            Hide();
        }
        #endregion
    }
}
