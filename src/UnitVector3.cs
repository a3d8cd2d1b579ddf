namespace Tekla.Common.Geometry
{
	public struct UnitVector3
	{
		readonly Vector3 direction;

		internal UnitVector3(Vector3 direction)
		{
			this.direction = direction;
		}

		public static implicit operator Vector3(UnitVector3 unitVector)
		{
			return unitVector.direction;
		}
	}
}
