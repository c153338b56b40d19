// Stands in for the Unity engine: Renderer, SpriteRenderer, MeshRenderer, TrailRenderer, TextMesh. Nothing is drawn: each
// keeps what is set; bounds are the sprite's, placed by the transform (a mesh has none).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material sharedMaterialValue;
		bool materialInstanced;

		public bool enabled { get; set; } = true;

		/// <summary>
		/// Always false here, since nothing is drawn; in Unity it is true while any camera renders
		/// the renderer.
		/// </summary>
		public bool isVisible { get { return false; } }

		public int sortingOrder { get; set; }

		public string sortingLayerName { get; set; } = "Default";

		public Material sharedMaterial
		{
			get { return sharedMaterialValue; }
			set
			{
				sharedMaterialValue = value;
				materialInstanced = false;
			}
		}

		// the renderer's own copy of its material, made on first ask
		public Material material
		{
			get
			{
				if (!materialInstanced)
				{
					var source = sharedMaterialValue;
					sharedMaterialValue = source == null ? new Material { name = "Default-Material (Instance)" } : new Material(source) { name = source.name + " (Instance)" };
					materialInstanced = true;
				}
				return sharedMaterialValue;
			}
			set
			{
				sharedMaterialValue = value;
				materialInstanced = true;
			}
		}

		/// <summary>
		/// Holds at most one material: the setter keeps only the first element, and the getter
		/// gives an empty array or the one instanced material, where Unity keeps every slot.
		/// </summary>
		public Material[] materials
		{
			get { return sharedMaterialValue == null ? new Material[0] : new[] { material }; }
			set { material = value != null && value.Length > 0 ? value[0] : null; }
		}

		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }

		public Bounds bounds
		{
			get
			{
				var local = LocalBounds;
				var t = transform;
				Vector3 lo = local.min, hi = local.max;
				Vector3 min = t.TransformPoint(lo), max = min;
				for (int i = 1; i < 8; i++)
				{
					var p = t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z));
					min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
					max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
				}
				var b = new Bounds();
				b.SetMinMax(min, max);
				return b;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;

		public bool flipX { get; set; }

		public bool flipY { get; set; }

		internal override Bounds LocalBounds { get { return sprite == null ? base.LocalBounds : sprite.bounds; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";

		public Color color { get; set; } = Color.white;

		public int fontSize { get; set; }
	}
}
