/*
 * Map area button clicked through its 2D collider. On mouse release it plays the decide sound,
 * locks every clickable object and marks the selection screen busy. Half a second later it calls
 * ActionSelBtn with its area ID, then clears the busy flag and unlocks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;

public class JurisdictionAreaBtn : MonoBehaviour {
	
	protected GameObject env;
	
	private JurisdictionAreaSel jurisdictionAreaSel;

	private int jrsAreaID;

	void Start ()
	{		
		env = GameObject.Find("JurisdictionAreaSelect");
		if(env != null){
			this.jurisdictionAreaSel = env.GetComponent<JurisdictionAreaSel>();
		}
	}

	public void SetInfo(int jrsAreaID) {
		this.jrsAreaID = jrsAreaID;
	}

	private void OnMouseUp ()
	{
		// If a selection is already in progress, from this button or a JrsNodeBtn, the release
		// does nothing.
		if(this.jurisdictionAreaSel != null && this.jurisdictionAreaSel.isPushConfBtn) {
			return;
		}
		Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Audio.SoundManager>.Instance.PlaySE( GenAudioRes.SEClips.DecideNormal );
		
		this.SetIsLockClickableObj(true);
		
		if(this.jurisdictionAreaSel != null) {
			this.jurisdictionAreaSel.isPushConfBtn = true;
		}
		StartCoroutine( ButtonAction( 0.5f ) );
	}
	
	//ボタンのアクション実行
	IEnumerator ButtonAction( float sec )
	{
		// The collider is disabled for the wait and stays disabled afterward; SetBtnEnabled is
		// what sets it again.
		GetComponent<Collider2D>().enabled = false;
		yield return new WaitForSeconds( sec );
		if(this.jurisdictionAreaSel != null) {
			this.jurisdictionAreaSel.ActionSelBtn(1, this.jrsAreaID, false);
			this.jurisdictionAreaSel.isPushConfBtn = false;
		}
		
		this.SetIsLockClickableObj(false);
	}

	public void SetBtnEnabled( bool isEnable ) {
		GetComponent<Collider2D>().enabled = isEnable;
	}

	protected void SetIsLockClickableObj(bool isLock) {
		var clkObjs = GameObject.FindObjectsOfType(typeof(Quarotor.Common.GUI.ClickableObj)) as Quarotor.Common.GUI.ClickableObj[];
		foreach (var clkObj in clkObjs) {
			clkObj.SetLock(isLock);
		}
	}
}
