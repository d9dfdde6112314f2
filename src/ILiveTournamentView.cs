using UnityEngine;

/// <summary>
/// A view receives its model through SetModel, typed only by the model interface.
/// </summary>
public interface ILiveTournamentView 
{
	void SetModel(ILiveTournamentModel model);
}
