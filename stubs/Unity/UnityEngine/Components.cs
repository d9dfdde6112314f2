// Stand-in for Unity's built-in components (camera, audio, particles, animation, physics, renderers): they keep the
// values they are given; nothing is drawn, played or simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; } = true;
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = Color.black;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		public static Camera current { get { return main; } }
		public static Camera[] allCameras
		{
			get { return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.enabled); }
		}
		public static int allCamerasCount { get { return allCameras.Length; } }

		// Orthographic mapping: the screen's height spans 2 * orthographicSize world units around the camera.
		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }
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
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
		public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		double playStarted = -1;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		/// <summary>True from Play until the clip's length has passed (forever when looping).</summary>
		public bool isPlaying
		{
			get
			{
				if (playStarted < 0) return false;
				if (loop) return true;
				float length = clip != null ? clip.length : 0f;
				return Time.realtimeSinceStartup - playStarted < length;
			}
		}
		public void Play() { playStarted = Time.realtimeSinceStartup; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { playStarted = -1; }
		public void Pause() { playStarted = -1; }
		public void UnPause() { }
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public bool enableEmission { get; set; } = true;
		public bool loop { get; set; }
		public float duration { get; set; } = 5f;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float emissionRate { get; set; } = 10f;
		public float playbackSpeed { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;
		public int particleCount { get { return 0; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { playing = true; if (withChildren) ForChildren(p => p.playing = true); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playing = false; if (withChildren) ForChildren(p => p.playing = false); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { Stop(withChildren); }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
		public bool IsAlive() { return playing; }
		public bool IsAlive(bool withChildren) { return playing; }
		void ForChildren(Action<ParticleSystem> a) { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) a(p); }
	}

	[Serializable]
	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		/// <summary>The state last asked for with Play / CrossFade.</summary>
		public string currentState { get; private set; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void Play(string stateName) { currentState = stateName; }
		public void Play(string stateName, int layer) { currentState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
		public void CrossFade(string stateName, float duration) { currentState = stateName; }
		public void Rebind() { parameters.Clear(); }
	}

	public class Animation : Behaviour
	{
		string playing;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public bool isPlaying { get { return playing != null; } }
		public bool Play() { playing = clip != null ? clip.name : ""; return true; }
		public bool Play(string name) { playing = name; return true; }
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
		public bool IsPlaying(string name) { return playing == name; }
		public void CrossFade(string name) { playing = name; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	/// <summary>A curve through keyframes, evaluated with cubic Hermite segments (the keys' tangents).</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public WrapMode preWrapMode, postWrapMode;
		public AnimationCurve() { keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time)); }
		public int length { get { return keys.Length; } }
		public Keyframe this[int index] { get { return keys[index]; } }
		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public int AddKey(Keyframe key)
		{
			var list = new List<Keyframe>(keys) { key };
			list.Sort((a, b) => a.time.CompareTo(b.time));
			keys = list.ToArray();
			return list.IndexOf(key);
		}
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
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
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
		public float angularVelocity { get; set; }
		public bool simulated { get; set; } = true;
		public void AddForce(Vector2 force) { }
		public void Sleep() { velocity = Vector2.zero; }
		public void WakeUp() { }
	}

	[Serializable]
	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public class Renderer : Component
	{
		Material[] materials = new Material[0];
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material material { get { if (materials.Length == 0) materials = new[] { new Material((Shader)null) }; return materials[0]; } set { materials = new[] { value }; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value ?? new Material[0]; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer { }
}
