// Stand-in for the LibTessDotNet build that the code was written against, which no registry serves;
// Clipper2 does the work.
namespace LibTessDotNet
{
	using System;
	using System.Collections.Generic;
	using Clipper2Lib;

	public struct Vec3
	{
		public float X, Y, Z;
	}

	public struct ContourVertex
	{
		public Vec3 Position;
		public int Data;
	}

	public enum WindingRule
	{
		EvenOdd
	}

	public enum ElementType
	{
		Polygons
	}

	public delegate int CombineCallback(Vec3 position, int[] data, float[] weights, object userContext);

	public class Tess
	{
		// Decimal places of coordinates relative to the BRep's first vertex.
		const int Precision = 4;
		readonly List<ContourVertex[]> contours = new List<ContourVertex[]>();
		readonly PathsD paths = new PathsD();
		readonly List<ContourVertex> vertices = new List<ContourVertex>();
		readonly Dictionary<PointD, int> vertexIndex = new Dictionary<PointD, int>();

		public int ElementCount;
		public int[] Elements;
		public ContourVertex[] Vertices;

		public void AddContour(ContourVertex[] vertices)
		{
			contours.Add(vertices);
		}

		public void TessellateExt(WindingRule windingRule, ElementType elementType, int polySize, CombineCallback combineCallback, object userContext)
		{
			// Newell's normal picks the axis to drop; the others, in cyclic order, wind it ccw.
			double[] normal = new double[3];
			ContourVertex[] first = contours[0];
			for (int i = 0; i < first.Length; ++i)
			{
				Vec3 a = first[i].Position, b = first[(i + 1) % first.Length].Position;
				normal[0] += (a.Y - b.Y) * (a.Z + b.Z);
				normal[1] += (a.Z - b.Z) * (a.X + b.X);
				normal[2] += (a.X - b.X) * (a.Y + b.Y);
			}
			int axis = Math.Abs(normal[0]) >= Math.Max(Math.Abs(normal[1]), Math.Abs(normal[2])) ? 0 : Math.Abs(normal[1]) >= Math.Abs(normal[2]) ? 1 : 2;

			foreach (ContourVertex[] contour in contours)
				paths.Add(new PathD(Array.ConvertAll(contour, v => axis == 0 ? new PointD(v.Position.Y, v.Position.Z) : axis == 1 ? new PointD(v.Position.Z, v.Position.X) : new PointD(v.Position.X, v.Position.Y))));
			PathsD triangles;
			Clipper.Triangulate(Clipper.Union(paths, null, FillRule.EvenOdd, Precision), Precision, out triangles, true);

			// Triangles come ccw; a negative normal turns them.
			List<int> elements = new List<int>();
			foreach (PathD triangle in triangles)
			{
				if (normal[axis] < 0)
					triangle.Reverse();
				foreach (PointD point in triangle)
					elements.Add(GetVertex(point, combineCallback, userContext));
			}
			ElementCount = elements.Count / 3;
			Elements = elements.ToArray();
			Vertices = vertices.ToArray();
		}

		// A contour vertex keeps its Data; a point where wires cross gets combineCallback's.
		int GetVertex(PointD point, CombineCallback combineCallback, object userContext)
		{
			int index;
			if (vertexIndex.TryGetValue(point, out index))
				return index;

			double nearest = double.MaxValue;
			float t = 0;
			ContourVertex a = new ContourVertex(), b = a;
			for (int k = 0; k < paths.Count; ++k)
				for (int i = 0; i < paths[k].Count; ++i)
				{
					int j = (i + 1) % paths[k].Count;
					PointD p0 = paths[k][i], p1 = paths[k][j];
					double dx = p1.x - p0.x, dy = p1.y - p0.y;
					double s = Math.Max(0, Math.Min(1, ((point.x - p0.x) * dx + (point.y - p0.y) * dy) / (dx * dx + dy * dy)));
					double distance = Math.Abs(p0.x + dx * s - point.x) + Math.Abs(p0.y + dy * s - point.y);
					if (Math.Abs(p0.x - point.x) + Math.Abs(p0.y - point.y) < 1e-3)
						return Add(point, contours[k][i]);
					if (distance < nearest)
					{
						nearest = distance;
						a = contours[k][i];
						b = contours[k][j];
						t = (float)s;
					}
				}
			Vec3 position = new Vec3() { X = a.Position.X + (b.Position.X - a.Position.X) * t, Y = a.Position.Y + (b.Position.Y - a.Position.Y) * t, Z = a.Position.Z + (b.Position.Z - a.Position.Z) * t };
			return Add(point, new ContourVertex() { Position = position, Data = combineCallback(position, new int[] { a.Data, b.Data }, new float[] { 1 - t, t }, userContext) });
		}

		int Add(PointD point, ContourVertex vertex)
		{
			vertexIndex.Add(point, vertices.Count);
			vertices.Add(vertex);
			return vertices.Count - 1;
		}
	}
}
