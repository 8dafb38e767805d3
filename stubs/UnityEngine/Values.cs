// Stand-in for the Unity engine (a host that no registry serves): vectors, maths, random numbers,
// time and logging, as far as the game's scripts use them.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static float Distance(Vector3 a, Vector3 b) => Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		public override string ToString() => $"({x:0}, {y:0}, {z:0})";
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>A rotation about z, the only axis a 2D game turns about.</summary>
	public struct Quaternion {
		float z;

		/// <summary>
		/// Keeps z alone: x and y are dropped, where Unity's Euler builds a rotation from all three
		/// angles.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = z };

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			float a = q.z * Mathf.Deg2Rad;
			return new Vector3(v.x * MathF.Cos(a) - v.y * MathF.Sin(a), v.x * MathF.Sin(a) + v.y * MathF.Cos(a), v.z);
		}
	}

	public static class Mathf {
		public const float PI = MathF.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static float Sin(float f) => MathF.Sin(f);
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
		public static float Floor(float f) => MathF.Floor(f);
		public static float Round(float f) => MathF.Round(f);
		public static float Clamp01(float f) => Math.Clamp(f, 0f, 1f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static void InitState(int seed) {
			random = new System.Random(seed);
		}

		public static float value => random.Next(1000001) / 1000000f;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
	}

	public static class Time {
		public static float deltaTime;
		public static float time;
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// The bounds are dropped; Unity's attribute keeps them as min and max fields for the inspector
	/// slider.
	/// </summary>
	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) {
		}
	}

	public enum TextAnchor { MiddleCenter, MiddleRight }

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}
	}
}
