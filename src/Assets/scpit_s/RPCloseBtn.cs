/*
 * Close button for a record popup: pressing it asks the RecordPopup two levels up the hierarchy to
 * play its disappear animation, and AnimationFinished then sets HomeView's hmstat to 6.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;

public class RPCloseBtn : UGUIMenuButton
{
    protected GameObject env = null;
    private HomeView main;

    private HomeView Main
    {
        get
        {
            if (main == null)
            {
                // The HomeView lookup is retried on each access until it succeeds; if it is never
                // found, Main stays null.
                env = GameObject.Find("HomeView");
                if (env != null)
                {
                    main = env.GetComponent<HomeView>();
                }
            }
            return main;
        }
    }
    protected override void Start()
    {
        base.Start();
    }

    protected override void ActionDone()
    {
        // The button must sit exactly two levels below the RecordPopup component.
        transform.parent.parent.GetComponent<RecordPopup>().DisappearAnim();
    }

    public void AnimationFinished()
    {
        Main.hmstat = 6;
    }
}
