/*
 * Singleton component that fronts every purchase. On Awake it picks a PaymentMarket component. It
 * wires that component's start, update and finish delegates to its own handlers and reports one
 * ResultPayment to the caller's OnPurchaseResult. Receipts from successful start steps wait in a
 * queue mirrored to AppData savedata, and each is removed only when a finish step succeeds, so
 * unfinished receipts are reloaded in Start after a restart. Before a new purchase on any market
 * other than PaymentVirtualMoney, WaitForRetryPayment replays queued receipts through StartRetry,
 * and a queue that does not empty blocks the new purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Network;

namespace Quarotor.Common.Purchase
{
	public class Purchase : SingletonMonoBehaviour<Purchase>
	{
		public const string  PurchaseObjName = "Purchase";

		/// <summary>
		/// 購入結果
		/// </summary>
		public delegate void OnPurchaseResult(ResultPayment result);

		/// <summary>
		/// 未送信レシート再送信のタイムアウト値(sec)
		/// </summary>
		private const float RetryTimeout = 60f;

		/// <summary>
		/// マーケット別購入クラス
		/// </summary>
		private PaymentMarket marketPayment;
		/// <summary>
		/// 購入結果デリゲート
		/// </summary>
		private OnPurchaseResult delegateOnPurchaseResult;

		/// <summary>
		/// 購入した対象のリスト
		/// </summary>
		private List<PurchaseItem> purchaseItems;

		/// <summary>
		/// レシート未保存キュー
		/// </summary>
		private Queue<StoreReceipt> receiptQueue;

		/// <summary>
		/// マーケット別購入クラスのデリゲート設定つなげ
		/// </summary>
		public OnPurchaseResult onPurchaseResult {
			get {
				return delegateOnPurchaseResult;
			}
			set {
				// Removing before adding keeps the same handler from being registered twice;
				// setting adds to earlier different handlers rather than replacing them.
				delegateOnPurchaseResult -= value;
				delegateOnPurchaseResult += value;
			}
		}
		private bool IsNeedCheckReceipt {
			get {
				AppData data = AppData.Instance;
				if(data != null && data.savedata != null) {
					return data.savedata.isNeedCheckReceipt;
				}
				return false;
			}
			set {
				AppData data = AppData.Instance;
				// Saves only when the value actually changes, so writing the same value again
				// triggers no Save.
				if(data != null && data.savedata != null && data.savedata.isNeedCheckReceipt != value) {
					data.savedata.isNeedCheckReceipt = value;
					SingletonMonoBehaviour<AppData>.Instance.Save();
				}
			}
		}
		/// <summary>
		/// 未送信レシート保存数
		/// </summary>
		public int receiptCount {
			get {
				return (receiptQueue == null) ? 0 : receiptQueue.Count;
			}
		}
		/// <summary>
		/// 未送信レシートの先頭情報エイリアス
		/// </summary>
		public StoreReceipt storeReceipt {
			get {
				if(receiptCount > 0) {
					// Returns the head without removing it; the finish handler is what dequeues.
					return receiptQueue.Peek();
				} else {
					return null;
				}
			}
		}
		public WWWDef.MarketType TargetMarket
		{
			// Returns one fixed market type, which decides both the component SetupPayment adds
			// and the branch OnJSCall takes.
			get { return WWWDef.MarketType.QooApp; }
		}
		private void Awake()
		{
			// receiptQueue stays null until Start runs LoadStoreReceipt, so the queue handlers
			// need Start to have run first.
			SetupPayment();
			gameObject.name = PurchaseObjName;
		}
		void Start() {
			LoadStoreReceipt();
		}
        public void OnJSCall(string param)
        {
            // Forwards the page's JSON reply only when the current component is the type that
            // matches TargetMarket; otherwise the reply is dropped.
            switch (TargetMarket)
            {
                case WWWDef.MarketType.Yabage:
                    PaymentYabage yabage = marketPayment as PaymentYabage;
                    if (yabage != null)
                    {
                        yabage.ReceivePurchaseParam(param);
                    }
                    break;
                case WWWDef.MarketType.Nijiyome:
                    PaymentNijiyome nijiyome = marketPayment as PaymentNijiyome;
                    if (nijiyome != null)
                    {
                        nijiyome.ReceivePurchaseParam(param);
                    }
                    break;
                case WWWDef.MarketType.Mixi:
                    PaymentMixi mixi = marketPayment as PaymentMixi;
                    if (mixi != null)
                    {
                        mixi.ReceivePurchaseParam(param);
                    }
                    break;
                case WWWDef.MarketType.GameCity:
                    PaymentGameCity gamecity = marketPayment as PaymentGameCity;
                    if (gamecity != null)
                    {
                        gamecity.ReceivePurchaseParam(param);
                    }
                    break;
                case WWWDef.MarketType.Gesoten:
                    PaymentGesoten gsol = marketPayment as PaymentGesoten;
                    if (gsol != null)
                    {
                        gsol.ReceivePurchaseParam(param);
                    }
                    break;
                case WWWDef.MarketType.Hangame:
                    PaymentHangame hangame = marketPayment as PaymentHangame;
                    if (hangame != null)
                    {
                        hangame.ReceivePurchaseParam(param);
                    }
                    break;
            }
        }
        /// <summary>
        /// 未完了リスト取得
        /// </summary>
        /// <param name="result">Result.</param>
        /// <param name="receiptList">Receipt list.</param>
        private void OnCheckUnverifyReceipts(ResultPayment result, List<StoreReceipt> receiptList)
        {
			Log("Purchase::OnCheckUnverifyReceipts() Called");
            // Receipts the market reports as unverified are appended after any loaded from
            // savedata; the queue is not saved here.
            if (result.status == ResultPayment.Status.Success && receiptList != null)
            {
                foreach (StoreReceipt receipt in receiptList)
                {
                    receiptQueue.Enqueue(receipt);
                }
            }
            // 再度呼ばれないようにフラグを落とす
            marketPayment.IsDoneReceiptCheck = false;
        }
		/// <summary>
		/// 購入開始(商品リクエスト)の結果を受けて判定
		/// </summary>
		/// <param name="response">Response.</param>
		private void OnPurchaseStartResult(ResultPayment result, StoreReceipt receipt)
		{
			Log("Purchase::OnPurchaseStartResult() Called");
			// Every start result clears the pending-check flag, whether it succeeded or not.
			IsNeedCheckReceipt = false;
			if (result.status == ResultPayment.Status.Success) {
				// A successful start queues the receipt and saves the queue at once, so
				// WaitForRetryPayment can replay it if later steps fail or the app closes.
				receiptQueue.Enqueue(receipt);
				SaveStoreReceipt();
			} else {
				// A failed start is the final answer to the caller; no later step follows it.
				SendPurchaseResult(result);
			}
		}
		/// <summary>
		/// 購入処理更新処理結果を受けて判定
		/// </summary>
		/// <param name="response">Param response.</param>
		private void OnPurchaseUpdateResult(ResultPayment result, StoreReceipt receipt)
		{
			Log("Purchase::OnPurchaseUpdateResult() Called" + result.status);
			// 課金処理更新処理正常時、呼び出し済みのため処理不要
            if (result.status != ResultPayment.Status.Success && result.status != default(ResultPayment.Status))
            {
                SendPurchaseResult(result);
            }
		}
		/// <summary>
		/// 購入処理完了処理結果を受けて判定
		/// </summary>
		/// <param name="result">Result.</param>
		/// <param name="receipt">Receipt.</param>
		private void OnPurchaseFinishResult(ResultPayment result, StoreReceipt receipt)
		{
			Log("Purchase::OnPurchaseFinishResult(result, receipt):" + result.status );
			// Success removes the queue head rather than a matching entry, which relies on
			// receipts finishing in queue order.
			if (result.status == ResultPayment.Status.Success) {
				UAEventSender.SendPurchaseEvent(receipt.sku, UAEventSender.PurchaseEventKey.Success);
				if(receiptQueue != null && receiptQueue.Count > 0) {
					StoreReceipt res = receiptQueue.Peek();
					Log("レシート内容チェック：gno => " + res.gno + "num => " + res.num + "payid => " + res.payid + "sku => " + res.sku + "tkn => " + res.tkn);
					receiptQueue.Dequeue();
				}
				SaveStoreReceipt();
				PurchaseItem item = new PurchaseItem();
				item.sku = receipt.sku;
				item.isRetry = result.phase == ResultPayment.Phase.Retry;
				purchaseItems.Add(item);
				// During retries each success only adds to purchaseItems; WaitForRetryPayment
				// sends one combined result once the queue is empty.
				if(result.phase == ResultPayment.Phase.Retry) {
					return;
				}
			}
			SendPurchaseResult(result);
		}
		private void SendPurchaseResult(ResultPayment result)
		{
			// Each result carries the purchaseItems collected since the last RequestPayment or
			// CheckReceipt.
			result.items = purchaseItems;
			// お客様都合でキャンセルされた場合のUAイベント(Cancelボタン押していないので来ない)
			if(result.statDetail == PurchaseResultStat.UserCancel && marketPayment.BuyItems != null && marketPayment.BuyItems.Count > 0) {
				foreach(StoreItem item in marketPayment.BuyItems) {
					UAEventSender.SendPurchaseEvent(item.sku, UAEventSender.PurchaseEventKey.Cancel);
				}
			}
			if (delegateOnPurchaseResult != null) {
				delegateOnPurchaseResult(result);
			}
		}
        /// <summary>
        /// 未送信レシート読み込みメソッド
        /// </summary>
        private void LoadStoreReceipt()
        {
            // The queue is always created, even when savedata holds nothing, so later Enqueue and
            // Count calls find it.
            receiptQueue = new Queue<StoreReceipt>();
            AppData appData = SingletonMonoBehaviour<AppData>.Instance;

            if (appData != null && appData.savedata != null && appData.savedata.receiptList != null && appData.savedata.receiptList.Count > 0)
            {
                // Queue order follows the saved list order, so the first saved receipt is replayed
                // first.
                receiptQueue = new Queue<StoreReceipt>(appData.savedata.receiptList.ToArray());
            }
        }
        /// <summary>
        /// 未送信レシート保存メソッド
        /// </summary>
        private bool SaveStoreReceipt()
        {
            if (receiptQueue == null) return false;
            AppData appData = SingletonMonoBehaviour<AppData>.Instance;
            if (appData != null && appData.savedata != null)
            {
                // Overwrites the saved list with the whole queue, front first, and writes it at
                // once.
                appData.savedata.receiptList = new List<StoreReceipt>(receiptQueue.ToArray());
                appData.Save();
                return true;
            }
            return false;
        }
		/// <summary>
		/// 購入用クラス選択
		/// </summary>
		private void SetupPayment()
		{
			// A PaymentMarket already attached is used as is; only without one is a component
			// added by market type, falling back to the base PaymentMarket.
			marketPayment = GetComponent<PaymentMarket>();
			if(marketPayment == null) {
				switch(TargetMarket) {
				case WWWDef.MarketType.Rakuten:
					marketPayment = gameObject.AddComponent<PaymentRakuten>();
					break;
				case WWWDef.MarketType.Yabage:
					marketPayment = gameObject.AddComponent<PaymentYabage>();
					break;
				case WWWDef.MarketType.AppStore:
					marketPayment = gameObject.AddComponent<PaymentAppStore>();
					break;
                case WWWDef.MarketType.Nijiyome:
                    marketPayment = gameObject.AddComponent<PaymentNijiMobile>();
                    break;
				case WWWDef.MarketType.None:
					marketPayment = gameObject.AddComponent<PaymentDummy>();
					break;
                case WWWDef.MarketType.Mixi:
                    marketPayment = gameObject.AddComponent<PaymentMixi>();
					break;
                case WWWDef.MarketType.Hangame:
                    marketPayment = gameObject.AddComponent<PaymentHangame>();
                    break;
                case WWWDef.MarketType.GameCity:
                    marketPayment = gameObject.AddComponent<PaymentGameCity>();
                    break;
                case WWWDef.MarketType.Gesoten:
                    marketPayment = gameObject.AddComponent<PaymentGesoten>();
                    break;
                case WWWDef.MarketType.QooApp:
                    marketPayment = gameObject.AddComponent<PaymentVirtualMoney>();
                    break;
				default:
					marketPayment = gameObject.AddComponent<PaymentMarket>();
					break;
				}
			}
		}
		private void SetupVirtualPayment()
		{
			Log("SetupVirutalPayment() Called");
			if(marketPayment != null) {
				// Replaces the current market component; the next RequestPayment or CheckReceipt
				// wires the delegates to the new one.
				Destroy(marketPayment);
				marketPayment = null;
			}
			marketPayment = gameObject.AddComponent<PaymentVirtualMoney>();
		}

		/// <summary>
		/// 購入リクエスト(複数購入)
		/// </summary>
		/// <param name="items">Items.</param>
		/// <param name="onResult">Event.</param>
		public bool RequestPayment(List<StoreItem> items, OnPurchaseResult onResult)
		{
			Log("Purchase::RequestPayment(items, onResult) Called");
			// A fresh list per request, so items from earlier purchases are not reported again.
			purchaseItems = new List<PurchaseItem> ();

			// 購入結果ハンドラをセット
			if(onResult != null) {
				// Assigning through the property adds the handler, and handlers from earlier calls
				// stay attached.
				onPurchaseResult = onResult;
			}
			// 各マーケット別処理選択
			if(marketPayment != null) {
				foreach(StoreItem item in items) {
					UAEventSender.SendPurchaseEvent(item.sku, UAEventSender.PurchaseEventKey.Call);
				}
				// The delegates are set again on each request, so they reach this instance's
				// handlers whichever component is current.
				marketPayment.onStartResult = OnPurchaseStartResult;
				marketPayment.onUpdateResult = OnPurchaseUpdateResult;
				marketPayment.onFinishResult = OnPurchaseFinishResult;
				// Returns true once the coroutine starts; the outcome arrives later through the
				// result delegate.
				StartCoroutine(WaitForStartPayment(items));
				return true;
			} else {
				Log("marketPayment is null");
			}

			return false;
		}

		/// <summary>
		/// 購入処理に失敗したレシートのリトライ処理
		/// </summary>
		/// <param name="onResult"> Def call. </param>
		public bool CheckReceipt(OnPurchaseResult onResult)
		{
			Log("Purchase::CheckReceipt() Called");
			purchaseItems = new List<PurchaseItem> ();
			// Returns false with nothing to do when no purchase is pending a check and no receipt
			// is queued.
			if(! IsNeedCheckReceipt && receiptCount <= 0) return false;
			IsNeedCheckReceipt = false;
			if (onResult != null) {
				onPurchaseResult = onResult;
			}
			if (marketPayment != null) {
				marketPayment.onStartResult = OnPurchaseStartResult;
				marketPayment.onUpdateResult = OnPurchaseUpdateResult;
				marketPayment.onFinishResult = OnPurchaseFinishResult;
				StartCoroutine(WaitForRetryPayment());
				return true;
			}
			return false;
		}
		/// <summary>
		/// レシートチェック処理
		/// </summary>
		/// <returns>The for retry payment.</returns>
		System.Collections.IEnumerator WaitForRetryPayment()
		{
			Log ("Purchase::WaitForRetryPayment() Called");
			// 課金未サーバー通知のレシート情報をローディング
			marketPayment.onCheckReceipt = OnCheckUnverifyReceipts;
			if(marketPayment.StartReceiptCheck()) {
				// 処理開始チェック
				while(marketPayment.IsDoneReceiptCheck) {
					yield return null;
				}
			}

			if (receiptCount <= 0) {
				Log("Purchase -> レシートなし");
				yield break;
			}
			// count starts one above the queue size so the first pass sees a change and retries
			// the head. Example: with 2 receipts, count is 3, so the first pass calls StartRetry
			// and sets count to 2.
			int count = receiptQueue.Count + 1;
			float wait = RetryTimeout;
			ReceiptLog ( receiptQueue.Peek() );
			while (receiptQueue.Count > 0) {
				// レシート処理が成功すれば待ち時間をリセット
				if (count != receiptQueue.Count) {
					wait = RetryTimeout;
					count = receiptQueue.Count;
					// 次のレシートがある場合は次へ
					marketPayment.StartRetry (storeReceipt);
				}
				// The timer counts down per frame for the current receipt only; a receipt that
				// never finishes runs it out.
				wait -= Time.deltaTime;
				if(wait <= 0f) {
					// タイムアウト時はルート失敗のレジストアメッセージを送信する
					Log("レシート再送処理タイムアウト");
					marketPayment.CancelRetry();
					ResultPayment result = new ResultPayment();
					result.phase = ResultPayment.Phase.Retry;
					result.status = ResultPayment.Status.Timeout;
					SendPurchaseResult(result);
					yield break;
				}
				yield return null;
			}

			// When called from WaitForStartPayment the pending flag is true, so no result is sent
			// here and the new purchase goes ahead instead.
			if (IsNeedCheckReceipt == false) {
				marketPayment.CancelRetry ();
				ResultPayment result = new ResultPayment ();
				result.phase = ResultPayment.Phase.Retry;
				result.status = ResultPayment.Status.Success;
				result.items = purchaseItems;
				SendPurchaseResult (result);
			}
		}

		/// <summary>
		/// 前処理
		/// </summary>
		/// <param name="items"></param>
		/// <returns></returns>
		IEnumerator WaitForStartPayment(List<StoreItem> items)
		{
			// Marks in savedata that a purchase has begun before anything is sent;
			// OnPurchaseStartResult clears the mark.
			IsNeedCheckReceipt = true;

			// 仮想通貨クラス意外の場合未送信レシートチェックを行いますが（レシートチェックは外部で任意で行います）
			if(!(marketPayment is PaymentVirtualMoney)) {
				// Queued receipts are replayed first; any still queued afterwards stops the new
				// purchase.
				yield return StartCoroutine(WaitForRetryPayment());
				// 未送信レシートあり(見つかった）の場合は購入処理を行わない
				if(receiptCount > 0) yield break;
			}

			// The market's coroutines report the outcome through the delegates wired in
			// RequestPayment.
			marketPayment.StartPayment(items);
		}
		/// <summary>
		/// 項目別販売
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="onResult">On result.</param>
		public bool RequestPayment(StoreItem item, OnPurchaseResult onResult)
		{
			Log("仮想通貨購入リクエスト開始");
			List<StoreItem> items = new List<StoreItem>();
			items.Add(item);
			// Wraps the single item in a list and takes the same path as the list overload.
			return RequestPayment(items, onResult);
		}
		/// <summary>
		/// StartPayment(単体）
		/// </summary>
		/// <param name="item"></param>
		/// <param name="onResult"></param>
		/// <returns></returns>
		public bool RequestVMtoItemPayment(StoreItem item, OnPurchaseResult onResult)
		{
			Log("仮想通貨消費リクエスト開始");
			List<StoreItem> items = new List<StoreItem>();
			items.Add(item);
			// Identical to the single-item RequestPayment; the chosen market component decides how
			// the item is paid.
			return RequestPayment(items, onResult);
		}
		/// <summary>
		/// 開発用ログ
		/// </summary>
		/// <param name="msg"></param>
		private void Log(string msg)
		{
		}
		/// <summary>
		/// レシート内容を確認出力
		/// </summary>
		/// <param name="receipt"></param>
		private void ReceiptLog(StoreReceipt receipt)
		{
            Log(
                "レシート情報：gno => " + receipt.gno + "num => " + receipt.num + "payid => " + receipt.payid + "price => " + receipt.price + "sku => " + receipt.sku + "tkn => " + receipt.tkn
                );
		}
	}
}
