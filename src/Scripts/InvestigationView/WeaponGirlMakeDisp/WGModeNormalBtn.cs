/*
 * A mode button: a release while unlocked, enabled, unused and not blinking locks the clickable
 * objects and asks WeaponGirlMakeDisp to run mode action 6. It then resets itself and restores the
 * hover look only if the pointer is still over it.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class WGModeNormalBtn : UGUIMenuButton {
	WeaponGirlMake weaponGirlMake;
	
	protected override void OnClickUp(){
		if(lockFlag == true || isBlink || isUsed || !isEnable) return;
		
		SetIsLockClickableObj(true);
		
		base.OnClickUp();
	}
	
	// ロックされていなかったら処理をする
	protected override void ActionDone(){
		if( _WeaponGirlMake != null ){
			_WeaponGirlMake.ActionModeSelBtn( 6 );
		}
		base.Prepare();
		if( IsPointerIn() ) base.OnPointerEnter();
	}
	private WeaponGirlMake _WeaponGirlMake{
		get{ return weaponGirlMake ?? ( weaponGirlMake = GameObject.Find( "WeaponGirlMakeDisp" ).GetComponent<WeaponGirlMake>() ); }
	}
}
