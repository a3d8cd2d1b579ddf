namespace Tekla.Common.Geometry
{
	public struct Vector2
	{
		public static readonly Vector2 Zero;

		public readonly double X, Y;

		public Vector2(double x, double y)
		{
			X = x;
			Y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.X + b.X, a.Y + b.Y);
		}

		public static Vector2 operator *(Vector2 v, double factor)
		{
			return new Vector2(v.X * factor, v.Y * factor);
		}
	}
}
