/*
 * Fills a reward panel from an OrderInfo: three resource counts as text, then item slots from the
 * serialized rewardList up to the display limit, each with icon, name and count. Slots past the
 * items shown are deactivated. Icon sprites come from the OrderListView on MainCamera, which is
 * found once and cached.
 */
using UnityEngine;

using System.Collections.Generic;

using UnityEngine.UI;

/// <summary>
/// 指令の報酬を表示する (概要ポップアップと報酬受け取りポップアップ)
/// </summary>
public class OLRewardSet : MonoBehaviour
{
    // 報酬品の表示 (最大OLDefine.RewardDisplayMaxNum)
    [SerializeField]
    private List<GameObject> rewardList = new List<GameObject>();

    #region member
    private OrderListView refOrderListView;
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
    #endregion

    public void RewardSet(OrderInfo info)
    {
        // 資源
        base.transform.FindChild("Amm/Num").GetComponent<Text>().text = info.amm.ToString();
        base.transform.FindChild("Fuel/Num").GetComponent<Text>().text = info.fuel.ToString();
        base.transform.FindChild("Steel/Num").GetComponent<Text>().text = info.steel.ToString();

        // 報酬品
        int itemNum = (info.items == null) ? 0 : Mathf.Min(info.items.Count, OLDefine.RewardDisplayMaxNum);
        for (int i = 0; i < itemNum; i++)
        {
            // rewardList is indexed directly, so it needs at least as many entries as the items
            // shown; a shorter list throws an out-of-range exception.
            rewardList[i].SetActive(true);
            rewardList[i].transform.FindChild("rewardIcon").GetComponent<Image>().sprite
                = ListView.ResourceManager.GetIconSprite(info.items[i].kind, info.items[i].id);
            rewardList[i].transform.FindChild("rewardName").GetComponent<Text>().text
                = info.items[i].name;
            rewardList[i].transform.FindChild("rewardNum").GetComponent<Text>().text
                = "×" + info.items[i].num.ToString();
        }

        for (int i = itemNum; i < rewardList.Count; i++)
        {
            rewardList[i].SetActive(false);
        }
    }

}
