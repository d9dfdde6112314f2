/// <summary>
/// Captions shown in the game's language. The game ships in English only, so a key is shown as it is.
/// </summary>
public static class AppLocalization
{
	public static string GetLocalizedValue(string key)
	{
		return key;
	}
}
