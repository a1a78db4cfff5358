// A plain stand-in for the Unity engine, not the engine itself: vectors, colours, maths and
// random numbers, with only what the scripts in src/ call. It holds nothing of the game.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		/// <summary>
		/// t is clamped to 0..1.
		/// </summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		/// <summary>
		/// Degrees about z, then x, then y.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			float half = Mathf.PI / 360;
			float cx = Mathf.Cos(x * half), sx = Mathf.Sin(x * half);
			float cy = Mathf.Cos(y * half), sy = Mathf.Sin(y * half);
			float cz = Mathf.Cos(z * half), sz = Mathf.Sin(z * half);
			return new Quaternion(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz, cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Epsilon = float.Epsilon;
		static readonly int[] permutation = Permutation();

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		/// <summary>
		/// With min above max this returns min for every value. Unity's Clamp instead tests value
		/// &lt; min first and otherwise value &gt; max, so Clamp(10, 5, 2) gives 5 here and 2 in
		/// Unity.
		/// </summary>
		public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Log(float f) { return (float)Math.Log(f); }
		public static float Exp(float power) { return (float)Math.Exp(power); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

		/// <summary>
		/// Gradient noise on a unit grid, about 0..1 and smooth in both inputs.
		/// </summary>
		public static float PerlinNoise(float x, float y)
		{
			int xi = FloorToInt(x), yi = FloorToInt(y);
			float xf = x - xi, yf = y - yi;
			xi &= 255;
			yi &= 255;
			float u = xf * xf * xf * (xf * (xf * 6 - 15) + 10), v = yf * yf * yf * (yf * (yf * 6 - 15) + 10);
			float bottom = Lerp(Gradient(xi, yi, xf, yf), Gradient(xi + 1, yi, xf - 1, yf), u);
			float top = Lerp(Gradient(xi, yi + 1, xf, yf - 1), Gradient(xi + 1, yi + 1, xf - 1, yf - 1), u);
			return (Lerp(bottom, top, v) + 1) / 2;
		}

		static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		static float Gradient(int xi, int yi, float x, float y)
		{
			int hash = permutation[permutation[xi] + yi];
			return ((hash & 1) == 0 ? x : -x) + ((hash & 2) == 0 ? y : -y);
		}

		static int[] Permutation()
		{
			var random = new System.Random(0);
			var table = new int[512];
			for (int i = 0; i < 256; i++)
				table[i] = i;
			for (int i = 255; i > 0; i--) {
				int j = random.Next(i + 1), swap = table[i];
				table[i] = table[j];
				table[j] = swap;
			}
			Array.Copy(table, 0, table, 256, 256);
			return table;
		}
	}

	/// <summary>
	/// A xorshift generator whose whole state is a value that can be read and given back.
	/// </summary>
	public static class Random
	{
		public struct State
		{
			internal uint x, y, z, w;
		}

		public static State state = Seeded(Environment.TickCount);

		public static void InitState(int seed)
		{
			state = Seeded(seed);
		}

		static State Seeded(int seed)
		{
			var s = new State { x = (uint)seed };
			s.y = s.x * 1812433253 + 1;
			s.z = s.y * 1812433253 + 1;
			s.w = s.z * 1812433253 + 1;
			return s;
		}

		static uint Next()
		{
			var t = state.x ^ (state.x << 11);
			state.x = state.y;
			state.y = state.z;
			state.z = state.w;
			state.w = state.w ^ (state.w >> 19) ^ t ^ (t >> 8);
			return state.w;
		}

		/// <summary>
		/// max is left out.
		/// </summary>
		public static int Range(int min, int max)
		{
			return min < max ? unchecked(min + (int)(Next() % (uint)(max - min))) : min;
		}

		/// <summary>
		/// max is included.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + value * (max - min);
		}

		public static float value { get { return Next() % 16777217 / 16777216f; } }
	}
}
