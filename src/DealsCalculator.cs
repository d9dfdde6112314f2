using System;

/// <summary>
/// Date rules of the store deals.
/// </summary>
public static class DealsCalculator
{
	/// <summary>
	/// Weekend deals run from Saturday 00:00 to Sunday 23:59.
	/// </summary>
	public static bool isWeekend(DateTime date)
	{
		return date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday;
	}
}
