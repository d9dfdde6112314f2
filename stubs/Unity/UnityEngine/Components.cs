// Stand-in for Unity's built-in components (camera, audio, particles, animator, physics, renderers): they keep the
// values they are given; nothing is drawn, played or simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		public static Camera[] allCameras
		{
			get { return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.enabled); }
		}

		// Orthographic mapping: the screen's height spans 2 * orthographicSize world units around the camera.
		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }
		/// <summary>
		/// Every camera is treated as orthographic and unrotated here: the point is offset from the
		/// camera's position along world x and y, and p.z is added to the camera's z. Unity applies
		/// the camera's own projection and rotation. Example: with Screen.height 600 and
		/// orthographicSize 5, UnitsPerPixel is 10/600 = 1/60, so a pixel 60 to the right of the
		/// screen centre maps to the camera's x plus 1.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward); }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		public void Play() { }
		public void PlayOneShot(AudioClip c) { }
		public void Stop() { }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// SetBool stores any name and GetBool reads it back, giving false for a name never set.
		/// Unity's Animator holds only the parameters its controller defines and warns about any
		/// other name.
		/// </summary>
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	/// <summary>A curve through keyframes, evaluated with cubic Hermite segments (the keys' tangents).</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve() { keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time)); }
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			Keyframe last = keys[keys.Length - 1];
			if (t >= last.time) return last.value;
			int i = 1;
			while (keys[i].time < t) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time;
			if (dt <= 0) return b.value;
			float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
				+ (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0));
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}
	public class Rigidbody2D : Component
	{
		public float gravityScale { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public Vector2 velocity { get; set; }
	}

	public class Renderer : Component
	{
		Material[] materials = new Material[0];
		public bool enabled { get; set; } = true;
		public Material material { get { if (materials.Length == 0) materials = new[] { new Material((Shader)null) }; return materials[0]; } set { materials = new[] { value }; } }
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
