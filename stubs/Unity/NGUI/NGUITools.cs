// Stand-in for NGUI's NGUITools: adding a prefab copy as a child, and adding a component only when missing.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates the prefab under parent at its origin, unrotated, at scale one, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, UnityEngine.Object prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}
}
