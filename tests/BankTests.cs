// Fortunes survive a restart (FortuneBank): each run ends, and the next one loads a new bank.
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class BankTests
{
	/// <summary>
	/// Both are taps in top-left GUI pixels. ReceivedTab at 448,96 is the point GameTests feeds as
	/// a raw touch at 448, 960-96, because GUI.Take flips y.
	/// </summary>
	const string Home = "tap 50 900", ReceivedTab = "tap 448 96";

	[Fact]
	public void EverySentFortuneKeepsItsOwnRecord()
	{
		using (Service service = new Service())
		{
			string sDevice = Build.NewDevice();
			// The second fortune starts from the writing screen rather than the menu, so Keys.Send
			// cannot be reused for it; only the keyboard is reopened and Done is added by hand.
			List<string> l = new List<string>(Keys.Send("first one")) { "tap 320 100", "wait 2", Keys.TypeWriter, Keys.Open };
			l.AddRange(Keys.Type("second one"));
			l.AddRange(new[] { Keys.Done, "wait 20", "tap 320 100", "wait 2", Home, "wait 2", ServiceTests.Karma, "wait 3" });
			Game.NoException(Game.Run(2, sDevice, service, l.ToArray()));
			string sOut = Game.Run(2, sDevice, service, ServiceTests.Karma, "wait 3", "look");
			Game.NoException(sOut);
			// Keys.Type taps lower-case keys, yet the boxes read "Second one" and "First one". The
			// keyboard's one-shot shift capitalises the first letter, as "AbCd" in GameTests
			// shows.
			Assert.True(Game.Shows(sOut, "gui Box \"Second one\""));
			Assert.True(Game.Shows(sOut, "gui Box \"First one\""));
		}
	}

	[Fact]
	public void ReceivedKarmaRefreshesForAFortuneOfThisSession()
	{
		using (Service service = new Service())
		{
			string sDevice = Build.NewDevice();
			string sOut = Game.Run(2, sDevice, service, ServiceTests.ToText.Concat(new[] { ServiceTests.Like, "wait 3", "tap 590 300", "wait 30", "tap 320 480", "wait 2", ServiceTests.Karma, "wait 3", ReceivedTab, "wait 2", "look" }).ToArray());
			Game.NoException(sOut);
			Assert.Contains("etcetera: badge 0", sOut.Substring(sOut.IndexOf("RFortunes:")));
			// Four lines past the first "Patience" box in the last look, field 2 is a texture
			// name; the assert expects gold digit 1 there.
			Assert.Equal("ttGoldNumbers[1]", Game.LastLook(sOut).SkipWhile(s => !s.StartsWith("gui Box \"Patience")).ElementAt(4).Split(' ')[2]);
			sOut = Game.Run(2, sDevice, service, ServiceTests.Read, "wait 2", "look");
			Assert.True(Game.Shows(sOut, "gui DrawTexture ttNoRead"));
		}
	}

	[Fact]
	public void AFortuneWithCommasComesBackWhole()
	{
		using (Service service = new Service())
		{
			string sDevice = Build.NewDevice();
			// Keys.Type swaps to the number pad for each comma and back, so the sent text really
			// holds commas and must come back in one piece.
			Game.NoException(Game.Run(2, sDevice, service, Keys.Send("one, two, three")));
			string sOut = Game.Run(2, sDevice, service, ServiceTests.Karma, "wait 3", "look");
			Game.NoException(sOut);
			Assert.True(Game.Shows(sOut, "gui Box \"One, two, three\""));
		}
	}
}
