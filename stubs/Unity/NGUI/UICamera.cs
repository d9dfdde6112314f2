// Stand-in for NGUI's UICamera: the event camera's shared state, which the host sets when it taps an object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>One finger or the mouse: where it is, what it is over and what it holds pressed.</summary>
	public class MouseOrTouch
	{
		public GameObject current;
		public GameObject pressed;
	}

	/// <summary>The object under the touch: the object being tapped.</summary>
	public static GameObject hoveredObject;
	/// <summary>The touch whose events are being sent.</summary>
	public static MouseOrTouch currentTouch;
}
