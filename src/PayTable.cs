/*
 * Drives a paged pay-table viewer. Start hides the panel, centers the first screen in AllScreens
 * and shows its title. The shift handlers move CurrentScreenIndex by one, recenter the view and
 * show or hide the arrow buttons at the ends. The static PayTable_go is set in Start and cleared
 * in OnDestroy, so the static helpers work only after Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class PayTable : MonoBehaviour {

	public GameObject LeftShiftButton;
	public GameObject RightShiftButton;
	public UICenterOnChild UICenterOnChildRef;

	private static GameObject PayTable_go;
	private int CurrentScreenIndex;

	public UILabel Heading;
	[SerializeField] public List<GameObject> AllScreens = new List<GameObject>();

	// Use this for initialization
	void Start () {
		PayTable_go = gameObject;
		PayTable_go.SetActive(false);
		LeftShiftButton.SetActive(false);
		RightShiftButton.SetActive(true);
		CurrentScreenIndex = 0;
		UICenterOnChildRef.CenterOn(AllScreens[CurrentScreenIndex].transform);
		// The heading is the screen object's name with underscores turned into spaces and the
		// first two characters dropped, so "1_Wild_Symbols" becomes "Wild Symbols". A name shorter
		// than two characters makes Substring throw.
		string title = AllScreens[CurrentScreenIndex].name.Replace("_", " ").Substring(2,AllScreens[CurrentScreenIndex].name.Length-2);
		Heading.text = title;
		Heading.gameObject.SetActive(true);
	}
	
	public void ClickOnLeftShiftButton()
	{
		// The left arrow is hidden at index 0, which keeps this pre-decrement from going below
		// zero.
		UICenterOnChildRef.CenterOn(AllScreens[--CurrentScreenIndex].transform);
		if (CurrentScreenIndex == 0)
		{
			LeftShiftButton.SetActive(false);
		}
		// An index of Count - 2 means the view has just left the last screen, so the right arrow,
		// hidden there, is shown again.
		if (CurrentScreenIndex == AllScreens.Count - 2) {
			RightShiftButton.SetActive(true);
		}
		string title = AllScreens[CurrentScreenIndex].name.Replace("_", " ").Substring(2,AllScreens[CurrentScreenIndex].name.Length-2);
		Heading.transform.GetComponent<TweenAlpha>().ResetToBeginning();
		Heading.transform.GetComponent<TweenAlpha>().PlayForward();
		Heading.text = title;
	}

	public void ClickOnRightShiftButton()
	{
		Debug.Log ("Check Right Click");
		UICenterOnChildRef.CenterOn(AllScreens[++CurrentScreenIndex].transform);
		Debug.Log (CurrentScreenIndex);
		if (CurrentScreenIndex == 1)
		{
			LeftShiftButton.SetActive(true);
		}
		if (CurrentScreenIndex == AllScreens.Count - 1)
		{
			RightShiftButton.SetActive(false);
		}
		string title = AllScreens[CurrentScreenIndex].name.Replace("_", " ").Substring(2,AllScreens[CurrentScreenIndex].name.Length-2);
		Heading.text = title;
		Heading.transform.GetComponent<TweenAlpha>().ResetToBeginning();
		Heading.transform.GetComponent<TweenAlpha>().PlayForward();
	}

	public static void ClickRightButton()
	{
		PayTable script = PayTable_go.GetComponent<PayTable>();
		script.ClickOnRightShiftButton();
	}

	public static void DeactiveForTutorial()
	{
		PayTable script = PayTable_go.GetComponent<PayTable>();
		script.Deactivate();
	}

	public static void Activate()
	{
		PayTable_go.SetActive(true);
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}
	
	void OnDestroy()
	{
		PayTable_go = null;
	}
}
