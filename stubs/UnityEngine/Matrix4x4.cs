// Stand-in for UnityEngine.Matrix4x4: the transform matrices behind Transform.worldToLocalMatrix.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4
	{
		/// <summary>
		/// A default Matrix4x4 leaves this array null, so multiplying or transforming with one
		/// throws NullReferenceException, unlike Unity, whose default matrix is all zeros.
		/// </summary>
		float[,] m;

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			float[,] r = new float[4, 4];
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					for (int k = 0; k < 4; k++)
						r[i, j] += a.m[i, k] * b.m[k, j];
				}
			}
			return new Matrix4x4 { m = r };
		}

		public static Matrix4x4 Scale(Vector3 v)
		{
			return new Matrix4x4 { m = new float[,] { { v.x, 0f, 0f, 0f }, { 0f, v.y, 0f, 0f }, { 0f, 0f, v.z, 0f }, { 0f, 0f, 0f, 1f } } };
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 x = q * new Vector3(s.x, 0f, 0f), y = q * new Vector3(0f, s.y, 0f), z = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4 { m = new float[,] { { x.x, y.x, z.x, pos.x }, { x.y, y.y, z.y, pos.y }, { x.z, y.z, z.z, pos.z }, { 0f, 0f, 0f, 1f } } };
		}

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(m[0, 0] * p.x + m[0, 1] * p.y + m[0, 2] * p.z + m[0, 3], m[1, 0] * p.x + m[1, 1] * p.y + m[1, 2] * p.z + m[1, 3], m[2, 0] * p.x + m[2, 1] * p.y + m[2, 2] * p.z + m[2, 3]);
		}
	}
}
