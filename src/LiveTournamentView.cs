/*
 * Rebuilds a set of icons under _listParent whenever its model reports a new list. It destroys the
 * current children, then instantiates a copy of each GameObject in the list.
 */
using System.Collections.Generic;
using UnityEngine;

using Game.UI;

public class LiveTournamentView : MonoBehaviour, ILiveTournamentView
{
	[SerializeField]
	private Transform _listParent;
	
	private ILiveTournamentModel _model;
	private List<GameObject> _list = new List<GameObject>();
	
	public void SetModel (ILiveTournamentModel model)
	{
		_model = model;
	}
	
	void OnEnable ()
	{
		// The model must be set before the component is enabled; a model set later is not
		// subscribed to until the next disable and enable.
		if (_model == null)
		{
			return;
		}
		
		_model.OnListUpdated += OnListUpdated;
	}
	
	void OnDisable ()
	{
		if (_model == null)
		{
			return;
		}
		
		_model.OnListUpdated -= OnListUpdated;
	}
	
	private void UpdateList (List<GameObject> list)
	{
		if (list == null)
		{
			return;
		}
		
		ClearList();
		
		foreach (GameObject go in list)
		{
			SpawnIcon(go);
		}
	}
	
	private void ClearList ()
	{
		// This call returns the parent itself too, and it skips inactive children, so inactive
		// ones are not destroyed.
		Transform[] componentsInChildren = _listParent.GetComponentsInChildren<Transform>();
		
		foreach (Transform component in componentsInChildren)
		{
			// Exclude the parent itself
			if (component != _listParent)
			{
				// Destroy takes effect at the end of the frame, so the old children still exist
				// while the new icons are spawned.
				Destroy(component.gameObject);
			}
		}
		
		_list.Clear();
		
		_list = new List<GameObject>();
	}
	
	private void SpawnIcon (GameObject original)
	{
		GameObject go = Instantiate(original) as GameObject;
		// Passing false keeps the copy's local position, rotation and scale under the new parent.
		go.transform.SetParent(_listParent, false);
		
		_list.Add(go);
	}

	private void OnListUpdated (List<GameObject> list)
	{
		UpdateList(list);
	}
}
