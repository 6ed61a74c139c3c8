// Stand-in for the Unity engine (not Unity): the immediate-mode GUI. Nothing is drawn: each call is
// recorded for `look`, and buttons answer the touches of the frame, GUI pixels with the origin at
// the top left.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int _Width, int _Height) { width = _Width; height = _Height; }
	}

	public class Font : Object
	{
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyle
	{
		public bool wordWrap;
		public TextAnchor alignment;
		public Font font;
	}

	public class GUISkin : Object
	{
	}

	public static class GUI
	{
		internal static List<string> lDraws = new List<string>();
		/// <summary>Fingers of this frame that no control has taken yet.</summary>
		internal static List<Touch> lFree = new List<Touch>();

		public static GUISkin skin { get; set; }

		internal static void BeginFrame()
		{
			lDraws = new List<string>();
			lFree = new List<Touch>(Input.lTouches);
		}

		static string Name(Texture t) { return t == null ? "null" : t.name; }

		/// <summary>The first control drawn under a finger takes it.</summary>
		static bool Take(Rect position, bool bHeld)
		{
			for (int i = 0; i < lFree.Count; i++)
			{
				Touch t = lFree[i];
				bool bPhase = bHeld ? t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled : t.phase == TouchPhase.Began;
				if (bPhase && position.Contains(new Vector2(t.position.x, Screen.height - t.position.y)))
				{
					lFree.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		public static bool Button(Rect position, string text)
		{
			lDraws.Add("Button \"" + text + "\" " + position);
			return Take(position, false);
		}

		public static bool Button(Rect position, Texture image)
		{
			lDraws.Add("Button " + Name(image) + " " + position);
			return Take(position, false);
		}

		/// <summary>True on every frame a finger is held inside it.</summary>
		public static bool RepeatButton(Rect position, string text)
		{
			lDraws.Add("RepeatButton \"" + text + "\" " + position);
			return Take(position, true);
		}

		public static void Box(Rect position, string text) { lDraws.Add("Box \"" + text + "\" " + position); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, text); }
		public static void Box(Rect position, Texture image) { lDraws.Add("Box " + Name(image) + " " + position); }
		public static void DrawTexture(Rect position, Texture image) { lDraws.Add("DrawTexture " + Name(image) + " " + position); }
	}
}
