/*
 * Popup for entering a player name, confirming it and registering it with the server. Update runs
 * a small step machine. Next crossfades to the confirmation controls, No fades back, and Yes posts
 * a PlayerMake request and waits for the reply. While isLockScreen is set, input is ignored and
 * only the crossfade and the response check run. A server error shows a message and fades back to
 * input. Any other result stores the returned uid and icd in the save data, saves it and hides the
 * popup.
 */
using UnityEngine;

using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using UnityEngine.UI;

public class NameInputPopup : BasePopup
{

	private const int MaxOfCharacterLength = 6;
	private const int MaxOfByteLength = 12;

	private enum ViewStep
	{
		WaitInput,
		ToVerify,
		Verify,
		ToWaitInput,
		WaitResponse,
	}

	[SerializeField]
	private float switchStepTime = 0.3f;

	private float switchCount;
	private ViewStep viewStep;

	private InputField nameField;
	public InputField NameField{ get{ return nameField;}}
	private UGUIMenuButton btnNext;
	private UGUIMenuButton btnYes;
	private UGUIMenuButton btnNo;
	
	private Text lblDesc;
	private Text lblRule;
	private Text lblVerification;
	private Text lblError;

	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		
		// --- UI
		Transform parentTran = transform.FindChild("imgPanelBack");
		btnNext = parentTran.FindChild("btnNext").GetComponent<UGUIMenuButton>();
		btnNext.IsEnable = false;
		nameField = parentTran.FindChild("nameField").GetComponent<InputField>();
		nameField.onValueChanged.AddListener((string s) => { ChangeInputFieldValue(); });
		nameField.onEndEdit.AddListener((string s) => { OnInputFieldFocusOut(); });
		btnYes = parentTran.FindChild("btnYes").GetComponent<UGUIMenuButton>();
		btnNo = parentTran.FindChild("btnNo").GetComponent<UGUIMenuButton>();
		
		lblDesc = parentTran.FindChild("lblDesc").GetComponent<Text>();
		lblRule = parentTran.FindChild("lblRule").GetComponent<Text>();
		lblVerification = parentTran.FindChild("lblVerification").GetComponent<Text>();
		lblError = parentTran.FindChild("lblError").GetComponent<Text>();
		lblError.text = string.Empty;

		// The confirmation controls start fully transparent, and SwitchMenu brings them in.
		btnYes.ButtonImage.SetAlpha(0f);
		btnYes.Label.SetAlpha(0f);
		btnNo.ButtonImage.SetAlpha(0f);
		btnNo.Label.SetAlpha(0f);
		lblVerification.SetAlpha(0f);
	}
	
	private void Update()
	{
		if (viewStep == ViewStep.ToVerify || viewStep == ViewStep.ToWaitInput)
		{
			SwitchMenu();
		}
		
		// Set by each transition and by the request. SwitchMenu clears it when a crossfade ends,
		// so the response wait stays locked until Hide.
		if (isLockScreen)
		{
			// レスポンスチェック
			if (viewStep == ViewStep.WaitResponse && 
			    netManager.WWWState == WWWDef.WWWState.Finish)
			{

				loadPanel.Hide(0.1f);
				
				if (netManager.Result == WWWDef.Result.SurverError)
				{
					lblError.text = AppData.GetStr(CommonRes.GenInfoText.PlayerNameInputError);
					switchCount = 0f;
					viewStep = ViewStep.ToWaitInput;
					// Next stays disabled until the name is edited again, because only
					// ChangeInputFieldValue re-enables it.
					btnNext.IsEnable = false;
				}
				else
				{
					string json = netManager.GetReponsJSON();
					PlayerMakeRes res = JsonUtil.Deserialize<PlayerMakeRes>(json);
					
					appData.savedata.playerID = res.uid;
					appData.savedata.icd = res.icd;
					appData.Save();
							
					Hide();
				}
				
			}
			return;
		}

		// 入力
		switch (viewStep)
		{
		case ViewStep.WaitInput:
			if (btnNext.ClickAction())
			{
				isLockScreen = true;
				switchCount = 0f;
				// The name field stays disabled through confirmation. It is re-enabled only when
				// the crossfade back to WaitInput ends.
				nameField.enabled = false;
				viewStep = ViewStep.ToVerify;
			}
			break;
		case ViewStep.Verify:
			if (btnYes.ClickAction())
			{
				isLockScreen = true;
				
				PlayerMake request = new PlayerMake();
				request.name = nameField.text;

				netManager.PostRequest<PlayerMake>(WWWDef.APIType.PlayerMake, request);
				loadPanel.ShowUp(0.1f);
				
				viewStep = ViewStep.WaitResponse;
			}
			else if (btnNo.ClickAction())
			{
				isLockScreen = true;
				switchCount = 0f;
				viewStep = ViewStep.ToWaitInput;
			}
			break;
		}
	}
	
	public override void Show(PopupActCallBack callBack)
	{
		base.Show(callBack);
		
		viewStep = ViewStep.WaitInput;
	}
		
	public override void FinishShowAnimation(){ base.FinishShowAnimation(); }
	/// <summary>
	/// When the hide animation ends, 0 is reported through the callback passed to Show.
	/// </summary>
	public override void FinishHideAnimation(){ PopUpActCallBack(0); }
	
	private void SwitchMenu()
	{
		switchCount += Time.deltaTime;
		bool finish = switchCount > switchStepTime;

		// alpha1 fades the confirmation controls in and alpha2 fades the input controls out. With
		// switchStepTime 0.3 and switchCount 0.15, both are 0.5. For ToWaitInput the two are
		// swapped, so the fade runs the other way.
		float alpha1 = finish ? 1.0f : switchCount / switchStepTime;
		float alpha2 = 1.0f - alpha1;

		if (viewStep == ViewStep.ToWaitInput)
		{
			float tmp = alpha1;
			alpha1 = alpha2;
			alpha2 = tmp;
		}


		btnNext.ButtonImage.SetAlpha(alpha2);
		btnNext.Label.SetAlpha(alpha2);
		
		lblDesc.SetAlpha(alpha2);
		lblRule.SetAlpha(alpha2);
		lblError.SetAlpha(alpha2);

		btnYes.ButtonImage.SetAlpha(alpha1);
		btnYes.Label.SetAlpha(alpha1);
		btnNo.ButtonImage.SetAlpha(alpha1);
		btnNo.Label.SetAlpha(alpha1);
		lblVerification.SetAlpha(alpha1);

		if (finish)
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
	/// Characters in the listed code ranges count as one unit and all others as two. If the total
	/// exceeds MaxOfCharacterLength, the text is rebuilt, keeping characters while the running
	/// total stays within MaxOfByteLength. For example, seven two-unit characters (14 units) are
	/// cut to six (12 units), while eight one-unit characters (8 units) are rebuilt unchanged.
	/// </summary>
	private void CheckInputCharacterLength(string str)
	{
		int len = 0;
		for (int i = 0; i < str.Length; i++)
		{
			if ((str[i] >= 0x00 && str[i] < 0x81) || str[i] == (char)0xf8f0 || (str[i] >= 0xff61 && str[i] < 0xffa0) || 
			    (str[i] >= 0xf8f1 && str[i] < 0xf8f4))
			{
				len++;
			}
			else
			{
				len += 2;
			}
		}
		
		if (len > MaxOfCharacterLength)
		{
			string temp = string.Empty;
			len = 0;
			for (int i = 0; i < str.Length; i++)
			{
				if ((str[i] >= 0x00 && str[i] < 0x81) || str[i] == (char)0xf8f0 || (str[i] >= 0xff61 && str[i] < 0xffa0) || 
				    (str[i] >= 0xf8f1 && str[i] < 0xf8f4))
				{
					len++;
				}
				else
				{
					len += 2;
				}
				
				if (len > MaxOfByteLength)
				{
					break;
				}
				temp += str[i].ToString();
			}
			nameField.text = temp;
		}
	}

	public void ChangeInputFieldValue()
	{
		if (lblError.text.Length > 0)
		{
			lblError.text = string.Empty;
		}
		
		// Next is enabled from the text as it stands before the truncation below.
		btnNext.IsEnable = nameField.text.Length > 0;
		
		CheckInputCharacterLength(nameField.text);
	}
	
	/// <summary>
	/// Repeats the length check when editing ends.
	/// </summary>
	public void OnInputFieldFocusOut()
	{
		CheckInputCharacterLength(nameField.text);
	}
}
