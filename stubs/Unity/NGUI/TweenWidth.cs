// Stand-in for NGUI's TweenWidth: tweens the width of the UIWidget on its object.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget mWidget;

	UIWidget widget
	{
		get
		{
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			return mWidget;
		}
	}

	public int value
	{
		get { return widget != null ? widget.width : from; }
		set { if (widget != null) widget.width = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(from * (1f - factor) + to * factor); }

	public static TweenWidth Begin(UIWidget widget, float duration, int width)
	{
		TweenWidth comp = Begin<TweenWidth>(widget.gameObject, duration);
		comp.from = widget.width;
		comp.to = width;
		if (duration <= 0f) comp.Sample(1f, true);
		return comp;
	}
}
