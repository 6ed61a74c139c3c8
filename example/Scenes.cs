// The scenes, built in code as Unity's scene files would hold them, with blank placeholder art:
// each texture, font and skin is named after the field it fills (for instance ttGoldNumbers[3]).
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Program sets Build as EngineHost.SceneBuilder, and LoadScene clears the old scene and then calls
/// it, so every object and field set here exists before any Awake runs.
/// </summary>
public static class Scenes
{
	public static void Build(int _Scene)
	{
		// Any scene number other than 0, 1 or 2 matches no case and leaves the scene empty.
		switch (_Scene)
		{
			case 0: Title(); break;
			case 1: Prototype(); break;
			case 2: Game(); break;
		}
	}

	/// <summary>Scene 0: the title art and its buttons.</summary>
	static void Title()
	{
		GameObject go = new GameObject("Menu");
		go.AddComponent<GUITexture>().texture = new Texture2D(640, 960) { name = "Menu.guiTexture" };
		go.AddComponent<Initialize>();
		new GameObject("Main Camera").AddComponent<Camera>();
	}

	/// <summary>Scene 1: the prototype scene that Gameplay drives.</summary>
	static void Prototype()
	{
		GameObject goFortune = new GameObject("Fortune");
		GameObject goServer = new GameObject("Server");
		goServer.transform.parent = goFortune.transform;
		goServer.AddComponent<Server>();
		new GameObject("FortuneBank").AddComponent<FortuneBank>();
		new GameObject("Manager");
		GameObject goCookie = new GameObject("FortuneCookie");
		// The halves sit one unit on either side of the cookie and are parented before MakePrefab,
		// which walks the hierarchy and so takes both out of the scene with the cookie.
		Shape("Left", -1f, 0f).transform.parent = goCookie.transform;
		Shape("Right", 1f, 0f).transform.parent = goCookie.transform;
		EngineHost.MakePrefab(goCookie);
		// Once it is a prefab, Find no longer sees the cookie; Gameplay reaches it only through
		// prefabFC.
		new GameObject("Gameplay").AddComponent<Gameplay>().prefabFC = goCookie;
		new GameObject("Main Camera").AddComponent<Camera>();
	}

	/// <summary>Scene 2: the game.</summary>
	static void Game()
	{
		new GameObject("FortuneBank").AddComponent<FortuneBank>();
		AudioManager cAudio = new GameObject("AudioManager").AddComponent<AudioManager>();
		// Each sound gets a clip at its enum value's index, so aSounds must have at least as many
		// slots as the enum; WRITE lasts 9 seconds and every other sound 1.
		foreach (AudioManager.eSounds e in Enum.GetValues(typeof(AudioManager.eSounds)))
			cAudio.aSounds[(int)e] = new AudioClip(e.ToString(), e == AudioManager.eSounds.WRITE ? 9f : 1f);
		new GameObject("Server").AddComponent<Server>();
		Fill(new GameObject("Keyboard").AddComponent<Keyboard>());

		// Menu.Awake reaches the scripts on this object through GetComponent and finds Server,
		// FortuneBank, Keyboard and AudioManager by name, so those object names must stay as they
		// are.
		GameObject goManager = new GameObject("Manager");
		TextureBank cTBank = Fill(goManager.AddComponent<TextureBank>());
		// Fill skips array fields, because Texture[] is not assignable to Texture, so these three
		// arrays would stay null without these lines.
		cTBank.ttGoldNumbers = Textures("ttGoldNumbers", 12);
		cTBank.ttWhiteNumbers = Textures("ttWhiteNumbers", 10);
		cTBank.ttCharCounter = Textures("ttCharCounter", 11);
		goManager.AddComponent<Menu>();
		Fill(goManager.AddComponent<KDMenu>());
		ReadMenu cRead = Fill(goManager.AddComponent<ReadMenu>());
		// WriteMenu is not passed through Fill; it gets only the objects assigned below.
		WriteMenu cWrite = goManager.AddComponent<WriteMenu>();
		Fill(goManager.AddComponent<PopUpManager>());
		new GameObject("Main Camera").AddComponent<Camera>();
		GameObject goFPS = new GameObject("FPS");
		goFPS.AddComponent<GUIText>();
		goFPS.AddComponent<FPS>();

		cRead.goLike = Light("goLike");
		cRead.goDislike = Light("goDislike");
		cRead.goGong = Shape("goGong", -3.9f, 2f);
		cRead.goSlider = Shape("goSlider", -3.9f, -2.1f);
		// The arguments after the object alternate name and seconds: here an "Enter" clip of 1
		// second and a "Shake" clip of 0.5.
		cRead.prefabFortune = Prefab(Shape("Cookie", 0f, -3f), "Enter", 1f, "Shake", 0.5f);
		GameObject goStrip = Prefab(Shape("Strip", 0f, 0f), "MoveToSwipe", 0.5f, "SwipeOff", 0.5f, "MoveIn", 0.5f, "ExitScreen", 0.5f);
		GameObject goText = new GameObject("FText");
		goText.AddComponent<TextMesh>();
		// The text is parented before Prefab runs on the strip, so MakePrefab takes it out of the
		// scene too.
		goText.transform.parent = goStrip.transform;
		goText.transform.position = new Vector3(0f, 2.2f, 0f);
		cRead.prefabStrip = goStrip;
		cRead.prefabBreak = Prefab(Shape("Break", 0f, -3f), "Break", 1f, "Exit", 0.5f);

		cWrite.goShineOne = Shape("goShineOne", 1.5f, 0f);
		cWrite.goShineTwo = Shape("goShineTwo", 1.5f, 0f);
		cWrite.goTypeWriter = Shape("goTypeWriter", 1.5f, 0f);
		cWrite.goFCShineOne = Shape("goFCShineOne", 0f, 0f);
		cWrite.goFCShineTwo = Shape("goFCShineTwo", 0f, 0f);
		foreach (GameObject go in new GameObject[] { cWrite.goFCShineOne, cWrite.goFCShineTwo })
		{
			go.AddComponent<ScaleAnim>();
			// Both cookie shines start hidden.
			go.renderer.enabled = false;
		}
		cWrite.prefabCookie = Prefab(Shape("SentCookie", 0f, 0f), "Full", 9f);
		GameObject goSlip = new GameObject("SentFortune");
		Shape("Slip", 0f, 0f).transform.parent = goSlip.transform;
		cWrite.prefabFortune = Prefab(goSlip, "Full", 9f);
	}

	/// <summary>An object with a renderer, at x, y.</summary>
	static GameObject Shape(string _Name, float _X, float _Y)
	{
		GameObject go = new GameObject(_Name);
		// The renderer is what makes look list the object with its position.
		go.AddComponent<Renderer>();
		go.transform.position = new Vector3(_X, _Y, 0f);
		return go;
	}

	/// <summary>A like or dislike light: its tint, and FadeAlpha to flash it.</summary>
	static GameObject Light(string _Name)
	{
		GameObject go = Shape(_Name, 0f, -1f);
		go.renderer.material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.5f));
		go.AddComponent<FadeAlpha>();
		return go;
	}

	/// <summary>Takes the object out of the scene and gives it its clips: a name, then a length in seconds.</summary>
	static GameObject Prefab(GameObject _Object, params object[] _Clips)
	{
		Animation anim = _Object.AddComponent<Animation>();
		// The clips are read in pairs, so the list must alternate string and float; a whole number
		// written as 1 instead of 1f is boxed as an int and the (float) cast throws
		// InvalidCastException.
		for (int i = 0; i < _Clips.Length; i += 2)
			anim.AddClip((string)_Clips[i], (float)_Clips[i + 1]);
		EngineHost.MakePrefab(_Object);
		return _Object;
	}

	static Texture[] Textures(string _Field, int _Count)
	{
		Texture[] a = new Texture[_Count];
		for (int i = 0; i < _Count; i++)
			a[i] = new Texture2D(32, 32) { name = _Field + "[" + i + "]" };
		return a;
	}

	/// <summary>Gives every empty texture, font and skin field a placeholder named after it.</summary>
	static T Fill<T>(T _Script)
	{
		// Only the public fields of T as written at the call site are visited, not those of a
		// subclass.
		foreach (FieldInfo f in typeof(T).GetFields())
		{
			// A field that already has a value is kept, so a field set before Fill is never
			// overwritten.
			if (f.GetValue(_Script) != null) continue;
			// A Texture field or any field derived from it gets a 640x400 placeholder, while Font
			// and GUISkin fields must match those types exactly.
			if (typeof(Texture).IsAssignableFrom(f.FieldType))
				f.SetValue(_Script, new Texture2D(640, 400) { name = f.Name });
			else if (f.FieldType == typeof(Font))
				f.SetValue(_Script, new Font { name = f.Name });
			else if (f.FieldType == typeof(GUISkin))
				f.SetValue(_Script, new GUISkin { name = f.Name });
		}
		return _Script;
	}
}
