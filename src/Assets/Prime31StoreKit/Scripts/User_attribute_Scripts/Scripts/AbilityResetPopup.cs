/*
 * Confirmation popup for an ability reset: it shows the material cost, the reset date and the
 * points recovered, then reports whether the player chose OK or Cancel. Start wires the Yes and No
 * buttons. Init fills the labels from the reset info and sets the layout. Each button stores its
 * choice, locks clicks and hides the popup. When the hide animation ends, FinishHideAnimProcess
 * passes the choice to the callback as an int.
 */
using UnityEngine;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using Quarotor.SRPG.GUI;
using UnityEngine.UI;

/// <summary>
/// リセットボタン押した時のポップ
/// </summary>
public class AbilityResetDetailConfirmPopup : BasePopup
{
	#region 変数
	#region inspector
	[Header("Buttons"), SerializeField]
	UGUIMenuButton btnYes;

	[SerializeField]
	UGUIMenuButton btnNo;

	#endregion

	#region 構造体
	public enum Action
	{
		OK,
		Cancel
	}

	/// <summary>
	/// Starts as Cancel, so a hide reached without either button press reports Cancel (1).
	/// </summary>
	public Action selectedAction = Action.Cancel;
	#endregion

	#region 情報反映
	Text txtFuel;
	Text txtAmmo;
	Text txtSteel;
	Text txtDate;
	Text txtResetPt;
	Text txtDateHeader;
	UGUIMenuButton btnOK;
	#endregion
	
	#endregion

	void Start()
	{
		FindLockClick();
		InitBtns();
	}

	/// <summary>
	/// Paths are relative to this popup's transform; a missing child makes Find return null and the
	/// GetComponent call throw.
	/// </summary>
	void GetComponentRefs()
	{
		// 資材
		this.txtFuel = this.transform.Find ("Popup/BasePanel/MaterialPanel/Fuel/need_num").GetComponent<Text> ();
		this.txtAmmo = this.transform.Find ("Popup/BasePanel/MaterialPanel/Ammunition/need_num").GetComponent<Text> ();
		this.txtSteel = this.transform.Find ("Popup/BasePanel/MaterialPanel/Steel/need_num").GetComponent<Text> ();

		// リセット可能日と回収Pt
		this.txtDate = this.transform.Find ("Popup/BasePanel/InfoPanel/lblDate").GetComponent<Text> ();
		this.txtResetPt = this.transform.Find ("Popup/BasePanel/InfoPanel/lblResetPt").GetComponent<Text> ();
		this.txtDateHeader = this.transform.Find ("Popup/BasePanel/InfoPanel/lblDateHeader").GetComponent<Text>();

		this.btnOK = this.transform.Find ("Popup/btnBuy").GetComponent<UGUIMenuButton> ();
	}

	public void Init(PlayerAbilityPopup.AbilityResetInfo res = null)
	{
		// A null info leaves every label as authored and skips the child lookup entirely.
		if (res == null)
			return;

		GetComponentRefs ();

		this.txtFuel.text = res.mat.fuel.ToString ();
		this.txtAmmo.text = res.mat.amm.ToString ();
		this.txtSteel.text = res.mat.steel.ToString ();
		this.txtDate.text = res.lock_date;
		this.txtResetPt.text = res.recover_pt.ToString () + " Pt";
		// The same flg > 0 test selects the resettable branch in ChangeLayout.
		this.btnOK.IsEnable = res.flg > 0;

		ChangeLayout(res);
	}

	void SetDummyDisp()
	{

	}

	#region レイアウト
	void ChangeLayout(PlayerAbilityPopup.AbilityResetInfo info)
	{
		if (info == null)
			return;

		// リセット可能
		if(info.flg > 0)
		{
			this.txtDateHeader.enabled = false;

			// With all three costs at zero, the free-reset message replaces the date and sits at x
			// -80 rather than -100.
			if (info.mat.amm == 0 && info.mat.fuel == 0 && info.mat.steel == 0) {
				this.txtDate.rectTransform.anchoredPosition = new Vector2 (-80f, 10f);
				this.txtDate.text = "<color=cyan>初回資材消費なし</color>";
			}
			else {
				this.txtDate.rectTransform.anchoredPosition = new Vector2 (-100f, 10f);
				this.txtDate.text = "<color=cyan>リセット可能</color>";
			}
		}
		else
		{
			// A lock date of "-" means no date, so the header is hidden and a red message at font
			// size 22 replaces it; any other date keeps the text set in Init and shows the header.
			if (info.lock_date == "-") {
				this.txtDateHeader.enabled = false;
				this.txtDate.rectTransform.anchoredPosition = new Vector2 (-50f, 10f);
				this.txtDate.text = "<color=red>資材不足または未習得</color>";
				this.txtDate.fontSize = 22;
			}
			else {
				this.txtDateHeader.enabled = true;
			}
		}

	}
	#endregion
	protected override void FinishHideAnimProcess()
	{
		// The enum is cast to int, so OK arrives as 0 and Cancel as 1.
		PopUpActCallBack((int)this.selectedAction);
	}

	#region ボタン入力
	void InitBtns()
	{
		if (btnYes != null) btnYes.onClick = OnClickYes;

		if (btnNo != null) btnNo.onClick = OnClickNo;
	}
	/// <summary>
	/// リセットする
	/// </summary>
	/// <param name="sender">Sender.</param>
	void OnClickYes(ClickableObj sender)
	{
		selectedAction = Action.OK;
		// The choice is stored first and is only delivered after Hide's animation finishes.
		LockClick();
		Hide();
	}
	/// <summary>
	/// キャンセル
	/// </summary>
	/// <param name="sender">Sender.</param>
	void OnClickNo(ClickableObj sender)
	{
		selectedAction = Action.Cancel;
		LockClick();
		Hide();
	}
	#endregion
}
