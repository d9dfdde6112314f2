/*
 * Shows a single spinning loading indicator through the static Activate, which toggles parentGO
 * and moves the spinner to the up or btm anchor. Calls do nothing before Awake registers the
 * instance. Update spins the spinner at 1000 degrees a second while active.
 */
using UnityEngine;

public class MachineLoading : MonoBehaviour 
{
	public GameObject parentGO;

    private static MachineLoading instance;
    
	public Transform up, btm;
	private bool activate = false;
	private bool activateBtm = false;
	void Awake()
	{
		instance = this;
		parentGO.SetActive(false);
	}

	void OnShowLoading(object args)
	{
		parentGO.SetActive(false);
	}

	public static void Activate(bool activate, bool activateBtm = false)
	{
		if (instance != null)
		{
            instance.parentGO.SetActive(activate);
			instance.activate = activate;
			instance.activateBtm = activateBtm;

            if(instance.activateBtm)
            {
                instance.transform.localPosition = instance.btm.localPosition;
            }
            else
            {
                instance.transform.localPosition = instance.up.localPosition;
            }
		}
	}

	void OnDisable()
	{
		activate = false;
		activateBtm = false;
	}

	void Update()
	{
		if (instance.activate)
		{
			// timeScale is forced to 1 because the rotation uses scaled Time.deltaTime, which
			// would be 0 while the game is paused.
			Time.timeScale = 1f;
			transform.Rotate(new Vector3(0,0,1000 * Time.deltaTime),Space.Self);
		}
	}

	void OnDestroy()
	{
		instance = null;
	}
}
