/*
 * Runs an App Store purchase through Unity IAP, using the first entry of buyItems.
 * BeginMarketTransaction keeps the token, builds the configuration once, adds the item's SKU and
 * starts UnityPurchasing.Initialize with this object as listener. A coroutine then polls until
 * OnInitialized stores the controller, or until a 30-second timeout, and starts the purchase with
 * the token as payload. ProcessPurchase builds a receipt, reports success through
 * delegateOnStartResult and asks for the token update. Initialization and purchase failures are
 * mapped to PurchaseResultStat and reported as MarketError through the same delegate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;


namespace Quarotor.Common.Purchase
{
	/// <summary>
	/// AppStore課金制御クラス
	/// </summary>
	public class PaymentAppStore : PaymentMarket, IStoreListener
	{
		/// <summary>
		/// Seconds that WaitForInitialize waits for OnInitialized before reporting MarketFail.
		/// </summary>
		private const float IAPTimeout = 30.0f;
		
		/// <summary>
		/// Null until OnInitialized runs; WaitForInitialize polls this field to know when
		/// initialization is done.
		/// </summary>
		private IStoreController storeController;
		private IExtensionProvider extensionProvider;
		
		/// <summary>
		/// Created once and reused, so SKUs from earlier transactions stay registered.
		/// </summary>
		private ConfigurationBuilder builder;
		
		/// <summary>
		/// Sent as the purchase payload and copied into the receipt's tkn field.
		/// </summary>
		private string transactionToken;


		/// <summary>
		/// Called when [initialized].
		/// </summary>
		/// <param name="controller">Controller.</param>
		/// <param name="extensions">Extensions.</param>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			storeController = controller;
			extensionProvider = extensions;
		}


		/// <summary>
		/// Called when [initialize failed].
		/// </summary>
		/// <param name="error">Error.</param>
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// AppNotKnown and any unlisted reason are reported as InitBillingFail.
			switch (error)
			{
				case InitializationFailureReason.PurchasingUnavailable:
					QuitTransaction(PurchaseResultStat.BillingUnavailable);
					break;
				case InitializationFailureReason.NoProductsAvailable:
					QuitTransaction(PurchaseResultStat.BillingItemUnavailable);
					break;
				case InitializationFailureReason.AppNotKnown:
				default:
					QuitTransaction(PurchaseResultStat.InitBillingFail);
					break;
			}
		}


		/// <summary>
		/// Called when [purchase failed].
		/// </summary>
		/// <param name="i">The index.</param>
		/// <param name="p">The p.</param>
		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			// Each IAP reason maps to one result code; for example, a pending purchase is reported
			// as already owned.
			switch (p)
			{
				case PurchaseFailureReason.PurchasingUnavailable:
					QuitTransaction(PurchaseResultStat.BillingUnavailable);
					break;
				case PurchaseFailureReason.ExistingPurchasePending:
					QuitTransaction(PurchaseResultStat.BillingItemAlreadyOwned);
					break;
				case PurchaseFailureReason.ProductUnavailable:
					QuitTransaction(PurchaseResultStat.BillingItemUnavailable);
					break;
				case PurchaseFailureReason.SignatureInvalid:
					QuitTransaction(PurchaseResultStat.QueryUnavailable);
					break;
				case PurchaseFailureReason.UserCancelled:
					QuitTransaction(PurchaseResultStat.UserCancel);
					break;
				case PurchaseFailureReason.PaymentDeclined:
					QuitTransaction(PurchaseResultStat.PaymentFail);
					break;
				case PurchaseFailureReason.Unknown:
				default:
					QuitTransaction(PurchaseResultStat.UnknownBillingError);
					break;
			}
		}


		/// <summary>
		/// Processes the purchase.
		/// </summary>
		/// <returns>The purchase.</returns>
		/// <param name="e">E.</param>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) 
		{
			// Only the first item is bought, so buyItems must hold at least one entry.
			var sItem = buyItems[0];
			var sReceipt = new StoreReceipt()
			{
				tkn = transactionToken,                         //トランザクショントークン
				sku = sItem.sku,                                //プラットフォーム側のID
				gno = sItem.gno,                                //商品識別番号
				price = sItem.price,                            //商品単価
				num = sItem.num,                                //商品数量
				payid = e.purchasedProduct.transactionID,       //商品の固有トランザクションID
				extreceipt = e.purchasedProduct.receipt,        //プラットフォーム上のレシート
			};
			// Stored before CommitTransaction, which passes storeReceipt to the delegate.
			storeReceipt = sReceipt;
			CommitTransaction();
			// Complete tells Unity IAP the purchase is handled, so it is not delivered to
			// ProcessPurchase again.
			return PurchaseProcessingResult.Complete;
		}


		/// <summary>
		/// Converts the type of to IAP product.
		/// </summary>
		/// <returns>The to IAP product type.</returns>
		/// <param name="type">プロダクト種別</param>
		private ProductType ToIAPProductType(StoreProductType type)
		{
			switch (type)
			{
				case StoreProductType.Consumable:
					return ProductType.Consumable;
				case StoreProductType.NonConsumable:
					return ProductType.NonConsumable;
				case StoreProductType.Subscription:
					return ProductType.Subscription;
			}
			// Any unlisted product type falls back to Consumable.
			return ProductType.Consumable;
		}


		/// <summary>
		/// Begins the market transaction.
		/// </summary>
		/// <returns><c>true</c>, if market transaction was begined, <c>false</c> otherwise.</returns>
		/// <param name="token">Token.</param>
		/// <param name="licenceKey">Licence key.</param>
		protected override bool BeginMarketTransaction(string token, string licenceKey)
		{
			transactionToken = token;

			if (builder == null)
			{
				var module = StandardPurchasingModule.Instance();
				builder = ConfigurationBuilder.Instance(module);

				if (builder == null)
				{
					// Returns false before Initialize is called, so no coroutine starts.
					return false;
				}
			}

			var sItem = buyItems[0];
			// Each call adds the current SKU to the shared builder.
			builder.AddProduct(sItem.sku, ToIAPProductType(sItem.type));
			// Initialization is asynchronous; its result arrives in OnInitialized or
			// OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
			StartCoroutine(WaitForInitialize(IAPTimeout));
			
			return true;
		}


		/// <summary>
		/// Waits for initialize.
		/// </summary>
		/// <returns>The for initialize.</returns>
		/// <param name="timeOut">Time out.</param>
		private IEnumerator WaitForInitialize(float timeOut)
		{
			// A timeout of zero or less is never counted down, so the loop waits indefinitely.
			// With 30.0 at 60 fps it gives up after about 1800 frames.
			while (storeController == null)
			{
				if (timeOut > 0.0f)
				{
					timeOut -= Time.deltaTime;
					if (timeOut <= 0.0f)
					{
						QuitTransaction(PurchaseResultStat.MarketFail);
						yield break;
					}
				}
				yield return null;
			}

			//購入処理を開始する
			var item = buyItems[0];
			var prod = storeController.products.WithID(item.sku);

			// The purchase starts only when the store returned the product and it is available to
			// buy.
			if (prod != null && prod.availableToPurchase)
			{
				storeController.InitiatePurchase(prod, transactionToken);
			}
		}


		/// <summary>
		/// Restore this instance.
		/// </summary>
		public void Restore()
		{
			// Needs extensionProvider, which is only set after OnInitialized has run.
			var extensions = extensionProvider.GetExtension<IAppleExtensions>();
			extensions.RestoreTransactions((isSuccess) => 
            {
                if (isSuccess)  
                {
                	//成功
                }
                else
                {
                	//失敗
                }
            });
		}


		/// <summary>
		/// Commits the transaction.
		/// </summary>
		private void CommitTransaction()
		{
			var result = new ResultPayment();
			result.phase = paymentPhase;
			result.status = ResultPayment.Status.Success;
			result.statDetail = PurchaseResultStat.BillingSuccess;

			if (delegateOnStartResult != null)
			{
				// Success is reported before RequestUpdatePayment is asked to update the token
				// state.
				delegateOnStartResult(result, storeReceipt);
			}
		
			//トークン状態更新APIに更新依頼する
			RequestUpdatePayment();
		}


		/// <summary>
		/// Quits the transaction.
		/// </summary>
		/// <param name="statDetail">Stat detail.</param>
		/// <param name="message">Message.</param>
		private void QuitTransaction(PurchaseResultStat statDetail, string message = null)
		{			
			var result = new ResultPayment();
            result.phase = paymentPhase;
			result.status = ResultPayment.Status.MarketError;
            result.statDetail = statDetail;
			result.msg = message;

			if (delegateOnStartResult != null)
			{
				// Failure reuses whatever storeReceipt is currently held.
				delegateOnStartResult(result, storeReceipt);
			}
		}
	}
}
