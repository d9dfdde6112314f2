using System;

/// <summary>
/// Fisher-Yates shuffles of arrays, in place.
/// </summary>
public static class CollectionShuffler
{
	/// <summary>
	/// Shuffles the entries from startIndex to the end; the leading startIndex entries keep their
	/// places, which is where the reel configurators keep the symbols they place as blocks.
	/// </summary>
	public static void ShuffleArray<T>(ref T[] array, int startIndex, Random random)
	{
		for (int i = array.Length - 1; i > startIndex; i--)
		{
			int j = random.Next(startIndex, i + 1);
			T temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
	}

	public static void ShuffleArray<T>(ref T[] array, Random random)
	{
		ShuffleArray(ref array, 0, random);
	}

	/// <summary>
	/// Shuffles with a generator of its own and returns the same array.
	/// </summary>
	public static T[] ShuffleArray<T>(T[] array)
	{
		ShuffleArray(ref array, 0, new Random());
		return array;
	}
}
