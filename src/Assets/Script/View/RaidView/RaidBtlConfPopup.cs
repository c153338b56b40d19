/*
 * Confirms whether to start a raid battle, and requests it only after the close animation
 * finishes. The owner calls CheckStart to enable or disable the Yes button and show a caution
 * text. Yes records 1 and No records 0 in selectedAction; both then lock clicks and start hiding.
 * When the hide animation ends, FinishHideAnimProcess asks the window for combat on 1 and reports
 * the recorded value through PopUpActCallBack, so raidMainWindow must be set before Yes is chosen.
 */
using Quarotor.Common;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Raid
{
    /// <summary>
    /// 共闘戦闘前確認ポップアップ
    /// </summary>
    public class RaidBtlConfPopup : BasePopup
    {
        /// <summary>
        /// 注意メッセージの表示先
        /// </summary>
        [SerializeField]
        Text lblCaution;

        /// <summary>
        /// はい/いいえボタン
        /// </summary>
        [SerializeField]
        [Header("Butones")]
        UGUIMenuButton btnYes;
        [SerializeField]
        UGUIMenuButton btnNo;

        int selectedAction;  // 演出後の処理を、押されたボタンによって分けるために使う

        RaidMainWindow refRaidMainWindow;
        public RaidMainWindow raidMainWindow
        {
            get { return this.refRaidMainWindow; }
            set { this.refRaidMainWindow = value; }
        }

        void Start()
        {
            // The click lock is looked up before the buttons are wired, since their handlers call
            // LockClick.
            FindLockClick();
            InitBtns();
        }

        /// <summary>
        /// 編成のチェックを行う関数
        /// </summary>
        /// <param name="isEnable"></param>
        /// <param name="cautionTxt"></param>
        public void CheckStart(bool isEnable, string cautionTxt = null)
        {
            // Passing false blocks the battle, while No stays usable.
            btnYes.IsEnable = isEnable;
            lblCaution.text = cautionTxt;
        }

        /// <summary>
        /// 演出の終了後に行う処理
        /// </summary>
        protected override void FinishHideAnimProcess()
        {
            if (selectedAction == 1)
            {
                raidMainWindow.ReqCombat();
            }
            base.PopUpActCallBack(selectedAction);
        }

        /// <summary>
        /// ボタン類のイベントを設定する
        /// </summary>
        void InitBtns()
        {
            if (btnYes != null)
            {
                btnYes.onClick = OnClickYes;
            }
            if (btnNo != null)
            {
                btnNo.onClick = OnClickNo;
            }
        }

        /// <summary>
        /// はいを押した場合の処理
        /// </summary>
        void OnClickYes(ClickableObj sender)
        {
            this.selectedAction = 1;
            LockClick();
            Hide();
        }

        /// <summary>
        /// いいえを押した場合の処理
        /// </summary>
        void OnClickNo(ClickableObj sender)
        {
            this.selectedAction = 0;
            LockClick();
            Hide();
        }
    }
}
