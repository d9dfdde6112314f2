/*
 * Steps through tutorial screens, one GameObject each in TutorialObjects, while copying bet, win
 * and coin values from EventManager into its labels. ClickOneTime fires a spin and hides the
 * tutorial. After 0.1 s it queues a CommandQueue action that shows the tutorial again and keeps
 * the queue's continuation. NextButton applies the changes for each step and advances count. Past
 * the last step, DestroyTutorial invokes the continuation and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Model.Machine;

public class Tutorial : MonoBehaviour {
	//Variables
	public GameObject[] TutorialObjects;
	
	/// <summary>
	/// Index of the visible screen; NextButton raises it up to 11, so TutorialObjects needs at
	/// least 12 entries.
	/// </summary>
	int count = 0;
	
	int PayLineNo;

	public UILabel WinningCoinsLabelText;
	public UILabel PayLineNoLabel;
	public UILabel BetLabel;
	public UILabel TotalBetLabel;
	public UILabel NextLabel;
	public UILabel TotalWinnedCoinsLabel;
	public GameObject NextButton_Object;

	public GameObject UpperButtons;
	public GameObject LowerButtons;

	/// <summary>
	/// Stays null if the tutorial ends before the queued action runs, hence the check in
	/// DestroyTutorial.
	/// </summary>
	private Action Tutorial_End;

	void Awake() {

		PayLineNo = SlotMachineBase.paylineCount;
		TotalBet(EconomyManager.betPerLine);

		EventManager.WinningCoinsEvent += new EventHandle (WinningCoins);
		EventManager.TotalBetEvent += new EventHandle (TotalBet);
		EventManager.TotalCoinsEvent += TotalWinnedCoins;
	}

	void Start() {
			PayLineNo = SlotMachineBase.paylineCount;

			PayLineNoLabel.text = PayLineNo.ToString();
	}

	public UILabel[] LevelNoLabel;
	public UISprite[] StarProgressBar;

	/// <summary>
	/// Fills the bar with XP progress inside the current level. Above level 1, both values are
	/// shifted by the previous level's threshold. Example: level 2, totalXp 150, xpForNextLevel
	/// [100, 300] gives (150-100)/(300-100) = 0.25.
	/// </summary>
	void ProgressBar (double ComingStarsValue, double TotalStarsValue) {
		double totalOfStars = 0.0;
		double ComingOfStars = 0.0;

		if(EconomyManager.currentLevel == 1)
		{
			ComingOfStars = ComingStarsValue;
			totalOfStars = TotalStarsValue;
		}
		else
		{
			totalOfStars = TotalStarsValue - EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 2];
			ComingOfStars = ComingStarsValue - EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 2];
		}
		
		// Every bar gets the same fill and level label, so LevelNoLabel needs at least as many
		// entries as StarProgressBar.
		for(int i=0; i<StarProgressBar.Length; i++) {
			StarProgressBar[i].fillAmount = (float)(ComingOfStars / totalOfStars);
			LevelNoLabel[i].text = EconomyManager.currentLevel.ToString();
		}
	}

	public UISprite TransparentBg;


		void TotalWinnedCoins (double totalCoins, float delay = 0, long steps=50)
		{
			TotalWinnedCoinsLabel.text = totalCoins.ToString();
		}

	public void ClickOneTime() {
		
		EventManager.SpinButtonClicked();

		gameObject.SetActive(false);

		CoroutineStarter.Instance.StartCoroutine(AddTutorialToQueue());
		

	}

	IEnumerator AddTutorialToQueue()
	{	
		yield return new WaitForSeconds(0.1f);

		CommandQueue.AddAction(delegate(Action TutorialEnd) {
		this.Tutorial_End = TutorialEnd;
		gameObject.SetActive(true);
		NextButton();
		
		}, 0, 90);
		
		CoroutineStarter.Instance.StartCoroutine(CommandQueue.StartExecution());	
	}
	
	public void NextButton() {
		
		// The changes for each step run before the index moves. For example, at count 8 the
		// paytable opens as screen 9 appears.
		if(count == 2) {
				NextButton_Object.SetActive(false);
		}
		else if(count==3){
				NextButton_Object.SetActive(true);
		}
		else if(count == 4) {
				LowerButtons.SetActive(true);
				UpperButtons.SetActive(false);


				ProgressBar(EconomyManager.totalXp, EconomyManager.data.xpForNextLevel[EconomyManager.currentLevel - 1]);
		}
		else if(count == 7) {
				UpperButtons.SetActive(true);
				LowerButtons.SetActive(false);
		}
		else if(count == 8) {
				PayTable.Activate();
		}
		else if(count == 9) {
				PayTable.ClickRightButton();
		}
		else if(count == 10) {
				PayTable.ClickRightButton();
				NextLabel.text = "END";
		}
		else if(count > 10) {
				DestroyTutorial();
		}
		
		// The pre-increment hides the current screen and shows the next, so count 10 shows
		// TutorialObjects[11]. Above 10 this block is skipped.
		if(count < 11) {
				TutorialObjects[count].SetActive(false);
				TutorialObjects[++count].SetActive(true);
				GoogleAnalytics.gaInstance.TrackEvent("TutorialScreen", "TutorialPlayed");
		}
	}
  
		
		
	public void DestroyTutorial() {
		PayTable.DeactiveForTutorial();
		// Invoking the continuation lets the command queue go on after the tutorial closes.
		if(Tutorial_End != null)
			Tutorial_End();
		Destroy(gameObject);
		GoogleAnalytics.gaInstance.TrackEvent("TutorialScreen", "TutorialSkipped");
	}

	void WinningCoins(System.Object winningCoins) {
			WinningCoinsLabelText.text = winningCoins.ToString();
	}

	void TotalBet(System.Object bet) {
		
		BetLabel.text = bet.ToString();
		// The unbox needs a boxed float; any other boxed type throws InvalidCastException.
		float totalBet = (float)bet;
		
		// Example: 20 paylines at 0.5 per line shows 10; with AllPaylines the bet is shown
		// unchanged.
		if(!SlotMachineBase.AllPaylines) {
			TotalBetLabel.text = (PayLineNo * totalBet).ToString();
		}
		else {
			TotalBetLabel.text = totalBet.ToString();
		}
	}
	
	
	
	/// <summary>
	/// The "N" format adds two decimals, so 1234567 becomes "1,234,567.00"; removing the last three
	/// characters leaves "1,234,567".
	/// </summary>
	public string GetFormattedNumber(long v) {
		string tempS = string.Format(new System.Globalization.CultureInfo("en-US"), "{0:N}",v);
		
		List<char> tempList = new List<char>(tempS.ToCharArray());
		tempList.RemoveAt(tempList.Count - 1);
		tempList.RemoveAt(tempList.Count - 1);
		tempList.RemoveAt(tempList.Count - 1);
		
		return new string(tempList.ToArray());
	}
	

	void OnDestroy()
	{
		// Delegates with the same target and method compare equal, so these new instances remove
		// the ones added in Awake.
		EventManager.WinningCoinsEvent -= new EventHandle(WinningCoins);
		EventManager.TotalBetEvent -= new EventHandle(TotalBet);
		EventManager.TotalCoinsEvent -= TotalWinnedCoins;	
	}
	
}
