/*
 * Adapts the menu button behaviour of UGUIMenuButton to sprite-based objects: the overridden color
 * hooks route button color to a SpriteRenderer on this object and overlay color to one on the
 * child "imgOverlay", while label text goes to a TextMesh on the child "Label". Each component is
 * looked up on first access and cached in its private field.
 */
using UnityEngine;

namespace Quarotor.Common.GUI
{
	/// <summary>
	/// スプライトのメニューボタン. 動きはUGUIMenuButtonと同じで、画像がSpriteRenderer、ラベルがTextMesh.
	/// </summary>
	public class SpriteMenuButton : UGUIMenuButton
	{
		private SpriteRenderer buttonImage;
		private SpriteRenderer overlaySprite;
		private TextMesh label;

		/// <summary>ボタンの画像</summary>
		public new SpriteRenderer ButtonImage
		{
			get { return buttonImage ?? (buttonImage = GetComponent<SpriteRenderer>()); }
		}

		/// <summary>フォーカス・点滅のオーバーレイ</summary>
		public new SpriteRenderer OverlaySprite
		{
			// Needs a child named "imgOverlay"; if it is missing, FindChild returns null and the
			// chained GetComponent throws.
			get { return overlaySprite ?? (overlaySprite = transform.FindChild("imgOverlay").GetComponent<SpriteRenderer>()); }
		}

		/// <summary>ボタンのラベル</summary>
		public new TextMesh Label
		{
			get { return label ?? (label = transform.FindChild("Label").GetComponent<TextMesh>()); }
		}

		/// <summary>ボタンのラベルの文字</summary>
		public new string Text
		{
			// Going through Label means the first read or write also performs the child lookup.
			get { return Label.text; }
			set { Label.text = value; }
		}

		protected override Color GetButtonColor()
		{
			return ButtonImage.color;
		}

		protected override void SetButtonColor(Color color)
		{
			ButtonImage.color = color;
		}

		protected override Color GetOverlayColor()
		{
			return OverlaySprite.color;
		}

		protected override void SetOverlayColor(Color color)
		{
			OverlaySprite.color = color;
		}
	}
}
