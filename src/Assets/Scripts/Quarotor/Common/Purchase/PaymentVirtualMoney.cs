/*
 * Runs a purchase paid with in-app currency as a chain of three server calls through WWWManager: a
 * start request for the first item's sku, an update that carries the receipt built from the start
 * reply, and a finish request. After each post, a coroutine polls the manager until its state is
 * Finish. It then maps the outcome to a ResultPayment status and reports it to the matching
 * delegate inherited from PaymentMarket. A successful start builds storeReceipt and calls
 * RequestUpdatePayment, and a successful update calls RequestFinishPayment, so buyItems and
 * storeReceipt must stay set across the whole chain. StartRetry always returns false here.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Network;

namespace Quarotor.Common.Purchase
{
	public class PaymentVirtualMoney : PaymentMarket
	{
		/// <summary>
		/// 消費リスト
		/// </summary>
		Queue<string> consumeList;

		protected override void Start ()
		{
			// Caches the shared manager that every request and every wait loop in this class uses.
			netManager = WWWManager.Instance;
		}
		/// <summary>
		/// MEMO：仮想通貨でリトライを行う場合、消費
		/// </summary>
		/// <returns><c>true</c>, if retry was started, <c>false</c> otherwise.</returns>
		/// <param name="receipt">Receipt.</param>
		public override bool StartRetry (StoreReceipt receipt)
		{
			// Always declines a retry, so a caller checking the return value sees no retry started
			// for this market.
			return false;
		}
		/// <summary>
		/// 支払い処理を開始する（会計）
		/// </summary>
		/// <param name="items">Items.</param>
		public override bool StartPayment (List<StoreItem> items)
		{
			Log("仮想通貨消費：StartPayment() Called");
			paymentPhase = ResultPayment.Phase.Start;
			// A null or empty list ends here with the phase already set to Start and no request
			// sent.
			if(items == null || items.Count <= 0) return false;
			// WEBストアの購入データを作成
			List<StoreItem> reqItems = new List<StoreItem>();
			// Example: two items priced 100 with num 3 and num 1 give amount 100*3 + 100*1 = 400.
			int amount = 0;
			foreach( StoreItem item in items ) {
				amount += ( item.num * item.price );
				reqItems.Add( item );
			}
			ParamWebStorePayment param = new ParamWebStorePayment();
			param.items = reqItems;
			param.amount = amount;
			// プラグイン準備が問題ないか
			if(IsReadyWWW) {
				// buyItems keeps the whole list, but only its first entry's sku is sent, and only
				// that entry is later turned into the receipt.
				buyItems = items;
				// Clears any receipt from an earlier purchase, so failure reports from
				// WaitForStart pass null rather than an older receipt.
				storeReceipt = null;
				if(buyItems != null && buyItems.Count > 0) {
					VMConsumeStart api = new VMConsumeStart();
					api.sku = buyItems[0].sku;
					if(netManager.PostRequest(WWWDef.APIType.VMPurchaseStart, api)) {
						// The handle is kept in coroutine; each later request in the chain
						// overwrites it.
						coroutine = StartCoroutine(WaitForStart(netManager));
						return true;
					}
					else return true;
				}
				else{
					Log("StartPayment::BuyItemNothing");
					return false;
				}
			}else {
				Log("StartPayment::WWWNotReady");
				return false;
			}
		}
		protected override bool UpdatePayment (ParamPurchaseUpdate param)
		{
			Log("仮想通貨消費：UpdatePayment()");
			// The phase stays Retry during a retry, so retry results keep their Retry phase;
			// otherwise it moves to Update.
			if(paymentPhase != ResultPayment.Phase.Retry)
				paymentPhase = ResultPayment.Phase.Update;
			if(IsReadyWWW) {
				/* 再送処理（UpdatePayment）のレシート情報 */
				Log("gno => " + param.gno + "\nsku => " + param.sku + "\nprice => " + param.price + "\nnum => " + param.num + "\ntkn => " + param.tkn + "\npayid => " + param.payid + "\n");
				// OnUpdateErrorPopClosed is handed to the manager as the callback for this
				// request's error popup.
				if(netManager.PostRequest<ParamPurchaseUpdate>(WWWDef.APIType.VMPurchaseUpdate, param,
					new WWWManager.ErrorPopClosedCallBack(OnUpdateErrorPopClosed))) {
					coroutine = StartCoroutine(WaitForUpdate(netManager));
					return true;
				}
			}
			Log("仮想通貨消費：UpdatePayment:fail WWW call:" + (int)Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Network.WWWManager>.Instance.WWWState);
			return false;
		}
		protected override bool FinishPayment (ParamPurchaseFinish param)
		{
			Log("仮想通貨消費::FinishPayment(param) Called");
			// Same phase rule as UpdatePayment. An exception while posting is only logged, and the
			// method falls through to return false.
			if(paymentPhase != ResultPayment.Phase.Retry)
				paymentPhase = ResultPayment.Phase.Finish;
			if(IsReadyWWW) {
				try{
					if(netManager.PostRequest<ParamPurchaseFinish>(WWWDef.APIType.VMPurchaseFinish, param,
						new WWWManager.ErrorPopClosedCallBack(OnFinishErrorPopClosed))) {
						coroutine = StartCoroutine(WaitForFinish(netManager));
						return true;
					}
				}
				catch (Exception e) {
					Log(e.ToString());
				}
			}
			Log("PaymentVirtualMoney::FinishPayment()::WWWNotReady");
			return false;
		}
		// 会計開始レスポンス
		protected override IEnumerator WaitForStart (Quarotor.Common.Network.WWWManager wwwManager)
		{
			DebugEx.Log ("仮想通貨消費::WaitForStart() Called");
			// Polls once per frame with no timeout of its own; the loop ends only when the manager
			// reaches Finish.
			while (wwwManager.WWWState != Quarotor.Common.Network.WWWDef.WWWState.Finish) {
				yield return null;
			}
			ResultPayment result = new ResultPayment ();
			// The phase captured here is the one reported, even if paymentPhase changes later.
			result.phase = paymentPhase;
			switch (wwwManager.Result) {
			case Quarotor.Common.Network.WWWDef.Result.Success:
				string jsonStr = wwwManager.GetReponsJSON ();
				Log("StartResponse: " + jsonStr);
				try{
					VMPurchaseStartResponse res = JsonUtil.Deserialize<VMPurchaseStartResponse> (jsonStr);
					// An empty or missing token counts as Error even though the network call
					// itself succeeded.
					if (String.IsNullOrEmpty (res.tkn)) {
						result.status = ResultPayment.Status.Error;
					}
					else {
						result.status = ResultPayment.Status.Success;
						// The receipt is built from the first item's sku, gno, price and num plus
						// the server token.
						StoreItem item = buyItems [0];
						StoreReceipt receipt = new StoreReceipt ();
						receipt.tkn = res.tkn;
						receipt.sku = item.sku;
						receipt.gno = item.gno;
						receipt.price = item.price;
						receipt.num = item.num;
						this.storeReceipt = receipt;
						// On success the start delegate is not called from here; control moves
						// straight to the update step and this coroutine ends.
						RequestUpdatePayment ();
						yield break;
					}
				}catch{
					// A parse failure, or a null res that makes the token check throw, is reported
					// as Unknown.
					result.status = ResultPayment.Status.Unknown;
				}
				break;
			case Quarotor.Common.Network.WWWDef.Result.Time_Out:
				result.status = ResultPayment.Status.Timeout;
				break;
			default:
				result.status = ResultPayment.Status.NetworkError;
				break;
			}
			// Reached only on failure paths, where storeReceipt is still the null set by
			// StartPayment.
			if (delegateOnStartResult != null) {
				delegateOnStartResult (result, storeReceipt);
			}
		}
		// 決済更新レスポンス
		protected override IEnumerator WaitForUpdate (Quarotor.Common.Network.WWWManager wwwManager)
		{
			Log ("仮想通貨消費::WaitForUpdate() Called");
			while (wwwManager.WWWState != Quarotor.Common.Network.WWWDef.WWWState.Finish) {
				yield return null;
			}
			ResultPayment result = new ResultPayment ();
			result.phase = paymentPhase;
			switch (wwwManager.Result) {
			case Quarotor.Common.Network.WWWDef.Result.Success:
				string jsonStr = wwwManager.GetReponsJSON ();
				/* 再送処理（UpdatePayment）のレスポンス情報 */
				try{
					ResponsePurchaseUpdate res = JsonUtil.Deserialize<ResponsePurchaseUpdate> (jsonStr);
					// A missing purchase_res throws here and is reported as Unknown through the
					// catch below.
					result.msg = res.purchase_res.msg;
					// Stat 200 maps to Success, 500 to Error and 400 to Unknown; any other code
					// leaves status at its default value.
					switch (res.purchase_res.stat) {
					case 200:
						result.status = ResultPayment.Status.Success;
						break;
					case 500:
						result.status = ResultPayment.Status.Error;
						break;
					case 400:
						result.status = ResultPayment.Status.Unknown;
						break;
					}
				}catch{
					Log("仮想通貨消費::WaitForUpdate -> status Unknown");
					result.status = ResultPayment.Status.Unknown;
				}
				break;
			case Quarotor.Common.Network.WWWDef.Result.Time_Out:
				Log("仮想通貨消費::WaitForUpdate -> status Timeout");
				result.status = ResultPayment.Status.Timeout;
				break;
			default:
				Log("仮想通貨消費::WaitForUpdate -> status NetworkError");
				result.status = ResultPayment.Status.NetworkError;
				break;
			}

			// The delegate is called for every outcome, including success, before the finish step
			// starts.
			if (delegateOnUpdateResult != null) {
				delegateOnUpdateResult (result, storeReceipt);
			}
			// Only Success moves on to the finish request; any other status ends the chain here.
			if(result.status == ResultPayment.Status.Success) {
				Log("仮想通貨消費::WaitForUpdate status SUCCESS");
				RequestFinishPayment();
			}
		}
		// 決済完了レスポンス
		protected override IEnumerator WaitForFinish (Quarotor.Common.Network.WWWManager wwwManager)
		{
			Log("仮想通貨消費::WaitForFinish() Called");
			while (wwwManager.WWWState != Quarotor.Common.Network.WWWDef.WWWState.Finish) {
				yield return null;
			}
			ResultPayment result = new ResultPayment ();
			result.phase = paymentPhase;
			switch (wwwManager.Result) {
			case Quarotor.Common.Network.WWWDef.Result.Success:
				string jsonStr = wwwManager.GetReponsJSON ();
				Log("Finish Result:" + jsonStr);
				try{
					ResponsePurchaseFinish res = JsonUtil.Deserialize<ResponsePurchaseFinish> (jsonStr);
					result.msg = res.purchase_res.msg;
					// Same stat mapping as the update reply; an unlisted code keeps the default
					// status.
					switch (res.purchase_res.stat) {
					case 200:
						result.status = ResultPayment.Status.Success;
						break;
					case 500:
						result.status = ResultPayment.Status.Error;
						break;
					case 400:
						result.status = ResultPayment.Status.Unknown;
						break;
					}
				}catch{
					result.status = ResultPayment.Status.Unknown;
				}
				break;
			case Quarotor.Common.Network.WWWDef.Result.Time_Out:
				result.status = ResultPayment.Status.Timeout;
				break;
			default:
				result.status = ResultPayment.Status.NetworkError;
				break;
			}

			Log("call finish delegate...");
			// This is the last report of the chain; Purchase uses its Success to drop the receipt
			// from its saved queue.
			if (delegateOnFinishResult != null) {
				delegateOnFinishResult (result, storeReceipt);
			}
		}

		/// <summary>
		/// MEMO：（前処理、本処理と上手く続いた場合に）販売処理（商品付与）
		/// </summary>
		private void CommitTransaction ()
		{
			Log("仮想通貨消費：CommitTransaction() Called");
			// 仮想通貨消費はコールバックが来ないため、次処理が始まっている前提で処理する
			ResultPayment result = new ResultPayment ();
			// Reports success to the start delegate without waiting for any server reply, then
			// records the sku and requests the update step; storeReceipt must already be set,
			// because its sku is read after the report.
			result.phase = paymentPhase;
			result.status = ResultPayment.Status.Success;
			result.statDetail = PurchaseResultStat.BillingSuccess;
			if (delegateOnStartResult != null) {
				delegateOnStartResult (result, storeReceipt);
			}
			consumeList = new Queue<string> ();
			consumeList.Enqueue (storeReceipt.sku);
			RequestUpdatePayment ();
		}
		/// <summary>
		/// 課金処理を中断し帰る(Error)
		/// </summary>
		private void QuitTransaction (PurchaseResultStat statDetail, string message = null)
		{
			ResultPayment result = new ResultPayment ();
			result.phase = paymentPhase;
			// While a receipt check is running, the MarketError result goes to the check-receipt
			// delegate with a null list; otherwise it goes to the start delegate.
			result.status = ResultPayment.Status.MarketError;
			result.statDetail = statDetail;
			result.msg = message;
			if (IsDoneReceiptCheck) {
				if (delegateOnCheckReceipt != null) {
					delegateOnCheckReceipt (result, null);
				}
			} else {
				if (delegateOnStartResult != null) {
					delegateOnStartResult (result, storeReceipt);
				}
			}
		}

		/// <summary>
		/// 開発用ログ
		/// </summary>
		public override void Log (string msg)
		{
		}

        // マーケット用リクエストパラメータ
		public class VMConsumeStart
		{
			/// <summary>
			/// Request body for the start call; StartPayment fills it from the first item.
			/// </summary>
			public string sku;
		}
		// QooApp更新パラメータ
		public class VMQooAppUpdateParam
		{
			public string tkn;
		}
        // 仮想通貨消費開始レスポンス
		public class VMPurchaseStartResponse
		{
			public Quarotor.Common.Network.Api_Res api_res;
			/// <summary>
			/// Becomes the receipt token; an empty value makes WaitForStart report Error.
			/// </summary>
			public string tkn;
		}
	}
}
