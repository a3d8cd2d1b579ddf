namespace Tekla.Common.Geometry.Algorithms
{
	using System.Collections.Generic;

	public class KdTree3
	{
		public readonly List<Vector3> Vertices = new List<Vector3>();
		readonly double tolerance;
		readonly List<int> left = new List<int>(), right = new List<int>();

		public KdTree3(double tolerance)
		{
			this.tolerance = tolerance;
		}

		public int Insert(Vector3 point)
		{
			int index = Find(0, 0, point);
			if (index >= 0)
				return index;

			index = Vertices.Count;
			Vertices.Add(point);
			left.Add(-1);
			right.Add(-1);
			for (int node = 0, depth = 0; node != index; ++depth)
			{
				List<int> side = Coordinate(point, depth) < Coordinate(Vertices[node], depth) ? left : right;
				if (side[node] < 0)
					side[node] = index;
				node = side[node];
			}
			return index;
		}

		int Find(int node, int depth, Vector3 point)
		{
			if (node < 0 || node >= Vertices.Count)
				return -1;

			Vector3 d = point - Vertices[node];
			if (d.X * d.X + d.Y * d.Y + d.Z * d.Z <= tolerance * tolerance)
				return node;

			// Within the tolerance of the split, both sides are searched.
			double split = Coordinate(point, depth) - Coordinate(Vertices[node], depth);
			int found = split < tolerance ? Find(left[node], depth + 1, point) : -1;
			return found < 0 && split >= -tolerance ? Find(right[node], depth + 1, point) : found;
		}

		static double Coordinate(Vector3 point, int depth)
		{
			return depth % 3 == 0 ? point.X : depth % 3 == 1 ? point.Y : point.Z;
		}
	}
}
