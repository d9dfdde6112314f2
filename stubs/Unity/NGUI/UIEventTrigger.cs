// Stand-in for NGUI's UIEventTrigger: runs its delegate lists on tap, press and release.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected virtual void OnPress(bool pressed)
	{
		if (enabled) EventDelegate.Execute(pressed ? onPress : onRelease);
	}

	protected virtual void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}
