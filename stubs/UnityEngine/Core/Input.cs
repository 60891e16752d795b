// Stand-in for the Unity engine (not rebuilt): UnityEngine.Input with no device behind it:
// no touches or mouse buttons (clicks come through NGUI's UICamera.Notify instead); a key is down for the one
// frame after the host presses it (PressKey).
namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == s_KeyDown; }

		static KeyCode s_KeyDown;

		/// <summary>Not a Unity API: the host presses a key; GetKeyDown gives it during the next frame.</summary>
		public static void PressKey(KeyCode key) { s_KeyDown = key; }

		internal static void EndFrame() { s_KeyDown = KeyCode.None; }

		internal static void Reset() { multiTouchEnabled = true; s_KeyDown = KeyCode.None; }
	}
}
