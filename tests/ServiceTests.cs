// The jobs that talk to the web service (its stand-in runs for each test): the first fortune, the
// karma and its change, sending, the Karma screen's refresh and push notifications.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class ServiceTests
{
	public const string Read = "tap 320 380", Cookie = "tap 350 800", Swipe = "drag 3 400 450 -30 0", Like = "tap 80 700", Dislike = "tap 560 700", Karma = "tap 320 610";

	/// <summary>From the main menu to the fortune's text on the Read screen.</summary>
	public static readonly string[] ToText = { Read, "wait 2", Cookie, "wait 20", Swipe, "wait 30" };

	public static string Prefs(string sDevice) { return File.ReadAllText(Path.Combine(sDevice, "playerprefs.json")); }

	/// <summary>Another phone reads the newest fortune it is given and votes on it.</summary>
	static void OtherPlayerVotes(Service service, string sVote)
	{
		Game.NoException(Game.Run(2, Build.NewDevice(), service, ToText.Append(sVote).Append("wait 3").ToArray()));
	}

	[Fact]
	public void NewPlayerGetsAFirstFortune()
	{
		using (Service service = new Service())
		{
			string sOut = Game.Run(2, Build.NewDevice(), service, "wait 2", "look");
			Game.NoException(sOut);
			Assert.True(Game.Shows(sOut, "gui Box \"Unread 1\""));
			Assert.Contains("getFirstFortune -> Patience is a tree", service.Log);
		}
	}

	[Fact]
	public void KarmaShowsItsChangeAfterAnotherPlayerLikes()
	{
		using (Service service = new Service())
		{
			string sDevice = Build.NewDevice();
			Game.NoException(Game.Run(2, sDevice, service, Keys.Send("hello there")));
			OtherPlayerVotes(service, Like);
			string sOut = Game.Run(2, sDevice, service, "wait 2", "look");
			Game.NoException(sOut);
			Assert.True(Game.Shows(sOut, "gui Box \"Karma 1 (1)\""));
			Assert.True(Game.Shows(sOut, "gui DrawTexture ttUpArrow"));
		}
	}

	[Fact]
	public void SendingSavesBothFortunesAndTheSameTextIsRejected()
	{
		using (Service service = new Service())
		{
			string sDevice = Build.NewDevice();
			List<string> l = new List<string>(Keys.Send("hello there")) { "look", "tap 320 100", "wait 2", "look", Keys.TypeWriter, Keys.Open };
			l.AddRange(Keys.Type("hello there"));
			l.AddRange(new[] { Keys.Done, "wait 3", "look" });
			string sOut = Game.Run(2, sDevice, service, l.ToArray());
			Game.NoException(sOut);
			string[] aLooks = sOut.Split("end look");
			Assert.Contains("object SentCookie(Clone)", aLooks[0]);
			Assert.Contains("sound WRITE", aLooks[0]);
			Assert.DoesNotContain("object SentCookie(Clone)", aLooks[1]);
			Assert.Contains("alert Fortune Rejected", aLooks[2]);
			Assert.Contains("\"sf0\":\"s:0,5,0,0,Hello there\"", Prefs(sDevice));
			Assert.Contains("\"rf1\":\"s:1,3,0,0,The cookie you crack today holds tomorrow's luck.\"", Prefs(sDevice));
		}
		// With no service the post fails, and shows as rejected.
		Assert.True(Game.Shows(Game.Run(2, Build.NewDevice(), null, Keys.Send("hello there").Append("look").ToArray()), "alert Fortune Rejected"));
	}

	[Fact]
	public void KarmaScreenRefreshesFromTheService()
	{
		using (Service service = new Service())
		{
			string sDevice = Build.NewDevice();
			Game.NoException(Game.Run(2, sDevice, service, Keys.Send("hello there")));
			OtherPlayerVotes(service, Dislike);
			string sOut = Game.Run(2, sDevice, service, Karma, "wait 2", "look");
			Game.NoException(sOut);
			List<string> look = Game.LastLook(sOut);
			int i = look.FindIndex(s => s.StartsWith("gui Box \"Hello there\""));
			Assert.Equal("ttBlank ttBlank ttGoldNumbers[11] ttGoldNumbers[1] ttDownArrow", string.Join(" ", look.Skip(i + 1).Take(5).Select(s => s.Split(' ')[2])));
			// The phone's fortunes are gone, its id stays: the service's lists name fortunes it no longer holds.
			File.Delete(Path.Combine(sDevice, "playerprefs.json"));
			sOut = Game.Run(2, sDevice, service, Karma, "wait 2");
			Game.NoException(sOut);
			Assert.Contains("etcetera: badge", sOut.Substring(sOut.IndexOf("RFortunes:")));
		}
	}

	[Fact]
	public void PushNotificationBringsAnUnreadFortune()
	{
		using (Service service = new Service())
		{
			string sDevice = Build.NewDevice();
			string sOut = Game.Run(2, sDevice, service, "wait 2", "push hello", "wait 2", "look");
			Game.NoException(sOut);
			Assert.True(Game.Shows(sOut, "gui Box \"Unread 2\""));
			Assert.Contains("\"rf1\":\"s:1,3,0,0,The cookie you crack today holds tomorrow's luck.\"", Prefs(sDevice));
		}
	}
}
