/*
 * Declares a model that holds an int level and a list of GameObjects, each with a setter and an
 * update event, and with add and remove calls for the list.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ILiveTournamentModel
{
	int CurrentLevel { get; }
	List<GameObject> List { get; }
	event System.Action<int> OnCurrentLevelUpdated;
	event System.Action<List<GameObject>> OnListUpdated;
	void SetCurrentLevel(int currentLevel);
	void SetList(List<GameObject> list);
	void AddToList(GameObject obj);
	void RemoveFromList(GameObject obj);
}
