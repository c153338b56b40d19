/*
 * Yes/No popup. GetComponentInsts caches both buttons, and the three-argument Show writes the
 * title and message before showing. Update then polls the buttons every frame and reports 1 for
 * Yes or 0 for No through the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 汎用の確認ポップアップ. はい(1)・いいえ(0)でコールバックを呼ぶ. 閉じるのは呼び出し側(Hide).
/// </summary>
public class GeneralConfirmPopup : BasePopup
{
	private UGUIMenuButton btnYes;
	private UGUIMenuButton btnNo;

	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		btnYes = transform.FindChild("btnYes").GetComponent<UGUIMenuButton>();
		btnNo = transform.FindChild("btnNo").GetComponent<UGUIMenuButton>();
	}

	public override void Show(PopupActCallBack callBack)
	{
		base.Show(callBack);
		ShowPopup();
	}

	/// <summary>タイトルとメッセージを入れて表示する</summary>
	public void Show(string title, string message, PopupActCallBack callBack)
	{
		transform.FindChild("lblTitle").GetComponent<Text>().text = title;
		transform.FindChild("lblMessage").GetComponent<Text>().text = message;
		Show(callBack);
	}

	private void Update()
	{
		// Polling waits until the buttons are cached and a callback is set. Yes is checked first,
		// so at most one result fires per frame.
		if (btnYes == null || PopUpActCallBack == null)
		{
			return;
		}
		if (btnYes.ClickAction())
		{
			PopUpActCallBack(1);
		}
		else if (btnNo.ClickAction())
		{
			PopUpActCallBack(0);
		}
	}
}
