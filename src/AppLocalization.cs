using System.Collections.Generic;

/// <summary>
/// Captions shown in the game's language. The game ships in English only, so a key without an
/// entry is shown as it is.
/// </summary>
public static class AppLocalization
{
	static readonly Dictionary<string, string> values = new Dictionary<string, string>()
	{
		{ "WIN", "WIN" },
		{ "COINS", "COINS" }
	};

	public static string GetLocalizedValue(string key)
	{
		string value;
		if (values.TryGetValue(key, out value))
			return value;
		return key;
	}
}
