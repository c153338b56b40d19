/*
 * On start, reports the reward popup's view and fills its OLRewardSet from the OrderListView's
 * current orderInfo. In the tutorial it also moves the tutorial arrow to the received position and
 * shows it.
 */
using UnityEngine;

public class OLPopupReward : MonoBehaviour {

    #region member
    private OrderListView refOrderListView;
    private OLRewardSet refRewadSet;
    #endregion

    #region property
    public OrderListView ListView {
        get { 
            // Found on the scene object named MainCamera on first use; if that object is missing,
            // Find returns null and GetComponent throws.
            if (refOrderListView == null)
            {
                refOrderListView = GameObject.Find("MainCamera").GetComponent<OrderListView>();
            }
            return refOrderListView; }
    }

    private OLRewardSet RewardSet {
        get {
            if (refRewadSet == null)
            {
                refRewadSet = base.transform.FindChild("popupInside").GetComponent<OLRewardSet>();
            }
            return refRewadSet;
        }
    }
    #endregion
    
	// Use this for initialization
	void Start () {

        UAEventSender.SendViewCallEvent(this.GetType().FullName);


        RewardSet.RewardSet(ListView.orderInfo);

        if (ListView.tutorialFlag)
        {
            ListView.tutorialArrowObj.transform.localPosition = OLDefine.tutorialRecievedArrowPos;
            ListView.tutorialArrowObj.SetActive(true);
        }
	}

}
