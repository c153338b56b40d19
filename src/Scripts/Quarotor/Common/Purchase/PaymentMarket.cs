/*
 * Runs a three-step server purchase flow as a Unity component: a start request that yields a
 * transaction token, an update request carrying the store receipt, and a finish request carrying
 * only the token. Each step posts through the shared WWWManager singleton. A coroutine then polls
 * it every frame until Finish and maps the outcome onto a ResultPayment for that step's callback.
 * paymentPhase records the current step and is stamped on each result, and storeReceipt must be
 * set before the update or finish request is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quarotor.Common.Purchase
{
	public class PaymentMarket : MonoBehaviour
	{
		#region const parameter
		/// <summary>
		/// Stat codes read from update and finish responses; any other value leaves result.status
		/// as the new ResultPayment had it.
		/// </summary>
		public const int PurchaseAPIStatOK = 200;
		public const int PurchaseAPIStatUnknown = 400;
		public const int PurchaseAPIStatNG = 500;
		#endregion

		#region member
		/// <summary>
		/// Items given to StartPayment; subclasses read the first entry as the item being bought.
		/// </summary>
		protected List<StoreItem> buyItems;
		/// <summary>
		/// Receipt of the current purchase: cleared by StartPayment, set by subclasses or
		/// StartRetry, and read without a null check by RequestUpdatePayment and
		/// RequestFinishPayment.
		/// </summary>
		protected StoreReceipt storeReceipt;
		protected Quarotor.Common.Network.WWWManager netManager;
		protected ResultPayment.Phase paymentPhase;
		/// <summary>
		/// The wait coroutine started last; CancelRetry stops it.
		/// </summary>
		protected Coroutine coroutine = null;
		/// <summary>
		/// Cleared by the base StartReceiptCheck; subclasses use it to send market results to the
		/// receipt-check callback instead of the start callback.
		/// </summary>
		protected bool isDoneReceiptCheck;
		#endregion
		#region member(callback deletegate)
		protected OnCheckReceipt delegateOnCheckReceipt;
		protected OnPaymentEvent delegateOnStartResult;
		protected OnPaymentEvent delegateOnUpdateResult;
		protected OnPaymentEvent delegateOnFinishResult;
		#endregion

		#region interface
		public delegate void OnCheckReceipt(ResultPayment result, List<StoreReceipt> receiptList);
		public delegate void OnPaymentEvent(ResultPayment result, StoreReceipt receipt);
		#endregion

		#region property
		public List<StoreItem> BuyItems { get { return buyItems; } }
		#endregion

		#region virtual MonoBehavior override
		virtual protected void Start()
		{
			netManager = Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Network.WWWManager>.Instance;
		}
		#endregion
		#region property
		/// <summary>
		/// Fetches the WWWManager singleton if Start has not run yet. It then reports whether the
		/// manager is Ready or Finish, the only states in which a new request is posted.
		/// </summary>
		protected bool IsReadyWWW
		{
			get
			{
				if (netManager == null)
				{
					netManager = Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Network.WWWManager>.Instance;
				}

				return (netManager != null)
					&& ((netManager.WWWState == Quarotor.Common.Network.WWWDef.WWWState.Ready)
						|| (netManager.WWWState == Quarotor.Common.Network.WWWDef.WWWState.Finish));
			}
		}
		public bool IsDoneReceiptCheck
		{
			get
			{
				return isDoneReceiptCheck;
			}
			set
			{
				isDoneReceiptCheck = value;
			}
		}
		
		public OnCheckReceipt onCheckReceipt
		{
			get
			{
				return(delegateOnCheckReceipt);
			}
			set
			{
				// Removing before adding means assigning the same handler twice still calls it
				// once; a different handler is added next to those already set, not in place of
				// them.
				delegateOnCheckReceipt -= value;
				delegateOnCheckReceipt += value;
			}
		}
		public OnPaymentEvent onStartResult
		{
			get
			{
				return (delegateOnStartResult);				
			}
			set
			{
				// Same remove-then-add rule as onCheckReceipt.
				delegateOnStartResult -= value;
				delegateOnStartResult += value;
			}
		}
		public OnPaymentEvent onUpdateResult
		{
			get
			{
				return (delegateOnUpdateResult);
			}
			set
			{
				// Same remove-then-add rule as onCheckReceipt.
				delegateOnUpdateResult -= value;
				delegateOnUpdateResult += value;
			}
		}
		public OnPaymentEvent onFinishResult
		{
			get
			{
				return (delegateOnFinishResult);
			}
			set
			{
				// Same remove-then-add rule as onCheckReceipt.
				delegateOnFinishResult -= value;
				delegateOnFinishResult += value;
			}
		}
		#endregion

		#region callback
		/// <summary>
		/// Empty hooks; the update and finish ones go to WWWManager.PostRequest with those
		/// requests, and subclasses may override them.
		/// </summary>
		protected virtual void OnStartErrorPopClosed()
		{
		}
		protected virtual void OnUpdateErrorPopClosed()
		{
		}
		protected virtual void OnFinishErrorPopClosed()
		{
		}
		#endregion

		#region public
		/// <summary>
		/// Only resets the phase and the flag and returns true; querying receipts is left to
		/// subclasses.
		/// </summary>
		public virtual bool StartReceiptCheck()
		{
			Log("PaymentMarket::StartReceiptCheck() Called");
			paymentPhase = ResultPayment.Phase.CheckReceipt;
			isDoneReceiptCheck = false;
			return (true);
		}
		/// <summary>
		/// Returns true only when the manager is free, items is non-empty and the start request is
		/// posted. No callback fires on false, yet paymentPhase is already Start. If the manager
		/// was free, buyItems and storeReceipt have also been replaced.
		/// </summary>
		public virtual bool StartPayment(List<StoreItem> items)
		{
			paymentPhase = ResultPayment.Phase.Start;
			Log("PaymentMarket::StartPayment() Called");
			if (IsReadyWWW)
			{
				buyItems = items;
				storeReceipt = null;
				if ((buyItems != null) && (buyItems.Count > 0))
				{
					if (netManager.PostRequest(Quarotor.Common.Network.WWWDef.APIType.PurchaseStart,null))
					{
						coroutine = StartCoroutine(WaitForStart(netManager));
						return (true);
					}
				}

				return (false);
			}

			return (false);
		}
		/// <summary>
		/// Waits for the start request, then passes the token and licence key to
		/// BeginMarketTransaction. When that succeeds the coroutine ends without a callback and the
		/// subclass reports the start result itself. An empty token, a refusal, a parse failure, a
		/// timeout or a network error go to the start callback instead.
		/// </summary>
		protected virtual IEnumerator WaitForStart(Quarotor.Common.Network.WWWManager wwwManager)
		{
			ResultPayment result;
			Log("PaymentMarket::WaitForStart() Called");
			while (wwwManager.WWWState != Quarotor.Common.Network.WWWDef.WWWState.Finish)
			{
				yield return null;
			}
			result = new ResultPayment();
			result.phase = paymentPhase;
			switch (wwwManager.Result)
			{
				case Quarotor.Common.Network.WWWDef.Result.Success:
					{
						string jsonStr = wwwManager.GetReponsJSON();
						try
						{
							ResponsePurchaseStart res = JsonUtil.Deserialize<ResponsePurchaseStart>(jsonStr);
							if (string.IsNullOrEmpty(res.tkn))
							{
								result.status = ResultPayment.Status.Error;
							}
							else if (BeginMarketTransaction(res.tkn, res.lickey))
							{
								yield break;
							}
							else
							{
								result.status = ResultPayment.Status.Error;
							}
						}
						catch (Exception)
						{
							// A failure to deserialize, or a null response that throws on res.tkn,
							// is reported as Unknown rather than Error.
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

			if (delegateOnStartResult != null)
			{
				delegateOnStartResult(result,storeReceipt);
			}

			yield break;
		}
		/// <summary>
		/// Has no store to talk to, so it always refuses and WaitForStart reports Error.
		/// </summary>
		virtual protected bool BeginMarketTransaction(string token,string licenceKey)
		{

			return (false);
		}
		/// <summary>
		/// Drops the reference to any earlier coroutine without stopping it, then resends only the
		/// update step for the given receipt under the Retry phase.
		/// </summary>
		public virtual bool StartRetry(StoreReceipt receipt)
		{
			Log("PaymentMarket::StartRetry() Called");
			coroutine = null;
			paymentPhase = ResultPayment.Phase.Retry;
			storeReceipt=receipt;
			return (RequestUpdatePayment());
		}
		/// <summary>
		/// Stops the wait coroutine started last, so its callback never fires.
		/// </summary>
		public void CancelRetry()
		{
			Log("PaymentMarket::CancelRetry() Called");
			if (coroutine != null)
			{
				StopCoroutine(coroutine);
				coroutine = null;
			}
		}
		/// <summary>
		/// If the request can't be posted, the update callback gets NetworkError at once and false
		/// is returned; otherwise WaitForUpdate reports the result later.
		/// </summary>
		protected bool RequestUpdatePayment()
		{
			ParamPurchaseUpdate updateParam = null;

			Log("PaymentMarket::RequestUpdatePayment() Called");
			updateParam = new ParamPurchaseUpdate();
			updateParam.tkn = storeReceipt.tkn;
			updateParam.sku = storeReceipt.sku;
			updateParam.gno = storeReceipt.gno;
			updateParam.price = storeReceipt.price;
			updateParam.num = storeReceipt.num;
			updateParam.payid = storeReceipt.payid;
			updateParam.extreceipt = storeReceipt.extreceipt;
			if (UpdatePayment(updateParam))
			{
				return (true);
			}
			else
			{
				ResultPayment result = new ResultPayment();
				result.phase = paymentPhase;
				result.status = ResultPayment.Status.NetworkError;

				if (delegateOnUpdateResult != null)
				{
					delegateOnUpdateResult(result, storeReceipt);
				}
			}

			return (false);
		}
		/// <summary>
		/// Keeps Retry through a retry; any other phase becomes Update.
		/// </summary>
		virtual protected bool UpdatePayment(ParamPurchaseUpdate param)
		{
			Log("PaymentMarket::UpdatePayment(param) Called");
			if (paymentPhase != ResultPayment.Phase.Retry)
			{
				paymentPhase = ResultPayment.Phase.Update;
			}
			if (IsReadyWWW)
			{
				if (netManager.PostRequest<ParamPurchaseUpdate>(Quarotor.Common.Network.WWWDef.APIType.PurchaseUpdate, param, OnUpdateErrorPopClosed))
				{
					coroutine = StartCoroutine(WaitForUpdate(netManager));
					return (true);
				}
			}
			return (false);
		}
		/// <summary>
		/// On a received response, purchase_res.stat maps 200 to Success, 500 to Error and 400 to
		/// Unknown, and parse failures also give Unknown. The update callback runs first, and only
		/// after Success does OnSuccessUpdate go on to the finish step.
		/// </summary>
		virtual protected IEnumerator WaitForUpdate(Quarotor.Common.Network.WWWManager wwwManager)
		{
			ResultPayment result;
			Log("PaymentMarket::WaitForUpdate() Called");
			while (wwwManager.WWWState != Quarotor.Common.Network.WWWDef.WWWState.Finish)
			{
				yield return null;
			}
			result = new ResultPayment();
			result.phase = paymentPhase;
			switch (wwwManager.Result)
			{
				case Quarotor.Common.Network.WWWDef.Result.Success:
					{
						string jsonStr = wwwManager.GetReponsJSON();
						try
						{
							ResponsePurchaseUpdate res = JsonUtil.Deserialize<ResponsePurchaseUpdate>(jsonStr);

							// A null purchase_res throws here and is caught as Unknown.
							result.msg = res.purchase_res.msg;
							switch (res.purchase_res.stat)
							{
								case PurchaseAPIStatOK:
									result.status = ResultPayment.Status.Success;
									break;
								case PurchaseAPIStatNG:
									result.status = ResultPayment.Status.Error;
									break;
								case PurchaseAPIStatUnknown:
									result.status = ResultPayment.Status.Unknown;
									break;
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

			if (delegateOnUpdateResult != null)
			{
				delegateOnUpdateResult(result, storeReceipt);
			}

			if (result.status == ResultPayment.Status.Success)
			{
				OnSuccessUpdate();
			}

			yield break;
		}
		/// <summary>
		/// Moves on to the finish step; subclasses override this to do store-side work first.
		/// </summary>
		virtual protected void OnSuccessUpdate()
		{
			Log("PaymentMarket::OnSuccessUpdate() Called");
			RequestFinishPayment();
		}
		/// <summary>
		/// Only the token goes to the finish request; if posting fails, the finish callback gets
		/// NetworkError at once.
		/// </summary>
		protected bool RequestFinishPayment()
		{
			ParamPurchaseFinish finishParam = null;

			Log("PaymentMarket::RequestFinishPayment() Called");
			finishParam = new ParamPurchaseFinish();
			finishParam.tkn = storeReceipt.tkn;
			if (FinishPayment(finishParam))
			{
				return (true);
			}
			else
			{
				ResultPayment result = new ResultPayment();
				result.phase = paymentPhase;
				result.status = ResultPayment.Status.NetworkError;
				if (delegateOnFinishResult != null)
				{
					delegateOnFinishResult(result, storeReceipt);
				}
			}

			return (false);
		}
		virtual protected bool FinishPayment(ParamPurchaseFinish param)
		{
			// Same rule as UpdatePayment: Retry is kept, any other phase becomes Finish.
			if (paymentPhase != ResultPayment.Phase.Retry)
			{
				paymentPhase = ResultPayment.Phase.Finish;
			}

			Log("PaymentMarket::FinishPayment() Called");
			if (IsReadyWWW)
			{
				try
				{
					if (netManager.PostRequest<ParamPurchaseFinish>(Quarotor.Common.Network.WWWDef.APIType.PurchaseFinish, param, OnFinishErrorPopClosed))
					{

						coroutine = StartCoroutine(WaitForFinish(netManager));
						return (true);
					}

				}
				catch (Exception ex)
				{
					// A throwing PostRequest is logged and treated as a failed post, so
					// RequestFinishPayment reports NetworkError.
					Log(ex.ToString());
				}
			}
			// Reached on every failed post; logs the manager's state as its integer value.
			Log("PaymentMarke::FinishPayment() fail WWW call:" + (int)Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Network.WWWManager>.Instance.WWWState);
			return (false);
		}
		/// <summary>
		/// Same mapping as WaitForUpdate, but nothing follows a Success: the finish callback is the
		/// last report of the flow.
		/// </summary>
		virtual protected IEnumerator  WaitForFinish(Quarotor.Common.Network.WWWManager wwwManager)
		{
			ResultPayment result;
			while (wwwManager.WWWState != Quarotor.Common.Network.WWWDef.WWWState.Finish)
			{
				yield return (null);
			}
			result = new ResultPayment();
			result.phase = paymentPhase;
			switch (wwwManager.Result)
			{
				case Quarotor.Common.Network.WWWDef.Result.Success:
					{
						string jsonStr = wwwManager.GetReponsJSON();
						Log("Finish Result:" + jsonStr);
						try
						{
							ResponsePurchaseFinish res = JsonUtil.Deserialize<ResponsePurchaseFinish>(jsonStr);
							result.msg = res.purchase_res.msg;
							switch (res.purchase_res.stat)
							{
								case PurchaseAPIStatOK:
									result.status = ResultPayment.Status.Success;
									break;
								case PurchaseAPIStatNG:
									result.status = ResultPayment.Status.Error;
									break;
								case PurchaseAPIStatUnknown:
									result.status = ResultPayment.Status.Unknown;
									break;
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
			Log("call finish delegate...");
			if (delegateOnFinishResult != null)
			{
				delegateOnFinishResult(result, storeReceipt);
			}

			yield break;
		}
		#endregion

		#region util
		/// <summary>
		/// Empty, so every Log call does nothing unless a subclass overrides it.
		/// </summary>
		public virtual void Log(string msg)
		{
		}
		#endregion
	}
}
