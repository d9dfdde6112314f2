// Stand-in for NGUI's UIWidget: keeps its colour, alpha, size and pivot (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	/// <summary>Without art there is no native size to snap to, so the size stays as it is.</summary>
	public virtual void MakePixelPerfect() { }
}
