/*
 * Drop-down panel of timer detail buttons plus a close button. SetChildPanel creates one hidden,
 * transparent button per timer, and SetChildPanelShow stacks the buttons under the state label and
 * starts a fade-in. Update drives 0.3 second fades through the shared fadeCountTime and alpha.
 * While no fade runs and children are not locked, Update polls the child buttons for a blink, then
 * waits for that button's ClickAction to report true before acting. A RepairLine timer change
 * queues its button for deletion, fades the list out, and rebuilds it through UpdateRefreshList.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Resource;
using Quarotor.Common.GUI;


public class TimeInfomationPanel : UGUIMenuButton {
    /// <summary>
    /// Animator bool that shows or hides the panel. Other methods read it back to decide whether
    /// buttons should be visible.
    /// </summary>
    private const string animParamShowUp = "isShowUp";
    /// <summary>
    /// Layout below the state label: the first button sits 60 below it and each later one 70
    /// further. For example, with the label at y 0 and three buttons, they land at -60, -130 and
    /// -200, and the close button at -260.
    /// </summary>
    private const float DetailPanelMarginFirst = 60f;
    private const float DetailPanelMargine = 70f;

    [SerializeField]
    private TimeInfomationButton detailButton;
    [SerializeField]
    private TimeInfomationButton detailOrderBtn;
    [SerializeField]
    private Color disabledTextColor = Color.gray;

    private HMDefine.InfoType panelType = HMDefine.InfoType.None;
    private List<TimeInfomationButton> detailButtonList = new List<TimeInfomationButton> ();
    /// <summary>
    /// Buttons waiting to be destroyed. They stay here until UpdateRefreshList removes them from
    /// detailButtonList.
    /// </summary>
    private List<TimeInfomationButton> deleteButtonList = new List<TimeInfomationButton> ();
    private float FadeTime = 0.3f;
    private bool isFadeIn;
    private bool isFadeOut;
    /// <summary>
    /// While true, Update skips all click polling. It is set during a close fade-out or a pending
    /// refresh and cleared when a fade-in finishes.
    /// </summary>
    private bool isLockChild = false;
    private bool isRefreshList;

    private Animator panelAnimator;
    private Text lblState;
    private UGUIMenuButton btnClose;
    private Image imgBadge;

    /// <summary>
    /// Child or close button whose blink was detected. Update keeps calling its ClickAction until
    /// it returns true, then handles it once.
    /// </summary>
    private UGUIMenuButton blinkButton;
    private float alpha;
    private float fadeCountTime;

    public delegate void PanelActCallBack(HMDefine.InfoType type);
    private PanelActCallBack callback;
    
    public HMDefine.InfoType PanelType
    {
        get { return panelType; }
    }

    public Animator PanelAnimator
    {
        get 
        {
            if (panelAnimator == null) {
                panelAnimator = transform.parent.GetComponent<Animator>();
            }
            return panelAnimator;
        }
    }

    private Text LabelState
    {
        get 
        {
            if (lblState == null) {
                lblState = transform.FindChild("lblState").GetComponent<Text>();
            }
            return lblState;
        }
    }

    private UGUIMenuButton ButtonClose
    {
        get 
        {
            if (btnClose == null) {
                btnClose = transform.FindChild("btnClose").GetComponent<UGUIMenuButton>();
            }
            return btnClose;
        }
    }

    public Image ImageBadge
    {
        get
        {
            if (imgBadge == null) {
                imgBadge = transform.FindChild("panelPartLeftUp").FindChild("imgBadge").GetComponent<Image>();
            }
            return imgBadge;
        }
    }

    protected override void Start() {
        base.Start();
        // The close button stays invisible and inactive until SetChildPanelShow or
        // UpdateRefreshList shows it.
        ButtonClose.ButtonImage.SetAlpha(0f);
        ButtonClose.Label.SetAlpha(0f);
        ButtonClose.gameObject.SetActive(false);
    }

    public void ShowInfo() {
        PanelAnimator.SetBool(animParamShowUp, true);
        isUsed = true;
    }

    public void HideInfo() {
        PanelAnimator.SetBool(animParamShowUp, false);
    }

    protected override void Update() {
        base.Update();
        // Alpha rises as fadeCountTime over 0.3. With 0.1 second frames it goes to about 0.33,
        // then 0.67, and is clamped to 1 once the count reaches 0.3. Finishing also unlocks the
        // children and clears the refresh flag.
        if (isFadeIn) {
            if (fadeCountTime < FadeTime) {
                fadeCountTime += Time.deltaTime;
                alpha = fadeCountTime / FadeTime;
                if (fadeCountTime >= FadeTime) {
                    fadeCountTime = FadeTime;
                    alpha = 1f;
                    isFadeIn = false;
                    isLockChild = false;
                    isRefreshList = false;
                }
            }
            foreach (TimeInfomationButton btn in detailButtonList) {
                btn.ButtonImage.SetAlpha(alpha);
                btn.LabelTime.SetAlpha(alpha);
                btn.Label.SetAlpha(alpha);
                btn.ImageFrame.SetAlpha(alpha);
            }
            ButtonClose.ButtonImage.SetAlpha(alpha);
            ButtonClose.Label.SetAlpha(alpha);
        } else if (isFadeOut) {
            if (fadeCountTime < FadeTime) {
                fadeCountTime += Time.deltaTime;
                alpha = 1f - fadeCountTime / FadeTime;
                if (fadeCountTime >= FadeTime) {
                    fadeCountTime = FadeTime;
                    alpha = 0f;
                    isFadeOut = false;
                }
            }
            foreach (TimeInfomationButton btn in detailButtonList) {
                btn.ButtonImage.SetAlpha(alpha);
                btn.LabelTime.SetAlpha(alpha);
                btn.Label.SetAlpha(alpha);
                btn.ImageFrame.SetAlpha(alpha);
            }
            ButtonClose.ButtonImage.SetAlpha(alpha);
            ButtonClose.Label.SetAlpha(alpha);
            // The fade-out has just finished. If it was started by a RepairLine removal, the list
            // is rebuilt with a fade-in. Otherwise it was a close, and the whole panel is hidden.
            if (!isFadeOut) {
                foreach (TimeInfomationButton btn in detailButtonList) {
                    btn.ButtonImage.gameObject.SetActive(false);
                }
                ButtonClose.gameObject.SetActive(false);
                if (isRefreshList) {
                    UpdateRefreshList(true);
                }  else {
                    HideInfo();
                }
            }
        } else if (!isLockChild) {
            if (blinkButton != null) {
                if (blinkButton.ClickAction()) {
                    if (blinkButton == btnClose) {
                        isFadeOut = true;
                        fadeCountTime = 0f;
                        isLockChild = true;
                        blinkButton = null;
                    } else {
                        if (callback != null) {
                            callback(panelType);
                        }
                        blinkButton = null;
                    } 
                }
            } else {
                // The first detail button that blinks sends its tab number to HomeView and stops
                // the scan. The close button is still polled afterwards and replaces it as
                // blinkButton if it is also blinking.
                foreach (TimeInfomationButton btn in detailButtonList) {
                    btn.ClickAction();
                    if (btn.isBlink) {
						GameObject.Find("HomeView").GetComponent<HomeView>().SetOrderOpenTab(btn.openTabNum);
                        blinkButton = btn;
                        break;
                    }
                }
                btnClose.ClickAction();
                if (btnClose.isBlink) {
                    blinkButton = btnClose;
                }
            }
        }
    }

    public void SetChildPanel(InfoTimerBase timer) {
        // Each call overwrites panelType, so the panel takes the type of the last timer added.
        panelType = timer.InfoType;
        TimeInfomationButton btnTime;
        switch (panelType) {
            // Order timers use their own prefab and start from the order info with IsUsed false.
            // All other types start from the timer itself with IsUsed true.
            case HMDefine.InfoType.Order:
				btnTime = Instantiate(detailOrderBtn).GetComponent<TimeInfomationButton>();
				btnTime.StartOrder(timer.oInfo);
				btnTime.IsUsed = false;
				break;
            default:
                btnTime = Instantiate(detailButton).GetComponent<TimeInfomationButton>();
                btnTime.StartUp(timer);
                btnTime.IsUsed = true;
                break;
        }
        // The timer reports its state changes back to DetailButtonStateChanged.
        timer.CallBack = DetailButtonStateChanged;
        btnTime.transform.SetParent(transform);
        btnTime.transform.localScale = Vector3.one;
        btnTime.transform.localPosition = Vector3.zero;
        switch (panelType) {
            case HMDefine.InfoType.Order:
                break;
            default:
                {
                    // The line name is a format string indexed by the info type and filled with
                    // the timer index. The suffix is appended only while remaining time is
                    // positive.
                    string text = string.Format(HMDefine.InfoTypeLineName[(int)(timer.InfoType)], timer.index);
                    text += (timer.CurrentRemainTime > 0 ? " 残り" : string.Empty);
                    btnTime.Label.text = text;
                    btnTime.LabelTime.SetAlpha(0f);
                    btnTime.Label.SetAlpha(0f);
                }
                break;
        }
        // Every new button starts transparent and inactive, and only the fade-in reveals it. The
        // Order branch does not zero the label alphas.
        btnTime.ButtonImage.SetAlpha(0f);
        btnTime.ImageFrame.SetAlpha(0f);
        detailButtonList.Add(btnTime);
        btnTime.gameObject.SetActive(false);
    }

    public void SetChildPanelShow() {
        isFadeIn = true;
        fadeCountTime = 0f;
        Vector3 pos = LabelState.transform.localPosition;
        for (int i = 0; i < detailButtonList.Count; i++) {
            detailButtonList[i].gameObject.SetActive(true);
            if (i == 0) {
                pos.y -= DetailPanelMarginFirst;
            } else {
                pos.y -= DetailPanelMargine;
            }
            detailButtonList[i].transform.localPosition = pos;
        }
        pos.y -= DetailPanelMarginFirst;
        ButtonClose.gameObject.SetActive(true);
        ButtonClose.transform.localPosition = pos;
    }

    /// <summary>
    /// RepairLine changes queue the button for deletion and lock clicks. If the panel is shown, the
    /// list fades out first and Update then calls UpdateRefreshList(true); if the panel is hidden,
    /// the list is rebuilt at once with no fade. Investigation changes only mark the button unused.
    /// Other types are ignored.
    /// </summary>
    public void DetailButtonStateChanged(TimeInfomationButton btn) {
        switch(panelType) {
            case HMDefine.InfoType.RepairLine:
                deleteButtonList.Add(btn);
                isLockChild = true;
                isRefreshList = true;
                if (PanelAnimator.GetBool(animParamShowUp)) {
                    fadeCountTime = 0f;
                    isFadeIn = false;
                    isFadeOut = true;
                } else {
                    UpdateRefreshList(false);
                }
                break;
            case HMDefine.InfoType.Investigation:
                btn.IsUsed = false;
                break;
        }
    }

    public PanelActCallBack CallBack
    {
        get { return callback; }
        set { callback = value; }
    }

    /// <summary>
    /// Destroys the queued buttons, then lays out the remaining ones with the same spacing as
    /// SetChildPanelShow. Their visibility follows the animator show flag.
    /// </summary>
    public void UpdateRefreshList(bool isNeedFadeIn) {
        isFadeIn = isNeedFadeIn;
        fadeCountTime = 0f;
        foreach (TimeInfomationButton btn in deleteButtonList) {
            detailButtonList.Remove(btn);
            Destroy(btn.gameObject);
        }
        deleteButtonList.Clear();
        Vector3 pos = LabelState.transform.localPosition;
        for (int i = 0; i < detailButtonList.Count; i++) {
            detailButtonList[i].gameObject.SetActive(true);
            if (i == 0) {
                pos.y -= DetailPanelMarginFirst;
            } else {
                pos.y -= DetailPanelMargine;
            }
            detailButtonList[i].transform.localPosition = pos;
            // This overrides the SetActive(true) above, so buttons stay hidden while the panel is
            // down.
            detailButtonList[i].gameObject.SetActive(PanelAnimator.GetBool(animParamShowUp));
        }
        pos.y -= DetailPanelMarginFirst;
        if (PanelAnimator.GetBool(animParamShowUp)) {
            ButtonClose.gameObject.SetActive(true);
        }
        ButtonClose.transform.localPosition = pos;
        // An empty list hides the close button and the panel when the panel is shown, or disables
        // the panel when it is already hidden.
        if (GetActiveCount() <= 0 && PanelAnimator.GetBool(animParamShowUp)) {
            ButtonClose.gameObject.SetActive(false);
            HideInfo();
        } else if (GetActiveCount() <= 0 && !PanelAnimator.GetBool(animParamShowUp)) {
			IsEnable = false;
		}
    }

    protected override void SetIsEnable() {
        base.SetIsEnable();
		// The state label turns white when enabled and takes disabledTextColor otherwise.
		LabelState.color = isEnable ? Color.white : disabledTextColor;
    }

    public int GetActiveCount() {
        // This counts every button in the list, whether its GameObject is active or not.
        return detailButtonList.Count;
    }

    /// <summary>
    /// Destroys all detail buttons but leaves deleteButtonList, panelType and the fade flags
    /// unchanged.
    /// </summary>
    public void ClearAllInfo() {
        foreach (TimeInfomationButton btn in detailButtonList) {
            Destroy(btn.gameObject);
        }
        detailButtonList.Clear();
    }
}
