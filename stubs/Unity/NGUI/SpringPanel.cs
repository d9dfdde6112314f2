// Stand-in for NGUI's SpringPanel: springs a panel's local position to a target, then disables itself.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	protected virtual void Update()
	{
		Transform t = transform;
		Vector3 pos = t.localPosition;
		float k = 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime);
		pos = pos + (target - pos) * k;
		if ((target - pos).magnitude < 1f)
		{
			t.localPosition = target;
			enabled = false;
			if (onFinished != null) onFinished();
		}
		else
		{
			t.localPosition = pos;
		}
	}

	/// <summary>Starts (or retargets) the spring on go; it stays enabled while it moves.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
