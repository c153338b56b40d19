// Stands in for the Unity engine: the asset types. Each is blank: nothing is drawn or played; a TextAsset holds real text.
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Assets keep only the sizes, colour, shader and text they are given.
	/// </summary>
	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this(new byte[0]) { }

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }

		internal TextAsset(byte[] data) { this.data = data; }

		public string text
		{
			get
			{
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}

		public byte[] bytes { get { return (byte[])data.Clone(); } }

		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 1;

		public virtual int height { get; set; } = 1;
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		internal Texture2D() { }

		public void SetPixel(int x, int y, Color color) { }

		public void Apply() { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; internal set; } = new Texture2D(1, 1);

		public Rect rect { get { return new Rect(0f, 0f, texture.width, texture.height); } }

		public Vector2 pivot { get; internal set; }

		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(texture.width / 100f, texture.height / 100f, 0f)); } }

		/// <summary>
		/// The rect is ignored here: unlike Unity, the sprite covers its whole texture.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, pivot = pivot };
		}
	}

	public class AudioClip : Object
	{
		public float length { get { return 0f; } }

		public int samples { get { return 0; } }

		public AudioClipLoadType loadType { get { return AudioClipLoadType.DecompressOnLoad; } }

		public bool UnloadAudioData() { return true; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a shader here; Unity gives null for an unknown one.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
		}

		public Material(Shader shader) { this.shader = shader; }

		internal Material() { }

		public Shader shader { get; set; }

		public Color color { get; set; } = Color.white;

		public Texture mainTexture { get; set; }

		public void SetFloat(string name, float value) { }
	}

	public class Font : Object
	{
	}

	public class Mesh : Object
	{
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class AnimationClip : Object
	{
		public float length { get { return 0f; } }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(System.Type type) { return (ScriptableObject)StandIn.Blank.Asset(type, type.Name); }
	}
}
