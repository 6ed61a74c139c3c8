// The start: the engine host's part, as Unity's player would do it. It builds the scene in code
// (Scenes.cs), then reads commands from standard input, one a line, and runs frames for them.
// X and Y are GUI pixels, origin top-left.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int nScene = args.Length > 0 ? int.Parse(args[0]) : 0;
		int nWidth = args.Length > 2 ? int.Parse(args[1]) : 640;
		int nHeight = args.Length > 2 ? int.Parse(args[2]) : 960;
		EngineHost.SetScreen(nWidth, nHeight);
		EngineHost.SceneBuilder = Scenes.Build;
		EngineHost.LoadScene(nScene);
		Frame();
		string sLine;
		while (!EngineHost.bQuit && (sLine = Console.ReadLine()) != null)
		{
			try { Command(sLine.Trim()); }
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("? " + sLine); }
		}
		EngineHost.Quit();
		return 0;
	}

	static void Frame(params Touch[] _Touches)
	{
		if (!EngineHost.bQuit)
			EngineHost.Frame(new List<Touch>(_Touches));
	}

	/// <summary>Unity's touches have their origin at the bottom left.</summary>
	static Touch Finger(int _Id, float _X, float _Y, float _DX, float _DY, TouchPhase _Phase)
	{
		return new Touch { fingerId = _Id, position = new Vector2(_X, Screen.height - _Y), deltaPosition = new Vector2(_DX, -_DY), phase = _Phase };
	}

	static void Command(string _Line)
	{
		string[] a = _Line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return;
		string sRest = _Line.Substring(a[0].Length).Trim();
		float[] f = new float[a.Length];
		for (int i = 1; i < a.Length && a[0] != "prompt" && a[0] != "alert" && a[0] != "push"; i++)
			f[i] = float.Parse(a[i], CultureInfo.InvariantCulture);
		switch (a[0])
		{
			case "wait":
				for (int i = 0; i < f[1]; i++) Frame();
				break;
			case "tap":
				Frame(Finger(0, f[1], f[2], 0, 0, TouchPhase.Began));
				Frame(Finger(0, f[1], f[2], 0, 0, TouchPhase.Ended));
				break;
			case "hold":
				Frame(Finger(0, f[1], f[2], 0, 0, TouchPhase.Began));
				for (int i = 1; i < f[3]; i++) Frame(Finger(0, f[1], f[2], 0, 0, TouchPhase.Stationary));
				Frame(Finger(0, f[1], f[2], 0, 0, TouchPhase.Ended));
				break;
			case "drag":
				Drag((int)f[1], f, a.Length > 6);
				break;
			case "prompt": Script(() => EtceteraManager.AnswerPrompt(sRest)); break;
			case "cancel": Script(EtceteraManager.CancelPrompt); break;
			case "alert": Script(() => EtceteraManager.PressAlertButton(sRest)); break;
			case "push": Script(() => EtceteraManager.ReceiveNotification(sRest)); break;
			case "look":
				foreach (string s in EngineHost.Look()) Console.WriteLine(s);
				if (EtceteraManager.sPrompt != null) Console.WriteLine("prompt " + EtceteraManager.sPrompt);
				if (EtceteraManager.sAlert != null) Console.WriteLine("alert " + EtceteraManager.sAlert);
				Console.WriteLine("end look");
				break;
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("? " + _Line); break;
		}
	}

	/// <summary>One or two fingers: Began, N frames each moving by its delta, then Ended.</summary>
	static void Drag(int _Frames, float[] f, bool _Two)
	{
		float x = f[2], y = f[3], x2 = _Two ? f[6] : 0, y2 = _Two ? f[7] : 0;
		for (int i = 0; i <= _Frames + 1; i++)
		{
			TouchPhase phase = i == 0 ? TouchPhase.Began : i > _Frames ? TouchPhase.Ended : TouchPhase.Moved;
			float dx = phase == TouchPhase.Moved ? f[4] : 0, dy = phase == TouchPhase.Moved ? f[5] : 0;
			float dx2 = phase == TouchPhase.Moved && _Two ? f[8] : 0, dy2 = phase == TouchPhase.Moved && _Two ? f[9] : 0;
			x += dx; y += dy; x2 += dx2; y2 += dy2;
			if (_Two) Frame(Finger(0, x, y, dx, dy, phase), Finger(1, x2, y2, dx2, dy2, phase));
			else Frame(Finger(0, x, y, dx, dy, phase));
		}
	}

	/// <summary>A plugin's answer runs script code: its exception is printed, as in Unity.</summary>
	static void Script(Action _Answer)
	{
		try { _Answer(); }
		catch (Exception e) { EngineHost.Report(e); }
	}
}
