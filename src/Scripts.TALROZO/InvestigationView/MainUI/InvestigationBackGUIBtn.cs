/*
 * Provides a uGUI back button that locks clickable objects on release, then calls DoBackViewEff on
 * the main camera's InvestigationView, found lazily and cached, and unlocks them again.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class InvestigationBackGUIBtn : UGUIMenuButton {

	private InvestigationView _main = null;
	private InvestigationView Main { get { return _main ?? (_main = Camera.main.gameObject.GetComponent<InvestigationView>()); } }
	
	protected override void OnClickUp()
	{
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	/// このボタンがクリックされた時に呼ばれる処理
	protected override void ActionDone()
	{
		// メインのシーン視点切り替え
		if (Main != null)
		{
			Main.DoBackViewEff();
		}
		SetIsLockClickableObj(false);
	}
}
