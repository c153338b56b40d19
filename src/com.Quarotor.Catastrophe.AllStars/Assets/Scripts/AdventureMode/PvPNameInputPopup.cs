/*
 * Shows a name-entry popup that sends the typed name to the server and tells its parent
 * organization popup whether the user confirmed or cancelled. Update is a small state machine
 * keyed on viewStep: it reads button clicks, runs alpha fades between the input and verification
 * views, and polls the network manager while a request is pending. While isLockScreen is set,
 * button handling is skipped so only the fade and the response polling run. Edits to the input
 * field are trimmed to a weighted character budget. When the hide animation finishes, the parent
 * receives closeAction and the current text.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Generated.Language;
using Quarotor.Common.GUI;
using MatchData;

public class PvPNameInputPopup : BasePopup
{
	/// <summary>
	/// Result reported to the parent once the popup has finished hiding.
	/// </summary>
	public enum Action
	{
		Cancel,
		OK,
	}

	/// <summary>
	/// Seconds a fade between the input and verification views takes.
	/// </summary>
	[SerializeField]
	private float switchStepTime = 0.3f;

    /// <summary>
    /// A weighted count above this triggers trimming in CheckInputCharacterLength.
    /// </summary>
    private const int MaxOfCharacterLength = 7;  // 入力文字数の最大値
    private const int MaxOfByteLength = 14;  // 入力文字数の最大値（バイト数）

    private Organization parentPopup;

    private Organization ParentPopup
    {
        get
        {
            // Looks up the component from the parent's children on first access and caches it for
            // later calls.
            return parentPopup ?? (parentPopup = transform.parent.GetComponentInChildren<Organization>());
        }
    }

    private float switchCount;
    private float time;
    /// <summary>
    /// Seconds WaitResponse may last before it gives up and returns to input with an error.
    /// </summary>
    private float DummyWaitTime = 3f;

    private ViewStep viewStep;

    private InputField nameField;
    private UGUIMenuButton btnYes;
    private UGUIMenuButton btnNo;
    private Text lblDesc;
    private Text lblRule;
    private Text lblVerification;
    private Text lblError;

    private Action closeAction;

    private enum ViewStep
    {
        WaitInput,      // 名前入力待ち
        ToVerify,       // クライアント認証画面を表示
        Verify,         // クライアント認証画面
        ToWaitInput,    // 名前入力に戻る
        WaitResponse,   // 結果待ち
    }

    /// <summary>
    /// Request body posted for the name change; its name property carries the field text.
    /// </summary>
    public class JsonNameRequestParam
    {
        public string name { get; set; }
    }
    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GetComponentInsts();
    }

    /// <summary>
    /// GetComponent
    /// </summary>
    protected override void GetComponentInsts()
    {
        base.GetComponentInsts();

        // If any child path is missing, FindChild returns null and the following GetComponent call
        // throws.
        var basePanel = transform.FindChild("imgPanelBack");
        nameField   = basePanel.FindChild("input/nameField").GetComponent<InputField>();
        // Every edit, and leaving the field, runs the length check, so pasted text is trimmed too.
        nameField.onValueChanged.AddListener((string s) => { ChangeInputFieldValue(); });
        nameField.onEndEdit.AddListener((string s) => { OnInputFieldFocusOut(); });

        btnYes      = basePanel.FindChild("input/btnYes").GetComponent<UGUIMenuButton>();
        btnNo       = basePanel.FindChild("input/btnNo").GetComponent<UGUIMenuButton>();

        lblError = basePanel.FindChild("input/lblExplain").GetComponent<Text>();

    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // Fades advance every frame whether or not the screen is locked.
        if (viewStep == ViewStep.ToVerify || viewStep == ViewStep.ToWaitInput) SwitchMenu();

        if (isLockScreen)
        {
            if (viewStep == ViewStep.WaitResponse)
            {
                time += Time.deltaTime;
                //　ダミー処理
                if (time >= DummyWaitTime)
                {
                    time = 0;
                    loadPanel.Hide(0.1f);

                    lblError.text = AppData.GetStr(CommonRes.GenInfoText.PlayerNameInputError);
                    switchCount = 0f;
                    nameField.enabled = true;
                    isLockScreen = false;
                    viewStep = ViewStep.WaitInput;
                }
                else
                {
                    if (netManager.WWWState == WWWDef.WWWState.Finish)
                    {
                        loadPanel.Hide(0.1f);

                        // On a server error or no result, it returns to input, and the early
                        // return keeps the popup open.
                        if (netManager.Result == WWWDef.Result.SurverError || netManager.Result == WWWDef.Result.None)
                        {
                            lblError.text = AppData.GetStr(CommonRes.GenInfoText.PlayerNameInputError);
                            switchCount = 0f;
                            nameField.enabled = true;
                            isLockScreen = false;
                            viewStep = ViewStep.WaitInput;
                            return;
                        }

                        string responseStr = netManager.GetReponsJSON();
                        DebugEx.Log("PvPBattalionNameInput: " + responseStr);
                        // On success it hides with closeAction still OK, so FinishHideAnimation
                        // reports OK to the parent.
                        Hide();
                    }
                }
            }

            return;
        }

        switch (viewStep)
        {
            case ViewStep.WaitInput:
                if (btnYes.ClickAction())
                {
                    // The lock and the disabled field stop further clicks and edits until the
                    // response or timeout.
                    isLockScreen = true;

					// 変更
					switchCount = 0f;
					nameField.enabled = false;
					viewStep = ViewStep.WaitResponse;
					loadPanel.ShowUp(0f);

                    // Set before posting so that a later successful Hide reports OK.
                    closeAction = PvPNameInputPopup.Action.OK;

                    JsonNameRequestParam param = new JsonNameRequestParam();
                    param.name = nameField.text;

					netManager.PostRequest<JsonNameRequestParam>(WWWDef.APIType.PvPChangeBattalionName, param);
                }

                // Cancel hides immediately without any request.
                if (btnNo.ClickAction())
                {
                    isLockScreen = true;
                    Hide();
                    closeAction = PvPNameInputPopup.Action.Cancel;
                }
                break;
            case ViewStep.Verify:
                // Confirming here only enters WaitResponse and shows the loader; the response or
                // the timeout then decides.
                if (btnYes.ClickAction())
                {
                    // 変更
                    isLockScreen = true;
                    loadPanel.ShowUp(0.1f);

                    viewStep = ViewStep.WaitResponse;
                }
                else if (btnNo.ClickAction())
                {
                    isLockScreen = true;
                    switchCount = 0f;
                    // Starts the reverse fade, which re-enables the field when it ends.
                    viewStep = ViewStep.ToWaitInput;
                }
                break;

        }
    }

    /// <summary>
    /// Show
    /// </summary>
    public override void Show(PopupActCallBack callBack)
    {
        base.Show(callBack);

        // Every showing starts at the input step, whatever state a previous showing left.
        viewStep = ViewStep.WaitInput;
    }

    /// <summary>
    /// FinishShowAnimation
    /// </summary>
    public override void FinishShowAnimation()
    {
        base.FinishShowAnimation();

    }

    /// <summary>
    /// FinishHideAnimation
    /// </summary>
    public override void FinishHideAnimation()
    {
        DebugEx.Log("FinishHideAnimation");

        
        var rk = ParentPopup;
        // Passes the close result and the final text to the parent, which handles the popup's
        // removal.
        rk.DestroyPvPTeamNameInputPopup(closeAction, NameField.text);

    }
    /// <summary>
    /// SwitchMenu
    /// </summary>
    private void SwitchMenu()
    {
        switchCount += Time.deltaTime;

        bool isEnd = switchCount > switchStepTime;
        // Example: with switchStepTime 0.3 and switchCount 0.15, alpha is 0.5; once past 0.3 it
        // clamps to 1.
        float alpha = isEnd ? 1f : switchCount / switchStepTime;
        float alpha2 = 1f - alpha;

        // When going back, the two alphas swap, so the verification elements fade out and the
        // input labels fade in.
        if (viewStep == ViewStep.ToWaitInput)
        {
            float tmp = alpha;
            alpha = alpha2;
            alpha2 = tmp;
        }

        lblDesc.SetAlpha(alpha2);
        lblRule.SetAlpha(alpha2);
        lblError.SetAlpha(alpha2);

        btnYes.ButtonImage.SetAlpha(alpha);
        btnYes.Label.SetAlpha(alpha);
        btnNo.ButtonImage.SetAlpha(alpha);
        btnNo.Label.SetAlpha(alpha);

        lblVerification.SetAlpha(alpha);

        // Only at the end of a fade does the step advance and the lock clear.
        if (isEnd)
        {
            if (viewStep == ViewStep.ToVerify)
            {
                viewStep = ViewStep.Verify;
            }
            else if (viewStep == ViewStep.ToWaitInput)
            {
                viewStep = ViewStep.WaitInput;
                nameField.enabled = true;
            }

            isLockScreen = false;
        }
    }

    /// <summary>
    /// 入力文字数制限に引っ掛かる場合は前文字列を表示
    /// </summary>
    private void CheckInputCharacterLength(string str)
    {
        // 入力された文字列の長さをチェック
        int byteCount = 0;
        for (int i=0; i<str.Length; i++)
        {
            // Characters in these code ranges weigh 1 and all others weigh 2.
            if (str[i] >= '\x0000' && str[i] <= '\x0080' ||
                str[i] == '\uF8F0' ||
                (str[i] >= '\uFF61' && str[i] <= '\uFF9F') ||
                (str[i] >= '\uF8F1' && str[i] <= '\uF8F3'))
            {
                byteCount += 1;
            }
            else
            {
                byteCount += 2;
            }
        }

        // Example: eight characters of weight 2 total 16, which is above 7, so the second pass
        // trims the text.
        if (byteCount > MaxOfCharacterLength)
        {
            string correctword = string.Empty;
            byteCount = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] >= '\x0000' && str[i] <= '\x0080' ||
                    str[i] == '\uF8F0' ||
                    (str[i] >= '\uFF61' && str[i] <= '\uFF9F') ||
                    (str[i] >= '\uF8F1' && str[i] <= '\uF8F3'))
                {
                    byteCount += 1;
                }
                else
                {
                    byteCount += 2;
                }
                
                // The character that pushes the total past 14 is dropped before it is appended; in
                // the example, seven characters totalling 14 are kept.
                if (byteCount > MaxOfByteLength)
                {
                    break;
                }
                
                correctword += str[i].ToString();
            }
            
            // Writes the trimmed text back, replacing what the user typed.
            nameField.text = correctword;
        }
    }

    /// <summary>
    /// Read by FinishHideAnimation to hand the entered name to the parent.
    /// </summary>
    public InputField NameField
    {
        get
        {
            return nameField;
        }
    }

    /// <summary>
    /// 入力文字数制限に引っ掛かる場合は前文字列を表示
    /// </summary>
    public void ChangeInputFieldValue()
    {
        //ネット通信でエラーになった場合は文字列表示を消す
        if (lblError.text.Length > 0)   lblError.text = string.Empty;

        // Any edit clears a shown error message first, then applies the length limit.
        CheckInputCharacterLength(nameField.text);
    }

    public void OnInputFieldFocusOut()
    {
        // Rechecks the length when editing ends, so a value committed on focus loss is trimmed as
        // well.
        CheckInputCharacterLength(nameField.text);
    }
}
