/*
 * Back button for the order list screen. It looks up its own UGUIMenuButton and the OrderListView
 * on the object named MainCamera on first use. At Start it disables the button when the JSON read
 * through the view has tuto equal to 1. Each frame, a click loads HomeView.
 */
using Quarotor.Common.GUI;
using UnityEngine;

public class OLGUIBackHomeBtn : MonoBehaviour
{
    private UGUIMenuButton refBackBtn = null;
    private OrderListView refOrderView = null;

    private UGUIMenuButton BackBtn
    {
        get
        {
            // The result is cached, so GetComponent runs again only while no component has been
            // found.
            if (refBackBtn == null)
            {
                refBackBtn = GetComponent<UGUIMenuButton>();
            }
            return refBackBtn;
        }
    }

    public OrderListView OrderView
    {
        get
        {
            if (refOrderView == null)
            {
                refOrderView = GameObject.Find("MainCamera").GetComponent<OrderListView>();
            }
            return refOrderView;
        }
    }

    void Start()
    {
        if (OrderView.ReadWriteJSON().tuto == 1)
        {
            BackBtn.IsEnable = false;
        }
    }

    void Update()
    {
        if (BackBtn.ClickAction())
        {
            Quarotor.Foundation.SingletonMonoBehaviour<SceneLoader>.Instance.LoadNextScene("HomeView",
                SceneLoader.SwitchType.DEFAULT_MODE, 0.1f);
        }
    }
}
