namespace Tekla.Common.Geometry.Shapes
{
	using System.Collections.Generic;

	public class FacetedBRep
	{
		public readonly IList<Vector3> Vertices;
		public readonly int[][] OuterWires;
		public readonly IDictionary<int, int[][]> InnerWires;

		public FacetedBRep(IList<Vector3> vertices, int[][] outerWires, IDictionary<int, int[][]> innerWires)
		{
			Vertices = vertices;
			OuterWires = outerWires;
			InnerWires = innerWires;
		}
	}
}
