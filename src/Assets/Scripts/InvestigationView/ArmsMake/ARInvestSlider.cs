/*
 * Forwards slider movement to the ArmsMake component on the scene object "ArmsMakeDisp", passing
 * this slider's material type so one handler can serve several sliders.
 */
using UnityEngine;

public class ARInvestSlider : MonoBehaviour
{

//--------------------------------------------------
//	フィールド
//--------------------------------------------------

	// ArmsMakeスクリプトアタッチオブジェクト
	private ArmsMake	armsMake;				// 武器製造管理データ構造体

	public int type;							// 材料タイプ

//--------------------------------------------------
//	プロパティ
//--------------------------------------------------

	private ArmsMake _ArmsMake {
		get {
			// Looked up by name on first use and cached afterwards.
			if(armsMake == null)
				armsMake = GameObject.Find("ArmsMakeDisp").GetComponent<ArmsMake>();
			return armsMake;
		}
	}

//--------------------------------------------------
//	メソッド
//--------------------------------------------------

	public void OnMove()
	{
		_ArmsMake.InputInvestVal(type);
	}
}
