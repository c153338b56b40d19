/*
 * Three panels, input, check and finish, with one visible at a time. Send posts the code and
 * password; on success, the returned player's name and level fill the check panel. Yes posts the
 * finish request with that player's id and, on success, writes the player into save data and shows
 * the finish panel; No returns to input. Cancel or Finish sets selectedAction and hides the popup,
 * and the callback receives that value once the hide animation ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 引継ぎポップアップ.
/// 引継ぎコードとパスワードを入力し(TakeoverInput)、引き継ぐプレイヤーを確認して(TakeoverFinish)、
/// そのプレイヤーのIDをセーブデータに保存する. 閉じたら1(引継ぎ完了)か0(キャンセル)でコールバック.
/// </summary>
public class TakeoverPopup : BasePopup
{
    public enum Action
    {
        Cancel,
        Finish,
    }

    /// <summary>
    /// Defaults to Cancel, so any close that never passes through OnClickFinish reports 0.
    /// </summary>
    private int selectedAction = (int)Action.Cancel;

    // 入力
    private UGUIPanel pnlInput;
    private InputField txtCode;
    private InputField txtPassword;
    private UGUIMenuButton btnSend;
    private UGUIMenuButton btnCancel;

    // 確認
    private UGUIPanel pnlCheck;
    private Text lblName;
    private Text lblLevel;
    private UGUIMenuButton btnYes;
    private UGUIMenuButton btnNo;

    // 完了
    private UGUIPanel pnlFinish;
    private UGUIMenuButton btnFinish;

    // 引き継ぐプレイヤー
    private TakeoverInputRes takeoverPlayer;

    void Start()
    {
        FindLockClick();
        InitComponents();
    }

    void InitComponents()
    {
        pnlInput = transform.FindChild("pnlInput").GetComponent<UGUIPanel>();
        txtCode = pnlInput.transform.FindChild("txtCode").GetComponent<InputField>();
        txtPassword = pnlInput.transform.FindChild("txtPassword").GetComponent<InputField>();
        btnSend = pnlInput.transform.FindChild("btnSend").GetComponent<UGUIMenuButton>();
        btnCancel = pnlInput.transform.FindChild("btnCancel").GetComponent<UGUIMenuButton>();

        pnlCheck = transform.FindChild("pnlCheck").GetComponent<UGUIPanel>();
        lblName = pnlCheck.transform.FindChild("lblName").GetComponent<Text>();
        lblLevel = pnlCheck.transform.FindChild("lblLevel").GetComponent<Text>();
        btnYes = pnlCheck.transform.FindChild("btnYes").GetComponent<UGUIMenuButton>();
        btnNo = pnlCheck.transform.FindChild("btnNo").GetComponent<UGUIMenuButton>();

        pnlFinish = transform.FindChild("pnlFinish").GetComponent<UGUIPanel>();
        btnFinish = pnlFinish.transform.FindChild("btnFinish").GetComponent<UGUIMenuButton>();

        txtCode.text = string.Empty;
        txtPassword.text = string.Empty;
        txtCode.onValueChanged.AddListener((string s) => { OnCodeChanged(); });
        txtPassword.onValueChanged.AddListener((string s) => { OnCodeChanged(); });
        // Send starts disabled because both fields were just cleared; OnCodeChanged enables it
        // once each field has at least one character.
        btnSend.IsEnable = false;
        btnSend.onClick = OnClickSend;
        btnCancel.onClick = OnClickCancel;
        btnYes.onClick = OnClickYes;
        btnNo.onClick = OnClickNo;
        btnFinish.onClick = OnClickFinish;

        pnlInput.IsVisible = true;
        pnlCheck.IsVisible = false;
        pnlFinish.IsVisible = false;
    }

    protected override void FinishHideAnimProcess()
    {
        base.FinishHideAnimProcess();

        // The result is sent only after the hide animation, not at Hide, so the caller gets it
        // once the popup is gone.
        if (PopUpActCallBack != null) {
            PopUpActCallBack(selectedAction);
        }
    }

    /// <summary>
    /// The public hook forwards to FinishHideAnimProcess, which sends the result callback.
    /// </summary>
    public override void FinishHideAnimation() { FinishHideAnimProcess(); }

    void OnCodeChanged()
    {
        btnSend.IsEnable = txtCode.text.Length > 0 && txtPassword.text.Length > 0;
    }

    void OnClickCancel(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        LockClick();

        // selectedAction must be set before Hide, because the callback reads it when the hide
        // animation ends.
        selectedAction = (int)Action.Cancel;
        Hide();
    }

    void OnClickSend(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        StartCoroutine(WaitForTakeoverInput());
    }

    IEnumerator WaitForTakeoverInput()
    {
        // 引継ぎコードとパスワードで引き継ぐプレイヤーを調べる
        var param = new TakeoverInput() { hcd = txtCode.text, pwd = txtPassword.text };
        // If PostRequest returns false, the coroutine ends before locking clicks or showing the
        // load panel.
        if (!netManager.PostRequest<TakeoverInput>(WWWDef.APIType.TakeoverInput, param)) yield break;

        LockClick();
        loadPanel.ShowUp(0f);

        // Polls once per frame until the request reports Finish, whether it succeeded or failed.
        while (netManager.WWWState != WWWDef.WWWState.Finish) {
            yield return null;
        }

        // On failure the input panel stays up with the typed values, and only the lock and the
        // load panel are cleared.
        if (netManager.Result == WWWDef.Result.Success) {
            takeoverPlayer = JsonUtil.Deserialize<TakeoverInputRes>(netManager.GetReponsJSON());
            lblName.text = takeoverPlayer.name;
            lblLevel.text = takeoverPlayer.lv.ToString();
            pnlInput.IsVisible = false;
            pnlCheck.IsVisible = true;
        }

        loadPanel.Hide(0f);
        UnlockClick();
    }

    void OnClickNo(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();

        // Returns to input with the typed code and password kept, so they can be edited or sent
        // again.
        pnlCheck.IsVisible = false;
        pnlInput.IsVisible = true;
    }

    void OnClickYes(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        StartCoroutine(WaitForTakeoverFinish());
    }

    IEnumerator WaitForTakeoverFinish()
    {
        // 引き継ぐプレイヤーのIDで引継ぎを終える
        if (!netManager.PostRequestTakeover<TakeoverFinish>(WWWDef.APIType.TakeoverFinish, new TakeoverFinish(), takeoverPlayer.pid)) yield break;

        LockClick();
        loadPanel.ShowUp(0f);

        while (netManager.WWWState != WWWDef.WWWState.Finish) {
            yield return null;
        }

        // takeoverPlayer comes from the input step; Yes sits on the check panel, which is shown
        // only after that step succeeded.
        if (netManager.Result == WWWDef.Result.Success) {
            var res = JsonUtil.Deserialize<TakeoverFinishRes>(netManager.GetReponsJSON());

            // Save data switches to the taken-over player: its id and icd, plus two flags that are
            // true when the response's sel and btl are non-zero. Save persists them before the
            // finish panel appears.
            appData.savedata.playerID = takeoverPlayer.pid;
            appData.savedata.icd = takeoverPlayer.icd;
            appData.savedata.isPostSelected = res.sel != 0;
            appData.savedata.isCombatTutorialFinished = res.btl != 0;
            appData.Save();

            pnlCheck.IsVisible = false;
            pnlFinish.IsVisible = true;
        }

        loadPanel.Hide(0f);
        UnlockClick();
    }

    void OnClickFinish(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        LockClick();

        selectedAction = (int)Action.Finish;
        Hide();
    }
}
