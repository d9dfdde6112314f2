using UnityEngine;

/// <summary>
/// Test of center child.
/// Set the before machine to be centered according to the last machine selected.
/// </summary>
public class TestOfCenterChild : MonoBehaviour
{
	public UICenterOnChild centerOnChild; 
	public GameObject[] ListObjects;
	int tick;
	float incrementInTick;
	public UITexture txt;
	public GameObject LeftShiftButton;
	public GameObject RightShiftButton;
	public SpringPanel SpringPanelRef;

    /// <summary>
    /// Execute on the first frame.
    /// Set the left-Shift button to be deactive.
    /// Set the right-shift button to be active.
    /// </summary>
	void Start()
	{
		LeftShiftButton.SetActive (false);
		RightShiftButton.SetActive (true);
		// The short delay lets the carousel set itself up before a page is centered.
		Invoke ("SelectedMachine", 0.1f);
	}

	/// <summary>
	/// Raises the Selected Machine event.
	/// Center the selected child according to the current machine.
	/// </summary>
	void SelectedMachine()
	{
		if(GameController.ControllerInstance != null)
		{
			int index = (int)GameController.ControllerInstance.MachineType;
			// Relies on the MachineType enum order: each page covers a range of values. A value
			// above Sports centers no page.
			if(index <= (int)MachineType.Cities)
			{
				ListObjects[0].GetComponent<UICenterOnClick>().OnClick();
			}
			else if(index <= (int)MachineType.KillerCats)
			{
				ListObjects[1].GetComponent<UICenterOnClick>().OnClick();
			}
			else if(index <= (int)MachineType.Sports)
			{
				ListObjects[2].GetComponent<UICenterOnClick>().OnClick();
			}
		}
		else if(!Game.SlotGame.Server.PlayerLocalData.IsAppRated)
		{
			// When no machine is loaded, the rate-app counter starts at 4 and drops by one on each
			// visit, as long as the app is not rated.
			int rateApptick = PlayerPrefs.GetInt("RateApp", 4);
			rateApptick = rateApptick - 1;
			PlayerPrefs.SetInt("RateApp", rateApptick);
		}
	}

	/// <summary>
	/// Update this instance.
	/// Set the shift-arrow tween active.
	/// </summary>
	void Update () 
	{
        // The arrow buttons are refreshed only while the spring panel is moving, which keeps this
        // work off idle frames.
        if (SpringPanelRef.enabled)
        {
                if(centerOnChild.centeredObject == ListObjects[0])
                {
                    LeftShiftButton.SetActive(false);
                    RightShiftButton.SetActive(true);
                }
                else if(centerOnChild.centeredObject == ListObjects[1])
                {
                    RightShiftButton.SetActive(true);
                    LeftShiftButton.SetActive(true);
                }
                else if(centerOnChild.centeredObject == ListObjects[2])
                {
                    RightShiftButton.SetActive(false);
                    LeftShiftButton.SetActive(true);
                }
        }
	}

    /// <summary>
    /// Used to shift right.
    /// </summary>
	public void ClickOnRightButton()
	{
		if (centerOnChild.centeredObject == ListObjects [0])
			ListObjects [1].GetComponent<UICenterOnClick> ().OnClick ();
		else if (centerOnChild.centeredObject == ListObjects [1])
			ListObjects [2].GetComponent<UICenterOnClick> ().OnClick ();
	}

    /// <summary>
    /// Used to shift left.
    /// </summary>
	public void ClickOnLeftButton()
    {
		if (centerOnChild.centeredObject == ListObjects [1])
			ListObjects [0].GetComponent<UICenterOnClick> ().OnClick ();
		else if (centerOnChild.centeredObject == ListObjects [2])
			ListObjects [1].GetComponent<UICenterOnClick> ().OnClick ();
	}
}
