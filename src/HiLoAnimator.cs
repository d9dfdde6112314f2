/*
 * Drives the visuals of the higher-or-lower game for HiLo: Initialize caches each prize's Base
 * sprite and Prize label and highlights the first, Spin flickers random digits before showing the
 * real number, and SetPrize lights the next prize and moves a looping arrow to it. Being a plain
 * serialized class, it starts its exit wait through HiLo's static instance, and its inTransition
 * flag gates HiLo's input.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

[Serializable]
public class HiLoAnimator {

	public GameObject entryDialogBox;
	public GameObject exitDialogBox;
	public UILabel dialogWinLabel;
	public UILabel previousNumLabel;
	public UILabel currentNumLabel;

	/** MASUKIN ASSETNYA YA */
	public GameObject[] prizes;
	public GameObject arrow;
	public GameObject previousText;

	public Color winBoxColor;
	public Color winTextColor;

	public Color loseBoxColor;
	public Color loseTextColor;

	public AnimationCurve textShineCurve;

	/** -------------- YA -------------------------------------- */
	public bool inTransition;

	public float spinTime = 4f;
	public float arrowFrom = -180;
	public float arrowTo = -120f;

	private TweenPosition tweenPos;
	private TweenColor tweenColor;
	/** -------------------------------------------------------- */

	int currentIndex = 0;
	UISprite[] prizeBases;
	UILabel[] prizeLabels;

	//	/--------------------------------------------
	public void Initialize(int previousNum, float[] data = null)
	{
		prizeBases = new UISprite[prizes.Length];
		prizeLabels = new UILabel[prizes.Length];

		for(int i = 0; i < prizes.Length; i++)
		{
			prizeBases[i] = prizes[i].transform.Find("Base").GetComponent<UISprite>();
			prizeLabels[i] = prizes[i].transform.Find("Prize").GetComponent<UILabel>();

			// A non-empty data must have an entry for every prize.
			if(data != null && data.Length > 0)
				prizeLabels[i].text = data[i] + "";
		}

		previousNumLabel.text = string.Empty;
		previousText.SetActive(false);

		currentNumLabel.text = previousNum + "";

		// set arrow
		SetPrize();
	}

	public IEnumerator Spin(int currentNum, int previousNum, bool isContinue)
	{
		previousNumLabel.text = previousNum + "";
		previousText.SetActive(true);

		// SPIN
		float startTime = Time.time;
		float timeSpent = 0f;
		float halfTime = spinTime * 0.5f;

		float delay = 0.3f;
		float increment = 1.2f;
		bool isHalfTime = false;

		// Delay shrinks by 1/1.2 per step in the first half and grows by 1.2 after, so 0.3 becomes
		// 0.25, then 0.21, and later climbs back up: the digits speed up, then slow down.
		float decrement = 1 / increment;

		/** Gilir nomor */
		while(timeSpent < spinTime)
		{
			if(timeSpent > halfTime)
				isHalfTime = true;

			// The int overload excludes the upper bound, so the flicker shows 1 to 9.
			currentNumLabel.text = UnityEngine.Random.Range(1, 10) + "";

			delay *= isHalfTime? increment : decrement;

			timeSpent = Time.time - startTime;
			yield return new WaitForSeconds(delay);
		}

		currentNumLabel.text = currentNum+"";

		/** SHINING */
		tweenColor = TweenColor.Begin(currentNumLabel.cachedGameObject, 1f, Color.white);
		tweenColor.animationCurve = textShineCurve;

		/** CONTINUE OR EXIT */
		if(isContinue)
		{
			// In a continuing game SetPrize runs once when the shine ends, which advances the
			// highlight and clears inTransition; otherwise inTransition stays set.
			EventDelegate del = new EventDelegate(SetPrize);
			del.oneShot = true;

			EventDelegate.Add(tweenColor.onFinished, del);
		}
		else
		{
			HiLo.StartMyRoutine(WaitAndShowExit());
		}
	}

	private IEnumerator WaitAndShowExit()
	{
		yield return new WaitForSeconds(1f);
		exitDialogBox.SetActive(true);
	}

	//	---------------------------------------

	void SetArrow()
	{
		tweenPos = TweenPosition.Begin(arrow, 1f, new Vector3(arrowTo, 0f, 0f));
		tweenPos.from = new Vector3(arrowFrom, 0f, 0f);
		tweenPos.style = UITweener.Style.Loop;
	}

	public void SetPrize()
	{
		// currentIndex is the prize for the next win; Initialize lights index 0, each continued
		// spin lights one more and Reset returns it to 0.
		prizeBases[currentIndex].color = winBoxColor;
		prizeLabels[currentIndex].color = winTextColor;

		arrow.SetActive(true);
		arrow.transform.parent = prizes[currentIndex].transform;

		SetArrow();

		currentIndex++;
		inTransition = false;
	}

	public void Reset()
	{
		for(int i = 0; i < prizes.Length; i++)
		{
			prizeBases[i].color = loseBoxColor;
			prizeLabels[i].color = loseTextColor;
		}

		currentIndex = 0;
		inTransition = false;
	}
}
