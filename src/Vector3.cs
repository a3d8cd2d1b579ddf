namespace Tekla.Common.Geometry
{
	public struct Vector3
	{
		public static readonly Vector3 Zero;

		public readonly double X, Y, Z;

		public Vector3(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}

		public Vector3 Cross(Vector3 other)
		{
			return new Vector3(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);
		}

		public bool TryGetNormalized(out UnitVector3 normalized)
		{
			double length = System.Math.Sqrt(X * X + Y * Y + Z * Z);
			normalized = new UnitVector3(new Vector3(X / length, Y / length, Z / length));
			return length > 0;
		}
	}
}
