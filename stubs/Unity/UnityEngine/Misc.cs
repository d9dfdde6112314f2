// Stand-in for Unity's small static services and attributes: Debug (to stderr when SLOTS_DEBUG_LOG is set), Screen,
// Input (no input unless the host sets it), SystemInfo, Gizmos and Physics (rays against box colliders), inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeFieldAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspectorAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenuAttribute : Attribute
	{
		/// <summary>
		/// The item name is dropped in this stub, unlike Unity, whose attribute keeps it as
		/// menuItem.
		/// </summary>
		public ContextMenuAttribute(string itemName) { }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponentAttribute : Attribute
	{
		public Type m_Type0;
		public RequireComponentAttribute(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	public class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }

	public static class Debug
	{
		static bool Enabled { get { return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SLOTS_DEBUG_LOG")); } }
		static void Write(string kind, object message)
		{
			if (Enabled) Console.Error.WriteLine(kind + message);
		}
		public static void Log(object message) { Write("", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>No device input: the host (or a test) may set the pointer, buttons and touches.</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>
		/// True for as long as the host keeps the button in mouseButtonsDown, unlike Unity, which
		/// reports it only during the frame the press began.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return mouseButtonsDown.Contains(button); }
	}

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
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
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
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	/// <summary>Rays hit the enabled box colliders of active objects (boxes as axis-aligned in world space).</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default(RaycastHit);
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled) continue;
				Vector3 c = box.transform.TransformPoint(box.center), e = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
				// near starts at 0, so a ray that starts inside a box hits it at distance 0,
				// unlike Unity, whose raycasts do not detect colliders that contain the ray
				// origin.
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
