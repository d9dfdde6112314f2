/*
 * Runs a higher-or-lower bonus game of up to ten guesses whose outcome is set when the round
 * starts. The first number also draws a hidden target, totalWinTimes, from a weighted table, and
 * each later number is mostly picked so the guess succeeds while winTimes is below that target and
 * fails after it. Hi or Lo set isHigh and call Execute, which advances the shared previousNum,
 * winTimes and isFinished through GenerateNumber, prices the step and hands both numbers to
 * HiLoAnimator.Spin. Reset returns previousNum to -1 so the next round starts over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class HiLo : MonoBehaviour {

	public static HiLo inst;

	public HiLoAnimator anim;

	public int totalWinTimes = 0;
	public int winTimes = 1;
	public int min;
	public int max;
	public bool isFinished;
	public bool isTesting;

	private int MiniGameMultiplier = 100;	
	private float bet = 50f;
	private float finalAmount;

	/// <summary>
	/// Key is a win count; [0] is its payout factor and [1] its chance of being drawn as the
	/// target.
	/// </summary>
	private Dictionary<int, float[]> mathModel = new Dictionary<int, float[]>{
		{1,  new float[]{1f, 0}},
		{2,  new float[]{2f, 0}},
		{3,  new float[]{3f, 0.05f}},
		{4,  new float[]{5f, 0.07f}},
		{5,  new float[]{7f, 0.23f}},
		{6,  new float[]{9f, 0.25f}},
		{7,  new float[]{12f, 0.2f}},
		{8,  new float[]{15f, 0.1f}},
		{9,  new float[]{18f, 0.05f}},
		{10, new float[]{25f, 0.05f}}
	};

	public float FinalAmount {
		get {
			return finalAmount;
		} set {
			finalAmount = value;

			if(!isTesting)
				anim.dialogWinLabel.text = value + "";
		}
	}

//	/-------------------------------------------------------------
	private int previousNum = -1;
	private bool isHigh;
//	/-------------------------------------------------------------


	private void Awake()
	{
		inst = this;

		gameObject.SetActive(false);

		EventManager.LoadMiniGameEvent += LoadData;
		EventManager.StartMiniGameEvent += ActiveGame;
	}

	public void ShowEntryDialogBox()
	{
		GenerateNumber();

		anim.Initialize(previousNum,
						mathModel.Values.Select(t => t[0] * bet * MiniGameMultiplier).ToArray());

		if(!isTesting)
			anim.entryDialogBox.SetActive(true);
	}

	public void HideEntryDialogBox()
	{
		if(!isTesting)
			anim.entryDialogBox.SetActive(false);
	}

	private void ShowExitDialogBox()
	{
		isFinished = true;
		StartCoroutine(WaitAndShowExit());
	}

	private IEnumerator WaitAndShowExit()
	{
		yield return new WaitForSeconds(6f);
		if(!isTesting)
			anim.exitDialogBox.SetActive(true);
	}

	public static void StartMyRoutine(IEnumerator routine)
	{
		inst.StartCoroutine(routine);
	}

	public void Hi()
	{
		// inTransition blocks presses from Execute until the animator's SetPrize clears it after
		// the spin.
		if(anim.inTransition)
			return;

		isHigh = true;

		Execute();
		Audiomanager.Audio.PlaySfx(SFX.Bet_Click);
	}

	public void Lo()
	{
		if(anim.inTransition)
			return;

		isHigh = false;

		Execute();
		Audiomanager.Audio.PlaySfx(SFX.Bet_Click);
	}

	private void Execute()
	{
		anim.inTransition = true;

		// previous
		int previous = previousNum;

		// previous gonna be current
		GenerateNumber();

		// current
		int current = previousNum;

		SetWinAmount();

		StartCoroutine(anim.Spin(current, previous, !isFinished));

		if(winTimes == 10)
			ShowExitDialogBox();
	}


	[ContextMenu("GenerateNumber")]
	public void GenerateNumber()
	{
		// jika bukan null
		if(previousNum != -1)
		{
			// Range takes a start and a count, so min 1 and max 9 give 1..9; the shown number is
			// removed so it never repeats.
			List<int> playable = Enumerable.Range(min, max).ToList();
			List<int> lower = Enumerable.Range(min, max).Take(3).ToList();
			List<int> higher = Enumerable.Range(min, max).Reverse().Take(3).ToList();
			playable.Remove(previousNum);


			bool isWin = false;
			bool isPlayable = false;
			int i;

			do
			{
				// Each rejected draw is removed, so the loop ends; if none passes, the round
				// finishes at once.
				if(playable.Count == 0)
				{
					isFinished = true;
					anim.exitDialogBox.SetActive(true);
					return;
				}

				// ambil random
				i = playable[UnityEngine.Random.Range(0, playable.Count)];

				// high or low
				isPlayable = ((isHigh && i > previousNum)
							|| (!isHigh && i < previousNum));

				// isWin true rejects the candidate and loops: below the target only numbers
				// matching the guess pass, at or above it only contradicting ones, so previous 5,
				// guess high, range 1..9 and winTimes 3 of 5 let only 6 to 9 pass. A span over 3
				// flips this below the target when guessing high from the top three or low from
				// the bottom three.
				isWin = ((this.winTimes >= totalWinTimes) && isPlayable)
							|| ((winTimes < totalWinTimes) && !isPlayable);


				// batasan kalau di tengah
				if(max - min > 3 && this.winTimes < totalWinTimes)
					isWin ^= (isHigh && higher.Contains(previousNum)
							|| !isHigh && lower.Contains(previousNum));


				// batasan kalau win kurang 1 angka, tidak boleh min atau max
				if(!isWin && totalWinTimes - this.winTimes == 1)
				{
					// One win short of the target, min and max are refused even when they would
					// otherwise pass.
					if(i == min || i == max)
						isWin = true;
				}

				// remove generated number
				playable.Remove(i);
				
			} while(isWin);

			// set new value
			isPlayable = (isHigh && i > previousNum)
							|| (!isHigh && i < previousNum);

			previousNum = i;

			if(isPlayable)
				this.winTimes++;
			else
				isFinished = true;
		}
		else
		{
			// FIRST GENERATE PLAY
			previousNum = UnityEngine.Random.Range(min, max + 1);

			// generate winTimes
			List<int> generatedPrizes = new List<int>();

			// Each key is repeated (int)(chance*100) times: the default key 5 at 0.23 adds 23
			// entries, keys 1 and 2 at 0 add none.
			foreach(var item in mathModel)
				for(int i = 0; i < (int)(item.Value[1] * 100f); i++)
					generatedPrizes.Add(item.Key);

			totalWinTimes = generatedPrizes[UnityEngine.Random.Range(0, generatedPrizes.Count)];
		}
	}


	private void SetWinAmount()
	{
		// The amount follows winTimes while playing, or shows the 1x factor after a loss on the
		// first guess; a later loss keeps the amount already set. Bet 50, multiplier 100 and
		// winTimes 3 give 3*50*100 = 15000.
		if(!isFinished || winTimes == 1)
		{
			FinalAmount = mathModel[winTimes][0] * bet * MiniGameMultiplier;
		}
	}

//	/-------------------------------------------------------------


	public void DeactiveGame()
	{
		GameController.ControllerInstance.MiniGameOver(FinalAmount, 6f);
		gameObject.SetActive(false);

		// RESET
		Reset();

		if(!isTesting)
			anim.exitDialogBox.SetActive(false);
	}

	private void ActiveGame(object betObj, object multiplier)
	{
		gameObject.SetActive(true);

		bet = (float)betObj;
		FinalAmount = 0f;
		MiniGameMultiplier = (int)multiplier;

		ShowEntryDialogBox();
	}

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

		for(int i = 0 ; i < 10; i++)
		{
			mathModel.Add(int.Parse(lines[2].Split('\t')[i]), 
							new float[] { float.Parse(lines[1].Split('\t')[i], CultureInfo.InvariantCulture),
											float.Parse(lines[0].Split('\t')[i], CultureInfo.InvariantCulture)});
		}
	}

	public void Reset()
	{
		anim.Reset();
		// -1 sends the next GenerateNumber down the first-play branch, which also draws a new
		// target.
		previousNum = -1;
		winTimes = 1;
		isFinished = false;
	}

	private void OnDestroy()
	{
		EventManager.LoadMiniGameEvent -= LoadData;
		EventManager.StartMiniGameEvent -= ActiveGame;
	}
}
