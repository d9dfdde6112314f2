// Stand-in for NGUI's UIButtonActivate: a tap sets the target object active (or inactive, as state says).
using UnityEngine;

public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick()
	{
		if (target != null) target.SetActive(state);
	}
}
