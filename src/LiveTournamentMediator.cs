/*
 * Connects a live tournament view to the server. Awake subscribes to server events, finds the view
 * on the serialized object, and builds the model. When a view exists, it also builds a controller
 * over the model and view, and it sizes a cache with one entry per name in List. Update counts up
 * to refreshRate seconds, then a coroutine sends one joinMachine request per machine type, half a
 * second apart, and clears isRefreshing when done so the timer can run again. Of the event
 * handlers, only the machine-joined one does anything: it passes its data to the controller.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Game.SlotGame;
using Game.SlotGame.Server;
using Game.UI;

public class LiveTournamentMediator : MonoBehaviour
{
	// View
	[Header ("View GameObject")]
	[SerializeField]
	private GameObject _viewObject;
	/// <summary>
	/// Stays null when no view is found, so the methods that call it need a view to have been
	/// supplied.
	/// </summary>
	private ILiveTournamentController _controller;
	private ILiveTournamentView _view;
	private ILiveTournamentModel _model;
	
	// Refresh timer
	const float MaxTime = 0.5f;
	/// <summary>
	/// Seconds between refresh passes; MaxTime is the gap in seconds between joins within a pass.
	/// </summary>
	const float refreshRate = 30f;
	public float refreshTimer = 0f;
	public bool isRefreshing = false;
	
	// Cache
	public CacheData[] Cache;
	int currentIndex = 0;

	/// <summary>
	/// Within this class, only the length of this array is used, to size Cache; the order of joins
	/// comes from JoinMachineAt.
	/// </summary>
	public string[] List = { 
		"Roman",
		"Pirate",
		"Arabian",
		"Racing",
		"Egyptian",
		"BurlesqueController",
		"Underwater",
		"Sports",
		"Cities",
		"Casino"
	};

	void Awake()
	{
        // Each subscription here is removed in OnDestroy. A handler added without a matching
        // removal would keep this object referenced after it is destroyed.
        ServerEvents.MACHINE_JOINED += HandleMACHINE_JOINED;
        ServerEvents.LB_UPDATE += HandleLB_UPDATE;
        ServerEvents.POINTS_UPDATE += HandlePOINTS_UPDATE;
        ServerEvents.TOURNAMENT_STARTED += HandleTOURNAMENT_STARTED;
        ServerEvents.TOURNAMENT_OVER += ServerEvents_TOURNAMENT_OVER;
        ServerEvents.CONNECTION_BREAK += ServerEvents_CONNECTION_BREAK;
        ServerEvents.CONNECTION_JOINED += ServerEvents_CONNECTION_JOINED;
        ServerEvents.STARTS_IN += HandleSTARTS_IN;
        ServerEvents.TIMED_OUT += ServerEvents_TIMED_OUT;
		
		// Get the view
		if (_viewObject != null)
		{
			_view = _viewObject.GetComponent(typeof(ILiveTournamentView)) as ILiveTournamentView;
		}
		
		_model = new LiveTournamentModel();
		
		// Create the controller only when a View is supplied
		if (_view != null)
		{
			_controller = new LiveTournamentController(_model, _view);
		}

		// Create cache for views
		int length = List.Length;
		// One fresh CacheData is created per name, so the cache matches List's length as it was at
		// Awake.
		Cache = new CacheData[length];
		for (int i = 0; i < length; i++)
		{
			Cache[i] = new CacheData();
		}
	}
	
	void OnDestroy ()
	{
        ServerEvents.MACHINE_JOINED -= HandleMACHINE_JOINED;
        ServerEvents.LB_UPDATE -= HandleLB_UPDATE;
        ServerEvents.POINTS_UPDATE -= HandlePOINTS_UPDATE;
        ServerEvents.TOURNAMENT_STARTED -= HandleTOURNAMENT_STARTED;
        ServerEvents.TOURNAMENT_OVER -= ServerEvents_TOURNAMENT_OVER;
        ServerEvents.CONNECTION_BREAK -= ServerEvents_CONNECTION_BREAK;
        ServerEvents.CONNECTION_JOINED -= ServerEvents_CONNECTION_JOINED;
        ServerEvents.STARTS_IN -= HandleSTARTS_IN;
        ServerEvents.TIMED_OUT -= ServerEvents_TIMED_OUT;

	}

    void HandleSTARTS_IN(int obj)
    {
    }

	void ServerEvents_CONNECTION_JOINED()
    {
    }

	void ServerEvents_TIMED_OUT(int obj)
    {
    }

	void ServerEvents_CONNECTION_BREAK()
    {
    }

	void ServerEvents_TOURNAMENT_OVER(TournamentResultData data)
    {
    }

	void HandleTOURNAMENT_STARTED()
    {
    }

	void HandlePOINTS_UPDATE(int obj)
    {
    }

	void HandleLB_UPDATE(LeaderBoardData obj)
    {
    }

    private void HandleMACHINE_JOINED(JoinData joinData, LeaderBoardData leaderBoardData)
	{		
		_controller.MachineJoined(joinData, leaderBoardData);
		
	}

	private void JoinMachine(MachineType machineType)
    {
        // Sends the machine type as the only argument of the joinMachine request.
        API.Request("connector.entryHandler.joinMachine", new object[] { machineType });
    }
	
	void SetIsInternetAvailable(bool state)
	{
		_controller.SetIsInternetAvailable(state);
	}

	void SetIsLoggedIn(bool state)
	{
		_controller.SetIsLoggedIn(state);
	}

	void CheckCurrentLevel()
	{
		// The level is read from EconomyManager at the moment of the call; this class does not
		// track it between calls.
		int currentLevel = EconomyManager.currentLevel;
		
		_controller.SetCurrentLevel(currentLevel);
	}

	void Update()
	{
		// While a pass is running, the timer does not advance, so passes never overlap.
		if (isRefreshing)
		{
			return;
		}


		refreshTimer += Time.deltaTime;

		// For example, at 60 frames per second the timer passes 30 after about 1,801 frames, and
		// it is reset to zero before the pass starts.
		if (refreshTimer > refreshRate)
		{
			isRefreshing = true;
			
			refreshTimer = 0f;
			
			StartCoroutine(LoopThroughMachines());
		}
	}
	
	/// <summary>
	/// Issues one join every MaxTime seconds, spread over frames. Indices 0 to 9 give ten joins,
	/// about 5 seconds per pass at 0.5 seconds each.
	/// </summary>
	IEnumerator LoopThroughMachines()
	{
		Debug.Log("------- LoopThroughMachines - Starts");
		
		float counter = 0f;
		bool enabled = true;
		int index = 0;
		
		while (enabled)
		{
			// Time builds up across frames, so at 60 frames per second about 30 frames pass
			// between joins.
			counter += Time.deltaTime;
			
			if (counter >= MaxTime)
			{
				counter = 0f;
				
				Debug.Log("------- LoopThroughMachines - Load with index " + index);
				
				// currentIndex is set before JoinMachineAt, so it names the machine whose request was just
				// sent.
				currentIndex = index;
				JoinMachineAt(index);
				
				// Increment
				index++;
				
				// Stop the loop once index passes 9
				if (index > 9)
				{
					enabled = false;
				}
			}
			
			yield return null;
		}
		
		// The timer was reset when the pass began and held still during it, so the next pass
		// starts about 30 seconds after this one ends, about 35 seconds after it started.
		Refresh();
		
		Debug.Log("------- LoopThroughMachines - Ends");
	}
	
	private void Refresh()
	{
		isRefreshing = false;
	}

	private void JoinMachineAt(int index)
	{
		// An index outside 0 to 9 matches no case and sends nothing.
		switch (index)
		{
			case 0:
				JoinMachine(MachineType.Roman);
				break;

			case 1:
				JoinMachine(MachineType.Arabian);
				break;

			case 2:
				JoinMachine(MachineType.Pirate);
				break;

			case 3:
				JoinMachine(MachineType.Racing);
				break;

			case 4:
				JoinMachine(MachineType.Egyptian);
				break;

			case 5:
				JoinMachine(MachineType.BurlesqueController);
				break;

			case 6:
				JoinMachine(MachineType.Underwater);
				break;

			case 7:
				JoinMachine(MachineType.Sports);
				break;

			case 8:
				JoinMachine(MachineType.Cities);
				break;

			case 9:
				JoinMachine(MachineType.Casino);
				break;
		}
	}
}
