// Stand-in for the Unity engine (not Unity): the built-in components the scripts use. Nothing is
// drawn or heard; renderers, sounds and clips keep the state that `look` reports.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Color> dColors = new Dictionary<string, Color>();
		public Texture mainTexture;
		public Color GetColor(string propertyName) { Color c; dColors.TryGetValue(propertyName, out c); return c; }
		public void SetColor(string propertyName, Color color) { dColors[propertyName] = color; }
		internal Material Copy() { Material m = (Material)MemberwiseClone(); m.dColors = new Dictionary<string, Color>(dColors); return m; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		internal override Component Copy() { Renderer r = (Renderer)base.Copy(); r.material = material.Copy(); return r; }
	}

	public class AudioClip : Object
	{
		internal float fLength;
		/// <summary>The stand-in's own way to make a clip: a name and a length in seconds.</summary>
		public AudioClip(string _Name, float _Length) { name = _Name; fLength = _Length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true;
		public float volume = 1f;
		public int priority = 128;
		public bool loop;
		public float time;
		public bool isPlaying { get; private set; }
		public void Play() { time = 0f; isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }

		internal void Advance(float dt)
		{
			if (!isPlaying)
				return;
			time += dt;
			if (time >= clip.fLength)
			{
				if (loop) time -= clip.fLength;
				else isPlaying = false;
			}
		}
	}

	public class AnimationState
	{
		public float time;
		internal float fLength;
		internal bool bPlaying;
	}

	/// <summary>Plays named clips for their length; Play stops the clip that was playing.</summary>
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> dClips = new Dictionary<string, AnimationState>();

		/// <summary>The stand-in's own way to give an object a clip: a name and a length in seconds.</summary>
		public void AddClip(string _Name, float _Length) { dClips[_Name] = new AnimationState { fLength = _Length }; }

		public AnimationState this[string name] { get { return dClips[name]; } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in dClips.Values)
					if (s.bPlaying) return true;
				return false;
			}
		}

		public bool Play(string animation)
		{
			foreach (AnimationState s in dClips.Values)
				s.bPlaying = false;
			AnimationState state;
			if (!dClips.TryGetValue(animation, out state))
				return false;
			state.time = 0f;
			state.bPlaying = true;
			return true;
		}

		internal void Advance(float dt)
		{
			foreach (AnimationState s in dClips.Values)
			{
				if (!s.bPlaying) continue;
				s.time += dt;
				if (s.time >= s.fLength) s.bPlaying = false;
			}
		}

		internal override Component Copy()
		{
			Animation a = (Animation)base.Copy();
			a.dClips = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> kv in dClips)
				a.AddClip(kv.Key, kv.Value.fLength);
			return a;
		}
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}

	public class TextMesh : Component
	{
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.lScene)
					if (go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
				return null;
			}
		}

		/// <summary>A plain fixed projection: the view is 10 units high, centred on the origin.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float fUnit = Screen.height / 10f;
			return new Vector3(Screen.width / 2f + position.x * fUnit, Screen.height / 2f + position.y * fUnit, position.z);
		}
	}
}
