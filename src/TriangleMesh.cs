namespace Zkit
{
	using System.Collections.Generic;
	using Tekla.Common.Geometry;

	public class TriangleMesh
	{
		public readonly Vector3 Position;
		public readonly IList<Normal> Normals;
		public readonly IList<Vertex> Vertices;
		public readonly IList<Corner> Corners;
		public readonly IList<Triangle> Triangles;

		public TriangleMesh(Vector3 position, IList<Normal> normals, IList<Vertex> vertices, IList<EdgeLine> edgeLines, IList<SurfaceLine> surfaceLines, IList<Line> lines, IList<Corner> corners, IList<Triangle> triangles, IList<ReferenceLine> referenceLines, double smoothShareFactor)
		{
			Position = position;
			Normals = normals;
			Vertices = vertices;
			Corners = corners;
			Triangles = triangles;
		}

		public struct Vertex
		{
			public readonly float X, Y, Z;

			public Vertex(float x, float y, float z)
			{
				X = x;
				Y = y;
				Z = z;
			}
		}

		public struct Normal
		{
			public readonly float X, Y, Z;

			public Normal(float x, float y, float z)
			{
				X = x;
				Y = y;
				Z = z;
			}
		}

		public struct Corner
		{
			public readonly ushort NormalIndex, VertexIndex;

			public Corner(ushort normalIndex, ushort vertexIndex)
			{
				NormalIndex = normalIndex;
				VertexIndex = vertexIndex;
			}
		}

		public struct Triangle
		{
			public readonly ushort A, B, C;

			public Triangle(ushort a, ushort b, ushort c)
			{
				A = a;
				B = b;
				C = c;
			}
		}

		public struct EdgeLine
		{
		}

		public struct SurfaceLine
		{
		}

		public struct Line
		{
		}

		public struct ReferenceLine
		{
		}
	}
}
