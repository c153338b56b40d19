/*
 * Shows a popup of fixed currency packs, starts a store payment when a buy button is clicked, and
 * refreshes the owned-currency count from the server. Start wires the buttons and runs
 * WaitRequestCurrentVM, which posts a request, polls until it finishes, and writes the count into
 * the shared ShopView and the labels. A click builds a StoreItem from the button's list index,
 * locks every popup button, and opens the payment UI. OnPaymentResult unlocks the buttons, shows a
 * message and fetches the count again. Closing plays an animation, and
 * BattalionDissolveAnimationEnd hands the stored mode back to ShopView.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;
using Quarotor.Foundation;

public class PopupVMList : BasePopup {
    /// <summary>
    /// Set by Init. Shortage only adds a red message, and the value is passed back to ShopView when
    /// the popup closes.
    /// </summary>
    public enum Mode {
        Default,    //!< 通常
        Shortage,   //!< 陸貨不足
    }
    
    /// <summary>
    /// Order matters here. OnClickEvent casts a button's index in btnConfirm straight to this enum,
    /// so the inspector list must follow the same order.
    /// </summary>
    private enum CoinValueType {
        Value175,
        Value580,
        Value1200,
        Value2050,
        Value4200,
        Value13000,
        Value23000,
    }
    private Mode mode;  //!<< 表示モード

    /// <summary>
    /// Buy buttons. Index 0 maps to Value175 and index 6 maps to Value23000.
    /// </summary>
    [SerializeField] List<UGUIMenuButton> btnConfirm;
    [SerializeField] UGUIMenuButton btnClose;       //!< 閉じるボタン
    [SerializeField] Text txtVMOwn;                 //!< 陸貨数テキスト
    [SerializeField] Text txtMessage;               //!< 購入情報テキスト

    private ShopView shopView;
    private ShopView ShopView {
        // Looked up on the main camera on first use and cached, so later calls reuse the same
        // component.
        get { return shopView ?? (shopView = Camera.main.GetComponent<ShopView>()); }
    }
    void Start() {
        foreach(var btn in btnConfirm) {
            btn.onClick = OnClickEvent;
        }

        btnClose.onClick = OnClickCloseEvent;
        // Fetches the count on the first frame, so it refreshes as soon as the popup appears.
        StartCoroutine(WaitRequestCurrentVM());
    }

    /// <summary>
    /// Default leaves the message text untouched. Only Shortage shows it.
    /// </summary>
    public void Init(Mode mode = Mode.Default) {
        this.mode = mode;
        switch (mode) {
            case Mode.Shortage:
                txtMessage.gameObject.SetActive(true);
                txtMessage.color = Color.red;
                txtMessage.text = "陸貨が不足しています";
                break;
        }

    }

    /// <summary>
    /// The buttons are locked afterwards even when the sender matches none of btnConfirm. Only
    /// OnPaymentResult unlocks them again.
    /// </summary>
    public void OnClickEvent(ClickableObj click) {
        //メッセージ欄を非表示
        txtMessage.gameObject.SetActive(false);

        //どのボタンが押されたか調べる
        UGUIMenuButton clickedButton = click as UGUIMenuButton;
        // Example: the third button gives i = 2, which casts to Value1200 and yields sku
        // "itm_9003". With no match the loop ends without any payment.
        for (int i = 0; i < btnConfirm.Count; i++) {
            if (clickedButton == btnConfirm[i]) {
                //取得した情報に従い、決済モードを変更
                clickedButton.IsUsed = false;
                // These flags are overridden right after by LockPopupButtons(true), which also
                // locks this button.
                clickedButton.IsEnable = true;

                //アイテム情報を用意する
                StoreItem item = GetCoinTemplate((CoinValueType)i);

                //アイテム情報を使用して、決済を行う
                RequestVMBuyPayment(item);
                break;
            }
        }

        //!< 陸貨購入ポップアップのボタンをロックする
        LockPopupButtons(true);
    }

    private void OnClickCloseEvent(ClickableObj click) {
        // This only starts the out animation. ShopView is notified separately, in
        // BattalionDissolveAnimationEnd.
        GetComponent<Animator>().Play("BattalionDissolvePopupOut");

    }

    public void BattalionDissolveAnimationEnd()
    {
        ShopView.NotifiedCloseVMListPopup(mode);
    }

    private void RequestVMBuyPayment(StoreItem storeItem) {
        // The sku selects the product. OnPaymentResult is the callback that releases the button
        // lock.
        PurchaseQooApp.Instance.ShowPaymentUI(storeItem.sku, appData.savedata.icd, OnPaymentResult);
    }

    /// <summary>
    /// A type outside the seven cases hits default and returns a StoreItem with unset fields.
    /// </summary>
    private StoreItem GetCoinTemplate(CoinValueType type) {
        StoreItem item = new StoreItem();
        switch (type) {
            case CoinValueType.Value175: {
                    item.gno = 9001;
                    item.name = "陸貨175枚";
                    item.num = 1;
                    item.price = 50;
                    item.sku = "itm_9001";
                    item.type = StoreProductType.Consumable;
                } break;
            case CoinValueType.Value580: {
                    item.gno = 9002;
                    item.name = "陸貨580枚";
                    item.num = 1;
                    item.price = 150;
                    item.sku = "itm_9002";
                    item.type = StoreProductType.Consumable;
                } break;
            case CoinValueType.Value1200: {
                    item.gno = 9003;
                    item.name = "陸貨1200枚";
                    item.num = 1;
                    item.price = 300;
                    item.sku = "itm_9003";
                    item.type = StoreProductType.Consumable;
                } break;
            case CoinValueType.Value2050: {
                    item.gno = 9004;
                    item.name = "陸貨2050枚";
                    item.num = 1;
                    item.price = 500;
                    item.sku = "itm_9004";
                    item.type = StoreProductType.Consumable;
                } break;
            case CoinValueType.Value4200: {
                    item.gno = 9005;
                    item.name = "陸貨4200枚";
                    item.num = 1;
                    item.price = 1000;
                    item.sku = "itm_9005";
                    item.type = StoreProductType.Consumable;
                } break;
            case CoinValueType.Value13000: {
                    item.gno = 9006;
                    item.name = "陸貨13000枚";
                    item.num = 1;
                    item.price = 3000;
                    item.sku = "itm_9006";
                    item.type = StoreProductType.Consumable;
                } break;
            case CoinValueType.Value23000: {
                    item.gno = 9007;
                    item.name = "陸貨23000枚";
                    item.num = 1;
                    item.price = 5000;
                    item.sku = "itm_9007";
                    item.type = StoreProductType.Consumable;
                } break;

            default:
                break;
        }
        return item;
    }

    private void OnPaymentResult(ResultPayment result) {
        Log("PopupVMList::OnPaymentResult() Callback");
        Log("result: " + result.status.ToString());

        //ロード中表示アニメーションを止める
        loadPanel.Hide(0f);

        // Unlocking happens before the branch, so it runs for success and failure alike.
        LockPopupButtons(false);
        string msg = string.Format("status:{0}\nphase:{1}\ndetail:{2}\nmsg:{3}", result.status, result.phase, result.statDetail, result.msg);
        DebugEx.Log("購入処理終了コールバック : " + msg);

        // Both branches refresh the count from the server. Only success also spawns the effect and
        // shows a cyan message.
        if (result.status == ResultPayment.Status.Success) {
            //ログ
            DebugEx.Log("***仮想通貨購入成功***");

            //!< コインを受け取った時の例のエフェクトを生成
            CreateGetVirtualMoneyEffect();

            //!<サーバから陸貨数を取得する
            StartCoroutine(WaitRequestCurrentVM());

            //!<購入完了情報を表示する
            txtMessage.gameObject.SetActive(true);
            txtMessage.text = "購入に成功しました。";
            txtMessage.color = Color.cyan;
        }
        else
        {
            //ログ
            DebugEx.Log("***仮想通貨購入失敗***");
            
            //!<サーバから陸貨数を取得する
            StartCoroutine(WaitRequestCurrentVM());

            //!<購入失敗情報を表示する
            txtMessage.gameObject.SetActive(true);
            txtMessage.text = string.Empty;
            txtMessage.color = Color.red;
        }
    }

    /// <summary>
    /// Coroutine that shows the load panel and blocks clicks, then yields each frame while the
    /// request is still Connecting.
    /// </summary>
    private IEnumerator WaitRequestCurrentVM() {

        //!<ロード中表示アニメーションを起動
        loadPanel.ShowUp(0f);

        //!< VM取得中は選択中のボタンをロック
        LockClick();

        //サーバから、陸貨所持数を取得するAPIを叩く
        netManager.PostRequest(WWWDef.APIType.VMInfo);

        while (netManager.WWWState == WWWDef.WWWState.Connecting) yield return null;
        // Only Success changes any value. TimeOut and server error fall through to the unlock
        // below.
        switch (netManager.Result) {
        //通信成功
        case WWWDef.Result.Success:
            //通信成功時にはサーバから、陸貨情報が返ってくるので、それを取り出す
            VMOwnRes response = JsonUtil.Deserialize<VMOwnRes>(netManager.GetReponsJSON());
            // Written into ShopView's shared info as well as into the labels below.
            ShopView.ResponseBaseInfo.vm_now = response.vm_now;

            // Unity's null check skips this when the label isn't assigned. The parent is activated
            // so the label becomes visible.
            if (txtVMOwn) {
                //オブジェクトの各参照を取得
                txtVMOwn.transform.parent.gameObject.SetActive(true);
                //陸貨情報をテキストに反映させる
                txtVMOwn.text = response.vm_now.ToString();
            }

            if (ShopView.ButtonVMBuy) {
                //どこかの部分で陸貨所持数を表示している場合は、その部分も更新
                ShopView.ButtonVMBuy.Label.text = response.vm_now.ToString();
            }
            break;
        case WWWDef.Result.TimeOut:
            break;
        case WWWDef.Result.SurverError:
            break;
        }
        // Runs for every result, so clicks and the load panel are released once the request leaves
        // Connecting.
        UnlockClick();
        //ロード中表示アニメーションを非表示に
        loadPanel.Hide(0f);
    }

    private void CreateGetVirtualMoneyEffect() {
        // The prefab is loaded on each call, and each spawned copy is destroyed 5 seconds later.
        var original = Resources.Load<GameObject>("Prefabs/ShopView/Popup/Eff_Item_Get");
        GameObject eff = Instantiate(original) as GameObject;
        //勝手に削除
        Destroy(eff, 5);
    }
    /// <summary>
    /// IsUsed and IsEnable are always set opposite. true locks every buy button and the close
    /// button, and false frees them.
    /// </summary>
    public void LockPopupButtons(bool isLock)
    {

        foreach(var btn in btnConfirm)
        {
            btn.IsUsed   = isLock;
            btn.IsEnable = !isLock;
        }
        //!< 左上の小さい×ボタンもロックする
        btnClose.IsUsed = isLock;
        btnClose.IsEnable = !isLock;
    }
    //!< ログ出力
    public void Log(string msg) {
    }
}
