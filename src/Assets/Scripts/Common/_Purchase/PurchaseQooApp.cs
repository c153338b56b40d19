/*
 * Runs the in-app purchase flow for one Android market. It calls into the current Java activity to
 * show the payment UI and consume purchases, and its public onComplete, onError and onCancel
 * methods take the outcome as strings. A successful purchase receipt is queued and saved, then
 * posted to the game server; WaitForComplete waits for the answer and, on a server OK, consumes
 * the purchase, dequeues it and saves again. Receipts left in the queue after a crash or network
 * error are reloaded at Start and resent one at a time through CheckReceipt and
 * WaitForRetryPayment. Results reach the caller through onPurchaseResult, which holds a single
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Foundation;

namespace Quarotor.Common.Purchase
{
    public class PurchaseQooApp : SingletonMonoBehaviour<PurchaseQooApp>
    {
        /// <summary>
        /// Callback shapes: a plain result, a result with the receipts found during a receipt
        /// check, and a result tied to one receipt.
        /// </summary>
        public delegate void OnPurchaseResult(ResultPayment result);
        public delegate void OnCheckReceipt(ResultPayment result, List<QooAppReceipt> receiptList);
        public delegate void OnPaymentEvent(ResultPayment result, QooAppReceipt receipt);

        /// <summary>
        /// Values of purchase_res.stat in the server's completion response, matched in
        /// WaitForComplete: 200 consumes and drops the receipt, 400 keeps it, 500 drops it without
        /// consuming.
        /// </summary>
        public const int PurchaseAPIStatOK = 200;
        public const int PurchaseAPIStatUnknown = 400;
        public const int PurchaseAPIStatNG = 500;
        /// <summary>
        /// onComplete switches on the receipt's msg for the two success codes, and onError switches
        /// on the raw message for the two error codes.
        /// </summary>
        private const string SuccessCodePurchase = "SUCCESS_PURCHASE";
        private const string SuccessCodeConsume = "SUCCESS_CONSUME";
        private const string ErrorCodePurchase = "ERROR_PURCHASE";
        private const string ErrorCodeConsume = "ERROR_CONSUME";
        private const string CancelCodeCancel = "SUCCESS_CANCEL";
        /// <summary>
        /// Name assigned in Awake to the GameObject of the surviving instance.
        /// </summary>
        private const string PurchaseObjName = "PurchaseQooApp";
        /// <summary>
        /// Seconds WaitForRetryPayment waits for the queue to shrink after each resend before
        /// giving up with a Timeout result.
        /// </summary>
        private const float RetryTimeout = 60f;

        #region variables
        private WWWManager netManager;
        /// <summary>
        /// Current stage of the flow. StartRetry sets it to Retry, which stops WaitForComplete from
        /// reporting each result so that WaitForRetryPayment reports once.
        /// </summary>
        protected ResultPayment.Phase paymentPhase;
        /// <summary>
        /// Handle of the running WaitForComplete coroutine, kept so CancelRetry can stop it.
        /// </summary>
        protected Coroutine coroutine = null;
        /// <summary>
        /// Receipt currently being posted; WaitForComplete reads its token to consume it.
        /// </summary>
        protected QooAppReceipt storeReceipt = null;
        protected bool isDoneReceiptCheck = false;

        private OnPurchaseResult delegateOnPurchaseResult;
        protected OnCheckReceipt delegateOnCheckReceipt;
        private OnPaymentEvent delegateOnUnitRetryFinish;

        /// <summary>
        /// Test switches: the ready switch forces IsReadyWWW false, the connection switch forces
        /// NetworkError in WaitForComplete, and the consume switch makes WaitForComplete exit on OK
        /// without consuming or reporting.
        /// </summary>
        private bool isConsumeNGTest;
        private bool isReadyNGTest;
        private bool isConnectionNGTest;

        private static Dictionary<string, int> pq;

        private static Dictionary<string, int> pr;

        public static string UNITY_ACTIVITY = "com.unity3d.player.UnityPlayer";

        /// <summary>
        /// Unverified receipts in arrival order, with the head being the one under verification.
        /// Every change is mirrored to save data by SaveStoreReceipt. Null until Start runs
        /// LoadStoreReceipt.
        /// </summary>
        private Queue<QooAppReceipt> receiptQueue;

        // 復旧用：レシートから購入アイテム一覧の作成用
        private List<PurchaseItem> purchaseItems;

        #endregion

        public QooAppReceipt PeekReceiptQueue {
            get {
                // Goes through receiptCount, which treats a null queue as empty, so reading this
                // before Start returns null rather than throwing.
                if (receiptCount > 0)
                {
                    return receiptQueue.Peek ();
                }
                else {
                    return null;
                }
            }
        }
      
        #region プロパティ
        protected bool IsReadyWWW
        {
            get
            {
                if (isReadyNGTest)
                {
                    return false;
                }
                if (netManager == null)
                {
                    netManager = SingletonMonoBehaviour<WWWManager>.Instance;
                }
                // The network counts as usable only in the Ready or Finish state, with the manager
                // looked up on first use and cached.
                return (netManager != null) && (netManager.WWWState == WWWDef.WWWState.Ready || (netManager.WWWState == WWWDef.WWWState.Finish));
            }
        }

        /// <summary>
        /// 購入レシートチェック完了したか？
        /// </summary>
        public bool IsDoneReceiptCheck {
            get {
                return isDoneReceiptCheck;
            }
            set {
                isDoneReceiptCheck = value;
            }
        }

        public OnPurchaseResult onPurchaseResult {
            get{
                return delegateOnPurchaseResult;
            }
            set{
                delegateOnPurchaseResult = value;
            }
        }

        public OnCheckReceipt onCheckReceipt {
            get {
                return delegateOnCheckReceipt;
            }
            set {
                delegateOnCheckReceipt = value;
            }
        }

        public OnPaymentEvent onUnitRetryFinish {
            get
            {
                return delegateOnUnitRetryFinish;
            }
            set {
                delegateOnUnitRetryFinish = value;
            }
        }

        /// <summary>
        /// 購入・消費終了のコールバック（未検証レシートの場合も含む）
        /// </summary>
        /// <param name="result"></param>
        private void OnPurchaseFinishResult(ResultPayment result, StoreReceipt receipt)
        {
            Log("Purchase::OnPurchaseFinishResult(result, receipt):" + result.status);
            // On success the head receipt is removed and the queue saved. A success in the Retry
            // phase is not forwarded; every other result goes to onPurchaseResult.
            if (result.status == ResultPayment.Status.Success) {
                UAEventSender.SendPurchaseEvent(receipt.sku, UAEventSender.PurchaseEventKey.Success);
                if (receiptQueue != null && receiptQueue.Count > 0) {
                    receiptQueue.Dequeue ();
                }
                SaveStoreReceipt();
                if (result.phase == ResultPayment.Phase.Retry) {
                    return;
                }
            }
            onPurchaseResult (result);
        }

        public int receiptCount {
            get {
                return receiptQueue == null?0:receiptQueue.Count;
            }
        }

        private bool IsNeedCheckQooAppReceipt {
            get {
                // The flag lives in save data, so it survives restarts; without AppData or save
                // data it reads false.
                AppData appData = SingletonMonoBehaviour<AppData>.Instance;
                if (appData != null && appData.savedata != null) {
                    return appData.savedata.isNeedCheckQooAppReceipt;
                }
                return false;
            }
            set {
                AppData appData = SingletonMonoBehaviour<AppData>.Instance;
                if (appData != null && appData.savedata != null) {
                    // Writes and saves only when the value actually changes, so repeated
                    // assignments of the same value cost no save.
                    if (appData.savedata.isNeedCheckQooAppReceipt != value) {
                        appData.savedata.isNeedCheckQooAppReceipt = value;
                        SingletonMonoBehaviour<AppData>.Instance.Save();
                    }
                }
            }
        }

		/// <summary>
		/// 表示対象となっているターゲットマーケット
		/// </summary>
		public WWWDef.MarketType TargetMarket {
			get {
				return WWWDef.MarketType.QooApp;
			}
		}
        public QooAppReceipt StoreReceipt {
            get {
                if (receiptCount > 0)
                {
                    return receiptQueue.Peek();
                }
                else {
                    return null;
                }
            }
        }
        #endregion

        #region Unityイベント
        private void Awake()
        {
			// Singleton guard: a duplicate instance destroys its GameObject and stops, so only the
			// registered instance persists across scenes and runs Setup.
			if (this != SingletonMonoBehaviour<PurchaseQooApp>.Instance) { 
				GameObject.Destroy(this.gameObject);
				return;
			}

			GameObject.DontDestroyOnLoad(this.gameObject);

			Setup ();
			this.gameObject.name = PurchaseObjName;
        }
        private void Start()
        {
            // レシートのキューデータを読み込む
            LoadStoreReceipt();
        }
        #endregion

        #region 初期化
        private void Setup()
        {
			// The object is kept only when TargetMarket is the market handled here; any other
			// value destroys it.
			switch(TargetMarket){
			case WWWDef.MarketType.QooApp:
				break;
			default:
				GameObject.Destroy (this.gameObject);
				break;
			}

            paymentPhase = ResultPayment.Phase.Init;
        }



        #endregion


        /// <summary>
        /// レシートに対するチェックが完了した？
        /// </summary>
        /// <param name="receipt"></param>
        /// <returns></returns>
        private bool IsCheckRequestComplete(QooAppReceipt receipt)
        {
            // Needs an idle network manager as well as a receipt; when this is false, onComplete
            // reports NetworkError instead of posting.
            return IsReadyWWW && receipt != null;
        }
        /// <summary>
        /// Posts the receipt to the server's completion API and starts WaitForComplete to handle
        /// the answer. It returns false for a null receipt, a busy network or a rejected post; in
        /// those cases nothing is started and the receipt stays queued.
        /// </summary>
        public bool CompletePayment(QooAppReceipt receipt)
        {
            Log("CompletePayment Called");
            if (receipt == null)
            {
                return false;
            }
            Log("RequestComplete(" + receipt.purchase_id + "," + receipt.product_id + "," + receipt.token + ")");
            if (IsReadyWWW)
            {
                storeReceipt = receipt;

                if (storeReceipt != null && netManager.PostRequest<QooAppReceipt>(WWWDef.APIType.PurchaseQooAppComplete, storeReceipt))
                {
                    coroutine = StartCoroutine(WaitForComplete(netManager));
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Starts resending saved receipts when the save-data flag is set or the queue is
        /// non-empty; with the flag false and 0 receipts it returns false and makes no callback.
        /// Otherwise it clears the flag and resets purchaseItems, replaces onPurchaseResult only
        /// when a callback is given, and starts WaitForRetryPayment.
        /// </summary>
        public bool CheckReceipt(OnPurchaseResult onResult)
        {
            Log("PurchaseQooApp::CheckReceipt(onResult) Called");
            purchaseItems = new List<PurchaseItem>();

            if (!IsNeedCheckQooAppReceipt && receiptCount <= 0)
            {
                Log("IsNeedCheck" + IsNeedCheckQooAppReceipt + ", レシート数" + receiptCount.ToString());
                return false;
            }
            IsNeedCheckQooAppReceipt = false;
            if (onResult != null)
            {
                onPurchaseResult = onResult;
            }
            StartCoroutine(WaitForRetryPayment());
            return true;
        }

        #region ブリッジ変数・メソッド
        /// <summary>
        /// Each bridge method takes the current Android activity from the Unity player class and
        /// calls the Java method of the same name on it; the using blocks dispose the Java
        /// references after the call.
        /// </summary>
        public void initBossGame(string userID)
        {
            Log("BossGameHelper::initBossGame(" + userID + ")");
            using (AndroidJavaClass jclass = new AndroidJavaClass(UNITY_ACTIVITY))
            using (AndroidJavaObject jobject = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
                jobject.Call("initBossGame", userID);
        }
        public void showPaymentUI(string productID, string userID)
        {
            Log("BossGameHelper::showPaymentUI("+ productID + ", " + userID + ")");
            using (AndroidJavaClass jclass = new AndroidJavaClass(UNITY_ACTIVITY))
            using (AndroidJavaObject jobject = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
                jobject.Call("showPaymentUI", productID, userID);
        }
        public void hidePaymentUI()
        {
            Log("BossGameHelper::hidePaymentUI()");
            using (AndroidJavaClass jclass = new AndroidJavaClass(UNITY_ACTIVITY))
            using (AndroidJavaObject jobject = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
                jobject.Call("hidePaymentUI");
        }
        public void consumePurchase(string tkn_qap, string user_id) {
            Log("BossGameHelper::consumePurchase(" + tkn_qap + ", " + user_id + ")");
            using (AndroidJavaClass jclass = new AndroidJavaClass(UNITY_ACTIVITY))
            using (AndroidJavaObject jobject = jclass.GetStatic<AndroidJavaObject>("currentActivity"))
                jobject.Call("consumePurchase", tkn_qap, user_id);
        }

        /// <summary>
        /// 購入明細情報のJSON文字列をレシートへ変換する。
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private QooAppReceipt ConvertStrJSONToReceipt(string str) {
            Log("ConvertBundleData: " + str);
            QooAppReceipt receipt = new QooAppReceipt();
            // The empty receipt created first is replaced by the deserialized one. A parse failure
            // throws to the caller, where onComplete catches it.
            receipt = JsonUtil.Deserialize<QooAppReceipt>(str);
            return receipt;
        }

        public  void onComplete(string msg) {
            Log("BossGameHelper::OnComplete()");
            ResultPayment result = new ResultPayment();
            QooAppReceipt item = null;
            try{
                item = ConvertStrJSONToReceipt(msg);
            } catch {
                Log("JSON変換エラー");
                result.status = ResultPayment.Status.Error;
                onPurchaseResult(result);
                return; // コールバックする前に終了する
            }
            // A purchase success queues and saves the receipt before any network work, so a crash
            // or failed post after this point still leaves it for CheckReceipt to resend.
            switch (item.msg)
            {
                case SuccessCodePurchase:
                // 購入成功
                    receiptQueue.Enqueue(item);
                    SaveStoreReceipt();

                    Log("onComplete(Payment) Success");
                    if (IsCheckRequestComplete(item))
                    {
                        CompletePayment(item);
                    }
                    else
                    {
                        result.status = ResultPayment.Status.NetworkError;
                        onPurchaseResult(result);
                    }
                    break;
                // A consume success only sets a Success status; this branch makes no callback.
                case SuccessCodeConsume:
                // 消費成功
                    Log("onComplete(Consume) Success");
                    result.status = ResultPayment.Status.Success;
                    break;
                default:
                // 想定してないアナウンス
                    Log("Undefined onComplete Callback");
                    result.status = ResultPayment.Status.Unknown;
                    onPurchaseResult(result);
                    break;
            }
        }
        public  void onError(string msg) {
            Log("BossGameHelper::OnError()");
            ResultPayment result = new ResultPayment();
			// Every error code maps to MarketError; the branches differ only in their log text.
			switch(msg){
			case ErrorCodePurchase:
				Log ("購入失敗");
				result.status = ResultPayment.Status.MarketError;
				break;
			case ErrorCodeConsume:
				Log ("消費失敗");
				result.status = ResultPayment.Status.MarketError;
				break;
			default:
				Log ("その他の失敗");
				result.status = ResultPayment.Status.MarketError;
				break;
			}
            onPurchaseResult(result);
        }
        public  void onCancel(string msg) {
            Log("BossGameHelper::OnCancel()");
            ResultPayment result = new ResultPayment();
            // Any cancellation, whatever the message, reaches the caller as an Error status.
            result.status = ResultPayment.Status.Error;
            onPurchaseResult(result);
        }
        #endregion
        #region コールバック

        /// <summary>
        /// 購入完了コールバック
        /// </summary>
        /// <param name="wwwManager"></param>
        /// <returns></returns>
        private IEnumerator WaitForComplete(WWWManager wwwManager)
        {
            Log("PurchaseQooApp::WaitForComplete");
            // Checks once per frame until the request finishes. There is no timeout at this level,
            // so it waits for the network manager to reach Finish.
            while (wwwManager.WWWState != WWWDef.WWWState.Finish)
            {
                yield return null;
            }
            ResultPayment result = new ResultPayment();

            if (!isConnectionNGTest)
            {
                switch (wwwManager.Result)
                {
                    case WWWDef.Result.Success:
                        string jsonStr = wwwManager.GetReponsJSON();
                        Log(jsonStr);
                        try
                        {
                            PurchaseCompleteRes res = JsonUtil.Deserialize<PurchaseCompleteRes>(jsonStr);
                            switch (res.purchase_res.stat)
                            {
                                // The server accepted the receipt. The purchase is consumed on the
                                // device with the icd from save data, then removed from the queue,
                                // and the queue is saved.
                                case PurchaseAPIStatOK:
                                    if (isConsumeNGTest)
                                    {
                                        yield break;
                                    }
                                    consumePurchase(storeReceipt.token, SingletonMonoBehaviour<AppData>.Instance.savedata.icd);
                                    receiptQueue.Dequeue();
                                    SaveStoreReceipt();
                                    Log("購入レシート削除");
                                    result.status = ResultPayment.Status.Success;
                                    break;
                                // Unknown keeps the receipt queued so a later retry sends it
                                // again. A stat not listed here leaves the status at its default,
                                // None.
                                case PurchaseAPIStatUnknown:
                                    result.status = ResultPayment.Status.Unknown;
                                    break;
                                // NG drops the receipt without consuming it, so it is not resent.
                                case PurchaseAPIStatNG:
                                    result.status = ResultPayment.Status.Error;
                                    receiptQueue.Dequeue();
                                    SaveStoreReceipt();
                                    Log("購入レシート削除");
                                    break;
                            }
                        }
                        catch
                        {
                            // A response that fails to parse counts as Unknown, and the receipt
                            // stays queued.
                            result.status = ResultPayment.Status.Unknown;
                        }
                        break;
                    case WWWDef.Result.Timeout:
                        result.status = ResultPayment.Status.Timeout;
                        break;
                    default:
                        result.status = ResultPayment.Status.NetworkError;
                        break;
                }
            }
            else {
                result.status = ResultPayment.Status.NetworkError;
            }
            // In the Retry phase no result is reported for each receipt; WaitForRetryPayment
            // tracks the queue length instead.
            if (onPurchaseResult != null && paymentPhase != ResultPayment.Phase.Retry) {
                onPurchaseResult(result);
            }
        }

        #endregion

        #region メソッド

        #region 未検証レシートの検証処理
        /// <summary>
        /// 購入処理中にアプリが落ちた、ネットワークエラー等により未検証の購入レシートがある場合、
        /// 未検証レシートの検証を開始する。
        /// </summary>
        /// <returns></returns>
        public bool StartRetry (QooAppReceipt receipt) {

            Log("PaymentQooApp::StartRetry() Called");
            // Switching to Retry before posting keeps the following WaitForComplete silent, so
            // WaitForRetryPayment decides the outcome.
            coroutine = null;
            paymentPhase = ResultPayment.Phase.Retry;
            storeReceipt = receipt;

            return CompletePayment (storeReceipt);
        }

        /// <summary>
        /// 未検証レシートがある場合、すべてのレシートの検証完了を待つ。
        /// </summary>
        /// <returns></returns>

        private IEnumerator WaitForRetryPayment() {
            Log ("PurchaseQooApp::WaitForRetryPayment() Called");

            // Installs the handler that appends any receipts a check finds to the queue.
            onCheckReceipt = OnCheckUnverifyReceipts;
            if (StartReceiptCheck ()) {
                while (IsDoneReceiptCheck) {
                    yield return null;
                }
            }

            if (receiptCount <= 0) {
                Log ("PurchaseQooApp -> レシートなし");
                yield break;
            }
            // count starts one above the real size, so the first pass sees a difference and sends
            // the head receipt. Each time the queue shrinks, the next head is sent and the timer
            // restarts. With 3 receipts: count 4 ≠ 3, so it sends and waits; when the queue drops
            // to 2, it sends again with a fresh 60 s.
            int count = receiptQueue.Count+1;
            float wait = RetryTimeout;

            while (receiptQueue.Count > 0)
            {
                if (count != receiptQueue.Count) {
                    wait = RetryTimeout;
                    count = receiptQueue.Count;
                    StartRetry(PeekReceiptQueue);
                }
                wait -= Time.deltaTime;
                // If the queue has not shrunk within RetryTimeout seconds, the current post is
                // stopped and one Retry/Timeout result is reported. The receipts stay queued for a
                // later CheckReceipt.
                if (wait <= 0)
                {
                    Log("PurchaseQooApp: レシート再送処理タイムアウト");
                    CancelRetry();

                    ResultPayment result = new ResultPayment();
                    result.phase = ResultPayment.Phase.Retry;
                    result.status = ResultPayment.Status.Timeout;
                    onPurchaseResult(result);
                    yield break;
                }
                yield return null;
            }
            // Reports one Retry/Success result carrying purchaseItems, unless the save-data flag
            // has been set again in the meantime.
            if (!IsNeedCheckQooAppReceipt) {
                CancelRetry();
                ResultPayment result = new ResultPayment();
                result.phase = ResultPayment.Phase.Retry;
                result.status = ResultPayment.Status.Success;
                result.items = purchaseItems;
                onPurchaseResult(result);
            }
        }
        #endregion

        #region レシート確認処理
        /// <summary>
        /// 未検証レシートのチェックを開始する。
        /// </summary>
        /// <returns></returns>
        public bool StartReceiptCheck() {
            Log("PaymentQooApp::StartReceiptCheck() Called");
            // Only moves to the CheckReceipt phase and clears the done flag; it returns true in
            // every case.
            paymentPhase = ResultPayment.Phase.CheckReceipt;
            isDoneReceiptCheck = false;
            return true;
		}

        /// <summary>
        /// 未検証レシートを確認し、未検証レシートを検証対象に入れた終了を確認する。
        /// </summary>
        /// <param name="result"></param>
        /// <param name="receiptList"></param>
        private void OnCheckUnverifyReceipts (ResultPayment result, List<QooAppReceipt> receiptList)
        {
            Log("Purchase::OnCheckUnverifyReceipts() Called");


            // Receipts are appended behind any already queued, and only for a Success result with
            // a list. The done flag is cleared either way.
            if (result.status == ResultPayment.Status.Success && (receiptList != null))
            {
                // 未検証レシートを検証対象に入れる
                foreach (QooAppReceipt receipt in receiptList)
                {
                    receiptQueue.Enqueue(receipt);
                }
            }
            IsDoneReceiptCheck = false;
        }
        #endregion

        #region 共通検証メソッド

        /// <summary>
        /// レシート一つずつの検証を中止する。
        /// </summary>
        public void CancelRetry()
        {
            Log("PaymentQooApp::CancelRetry() Called");
            // Stops only the stored WaitForComplete coroutine; the queue and the saved receipts
            // are left as they are.
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
        }

        /// <summary>
        /// 未検証レシートのキューデータをセーブデータへ保存する。
        /// </summary>
        /// <returns></returns>
        private bool SaveStoreReceipt()
        {
            Log("SaveStoreReceipt Called");
            if (receiptQueue == null)
            {
                return false;
            }
            AppData appData = SingletonMonoBehaviour<AppData>.Instance;
            if (appData != null && appData.savedata != null)
            {
                // Overwrites the saved list with a copy of the whole queue in order, head first,
                // then saves at once.
                appData.savedata.qooAppReceiptList = new List<QooAppReceipt>(receiptQueue.ToArray());
                appData.Save();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 未検証レシートのキューデータをセーブデータから読み込む。
        /// </summary>
        private void LoadStoreReceipt()
        {
            Log("LoadStoreReceipt Called");
            // Always starts from an empty queue, replaced by the saved list when there is one, so
            // the queue is not null after Start.
            receiptQueue = new Queue<QooAppReceipt>();
            AppData appData = SingletonMonoBehaviour<AppData>.Instance;
            if (appData != null && appData.savedata != null && appData.savedata.qooAppReceiptList != null && appData.savedata.qooAppReceiptList.Count > 0)
            {
                receiptQueue = new Queue<QooAppReceipt>(appData.savedata.qooAppReceiptList.ToArray());
            }
        }
        #endregion

        /// <summary>
        /// Shape of the server's completion response parsed in WaitForComplete; only
        /// purchase_res.stat is read.
        /// </summary>
        public class PurchaseCompleteRes {
            public Api_Res api_res;

            /// <summary>
            /// 購入レスポンス
            /// </summary>
            public Purchase_Res purchase_res { get; set; }
        }
        #endregion


        public void ShowPaymentUI (string product_id, string user_id, OnPurchaseResult onPaymentResult)
        {
            Log("PurchaseQooApp::ShowPaymentUI(" + product_id + ", " + user_id + ")");
            // Sets the Update phase before opening the payment UI, so WaitForComplete reports its
            // result to the callback. A null callback keeps the previous one.
            paymentPhase = ResultPayment.Phase.Update;
            showPaymentUI(product_id, user_id);

            if (onPaymentResult != null)
            {
                onPurchaseResult = onPaymentResult;
            }
        }

        #region その他
        /// <summary>
        /// Every log call in this class ends here, and the body is empty, so the messages produce
        /// no output.
        /// </summary>
        public void Log(string msg)
        {
        }

        #endregion
    }
}
