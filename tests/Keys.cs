// Where the game's own keyboard puts its keys on the default 640x960 screen, as taps.
using System.Collections.Generic;

static class Keys
{
	public const string Shift = "tap 40 795", Backspace = "tap 590 795", Swap = "tap 50 891", Space = "tap 210 891", Hide = "tap 400 891", Done = "tap 560 891", Clear = "tap 580 510";
	public const string Create = "tap 320 500", TypeWriter = "tap 460 570", Open = "wait 40";
	static readonly string[] aRows = { "qwertyuiop", "asdfghjkl", "zxcvbnm" };

	/// <summary>Taps for letters, spaces and commas (the comma is on the number pad, which is left again).</summary>
	public static string[] Type(string sText)
	{
		List<string> l = new List<string>();
		foreach (char ch in sText.ToLowerInvariant())
		{
			if (ch == ' ') { l.Add(Space); continue; }
			if (ch == ',') { l.Add(Swap); l.Add("tap 172 795"); l.Add(Swap); continue; }
			for (int nRow = 0; nRow < 3; nRow++)
			{
				int i = aRows[nRow].IndexOf(ch);
				if (i >= 0)
					l.Add("tap " + ((nRow == 0 ? 32 : nRow == 1 ? 64 : 128) + 64 * i) + " " + (nRow == 0 ? 597 : nRow == 1 ? 693 : 795));
			}
		}
		return l.ToArray();
	}

	/// <summary>From the main menu: the writing screen, the keyboard, the text, Done, and the keyboard hides.</summary>
	public static string[] Send(string sText)
	{
		List<string> l = new List<string> { Create, TypeWriter, Open };
		l.AddRange(Type(sText));
		l.Add(Done);
		l.Add("wait 20");
		return l.ToArray();
	}
}
