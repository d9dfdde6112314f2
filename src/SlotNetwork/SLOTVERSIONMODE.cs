namespace SlotNetwork
{

	/// <summary>
	/// Chooses which kind of slot version data is handled.
	/// </summary>
	public enum SLOTVERSIONMODE
	{
		MATHMODE,
		ASSETMODE,
		MINIGAMEMODE

	} // end of SLOTVERSIONMODE

} // end of SlotNetwork
