/*
 * Sets up the order detail popup when it starts. It reports the view, then fills the order, reward
 * and progress panels from the OrderListView's current orderInfo and decides whether the reward
 * button may be pressed. The OrderListView is found on the scene object named MainCamera and the
 * panels by fixed child names, each cached on first use. RewardBtnLock lets other code lock or
 * unlock the reward button later.
 */
using UnityEngine;
using UnityEngine.UI;


public class OLPopupInfo : MonoBehaviour {

    #region member
    private OrderListView refOrderListView;
    private OLPopupOrderInfoSet refOrderSet;
    private OLRewardSet refRewardSet;
    private OLProgSet refProgSet;
    private OLRewardBtn refRewardBtn;
    private OLPopupCloseBtn refCloseBtn;
    #endregion
    #region property
    public OrderListView ListView {
        get { 
            
            if (refOrderListView == null)
            {
                refOrderListView = GameObject.Find("MainCamera").GetComponent<OrderListView>();
            }
            return refOrderListView; 
        }
    }

    private OLPopupOrderInfoSet OrderSet {
        get { 
            if (refOrderSet == null)
            {
                refOrderSet = base.transform.FindChild("Order").GetComponent<OLPopupOrderInfoSet>(); 
            }
            return refOrderSet;
        }
    }

        
    private OLRewardSet RewardSet {
        get {
            if (refRewardSet == null)
            {
                refRewardSet = base.transform.FindChild("popupReward").GetComponent<OLRewardSet>();
            }
            return refRewardSet;
        }
    }
    private OLProgSet ProgSet {
        get {
            if (refProgSet == null)
            {
                refProgSet = base.transform.FindChild("popupProgres").GetComponent<OLProgSet>();
            }
            return refProgSet;
        }
    }
    private OLRewardBtn RewardBtn {
        get {
            if (refRewardBtn == null)
            {
                refRewardBtn = base.transform.FindChild("popupRewardBtn").GetComponent<OLRewardBtn>();
            }
            return refRewardBtn;
        }
    }
    public OLPopupCloseBtn CloseBtn {
        get {
            if (refCloseBtn == null)
            {
                refCloseBtn = base.transform.FindChild("popupCloseBtn").GetComponent<OLPopupCloseBtn>();
            }
            return refCloseBtn;
        }
    }
    #endregion

    
	// Use this for initialization
	void Start () {

        UAEventSender.SendViewCallEvent(this.GetType().FullName);

        // animID 0 makes the panel write both the rate and its status message.
        OrderSet.SetOrderInfo(ListView.orderInfo, 0);
        RewardSet.RewardSet(ListView.orderInfo);
        ProgSet.SetProgInfo(ListView.orderInfo);
        // The reward button opens only at a rate of 100 or more: 99 leaves it used and disabled,
        // while 100 enables it.
        if (ListView.orderInfo.rate < 100)
        {
            RewardBtn.IsUsed = true;
            RewardBtn.IsEnable = false;
        }
        else
        { 
            RewardBtn.IsUsed = false;
            RewardBtn.IsEnable = true;
        }
        // This runs after the rate check, so in the tutorial both buttons end up locked whatever
        // the rate; the arrow moves to the reward position.
        if (ListView.tutorialFlag)
        {
            ListView.tutorialArrowObj.transform.localPosition = OLDefine.tutorialRewardArrowPos;
            CloseBtn.IsEnable = false;
            CloseBtn.IsUsed = true;
            RewardBtn.IsEnable = false;
            RewardBtn.IsUsed = true;
        }
	}


    /// <summary>
    /// Keeps IsUsed and IsEnable opposite: true locks the button and false unlocks it.
    /// </summary>
    public void RewardBtnLock(bool isLock)
    {
        RewardBtn.IsUsed = isLock;
        RewardBtn.IsEnable = !isLock;
    }
}
