/*
 * Shows a popup where the player either starts a new game or takes over existing data with a code
 * and password. Four panels are shown one at a time: select, then input, then check, then finish.
 * Sending the code and password posts a request and polls netManager each frame until it finishes;
 * on success the check panel shows the level and an editable nickname. Confirming posts a second
 * request with that nickname, writes the returned values into saved data and shows the finish
 * panel. The chosen action is kept in selectedAction and handed to PopUpActCallBack after the hide
 * animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
public class PFTakeoverPopup : BasePopup {
    public enum Action
    {
        None,
        Newgame,
        Finish
    }

    /// <summary>
    /// Stored as an int cast from Action and passed to the callback as-is (None 0, Newgame 1,
    /// Finish 2); it stays None unless Newgame or Finish is clicked.
    /// </summary>
    private int selectedAction = (int)Action.None;

    #region Panels

    [SerializeField, Header("panels")]
    UGUIPanel pnlSelect;
    [SerializeField]
    UGUIPanel pnlInput;
    [SerializeField]
    UGUIPanel pnlCheck;
    [SerializeField]
    UGUIPanel pnlFinish;

    #endregion
    #region Select

    [SerializeField, Header("panel - select")]
    UGUIMenuButton btnTakeover;
    [SerializeField]
    UGUIMenuButton btnNewgame;

    #endregion
    #region Input

    [Header("panel - input")]
    [SerializeField]
    InputField txtCode;
    [SerializeField]
    InputField txtPassword;
    [SerializeField]
    Text lblError;
    [SerializeField]
    UGUIMenuButton btnSend;
    [SerializeField]
    UGUIMenuButton btnCancel;

    #endregion

    #region Check

    [SerializeField, Header("panel - check")]
    InputField txtNickname;
    [SerializeField]
    Text lblLevel;
    [SerializeField]
    UGUIMenuButton btnYes;
    [SerializeField]
    UGUIMenuButton btnNo;

    #endregion

    #region Finish

    [SerializeField, Header("panel - finish")]
    UGUIMenuButton btnFinish;

    #endregion
    #region MonoBehaviour

    void Start()
    {
        FindLockClick();
        InitComponents();
        LockClick();
        // Clicks stay locked from the LockClick above until the opening animation's duration has
        // passed.
        StartCoroutine(WaitForShowAnimation());
    }

    IEnumerator WaitForShowAnimation()
    {
        // アニメ待っとく
        float wait = this.viewAnimator.GetCurrentAnimatorStateInfo(0).length;

        // The wait is the length of the current layer-0 animator state as read at Start; for a 0.5
        // s state, clicks unlock after 0.5 s.
        yield return new WaitForSeconds(wait);
        UnlockClick();
    }

    #endregion

    #region Initialize

    void InitComponents()
    {
        btnTakeover.onClick = OnClickTakeOver;
        btnNewgame.onClick = OnClickNewgame;

        lblError.gameObject.SetActive(false);
        txtCode.text = string.Empty;
        txtPassword.text = string.Empty;
        btnSend.onClick = OnClickSend;
        btnCancel.onClick = OnClickCancel;
        // Both fields share OnCodeChanged, which checks both texts whatever the sender is.
        txtCode.onValueChanged.AddListener((string s) => { OnCodeChanged(txtCode); });
        txtPassword.onValueChanged.AddListener((string s) => { OnCodeChanged(txtPassword); });

        txtNickname.text = string.Empty;
        txtNickname.onValueChanged.AddListener((string s) => { OnNameChanged(txtNickname); });
        lblLevel.text = string.Empty;
        btnYes.onClick = OnClickYes;
        btnNo.onClick = OnClickNo;

        btnFinish.onClick = OnClickFinish;

        // All panels are hidden first so only the select panel shows, whatever the scene had
        // active.
        SetAllPanelVisible(false);
        pnlSelect.IsVisible = true;
    }

    #endregion
    #region BasePopup

    protected override void FinishHideAnimProcess()
    {
        base.FinishHideAnimProcess();

        // Runs after the base hide processing, so the caller gets the action only once the popup
        // has finished hiding.
        if (PopUpActCallBack != null) {
            PopUpActCallBack((int)selectedAction);
        }
    }

    public override void FinishHideAnimation() { FinishHideAnimProcess(); }

    #endregion

    void SetAllPanelVisible(bool visible)
    {
        this.pnlSelect.IsVisible = visible;
        this.pnlInput.IsVisible = visible;
        this.pnlCheck.IsVisible = visible;
        this.pnlFinish.IsVisible = visible;
    }

    void OnCodeChanged(InputField sender)
    {
        // Send needs both fields non-empty; code "A" with an empty password leaves it disabled.
        if (this.txtCode.text.Length > 0 && this.txtPassword.text.Length > 0) {
            this.btnSend.IsEnable = true;
        } else {
            this.btnSend.IsEnable = false;
        }
    }

    void OnNameChanged(InputField sender)
    {
        // Editing the name clears any name error from the server check.
        if (this.lblError.gameObject.activeSelf) {
            this.lblError.gameObject.SetActive(false);
        }

        // btnYes is set only when the name switches between empty and non-empty.
        if (this.btnYes.IsEnable) {
            if (sender.text.Length <= 0) {
                this.btnYes.IsEnable = false;
            }
        } else if (sender.text.Length > 0) {
            this.btnYes.IsEnable = true;
        }
    }

    void OnClickNewgame(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        // No UnlockClick follows, so clicks stay locked until the popup is gone.
        LockClick();

        selectedAction = (int)Action.Newgame;
        Hide();
    }

    void OnClickTakeOver(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        this.pnlSelect.IsVisible = false;
        this.pnlInput.IsVisible = true;

        // Worked out again here because the fields keep their text after Cancel and a later
        // return.
        this.btnSend.IsEnable = (this.txtCode.text.Length > 0 && this.txtPassword.text.Length > 0);
    }

    void OnClickCancel(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        this.pnlInput.IsVisible = false;
        this.pnlSelect.IsVisible = true;
    }

    void OnClickSend(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        StartCoroutine(WaitForPFTakeoverInput());
    }

    IEnumerator WaitForPFTakeoverInput()
    {
        // 引き継ぎの入力と名称のチェック
        var param = new TakeoverInput() { hcd = this.txtCode.text, pwd = this.txtPassword.text };
        var isSuccess = netManager.PostRequest<TakeoverInput>(WWWDef.APIType.PFTakeoverInput, param);
        // A refused post ends the coroutine before any lock or loading display.
        if (!isSuccess) yield break;

        //オートロック
        LockClick();
        //ロード中表示アニメーションを起動
        loadPanel.ShowUp(0f);

        //通信終わるまで待つ
        while (netManager.WWWState != WWWDef.WWWState.Finish) {
            // Polls one frame at a time until the request reports Finish.
            yield return null;
        }

        //通信結果
        switch (netManager.Result) {
            case WWWDef.Result.Success: {
                    var res = JsonUtil.Deserialize<PFTakeoverInputRes>(netManager.GetReponsJSON());

                    // 状態反映
                    this.lblLevel.text = res.lv.ToString();
                    // Setting the text fires OnNameChanged through its listener, which hides
                    // lblError; the error is therefore set only after this line.
                    this.txtNickname.text = string.Copy(res.name);

                    // エラー
                    if (res.okname == false) {
                        this.lblError.gameObject.SetActive(true);
                        this.lblError.text = AppData.GetStr(CommonRes.GenInfoText.PlayerNameInputError);
                    } else {
                        this.lblError.gameObject.SetActive(false);
                    }

                    // The server may return an empty name, which leaves Yes disabled until the
                    // player types one.
                    this.btnYes.IsEnable = (txtNickname.text.Length > 0);

                    this.pnlInput.IsVisible = false;
                    this.pnlCheck.IsVisible = true;
                }
                break;

            // On timeout or server error the input panel stays up and the player can send again.
            case WWWDef.Result.TimeOut: {
                   
                }
                break;

            case WWWDef.Result.SurverError: {
            
                }
                break;
        }

        // ロード中表示アニメーションを非表示に
        loadPanel.Hide(0f);
        UnlockClick();

    }

    void OnClickNo(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();

        // Returns to input with the code and password kept.
        SetAllPanelVisible(false);
        this.pnlInput.IsVisible = true;
    }

    void OnClickYes(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        // Locked here so a second Yes can't start another request; a refused post unlocks below.
        LockClick();

        StartCoroutine(WaitForPFTakeoverFinish());
    }

    IEnumerator WaitForPFTakeoverFinish()
    {
        // 名乗った名前でDBの更新を行う
        var param = new PFTakeoverFinish() { hcd = this.txtCode.text, pwd = this.txtPassword.text, name = this.txtNickname.text };
        // Reuses the code and password still in the input fields, plus the nickname as edited.
        var isSuccess = netManager.PostRequest<PFTakeoverFinish>(WWWDef.APIType.PFTakeoverFinish, param);
        if (!isSuccess) { UnlockClick(); yield break; }

        //オートロック
        LockClick();
        //ロード中表示アニメーションを起動
        loadPanel.ShowUp(0f);

        //通信終わるまで待つ
        while (netManager.WWWState != WWWDef.WWWState.Finish) {
            yield return null;
        }

        //通信結果
        switch (netManager.Result) {
            case WWWDef.Result.Success: {
                    var res = JsonUtil.Deserialize<PFTakeoverFinishRes>(netManager.GetReponsJSON());

                    appData.savedata.playerID = res.pid;
                    // Any non-zero flag counts as true; sel 2 gives true, sel 0 gives false.
                    appData.savedata.isPostSelected = res.sel == 0 ? false : true;
                    appData.savedata.isCombatTutorialFinished = res.btl == 0 ? false : true;
                    appData.savedata.icd = res.icd;
                    // Saved only after every field from the response is set.
                    appData.Save();

                    this.pnlCheck.IsVisible = false;
                    this.pnlFinish.IsVisible = true;
                }
                break;

            case WWWDef.Result.SurverError: {
                    var res = netManager.GeneralResponseParam;
                    // フォーマットエラー
                    if (res.api_res.code == 14) {
                        // Code 14 shows the name error while the check panel stays up, so the name
                        // can be edited and Yes pressed again; other codes show nothing.
                        this.lblError.gameObject.SetActive(true);
                        this.lblError.text = AppData.GetStr(CommonRes.GenInfoText.PlayerNameInputError);
                    }
                } break;

            case WWWDef.Result.TimeOut: {
                    
                }
                break;
        }

        // ロード中表示アニメーションを非表示に
        loadPanel.Hide(0f);
        // Reached for every result, so the locks taken above are always released here.
        UnlockClick();

    }

    void OnClickFinish(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        // Locked until hidden; the callback then receives Finish.
        LockClick();

        selectedAction = (int)Action.Finish;
        Hide();
    }
}
