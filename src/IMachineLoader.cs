/*
 * Loads a machine through an IEnumerator, so a caller can step it as a coroutine.
 */
using UnityEngine;
using System.Collections;


public interface IMachineLoader
{
		
	IEnumerator LoadMachine(MachineType machine);
		
	}
