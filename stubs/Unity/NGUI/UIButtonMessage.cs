// Stand-in for NGUI's UIButtonMessage: on a tap (or press/release) sends functionName, with this object, to target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	/// <summary>Receiver of the message; this object when not set.</summary>
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	/// <summary>Also send to every object below target.</summary>
	public bool includeChildren;

	protected virtual void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		if (includeChildren)
		{
			foreach (Transform t in receiver.GetComponentsInChildren<Transform>(true))
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
