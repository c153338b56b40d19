/*
 * A press button that, on release, asks the scene object named WeaponGirlMakeDisp to act on
 * selection 1 for this button's lineNum. OnClickDown shows the overlay and arms isClickDown.
 * OnClickUp passes the release to the base only when armed, so a release without a matching press
 * does nothing. ActionDone then resets the button and reapplies the hover look.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class WGMakeStartBtn : UGUIMenuButton
{
    WeaponGirlMake weaponGirlMake;

	/// <summary>
	/// Set only by a press that passes the guard and cleared on release. OnClicking refreshes the
	/// overlay only while it is set.
	/// </summary>
	private bool isClickDown = false;

	public int lineNum{ get; set; }

	protected override void OnClickDown(){
        if( isBlink || isUsed || !isEnable || isClickDown )
            return;

        overlayColor.a = overlayAlpha;
        OverlaySprite.color = overlayColor;

		isClickDown = true;
	}

	protected override void OnClicking(){
        if( isBlink || isUsed || !isEnable || !isClickDown )
            return;

        overlayColor.a = overlayAlpha;
        OverlaySprite.color = overlayColor;
	}

	protected override void OnClickUp(){
		if(isClickDown == false) return;

		isClickDown = false;

		base.OnClickUp();
	}

    // ロックされていなかったら処理をする
    protected override void ActionDone()
    {
        if (_WeaponGirlMake != null)
        {
			_WeaponGirlMake.ActionSelBtn( 1, lineNum );
        }
        base.Prepare();
        base.OnPointerEnter();
    }
    private WeaponGirlMake _WeaponGirlMake
    {
        // Looked up by name on first access, then reused from weaponGirlMake on later calls.
        get { return weaponGirlMake ?? (weaponGirlMake = GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>()); }
    }
}
