// Stand-in for NGUI's TweenWidth: tweens the width of the UIWidget on its object.
public class TweenWidth : WidgetSizeTween
{
	public override int value
	{
		get { return widget != null ? widget.width : from; }
		set { if (widget != null) widget.width = value; }
	}

	public static TweenWidth Begin(UIWidget widget, float duration, int width)
	{
		return Begin<TweenWidth>(widget, duration, widget.width, width);
	}
}
