// Stand-in for the Unity engine (not Unity): the player loop. The host (example/) builds each scene
// through SceneBuilder and drives frames with the fingers of each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public string name;
			public int nNextFrame;
			public bool bStopped;
		}

		internal static List<GameObject> lScene = new List<GameObject>();
		internal static List<GameObject> lDestroy = new List<GameObject>();
		internal static List<Routine> lRoutines = new List<Routine>();
		internal static bool bBuilding;
		internal static int nLoadLevel = -1;
		static int nFrame;
		static List<string> lShown = new List<string>();

		/// <summary>Builds scene N: creates its objects and sets their fields.</summary>
		public static Action<int> SceneBuilder;
		public static TextWriter Out = Console.Out;
		public static bool bQuit;

		public static void SetScreen(int _Width, int _Height)
		{
			Screen.width = _Width;
			Screen.height = _Height;
		}

		/// <summary>All of the scene's objects are created and set up before any Awake runs.</summary>
		public static void LoadScene(int _Scene)
		{
			lScene.Clear();
			lDestroy.Clear();
			lRoutines.Clear();
			bBuilding = true;
			try { SceneBuilder(_Scene); }
			finally { bBuilding = false; }
			foreach (GameObject go in lScene.ToArray())
				foreach (Component c in go.lComponents.ToArray())
					Awake(c);
		}

		/// <summary>Takes an object and its children out of the scene: Find doesn't see it, and only clones run.</summary>
		public static void MakePrefab(GameObject _Prefab)
		{
			foreach (GameObject go in _Prefab.Hierarchy())
			{
				go.bPrefab = true;
				lScene.Remove(go);
			}
		}

		internal static void Awake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.bAwoken) return;
			mb.bAwoken = true;
			Call(mb, "Awake");
		}

		static Dictionary<string, MethodInfo> dMethods = new Dictionary<string, MethodInfo>();

		static void Call(MonoBehaviour mb, string sMethod)
		{
			string sKey = mb.GetType().FullName + "." + sMethod;
			MethodInfo m;
			if (!dMethods.TryGetValue(sKey, out m))
				dMethods[sKey] = m = mb.GetType().GetMethod(sMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m == null) return;
			try { m.Invoke(mb, null); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		/// <summary>A script's exception is printed with its stack, and the frame goes on.</summary>
		public static void Report(Exception e) { Out.WriteLine("Exception: " + e); }

		internal static void StartRoutine(MonoBehaviour _Owner, IEnumerator _Routine, string _Name)
		{
			Routine r = new Routine { owner = _Owner, routine = _Routine, name = _Name };
			if (Step(r))
				lRoutines.Add(r);
		}

		/// <summary>Runs a coroutine to its next yield; any yielded value waits one frame.</summary>
		static bool Step(Routine r)
		{
			try
			{
				if (!r.routine.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Report(e);
				return false;
			}
			r.nNextFrame = nFrame + 1;
			return true;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in lScene.ToArray())
				foreach (Component c in go.lComponents)
					if (c is MonoBehaviour mb)
						l.Add(mb);
			return l;
		}

		/// <summary>One frame: Start, Update, coroutines, clips and sounds, OnGUI, then Destroy and LoadLevel.</summary>
		public static void Frame(List<Touch> _Touches)
		{
			nFrame++;
			Input.lTouches = _Touches;
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.enabled && !mb.bStarted && !mb.gameObject.bDestroyed)
				{
					mb.bStarted = true;
					Call(mb, "Start");
				}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.enabled && mb.bStarted && !mb.gameObject.bDestroyed)
					Call(mb, "Update");
			foreach (Routine r in lRoutines.ToArray())
				if (!r.bStopped && r.nNextFrame <= nFrame && !Step(r))
					r.bStopped = true;
			lRoutines.RemoveAll(r => r.bStopped);
			foreach (GameObject go in lScene)
			{
				if (go.animation != null) go.animation.Advance(Time.deltaTime);
				if (go.audio != null) go.audio.Advance(Time.deltaTime);
			}
			GUI.BeginFrame();
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.enabled && mb.bStarted && !mb.gameObject.bDestroyed)
					Call(mb, "OnGUI");
			lShown = GUI.lDraws;
			foreach (GameObject go in lDestroy.ToArray())
				foreach (GameObject g in go.Hierarchy())
				{
					g.bDestroyed = true;
					lScene.Remove(g);
					lRoutines.RemoveAll(r => g.lComponents.Contains(r.owner));
				}
			lDestroy.Clear();
			if (nLoadLevel >= 0)
			{
				int nLevel = nLoadLevel;
				nLoadLevel = -1;
				LoadScene(nLevel);
			}
		}

		/// <summary>What the last frame showed, a line each.</summary>
		public static List<string> Look()
		{
			List<string> l = new List<string>();
			foreach (string s in lShown)
				l.Add("gui " + s);
			foreach (GameObject go in lScene)
			{
				GUITexture gt = go.guiTexture;
				if (gt != null && gt.enabled)
					l.Add("guitexture " + go.name + " " + (gt.texture == null ? "null" : gt.texture.name) + " " + gt.pixelInset);
				if (go.guiText != null && go.guiText.enabled)
					l.Add("guitext " + go.name + " " + go.guiText.text);
				if (go.renderer != null && go.renderer.enabled)
					l.Add("object " + go.name + " at " + go.transform.position);
				if (go.audio != null && go.audio.isPlaying)
					l.Add("sound " + go.audio.clip.name + " volume " + go.audio.volume);
			}
			return l;
		}

		/// <summary>Quitting saves the player's prefs, as Unity does.</summary>
		public static void Quit() { PlayerPrefs.Save(); }
	}
}
