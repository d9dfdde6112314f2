// Stand-in for Unity's Instantiate: copies an object tree with its components and their serialized fields;
// references to objects inside the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 10;

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (source == null)
			{
				Object copy = original.ShallowCopy();
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(source, map, pairs);
			foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
			root.name = source.name + "(Clone)";

			Transform t = root.transform, st = source.transform;
			if (parent != null && !worldSpace)
			{
				Attach(t, parent);
				t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			}
			else
			{
				t.localPosition = st.position; t.localRotation = st.rotation; t.localScale = st.localScale;
				if (parent != null)
				{
					Vector3 pos = t.position; Quaternion rot = t.rotation;
					Attach(t, parent);
					t.position = pos; t.rotation = rot;
				}
			}
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;

			Engine.Awaken(root);
			return map[original] as Object;
		}

		static void Attach(Transform t, Transform parent) { t.parentValue = parent; parent.children.Add(t); }

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			dst.activeSelfValue = src.activeSelfValue;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.Live().ToArray())
			{
				if (c is Transform) continue;
				Component copy = Engine.AddComponent(dst, c.GetType(), false);
				if (copy is Behaviour b) b.enabledValue = ((Behaviour)c).enabledValue;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.transform.children.ToArray())
				Attach(CopyTree(child.gameObject, map, pairs).transform, dst.transform);
			return dst;
		}

		static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }

		/// <summary>The fields Unity would serialize: public or [SerializeField] (every field for the stand-ins' own types).</summary>
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] Fields(Type type)
		{
			if (!fieldCache.TryGetValue(type, out FieldInfo[] fields)) fieldCache[type] = fields = FindFields(type).ToArray();
			return fields;
		}
		static IEnumerable<FieldInfo> FindFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (IsStandIn(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeFieldAttribute), false)) && !f.IsInitOnly))
						yield return f;
				}
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				if (TryCopy(f.GetValue(src), map, depth, out object value)) f.SetValue(dst, value);
		}

		static bool Serializable(Type t)
		{
			if (typeof(IDictionary).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || IsStandIn(t);
		}

		/// <summary>Copies a field value: objects inside the tree are remapped, others kept; serializable data is deep-copied.</summary>
		static bool TryCopy(object v, Dictionary<object, object> map, int depth, out object result)
		{
			result = v;
			if (v == null) return true;
			if (v is Object o) { if (map.TryGetValue(o, out object m)) result = m; return true; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return true;
			if (depth > MaxDepth) return false;
			if (v is Array arr)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) if (TryCopy(arr.GetValue(i), map, depth + 1, out object e)) copy.SetValue(e, i);
				result = copy;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
					copy.Add(TryCopy(item, map, depth + 1, out object e) ? e : null);
				result = copy;
				return true;
			}
			// Every struct is copied here, whether or not its type carries [Serializable]. Unity
			// serializes a field of a custom struct type only when the struct is marked
			// [Serializable], so Unity's Instantiate would not carry such a field over.
			if (t.IsValueType)
			{
				if (Fields(t).All(f => f.FieldType.IsPrimitive || f.FieldType.IsEnum)) return true;
				object boxed = v;
				CopyFields(v, boxed, map, depth + 1);
				result = boxed;
				return true;
			}
			if (!Serializable(t)) return false;
			object instance;
			try { instance = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { instance = RuntimeHelpers.GetUninitializedObject(t); }
			map[v] = instance;
			CopyFields(v, instance, map, depth + 1);
			result = instance;
			return true;
		}
	}
}
