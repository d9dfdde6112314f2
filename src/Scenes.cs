namespace Model.Reindeer
{
	/// <summary>
	/// Build indices of the game's scenes.
	/// </summary>
	public enum Scenes
	{
		INIT = 0
	}
}
