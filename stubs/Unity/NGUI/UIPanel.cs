// Stand-in for NGUI's UIPanel: keeps its alpha and sorting order.
using UnityEngine;

public class UIPanel : UIRect
{
	float mAlpha = 1f;

	public int sortingOrder;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}
