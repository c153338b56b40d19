/*
 * Issues a takeover code. The player types a password, OnClickSend posts it to TakeoverStart, and
 * on success the returned code is stored in the save data, saved and shown on the finish panel.
 * Buttons are wired through onClick delegates rather than polled. isLockScreen stops a send or
 * close from starting while a request is running or a hide has begun. When the hide animation
 * ends, the callback runs and the popup destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 引き継ぎコード発行ポップアップ.
/// パスワードを入力して引き継ぎコードを発行し(TakeoverStart)、発行したコードを表示してセーブデータに保存する.
/// 閉じたらコールバックを呼び、自分を破棄する.
/// </summary>
public class CreateTakeoverCodePopup : BasePopup
{
	// 入力
	private UGUIPanel pnlInput;
	private InputField txtPassword;
	private UGUIMenuButton btnSend;
	private UGUIMenuButton btnCancel;

	// 発行したコード
	private UGUIPanel pnlFinish;
	private Text lblCode;
	private UGUIMenuButton btnClose;

	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();

		pnlInput = transform.FindChild("pnlInput").GetComponent<UGUIPanel>();
		txtPassword = pnlInput.transform.FindChild("txtPassword").GetComponent<InputField>();
		btnSend = pnlInput.transform.FindChild("btnSend").GetComponent<UGUIMenuButton>();
		btnCancel = pnlInput.transform.FindChild("btnCancel").GetComponent<UGUIMenuButton>();

		pnlFinish = transform.FindChild("pnlFinish").GetComponent<UGUIPanel>();
		lblCode = pnlFinish.transform.FindChild("lblCode").GetComponent<Text>();
		btnClose = pnlFinish.transform.FindChild("btnClose").GetComponent<UGUIMenuButton>();

		txtPassword.text = string.Empty;
		// Send is enabled only while the password is non-empty.
		txtPassword.onValueChanged.AddListener((string s) => { btnSend.IsEnable = txtPassword.text.Length > 0; });
		btnSend.IsEnable = false;
		btnSend.onClick = OnClickSend;
		btnCancel.onClick = OnClickClose;
		btnClose.onClick = OnClickClose;

		pnlInput.IsVisible = true;
		pnlFinish.IsVisible = false;
	}

	/// <summary>
	/// 発行ボタン
	/// </summary>
	void OnClickSend(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();

		if (isLockScreen) {
			return;
		}
		StartCoroutine(WaitForTakeoverStart());
	}

	IEnumerator WaitForTakeoverStart()
	{
		// パスワードを付けて引き継ぎコードを発行する
		var param = new TakeoverStart() { pwd = txtPassword.text };
		// If the post cannot start, nothing is locked or shown, so the player can press Send
		// again.
		if (!netManager.PostRequest<TakeoverStart>(WWWDef.APIType.TakeoverStart, param)) yield break;

		isLockScreen = true;
		loadPanel.ShowUp(0f);

		while (netManager.WWWState != WWWDef.WWWState.Finish) {
			yield return null;
		}

		// On failure the input panel stays visible with the typed password so the player can
		// retry; in both cases the loading circle is hidden and the lock lifted.
		if (netManager.Result == WWWDef.Result.Success) {
			var res = JsonUtil.Deserialize<TakeoverStartRes>(netManager.GetReponsJSON());

			// The code is stored and saved before the label is filled.
			appData.savedata.takeoverCode = res.hcd;
			appData.Save();

			lblCode.text = res.hcd;
			pnlInput.IsVisible = false;
			pnlFinish.IsVisible = true;
		}

		loadPanel.Hide(0f);
		isLockScreen = false;
	}

	/// <summary>
	/// 閉じる・キャンセルボタン
	/// </summary>
	void OnClickClose(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();

		if (isLockScreen) {
			return;
		}
		// Locked so further clicks are ignored while the hide animation plays.
		isLockScreen = true;
		Hide();
	}

	public override void FinishHideAnimation()
	{
		if (PopUpActCallBack != null) {
			PopUpActCallBack();
		}
		// Destroyed only after the callback has run.
		Destroy(this.gameObject);
	}
}
