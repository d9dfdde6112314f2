// Stand-in for NGUI's BetterList<T>, in the list form this game's code calls (Count, Insert, RemoveAll, Sort, NewAdd).
using System.Collections.Generic;

public class BetterList<T> : List<T>
{
	/// <summary>Adds the item unless the list already holds it.</summary>
	public void NewAdd(T item)
	{
		if (!Contains(item)) Add(item);
	}
}
