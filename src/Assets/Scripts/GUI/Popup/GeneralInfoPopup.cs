/*
 * Info popup whose behaviour is set on each Show by ShowOption flags: NoAct hides the OK button,
 * and NotClose keeps the popup open after OK. The title and message labels are found lazily on
 * first access. Update watches the OK button and, on a click, either hides the popup or prepares
 * the button again, then reports 1 to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 汎用のお知らせポップアップ. タイトルとメッセージにOKボタン. OKでコールバック(1)を呼ぶ.
/// </summary>
public class GeneralInfoPopup : BasePopup
{
	/// <summary>表示のオプション</summary>
	[System.Flags]
	public enum ShowOption
	{
		Default = 0,
		/// <summary>OKボタンを出さない(操作できない)</summary>
		NoAct = 1 << 0,
		/// <summary>OKでコールバックを呼んでも閉じない</summary>
		NotClose = 1 << 1,
	}

	private ShowOption option = ShowOption.Default;
	private UGUIMenuButton btnOK;
	private Text lblTitle;
	private Text lblMessage;

	public Text LabelTitle
	{
		get { return lblTitle ?? (lblTitle = transform.FindChild("lblTitle").GetComponent<Text>()); }
	}

	public Text LabelMessage
	{
		get { return lblMessage ?? (lblMessage = transform.FindChild("lblMessage").GetComponent<Text>()); }
	}

	protected override void GetComponentInsts()
	{
		base.GetComponentInsts();
		btnOK = transform.FindChild("btnOK").GetComponent<UGUIMenuButton>();
	}

	public void SetTitleAndMessage(string title, string message)
	{
		LabelTitle.text = title;
		LabelMessage.text = message;
	}

	public override void Show(PopupActCallBack callBack)
	{
		Show(callBack, ShowOption.Default);
	}

	public void Show(PopupActCallBack callBack, ShowOption opt)
	{
		base.Show(callBack);
		option = opt;
		// Flags are tested bitwise, so they combine; option value 3 sets both NoAct and NotClose.
		btnOK.gameObject.SetActive((opt & ShowOption.NoAct) == 0);
		ShowPopup();
	}

	private void Update()
	{
		if (btnOK == null || !btnOK.ClickAction())
		{
			return;
		}
		// The option stored by the last Show decides this branch, so each Show call must pass the
		// flags it wants; the one-argument Show resets them to Default.
		if ((option & ShowOption.NotClose) == 0)
		{
			Hide();
		}
		else
		{
			// With NotClose, Prepare is called on the button instead of Hide, so the popup stays
			// up.
			btnOK.Prepare();
		}
		if (PopUpActCallBack != null)
		{
			PopUpActCallBack(1);
		}
	}
}
