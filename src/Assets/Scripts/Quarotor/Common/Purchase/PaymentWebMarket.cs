/*
 * Base for markets whose checkout runs in a web page. StartPayment serializes the items and total
 * as JSON and hands them to JSPlugin, and the page's reply returns as a JSON string through
 * ReceivePurchaseParam. A reply that carries a receipt is reported to the start and update
 * delegates in turn, then goes straight to RequestFinishPayment without any update request.
 * Retries reuse that finish step with a stored receipt, and subclasses change what the page
 * receives by overriding ConvertStoreItem.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Network;

namespace Quarotor.Common.Purchase
{
    public abstract class PaymentWebMarket : PaymentMarket
    {
        public const string ItemImageHttpDir = "/res/item/";
        public const string ItemImageFileFormatPNG = "icn_{0}.png";
        public const string ItemImageFileFormatJPEG = "icn_{0}.jpg";
        /// <summary>
        /// Status codes in the page's reply; only the cancel code is compared, to mark a purchase
        /// the user cancelled.
        /// </summary>
        protected const int JSWebAPIResStatusOK = 1;
        protected const int JSWebAPIResStatusError = 2;
        protected const int JSWebAPIResStatusUserCancel = 3;

        protected PaymentWebMarket()
            : base()
        {

        }
		protected virtual WebStoreItem ConvertStoreItem(StoreItem item)
        {
			// The icon file name comes from gno in the PNG format; for gno 12 it is icn_12.png.
			string imageUrl = "http://files.example" + ItemImageHttpDir + string.Format(ItemImageFileFormatPNG, item.gno);
			return new WebStoreItem {
				gno = item.gno,
				sku = item.sku,
				price = item.price,
				num = item.num,
				name = item.name,
				imageUrl = imageUrl
			};
        }
        public override bool StartPayment(List<StoreItem> items)
        {
            paymentPhase = ResultPayment.Phase.Start;
            if (items == null || items.Count <= 0) return false;

            // WEBストアの購入データを作成
            List<StoreItem> reqItems = new List<StoreItem>();
            int amount = 0;
            foreach (StoreItem item in items)
            {
                WebStoreItem webitem = ConvertStoreItem(item);
                // The total uses the converted item's num and price; num 2 at price 300 adds 600.
                amount += (webitem.num * webitem.price);
                reqItems.Add(webitem);
            }
            ParamWebStorePayment param = new ParamWebStorePayment();
            param.items = reqItems;
            param.amount = amount;
            // プラグイン準備が問題ないか
            if (IsReadyWWW)
            {
                buyItems = items;
                storeReceipt = null;
                string jsonStr = JsonUtil.Serialize(param);
                // Returns true as soon as the JSON is handed over; the outcome arrives later
                // through ReceivePurchaseParam.
                JSPlugin.Purchase(jsonStr);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 購入処理結果を受けてマーケットembend.htmlがJS呼び出し
        /// </summary>
        /// <param name="param">Parameter.</param>
        public virtual bool ReceivePurchaseParam(string param)
        {
            ResultPayment result = new ResultPayment();
            result.phase = paymentPhase;
            ResponsePurchaseWebStore webResult = null;
            try
            {
                webResult = JsonUtil.Deserialize<ResponsePurchaseWebStore>(param);
            }
            catch
            {
                result.status = ResultPayment.Status.Error;
            }
            // A parse failure leaves webResult null, so that case also ends in the Error branch.
            if (webResult != null && webResult.receipt != null)
            {
                result.status = ResultPayment.Status.Success;
                storeReceipt = webResult.receipt;
            }
            else
            {
                result.status = ResultPayment.Status.Error;
                // Only a reply whose stat equals the cancel code gets UserCancel; other failures
                // carry no detail.
                if (webResult != null && webResult.stat == JSWebAPIResStatusUserCancel)
                {
                    result.statDetail = PurchaseResultStat.UserCancel;
                }
            }
            if (delegateOnStartResult != null)
            {
                delegateOnStartResult(result, storeReceipt);
            }
            if (result.status == ResultPayment.Status.Success)
            {
                // The update delegate gets a fresh result whose status keeps its default value,
                // which Purchase's update handler ignores; only the phase, Update, is set.
                paymentPhase = ResultPayment.Phase.Update;
                result = new ResultPayment();
                result.phase = paymentPhase;
                if (delegateOnUpdateResult != null)
                {
                    delegateOnUpdateResult(result, storeReceipt);
                }
                return RequestFinishPayment();
            }
            else
            {
                return false;
            }
        }
        public override bool StartRetry(StoreReceipt receipt)
        {
            // Retry phase is set before finishing, so the finish result reports a retry.
            paymentPhase = ResultPayment.Phase.Retry;
            storeReceipt = receipt;
            return RequestFinishPayment();
        }
    }
}
