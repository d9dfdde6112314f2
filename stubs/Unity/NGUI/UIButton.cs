// Stand-in for NGUI's UIButton: a tap runs its onClick delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected virtual void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}
