// Stand-in for NGUI's UIGrid: lays its children out in cells, row by row (or column by column).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Cells per line; 0 puts every child on one line.</summary>
	public int maxPerLine;
	public bool hideInactive = true;
	/// <summary>Set to lay the children out again on the next frame.</summary>
	public bool repositionNow;

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (repositionNow) Reposition();
	}

	/// <summary>Places the children in their order: along x (Horizontal) or down y (Vertical), wrapping after maxPerLine.</summary>
	public void Reposition()
	{
		repositionNow = false;
		int along = 0, across = 0;
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * along, -cellHeight * across, z)
				: new Vector3(cellWidth * across, -cellHeight * along, z);
			if (maxPerLine > 0 && ++along >= maxPerLine)
			{
				along = 0;
				across++;
			}
			else if (maxPerLine <= 0)
			{
				along++;
			}
		}
	}
}
