/*
 * Sets up the reel configuration and shuffles a reel array that is passed by ref.
 */
namespace Model.Machine
{
	using UnityEngine;
	
	public interface IReelConfigurator
	{
		void ReelConfigurationSetup();
		void ShuffleList(ref int[] reel, int reelNumber);
	}
}
