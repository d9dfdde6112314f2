using UnityEngine;

/// <summary>
/// Tweens the x of the local position, leaving y and z where they are.
/// </summary>
public class TweenX : UITweener
{
	public float from;
	public float to;

	public float value
	{
		get { return transform.localPosition.x; }
		set
		{
			Vector3 position = transform.localPosition;
			position.x = value;
			transform.localPosition = position;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}
