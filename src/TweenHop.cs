using UnityEngine;

/// <summary>
/// Tweens the local position along an arc: the straight path from one point to the other,
/// raised at its middle by curvature (world-up in local units) and level at both ends.
/// </summary>
public class TweenHop : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public float curvature;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Vector3 position = from * (1f - factor) + to * factor;
		position.y += 4f * curvature * factor * (1f - factor);
		value = position;
	}

	public static TweenHop Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenHop comp = Begin<TweenHop>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f)
			comp.Sample(1f, true);
		return comp;
	}
}
