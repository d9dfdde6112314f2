// Stand-in for NGUI's UILabel: keeps its text, font and styling; works without a font.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public UIFont bitmapFont;
	public int fontSize = 16;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
}
