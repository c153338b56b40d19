/*
 * Shows the popup that reports an ability reset. Init plays a level-up jingle and, only when given
 * item data, adds a shop row prefab under this popup. Start wires the yes button. Clicking it
 * records OK, locks clicks and hides the popup. When the hide animation finishes, the recorded
 * action is passed as an int to the popup callback.
 */
using System;
using UnityEngine;
using Quarotor.SRPG.GUI;
using Quarotor.Common.GUI;
using static GenAudioRes;

public class AbilityResetResultPopup : BasePopup
{

	public class ResetItemInfo
	{
		public int gno { get; set; }

		public string sku { get; set; }

		public string name { get; set; }

		public int price { get; set; }

		public int num { get; set; }
	}

	[Header("Buttons"), SerializeField]
	UGUIMenuButton btnYes;

	public enum Action
	{
		OK
	}
	public Action selectedAction;

	void Start()
	{
		FindLockClick();
		InitBtns();
	}

	public void Init(ResetItemInfo data = null)
	{
		soundManager.PlayJingle(GenAudioRes.JingleClip.DevelopLevelUp);


		if (data == null)
			return;

		CreateDataRow (data);
	}

	void CreateDataRow(ResetItemInfo data)
	{
		SHPRowButton row1 = Instantiate(Resources.Load<SHPRowButton> ("Prefabs/ShopView/Row1"));
		row1.transform.SetParent (this.transform, false);
		row1.transform.localPosition = Vector3.zero;

		SHPItem panelInfo = null;
			
		row1.SetValue (panelInfo);
	}

	/// <summary>
	/// Runs after the hide animation finishes; the callback receives (int)Action.OK, which is 0,
	/// because OK is the only member.
	/// </summary>
	protected override void FinishHideAnimProcess()
	{
		PopUpActCallBack((int)this.selectedAction);
	}

	#region ボタン入力
	void InitBtns()
	{
		if (btnYes != null) btnYes.onClick = OnClickYes;
	}
	/// <summary>
	/// 閉じる
	/// </summary>
	/// <param name="sender">Sender.</param>
	void OnClickYes(ClickableObj sender)
	{
		selectedAction = Action.OK;
		LockClick();
		Hide();
	}
	#endregion
}
