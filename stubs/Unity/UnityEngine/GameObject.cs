// Stand-in for UnityEngine.GameObject: a named object with components, a transform, a tag and an active flag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool dontDestroyOnLoad;
		internal bool isAsset;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.Register(this);
		}

		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string can be set as the tag in this stub, while Unity throws when a tag that is not
		/// defined is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && !destroyed && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value) { Engine.SetActive(this, value); }

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

		internal IEnumerable<Component> Live() { return components.Where(c => !c.destroyed); }
		static bool Is(Component c, Type t) { return t.IsInstanceOfType(c); }

		public Component GetComponent(Type type) { return Live().FirstOrDefault(c => Is(c, type)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return Live().Where(c => c is T).Cast<T>().ToArray(); }

		/// <summary>Active in its hierarchy; for a prefab asset, active as the prefab is saved.</summary>
		bool Searchable
		{
			get
			{
				if (!isAsset) return activeInHierarchy;
				return activeSelfValue && (transform.parent == null || transform.parent.gameObject.Searchable);
			}
		}
		internal IEnumerable<GameObject> Subtree(bool includeInactive)
		{
			if (!includeInactive && !Searchable) yield break;
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.Subtree(includeInactive)) yield return g;
		}
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return Subtree(includeInactive).SelectMany(g => g.Live()).FirstOrDefault(c => Is(c, type));
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Subtree(includeInactive).SelectMany(g => g.Live()).Where(c => c is T).Cast<T>().ToArray();
		}

		internal IEnumerable<GameObject> Ancestry()
		{
			for (Transform t = transform; t != null; t = t.parent) yield return t.gameObject;
		}
		public Component GetComponentInParent(Type type)
		{
			return Ancestry().Where(g => g.Searchable).SelectMany(g => g.Live()).FirstOrDefault(c => Is(c, type));
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.Message(new[] { this }, methodName, value, options);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Engine.Message(Subtree(false).ToList(), methodName, parameter, options);
		}

		/// <summary>Active object by name, or by a path of names ("a/b/c"; a leading '/' means a root object).</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Engine.Objects())
			{
				if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
				Transform t = g.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.parent;
					if (t == null || t.name != parts[i]) break;
				}
				if (i < 0 && (!rooted || t.parent == null)) return g;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// Any tag string is accepted, so a tag that is not defined gives an empty array here (and
		/// null from FindGameObjectWithTag), unlike Unity, which throws a UnityException for a tag
		/// missing from the tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Objects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}
	}
}
