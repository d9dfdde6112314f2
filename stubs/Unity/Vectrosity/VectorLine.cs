// Stand-in for Vectrosity's VectorLine: a screen-space line that keeps its points, width and state, and records what it last drew.
using UnityEngine;

namespace Vectro
{
	public enum LineType { Continuous, Discrete }
	public enum Joins { Weld, Fill, None }

	public class VectorLine
	{
		public string name;
		public Vector2[] points2;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public Joins joins;
		public bool active = true;
		public bool hasNormals;
		public bool destroyed;
		/// <summary>The points and width of the last Draw while active.</summary>
		public Vector2[] drawnPoints;
		public float drawnWidth;

		/// <summary>The line keeps the caller's array, so later changes to it are drawn.</summary>
		public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType, Joins joins)
		{
			this.name = name;
			points2 = points;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
			this.joins = joins;
		}

		public void AddNormals() { hasNormals = true; }

		public void Draw()
		{
			if (destroyed || !active) return;
			drawnPoints = (Vector2[])points2.Clone();
			drawnWidth = lineWidth;
		}

		public static void Destroy(ref VectorLine line)
		{
			DestroyPointsWithoutRef(line);
			line = null;
		}

		/// <summary>Destroys the line when the caller has no reference to clear.</summary>
		public static void DestroyPointsWithoutRef(VectorLine line)
		{
			if (line == null) return;
			line.destroyed = true;
			line.active = false;
			line.drawnPoints = null;
		}
	}
}
