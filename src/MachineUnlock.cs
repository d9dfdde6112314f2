/*
 * Popup announcing a newly unlocked machine. Its title sprite is the machine's number plus
 * "_LOBBY_TITLE", for example "5_LOBBY_TITLE". Any button hides the popup and runs the stored
 * callback once. PlayButton also selects the machine, sends a stand-up request, shows the spinner,
 * loads scene 1 asynchronously and clears the command queue. Activate assumes Awake has already
 * set instance.
 */
using UnityEngine;

public class MachineUnlock : MonoBehaviour 
{
	public static MachineUnlock instance;
	public UISprite machineSprite;
	
	System.Action callBack = null;
	MachineType machine;
	public GameObject gameContents;
	public GameObject transparentSprite;
	
	void Awake()
	{
		instance = this;
		this.gameObject.SetActive(false);
	}
	
	public static void Activate(MachineType machine, System.Action callBack = null)
	{
		instance.machine = machine;
		instance.machineSprite.spriteName = ((int)machine).ToString() + "_LOBBY_TITLE";
		instance.gameObject.SetActive(true);
		instance.gameContents.GetComponent<TweenScale>().PlayForward();
		instance.transparentSprite.GetComponent<TweenAlpha>().PlayForward();
		instance.callBack = callBack;
		GoogleAnalytics.gaInstance.TrackEvent("MachineUnlock", machine.ToString());
	}
	
	public void OnButtonClick(GameObject button)
	{
		instance.gameObject.SetActive(false);
		if (callBack != null)
		{
			callBack();
			callBack = null;
		}
		if (button.name == "PlayButton")
		{
			GameController.ControllerInstance.MachineType = machine;
			Game.SlotGame.Server.API.Request("connector.entryHandler.standUp",new object[]{});
			MachineLoading.Activate(true);
			Application.LoadLevelAsync(1);	
			CommandQueue.queue.Clear();
		}
		GoogleAnalytics.gaInstance.TrackEvent("NewMachineUnlock", button.name);
	}
	
	void OnDestroy()
	{
		instance = null;
	}
}
