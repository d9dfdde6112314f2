	using UnityEngine;
	
	
	/// <summary>
	/// Parameterless delegate of the EventManager events that carry no argument.
	/// </summary>
	public delegate void _EventHandler ();
