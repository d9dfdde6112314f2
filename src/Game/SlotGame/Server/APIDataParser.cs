using System;
using System.Globalization;

namespace Game.SlotGame.Server
{
	/// <summary>
	/// Reads JSON values that may come as numbers, text, booleans or null. A null value gives null
	/// text and zero numbers; text that is no number also gives zero.
	/// </summary>
	public static class APIDataParser
	{
		public static string ParseString(object value)
		{
			if (value == null)
				return null;
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static int ParseInt(object value)
		{
			return (int)ParseLong(value);
		}

		public static long ParseLong(object value)
		{
			if (value == null)
				return 0;
			if (value is long)
				return (long)value;
			if (value is int)
				return (int)value;
			if (value is bool)
				return (bool)value ? 1 : 0;
			long number;
			if (long.TryParse(ParseString(value), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return number;
			return (long)ParseDouble(value);
		}

		public static double ParseDouble(object value)
		{
			if (value == null)
				return 0;
			if (value is double)
				return (double)value;
			if (value is bool)
				return (bool)value ? 1 : 0;
			double number;
			if (double.TryParse(ParseString(value), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return number;
			return 0;
		}

		public static float ParseFloat(object value)
		{
			return (float)ParseDouble(value);
		}
	}
}
