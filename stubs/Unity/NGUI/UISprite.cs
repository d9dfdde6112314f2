// Stand-in for NGUI's UISprite: keeps the sprite name and fill amount it is given.
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName;
	float mFill = 1f;

	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}
