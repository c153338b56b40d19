/*
 * Home sub-menu panel that turns button clicks into Action codes sent through its popup callback.
 * Show unlocks the panel, activates it, looks up its child buttons and stores the callback. Update
 * then polls the buttons each frame, and on a handled click sets isLockScreen, so nothing else
 * registers until SetLockScreen, Show or a child-popup callback clears it. The options and
 * serial-code buttons also open their own popups next to the panel, and closing those popups
 * unlocks the panel and sends 9.
 */
using Quarotor.Common.GUI;
using System;
using UnityEngine;

public class HomeSubMenusPanel : BasePopup
{
	/// <summary>
	/// Buttons are found by child name on every Show, and the method ends by laying the menu out
	/// again.
	/// </summary>
	protected override void GetComponentInsts()
	{
		this.btnOption = base.transform.FindChild("btnOption").GetComponent<UGUIMenuButton>();
		this.btnRecord = base.transform.FindChild("btnRecord").GetComponent<UGUIMenuButton>();
		this.btnDictionary = base.transform.FindChild("btnDictionary").GetComponent<UGUIMenuButton>();
		this.btnRearrangeRoom = base.transform.FindChild("btnRearrangeRoom").GetComponent<UGUIMenuButton>();
		this.btnClose = base.transform.FindChild("btnClose").GetComponent<UGUIMenuButton>();
		this.btnSerialCode = base.transform.FindChild("btnSerialCode").GetComponent<UGUIMenuButton>();
		this.btnHelp = base.transform.FindChild("btnHelp").GetComponent<UGUIMenuButton>();
		this.btnNotice = base.transform.FindChild("btnNotice").GetComponent<UGUIMenuButton>();
		this.btnLifeCycle = base.transform.FindChild("btnLifeCycle").GetComponent<UGUIMenuButton>();
		this.ActivateIfMobileMenues();
	}

	protected override void Awake()
	{
		base.Awake();
	}

	private void Update()
	{
		// While the panel is locked, no button is polled at all.
		if (this.isLockScreen)
		{
			return;
		}
		// Buttons are checked in this order, and only the first clicked one is handled in a frame.
		if (this.btnOption.ClickAction())
		{
			this.isLockScreen = true;
			this.sysConfPopup = global::UnityEngine.Object.Instantiate<SysconfPopup>(Resources.Load<SysconfPopup>("Prefabs/HomeView/Popup/SysConfPopup"));
			// Parented to the panel's own parent, so the options popup sits beside the panel
			// rather than inside it.
			this.sysConfPopup.transform.SetParent(base.transform.parent);
			this.sysConfPopup.transform.localPosition = Vector3.zero;
			this.sysConfPopup.transform.localScale = Vector3.one;
			this.sysConfPopup.Show(new BasePopup.PopupActCallBack(this.SysConfActCallBack), false);
			this.ActionDone(HomeSubMenusPanel.Action.Option);
		}
		else if (this.btnRecord.ClickAction())
		{
			this.isLockScreen = true;
			this.ActionDone(HomeSubMenusPanel.Action.Record);
		}
		else if (this.btnDictionary.ClickAction())
		{
			this.isLockScreen = true;
			this.ActionDone(HomeSubMenusPanel.Action.Dictionary);
		}
		else if (this.btnRearrangeRoom.ClickAction())
		{
			this.isLockScreen = true;
			this.ActionDone(HomeSubMenusPanel.Action.RearrangeRoom);
		}
		else if (this.btnSerialCode.ClickAction())
		{
			this.isLockScreen = true;
			this.serialCodePopup = global::UnityEngine.Object.Instantiate<CreateSerialCodePopup>(Resources.Load<CreateSerialCodePopup>("Prefabs/SerialCode/CreateSerialCodePopup"));
			this.serialCodePopup.name = "CreateSerialCodePopup";
			this.serialCodePopup.transform.SetParent(base.transform.parent);
			this.serialCodePopup.transform.localPosition = Vector3.zero;
			this.serialCodePopup.transform.localScale = Vector3.one;
			this.serialCodePopup.Show(new BasePopup.PopupActCallBack(this.SerialCodeActCallBack));
			this.ActionDone(HomeSubMenusPanel.Action.Option);
		}
		else if (this.btnHelp.ClickAction())
		{
			this.isLockScreen = true;
			this.ActionDone(HomeSubMenusPanel.Action.Help);
		}
		else if (this.btnNotice.ClickAction())
		{
			this.isLockScreen = true;
			this.ActionDone(HomeSubMenusPanel.Action.Notice);
		}
		else if (this.btnLifeCycle.ClickAction())
		{
			this.isLockScreen = true;
			this.ActionDone(HomeSubMenusPanel.Action.LifeCycle);
		}
		else if (this.btnClose.ClickAction())
		{
			this.isLockScreen = true;
			this.ActionDone(HomeSubMenusPanel.Action.Close);
		}
	}

	private void ActionDone(HomeSubMenusPanel.Action act)
	{
		if (this.PopUpActCallBack != null)
		{
			this.PopUpActCallBack((int)act);
		}
	}

	public void SetLockScreen(bool isLock)
	{
		this.isLockScreen = isLock;
	}

	public void SysConfActCallBack(int act)
	{
		// Only act 1 closes the options popup; any other value leaves it open and the panel
		// locked. The 9 sent here is the value of Action.OverPopUpClosed.
		if (act == 1)
		{
			this.isLockScreen = false;
			UnityEngine.Object.Destroy(this.sysConfPopup.gameObject);
			this.sysConfPopup = null;
			this.PopUpActCallBack(9);
		}
	}

	public void SerialCodeActCallBack(int act)
	{
		// Any act value closes the serial-code popup and unlocks the panel.
		this.isLockScreen = false;
		UnityEngine.Object.Destroy(this.serialCodePopup.gameObject);
		this.serialCodePopup = null;
		this.PopUpActCallBack(9);
	}

	public override void Show(BasePopup.PopupActCallBack callBack)
	{
		this.isLockScreen = false;
		base.gameObject.SetActive(true);
		// Button references are refreshed on each Show because Update reads them every frame.
		this.GetComponentInsts();
		this.PopUpActCallBack = callBack;
	}

	private void ActivateIfMobileMenues()
	{
		// Makes four buttons visible, then stacks seven buttons in one column, starting at y 290
		// and stepping down by 98: Record 290, Dictionary 192, Option 94, RearrangeRoom -4, Help
		// -102, Notice -200, SerialCode -298.
		this.btnHelp.gameObject.SetActive(true);
		this.btnNotice.gameObject.SetActive(true);
		this.btnSerialCode.gameObject.SetActive(true);
		this.btnLifeCycle.gameObject.SetActive(true);
		// The column's x is read from btnSerialCode before that button is moved at the end.
		// LifeCycle and Close keep their own positions.
		this.btnRecord.GetComponent<RectTransform>().anchoredPosition = new Vector2(this.btnSerialCode.GetComponent<RectTransform>().anchoredPosition.x, 290f);
		float num = 98f;
		Vector2 anchoredPosition = this.btnRecord.GetComponent<RectTransform>().anchoredPosition;
		anchoredPosition.y -= num;
		this.btnDictionary.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
		anchoredPosition.y -= num;
		this.btnOption.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
		anchoredPosition.y -= num;
		this.btnRearrangeRoom.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
		anchoredPosition.y -= num;
		this.btnHelp.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
		anchoredPosition.y -= num;
		this.btnNotice.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
		anchoredPosition.y -= num;
		this.btnSerialCode.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
	}

	private UGUIMenuButton btnOption;

	private UGUIMenuButton btnRecord;

	private UGUIMenuButton btnDictionary;

	private UGUIMenuButton btnRearrangeRoom;

	private UGUIMenuButton btnClose;

	private UGUIMenuButton btnSerialCode;

	private UGUIMenuButton btnHelp;

	private UGUIMenuButton btnNotice;

	private UGUIMenuButton btnLifeCycle;

	private SysconfPopup sysConfPopup;

	private CreateSerialCodePopup serialCodePopup;

	/// <summary>
	/// Values go to the callback as ints, from Option 0 to OverPopUpClosed 9.
	/// </summary>
	public enum Action
	{
		Option,
		Record,
		Dictionary,
		RearrangeRoom,
		SerialCode,
		Help,
		Notice,
		LifeCycle,
		Close,
		OverPopUpClosed
	}
}
