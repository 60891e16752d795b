// Stand-in for the Unity engine (not rebuilt): a camera with real projection math and no rendering.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> s_Cameras = new List<Camera>();
		float m_Aspect = -1f;

		public Camera() { lock (s_Cameras) s_Cameras.Add(this); }

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		/// <summary>
		/// This is the enabled camera with the lowest depth at any time. Unity's current camera is
		/// the one rendering right now, and it is null outside rendering.
		/// </summary>
		public static Camera current { get { Camera[] all = allCameras; return all.Length > 0 ? all[0] : null; } }
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				lock (s_Cameras)
				{
					s_Cameras.RemoveAll(c => c.m_Destroyed);
					foreach (Camera c in s_Cameras)
						if (c.gameObject != null && c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
				}
				list.Sort((a, b) => a.depth.CompareTo(b.depth));
				return list.ToArray();
			}
		}

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * ScreenWidth, r.y * ScreenHeight, r.width * ScreenWidth, r.height * ScreenHeight); }
			set { rect = new Rect(value.x / ScreenWidth, value.y / ScreenHeight, value.width / ScreenWidth, value.height / ScreenHeight); }
		}
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f; }
			set { m_Aspect = value; }
		}

		float ScreenWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float ScreenHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = h * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
			// A projection that is set is ignored in this stub; the getter always builds it again
			// from the field of view or size. Unity uses a set projection until it is reset.
			set { }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (orthographic)
				return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = local.z == 0f ? 1E-05f : local.z;
			return new Vector3(local.x / (z * tan * aspect) * 0.5f + 0.5f, local.y / (z * tan) * 0.5f + 0.5f, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 local;
			if (orthographic)
				local = new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z);
			else
			{
				float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				local = new Vector3((position.x - 0.5f) * 2f * position.z * tan * aspect, (position.y - 0.5f) * 2f * position.z * tan, position.z);
			}
			return transform.position + transform.rotation * local;
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			if (orthographic)
				return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		public void RenderWithShader(Shader shader, string replacementTag) { }
		public void CopyFrom(Camera other)
		{
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			depth = other.depth;
			cullingMask = other.cullingMask;
			backgroundColor = other.backgroundColor;
			rect = other.rect;
			targetTexture = other.targetTexture;
			m_Aspect = other.m_Aspect;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}
	}
}
