/*
 * Connects the server purchase flow to an in-app billing helper component on the same GameObject,
 * which answers through the AppMarketHelperCallback methods. After the start request returns a
 * token, the helper is set up with the licence key, billing is initialized and the inventory
 * queried. Owned consumables are consumed one by one before the purchase flow launches with the
 * token as payload. A completed purchase becomes storeReceipt and runs the server update, and
 * after that update succeeds the item is consumed and the finish request sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quarotor.Common.Purchase
{
	[RequireComponent(typeof(AppMarketHelper))]
	public class PaymentRakuten : PaymentMarket,AppMarketHelperCallback
	{
		#region const parameter
		/// <summary>
		/// Item type passed to getAllOwnedSkus when looking for items still to consume.
		/// </summary>
		private const string RakutenItemTypeConsumable = "inapp";
		private const string RakutenItemTypeSubscription = "subs";
		#endregion

		#region member
		/// <summary>
		/// Fetched from this GameObject on first use; set back to null when billing init fails, so
		/// a later start sets it up again.
		/// </summary>
		private AppMarketHelper mAppMarketHelper = null;
		/// <summary>
		/// SKUs still to consume; each OnIabConsumeFinished takes the next one, and an empty queue
		/// lets the flow move on according to paymentPhase.
		/// </summary>
		private Queue<string> consumeList;

		/// <summary>
		/// Set when a purchase-flow failure is read as a cancel, so the next inventory result is
		/// searched for the bought item.
		/// </summary>
		private bool isNeedCheckPurchaseFinish;
		/// <summary>
		/// Server token from the start step, sent as the purchase payload and copied into the
		/// receipt.
		/// </summary>
		private string transactionToken;
		#endregion

		#region callback
		public void OnAppMarketSetupFinished()
		{
			DebugEx.Log("OnAppMarketSetupFinished");
			mAppMarketHelper.InitBilling();
		}
		public void OnAppMarketError(string action,string message)
		{
			DebugEx.Log("OnAppMarketError:"+action+"/"+message);
			QuitTransaction(PurchaseResultStat.MarketError, "\n["+action+"]");
		}
		public void OnInitBIllingFinished(IabResult result)
		{
			DebugEx.Log("OnInitBIllingFinished");
			DebugEx.Log("result:" + result.toJSON());
			// On failure the helper is dropped, so the next BeginMarketTransaction or
			// StartReceiptCheck fetches and sets it up again.
			if (!result.IsSuccess())
			{
				mAppMarketHelper = null;
				QuitTransaction(PurchaseResultStat.InitBillingFail);
				return;
			}
			mAppMarketHelper.QueryInventory();
		}
		/// <summary>
		/// Handles the inventory in one of three modes, checked in order. A receipt check lists
		/// every owned purchase, and a check after a cancelled purchase looks for the bought item.
		/// Otherwise owned consumables are consumed before the purchase flow starts.
		/// </summary>
		public void OnIabQueryInventoryFinished(IabResult iabResult, IabInventory inventory)
		{
			DebugEx.Log("OnIabQueryInventoryFinished");
			if (!iabResult.IsSuccess())
			{
				//in-appに接続できない
				QuitTransaction(PurchaseResultStat.QueryUnavailable);
				return;
			}
			if (IsDoneReceiptCheck)
			{
				// With no purchases the list stays null, yet the check callback still gets
				// Success.
				List<StoreReceipt> receiptList = null;
				List<IabPurchase> purchaseList = inventory.getAllPurchases();
				if (purchaseList.Count > 0)
				{
					receiptList = new List<StoreReceipt>();
					foreach (IabPurchase purchase in purchaseList)
					{
						StoreReceipt receipt = new StoreReceipt();
						// The developer payload carries the server token given to the purchase
						// flow; gno and price are not known here and set to 0, num to 1.
						receipt.tkn = purchase.DeveloperPayload;
						receipt.sku = purchase.Sku;
						receipt.gno = 0;
						receipt.price = 0;
						receipt.num = 1;
						receipt.payid = purchase.Token;

						receiptList.Add(receipt);
					}
				}
				ResultPayment result = new ResultPayment();
				result.phase = paymentPhase;
				result.status = ResultPayment.Status.Success;
				if (delegateOnCheckReceipt != null)
				{
					delegateOnCheckReceipt(result, receiptList);
				}
				return;
			}
			if (isNeedCheckPurchaseFinish)
			{
				//購入復元
				isNeedCheckPurchaseFinish = false;

				StoreItem item = buyItems[0];
				bool isFound = false;
				List<IabPurchase> purchaseList = inventory.getAllPurchases();
				if (purchaseList.Count > 0)
				{
					// Only the first purchase is compared with the first item to buy. A match
					// completes the purchase as if the flow had succeeded, and anything else is
					// reported as a user cancel.
					IabPurchase purchase=purchaseList[0];
					if (purchase.Sku.Equals(item.sku))
					{
						StoreReceipt receipt = new StoreReceipt();
						receipt.tkn = transactionToken;
						receipt.sku = item.sku;
						receipt.gno = item.gno;
						receipt.price = item.price;
						receipt.num = item.num;
						receipt.payid = purchase.Token;

						storeReceipt = receipt;
						CommitTransaction();
						isFound = true;
					}					
				}
				if (!isFound)
				{
					QuitTransaction(PurchaseResultStat.UserCancel);
				}
				return;
			}
			List<string> ownedSkus = inventory.getAllOwnedSkus(RakutenItemTypeConsumable);
			if (ownedSkus.Count > 0)
			{
				DebugEx.Log("OnIabQueryInventoryFinished:Consume");
				// Consumes the first owned SKU now; OnIabConsumeFinished takes the rest and, while
				// the phase is Start, then launches the purchase flow.
				consumeList = new Queue<string>(ownedSkus.ToArray());
				mAppMarketHelper.Consume(consumeList.Dequeue());
			}
			else
			{
				mAppMarketHelper.LaunchPurchaseFlow(buyItems[0].sku, transactionToken);
			}
		}
		public void OnIabQuerySkuDetailsFinished(IabResult result, Dictionary<string, IabSkuDetails>  skuDetailsDictionary)
		{
			DebugEx.Log("OnIabQuerySkuDetailsFinished");
		}
		public void OnIabPurchaseFinished(IabResult result, IabPurchase purchase)
		{
			DebugEx.Log("OnIabPurchaseFinished");
			if (result.IsSuccess())
			{
				// A successful result with no purchase object is reported as a user cancel.
				if (purchase != null)
				{
					StoreItem item = buyItems[0];
			
					StoreReceipt receipt = new StoreReceipt();
					receipt.tkn = transactionToken;
					receipt.sku = item.sku;
					receipt.gno = item.gno;
					receipt.price = item.price;
					receipt.num = item.num;
					receipt.payid = purchase.Token;

					storeReceipt = receipt;
					CommitTransaction();
				}
				else
				{
					DebugEx.Log("OnIabPurchaseFinished:UserCancel");
					QuitTransaction(PurchaseResultStat.UserCancel);
				}

			}
			else
			{
				Debug.Log("OnIabPurchaseFinished:Fail:"+result.Response);
				PurchaseResultStat statDetail = PurchaseResultStat.None;
				// Codes 1 and -1005 re-query the inventory instead of failing, so a purchase found
				// there still completes; a code not listed quits with statDetail None.
				switch (result.Response)
				{
					case 1:
					case -1005://ユーザーキャンセル
						{
							isNeedCheckPurchaseFinish = true;
							mAppMarketHelper.QueryInventory();
							return;
						}
					case 4://商品が要求されたが見つからない
						{
							statDetail = PurchaseResultStat.BillingItemUnavailable;
						}
						break;
					case 7://商品購入済み
						{
							statDetail = PurchaseResultStat.BillingItemAlreadyOwned;
						}
						break;
					case -1004://楽天ウォレットから1000002を返してくる時がある
						{
							statDetail = PurchaseResultStat.MarketFail;
						}
						break;
					case 3://支払処理に失敗しました
						{
							statDetail = PurchaseResultStat.BillingUnavailable;
						}
						break;
				}
				QuitTransaction(statDetail);
			}
		}
		public void OnIabSubscriptionPurchaseFinished(IabResult result, IabPurchase purchase)
		{
			DebugEx.Log("OnIabSubscriptionPurchaseFinished");
		}
		public void OnIabConsumeFinished(IabResult result, IabPurchase purchase)
		{
			DebugEx.Log("OnIabConsumeFinished:"+result.Response);
			//消費できないときは消費できる商品がないと判断し、購入処理へ移行する				
			if (!result.IsSuccess())
			{
				// Codes -1010 and 8 let the chain go on as if consumed; any other failure quits
				// with ConsumeFail.
				switch (result.Response)
				{
					case -1010://消費待ちの商品が多すぎるとサーバーから拒否されました
					case 8:
						{
							//継続
						}
						break;
					default:
						{
							QuitTransaction(PurchaseResultStat.ConsumeFail);
							return;
						}
				}
			}

			if ((consumeList != null) && (consumeList.Count>0))
			{
				mAppMarketHelper.Consume(consumeList.Dequeue());
				return;
			}

			// With the queue empty, the phase picks the next step: Start launches the purchase
			// flow, Update or Retry sends the finish request, and Finish does nothing.
			switch (paymentPhase)
			{
				case ResultPayment.Phase.Start:
					{
						mAppMarketHelper.LaunchPurchaseFlow(buyItems[0].sku, transactionToken);
					}
					break;
				case ResultPayment.Phase.Retry:
				case ResultPayment.Phase.Update:
					{
						DebugEx.Log("->RequestFinishPayment");
						RequestFinishPayment();
					}
					break;
				case ResultPayment.Phase.Finish:
					{
						
					}
					break;
			}
			
		}
		public void OnInitLicenseFinished()
		{
			DebugEx.Log("OnInitLicenseFinished");
		}
		public void OnLicenseCheckFinished(bool isSucceed,bool isLicensed)
		{
			DebugEx.Log("OnLicenseCheckFinished");
		}
		#endregion

		#region public
		/// <summary>
		/// Sets the flag right after the base call clears it, so inventory results and errors go to
		/// the check callback. Without a helper it first asks the server for a licence key.
		/// </summary>
		public override bool StartReceiptCheck()
		{
			base.StartReceiptCheck();
			IsDoneReceiptCheck = true;
			if (mAppMarketHelper == null)
			{
				if (netManager.PostRequest(Quarotor.Common.Network.WWWDef.APIType.PurchaseLicense, null))
				{
					coroutine = StartCoroutine(WaitForReceiptCheck(netManager));
					return (true);
				}
				return (false);
			}

			mAppMarketHelper.QueryInventory();
			return (true);
		}
		/// <summary>
		/// With a licence key it sets up the helper and ends, and the check result comes later from
		/// OnIabQueryInventoryFinished. An empty key gives Error, and a missing component reports
		/// the result with its status unset.
		/// </summary>
		private IEnumerator WaitForReceiptCheck(Quarotor.Common.Network.WWWManager wwwManager)
		{
			while (wwwManager.WWWState != Quarotor.Common.Network.WWWDef.WWWState.Finish)
			{
				yield return null;
			}

			ResultPayment result = new ResultPayment();
			result.phase = paymentPhase;
			switch (wwwManager.Result)
			{
				case Quarotor.Common.Network.WWWDef.Result.Success:
					{
						string jsonStr = wwwManager.GetReponsJSON();
						try
						{
							ResponsePurchaseStart res = JsonUtil.Deserialize<ResponsePurchaseStart>(jsonStr);
							if (string.IsNullOrEmpty(res.lickey))
							{
								result.status = ResultPayment.Status.Error;
							}
							else
							{
								mAppMarketHelper = gameObject.GetComponent<AppMarketHelper>();
								if (mAppMarketHelper != null)
								{
									mAppMarketHelper.SetUp(this, res.lickey);
									//respons wait
									yield break;
								}
							}
						}
						catch (Exception)
						{
							result.status = ResultPayment.Status.Unknown;
						}
					}
					break;
				case Quarotor.Common.Network.WWWDef.Result.Timeout:
					{
						result.status = ResultPayment.Status.Timeout;
					}
					break;
				default:
					{
						result.status = ResultPayment.Status.NetworkError;
					}
					break;
			}

			if (delegateOnCheckReceipt != null)
			{
				delegateOnCheckReceipt(result, null);
			}

		}
		/// <summary>
		/// Resets the cancel-check flag and keeps the token. An existing helper goes straight to
		/// the inventory query, while a new one starts with SetUp. Returns false only when the
		/// component is missing, which WaitForStart reports as Error.
		/// </summary>
		protected override bool BeginMarketTransaction(string token, string licenceKey)
		{
			DebugEx.Log("StartMarketTransaction");
			isNeedCheckPurchaseFinish = false;
			transactionToken = token;

			if (mAppMarketHelper == null)
			{
				mAppMarketHelper = gameObject.GetComponent<AppMarketHelper>();
				if (mAppMarketHelper != null)
				{
					mAppMarketHelper.SetUp(this, licenceKey);
					return (true);
				}
				return (false);
			}

			mAppMarketHelper.QueryInventory();

			return (true);
		}
		/// <summary>
		/// Reports billing success to the start callback and queues the bought SKU so
		/// OnSuccessUpdate consumes it after a successful update. It then sends the update request.
		/// </summary>
		private void CommitTransaction()
		{
			ResultPayment result=new ResultPayment();
			result.phase=paymentPhase ;
			result.status = ResultPayment.Status.Success;
			result.statDetail = PurchaseResultStat.BillingSuccess;

			if (delegateOnStartResult != null)
			{
				delegateOnStartResult(result, storeReceipt);
			}

			consumeList = new Queue<string>();
			consumeList.Enqueue(storeReceipt.sku);
			RequestUpdatePayment();
		}
		/// <summary>
		/// Failures are reported as MarketError: to the check callback with no list while
		/// IsDoneReceiptCheck is set, otherwise to the start callback.
		/// </summary>
		private void QuitTransaction(PurchaseResultStat statDetail,string message=null)
		{
			ResultPayment result=new ResultPayment();
			result.phase=paymentPhase;
			result.status=ResultPayment.Status.MarketError;
			result.statDetail = statDetail;
			result.msg = message;

			if (IsDoneReceiptCheck)
			{
				if (delegateOnCheckReceipt != null)
				{
					delegateOnCheckReceipt(result,null);
				}
				return;
			}
			if (delegateOnStartResult != null)
			{
				delegateOnStartResult(result, storeReceipt);
			}

		}
		/// <summary>
		/// Queues the receipt's SKU so that after a successful retried update the item is consumed
		/// before the finish request.
		/// </summary>
		public override bool StartRetry(StoreReceipt receipt)
		{
			DebugEx.Log("StartRetry:" + receipt.sku);
			consumeList = new Queue<string>();
			consumeList.Enqueue(receipt.sku);
			return (base.StartRetry(receipt));
		}
		/// <summary>
		/// Consumes before finishing; once the queue is empty, OnIabConsumeFinished calls
		/// RequestFinishPayment.
		/// </summary>
		protected override void OnSuccessUpdate()
		{
			DebugEx.Log("OnSuccessUpdate");
			if ((consumeList != null) && (consumeList.Count>0))
			{
				mAppMarketHelper.Consume(consumeList.Dequeue());
			}
			else
			{
				RequestFinishPayment();
			}
		}
		#endregion
	}
}
