/*
 * Fills the order panel of the detail popup: the name, the detail text, the action icon and label,
 * the type sprites, and an achievement rate with a status message. Child objects are found by
 * fixed paths on first use and cached. SetOrderInfo is the entry point and calls SetAction,
 * SetType and SetAchieveRate in turn. The two mapping methods repeat the tables in OLOrderInfoSet,
 * so any change to those tables has to be made in both places.
 */
using UnityEngine;


using UnityEngine.UI;

public class OLPopupOrderInfoSet : MonoBehaviour {
    #region member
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
    private Text refOrderDetail;
    private Text refOrderAchievementRate;
    private Text refOrderRateMsg;
    #endregion

    #region property
    /// <summary>
    /// Each property below finds its child by a fixed path under this transform. A missing path
    /// makes FindChild return null, and the GetComponent call then throws.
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
    public Text OrderDetail {
        get {
            if (refOrderDetail == null)
            {
                refOrderDetail = base.transform.FindChild("OrderContet/OrderDetail").GetComponent<Text>();
            }
            return refOrderDetail;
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
    /// Status text beside the rate; SetAchieveRate writes one of two fixed strings to it.
    /// </summary>
    public Text OrderRateMsg {
        get {
            if (refOrderRateMsg == null)
            {
                refOrderRateMsg = base.transform.FindChild("Appearance/RateMsg").GetComponent<Text>();
            }
            return refOrderRateMsg; 
        }
    }
    #endregion
    

    /// <summary>
    /// Unlike the list row, this method writes no reward counts; in the popup, OLRewardSet shows
    /// the rewards.
    /// </summary>
    public void SetOrderInfo(OrderInfo info, int animID)
    {
        OrderName.text = info.name;     // 指令名
        OrderDetail.text = info.detail; // 指令詳細


        SetAction(info.action);         // アクション種類
        SetType(info.type);             // 指令種類

        // With animID 1, both the rate and the status message keep their previous text.
        if (animID != 1)
        {
            SetAchieveRate(info.rate);
        }
    }


    /// <summary>
    /// Maps an action number to an icon and label: 1, 12 and 13 share one entry, 3 to 6 another, 7
    /// has its own, and 8 to 11 share another. 0 and any unlisted value, such as 2 or 14, take the
    /// default.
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
    /// Sets the three type sprites for types 0 to 3; any other value leaves the current sprites
    /// unchanged.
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


    public void SetAchieveRate(int rateNum)
    {
        // Values of 100 or more are clamped and also switch the status to 達成: both 120 and 100
        // show 100% with 達成, and 99 shows 99% with 遂行中.
        if (rateNum >= 100)
        {
            rateNum = 100;
            OrderRateMsg.text = "達成";
        }
        else
        { 
            OrderRateMsg.text = "遂行中";
        }


        // Negatives are clamped after the message has been chosen, so -3 shows 0% with 遂行中.
        if (rateNum < 0)
        {
            rateNum = 0;
        }
        OrderAchievementRate.text = rateNum.ToString() + "%";
    }

}
