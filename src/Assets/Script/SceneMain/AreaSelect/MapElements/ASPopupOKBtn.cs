/*
 * Popup OK button that sets the AreaSelectView status to ASGS_JRS_LOAD once its click action
 * finishes, then releases the click lock taken on click-up.
 */
using Quarotor.Common.GUI;
using UnityEngine;

public class ASPopupOKBtn : UGUIMenuButton
{
	protected GameObject env;
    private AreaSelectView main;
    private AreaSelectView Main
    {
        get 
        {
            // Searches for MainCamera again on each access for as long as main is still null.
            if (this.main == null)
            {
                this.env = GameObject.Find("MainCamera");
                if (this.env != null)
                {
                    this.main = this.env.GetComponent<AreaSelectView>();
                }
            }
            return this.main;
        }
    }

	protected override void Start()
	{
		base.Start ();
	}

	protected override void OnClickUp()
	{
		this.SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	protected override void ActionDone()
	{
		this.Main.asstat = ASDefine.ASGS_JRS_LOAD;
		this.SetIsLockClickableObj(false);
	}
}
