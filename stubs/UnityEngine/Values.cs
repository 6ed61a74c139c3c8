// Stand-in for the Unity engine (not Unity): the value types and static services the scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float _X, float _Y) { x = _X; y = _Y; }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float _X, float _Y, float _Z) { x = _X; y = _Y; z = _Z; }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		/// <summary>
		/// Prints plain comma-separated numbers with up to two decimals, unlike Unity's "(x, y, z)"
		/// form; tests match this text, as in "-3.9,-1.57".
		/// </summary>
		public override string ToString() { return x.ToString("0.##") + "," + y.ToString("0.##") + "," + z.ToString("0.##"); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float _R, float _G, float _B, float _A) { r = _R; g = _G; b = _B; a = _A; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float _X, float _Y, float _Width, float _Height) { x = _X; y = _Y; width = _Width; height = _Height; }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < xMax && p.y >= y && p.y < yMax; }
		/// <summary>
		/// Prints bare comma-separated numbers, unlike Unity's labelled "(x:…, y:…, width:…,
		/// height:…)" form.
		/// </summary>
		public override string ToString() { return x.ToString("0.#") + "," + y.ToString("0.#") + "," + width.ToString("0.#") + "," + height.ToString("0.#"); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static List<Touch> lTouches = new List<Touch>();
		public static int touchCount { get { return lTouches.Count; } }
		public static Touch GetTouch(int index) { return lTouches[index]; }
	}

	public static class Time
	{
		/// <summary>The stand-in runs fixed frames of 1/30 s.</summary>
		public static float deltaTime { get { return 1f / 30f; } }
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		/// <summary>The integer form excludes max, as in Unity.</summary>
		public static int Range(int min, int max) { return rng.Next(min, max); }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Out.WriteLine("log: " + message); }
	}
}
