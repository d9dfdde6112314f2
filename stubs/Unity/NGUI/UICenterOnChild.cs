// Stand-in for NGUI's UICenterOnChild: springs the panel above it so that a chosen child sits at the panel's centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	GameObject mCenteredObject;
	Transform mPanel;
	Vector3 mPanelHome;

	public GameObject centeredObject { get { return mCenteredObject; } }

	protected virtual void Start()
	{
		if (mCenteredObject == null) Recenter();
	}

	Transform panel
	{
		get
		{
			if (mPanel == null)
			{
				UIPanel p = GetComponentInParent<UIPanel>();
				mPanel = p != null ? p.transform : transform.parent;
				if (mPanel != null) mPanelHome = mPanel.localPosition;
			}
			return mPanel;
		}
	}

	// Where the child sits in the panel's space when the panel is at its first position.
	Vector3 OffsetInPanel(Transform child)
	{
		Vector3 v = child.localPosition;
		for (Transform t = child.parent; t != null && t != panel; t = t.parent)
		{
			Vector3 s = t.localScale;
			v = new Vector3(v.x * s.x, v.y * s.y, v.z * s.z) + t.localPosition;
		}
		return v;
	}

	/// <summary>Centres on the active child nearest to the panel's centre.</summary>
	void Recenter()
	{
		if (panel == null) return;
		Transform best = null;
		float bestDist = float.MaxValue;
		Vector3 shift = panel.localPosition - mPanelHome;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			float d = (OffsetInPanel(child) + shift).sqrMagnitude;
			if (d < bestDist)
			{
				bestDist = d;
				best = child;
			}
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		mCenteredObject = target.gameObject;
		if (panel == null) return;
		SpringPanel.Begin(panel.gameObject, mPanelHome - OffsetInPanel(target), springStrength);
	}
}
