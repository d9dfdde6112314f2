// Stand-in for what NGUI's TweenWidth and TweenHeight share: an int size of the UIWidget on the object, from `from` to `to`.
using UnityEngine;

public abstract class WidgetSizeTween : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget mWidget;

	protected UIWidget widget
	{
		get
		{
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			return mWidget;
		}
	}

	public abstract int value { get; set; }

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(from * (1f - factor) + to * factor); }

	protected static T Begin<T>(UIWidget widget, float duration, int from, int to) where T : WidgetSizeTween
	{
		T comp = Begin<T>(widget.gameObject, duration);
		comp.from = from;
		comp.to = to;
		if (duration <= 0f) comp.Sample(1f, true);
		return comp;
	}
}
