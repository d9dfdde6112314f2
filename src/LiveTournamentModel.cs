/*
 * Holds the tournament's current level and a list of GameObjects, and raises an event after each
 * change. The level setter raises OnCurrentLevelUpdated, and every list change raises
 * OnListUpdated with the whole list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class LiveTournamentModel : ILiveTournamentModel
{
	private int _currentLevel;
	private List<GameObject> _list;
	
	public int CurrentLevel		{	get { return _currentLevel; } 	}
	public List<GameObject> List				{	get { return _list; } 	}
	
	public event Action<int> 			OnCurrentLevelUpdated;
	public event Action<List<GameObject>> OnListUpdated;
	
	public LiveTournamentModel ()
	{
		_list = new List<GameObject>();
	}
	
	public void SetCurrentLevel (int currentLevel)
	{
		_currentLevel = currentLevel;
		
		CurrentLevelUpdated(_currentLevel);
	}
	
	public void SetList (List<GameObject> list)
	{
		// The caller's list is kept by reference, not copied, so later AddToList and
		// RemoveFromList calls change that same list. A null list would make them throw.
		_list = list;
		
		ListUpdated(_list);
	}
	
	public void AddToList (GameObject obj)
	{
		_list.Add(obj);
		
		ListUpdated(_list);
	}
	
	public void RemoveFromList (GameObject obj)
	{
		// Removing an object that is not in the list changes nothing, but the event is still
		// raised.
		_list.Remove(obj);
		
		ListUpdated(_list);
	}
	
	
	private void CurrentLevelUpdated (int level)
	{
		if (OnCurrentLevelUpdated != null)			// Invoke only if there are listeners
		{
			OnCurrentLevelUpdated(level);
		}
	}
	
	private void ListUpdated (List<GameObject> list)
	{
		if (OnListUpdated != null)			// Invoke only if there are listeners
		{
			OnListUpdated(list);
		}
	}
}
