// Stand-in for NGUI's TweenAlpha: fades the alpha of the UIRect (widget or panel) on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	float mOwnAlpha = 1f;

	UIRect rect
	{
		get
		{
			if (mRect == null) mRect = GetComponent<UIRect>();
			return mRect;
		}
	}

	/// <summary>The alpha of the UIRect; an object without one keeps the value here.</summary>
	public float value
	{
		get { return rect != null ? rect.alpha : mOwnAlpha; }
		set
		{
			if (rect != null) rect.alpha = value;
			else mOwnAlpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) comp.Sample(1f, true);
		return comp;
	}
}
