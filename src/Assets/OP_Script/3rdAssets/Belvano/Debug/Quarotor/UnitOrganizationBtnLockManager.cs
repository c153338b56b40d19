/*
 * Switches the unit organization screen's buttons between usable and locked. One pair of methods
 * sets IsUsed on every UGUIMenuButton, either under this object together with the GlobalBox object
 * or under this object alone, and copies the same flag into
 * MainFunction.Instance.IsButtonLockInAnimation. When called repeatedly, CheckIsBlink locks the
 * local buttons while any of them blinks and unlocks them once none does. isBlinkWait records
 * which of those two phases it is in.
 */
using System.Linq;
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Foundation;

/// <summary>
/// ユニット編成画面のボタンを(アニメ再生中などに)ロックするためのマネージャー
/// Damy_UnitOrganizationの中のボタンを全部配列に入れて
/// 配列の状態をIsLockで全ボタン管理する
/// </summary>

public class UnitOrganizationBtnLockManager : MonoBehaviour {

	//UnitorganizationViewのすべてのUGUIMenuButton
	UGUIMenuButton[] uguiButtons;

	//ローカルのuguiButtons
	UGUIMenuButton[] localUguiButtons;

	/// <summary>
	/// This is true from the call that finds a blinking button until a later call finds none
	/// blinking.
	/// </summary>
	bool isBlinkWait;

	private UGUIMenuButton[] UguiButtons
	{
		get
		{
			UGUIMenuButton[] uguis = this.GetComponentsInChildren<UGUIMenuButton> ();
			// Both properties search the hierarchy again on every access, so buttons added later
			// are picked up. GameObject.Find returns null when no active object named GlobalBox
			// exists, and the .gameObject access then throws.
			UGUIMenuButton[] sub = GameObject.Find("GlobalBox").gameObject.GetComponentsInChildren<UGUIMenuButton>();

			uguiButtons = uguis.Concat(sub).ToArray();

			return uguiButtons;
		}
	}

	private UGUIMenuButton[] LocalUguiButtons 
	{
		get{
			localUguiButtons = gameObject.GetComponentsInChildren<UGUIMenuButton> ();
			return localUguiButtons;
		}
	}

	void Awake(){
		isBlinkWait = false;
	}

	//すべてのボタンのフラグを切り替えるようにする
	public void SetIsUsedUGUIBtnAll(bool isUsed){
		foreach(UGUIMenuButton uGUI in UguiButtons)
		{
			uGUI.IsUsed = isUsed;
		}
		MainFunction.Instance.IsButtonLockInAnimation = isUsed;
	}

	//ローカルコンポーネント下のボタンのフラグを切り替えるようにする
	public void SetIsUsedUGUILocalBtnAll(bool isUsed){
		foreach(UGUIMenuButton uGUI in LocalUguiButtons){
			uGUI.IsUsed = isUsed;
		}
		MainFunction.Instance.IsButtonLockInAnimation = isUsed;
	}

	//ロックをかけるようにする
	public void SetLock(bool rock){
		if(LocalUguiButtons != null){	
			foreach(UGUIMenuButton uGUI in LocalUguiButtons){
				uGUI.SetLock(rock);
			}
		}
	}

	//isBlinkを監視
	public void CheckIsBlink(){
		if(LocalUguiButtons != null){
			//ロックが掛かってない時に検索をして掛かっていたらロックをかける
			if(!isBlinkWait){
				foreach(UGUIMenuButton uGUI in LocalUguiButtons){
					if(uGUI.isBlink){
						SetLock(true);
						isBlinkWait = true;
					}
				}
			}
			else//ロック中は光っていないか検索
			{
				// Every local button is scanned; a single blinking button is enough to keep the
				// lock.
				bool isBlinkNow = false;
				foreach(UGUIMenuButton uGUI in LocalUguiButtons){
					if(uGUI.isBlink){
						isBlinkNow = true;
					}
				}
				//すべてのボタンが点滅していなかったら
				if(isBlinkNow == false){
					SetLock(false);
					isBlinkWait = false;
				}
			}
			
		}
	}
}
