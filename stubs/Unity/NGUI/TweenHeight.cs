// Stand-in for NGUI's TweenHeight: tweens the height of the UIWidget on its object.
public class TweenHeight : WidgetSizeTween
{
	public override int value
	{
		get { return widget != null ? widget.height : from; }
		set { if (widget != null) widget.height = value; }
	}

	public static TweenHeight Begin(UIWidget widget, float duration, int height)
	{
		return Begin<TweenHeight>(widget, duration, widget.height, height);
	}
}
