// Stand-in for Vectrosity's VectorLine: a screen-space line that keeps its width and state; nothing is drawn.
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete }
	public enum Joins { Weld, Fill, None }

	public class VectorLine
	{
		public float lineWidth;
		public bool active = true;

		public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType, Joins joins)
		{
			lineWidth = width;
		}

		public void AddNormals() { }

		public void Draw() { }

		public static void Destroy(ref VectorLine line)
		{
			DestroyPointsWithoutRef(line);
			line = null;
		}

		/// <summary>Destroys the line when the caller has no reference to clear.</summary>
		public static void DestroyPointsWithoutRef(VectorLine line)
		{
			if (line == null) return;
			line.active = false;
		}
	}
}
