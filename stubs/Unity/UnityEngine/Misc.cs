// Stand-in for Unity's small static services and attributes: Debug (to stderr when SLOTS_DEBUG_LOG is set), Screen,
// Input (no input unless the host sets it), SystemInfo, Gizmos and Physics (rays against box colliders), inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeFieldAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspectorAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class NonReorderableAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenuAttribute : Attribute
	{
		public ContextMenuAttribute(string itemName) { } public ContextMenuAttribute(string itemName, bool isValidateFunction) { }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponentAttribute : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponentAttribute(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponentAttribute(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponentAttribute(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
	public class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditModeAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponentAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenuAttribute : Attribute { public AddComponentMenuAttribute(string menuName) { } }

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		static bool Enabled { get { return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SLOTS_DEBUG_LOG")); } }
		static void Write(string kind, object message)
		{
			if (Enabled) Console.Error.WriteLine(kind + message);
		}
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void Break() { }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get { return 96f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool fullScreen { get; set; }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324 }

	/// <summary>No device input: the host (or a test) may set the pointer, buttons, touches and keys.</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly HashSet<int> mouseButtonsHeld = new HashSet<int>();
		public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
		public static readonly HashSet<int> mouseButtonsUp = new HashSet<int>();
		public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get { return false; } }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButton(int button) { return mouseButtonsHeld.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return mouseButtonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return mouseButtonsUp.Contains(button); }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || mouseButtonsDown.Count > 0; } }
		public static float GetAxis(string axis) { return 0f; }
	}

	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public static class SystemInfo
	{
		/// <summary>From SLOTS_DEVICE_ID, else an id made once and kept in the PlayerPrefs file.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("SLOTS_DEVICE_ID");
				return string.IsNullOrEmpty(id) ? PlayerPrefs.DeviceId() : id;
			}
		}
		public static string deviceModel { get { return "Headless"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return 4096; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	/// <summary>Rays hit the enabled box colliders of active objects (boxes as axis-aligned in world space).</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { return Raycast(ray, out hit, maxDistance); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default(RaycastHit);
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled) continue;
				Vector3 c = box.transform.TransformPoint(box.center), e = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
				float near = 0f, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					float o = ray.origin[i] - c[i], d = ray.direction[i], h = Math.Abs(e[i]);
					if (Math.Abs(d) < 1e-6f) { if (Math.Abs(o) > h) far = -1f; continue; }
					float t1 = (-h - o) / d, t2 = (h - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && (hit.collider == null || near < hit.distance))
					hit = new RaycastHit { collider = box, distance = near, point = ray.GetPoint(near) };
			}
			return hit.collider != null;
		}
	}
}
