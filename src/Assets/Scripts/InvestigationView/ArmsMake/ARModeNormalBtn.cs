/*
 * Button that selects normal making on ArmsMake. A press is ignored while the button is locked,
 * blinking, used or not enabled. Otherwise it locks other clickables and plays the button action,
 * and when that completes it tells ArmsMake the mode and resets the button.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.GUI;
using Quarotor.Foundation;
using Quarotor.Common.Resource;

public class ARModeNormalBtn : UGUIMenuButton
{
//--------------------------------------------------
//	フィールド
//--------------------------------------------------

	// ArmsMakeスクリプトアタッチオブジェクト
	private ArmsMake		armsMake;				// 武器製造管理データ構造体

//--------------------------------------------------
//	プロパティ
//--------------------------------------------------

	private ArmsMake _ArmsMake {
		get {
			if(armsMake == null)
				armsMake = GameObject.Find("ArmsMakeDisp").GetComponent<ArmsMake>();
			return armsMake;
		}
	}

//--------------------------------------------------
//	メソッド
//--------------------------------------------------

	protected override void OnClickUp()
	{
		if(lockFlag || isBlink || isUsed || !isEnable)
			return;

		SetIsLockClickableObj(true);

		base.OnClickUp();
	}

	protected override void ActionDone()
	{
		// ArmsMakeスクリプトアタッチオブジェクトメソッド呼び出し
		if(_ArmsMake != null)
			_ArmsMake.ActionModeSelBtn(3);		// 通常作成

		base.Prepare();

		// Hover state is restored only if the pointer is still over the button.
		if(base.IsPointerIn())
			base.OnPointerEnter();
	}
}
