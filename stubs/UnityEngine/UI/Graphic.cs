// Stands in for the Unity engine: UnityEngine.UI Graphic, MaskableGraphic, Text, Image (they keep their state; nothing is drawn).
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Gives Graphic, Text and Image Unity's fields and defaults as stored state, with Text
	/// estimating its layout size from character counts, because nothing is drawn or measured with
	/// a font.
	/// </summary>
	public abstract class Graphic : UIBehaviour
	{
		static Material sharedDefaultMaterial;

		protected Material m_Material;
		protected Color m_Color = Color.white;

		protected Graphic() { }

		public static Material defaultGraphicMaterial
		{
			get
			{
				if (sharedDefaultMaterial == null) sharedDefaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
				return sharedDefaultMaterial;
			}
		}

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual bool raycastTarget { get; set; } = true;

		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set { m_Material = value; }
		}

		/// <summary>
		/// Unity's Graphic returns a plain white texture here; this stub returns null.
		/// </summary>
		public virtual Texture mainTexture { get { return null; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public Canvas canvas { get { return Canvas.Of(gameObject); } }

		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic
	{
		protected MaskableGraphic() { }

		public bool maskable { get; set; } = true;
	}

	public class Text : MaskableGraphic
	{
		protected string m_Text = string.Empty;

		protected Text() { }

		// kept exactly as set (null becomes "", as Unity's setter does)
		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public Font font { get; set; }

		public int fontSize { get; set; } = 14;

		public float lineSpacing { get; set; } = 1f;

		public bool supportRichText { get; set; } = true;

		public bool resizeTextForBestFit { get; set; }

		public int resizeTextMinSize { get; set; } = 10;

		public int resizeTextMaxSize { get; set; } = 40;

		/// <summary>
		/// Unity's Text returns its font material's texture, or else its own material's texture;
		/// this stub always returns null.
		/// </summary>
		public override Texture mainTexture { get { return null; } }

		// the layout sizes, estimated as the text would be set: a full-width character is fontSize wide, others half;
		// lines break at the rect's width and at '\n'
		public virtual float preferredWidth
		{
			get
			{
				float widest = 0f;
				foreach (var line in Plain().Split('\n')) widest = Mathf.Max(widest, Width(line));
				return widest;
			}
		}

		public virtual float preferredHeight
		{
			get
			{
				float limit = rectTransform == null ? 0f : rectTransform.rect.width;
				int lines = 0;
				foreach (var line in Plain().Split('\n'))
				{
					lines++;
					float x = 0f;
					foreach (char ch in line)
					{
						float w = CharWidth(ch);
						if (x > 0f && limit > 0f && x + w > limit)
						{
							lines++;
							x = 0f;
						}
						x += w;
					}
				}
				return lines * fontSize * lineSpacing;
			}
		}

		string Plain()
		{
			if (!supportRichText || m_Text.IndexOf('<') < 0) return m_Text;
			var sb = new StringBuilder(m_Text.Length);
			int i = 0;
			while (i < m_Text.Length)
			{
				int close = m_Text[i] == '<' ? m_Text.IndexOf('>', i) : -1;
				if (close > i && IsTag(m_Text.Substring(i + 1, close - i - 1))) i = close + 1;
				else sb.Append(m_Text[i++]);
			}
			return sb.ToString();
		}

		static bool IsTag(string inner)
		{
			string name = inner.TrimStart('/');
			int end = name.IndexOfAny(new[] { '=', ' ' });
			if (end >= 0) name = name.Substring(0, end);
			switch (name)
			{
				case "b": case "i": case "size": case "color": case "material": case "quad": return true;
				default: return false;
			}
		}

		float Width(string line)
		{
			float w = 0f;
			foreach (char ch in line) w += CharWidth(ch);
			return w;
		}

		float CharWidth(char ch) { return ch > 0xFF && !(ch >= 0xFF61 && ch <= 0xFF9F) ? fontSize : fontSize * 0.5f; }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

		public enum OriginHorizontal { Left, Right }

		public enum OriginVertical { Bottom, Top }

		public enum Origin90 { BottomLeft, TopLeft, TopRight, BottomRight }

		public enum Origin180 { Bottom, Left, Top, Right }

		public enum Origin360 { Bottom, Right, Top, Left }

		float fillAmountValue = 1f;
		Sprite overrideSpriteValue;

		protected Image() { }

		public Sprite sprite { get; set; }

		public Sprite overrideSprite { get { return activeSprite; } set { overrideSpriteValue = value; } }

		Sprite activeSprite { get { return overrideSpriteValue != null ? overrideSpriteValue : sprite; } }

		public Type type { get; set; } = Type.Simple;

		public bool preserveAspect { get; set; }

		public bool fillCenter { get; set; } = true;

		public FillMethod fillMethod { get; set; } = FillMethod.Radial360;

		public float fillAmount
		{
			get { return fillAmountValue; }
			set { fillAmountValue = Mathf.Clamp01(value); }
		}

		public bool fillClockwise { get; set; } = true;

		public int fillOrigin { get; set; }

		public override Texture mainTexture
		{
			get
			{
				var s = activeSprite;
				if (s != null) return s.texture;
				return material != null ? material.mainTexture : null;
			}
		}

		/// <summary>
		/// Unity divides the sprite's rect by the Image's pixelsPerUnit before setting sizeDelta;
		/// this stub uses the sprite's pixel size directly, which matches Unity only when
		/// pixelsPerUnit is 1.
		/// </summary>
		public override void SetNativeSize()
		{
			var s = activeSprite;
			var rt = rectTransform;
			if (s == null || rt == null) return;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}
	}
}
