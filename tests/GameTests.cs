// The title, the main menu and its screens, the keyboard's rules, the karma digits and the sounds
// (the build-and-start issue), through example's scenes and the real scripts.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	[Fact]
	public void TitleOpensTheGame()
	{
		// The first look is the title, then tap 320 650 leaves it. The asserts check the menu
		// drawn after the wait.
		string sOut = Game.Run(0, Build.NewDevice(), null, "look", "tap 320 650", "wait 3", "look");
		Assert.Contains("guitexture Menu Menu.guiTexture 0,0,640,960", sOut);
		Assert.True(Game.Shows(sOut, "gui Button ttReadBtn"));
		Assert.True(Game.Shows(sOut, "gui Button ttCreateBtn"));
		Assert.True(Game.Shows(sOut, "gui Button ttKarmaBtn"));
		// Substring(12) drops the 12 characters of "guitext FPS ". With Time.deltaTime fixed at
		// 1/30 s, the number must read 30 to three decimals.
		string sFPS = Game.LastLook(sOut).First(s => s.StartsWith("guitext FPS ")).Substring(12);
		Assert.Equal(30f, float.Parse(sFPS, CultureInfo.InvariantCulture), 3);
	}

	[Fact]
	public void MainMenuOpensEachScreenAndComesBack()
	{
		string sDevice = Build.NewDevice();
		// Each run is given scene 2, so the second run repeats Keys.Create before Home at 50,900.
		string sOut = Game.Run(2, sDevice, null, Keys.Create, "wait 2", "look");
		Assert.True(Game.Shows(sOut, "object goTypeWriter"));
		Assert.True(Game.Shows(sOut, "gui DrawTexture ttHomeSM"));
		sOut = Game.Run(2, sDevice, null, Keys.Create, "tap 50 900", "wait 2", "look");
		Assert.True(Game.Shows(sOut, "gui Button ttReadBtn"));
		Assert.False(Game.Shows(sOut, "object goTypeWriter"));

		sOut = Game.Run(2, sDevice, null, "tap 320 610", "wait 2", "look", "tap 307 850", "wait 2", "look");
		// Skips every line before the karma screen's background at y -240, so the checks below see
		// only what that screen drew, not the menu from the first look.
		List<string> karma = sOut.Split('\n').SkipWhile(s => !s.StartsWith("gui DrawTexture ttBackground 0,-240")).ToList();
		Assert.Contains(karma, s => s.StartsWith("gui Button ttSentOn"));
		Assert.Contains(karma, s => s.StartsWith("gui Button ttReceivedOff"));
		Assert.Contains(karma, s => s.StartsWith("gui Button ttHome "));
		Assert.True(Game.Shows(sOut, "gui Button ttKarmaBtn"));

		// Nothing unread: the pop-up, and its Continue returns; the cookie's tap area is gone.
		sOut = Game.Run(2, sDevice, null, "tap 320 380", "wait 2", "look");
		Assert.True(Game.Shows(sOut, "gui DrawTexture ttNoRead"));
		sOut = Game.Run(2, sDevice, null, "tap 320 380", "wait 2", "tap 320 480", "wait 2", "tap 350 800", "wait 2", "look");
		Assert.True(Game.Shows(sOut, "gui Button ttReadBtn"));
		Assert.False(Game.Shows(sOut, "gui Button \"\" 192,672"));
		Assert.DoesNotContain("Shake", sOut);
	}

	/// <summary>
	/// Takes the text between the first two quotes of the first Box in the last look. That Box is
	/// the typed text on the writing screen.
	/// </summary>
	static string Display(string sOut) { return Game.LastLook(sOut).First(s => s.StartsWith("gui Box ")).Split('"')[1]; }

	/// <summary>
	/// Each call uses a fresh device and first opens the keyboard: Create, the typewriter tap, then
	/// Keys.Open's wait 40.
	/// </summary>
	static string Typed(params string[] aKeys)
	{
		List<string> l = new List<string> { Keys.Create, Keys.TypeWriter, Keys.Open };
		l.AddRange(aKeys);
		l.Add("look");
		return Game.Run(2, Build.NewDevice(), null, l.ToArray());
	}

	[Fact]
	public void KeyboardTypesWithOneShotShiftAndTheNumberPad()
	{
		List<string> l = new List<string>(Keys.Type("ab"));
		l.Add(Keys.Shift);
		l.AddRange(Keys.Type("cd"));
		// On the number pad, 69,597 gives "1", 474,693 gives "0" and 172,795 gives ",". After
		// Shift, 273,795 gives "?" and 373,795 gives "'", which builds "10,?'" in the expected
		// text.
		l.AddRange(new[] { Keys.Swap, "tap 69 597", "tap 474 693", "tap 172 795", Keys.Shift, "tap 273 795", "tap 373 795", Keys.Swap });
		l.AddRange(Keys.Type(" e"));
		string sOut = Typed(l.ToArray());
		Assert.Equal("AbCd10,?' e", Display(sOut));
		List<string> counter = Game.LastLook(sOut).Where(s => s.StartsWith("gui DrawTexture ttCharCounter")).Select(s => s.Split(' ')[2]).ToList();
		// The first three counter textures spell 011, the length of "AbCd10,?' e". The last three
		// spell 126, the upper limit tested below.
		Assert.Equal(new[] { "ttCharCounter[0]", "ttCharCounter[1]", "ttCharCounter[1]", "ttCharCounter[10]", "ttCharCounter[1]", "ttCharCounter[2]", "ttCharCounter[6]" }, counter);
	}

	[Fact]
	public void KeyboardHiddenOnTheNumberPadOpensOnTheLetterPad()
	{
		// Hide is pressed on the number pad. After reopening, the letter pad's keys must be drawn:
		// Shift's tap at 40,795 falls in 0,750,89.6,90, and backspace's tap at 590,795 falls in
		// the RepeatButton at 544,750,108.8,90.
		string sOut = Typed(Keys.Swap, Keys.Hide, "wait 20", Keys.TypeWriter, Keys.Open);
		Assert.True(Game.Shows(sOut, "gui Button \"\" 0,750,89.6,90"));
		Assert.True(Game.Shows(sOut, "gui RepeatButton \"\" 544,750,108.8,90"));
	}

	[Fact]
	public void BackspaceRepeatsWhileHeldAndClearEmpties()
	{
		List<string> l = new List<string>(Keys.Type("abcdefgh"));
		l.Add(Keys.Backspace);
		// The tap leaves "Abcdefg". Thirty held frames then remove four more to leave "Abc", so
		// the script deletes less often than RepeatButton's every-frame true.
		l.Add("hold 590 795 30");
		l.Add("look");
		l.Add(Keys.Clear);
		string sOut = Typed(l.ToArray());
		// Cutting at the first "\nend look" keeps only the look taken before Clear. Last then
		// picks the latest Box in it.
		Assert.Equal("Abc", sOut.Split("\nend look")[0].Split('\n').Last(s => s.StartsWith("gui Box ")).Split('"')[1]);
		Assert.Equal("", Display(sOut));
	}

	[Fact]
	public void DoneAcceptsFourTo126Characters()
	{
		// Three letters must show the too-short picture and 127 spaces the too-long one. This
		// brackets the accepted range of 4 to 126.
		Assert.True(Game.Shows(Typed(Keys.Type("abc").Append(Keys.Done).Append("wait 2").ToArray()), "gui DrawTexture ttFShort"));
		Assert.True(Game.Shows(Typed(Enumerable.Repeat(Keys.Space, 127).Append(Keys.Done).Append("wait 2").ToArray()), "gui DrawTexture ttFLong"));
		using (Service service = new Service())
		{
			string sOut = Game.Run(2, Build.NewDevice(), service, Keys.Send("abcd").Append("wait 50").Append("look").ToArray());
			Assert.False(Game.Shows(sOut, "gui DrawTexture ttFShort"));
			Assert.Contains("msg -> 1&", service.Log);
			sOut = Game.Run(2, Build.NewDevice(), service, Keys.Create, Keys.TypeWriter, Keys.Open, string.Join("\n", Enumerable.Repeat(Keys.Space, 126)), Keys.Done, "wait 50", "look");
			Assert.False(Game.Shows(sOut, "gui DrawTexture ttFLong"));
			// Split(...).Length - 1 counts occurrences. Two means the 4-character text and the
			// 126-space text were both sent.
			Assert.Equal(2, service.Log.Split("msg -> 1&").Length - 1);
		}
	}

	static void LoadGame()
	{
		// Sets the device folder before anything reads it. SystemInfo.sFolder rereads
		// UNITY_DEVICE_DIR on each access, but the device id and PlayerPrefs are cached after
		// first use.
		System.Environment.SetEnvironmentVariable("UNITY_DEVICE_DIR", Build.NewDevice());
		EngineHost.SetScreen(640, 960);
		EngineHost.SceneBuilder = Scenes.Build;
		EngineHost.LoadScene(2);
	}

	/// <summary>As in Unity, the tab's button answers on the tap's last frame, so no later touch re-stacks the list.</summary>
	[Fact]
	public void ReceivedTabShowsItsStripsStacked()
	{
		LoadGame();
		// One frame with no touches runs before the menu is switched directly on Manager's Menu
		// component.
		EngineHost.Frame(new List<Touch>());
		GameObject.Find("Manager").GetComponent<Menu>().ChangeMenu(Menu.eMenus.Karma);
		// The y value is 960-96 because Touch positions count from the bottom. GUI.Take flips it
		// to 96 from the top, the same point as the tap 448 96 used for the Received tab.
		EngineHost.Frame(new List<Touch> { new Touch { position = new Vector2(448, 960 - 96), phase = TouchPhase.Began } });
		EngineHost.Frame(new List<Touch>());
		Assert.Contains("gui Box ttFortuneStrip 64,307.2,512,109.4", EngineHost.Look());
	}

	[Theory]
	[InlineData(42, "ttGoldNumbers[0] ttGoldNumbers[0] ttGoldNumbers[4] ttGoldNumbers[2] ttUpArrow")]
	[InlineData(12345, "ttBlank ttGoldNumbers[1] ttGoldNumbers[2] ttGoldNumbers[10] ttUpArrow")]
	[InlineData(123456, "ttGoldNumbers[1] ttGoldNumbers[2] ttGoldNumbers[3] ttGoldNumbers[10] ttUpArrow")]
	[InlineData(-7, "ttBlank ttBlank ttGoldNumbers[11] ttGoldNumbers[7] ttDownArrow")]
	[InlineData(-42, "ttBlank ttGoldNumbers[11] ttGoldNumbers[4] ttGoldNumbers[2] ttDownArrow")]
	[InlineData(-420, "ttGoldNumbers[11] ttGoldNumbers[4] ttGoldNumbers[2] ttGoldNumbers[0] ttDownArrow")]
	public void KarmaDigitsFollowEachRange(int nKarma, string sTextures)
	{
		LoadGame();
		CScrollBtn btn = new CScrollBtn();
		btn.UpdateKarma(nKarma);
		// Positive values end in ttUpArrow and negative ones in ttDownArrow. Short values are
		// padded, with zeros for 42 and with blanks for the negatives, such as two blanks for -7
		// and one for -42.
		Assert.Equal(sTextures, string.Join(" ", btn.ttKarma.Select(t => t.name)));
	}

	[Fact]
	public void EverySoundPlaysAndMuteSilencesThem()
	{
		LoadGame();
		AudioManager cAudio = GameObject.Find("AudioManager").GetComponent<AudioManager>();
		foreach (AudioManager.eSounds e in System.Enum.GetValues(typeof(AudioManager.eSounds)))
			cAudio.PlaySound(e, 0, false);
		// Expects 13 sound lines at volume 1, one for each eSounds value the loop played.
		Assert.Equal(13, EngineHost.Look().Count(s => s.StartsWith("sound ") && s.EndsWith(" volume 1")));
		cAudio.MuteAll();
		Assert.Equal(13, EngineHost.Look().Count(s => s.StartsWith("sound ") && s.EndsWith(" volume 0")));
		cAudio.UnmuteAll();
		// Unmuting restores the volume without stopping playback, so CRACK is still playing.
		Assert.True(cAudio.IsSoundPlaying(AudioManager.eSounds.CRACK));
		Assert.Equal(13, EngineHost.Look().Count(s => s.EndsWith(" volume 1")));
	}
}
