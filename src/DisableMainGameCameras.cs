/*
 * Hides this object while a mini-game runs and shows it again when the mini-game ends.
 */
using UnityEngine;

public class DisableMainGameCameras : MonoBehaviour
{
	void Awake()
	{
		EventManager.MiniGameStartedEvent += DisableCameras;
		EventManager.MiniGameEndedEvent += EnableCameras;
	}

	void OnDestroy()
	{
		EventManager.MiniGameStartedEvent -= DisableCameras;
		EventManager.MiniGameEndedEvent -= EnableCameras;
	}

	void DisableCameras()
	{
		gameObject.SetActive(false);
	}

	void EnableCameras()
	{
		gameObject.SetActive(true);
	}
}
