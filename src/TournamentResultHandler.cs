/*
 * Receives tournament results from server events, queues them and shows one win or lose pop-up at
 * a time. In the game scene (level 2) each result is enqueued and also scheduled as a CommandQueue
 * action; that action stores the queue's continuation in callBack, which runs only after every
 * queued result has been handled, so later queued actions wait. In level 1 the pop-up starts right
 * away. ShowTournamentOver dequeues into the shared data field while isRunning is set. OnClick and
 * DeactiveCoinPFX close the pop-up, clear isRunning, and either show the next result or release
 * callBack.
 */
using UnityEngine;
using System.Collections;
using Game.SlotGame.Server;
using System.Collections.Generic;
using System;

public class TournamentResultHandler : MonoBehaviour {

	public static TournamentResultHandler instance;

	public GameObject winPopUp;
	public GameObject loosePopUp;
	public GameObject CollectPFX_2D;

	public UILabel rankLabel, machineName, winPrizeLabel, collectLabel;

	/// <summary>
	/// Prize of the result on screen, added to the player's coins after a successful collect.
	/// </summary>
	long WinAmount;

	Queue<TournamentResultData> tournamentResults;

	/// <summary>
	/// True while a result is on screen; stops ShowTournamentOver from dequeuing a second one and
	/// lets the duplicate check compare against data.
	/// </summary>
	bool isRunning;

		/// <summary>
		/// Blocks repeated clicks in OnClick until DeactiveCoinPFX resets it.
		/// </summary>
		bool isClicked;

		GameObject popUp;

		/// <summary>
		/// CommandQueue continuation; it is nulled right after it is invoked, so it runs at most
		/// once.
		/// </summary>
		private Action callBack;

		/// <summary>
		/// Result currently shown; OnClick sends its Id with the status update.
		/// </summary>
		TournamentResultData data;

	void Awake () {
		instance = this;

		// The parent of winPopUp holds both pop-up variants and the TweenAlpha used to fade them.
		popUp = winPopUp.transform.parent.gameObject;

		tournamentResults = new Queue<TournamentResultData>();

		ServerEvents.TOURNAMENT_OVER += ServerEvents_TOURNAMENT_OVER;

		ServerEvents.CONNECTION_BREAK += HandleCONNECTION_BREAK;
	}

	void HandleCONNECTION_BREAK ()
	{
		// The queue is cleared before DeactiveCoinPFX runs, so that call takes its callback branch
		// instead of starting another pop-up.
		tournamentResults.Clear ();

		StopAllCoroutines ();

		DeactiveCoinPFX();
	}

	void ServerEvents_TOURNAMENT_OVER (TournamentResultData data)
	{

		if (data != null)
        {
		
            // A result whose Id is already queued or on screen is ignored, so a repeated server
            // event never shows the same pop-up twice.
            foreach (TournamentResultData t in tournamentResults)
            {
                if (t.Id == data.Id)
                    return;
            }
            // this.data keeps the last shown result after it closes, so it is only compared while
            // isRunning is true.
            if (isRunning && this.data.Id == data.Id)
                return;

			if(Application.loadedLevel == 2) //Game Level
			{
				tournamentResults.Enqueue(data);
				CommandQueue.AddAction(delegate(Action callBack) {

					// An earlier pop-up may have shown this result already, or a connection break
					// dropped it.
					if (tournamentResults.Count <= 0)
					{
						callBack ();
						return;
					}
					this.callBack = callBack;

									StartCoroutine(ShowTournamentOver());
								
				}, 0, 15);
	
				// Queue execution runs on the static coroutine runner, so it does not depend on
				// this component's coroutines.
				CoroutineStarter.RunStaticCoroutine(CommandQueue.StartExecution());	
			}
			else
			{
				tournamentResults.Enqueue(data);
				// Outside level 2, results are only queued. Level 1 shows them at once; other
				// levels keep them until a later call with null data.
				if (Application.loadedLevel == 1 && tournamentResults.Count >= 1)
				{
					StartCoroutine(ShowTournamentOver());
				}
			}


        }
		else
		{
			// Null data acts as a request to resume showing any results still queued.
			if (tournamentResults.Count >= 1)
			{
				StartCoroutine(ShowTournamentOver());
			}
		}
	}

	IEnumerator ShowTournamentOver ()
	{
		yield return null;

		
		// When a result is already showing, this call does nothing; the queued one is shown later
		// by DeactiveCoinPFX or by the chaining below.
		if (!isRunning) // for 1,2,3 rank popup sequence from back to same popup, in cacse of just level loaded.
        {
			isRunning = true;
		
			data = tournamentResults.Dequeue ();

			// A win needs both a positive rank and a positive prize; for example, Rank 2 with
			// Prize 0 takes the lose branch.
			if (data.Rank > 0  && data.Prize > 0) {
				Audiomanager.Audio.PlaySfx(SFX.Congrats);
				popUp.SetActive (true);
				winPopUp.SetActive (true);
				collectLabel.text = "COLLECT";
				loosePopUp.SetActive (false);
				isClicked = false;
				popUp.GetComponent<TweenAlpha> ().PlayForward ();
				rankLabel.text = "You got #" + data.Rank.ToString () + " Rank";
				machineName.text = data.MachineName;
				winPrizeLabel.text = data.Prize.ToString ();
				WinAmount = data.Prize;

				

			} else {
				// Every result without a prize has its status sent at once, with no callback.
				HttpAPI.UpdateTourneyStatus (data.Id, null);

				if (data.Rank > 0) {
					popUp.SetActive (true);
					loosePopUp.SetActive (true);
					collectLabel.text = "OK";
					winPopUp.SetActive (false);
					isClicked = false;
					popUp.GetComponent<TweenAlpha> ().PlayForward ();
					rankLabel.text = "You got #" + data.Rank.ToString () + " Rank";
					machineName.text = data.MachineName;
				
				// A top-three rank without a prize is sent as a client bug report.
				if (data.Rank == 1 || data.Rank == 2 || data.Rank == 3) {
					HttpAPI.ReportClientBug ("Tournament Payout Issue", "Machine " + data.MachineName + " Points " + data.Points + " Rank " + data.Rank + " Prize " + data.Prize);
						}
			} else {
					// A rank of zero or below shows no pop-up; the handler moves on directly to
					// the next result or to the stored callback.
					winPopUp.SetActive (false);
				if(tournamentResults.Count <= 0)
					{
						isRunning = false;
						if(callBack != null)
						{
							callBack ();
							callBack = null;
						}
					}
					else
					{
						isRunning = false;
						StartCoroutine(ShowTournamentOver());
					}
				}
			}
		}




	}

	public void OnClick (GameObject button)
	{


	



        if (!isClicked)// multiple clicked();
        { 
		isClicked = true;
		
		// The server update and coin credit happen only for the WinCollectButton when the internet
		// is available; any other button, or no connection, just closes.
		if(API.IsInternetAvailable(true) && button.name == "WinCollectButton") 		//COLLECT BUTTON
		{
                    MachineLoading.Activate(true, false);
					// Whether or not the call succeeds, the pop-up fades out and DeactiveCoinPFX
					// runs 3 seconds later.
					HttpAPI.UpdateTourneyStatus(data.Id,delegate(bool success) {
						MachineLoading.Activate(false,false);
						popUp.GetComponent<TweenAlpha>().PlayReverse();
						Invoke("DeactiveCoinPFX",3);
						if(success)
						{
							// Only the win pop-up sets this label to COLLECT, so the lose pop-up's
							// OK credits nothing.
							if(collectLabel.text == "COLLECT")
							{
								Audiomanager.Audio.PlaySfx(SFX.NewCollectBonus1);
								EconomyManager.totalCoins += WinAmount;
								EconomyManager.SaveDataToFile(true);
								EventManager.ChangeTotalCoins(EconomyManager.totalCoins,1.5f,50);
								CollectPFX_2D.SetActive(true);
							}
						} 
						else
						{
							GeneralPopUpSingle.ShowPopUp(PopUpConstants.NO_NET_COINS_SAVED,null);
						}
					});
		} 
		else 
		{
			DeactiveCoinPFX();
		}

        }
    }

	void DeactiveCoinPFX() 
	{
		isClicked = false;
		CollectPFX_2D.SetActive(false);
		winPopUp.SetActive(false);
		loosePopUp.SetActive (false);
		popUp.SetActive(false);

		// Clearing isRunning here lets the next queued result be dequeued.
		isRunning = false; // for loaded level

		if(tournamentResults.Count > 0)
		{
			StartCoroutine(ShowTournamentOver());
		}
		else
		{
			if(callBack != null)
			{
				callBack ();
				callBack = null;
			}
		}

		
	}

	void OnDestroy ()
	{
		instance = null;

		ServerEvents.TOURNAMENT_OVER -= ServerEvents_TOURNAMENT_OVER;
		ServerEvents.CONNECTION_BREAK -= HandleCONNECTION_BREAK;

	}
}
