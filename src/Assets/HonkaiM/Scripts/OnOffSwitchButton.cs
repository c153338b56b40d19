/*
 * A menu button that flips its on/off state each time a click is confirmed and shows one of two
 * sprites to match. Its ClickAction must be polled every frame, like the base button's.
 */
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// ON/OFF を切り替えるスイッチボタン.
/// ClickAction()でクリックが確定するとON/OFFが入れ替わり、また押せるようになる. IsOnを外から設定してもよい.
/// ボタンの画像はON/OFFで差し替える.
/// </summary>
public class OnOffSwitchButton : UGUIMenuButton
{
	/// <summary>ONの時の画像</summary>
	[SerializeField]
	private Sprite spriteOn = null;

	/// <summary>OFFの時の画像</summary>
	[SerializeField]
	private Sprite spriteOff = null;

	private bool isOn = false;

	/// <summary>ONかどうか</summary>
	public bool IsOn
	{
		get { return isOn; }
		set
		{
			isOn = value;
			ButtonImage.sprite = isOn ? spriteOn : spriteOff;
		}
	}

	/// <summary>
	/// クリックの判定. クリックが確定したらON/OFFを入れ替え、また押せるようにしてtrueを返す
	/// </summary>
	public override bool ClickAction()
	{
		if (base.ClickAction())
		{
			IsOn = !IsOn;
			// Prepare clears the base button's blink and press state so the switch can be pressed
			// again at once; it does not touch isOn.
			Prepare();
			return true;
		}
		return false;
	}
}
