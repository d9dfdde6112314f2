// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: components hand their calls to their GameObject;
// MonoBehaviours get the engine's lifecycle, Invoke timers and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject?.transform; } }
		public override string name
		{
			get { return gameObject != null ? gameObject.name : base.name; }
			set { if (gameObject != null) gameObject.name = value; else base.name = value; }
		}
		/// <summary>
		/// Any string is accepted as a tag here, both by the setter and by CompareTag. Unity
		/// rejects a tag that is not defined in the project's tag list, both when it is set and
		/// when it is compared.
		/// </summary>
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) { return gameObject.tag == t; }

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return gameObject.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		public bool enabled { get { return enabledValue; } set { Engine.SetEnabled(this, value); } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabledCalled;

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Engine.CallMethod(this, methodName, value, true) as IEnumerator;
			return routine == null ? null : Engine.StartCoroutine(this, routine);
		}
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.root == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
	}
}
