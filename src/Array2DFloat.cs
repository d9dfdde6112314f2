namespace Helpers
{
	/// <summary>
	/// A two-dimensional float table kept in value, read and written by [row, column].
	/// </summary>
	public class Array2DFloat
	{
		public float[,] value = new float[0, 0];

		public float this[int row, int column]
		{
			get { return value[row, column]; }
			set { this.value[row, column] = value; }
		}

		public int MaxRows
		{
			get { return value.GetLength(0); }
		}
	}
}
