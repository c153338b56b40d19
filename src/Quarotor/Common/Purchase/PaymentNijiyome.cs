/*
 * Handles a web-market purchase whose start result comes in as a JSON string handed to
 * ReceivePurchaseParam, not from a server start request. That method parses the string and reports
 * the start result through the start callback. On success it moves to the update phase and sends
 * the update request built from the received receipt. StartRetry goes straight to that update
 * request, and item images point at a fixed JPEG path built from each item's gno.
 */
namespace Quarotor.Common.Purchase
{
	public class PaymentNijiyome : PaymentWebMarket
	{
		public const string ItemImageHttpDirNiji = "/res_niji/item/";
		protected override WebStoreItem ConvertStoreItem(StoreItem item)
		{
			WebStoreItem webItem = base.ConvertStoreItem(item);
			webItem.imageUrl = "https://assets.example" + ItemImageHttpDirNiji + string.Format(ItemImageFileFormatJPEG, item.gno);
			return (webItem);
		}
		public override bool ReceivePurchaseParam(string param)
		{
			ResultPayment result = new ResultPayment();
			result.phase = paymentPhase;

			ResponsePurchaseWebStore purchaseData = null;
			try
			{
				purchaseData = JsonUtil.Deserialize<ResponsePurchaseWebStore>(param);
				// A parsed response counts as success only when it carries a receipt; that receipt
				// becomes storeReceipt, which RequestUpdatePayment later copies field by field.
				if ((purchaseData != null)
				&& (purchaseData.receipt != null))
				{
					result.status = ResultPayment.Status.Success;
					storeReceipt = purchaseData.receipt;
				}
				else
				{
					result.status = ResultPayment.Status.Error;
					// A stat of 3 is reported as a user cancel; any other stat leaves statDetail
					// unset here.
					if (purchaseData.stat == 3)
					{
						result.statDetail = PurchaseResultStat.UserCancel;
					}
				}
			}
			catch (System.Exception)
			{
				result.status = ResultPayment.Status.Error;
			}

			// The start callback fires on success and on failure alike, before any update request
			// is sent.
			if (delegateOnStartResult != null)
			{
				delegateOnStartResult(result, storeReceipt);
			}

			if (result.status != ResultPayment.Status.Success)
			{
				return (false);
			}

			paymentPhase = ResultPayment.Phase.Update;
			result = new ResultPayment();
			result.phase = paymentPhase;

			// True once the update request is posted; a failed post has already sent NetworkError
			// to the update callback.
			return (RequestUpdatePayment());
		}
		public override bool StartRetry(StoreReceipt receipt)
		{
			// The Retry phase stops UpdatePayment from switching to Update, so results stay marked
			// as Retry.
			paymentPhase = ResultPayment.Phase.Retry;
			storeReceipt = receipt;
			return (RequestUpdatePayment());
		}
	}
}
