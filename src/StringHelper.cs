using System.Globalization;

/// <summary>
/// Short number texts for labels.
/// </summary>
public static class StringHelper
{
	/// <summary>
	/// Thousands, millions and billions as K, M and B with at most one decimal: 1500 gives "1.5K",
	/// 250000 gives "250K", 2000000 gives "2M"; below 1000 the number is unchanged.
	/// </summary>
	public static string GetKMBString(int value)
	{
		double number = value;
		if (number >= 1000000000)
			return (number / 1000000000).ToString("0.#", CultureInfo.InvariantCulture) + "B";
		if (number >= 1000000)
			return (number / 1000000).ToString("0.#", CultureInfo.InvariantCulture) + "M";
		if (number >= 1000)
			return (number / 1000).ToString("0.#", CultureInfo.InvariantCulture) + "K";
		return value.ToString(CultureInfo.InvariantCulture);
	}
}
