// Stand-in for NGUI's UIAnchor: keeps the camera it anchors to (there is no screen to anchor against).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
