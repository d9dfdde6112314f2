using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Helpers
{
	/// <summary>
	/// A two-dimensional int table kept in value; the math model stores its per-reel symbol
	/// counts in these, one row per symbol and one column per reel. In JSON it is the table itself,
	/// an array of rows.
	/// </summary>
	[JsonConverter(typeof(Array2DIntJsonConverter))]
	public class Array2DInt
	{
		public int[,] value = new int[0, 0];

		public int GetLength(int dimension)
		{
			return value.GetLength(dimension);
		}
	}

	/// <summary>
	/// Reads and writes an int[,] as an array of rows of equal length.
	/// </summary>
	public class Int2DArrayJsonConverter : JsonConverter<int[,]>
	{
		public override int[,] Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			int[][] rows = JsonSerializer.Deserialize<int[][]>(ref reader, options);
			if (rows == null)
				return null;

			int columns = rows.Length > 0 ? rows[0].Length : 0;
			int[,] table = new int[rows.Length, columns];
			for (int row = 0; row < rows.Length; row++)
			{
				if (rows[row].Length != columns)
					throw new JsonException("The rows of a table must have the same length.");
				for (int column = 0; column < columns; column++)
					table[row, column] = rows[row][column];
			}
			return table;
		}

		public override void Write(Utf8JsonWriter writer, int[,] value, JsonSerializerOptions options)
		{
			writer.WriteStartArray();
			for (int row = 0; row < value.GetLength(0); row++)
			{
				writer.WriteStartArray();
				for (int column = 0; column < value.GetLength(1); column++)
					writer.WriteNumberValue(value[row, column]);
				writer.WriteEndArray();
			}
			writer.WriteEndArray();
		}
	}

	public class Array2DIntJsonConverter : JsonConverter<Array2DInt>
	{
		static readonly Int2DArrayJsonConverter table = new Int2DArrayJsonConverter();

		public override Array2DInt Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			Array2DInt array = new Array2DInt();
			array.value = table.Read(ref reader, typeof(int[,]), options);
			return array;
		}

		public override void Write(Utf8JsonWriter writer, Array2DInt value, JsonSerializerOptions options)
		{
			table.Write(writer, value.value, options);
		}
	}
}
