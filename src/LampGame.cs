using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Draws the lamp prize from weighted chances over a shared static prize list.
/// </summary>
public class LampGame {

	public static List<int> prizes = new List<int>{6, 9, 12, 15, 30};
	public static float[] probability = new float[]{0.25f, 0.2f, 0.3f, 0.1f, 0.15f};

	public static int FindPrize()
	{
		int prize = 0;

		// A draw from 1 to 100 is matched against the running chance total in whole percents; with
		// 0.25 and 0.2, a draw of 40 lands on the second prize.
		int random = UnityEngine.Random.Range(1, 101);
		float probSum = 0f;

		for(int i = 0; i < 5; i++ )
		{
			probSum += probability[i];

			if(random <= Mathf.RoundToInt(probSum * 100f))
			{
				prize = prizes[i];
				// The chosen prize is removed so that the remaining ones can be shown on the other
				// lamps.
				prizes.RemoveAt(i);
				break;
			}
		}

		Shuffle();
		
		return prize;
	}

	public static void Shuffle()
	{
		// Fisher-Yates shuffle of the remaining prizes, so the unpicked lamps show them in random
		// order.
		System.Random rng = new System.Random();

		int n = LampGame.prizes.Count;

		while(n > 1)
		{
			n--;
			int k = rng.Next(n + 1);

			int value = LampGame.prizes[k];
			LampGame.prizes[k] = LampGame.prizes[n];
			LampGame.prizes[n] = value;
		}
	}
}
