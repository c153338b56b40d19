/*
 * A menu button with an icon child named "imgIcon" whose colour follows the enabled state: its
 * authored colour when enabled, gray when disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// アイコン付きのメニューボタン.
/// ボタンの上にアイコン画像(imgIcon)を重ね、押せない時はアイコンもグレーにする.
/// </summary>
public class UGUIMenuAddIconButton : UGUIMenuButton {

	private Image iconImage = null;
	private Color iconDefaultColor = Color.white;

	/// <summary>ボタンに重ねるアイコン</summary>
	public Image IconImage
	{
		get { return iconImage ?? (iconImage = transform.FindChild("imgIcon").GetComponent<Image>()); }
	}

	protected override void Awake()
	{
		// Stored before `base.Awake` runs, from the icon's colour as set up in the scene.
		iconDefaultColor = IconImage.color;
		base.Awake();
	}

	protected override void SetButtonColor(Color color)
	{
		base.SetButtonColor(color);
		IconImage.color = isEnable ? iconDefaultColor : Color.gray;
	}
}
