// Stand-in for the PSM SDK (Sce.PlayStation.Core): only the members the game calls.
using System;

namespace Sce.PlayStation.Core
{
	public struct Vector2
	{
		public float X;
		public float Y;

		public Vector2 (float x, float y)
		{
			X = x;
			Y = y;
		}

		public static Vector2 operator * (Vector2 v, float s)
		{
			return new Vector2 (v.X * s, v.Y * s);
		}

		public static Vector2 operator + (Vector2 a, Vector2 b)
		{
			return new Vector2 (a.X + b.X, a.Y + b.Y);
		}

		public static Vector2 operator - (Vector2 a, Vector2 b)
		{
			return new Vector2 (a.X - b.X, a.Y - b.Y);
		}

		public override string ToString ()
		{
			return "(" + X + ", " + Y + ")";
		}
	}

	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3 (float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}

	// Column vectors: A * B applies B first. Mrc = row r, column c.
	public struct Matrix4
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static Matrix4 Identity {
			get { return new Matrix4 { M11 = 1, M22 = 1, M33 = 1, M44 = 1 }; }
		}

		public static Matrix4 Translation (Vector3 t)
		{
			Matrix4 m = Identity;
			m.M14 = t.X;
			m.M24 = t.Y;
			m.M34 = t.Z;
			return m;
		}

		public static Matrix4 Scale (Vector3 s)
		{
			return new Matrix4 { M11 = s.X, M22 = s.Y, M33 = s.Z, M44 = 1 };
		}

		public static Matrix4 RotationZ (float radians)
		{
			Matrix4 m = Identity;
			float c = (float)Math.Cos (radians);
			float s = (float)Math.Sin (radians);
			m.M11 = c;
			m.M12 = -s;
			m.M21 = s;
			m.M22 = c;
			return m;
		}

		public static Matrix4 operator * (Matrix4 a, Matrix4 b)
		{
			float[] x = a.ToArray (), y = b.ToArray ();
			float[] r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++)
						r [i * 4 + j] += x [i * 4 + k] * y [k * 4 + j];
			return FromArray (r);
		}

		// The translation and the scale of the X and Y axes, as the UI reads them back.
		public float TranslationX { get { return M14; } }
		public float TranslationY { get { return M24; } }
		public float ScaleX { get { return (float)Math.Sqrt (M11 * M11 + M21 * M21); } }
		public float ScaleY { get { return (float)Math.Sqrt (M12 * M12 + M22 * M22); } }

		float[] ToArray ()
		{
			return new float[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };
		}

		static Matrix4 FromArray (float[] r)
		{
			return new Matrix4 {
				M11 = r [0], M12 = r [1], M13 = r [2], M14 = r [3],
				M21 = r [4], M22 = r [5], M23 = r [6], M24 = r [7],
				M31 = r [8], M32 = r [9], M33 = r [10], M34 = r [11],
				M41 = r [12], M42 = r [13], M43 = r [14], M44 = r [15]
			};
		}
	}
}
