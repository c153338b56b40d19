/*
 * Completes a purchase at once without any store. It builds a receipt for the first buy item with
 * a fixed transaction ID, reports success through delegateOnStartResult, and returns the result of
 * RequestUpdatePayment.
 */
using UnityEngine;


namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// ダミー課金制御クラス
	/// </summary>
	public class PaymentDummy : PaymentMarket
    {
        protected override bool BeginMarketTransaction(string token, string licenceKey)
        {
            // Only the first item is used, so buyItems must not be empty.
            var sItem = buyItems[0];
            var sReceipt = new StoreReceipt()
                {
                    tkn = token,                            //トランザクショントークン
                    sku = sItem.sku,                        //プラットフォーム側のID
                    gno = sItem.gno,                        //商品識別番号
                    price = sItem.price,                    //商品単価
                    num = sItem.num,                        //商品数量
                    payid = "12345",                        //商品の固有トランザクションID
                };
            storeReceipt = sReceipt;

			var result = new ResultPayment();
			result.phase = paymentPhase;
			result.status = ResultPayment.Status.Success;
			result.statDetail = PurchaseResultStat.BillingSuccess;

			if (delegateOnStartResult != null)
			{
				delegateOnStartResult(result, storeReceipt);
			}
            // The return value comes from the token update request, not from the purchase itself.
            return RequestUpdatePayment();
        }	
    }
}
