// Stand-in for NGUI's TweenHeight: tweens the height of the UIWidget on its object.
using UnityEngine;

public class TweenHeight : UITweener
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
		get { return widget != null ? widget.height : from; }
		set { if (widget != null) widget.height = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(from * (1f - factor) + to * factor); }

	public static TweenHeight Begin(UIWidget widget, float duration, int height)
	{
		TweenHeight comp = Begin<TweenHeight>(widget.gameObject, duration);
		comp.from = widget.height;
		comp.to = height;
		if (duration <= 0f) comp.Sample(1f, true);
		return comp;
	}
}
