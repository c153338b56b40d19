/*
 * Popup with a message and a close button. Pressing close locks further clicks and hides the
 * popup. When the hide animation finishes, PopUpActCallBack receives selectedAction. Nothing here
 * assigns it, so it stays 0 (Cancel) unless a subclass sets it.
 */
#pragma warning disable 0618

using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.GUI;

public class DonePopup : BasePopup {
	#region Inspector
	[SerializeField]
	protected UGUIMenuButton	btnClose;

	[SerializeField]
	protected Text				lblMessage;
	#endregion

	protected enum Action
	{
		Cancel,
		Buy,
	}
	
	protected int selectedAction;

    protected virtual void Start()
    {
		FindLockClick ();
		if (btnClose != null) {
			btnClose.onClick = OnClickClose;
		}

    }

	#region rootMethod button
	protected virtual void OnClickClose( ClickableObj sender ){
		// Locking first stops repeated clicks from triggering another hide while the animation
		// runs.
		LockClick ();
		Hide ();
	}
	#endregion

	public virtual void SetMsg( string msg){
		if (lblMessage != null) {
			lblMessage.text=msg;
		}
	}

	//	終了後呼ばれるデリゲートにコール
	protected override void FinishHideAnimProcess( ){
		PopUpActCallBack( selectedAction);
	}
}
