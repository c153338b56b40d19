/*
 * Settings popup with sliders for BGM, SE and voice volume, two on/off switches, and buttons for
 * credits, takeover code and close, all bound to appData.savedata. Show activates the object and
 * calls GetComponentInsts, which looks up the controls, loads the saved values, wires the handlers
 * and places the takeover and credit buttons side by side. The handlers do nothing while
 * isLockScreen is set. Opening the credit or takeover popup records act and hides this popup.
 * FinishHideAnimation then either deactivates this popup or, for Close, reports to the caller's
 * callback. When a sub-popup closes, its callback calls Show again.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.GUI;

public class SysconfPopup : BasePopup
{
	/// <summary>
	/// ShowCredit and ShowCreateTakeoverCode share the value 0, so they compare equal and the
	/// ShowCredit case in FinishHideAnimation covers both.
	/// </summary>
	public enum Action
	{
		None = -1,

		ShowCredit = 0,

		ShowCreateTakeoverCode = 0,

		Close = 1
	}

	Slider sliderBGM;
	Slider sliderSE;
	Slider sliderVoice;

	UGUIMenuButton btnCredit;
	UGUIMenuButton btnTakeover;
	UGUIMenuButton btnClose;
	OnOffSwitchButton btnLeftVoiceSwitch;
	[SerializeField]
	OnOffSwitchButton btnMariageEffSwitch;

	CreditPopup creditPopup;

    Transform lblIcd;
	/// <summary>
	/// Records which action started the hide animation so FinishHideAnimation can act on it.
	/// </summary>
	Action act = Action.None;

	CreateTakeoverCodePopup createTakeoverCodePopup;

	protected override void GetComponentInsts()
	{
        base.GetComponentInsts();
        
        Transform tf = transform.FindChild("imgPanelBack").FindChild("imgPanelFront");
        
        sliderBGM = tf.FindChild("sldBGM").GetComponent<Slider>();
        sliderBGM.value = appData.savedata.volumeBGM;
        // Each slider listener writes the new value into savedata and applies it to the sound
        // manager at once; in this class appData.Save is called only on Close.
        sliderBGM.onValueChanged.AddListener(delegate(float value)
        {
            if(appData != null)
            {
                appData.savedata.volumeBGM = value;
                soundManager.SetBgmVolume(appData.savedata.volumeBGM);
            }
        });
        
        sliderSE = tf.FindChild("sldSE").GetComponent<Slider>();
        sliderSE.value = appData.savedata.volumeSE;
        sliderSE.onValueChanged.AddListener(delegate(float value)
        {
            if(appData != null)
            {
                appData.savedata.volumeSE = value;
                soundManager.SetSeVolume(appData.savedata.volumeSE);
            }
            
        });
        
        sliderVoice = tf.FindChild("sldVoice").GetComponent<Slider>();
        sliderVoice.value = appData.savedata.volumeVoice;
        sliderVoice.onValueChanged.AddListener(delegate(float value)
        {
            if(appData != null)
            {
                appData.savedata.volumeVoice = value;
                soundManager.SetVoiceVolume(appData.savedata.volumeVoice);
            }
            
        });
        
        btnCredit = tf.FindChild("btnCredit").GetComponent<UGUIMenuButton>();
        // onClick is assigned rather than added, so running the setup again replaces the handler
        // instead of stacking it.
        btnCredit.onClick = OnClickCredit;

		// The takeover button gets no onClick handler; Update polls its ClickAction instead.
		btnTakeover = tf.FindChild("btnTakeover").GetComponent<UGUIMenuButton>();

        btnClose = tf.FindChild("btnClose").GetComponent<UGUIMenuButton>();
        btnClose.onClick = OnClickClose;
        
        btnLeftVoiceSwitch = tf.FindChild("btnLeftVoiceSwitch").GetComponent<OnOffSwitchButton>();
        btnLeftVoiceSwitch.IsOn = appData.savedata.isLeftVoicePlay;
		btnLeftVoiceSwitch.onClick = OnClickLeftVoiceSwitch;

		// The marriage-effect switch is assigned in the Inspector and may be missing, in which
		// case its setup is skipped.
		if (btnMariageEffSwitch != null) {
			btnMariageEffSwitch.IsOn = appData.savedata.isMariageHomeEff;
			btnMariageEffSwitch.onClick = OnClickMariageEffSwitch;
		}

        lblIcd = tf.FindChild("lblIcd");
        // A null or empty code hides the label; otherwise the label shows the code after a "Code:"
        // prefix.
        if(string.IsNullOrEmpty(appData.savedata.icd))
        {
            lblIcd.gameObject.SetActive(false);
        }
        else if(lblIcd != null)
        {
            lblIcd.GetComponent<Text>().text = "Code:" + appData.savedata.icd;
        }

		// 引き継ぎコード発行ボタン封印
		isLockScreen = true;
		// Both buttons get the same 234×84 size and are placed symmetrically at x -120 and +120,
		// 110 below the anchor; their overlay sprites are sized to match.
		Vector2 btnSize = new Vector2 (234.0f, 84.0f);
		btnTakeover.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-120.0f, -110.0f);
		btnTakeover.GetComponent<RectTransform> ().sizeDelta = btnSize;
		btnTakeover.OverlaySprite.GetComponent<RectTransform> ().sizeDelta = btnSize;
		btnCredit.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (120.0f, -110.0f);
		btnCredit.GetComponent<RectTransform> ().sizeDelta = btnSize;
		btnCredit.OverlaySprite.GetComponent<RectTransform> ().sizeDelta = btnSize;
	}

	void Update()
	{
		// Nothing is polled while the screen is locked.
		if (isLockScreen)
			return;

		// [NOTE]メニュー画面移行処理の完了とともにポップアップを開く
		if (btnTakeover.ClickAction ()) {
			isLockScreen = true;
			// The takeover popup is parented to this popup's parent, so deactivating this object
			// does not deactivate it.
			createTakeoverCodePopup = Instantiate (Resources.Load<CreateTakeoverCodePopup> ("Prefabs/Takeover/CreateTakeoverCodePopup"));
			createTakeoverCodePopup.transform.SetParent (transform.parent);
			createTakeoverCodePopup.transform.localPosition = Vector3.zero;
			createTakeoverCodePopup.transform.localScale = Vector3.one;
			createTakeoverCodePopup.Show (CreateTakeoverCodePopupCloseCallBack);
			// Reuses ShowCredit so that FinishHideAnimation deactivates this popup instead of
			// invoking the caller's callback.
			act = Action.ShowCredit;
			Hide ();
		}
	}

	/// <summary>
	/// GUIOnClickに登録するクリック処理
	/// </summary>
	void OnClickCredit(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare ();

		// Prepare runs before this check, so it also runs for clicks that are then ignored.
		if (isLockScreen) {
			return;
		}

		isLockScreen = true;

		creditPopup = Instantiate(Resources.Load<CreditPopup>("Prefabs/HomeView/Popup/CreditPopup"));
		creditPopup.transform.SetParent (transform.parent);
		creditPopup.transform.localPosition = Vector3.zero;
		creditPopup.transform.localScale = Vector3.one;
        creditPopup.Show (CreditPopupCloseCallBack);
        
		act = Action.ShowCredit;
		Hide ();
	}

	/// <summary>
	/// 提督ポップアップの回収ボイススイッチ ON/OFF
	/// </summary>
	void OnClickLeftVoiceSwitch(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare ();
		if (isLockScreen) {
			return;
		}
		// Flips the switch and stores the new state in savedata.
		btnLeftVoiceSwitch.IsOn = !btnLeftVoiceSwitch.IsOn;
		appData.savedata.isLeftVoicePlay = btnLeftVoiceSwitch.IsOn;
	}

	/// <summary>
	/// 結婚演出 ON/OFF
	/// </summary>
	void OnClickMariageEffSwitch(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare ();
		if (isLockScreen) {
			return;
		}
		btnMariageEffSwitch.IsOn = !btnMariageEffSwitch.IsOn;
		appData.savedata.isMariageHomeEff = btnMariageEffSwitch.IsOn;
	}

	//クレジット画面からもとに戻って来た時に呼ばれるコールバック
	public void CreditPopupCloseCallBack(int act)
	{
		// Passing true skips the view event when returning from the credit screen.
		Show(PopUpActCallBack,true);
	}

	public void CreateTakeoverCodePopupCloseCallBack(int act)
	{
		// The one-argument Show does not send the view event either.
		Show (PopUpActCallBack);
	}

	/// <summary>
	/// Sends the analytics view event only when isReload is false, then shows the popup as usual.
	/// </summary>
	public void Show(BasePopup.PopupActCallBack callBack, bool isReload)
	{
		if (!isReload)
		{
			UAEventSender.SendViewCallEvent(this.GetType().FullName);
		}
		Show(callBack);
    }

	/// <summary>
	/// ポップアップ表示
	/// </summary>
	public override void Show(PopupActCallBack callBack)
	{
		// Locks input as soon as the popup is shown.
		isLockScreen = true;

		gameObject.SetActive (true);

		// Runs on every Show, so controls are looked up again and reloaded from the saved data.
		GetComponentInsts ();

		PopUpActCallBack = callBack;
	}

	void OnClickClose(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare ();

		if (isLockScreen) {
			return;
		}

		isLockScreen = true;

		// Saves the settings before the hide animation starts.
		appData.Save ();

		act = Action.Close;
		Hide ();
    }

	public override void FinishHideAnimation()
	{
		// With act still None, the hide finishes without any further step.
		switch (act) {
		case Action.Close:
			PopUpActCallBack ((int)act);
			break;

		case Action.ShowCredit:
			gameObject.SetActive (false);
			break;
		}
	}
}
