/*
 * Build-mode icon button for one arms development entry. SetInfo picks its icon and frame sprites
 * from a type and a status, and after a click it passes its index to the ArmsDevelop panel found
 * by name in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class ArmsDevIconBtn : UGUIMenuButton {
	private int idx, iconType, status;
	private ArmsDevelop armsDevelopDisp;

	private ArmsDevelop _ArmsDevelopDisp {
		get{
			return armsDevelopDisp ?? ( armsDevelopDisp = GameObject.Find("ArmsDevelopDisp").GetComponent<ArmsDevelop>() );
		}
	}
	
	public int Status{
		get{
			return status;
		}
	}
	/// <summary>
	/// A status other than 1 disables this button component and its overlay image, so only status 1
	/// stays clickable.
	/// </summary>
	public void SetInfo(int _idx, int type, int stat){
		
		idx = _idx;
		iconType = type;
		status = stat;
		if (status != 1) {
			GetComponent<ArmsDevIconBtn>().enabled = false;
			transform.Find ("imgOverlay").GetComponent<Image> ().enabled = false;
		}
		SetImg ();
	}
	
	public void SetImg (){
		string path = "Images/InvestigationView/ArmsDevelop/";
		string barPath = "Images/InvestigationView/ArmsDevelop/heiki_icon_waku_";
		// An iconType outside 1 to 4 leaves path as the bare folder, which then gets only the
		// variant suffix.
		switch (iconType) {
		case 1:
			path += "heiki_hohei_buki_";
			break;
		case 2:
			path += "heiki_bukimusume_heiki_";
			break;
		case 3:
			path += "heiki_syaryou_";
			break;
		case 4:
			path += "heiki_soukou_";
			break;
		}
		// Status 1 loads the variant 2 sprites, and every other status loads variant 1.
		if (status == 1) {
			path += "2";
			barPath += "2";
		} else {
			path += "1";
			barPath += "1";
		}
		transform.Find ("armsType").GetComponent<Image> ().sprite = Resources.Load<Sprite> (path);
		transform.GetComponent<Image> ().sprite = Resources.Load<Sprite> (barPath);
		// Status 0 scales both images' current alpha by 0.3, so a fully opaque icon ends up at
		// alpha 0.3.
		if (status == 0) {
			Color tCol = transform.FindChild ("armsType").GetComponent<Image> ().color;
			tCol = new Color (tCol.r, tCol.g, tCol.b, tCol.a * 0.3f);
			transform.Find ("armsType").GetComponent<Image> ().color = tCol;
			tCol = transform.GetComponent<Image> ().color;
			tCol = new Color (tCol.r, tCol.g, tCol.b, tCol.a * 0.3f);
			transform.GetComponent<Image> ().color = tCol;
		}
		if (status == 2) {
			transform.Find ("doneIcon").GetComponent<Image> ().enabled = true;
		}
	}
	protected override void OnClickUp(){
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}
	
	/// <summary>
	/// This runs after the click action completes. It notifies the panel with (1, idx), unlocks
	/// clicks, resets the button, and reapplies hover if the pointer is still over it.
	/// </summary>
	protected override void ActionDone(){
		if (_ArmsDevelopDisp != null) {
			_ArmsDevelopDisp.ActionSelBtn (1, idx);
		}
		SetIsLockClickableObj(false);
		Prepare ();
		if (IsPointerIn()) {
			OnPointerEnter();
		}
	}
}
