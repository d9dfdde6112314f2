/*
 * Runs a pick-a-lamp bonus game over five lamps. A tab-separated table loaded through EventManager
 * gives each prize with its chance, StartBonusGame hands them to LampGame, and SelectLamp draws
 * the player's prize, reveals it, and after timed waits shows what the other lamps held and then
 * the exit dialog. Clicked, index and bonus carry one pick from SelectLamp into ShowScore, the
 * exit amount and reset, so a pick must happen before reset runs. Drawing the top prize, maxPrize,
 * also brings up the genie animation and puts the score on its own panel. DeactiveGame reports the
 * amount to GameController and restores the lamps for the next round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class LampGameAnimator: MonoBehaviour {

	private int maxPrize;
	
    public GameObject lampAnimationPrefab;
	private GameObject lampAnimation;

    public GameObject genieAnimationPrefab;
	private GameObject genieAnimation;

	public GameObject entryDialogBox;
	public GameObject exitDialogBox;
	public GameObject content;
	public UILabel dialogWinLabel;
	public Color winTextColor;
	public Color winBoxColor;
	public Color loseTextColor;
	public Color loseBoxColor;
	public bool isTesting;

	public GameObject[] lamps = new GameObject[5];
	public GameObject[] scores = new GameObject[5];

	/// <summary>
	/// Prize value to chance, in file column order; filled by Load_GameData.
	/// </summary>
	private Dictionary<int, float> mathModel = new Dictionary<int, float>(); 

	private bool Clicked = false;
	private int bonus = 0;
	private int index = -1;
	
	private int MiniGameMultiplier;
	private float bet;
	private float finalAmount;

	public float FinalAmount {
		get {
			return finalAmount;
		} set {
			finalAmount = value;
			if(!isTesting)
				dialogWinLabel.text = value + "";
		}
	}

	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	private void Awake()
	{
		// Subscriptions are made before hiding, and event handlers still run on an inactive
		// object, so ActiveGame can switch it back on.
		gameObject.SetActive(false);

		EventManager.LoadMiniGameEvent += LoadData;
		EventManager.StartMiniGameEvent += ActiveGame;
	}

	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	public void SelectLamp(GameObject lampSelected)
	{
		// One pick per round: Clicked is set here and cleared only by reset.
		if(Clicked)
			return;

		Audiomanager.Audio.PlaySfx(SFX.Bet_Click);

		// menandakan kalau user sudah klik salah satu teko
		Clicked = true; 

		// Get Bonus
		bonus = LampGame.FindPrize();

		// find index of selected lamp
		index = lamps.ToList().FindIndex(t => t == lampSelected);

		// mark tobe non-clickable
		lampSelected.tag = "Clicked";

		/** PERHITUNGAN DAN DISPLAY SKOR */
		scores[index].SetActive(true);
		// The score object is switched on just long enough to find its label, since
		// GetComponentInChildren skips inactive objects by default; bet 50, multiplier 100 and
		// prize 12 show 60000.
		scores[index].GetComponentInChildren<UILabel>().text = (bonus * bet * MiniGameMultiplier).ToString();
		scores[index].SetActive(false);
		

		// Strike-Start-Flash
		lampSelected.renderer.enabled = !lampSelected.renderer.enabled;
		
		// The lamp animation is created on the first pick and reused after, reparented under the
		// chosen lamp's parent and centered there.
		if (lampAnimation == null)
		{
			lampAnimation = Instantiate(lampAnimationPrefab, lampSelected.transform.position, Quaternion.identity) as GameObject;
			lampAnimation.transform.parent = lampSelected.transform.parent;
		}
		else
		{
			lampAnimation.SetActive(true);
			lampAnimation.transform.parent =  lampSelected.transform.parent;
		}
		
		lampAnimation.transform.localPosition = Vector3.zero;
		lampAnimation.transform.localScale = Vector3.one;
		lampAnimationPrefab.SetActive(true);
		lampAnimationPrefab.transform.position = lampSelected.transform.position;

		StartCoroutine(ShowScore());

		// Winning maxPrize swaps the lamp animation for the genie.
		if (bonus == maxPrize)
		{
			StartCoroutine(WaitAndShowGenie(lampSelected));
			lampAnimation.SetActive(false);
		}
		
	}
	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	private IEnumerator WaitAndShowGenie(GameObject lampSelected)
	{
		// A zero wait still yields, so the genie appears on a later frame.
		yield return new WaitForSeconds(0f);
		if (genieAnimation == null)
		{
			genieAnimation = Instantiate(genieAnimationPrefab, lampSelected.transform.position, Quaternion.identity) as GameObject;
		}

		genieAnimation.transform.parent = lampSelected.transform.parent;
		genieAnimation.transform.localPosition = Vector3.zero;
		genieAnimation.transform.localScale = Vector3.one;

		genieAnimation.SetActive(true);
		yield return new WaitForSeconds(3.5f);
        // After 3.5 s the genie's Animator is disabled, freezing it; reset turns it back on.
        genieAnimation.GetComponentInChildren<Animator>().enabled = false;
	}

	private IEnumerator ShowScore()
	{
		// wait 0.5 second
		yield return new WaitForSeconds(0.5f);
		// 0.5 s after the pick the chosen score appears in win colors; the first two sprites found
		// are recolored.
		scores[index].SetActive(true);
		var sprites = scores[index].GetComponentsInChildren<UISprite>();
		var label = scores[index].GetComponentInChildren<UILabel>();
		sprites[0].color = this.winBoxColor;
		sprites[1].color = this.winBoxColor;
		label.color = this.winTextColor;

		if(bonus == maxPrize)
		{
			// The top prize gets its own UIPanel with sortingOrder 7, is toggled off and on, and
			// is shifted down one unit, which reset undoes.
			scores[index].AddComponent<UIPanel>().sortingOrder = 7;
			scores[index].SetActive(false);
			scores[index].SetActive(true);
			scores[index].transform.localPosition += new Vector3(0f, -1f, 0f);
		}

		yield return new WaitForSeconds(1.2f);
		// FindPrize removes the drawn prize and shuffles the rest, so j walks the remaining prizes
		// in their new order across the four other lamps.
		int j = 0;
		for(int i = 0; i < 5; i++)
		{
			if(i == index)
				continue;
			
			scores[i].SetActive(true);
			label = scores[i].GetComponentInChildren<UILabel>();
			label.text = (LampGame.prizes[j++] * bet * MiniGameMultiplier).ToString();
		}

		yield return new WaitForSeconds(2.3f);
		ShowExitDialogBox();
	}
	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	public void reset()
	{
		// revert back the one that got clicked
		lamps[index].renderer.enabled = true;
		// reset relies on index from this round's pick; the clicked lamp is made visible and
		// tagged back.
		lamps[index].tag = "NotClicked";

		// hide out all scores
		for(int i = 0; i < 5; i++)
			scores[i].SetActive(false);
		
		// to revert back its position to normal
		if (bonus == maxPrize)
        {
			// Undo the top-prize shift made in ShowScore and unfreeze the genie.
			scores[index].transform.localPosition += new Vector3(0f, 1f, 0f);
            genieAnimation.GetComponentInChildren<Animator>().enabled = true;
        }

        if (genieAnimation != null)
        {
            genieAnimation.SetActive(false);
        }

		if (lampAnimation != null)
		{
			lampAnimation.SetActive(false);
		}

		// reset score to normal back
		scores[index].SetActive(true);
		// The includeInactive overloads reach the score's sprites and label to restore lose
		// colors.
		var sprites = scores[index].GetComponentsInChildren<UISprite>(true);
		var label = scores[index].GetComponentsInChildren<UILabel>(true)[0];
		sprites[0].color = this.loseBoxColor;
		sprites[1].color = this.loseBoxColor;
		label.color = this.loseTextColor;
		scores[index].SetActive(false);

		// StartBonusGame replaces this list with the loaded table.
		LampGame.prizes = new List<int>{6, 9, 12, 15, 30};
		Clicked = false; // to revert back
	}
	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	// ENTRY DIALOG BOX : show entry bonus game
	private void ShowEntryDialogBox()
	{
		content.SetActive(false);

		if(!isTesting)
		{
			entryDialogBox.SetActive(true);
		}
	}
	
	// ENTRY DIALOG BOX : MULAI BONUS GAME
	public void StartBonusGame()
	{
		content.SetActive(true);
		// Prizes and chances come from the loaded table; their order must match, and maxPrize marks the
		// top prize for the genie.
		LampGame.prizes = this.mathModel.Keys.ToList();
		LampGame.probability = this.mathModel.Values.ToArray() ;
		maxPrize = this.mathModel.Keys.Max()  ;

		if (!isTesting)
		{
			entryDialogBox.SetActive(false);
		}

	}
	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	// EXIT DIALOG BOX : Jika sudah selesai bonus game
	private void ShowExitDialogBox()
	{
		content.SetActive(false);

		// bonus stays 0 if FindPrize drew no prize, making the payout 0.
		FinalAmount = bet * MiniGameMultiplier * bonus;

		if(!isTesting)
		{
			exitDialogBox.SetActive(true);
		}
	}

	// RESET KE DEFAULT AWAL JIKA SUDAH SELESAI (atau game berakhir)
	public void DeactiveGame()
	{
		// Reports the amount with 6f to GameController before reset clears this round's state.
		GameController.ControllerInstance.MiniGameOver(FinalAmount, 6f);
		gameObject.SetActive(false);

		// RESET
		this.reset();

		if(!isTesting)
			exitDialogBox.SetActive(false);
	}
	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------
	//	/-------------------------------------------------------------

	private void ActiveGame(object betObj, object multiplier)
	{
		gameObject.SetActive(true);

		// Unboxing needs a boxed float and a boxed int exactly; other numeric types throw.
		bet = (float)betObj;
		FinalAmount = 0f;
		MiniGameMultiplier = (int)multiplier;

		ShowEntryDialogBox();
	}
	//		/-------------------------------------------------------------
	//		/-------------------------------------------------------------
	//		/-------------------------------------------------------------

	private void LoadData(object data)
	{
		Load_GameData((string)data);

		if(!isTesting)
			EventManager.MiniGameLoaded();
	}

	public void Load_GameData(string txtData)
	{
		mathModel.Clear();

		string[] lines = txtData.Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);

		mathModel.Add(int.Parse(lines[1].Split('\t')[0]), float.Parse(lines[0].Split('\t')[0], CultureInfo.InvariantCulture));
		mathModel.Add(int.Parse(lines[1].Split('\t')[1]), float.Parse(lines[0].Split('\t')[1], CultureInfo.InvariantCulture));
		mathModel.Add(int.Parse(lines[1].Split('\t')[2]), float.Parse(lines[0].Split('\t')[2], CultureInfo.InvariantCulture));
		mathModel.Add(int.Parse(lines[1].Split('\t')[3]), float.Parse(lines[0].Split('\t')[3], CultureInfo.InvariantCulture));
		mathModel.Add(int.Parse(lines[1].Split('\t')[4]), float.Parse(lines[0].Split('\t')[4], CultureInfo.InvariantCulture));
	}

	private void OnDestroy()
	{
		EventManager.LoadMiniGameEvent -= LoadData;
		EventManager.StartMiniGameEvent -= ActiveGame;
	}
}
