/*
 * Lets the player enter a serial code, posts it to the SerialCodeInput API, and on success swaps
 * the input panel for a result panel listing the rewards. GetComponentInsts wires up the two
 * panels and leaves only the input panel visible with Send disabled. Update polls the buttons each
 * frame and starts the WaitForSerialCodeInput coroutine. The isLockScreen flag is shared between
 * Update and the coroutine, so no button is handled while a request is running or a close has
 * begun. Closing runs Hide, and FinishHideAnimation then passes 0 to the popup callback.
 */
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// シリアルコード入力ポップアップ.
/// シリアルコードを入力して送信し(SerialCodeInput)、受け取った報酬を一覧で表示する. 閉じたらコールバックを呼ぶ.
/// </summary>
public class CreateSerialCodePopup : BasePopup
{
	/// <summary>
	/// Request body for the post; ser holds the text typed into the input field.
	/// </summary>
	[System.Serializable]
	public class JsonRequestSerialCode
	{
		public string ser;
	}

	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		this.resourceManager = base.GetComponent<HMRewardResourceManager>();

		this.pnlInput = base.transform.FindChild("pnlInput").GetComponent<UGUIPanel>();
		this.txtSerialCode = this.pnlInput.transform.FindChild("txtSerialCode").GetComponent<InputField>();
		this.btnSend = this.pnlInput.transform.FindChild("btnSend").GetComponent<UGUIMenuButton>();
		this.btnClose = this.pnlInput.transform.FindChild("btnClose").GetComponent<UGUIMenuButton>();

		this.pnlResult = base.transform.FindChild("pnlResult").GetComponent<UGUIPanel>();
		this.btnOK = this.pnlResult.transform.FindChild("btnOK").GetComponent<UGUIMenuButton>();

		this.txtSerialCode.text = string.Empty;
		// Send stays enabled only while the field holds at least one character, so an empty code
		// is never posted.
		this.txtSerialCode.onValueChanged.AddListener(delegate(string s)
		{
			this.btnSend.IsEnable = (this.txtSerialCode.text.Length > 0);
		});
		this.btnSend.IsEnable = false;

		this.pnlInput.IsVisible = true;
		this.pnlResult.IsVisible = false;
	}

	private void Update()
	{
		// Every handled click below sets this flag, and while it is set no button is read, so a
		// double tap cannot start a second request or hide twice.
		if (this.isLockScreen)
		{
			return;
		}
		if (this.pnlInput.IsVisible && this.btnSend.ClickAction())
		{
			this.isLockScreen = true;
			base.StartCoroutine(this.WaitForSerialCodeInput());
		}
		else if (this.pnlInput.IsVisible && this.btnClose.ClickAction())
		{
			this.isLockScreen = true;
			this.Hide();
		}
		else if (this.pnlResult.IsVisible && this.btnOK.ClickAction())
		{
			this.isLockScreen = true;
			this.Hide();
		}
	}

	/// <summary>
	/// シリアルコードを送信し、受け取った報酬を表示する
	/// </summary>
	private IEnumerator WaitForSerialCodeInput()
	{
		JsonRequestSerialCode param = new JsonRequestSerialCode();
		param.ser = this.txtSerialCode.text;
		// If the request cannot be started, the send button is reset and the lock lifted so the
		// player can retry; the loading circle is never shown in this case.
		if (!this.netManager.PostRequest<JsonRequestSerialCode>(WWWDef.APIType.SerialCodeInput, param))
		{
			this.btnSend.Prepare();
			this.isLockScreen = false;
			yield break;
		}
		this.loadPanel.ShowUp(0f);
		while (this.netManager.WWWState != WWWDef.WWWState.Finish)
		{
			yield return null;
		}
		if (this.netManager.Result != WWWDef.Result.Success)
		{
			// エラーの表示は通信側で行う. 入力し直せるようにする
			this.loadPanel.Hide(0f);
			this.btnSend.Prepare();
			this.isLockScreen = false;
			yield break;
		}

		SerialCodeFinishRes res = JsonUtil.Deserialize<SerialCodeFinishRes>(this.netManager.GetReponsJSON());
		// A response without rewards is treated as an empty list, so the loops below run zero
		// times and every row is cleared.
		SerialCodeFinishStruct[] rewards = res.rewards ?? new SerialCodeFinishStruct[0];

		// 報酬アイコンの読み込み
		List<string> iconBundles = new List<string>();
		// Duplicate bundle paths are skipped, e.g. three rewards sharing one icon bundle add only
		// one path to preload.
		foreach (SerialCodeFinishStruct reward in rewards)
		{
			string bundle = CommonRes.GetItemIconsBundlePath(reward.kind, reward.id);
			if (!iconBundles.Contains(bundle))
			{
				iconBundles.Add(bundle);
			}
		}
		if (iconBundles.Count > 0)
		{
			this.resourceManager.StartPreloadABIcons(iconBundles);
			while (!this.resourceManager.IsPreloadABIcons())
			{
				yield return null;
			}
			this.resourceManager.Release();
		}

		// Rows past the reward count get null, e.g. 5 rows with 2 rewards clear rows 2 to 4;
		// rewards past the row count are not shown.
		for (int i = 0; i < this.rowList.Count; i++)
		{
			this.rowList[i].SetValue(i < rewards.Length ? rewards[i] : null);
		}
		this.pnlInput.IsVisible = false;
		this.pnlResult.IsVisible = true;
		this.loadPanel.Hide(0f);
		this.isLockScreen = false;
	}

	public override void FinishHideAnimation()
	{
		if (this.PopUpActCallBack != null)
		{
			this.PopUpActCallBack(0);
		}
	}

	private HMRewardResourceManager resourceManager;

	private UGUIPanel pnlInput;

	private InputField txtSerialCode;

	private UGUIMenuButton btnSend;

	private UGUIMenuButton btnClose;

	private UGUIPanel pnlResult;

	private UGUIMenuButton btnOK;

	[SerializeField]
	private List<SerialDataRow> rowList;
}
