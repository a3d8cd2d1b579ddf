/*
 * Converts a faceted boundary representation into a triangle mesh by tessellating each face's
 * outer and inner wires with LibTessDotNet, optionally carrying texture coordinates along.
 * Vertices are shifted so the first BRep vertex becomes the origin and stored as floats, and the
 * tessellator input gets the same shift. Each tessellated face gets one normal, merged with
 * near-equal normals in a k-d tree, and each (normal, vertex) pair becomes a corner that triangles
 * index. When the tessellator creates new points, a callback appends them to the vertex list and
 * interpolates their UVs, so vertices and UVs stay aligned by index.
 */
namespace Tekla.Common.Geometry.Shapes.Tools
{
	using System;
	using System.Collections.Generic;
	using Tekla.Common.Geometry.Algorithms;
	using Zkit;

	public static class FacetedBRepTesselationExtensions
	{
		/// <summary>
		/// Passes null UVs, so the combine callback skips UV interpolation.
		/// </summary>
		public static TriangleMesh CreateTriangleMesh(this FacetedBRep facetedBRep)
		{
			return CreateTriangleMesh(facetedBRep, null);
		}

		public static TriangleMesh CreateTriangleMeshWithTextureCoordinates(this FacetedBRep facetedBRep, Vector2[] textureCoordinates, out IList<Vector2> textureCoordinatesOut)
		{
			if (textureCoordinates.Length != facetedBRep.Vertices.Count)
				throw new ArgumentException("texture coordinate count must match BRep's vertex count");

			// The copy is growable so the combine callback can append one interpolated UV per new
			// vertex; on return it holds one entry per mesh vertex.
			textureCoordinatesOut = new List<Vector2>(textureCoordinates);
			return CreateTriangleMesh(facetedBRep, textureCoordinatesOut);
		}

		static TriangleMesh CreateTriangleMesh(this FacetedBRep facetedBRep, IList<Vector2> uvs)
		{
			List<TriangleMesh.EdgeLine> edges = new List<TriangleMesh.EdgeLine>();
			List<TriangleMesh.SurfaceLine> surfaces = new List<TriangleMesh.SurfaceLine>();
			List<TriangleMesh.Line> lines = new List<TriangleMesh.Line>();
			List<TriangleMesh.Triangle> triangles = new List<TriangleMesh.Triangle>();
			List<TriangleMesh.ReferenceLine> referenceLines = new List<TriangleMesh.ReferenceLine>();

			double smoothShareFactor = 0.0;
			// Corners are keyed by (normal index, vertex index), so a vertex shared by faces with
			// different normals gets separate corners, while faces with a merged normal share
			// them.
			Dictionary<KeyValuePair<int, int>, int> cornerIndex = new Dictionary<KeyValuePair<int, int>, int>();
			int cornerCounter = 0;

			// Normals closer than 1e-5 map to the same index, so parallel faces with the same
			// orientation reuse one normal.
			KdTree3 triangleNormals = new KdTree3(1e-5);

			// Shifting by the first vertex before the float conversion keeps coordinates small;
			// reducePosition is handed to the mesh so positions can be placed back.
			Vector3 reducePosition = facetedBRep.Vertices[0];
			List<TriangleMesh.Vertex> vertices = new List<TriangleMesh.Vertex>(facetedBRep.Vertices.Count);
			foreach (Vector3 v in facetedBRep.Vertices)
			{
				Vector3 v2 = v - reducePosition;
				vertices.Add(new TriangleMesh.Vertex((float)v2.X, (float)v2.Y, (float)v2.Z));
			}

			for (int iFace = 0; iFace < facetedBRep.OuterWires.Length; ++iFace)
			{
				int[] outerWire = facetedBRep.OuterWires[iFace];
				int pointCount = outerWire.Length;

				// compute a (maybe unreliable but fast) normal
				Vector3 normal = Vector3.Zero;
				// Sums the cross product at every vertex. For the square
				// (0,0,0),(1,0,0),(1,1,0),(0,1,0), the first term is (0,1,0)×(-1,0,0) = (0,0,1),
				// so counterclockwise wires give +Z.
				for (int i = 0; i < pointCount; ++i)
				{
					Vector3 p0 = facetedBRep.Vertices[outerWire[i]];
					Vector3 p1 = facetedBRep.Vertices[outerWire[(i + 1) % pointCount]];
					Vector3 p2 = facetedBRep.Vertices[outerWire[(i + 2) % pointCount]];

					Vector3 v10 = p0 - p1;
					Vector3 v12 = p2 - p1;
					normal += v12.Cross(v10);
				}

				UnitVector3 normalUnitVector;
				// Faces whose summed normal has zero length produce no triangles.
				if (normal.TryGetNormalized(out normalUnitVector))
				{
					// create tess object
					int normalIndex = triangleNormals.Insert(normalUnitVector);

					LibTessDotNet.Tess tess = new LibTessDotNet.Tess();
					AddTessContour(tess, outerWire, facetedBRep);

					if (facetedBRep.InnerWires.ContainsKey(iFace))
						foreach (int[] innerWire in facetedBRep.InnerWires[iFace])
							AddTessContour(tess, innerWire, facetedBRep);

					KeyValuePair<IList<TriangleMesh.Vertex>, IList<Vector2>> combineCallbackContext = new KeyValuePair<IList<TriangleMesh.Vertex>, IList<Vector2>>(vertices, uvs);
					// EvenOdd makes inner wires holes whatever their orientation; polygons of size
					// 3 give three indices per triangle in Elements.
					tess.TessellateExt(LibTessDotNet.WindingRule.EvenOdd, LibTessDotNet.ElementType.Polygons, 3, CombineCallback, combineCallbackContext);

					for (int iTri = 0; iTri < tess.ElementCount; ++iTri)
					{
						int a = tess.Elements[iTri * 3];
						int b = tess.Elements[iTri * 3 + 1];
						int c = tess.Elements[iTri * 3 + 2];

						// Data is the BRep vertex index for input points, or the index returned by
						// CombineCallback for new ones, so it always indexes the vertex list.
						int d0 = tess.Vertices[a].Data;
						int d1 = tess.Vertices[b].Data;
						int d2 = tess.Vertices[c].Data;

						int cornerIndexA = GetCorner(normalIndex, d0, cornerIndex, ref cornerCounter);
						int cornerIndexB = GetCorner(normalIndex, d1, cornerIndex, ref cornerCounter);
						int cornerIndexC = GetCorner(normalIndex, d2, cornerIndex, ref cornerCounter);

						triangles.Add(new TriangleMesh.Triangle((ushort)cornerIndexA, (ushort)cornerIndexB, (ushort)cornerIndexC));
					}
				}
			}

			// The counter assigns consecutive indices from zero, so every array slot is filled.
			TriangleMesh.Corner[] corners = new TriangleMesh.Corner[cornerIndex.Count];
			foreach (KeyValuePair<KeyValuePair<int, int>, int> keyAndValue in cornerIndex)
				corners[keyAndValue.Value] = new TriangleMesh.Corner((ushort)keyAndValue.Key.Key, (ushort)keyAndValue.Key.Value);

			List<TriangleMesh.Normal> normalsList = new List<TriangleMesh.Normal>();
			foreach (Vector3 v in triangleNormals.Vertices)
				normalsList.Add(new TriangleMesh.Normal((float)v.X, (float)v.Y, (float)v.Z));

			return new TriangleMesh(reducePosition, normalsList, vertices, edges, surfaces, lines, corners, triangles, referenceLines, smoothShareFactor);
		}

		private static void AddTessContour(LibTessDotNet.Tess tess, int[] wire, FacetedBRep facetedBRep)
		{
			// Must match the shift used for the vertex list, because positions from the combine
			// callback are stored as vertices unchanged.
			Vector3 reducePoint = facetedBRep.Vertices[0];
			List<LibTessDotNet.ContourVertex> contourVertices = new List<LibTessDotNet.ContourVertex>();
			foreach (int pointIndex in wire)
			{
				Vector3 v = facetedBRep.Vertices[pointIndex];
				LibTessDotNet.Vec3 tessVec = new LibTessDotNet.Vec3() { X = (float)(v.X - reducePoint.X), Y = (float)(v.Y - reducePoint.Y), Z = (float)(v.Z - reducePoint.Z) };
				LibTessDotNet.ContourVertex contour = new LibTessDotNet.ContourVertex() { Position = tessVec, Data = pointIndex };
				contourVertices.Add(contour);
			}
			tess.AddContour(contourVertices.ToArray());
		}

		private static int GetCorner(int normalIndex, int pointIndex, Dictionary<KeyValuePair<int, int>, int> cornerIndex, ref int cornerCounter)
		{
			KeyValuePair<int, int> pair = new KeyValuePair<int, int>(normalIndex, pointIndex);
			int idx;
			if (!cornerIndex.TryGetValue(pair, out idx))
			{
				idx = cornerCounter++;
				cornerIndex.Add(pair, idx);
			}
			return idx;
		}

		/// <summary>
		/// The new UV is the weighted sum of the UVs of the source vertices; the returned index
		/// becomes that tessellator vertex's Data.
		/// </summary>
		private static int CombineCallback(LibTessDotNet.Vec3 position, int[] data, float[] weights, object userContext)
		{
			KeyValuePair<IList<TriangleMesh.Vertex>, IList<Vector2>> context = (KeyValuePair<IList<TriangleMesh.Vertex>, IList<Vector2>>)userContext;
			IList<TriangleMesh.Vertex> vertices = context.Key;
			IList<Vector2> uvs = context.Value;

			vertices.Add(new TriangleMesh.Vertex(position.X, position.Y, position.Z));

			if (uvs != null)
			{
				Vector2 newUv = Vector2.Zero;
				for (int i = 0; i < data.Length; ++i)
					newUv += uvs[data[i]] * weights[i];

				uvs.Add(newUv);
			}

			return vertices.Count - 1;
		}
	}
}
