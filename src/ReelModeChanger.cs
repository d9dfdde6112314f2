/*
 * Swaps the reel background to newBG when free spins start, and back to oldBG when they end, on
 * enable and on destroy. If newBG is unset, every swap is skipped.
 */
using UnityEngine;

public class ReelModeChanger : MonoBehaviour {

	public GameObject oldBG;
	public GameObject newBG;

	// Use this for initialization
	void Start () {
		EventManager.FreeSpinStartEvent += FreeSpinStart;
		EventManager.FreeSpinEndEvent += FreeSpinComplete;
	}

	void FreeSpinStart()
	{
		if (newBG != null)
		{
		oldBG.SetActive(false);
		newBG.SetActive(true);
		}
	}

	void FreeSpinComplete()
	{
		Resetui();
	}

	void OnEnable()
	{
		Resetui();
	}

	void Resetui()
	{
		if (newBG != null)
		{
			oldBG.SetActive(true);
			newBG.SetActive(false);
		}
	}

	void OnDestroy()
	{
		Resetui();
		EventManager.FreeSpinStartEvent -= FreeSpinStart;
		EventManager.FreeSpinEndEvent -= FreeSpinComplete;
	}
}
