/*
 * Returns the paylines of the current spin as a two-dimensional int array.
 */
namespace Model.Machine
{
	using UnityEngine;

	public interface ISpinOutcome 
	{
		int[,] GetPaylinesCurrentSpin();
	}
}
