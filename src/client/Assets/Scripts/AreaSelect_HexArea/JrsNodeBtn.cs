/*
 * Menu button for one jurisdiction area. Releasing it raises the selection screen's isPushConfBtn
 * flag and locks clickable objects. ActionDone then passes the stored area ID and event flag to
 * ActionSelBtn, clears the flag and unlocks.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class JrsNodeBtn : UGUIMenuButton {

	protected GameObject env;
	
	private JurisdictionAreaSel jurisdictionAreaSel;

	private int jrsAreaID;
	private bool eventFlg;

	protected override void Start ()
	{
		base.Start();
		
		env = GameObject.Find("JurisdictionAreaSelect");
		if(env != null){
			this.jurisdictionAreaSel = env.GetComponent<JurisdictionAreaSel>();
		}
	}
	
	/// <summary>
	/// Call this before any click; otherwise ActionDone reports area ID 0 and no event.
	/// </summary>
	public void SetInfo( int jrsAreaID, bool isEvent ){
		this.jrsAreaID = jrsAreaID;
		this.eventFlg = isEvent;
	}
	
	protected override void OnClickUp()
	{
		if(!this.IsEnable || this.IsUsed) {
			return;
		}

		
		if(this.jurisdictionAreaSel != null){
			// While this flag is set, JurisdictionAreaBtn ignores mouse releases, so a map area
			// button can't start a second selection.
			this.jurisdictionAreaSel.isPushConfBtn = true;
		}
		
		this.SetIsLockClickableObj(true);
		
		base.OnClickUp();
	}
	
	protected override void ActionDone()
	{
		if(!this.isEnable) {
			return;
		}
		if( this.jurisdictionAreaSel != null ){
			this.jurisdictionAreaSel.ActionSelBtn(1, this.jrsAreaID, this.eventFlg);
			this.jurisdictionAreaSel.isPushConfBtn = false;
		}
		
		this.SetIsLockClickableObj(false);
	}
	
	protected override void OnPointerEnter()
	{
		if(!this.isEnable) {
			return;
		}
		base.OnPointerEnter ();
	}
	
	protected override void OnPointerExit()
	{
		if(!this.isEnable) {
			return;
		}
		base.OnPointerExit ();
	}
	
	protected override void OnClickDown()
	{
		if(!this.isEnable) {
			return;
		}
		base.OnClickDown();
	}
	
	protected override void OnClicking()
	{
		if(!this.isEnable) {
			return;
		}
		base.OnClicking();
	}
	
}
