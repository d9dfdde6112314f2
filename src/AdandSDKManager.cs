/*
 * Keeps the first instance to run Start as the static manager and keeps its object across scene
 * loads.
 */
using UnityEngine;


public class AdandSDKManager : MonoBehaviour
{
	public static AdandSDKManager manager;

	// Use this for initialization
	void Start()
	{
        
    	

		if (manager == null)
		{
			manager = this;
			DontDestroyOnLoad(gameObject);
          Debug.Log(manager);

        }
	}

   
}
