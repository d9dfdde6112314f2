/*
 * Dialog reporting the on-reel bonus result. Activate writes the amount into the label and stores
 * a callback. ReturnToGame fades the dialog out, then after 1.5 seconds runs the callback and
 * hides it. Start registers and hides the object, so Activate needs Start to have run first.
 */
using UnityEngine;

public class OnReelExitDialogBox : MonoBehaviour
{
	private static GameObject OnReelExitBonusDialogBox_go;
	
	private UITweener UITweenAlpha;
	public UILabel OnReelAmountLabel;
	
	
	System.Action callBack = null;
	
	// Use this for initialization
	void Start()
	{
		OnReelExitBonusDialogBox_go = this.gameObject;
		UITweenAlpha = transform.GetComponent<UITweener>();
		OnReelExitBonusDialogBox_go.SetActive(false);
	}
	
	void OnEnable()
	{
		if (UITweenAlpha != null)
		{
			UITweenAlpha.PlayForward();
		}
	}

	
	
	public static void Activate(float amount,System.Action a=null)
	{	
		OnReelExitDialogBox Script_instance = OnReelExitBonusDialogBox_go.GetComponent<OnReelExitDialogBox>();
		Script_instance.OnReelAmountLabel.text = amount.ToString();
		OnReelExitBonusDialogBox_go.SetActive(true);
		Script_instance.callBack = a;
	}
	
	public void ReturnToGame()
	{
		UITweenAlpha.PlayReverse();
		Invoke("DelayInDeactivation", 1.5f);
	}
	
	private void DelayInDeactivation() 
	{
		if (callBack != null)
			callBack();
		this.gameObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		OnReelExitBonusDialogBox_go = null;
	}
	
}
