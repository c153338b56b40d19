// Stands in for the Unity engine: Camera. Nothing is drawn: a camera keeps its settings, and maps between the screen
// (Screen.width x Screen.height) and the world as an orthographic camera does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Each Camera joins a static list when made; allCameras prunes the destroyed ones and returns
	/// the enabled ones, which main searches by tag, and the screen conversions go through
	/// pixelRect.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

	public class Camera : Behaviour
	{
		const string MainCameraTag = "MainCamera";
		static readonly List<Camera> cameras = new List<Camera>();
		float? aspectValue;

		protected Camera() { cameras.Add(this); }

		// the first enabled camera tagged MainCamera in the scenes, or a blank one, made on first ask
		public static Camera main
		{
			get
			{
				var found = allCameras.FirstOrDefault(c => c.CompareTag(MainCameraTag));
				if (found != null) return found;
				// Unity gives null here when no enabled camera is tagged MainCamera.
				var go = new GameObject("Main Camera") { tag = MainCameraTag };
				return go.AddComponent<Camera>();
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				cameras.RemoveAll(c => c.destroyed);
				return cameras.Where(c => c.isActiveAndEnabled).ToArray();
			}
		}

		public float orthographicSize { get; set; } = 5f;

		public float fieldOfView { get; set; } = 60f;

		public float nearClipPlane { get; set; } = 0.3f;

		public float farClipPlane { get; set; } = 1000f;

		public float depth { get; set; }

		public int cullingMask { get; set; } = -1;

		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

		public DepthTextureMode depthTextureMode { get; set; }

		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

		public bool useOcclusionCulling { get; set; } = true;

		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect
		{
			get
			{
				var r = rect;
				return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
			}
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public float aspect
		{
			get
			{
				if (aspectValue.HasValue) return aspectValue.Value;
				var p = pixelRect;
				return p.height == 0f ? 1f : p.width / p.height;
			}
			set { aspectValue = value; }
		}

		public void ResetAspect() { aspectValue = null; }

		/// <summary>
		/// The mapping is always orthographic: fieldOfView goes unused, unlike Unity, where a
		/// perspective camera widens with distance.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			var t = transform;
			float h = orthographicSize * 2f;
			var local = new Vector3((position.x - 0.5f) * h * aspect, (position.y - 0.5f) * h, position.z);
			return t.position + t.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var t = transform;
			float h = orthographicSize * 2f;
			float w = h * aspect;
			var local = Quaternion.Inverse(t.rotation) * (position - t.position);
			return new Vector3(w == 0f ? 0.5f : local.x / w + 0.5f, h == 0f ? 0.5f : local.y / h + 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			var p = pixelRect;
			return new Vector3(p.width == 0f ? 0f : (position.x - p.x) / p.width, p.height == 0f ? 0f : (position.y - p.y) / p.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			var p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 position)
		{
			position.z = nearClipPlane;
			return new Ray(ViewportToWorldPoint(position), transform.forward);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
