// Stand-in for the Unity player loop: the registry of live objects, lifecycle calls, messages, Invoke timers,
// coroutines and the destroy queue. Driven by EngineHost.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		class InvokeEntry { public MonoBehaviour owner; public string method; public float due; public float rate; }

		internal static IEnumerable<GameObject> Objects() { return objects.ToArray().Where(g => !g.destroyed); }
		/// <summary>Above zero while the host's prefab table builds prefabs: objects made then are assets, outside the scene.</summary>
		internal static int assetScope;
		internal static void Register(GameObject go)
		{
			if (assetScope > 0) go.isAsset = true;
			else objects.Add(go);
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			if (typeof(GameObject).IsAssignableFrom(type)) return Objects().Where(g => g.activeInHierarchy);
			return Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.Live()).Where(c => type.IsInstanceOfType(c)).Cast<Object>();
		}

		// ---- reflection helpers ----
		static MethodInfo[] Methods(Type type, string name)
		{
			var key = (type, name);
			if (methodCache.TryGetValue(key, out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
						&& !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return methodCache[key] = list.ToArray();
		}

		static MethodInfo Pick(MethodInfo[] ms, object value)
		{
			// With no value, a method taking one parameter is still picked when there is no
			// parameterless one, and the callers then pass that parameter's default (zero, false
			// or null). In that case Unity's SendMessage and Invoke report an error and do not
			// call the method.
			if (value == null) return ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms.FirstOrDefault();
			return ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
				?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
		}

		/// <summary>Calls a method by name (any access level) with no argument or the one value; returns its result.</summary>
		internal static object CallMethod(Object target, string name, object value = null, bool logErrors = false)
		{
			MethodInfo m = Pick(Methods(target.GetType(), name), value);
			if (m == null)
			{
				if (logErrors) Debug.LogError("Method " + name + " not found on " + target.GetType().Name);
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value ?? DefaultOf(m.GetParameters()[0].ParameterType) };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}
		static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = Methods(b.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return;
			object result;
			try { result = m.Invoke(b, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
			// Any lifecycle method run through here that returns an IEnumerator is started as a
			// coroutine, including Awake, OnEnable and Update. Unity allows that only for some
			// messages, such as Start, and reports the others as script errors.
			if (result is IEnumerator routine && b) StartCoroutine(b, routine);
		}
		static bool Has(MonoBehaviour b, string name) { return Methods(b.GetType(), name).Any(x => x.GetParameters().Length == 0); }

		internal static void Message(IList<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			int receivers = 0;
			foreach (GameObject g in targets)
			{
				if (!g || !g.activeInHierarchy) continue;
				foreach (MonoBehaviour b in g.Live().OfType<MonoBehaviour>().ToArray())
				{
					MethodInfo m = Pick(Methods(b.GetType(), name), value);
					if (m == null || b.destroyed) continue;
					receivers++;
					object[] args = m.GetParameters().Length == 0 ? null : new[] { value ?? DefaultOf(m.GetParameters()[0].ParameterType) };
					try
					{
						if (m.Invoke(b, args) is IEnumerator routine) StartCoroutine(b, routine);
					}
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
				}
			}
			if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- lifecycle ----
		static void Activate(MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabledValue && !b.onEnabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.onEnabledCalled = true;
				Call(b, "OnEnable");
			}
		}
		static void Deactivate(MonoBehaviour b)
		{
			if (b.onEnabledCalled) { b.onEnabledCalled = false; Call(b, "OnDisable"); }
		}

		/// <summary>Runs Awake/OnEnable or OnDisable for every object below root whose activeInHierarchy changes.</summary>
		static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
		{
			foreach (var pair in before)
			{
				GameObject g = pair.Key;
				if (g.destroyed) continue;
				bool now = g.activeInHierarchy;
				if (now == pair.Value) continue;
				foreach (MonoBehaviour b in g.Live().OfType<MonoBehaviour>().ToArray())
				{
					if (now) Activate(b);
					else { Deactivate(b); StopCoroutines(b, c => true); }
				}
			}
		}
		static List<KeyValuePair<GameObject, bool>> Snapshot(GameObject root)
		{
			return root.Subtree(true).Select(g => new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy)).ToList();
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.destroyed || go.activeSelfValue == value) return;
			var before = Snapshot(go);
			go.activeSelfValue = value;
			ApplyActivation(before);
		}

		internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
		{
			if (p == t.parentValue) return;
			Vector3 pos = t.position; Quaternion rot = t.rotation; Vector3 scale = t.lossyScale;
			var before = Snapshot(t.gameObject);
			t.parentValue?.children.Remove(t);
			t.parentValue = p;
			p?.children.Add(t);
			if (worldPositionStays)
			{
				t.position = pos; t.rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				t.localScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
			}
			ApplyActivation(before);
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.enabledValue == value) return;
			b.enabledValue = value;
			if (!(b is MonoBehaviour mb) || b.destroyed || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
			if (value) Activate(mb); else Deactivate(mb);
		}

		internal static Component AddComponent(GameObject go, Type type) { return AddComponent(go, type, true); }
		internal static Component AddComponent(GameObject go, Type type, bool runLifecycle)
		{
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: not a component type: " + type);
				return null;
			}
			if (type == typeof(Transform)) return go.transform;
			if (runLifecycle)
				foreach (RequireComponentAttribute req in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
					if (go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0, true);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			if (c is MonoBehaviour b)
			{
				behaviours.Add(b);
				if (runLifecycle && go.activeInHierarchy) Activate(b);
			}
			return c;
		}

		/// <summary>Awake/OnEnable for a tree that was built without lifecycle calls (Instantiate).</summary>
		internal static void Awaken(GameObject root)
		{
			foreach (GameObject g in root.Subtree(false).ToList())
				foreach (MonoBehaviour b in g.Live().OfType<MonoBehaviour>().ToArray())
					if (g.activeInHierarchy && !b.destroyed) Activate(b);
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float delay) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = go.Subtree(true).ToList();
				foreach (GameObject g in tree)
					foreach (MonoBehaviour b in g.Live().OfType<MonoBehaviour>().ToArray()) Deactivate(b);
				foreach (GameObject g in tree)
					foreach (MonoBehaviour b in g.Live().OfType<MonoBehaviour>().ToArray()) Dispose(b);
				go.transform.parentValue?.children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components) c.destroyed = true;
					g.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (obj is Component c)
			{
				// Destroying a Transform destroys its whole GameObject here. Unity refuses to
				// destroy a Transform and logs an error saying to destroy the GameObject instead.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour b) { Deactivate(b); Dispose(b); }
				c.gameObject?.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}
		static void Dispose(MonoBehaviour b)
		{
			if (b.destroyed) return;
			StopCoroutines(b, c => true);
			invokes.RemoveAll(i => i.owner == b);
			if (b.awoken) Call(b, "OnDestroy");
			b.destroyed = true;
			behaviours.Remove(b);
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour b, string method, float time, float rate)
		{
			invokes.Add(new InvokeEntry { owner = b, method = method, due = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour b, string method) { invokes.RemoveAll(i => i.owner == b && (method == null || i.method == method)); }

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (Time.time < e.due || !invokes.Contains(e)) continue;
				if (!e.owner) { invokes.Remove(e); continue; }
				if (e.rate > 0) e.due += e.rate; else invokes.Remove(e);
				CallMethod(e.owner, e.method, null, true);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.gameObject == null || !owner.gameObject.activeInHierarchy || owner.destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, root = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == owner && which(c)) Finish(c);
		}
		static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

		/// <summary>Advances a coroutine until it yields something to wait for.</summary>
		static void Step(Coroutine co)
		{
			co.lastStepFrame = Time.frameCount;
			co.waiting = null;
			while (!co.done)
			{
				if (co.stack.Count == 0) { Finish(co); return; }
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co.done) return;
				if (!moved) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is CustomYieldInstruction custom)
				{
					if (!custom.keepWaiting) continue;
					co.waiting = custom; return;
				}
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
				co.waiting = y;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.waiting;
			if (co.lastStepFrame == Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeTime;
			if (w is CustomYieldInstruction custom) return !custom.keepWaiting;
			if (w is Coroutine other) return other.done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!co.owner) { Finish(co); continue; }
				if (Ready(co)) Step(co);
			}
		}

		// ---- frame ----
		static void ForEachRunning(string method, Func<MonoBehaviour, bool> extra)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.onEnabledCalled && b.enabledValue && extra(b) && Has(b, method)) Call(b, method);
		}

		internal static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				MonoBehaviour[] pending = behaviours.Where(b => !b.started && !b.destroyed && b.onEnabledCalled && b.enabledValue).ToArray();
				if (pending.Length == 0) return;
				foreach (MonoBehaviour b in pending)
				{
					if (b.started || b.destroyed || !b.onEnabledCalled) continue;
					b.started = true;
					Call(b, "Start");
				}
			}
		}

		internal static void RunFixedUpdate() { ForEachRunning("FixedUpdate", b => b.started); }
		internal static void RunUpdate() { ForEachRunning("Update", b => b.started); }
		internal static void RunLateUpdate() { ForEachRunning("LateUpdate", b => b.started); }
		/// <summary>Each enabled camera renders once a frame: OnPreRender on the scripts beside it.</summary>
		internal static void RunPreRender() { ForEachRunning("OnPreRender", b => b.started && b.GetComponent<Camera>() != null && b.GetComponent<Camera>().enabled); }
		internal static void RunTimers() { RunCoroutines(); RunInvokes(); }

		internal static void RunDestroyQueue()
		{
			foreach (var pair in destroyQueue.ToArray())
			{
				if (pair.Value > Time.time) continue;
				destroyQueue.Remove(pair);
				DestroyNow(pair.Key);
			}
		}

		internal static void Broadcast(string method, object value)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.gameObject.activeInHierarchy && Methods(b.GetType(), method).Length > 0)
					CallMethod(b, method, value, false);
		}

		/// <summary>Destroys the scene's root objects (all of them, or all but DontDestroyOnLoad ones).</summary>
		internal static void DestroyScene(bool includeDontDestroy)
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parent == null && (includeDontDestroy || !g.dontDestroyOnLoad)) DestroyNow(g);
			destroyQueue.RemoveAll(p => p.Key.destroyed);
		}

		internal static void Clear()
		{
			DestroyScene(true);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
		}
	}
}
