/*
 * Asks the player to confirm buying a full restore of raid cost, and shows the item, its price
 * and, optionally, the currency the player owns. Start looks up the click lock, collects
 * components (which also wires the Buy and Cancel buttons) and shows the popup. SetPurchaseItem
 * writes the item labels and, when WWWDef.IsVMPaymentOnBuyItem is set, runs a coroutine that
 * fetches the owned amount from the server. Buy records action 1 and asks the window to repair
 * before hiding; the recorded action is reported once the hide animation ends.
 */
using System.Collections;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Raid
{
    /// <summary>
    /// 共闘コスト購入確認ポップアップ
    /// </summary>
    public class RaidCostPopup : BasePopup
    {
        RaidMainWindow refRaidMainWindow;
        Text lblVMOwn;

        /// <remarks>コスト回復の購入価格を提示する</remarks>
        [SerializeField]
        Text lblCaptionPrice;

        /// <summary>
        /// 購入/キャンセルボタン
        /// </summary>
        [SerializeField]
        [Header("Buttons")]
        UGUIMenuButton btnBuy;
        [SerializeField]
        UGUIMenuButton btnCancel;

        /// <summary>
        /// アイテム情報
        /// 上から順に、アイテムアイコン、アイテム名、アイテム説明、アイテム個数
        /// 使用可能魔貨、価格、決済画像
        /// </summary>
        [SerializeField]
        [Header("Item data")]
        Image imgItemIcon;
        [SerializeField]
        Text lblItemName;
        [SerializeField]
        Text lblItemInfo;
        [SerializeField]
        [Space(5f)]
        Text lblItemNum;
        [SerializeField]
        Text lblPrice;
        [SerializeField]
        Image imgMixiPointIcon;  // 当該決済時のみ表示

        public WWWDef.MarketType TargetMarket { get { return WWWDef.MarketType.QooApp; } }

        int selectedAction; // 演出後の処理を、押されたボタンによって分けるために使う

        public RaidMainWindow raidMainWindow
        {
            get { return this.refRaidMainWindow; }
            set { this.refRaidMainWindow = value; }
        }

        /// <summary>
        /// Looked up by child path on first use and then cached, so the prefab must contain that
        /// path.
        /// </summary>
        public Text LabelVMOwn {
            get {
                if (lblVMOwn == null) {
                    lblVMOwn = transform.FindChild(
                        "Popup/DispOwnVM/lblCoin").GetComponent<Text>();
                }
                return lblVMOwn;
            }
        }

        void Start()
        {
            FindLockClick();
            GetComponentInsts();
            ShowPopup();
        }

        protected override void GetComponentInsts()
        {
            // The base collection runs before the buttons are wired.
            base.GetComponentInsts();
            InitComponents();
        }

        /// <summary>
        /// コンポーネント類のイベントを設定する
        /// </summary>
        void InitComponents()
        {
            if (btnBuy != null)
            {
                btnBuy.onClick = OnClickBuy;
            }
            if (btnCancel != null)
            {
                btnCancel.onClick = OnClickCancel;
            }
        }

        /// <summary>
        /// アイテムデータを設定する
        /// </summary>
        public void SetPurchaseItem(BCPurchase item)
        {
            imgItemIcon.sprite = SHPUtil.GetDetailIconSprite(21);
            lblItemName.text = item.name;
            lblItemInfo.text = "共闘コストを最大まで回復させます。";
            lblItemNum.text = item.num.ToString() + "個";
            lblPrice.text = item.price.ToString();

            lblCaptionPrice.text = Market.GetCaptionPrice(TargetMarket);

            if (TargetMarket == WWWDef.MarketType.Mixi)
            {
                imgMixiPointIcon.gameObject.SetActive(true);
                lblPrice.text += "pt";
            }

            if (WWWDef.IsVMPaymentOnBuyItem)
            {
                StartCoroutine(WaitRequestCurrentVM());
            }
        }

        IEnumerator WaitRequestCurrentVM()
        {
            // The loading panel and click lock stay on for the whole request and are released
            // whatever the result.
            loadPanel.ShowUp();
            LockClick();

            netManager.PostRequest(WWWDef.APIType.VMInfo);

            // Polls once per frame until the request leaves the Connecting state.
            while (netManager.WWWState == WWWDef.WWWState.Connecting)
            {
                yield return null;
            }

            switch (netManager.Result)
            {
                case WWWDef.Result.Success:
                    var vmResponse = JsonUtil.Deserialize<VMOwnRes>(
                        netManager.GetReponsJSON());

                    // Only a successful response reveals the owned-currency display, by activating
                    // the label's parent, and fills it with vm_now; time-outs and server errors
                    // leave it as it was.
                    LabelVMOwn.transform.parent.gameObject.SetActive(true);
                    LabelVMOwn.text = vmResponse.vm_now.ToString();
                    break;
                case WWWDef.Result.TimeOut:
                    break;
                case WWWDef.Result.SurverError:
                    break;
            }

            UnlockClick();
            loadPanel.Hide();
        }

        /// <summary>
        /// 購入ボタンが押された時の挙動を設定する
        /// </summary>
        void OnClickBuy(ClickableObj sender)
        {
            LockClick();
            this.selectedAction = 1;
            // The repair request is sent at once, unlike the battle popup, which waits for the
            // hide animation; the action value 1 is reported afterwards.
            raidMainWindow.ReqRepair();
            Hide();
        }

        /// <summary>
        /// キャンセルボタンが押された時の挙動を設定する
        /// </summary>
        void OnClickCancel(ClickableObj sender)
        {
            // Cancel leaves selectedAction unchanged, which is 0 on a fresh popup.
            LockClick();
            Hide();
        }

        /// <summary>
        /// 演出の終了後に行う処理
        /// </summary>
        protected override void FinishHideAnimProcess()
        {
            base.PopUpActCallBack(this.selectedAction);
        }
    }
}
