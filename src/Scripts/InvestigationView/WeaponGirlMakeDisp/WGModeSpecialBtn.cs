/*
 * A mode button whose code comes from the tab index set through SetTabIndex: tabs 0, 1 and 2 send
 * 71, 72 and 73 to WeaponGirlMakeDisp. A release is ignored while locked, blinking, used or
 * disabled; otherwise the clickable objects are locked before the base release.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class WGModeSpecialBtn : UGUIMenuButton {
	WeaponGirlMake weaponGirlMake;

    /// <summary>
    /// どのタブかを指定する
    /// 0:制服
    /// 1:水着
    /// 2:ガチャバナー
    /// </summary>
    private int tabIdx;

    public void SetTabIndex(int tabIdx_)
    {
        tabIdx = tabIdx_;
    }

	protected override void OnClickUp(){
		if(lockFlag == true || isBlink || isUsed || !isEnable) return;
		
		SetIsLockClickableObj(true);
		
		base.OnClickUp();
	}

	// ロックされていなかったら処理をする
	protected override void ActionDone(){
		if( _WeaponGirlMake != null ){
            // tabIdx is 0 if SetTabIndex is never called. An index outside 0–2 sends nothing, but
            // the button is still reset below.
            switch (tabIdx)
            {
	            
	            case 0:
                        _WeaponGirlMake.ActionModeSelBtn(71);
                        break;
                    case 1:
                        _WeaponGirlMake.ActionModeSelBtn(72);
                        break;
                    case 2:
						_WeaponGirlMake.ActionModeSelBtn(73);
                        break;
            }
		}
		base.Prepare();
		if( IsPointerIn() ) base.OnPointerEnter();
	}
	private WeaponGirlMake _WeaponGirlMake{
		get{ return weaponGirlMake ?? ( weaponGirlMake = GameObject.Find( "WeaponGirlMakeDisp" ).GetComponent<WeaponGirlMake>() ); }
	}
}
