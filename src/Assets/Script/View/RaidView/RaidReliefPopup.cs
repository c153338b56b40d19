/*
 * Popup that asks whether to request relief from friends or from all forces, or to close. Each
 * button records the choice, locks further clicks and starts hiding. The choice is acted on only
 * in FinishHideAnimProcess, after the hide animation: it updates the selected raid panel, sends
 * the relief request through the main window, and then reports the action number to the popup
 * callback. raidMainWindow must be assigned before either relief button is pressed.
 */
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Raid
{
    /// <summary>
    /// 救援を求めるかどうかの選択ポップアップ
    /// </summary>
    public class RaidReliefPopup : BasePopup
    {
        /// <summary>
        /// 全軍救援ボタン
        /// </summary>
        [SerializeField]
        [Header("Butones")]
        private UGUIMenuButton btnAllRelief;

        /// <summary>
        /// 友軍救援ボタン
        /// </summary>
        [SerializeField]
        private UGUIMenuButton btnFriendRelief;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        [SerializeField]
        private UGUIMenuButton btnClose;

        /// <summary>
        /// 全隊ボタンをクリックしたか
        /// </summary>
        private bool isAllClick = false;

        /// <summary>
        /// 友軍ボタンをクリックしたか
        /// </summary>
        private bool isFriendClick = false;

        /// <summary>
        /// 選択したアクション番号
        /// 0:とじる
        /// 1:救援要請
        /// </summary>
        private int selectedAction;

        /// <summary>
        /// RaidMainWindowの参照変数
        /// </summary>
        private RaidMainWindow refRaidMainWindow;
        public RaidMainWindow raidMainWindow
        {
            get
            {
                return refRaidMainWindow;
            }
            set
            {
                refRaidMainWindow = value;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Start()
        {
            FindLockClick();
            InitBtns();
        }

        protected override void FinishHideAnimProcess()
        {
            // Only action 1 touches the main window; closing (action 0) goes straight to the
            // callback.
            if (selectedAction == 1)
            {
                // The relief type stays 0 unless a flag is set: friends gives 1 and all forces
                // gives 2. The all-forces check runs last, so its value wins if both flags are
                // set.
                int reliefType = 0;
                if (isFriendClick)
                {
                    reliefType = 1;
                    // 友軍救援がえらばれていた場合はここでおわり
                    raidMainWindow.SelectedRaidPnl.RaidBossInfo.open = 1;
                }
                if (isAllClick)
                {
                    reliefType = 2;
                    // 全隊救援がえらばれていた場合はお知らせ的な文章にかきかえ
                    raidMainWindow.SelectedRaidPnl.DoneRelief();
                }
                raidMainWindow.ReqRelief(reliefType);
            }
            // The callback runs for every outcome, including close.
            PopUpActCallBack(selectedAction);
        }

        /// <summary>
        /// ボタンの初期化
        /// </summary>
        private void InitBtns()
        {
            // 友軍ボタン
            if (btnFriendRelief != null)
                btnFriendRelief.onClick = this.OnClickFriendRelief;
            // 全隊ボタン
            if (btnAllRelief != null)
                btnAllRelief.onClick = this.OnClickAllRelief;
            // 閉じるボタン
            if (btnClose != null)
                btnClose.onClick = this.OnClickClose;
        }

        /// <summary>
        /// 友軍救援ボタン押下時
        /// </summary>
        private void OnClickFriendRelief(Quarotor.Common.GUI.ClickableObj sender)
        {
            isFriendClick = true;
            selectedAction = 1;
            // Clicks are locked before Hide, so a further press cannot overwrite selectedAction or
            // the flags while the popup animates out.
            LockClick();
            Hide();
        }

        /// <summary>
        /// 全隊救援ボタン押下時
        /// </summary>
        private void OnClickAllRelief(Quarotor.Common.GUI.ClickableObj sender)
        {
            isAllClick = true;
            selectedAction = 1;
            LockClick();
            Hide();
        }

        /// <summary>
        /// 閉じるボタン押下時
        /// </summary>
        private void OnClickClose(Quarotor.Common.GUI.ClickableObj sender)
        {
            selectedAction = 0;
            LockClick();
            Hide();
        }

        /// <summary>
        /// 救援ボタンの状態を設定
        /// </summary>
        /// <param name="openState">開放状態
        /// 0:どちらも開放できる状態
        /// 1:友軍救援は開放済み
        /// 2:どちらも開放済みの状態</param>
        public void SetBtnState(int openState)
        {
            // Any value other than 1 or 2 leaves both buttons as they are, the same as 0.
            switch (openState)
            {
                case 0:
                    // 救援ボタンはいまのまま.
                    break;
                case 1:
                    // 友軍救援を使用不可にする.
                    btnFriendRelief.IsUsed = true;
                    btnFriendRelief.IsEnable = false;
                    break;
                case 2:
                    // 友軍と全隊のボタンを使用不可/不可視にする.
                    btnFriendRelief.IsUsed = true;
                    btnFriendRelief.IsEnable = false;
                    btnAllRelief.IsUsed = true;
                    btnAllRelief.IsEnable = false;
                    break;
            }
        }
    }
}
