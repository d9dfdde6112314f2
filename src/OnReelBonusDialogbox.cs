/*
 * Dialog announcing an on-reel bonus. Start registers the object statically and hides it, so
 * Activate works only after that. StartButton fades the dialog out and, 1.5 seconds later, hands
 * the stored callback to EventManager.StartOnReelBonus and hides it.
 */
using UnityEngine;

public class OnReelBonusDialogbox : MonoBehaviour
{
	private static GameObject OnReelBonusDialogBox_go;

	private UITweener UITweenAlpha;

	System.Action callBack = null;
	
	// Use this for initialization
	void Start()
	{
		OnReelBonusDialogBox_go = this.gameObject;
		UITweenAlpha = transform.GetComponent<UITweener>();
		OnReelBonusDialogBox_go.SetActive(false);
	}

	void OnEnable()
	{
		// The tweener is still null on the first enable, which happens before Start fetches it.
		if (UITweenAlpha != null)
		{
			UITweenAlpha.PlayForward();
		}
	}


	public static void Activate(System.Action a = null)
	{

		Logger.UnityLog("Count ##############" + CommandQueue.queue.Count);
		OnReelBonusDialogbox Script_instance = OnReelBonusDialogBox_go.GetComponent<OnReelBonusDialogbox>();
		OnReelBonusDialogBox_go.SetActive(true);
		Script_instance.callBack = a;
	}

	public void StartButton()
	{
		UITweenAlpha.PlayReverse();
		Debug.Log("show");
		Invoke("DelayInDeactivation", 1.5f);

	}

    private void DelayInDeactivation()
    {
		EventManager.StartOnReelBonus(callBack);
        this.gameObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		OnReelBonusDialogBox_go = null;
	}
	
}
