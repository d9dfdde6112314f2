// Stand-in for NGUI's UICenterOnClick: a click on this child centres the UICenterOnChild above it on it.
using UnityEngine;

public class UICenterOnClick : MonoBehaviour
{
	public void OnClick()
	{
		UICenterOnChild center = GetComponentInParent<UICenterOnChild>();
		if (center != null) center.CenterOn(transform);
	}
}
