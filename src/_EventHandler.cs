	using UnityEngine;
	
	
	/// <summary>
	/// Parameterless delegate for native login events.
	/// </summary>
	public delegate void _EventHandler ();
