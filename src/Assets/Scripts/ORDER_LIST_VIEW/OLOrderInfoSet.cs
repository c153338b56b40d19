/*
 * Fills one order row from an OrderInfo: the name, the action icon and label, the type sprites,
 * three reward counts and an achievement rate. Child objects are found by fixed paths on first use
 * and then cached. While another caller has set isPlayAnim, Update counts the rate text up over
 * one second, then forces 100% and starts the clear-icon animation. RecievedOrder and Prepare
 * reset that animation state. ActiveLockImg and RecivedOrderImg switch whole groups of images on
 * or off without deactivating their objects.
 */
using UnityEngine;


using UnityEngine.UI;

public class OLOrderInfoSet : MonoBehaviour {

    #region member
    /// <summary>
    /// Setting this true from outside starts the count-up in Update. Update clears it once
    /// PlayAnimTime has passed, and SetOrderInfo, RecievedOrder and Prepare also clear it.
    /// </summary>
    [HideInInspector]
    public bool isPlayAnim;     // アニメーション再生中かどうか
    /// <summary>
    /// Makes Update show random values instead of the proportional rate.
    /// </summary>
    private bool isRndamUp;     // ランダムUP処理かどうか

    /// <summary>
    /// Total time since the current count-up started; Update compares it with PlayAnimTime to end
    /// the animation and divides it by PlayAnimTime to get the shown rate.
    /// </summary>
    private float playAnimElapsedTime;
    /// <summary>
    /// Time since the rate text was last refreshed; it is reset after each refresh, so the text
    /// changes at most once per ChangeTime.
    /// </summary>
    private float playChangeElapsedTime;
    /// <summary>
    /// The last proportional rate computed in Update, as a float; SetOrderInfo, RecievedOrder and
    /// Prepare reset it to 0.
    /// </summary>
    [HideInInspector]
    public float rateSum;       // 一時保存用

    /// <summary>
    /// Length of the count-up in seconds; at 1.0 the shown rate equals the elapsed seconds times
    /// 100.
    /// </summary>
    private float PlayAnimTime = 1.0f;
    /// <summary>
    /// Minimum number of seconds between rate refreshes; when frames take longer than 0.01 s, every
    /// frame refreshes.
    /// </summary>
    private float ChangeTime = 0.01f;

    /// <summary>
    /// Backing fields for the lazy properties below; each is filled on first access and reused
    /// afterwards.
    /// </summary>
    private Text refOrderName;
    private Text refOrderActionName;
    private Image refOrderActionIcon;
    private Image refOrderTypeIcon;
    private Image refOrderTypeBase;
    private Image refOrderTypeName;
    private Text refOrderRewardAmm;
    private Text refOrderRewardFuel;
    private Text refOrderRewardSteel;
    private Text refOrderAchievementRate;
    private OLClearIconCtrl refClearIconCtrl;
    private GameObject refOrderLock;
    private Image[] refLockImages;
    private GameObject refRecievedObj;
    private Image[] refRecievedImages;

    // 完了アイコンコンポーネント
    private Image[] refCmpIcons;

    // 完了オブジェクト
    private GameObject refCmpObj;

    #endregion

    #region property
    /// <summary>
    /// Each property below looks up its child by a fixed path relative to this transform. If the
    /// path is missing, FindChild returns null and the GetComponent call throws.
    /// </summary>
    public Text OrderName {
        get {
            if (refOrderName == null)
            {
                refOrderName = base.transform.FindChild("OrderContet/OrderMsg").GetComponent<Text>();
            }
            return refOrderName;
        }
    }
    public Text OrderActionName {
        get {
            if (refOrderActionName == null)
            {
                refOrderActionName = base.transform.FindChild("OrderContet/ActionType/ActionName").GetComponent<Text>();
            }
            return refOrderActionName;
        }
    }
    public Image OrderActionIcon {
        get {
            if (refOrderActionIcon == null)
            {
                refOrderActionIcon = base.transform.FindChild("OrderContet/ActionType/ActionIcon").GetComponent<Image>();
            }
            return refOrderActionIcon;
        }
    }
    public Image OrderTypeIcon {
        get {
            if (refOrderTypeIcon == null)
            {
                refOrderTypeIcon = base.transform.FindChild("OrderContet/TypeIcon/Type").GetComponent<Image>();
            }
            return refOrderTypeIcon; 
        }
    }
    public Image OrderTypeBase {
        get {
            if (refOrderTypeBase == null)
            {
                refOrderTypeBase = base.transform.FindChild("OrderContet/TypeIcon/Base").GetComponent<Image>();
            }
            return refOrderTypeBase;
        }
    }
    public Image OrderTypeName {
        get {
            if (refOrderTypeName == null)
            {
                refOrderTypeName = base.transform.FindChild("OrderContet/TypeIcon/Name").GetComponent<Image>();
            }
            return refOrderTypeName;
        }
    }
    public Text OrderRewardAmm {
        get {
            if (refOrderRewardAmm == null)
            {
                refOrderRewardAmm = base.transform.FindChild("OrderContet/Rewards/Amm/Num").GetComponent<Text>();
            }
            return refOrderRewardAmm; 
        }
    }
    public Text OrderRewardFuel {
        get {
            if (refOrderRewardFuel == null)
            {
                refOrderRewardFuel = base.transform.FindChild("OrderContet/Rewards/Fuel/Num").GetComponent<Text>();
            }
            return refOrderRewardFuel;
        }
    }
    public Text OrderRewardSteel {
        get {
            if (refOrderRewardSteel == null)
            {
                refOrderRewardSteel = base.transform.FindChild("OrderContet/Rewards/Steel/Num").GetComponent<Text>();
            }
            return refOrderRewardSteel; 
        }
    }
    public Text OrderAchievementRate {
        get {
            if (refOrderAchievementRate == null)
            {
                refOrderAchievementRate = base.transform.FindChild("Appearance/AchievementRate").GetComponent<Text>();
            }
            return refOrderAchievementRate;
        }
    }
    /// <summary>
    /// Resolves the same Appearance/ClearIcon child as CmpObj, here as its OLClearIconCtrl;
    /// SetAfterAnim, SetClearAnim and SetIdleAnim drive this controller.
    /// </summary>
    public OLClearIconCtrl ClearIconCtrl {
        get {
            if (refClearIconCtrl == null)
            {
                refClearIconCtrl = base.transform.FindChild("Appearance/ClearIcon").GetComponent<OLClearIconCtrl>();
            }
            return refClearIconCtrl;
        }
    }

    public GameObject OrderLockObj {
        get {
            if (refOrderLock == null)
            {
                refOrderLock = base.transform.FindChild("OrderLock").gameObject;
            }
            return refOrderLock;
        }
    }

    /// <summary>
    /// Collects every Image under the lock object, inactive ones included. The array is built once,
    /// so images added later are not picked up.
    /// </summary>
    public Image[] LockImgs {
        get {
            if (refLockImages == null)
            {
                refLockImages = OrderLockObj.GetComponentsInChildren<Image>(true);
            }
            return refLockImages;
        }
    }

    // 受注中オブジェクト
    public GameObject RecievedObj {
        get {
            if (refRecievedObj == null)
            {
                refRecievedObj = base.transform.FindChild("OrderRecieved").gameObject;
            }
            return refRecievedObj;
        }
    }

    public Image[] RecievedImgs {
        get {
            if (refRecievedImages == null)
            {
                refRecievedImages = RecievedObj.GetComponentsInChildren<Image>(true);
            }
            return refRecievedImages;
        }
    }

    /// <summary>
    /// Collects the Images under the clear icon, inactive ones included, built once like LockImgs;
    /// RecivedOrderImg toggles them.
    /// </summary>
    public Image[] CmpIcons {
        get {
            if (refCmpIcons == null)
            {
                refCmpIcons = CmpObj.GetComponentsInChildren<Image>(true);
            }
            return refCmpIcons;
        }
    }

    public GameObject CmpObj {
        get {
            if (refCmpObj == null)
            {
                refCmpObj = base.transform.FindChild("Appearance/ClearIcon").gameObject;
            }
            return refCmpObj;
        }
    }
    #endregion
    /// <summary>
    /// Writes every part of the row from one OrderInfo and stops any running count-up.
    /// </summary>
    public void SetOrderInfo(OrderInfo info,int animID)
    {
        rateSum = 0.0f;

        OrderName.text = info.name; // 指令名
        SetAction(info.action); // アクション種類
        SetType(info.type); // 指令種類
        SetRewardResource(info.amm, info.fuel, info.steel);
        // With animID 1 the rate text keeps its current contents; any other value writes
        // info.rate, clamped by SetAchieveRate.
        if (animID != 1)
        {
            SetAchieveRate(info.rate);
        }
        isPlayAnim = false;
    }

    /// <summary>
    /// Maps an action number to a menu icon and label: 1, 12 and 13 share one entry, 3 to 6
    /// another, 7 has its own, and 8 to 11 share another. 0 and any unlisted value, such as 2 or
    /// 14, fall to the default. Resources.Load returns null for a missing path.
    /// </summary>
    public void SetAction(int actionNum)
    {
        switch (actionNum)
        {
            case 1:
            case 12:
            case 13:
                // 出撃
                OrderActionIcon.sprite = Resources.Load<Sprite>("Images/OrderListView/MenuIcon/01Sally");
                OrderActionName.text = "出撃";
                break;
            case 3:
            case 4:
            case 5:
            case 6:
                // 編成
                OrderActionIcon.sprite = Resources.Load<Sprite>("Images/OrderListView/MenuIcon/02Organization");
                OrderActionName.text = "編成";
                break;
            case 7:
                // 修理
                OrderActionIcon.sprite = Resources.Load<Sprite>("Images/OrderListView/MenuIcon/03Repair");
                OrderActionName.text = "修理";
                break;
            case 8:
            case 9:
            case 10:
            case 11:
                // 開発
                OrderActionIcon.sprite = Resources.Load<Sprite>("Images/OrderListView/MenuIcon/04Investigation");
                OrderActionName.text = "技研";
                break;
            case 0:
            default:
                // その他
                OrderActionIcon.sprite = Resources.Load<Sprite>("Images/OrderListView/MenuIcon/06Order");
                OrderActionName.text = "指令";
                break;
        }
    }

    /// <summary>
    /// Sets the base, icon and name sprites for types 0 to 3. Any other value changes nothing, so
    /// the row keeps the sprites of the order shown before.
    /// </summary>
    public void SetType(int typeNum)
    {
        switch (typeNum)
        {
            case 0:
                // 主要
                OrderTypeBase.sprite = Resources.Load<Sprite>("Images/OrderListView/shirei_typeicon_base_yellow");
                OrderTypeIcon.sprite = Resources.Load<Sprite>("Images/OrderListView/shirei_typeicon_main");
                OrderTypeName.sprite = Resources.Load<Sprite>("Images/OrderListView/shirei_text_shuyou");
                break;
            case 1:
                // 日時
                OrderTypeBase.sprite = Resources.Load<Sprite>("Images/OrderListView/shirei_typeicon_base_red");
                OrderTypeIcon.sprite = Resources.Load<Sprite>("Images/OrderListView/shirei_typeicon_daily");
                OrderTypeName.sprite = Resources.Load<Sprite>("Images/OrderListView/shirei_text_nichiji");
                break;
            case 2:
                // 週次
                OrderTypeBase.sprite = Resources.Load<Sprite>("Images/OrderListView/shirei_typeicon_base_blue");
                OrderTypeIcon.sprite = Resources.Load<Sprite>("Images/OrderListView/shirei_typeicon_weekly");
                OrderTypeName.sprite = Resources.Load<Sprite>("Images/OrderListView/shirei_text_shuji");
                break;
            case 3:
                // イベント
                OrderTypeBase.sprite = Resources.Load<Sprite>("Images/OrderListView/shirei_typeicon_base_yellow2");
                OrderTypeIcon.sprite = Resources.Load<Sprite>("Images/OrderListView/shirei_typeicon_event");
                OrderTypeName.sprite = Resources.Load<Sprite>("Images/OrderListView/shirei_text_event");
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Writes the three counts as plain integers without clamping, so a negative count shows with
    /// its minus sign.
    /// </summary>
    private void SetRewardResource(int ammNum, int fuelNum, int steelNum)
    {
        OrderRewardAmm.text = ammNum.ToString();
        OrderRewardFuel.text = fuelNum.ToString();
        OrderRewardSteel.text = steelNum.ToString();
    }

    /// <summary>
    /// Clamps the rate to 0 through 100 before display: 150 shows 100%, -5 shows 0%, and 42 shows
    /// 42%.
    /// </summary>
    public void SetAchieveRate(int rateNum)
    {
        if (rateNum > 100)
        {
            rateNum = 100;
        }
        if (rateNum < 0)
        {
            rateNum = 0;
        }
        OrderAchievementRate.text = rateNum.ToString() + "%";
    }

    /// <summary>
    /// These three methods forward to the clear-icon controller; Update also calls SetClearAnim
    /// when the count-up ends.
    /// </summary>
    public void SetAfterAnim()
    {
        ClearIconCtrl.SetAfter();
    }


    public void SetClearAnim()
    {
        ClearIconCtrl.SetClear();
    }

    public void SetIdleAnim()
    {
        ClearIconCtrl.SetIdle();
    }

    /// <summary>
    /// Runs only while isPlayAnim is true. Both timers advance by the frame time, the end check
    /// runs first, and the text refreshes only after ChangeTime has passed since the last refresh.
    /// </summary>
    void Update()
    {
        if (isPlayAnim)
        {
            playAnimElapsedTime += Time.deltaTime;
            playChangeElapsedTime += Time.deltaTime;
            // Once elapsed time exceeds PlayAnimTime, the row is forced to 100% and the clear
            // animation starts. The change timer is zeroed here, so the check below returns and
            // cannot overwrite the 100% in the same frame.
            if (PlayAnimTime < playAnimElapsedTime)
            {
                // アニメーションを終了させる
                isPlayAnim = false;
                playChangeElapsedTime = 0.0f;
                playAnimElapsedTime = 0.0f;
                SetAchieveRate(100);
                SetClearAnim();
            }

            if (playChangeElapsedTime < ChangeTime)
            {
                // 時間を満たない場合更新しない
                return;
            }
            else
            {
                if (isRndamUp)
                {
                    // Unity's integer Random.Range excludes its upper bound, so the shown value
                    // lies between 1 and 97.
                    SetAchieveRate(UnityEngine.Random.Range(1, 98));
                }
                else
                {
                    // For example, 0.437 s elapsed gives 43.7, which is cast down to 43 and shown
                    // as 43%. The value is at most 100 here, because the branch above ends the
                    // animation once elapsed time exceeds PlayAnimTime.
                    rateSum = (playAnimElapsedTime / PlayAnimTime) * 100;
                    SetAchieveRate((int)rateSum);
                }



                // Restarts only the refresh interval; playAnimElapsedTime keeps accumulating.
                playChangeElapsedTime = 0.0f;
            }

        }
    }

    #region popup出した時に対する処理
    /// <summary>
    /// 受注処理
    /// </summary>
    public void RecievedOrder()
    {
        // Returns the clear icon to idle and zeroes all animation state, so a later count-up
        // starts from the beginning.
        SetIdleAnim();
        isPlayAnim = false;
        playAnimElapsedTime = 0.0f;
        playChangeElapsedTime = 0.0f;
        rateSum = 0.0f;
    }

    /// <summary>
    /// データのみを受注状態にするメソッド
    /// </summary>
    public void Prepare()
    {
        // Resets the same fields as RecievedOrder but leaves the clear-icon animation as it is.
        isPlayAnim = false;
        playAnimElapsedTime = 0.0f;
        playChangeElapsedTime = 0.0f;
        rateSum = 0.0f;
    }

    #endregion

    /// <summary>
    /// 背景のロック画像を表示/非表示
    /// </summary>
    public void ActiveLockImg(bool isActiveImg)
    {
        // Only the Image components are toggled, not the lock GameObject, so the object stays
        // active while its graphics are hidden.
        foreach (var element in LockImgs)
        {
            element.enabled = isActiveImg;
        }

    }

    /// <summary>
    /// The received images and the clear-icon images are always set opposite: true shows the
    /// received set and hides the clear icon, and false does the reverse.
    /// </summary>
    public void RecivedOrderImg(bool isRecieve)
    {
        foreach (var element in RecievedImgs)
        {
            element.enabled = isRecieve;
        }

        foreach (var element in CmpIcons)
        {
            element.enabled = !isRecieve;
        }
    }

}
