/*
 * Popup that shows one store item for purchase: icon, name, fixed description, count and price,
 * with the price caption taken from Market for this popup's market. SetPurchaseItem fills the
 * labels from a StoreItem. The buy and cancel buttons both lock clicks, and cancel also hides the
 * popup. Button handlers are wired only when InitComponents runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Purchase;
using Quarotor.Common.Network;
using Quarotor.Foundation;

namespace Quarotor.Common.Purchase
{
    public class PurchasePopup : BasePopup
    {
        [SerializeField]
        protected Text lblCaptionPrice;

        [Header("Buttons"), SerializeField]
        protected UGUIMenuButton btnBuy;
        [SerializeField]
        protected UGUIMenuButton btnCancel;

        [Header("Item data"), SerializeField]
        protected Image imgItemIcon;
        [SerializeField]
        protected Text lblItemName;
        [SerializeField]
        protected Text lblItemInfo;
        [Space(5)]
        protected Text lblItemNum;

        [SerializeField]
        protected Text lblPrice;
        [SerializeField]
        protected Image imgMixiPointIcon;

        [Header("Popups"), SerializeField]
        protected UGUIPanel popupSelf;

        [SerializeField]
        protected PVPItemExDonePopup popupItemExDone;

		private enum Action{
			Cancel,
			Buy
		}

		#region プロパティ

		/// <summary>
		/// 表示対象となっているターゲットマーケット
		/// </summary>
		public WWWDef.MarketType TargetMarket {
			// Returns one fixed market value and nothing here changes it, so the caption and the
			// point-icon branch in SetPurchaseItem always follow that value.
			get {
				return WWWDef.MarketType.QooApp;
			}
		}
		#endregion

		      
        #region 初期化
        private void Start()
        {
            FindLockClick();
            GetComponentInsts();
        }

        protected override void GetComponentInsts() {
            base.GetComponentInsts ();
        }

        private void InitComponents()
        {
            // Each button is optional; a missing reference leaves its handler unset instead of
            // throwing.
            if (btnBuy != null)
            {
                btnBuy.onClick = this.OnClickBuy;
            }
            if (btnCancel != null)
            {
                btnCancel.onClick = this.OnClickCancel;
            }
        }
        #endregion

        /// <summary>
        /// 購入アイテムを設定する
        /// </summary>
        public void SetPurchaseItem(StoreItem item)
        {

            // The icon comes from a fixed index into the detail icon set, not from the item
            // itself.
            imgItemIcon.sprite = SHPUtil.GetDetailIconSprite (17);


            lblItemName.text = item.name;
            lblItemInfo.text = "レイドコストを最大まで回復させます。";
            // The count is shown with a counter suffix appended, so num 3 becomes "3" followed by
            // the suffix.
            lblItemNum.text = item.num.ToString() + "個";

            lblPrice.text = item.price.ToString ();
            lblCaptionPrice.text = Market.GetCaptionPrice( TargetMarket);

            // Only for this one market is the extra point icon shown and "pt" appended to the
            // price, so a price of 500 reads "500pt".
            if (TargetMarket == WWWDef.MarketType.Mixi) {
                imgMixiPointIcon.gameObject.SetActive (true);
                lblPrice.text += "pt";
            }
        }

        
        #region ボタンイベント
        private void OnClickBuy(ClickableObj sender)
        {
            // Buy only locks clicks here; it neither hides the popup nor starts a purchase itself.
            LockClick();
        }
        private void OnClickCancel(ClickableObj sender)
        {
            LockClick();
            Hide();
        }
        #endregion
    }
}
