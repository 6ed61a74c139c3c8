// Stand-in for the Unity engine (not Unity): objects, components and their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>Clones a GameObject's whole hierarchy into the scene, named "X(Clone)", and wakes it.</summary>
		public static Object Instantiate(Object original)
		{
			// Casts to GameObject, so passing any other Object throws here, unlike Unity, which
			// can also clone components and assets.
			GameObject go = ((GameObject)original).Clone(null);
			go.name = original.name + "(Clone)";
			foreach (GameObject g in go.Hierarchy())
				foreach (Component c in g.lComponents.ToArray())
					EngineHost.Awake(c);
			return go;
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			// Only a GameObject is queued for removal, so destroying a component does nothing in
			// this stub, while Unity removes that component.
			if (obj is GameObject go && !EngineHost.lDestroy.Contains(go))
				EngineHost.lDestroy.Add(go);
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> lComponents = new List<Component>();
		internal List<GameObject> lChildren = new List<GameObject>();
		internal bool bPrefab;
		internal bool bDestroyed;

		public GameObject() : this("New Game Object") { }
		public GameObject(string _Name)
		{
			name = _Name;
			AddComponent<Transform>();
			EngineHost.lScene.Add(this);
		}

		/// <summary>Looks through the live scene only, so prefabs are not found.</summary>
		public static GameObject Find(string _Name)
		{
			foreach (GameObject go in EngineHost.lScene)
				if (go.name == _Name)
					return go;
			return null;
		}

		/// <summary>Wakes the component at once, except while a scene is being built.</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			lComponents.Add(c);
			if (!EngineHost.bBuilding && !bPrefab)
				EngineHost.Awake(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in lComponents)
				if (c is T t)
					return t;
			return null;
		}

		/// <summary>Searches this object first, then its children depth first, as Unity does.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			foreach (GameObject go in Hierarchy())
			{
				T t = go.GetComponent<T>();
				if (t != null)
					return t;
			}
			return null;
		}

		public Transform transform { get { return GetComponent<Transform>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		internal IEnumerable<GameObject> Hierarchy()
		{
			yield return this;
			foreach (GameObject child in lChildren)
				foreach (GameObject go in child.Hierarchy())
					yield return go;
		}

		internal GameObject Clone(GameObject _Parent)
		{
			GameObject go = new GameObject(name);
			go.lComponents.Clear();
			foreach (Component c in lComponents)
			{
				Component copy = c.Copy();
				copy.gameObject = go;
				go.lComponents.Add(copy);
			}
			go.transform.parent = _Parent == null ? null : _Parent.transform;
			foreach (GameObject child in lChildren)
				child.Clone(go);
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Animation animation { get { return gameObject.animation; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }

		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool bAwoken;
		internal bool bStarted;

		public void StartCoroutine(IEnumerator routine) { EngineHost.StartRoutine(this, routine, null); }

		public void StartCoroutine(string methodName)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			EngineHost.StartRoutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		/// <summary>Stops only the coroutines that were started by this name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (EngineHost.Routine r in EngineHost.lRoutines)
				if (r.owner == this && r.name == methodName)
					r.bStopped = true;
		}
	}

	/// <summary>Holds the local position; position is the world one, parents only translate.</summary>
	public class Transform : Component
	{
		Vector3 vLocal;
		Transform tParent;
		float fAngle;
		internal List<GameObject> lChildren { get { return gameObject.lChildren; } }
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		public Vector3 position
		{
			get { return tParent == null ? vLocal : tParent.position + vLocal; }
			set { vLocal = tParent == null ? value : value - tParent.position; }
		}

		public Transform parent
		{
			get { return tParent; }
			set
			{
				if (tParent != null)
					tParent.lChildren.Remove(gameObject);
				// The local offset is kept unchanged, so the world position moves with the new
				// parent. Unity's parent setter keeps the world position instead.
				tParent = value;
				if (tParent != null)
					tParent.lChildren.Add(gameObject);
			}
		}

		/// <summary>Turns the object about the axis through its own position.</summary>
		public void RotateAround(Vector3 axis, float angle) { fAngle += angle; }

		internal override Component Copy()
		{
			Transform t = (Transform)MemberwiseClone();
			t.tParent = null;
			return t;
		}
	}
}
