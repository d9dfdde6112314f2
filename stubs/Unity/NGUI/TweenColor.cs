// Stand-in for NGUI's TweenColor: tweens the colour of the UIWidget on its object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	Color mOwnColor = Color.white;

	UIWidget widget
	{
		get
		{
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			return mWidget;
		}
	}

	/// <summary>The colour of the widget; an object without one keeps the value here.</summary>
	public Color value
	{
		get { return widget != null ? widget.color : mOwnColor; }
		set
		{
			if (widget != null) widget.color = value;
			else mOwnColor = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float k = 1f - factor;
		value = new Color(from.r * k + to.r * factor, from.g * k + to.g * factor, from.b * k + to.b * factor, from.a * k + to.a * factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f) comp.Sample(1f, true);
		return comp;
	}
}
