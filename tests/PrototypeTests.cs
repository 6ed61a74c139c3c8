// The prototype scene (Gameplay, scene 1), with the service stand-in.
using System.Linq;
using Xunit;

public class PrototypeTests
{
	/// <summary>
	/// One finger starts at 200,500 moving -10,0 and another at 440,500 moving 10,0, so the two
	/// pull apart sideways.
	/// </summary>
	const string GetFortune = "tap 320 480", PullApart = "drag 25 200 500 -10 0 440 500 10 0";

	[Fact]
	public void PostPullApartReadVoteAndShare()
	{
		using (Service service = new Service())
		{
			// A first device posts "one, two"; the second, fresh device must then be handed that
			// text, commas and all.
			Game.NoException(Game.Run(1, Build.NewDevice(), service, GetFortune, "prompt one, two", PullApart, "wait 2"));
			string sOut = Game.Run(1, Build.NewDevice(), service, GetFortune, "look", "prompt mine", PullApart, "wait 2", "look", "tap 540 40", "tap 300 40", "tap 300 40", "tap 430 40", "tap 430 40", "wait 2", "look");
			Game.NoException(sOut);
			Assert.Contains("prompt Write a fortune!", sOut.Split("end look")[0]);
			Assert.Contains("gui Box \"one, two\"", sOut.Split("end look")[1]);
			Assert.Contains("fortune 5: likes 1, dislikes 0, reports 0", service.Log);
			Assert.Contains("twitter: post \"one, two\"", sOut);
			Assert.Contains("facebook: post \"one, two\"", sOut);
			Assert.True(Game.Shows(sOut, "gui Button \"Vote Up\""));
			// After the prompt is cancelled, the run must print no look output.
			Assert.DoesNotContain("end look", Game.Run(1, Build.NewDevice(), service, GetFortune, "cancel", "look"));
		}
		// With no service the post fails: the opened cookie ends in the error state.
		string sFailed = Game.Run(1, Build.NewDevice(), null, GetFortune, "prompt mine", PullApart, "wait 2");
		Game.NoException(sFailed);
		Assert.Contains("log: Error, Bad Fortune!", sFailed);
	}
}
