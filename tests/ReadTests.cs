// Reading, voting, reporting and sharing a fortune (the reading issue), with the service stand-in.
using System.Linq;
using Xunit;

public class ReadTests
{
	const string Continue = "tap 590 300", Report = "tap 587 907", Home = "tap 50 907";

	[Fact]
	public void ReadingAFortuneVotesOnceAndMarksItRead()
	{
		using (Service service = new Service())
		{
			string sDevice = Build.NewDevice();
			// Like is sent twice and Dislike once after it. The log must still show one "fortune
			// 4" line with one like and no dislike, so only the first vote counts.
			string sOut = Game.Run(2, sDevice, service, ServiceTests.ToText.Concat(new[] { "look", ServiceTests.Like, "wait 3", "look", ServiceTests.Like, ServiceTests.Dislike, "wait 3", Continue, "wait 30", "look" }).ToArray());
			Game.NoException(sOut);
			string[] aLooks = sOut.Split("end look");
			Assert.Contains("gui Box \"Patience is a tree with bitter roots and sweet fruit.\"", aLooks[0]);
			Assert.Contains("sound GONG_UP", aLooks[1]);
			// The slider position is printed by Vector3.ToString, with commas and at most two
			// decimals.
			Assert.Contains("object goSlider at -3.9,-1.57", aLooks[1]);
			Assert.Contains("fortune 4: likes 1, dislikes 0, reports 0", service.Log);
			Assert.Single(service.Log.Split('\n'), s => s.StartsWith("fortune 4:"));
			Assert.Contains("gui DrawTexture ttNoRead", aLooks[2]);
			Assert.Contains("etcetera: badge 0", sOut);
			// rf0 holds a string pref, hence PlayerPrefs' "s:" prefix; its comma-separated fields
			// end with the fortune text.
			Assert.Contains("\"rf0\":\"s:0,4,0,1,Patience is a tree with bitter roots and sweet fruit.\"", ServiceTests.Prefs(sDevice));
		}
	}

	[Fact]
	public void ReportGoesThroughTheAlertAndHomeReturns()
	{
		using (Service service = new Service())
		{
			string[] aPush = { "wait 2", "push hello", "wait 2" };
			// The first Report is answered Back and the second Report, so the service must log
			// exactly one report for fortune 4.
			string sOut = Game.Run(2, Build.NewDevice(), service, aPush.Concat(ServiceTests.ToText).Concat(new[] { Report, "wait 2", "look", "alert Back", Report, "alert Report", Home, "wait 2", "look", ServiceTests.Read, "wait 2", "look" }).ToArray());
			Game.NoException(sOut);
			string[] aLooks = sOut.Split("end look");
			Assert.Contains("alert Report: Do you wish to report this fortune? [Back] [Report]", aLooks[0]);
			Assert.Single(service.Log.Split('\n'), s => s.StartsWith("fortune 4:"));
			Assert.Contains("fortune 4: likes 0, dislikes 0, reports 1", service.Log);
			Assert.Contains("gui Box \"Unread 1\"", aLooks[1]);
			// The next cookie shows no text before it is cracked.
			Assert.DoesNotContain("gui Box \"Patience", aLooks[2]);
		}
	}

	[Fact]
	public void SharingSignsInOnceThenPosts()
	{
		using (Service service = new Service())
		{
			string sOut = Game.Run(2, Build.NewDevice(), service, ServiceTests.ToText.Concat(new[] { "tap 48 451", "wait 2", "look", "tap 448 480", "tap 48 547", "tap 192 480", "tap 48 547", "tap 448 480", "wait 2" }).ToArray());
			Game.NoException(sOut);
			Assert.True(Game.Shows(sOut, "gui DrawTexture ttPostFB"));
			Assert.Contains("facebook: post \"Patience is a tree with bitter roots and sweet fruit.\"", sOut);
			// The taps pass the share buttons more than once, yet sign-in may be logged only once.
			Assert.Single(sOut.Split('\n'), s => s == "twitter: signed in");
			// The trailing space after the text shows the Twitter post carries more after the
			// fortune, unlike the Facebook post, which is matched up to its closing quote.
			Assert.Single(sOut.Split('\n'), s => s.StartsWith("twitter: post \"Patience is a tree with bitter roots and sweet fruit. "));
		}
	}
}
