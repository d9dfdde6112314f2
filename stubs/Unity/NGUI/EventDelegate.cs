// Stand-in for NGUI's EventDelegate: a callback, or a target's method by name with parameters, run by NGUI events.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument of a method called by name: a fixed value, an object, or a member of an object.</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		public Type expectedType = typeof(void);
		object mValue;

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }

		/// <summary>
		/// The set value if any; otherwise obj's field or property named field, or obj itself when it has no
		/// member of that name.
		/// </summary>
		public object value
		{
			get
			{
				if (mValue != null) return mValue;
				if (obj == null) return null;
				if (string.IsNullOrEmpty(this.field)) return obj;
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo f = obj.GetType().GetField(this.field, flags);
				if (f != null) return f.GetValue(obj);
				PropertyInfo p = obj.GetType().GetProperty(this.field, flags);
				if (p != null && p.CanRead && p.GetIndexParameters().Length == 0) return p.GetValue(obj);
				return obj;
			}
			set { mValue = value; }
		}
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Parameter[] mParameters;
	Callback mCallback;
	public bool oneShot;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCallback = null; mParameters = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mCallback = null; mParameters = null; } }

	/// <summary>One entry per argument of the named method, made on first use so that callers can fill them in.</summary>
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo m = FindMethod();
				ParameterInfo[] infos = m != null ? m.GetParameters() : new ParameterInfo[0];
				mParameters = new Parameter[infos.Length];
				for (int i = 0; i < infos.Length; i++)
					mParameters[i] = new Parameter { field = infos[i].Name, expectedType = infos[i].ParameterType };
			}
			return mParameters;
		}
	}

	MethodInfo FindMethod()
	{
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
		int wanted = mParameters != null ? mParameters.Length : -1;
		MethodInfo found = null;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags))
			{
				if (m.Name != mMethodName) continue;
				if (wanted < 0 || m.GetParameters().Length == wanted) return m;
				if (found == null) found = m;
			}
		}
		return found;
	}

	/// <summary>Runs the callback or the named method; false when there is nothing to run.</summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		MethodInfo m = FindMethod();
		if (m == null)
		{
			if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
				Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return false;
		}
		ParameterInfo[] infos = m.GetParameters();
		object[] args = null;
		if (infos.Length > 0)
		{
			Parameter[] ps = parameters;
			args = new object[infos.Length];
			for (int i = 0; i < infos.Length; i++)
				args[i] = Coerce(i < ps.Length && ps[i] != null ? ps[i].value : null, infos[i].ParameterType);
		}
		try
		{
			m.Invoke(mTarget, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	static object Coerce(object v, Type t)
	{
		if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
		if (t.IsInstanceOfType(v)) return v;
		if (v is GameObject go && typeof(Component).IsAssignableFrom(t)) return go.GetComponent(t);
		if (v is Component c && t == typeof(GameObject)) return c.gameObject;
		return Convert.ChangeType(v, t);
	}

	public override bool Equals(object obj)
	{
		EventDelegate other = obj as EventDelegate;
		if (other == null) return false;
		if (ReferenceEquals(this, other)) return true;
		if (mCallback != null || other.mCallback != null) return Equals(mCallback, other.mCallback);
		return mTarget == other.mTarget && mMethodName == other.mMethodName;
	}

	public override int GetHashCode()
	{
		return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? "").GetHashCode();
	}

	public override string ToString()
	{
		if (mCallback != null) return mCallback.Method.DeclaringType + "." + mCallback.Method.Name;
		return mTarget != null ? mTarget.GetType() + "." + mMethodName : "(empty)";
	}

	/// <summary>Runs every delegate of the list in order; one-shot ones are taken out of the list as they run.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count;)
		{
			EventDelegate del = list[i];
			if (del == null)
			{
				list.RemoveAt(i);
				continue;
			}
			if (del.oneShot) list.RemoveAt(i);
			else i++;
			del.Execute();
		}
	}

	/// <summary>Adds the delegate unless an equal one is already in the list.</summary>
	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(ev)) return;
		list.Add(ev);
	}
}
