/*
 * Close button for the detail popup. Clickable objects are locked on click-up and unlocked when
 * the action is done. A click stops the voice, releases the detail and stand resources and returns
 * the view to CDGS_DICT_INIT.
 */
using UnityEngine;

public class CDPopupCloseBtn : Quarotor.Common.GUI.UGUIMenuButton {
	
	protected GameObject env;
	private CharaDictionaryView Main
	{
		get{
			// The search is repeated on each access until a view is found. It returns null when
			// there is no "MainCamera".
			if (main == null){
				env = GameObject.Find("MainCamera");
				if (env != null){
					main = env.GetComponent<CharaDictionaryView>();
				}
			}
			return main;
		}
	}
	private CharaDictionaryView main;
	
	protected override void OnClickUp()
	{
		// クリック可能オブジェクトをロック
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}
	
	protected override void ActionDone()
	{
		// クリック可能オブジェクトのロック解除
		SetIsLockClickableObj(false);
	}
	
	protected override void Update () {
            base.Update();	
	
        if (ClickAction())
        {
			Main.DoStopVoiceBtn();
            CDResourceManager.Instance.ReleaseDetail();
            CDResourceManager.Instance.ReleaseStand();
            Main.cdstat = CDDefine.CDGS_DICT_INIT;
        }
	}
}
