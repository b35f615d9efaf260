using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Presents and ads (the welcome-back gift, the balloon and its video box, the interstitial, the banner)
public class PresentTests
{
	static PigManager Pm() { return Play.Get<PigManager>("Character"); }

	// the boxes that PigManager holds, shown or not
	static PresentBox Box(string name)
	{
		string field = name == "GiftBox" ? "_gift_box" : name == "InterstitialBox" ? "_interstitial_gift_box" : "_video_gift_box";
		return (PresentBox)typeof(PigManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Pm());
	}

	// the happies its speech balloon shows
	static string Text(PresentBox box)
	{
		return ((TextMesh)typeof(PresentBox).GetField("_happy_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box)).text;
	}

	// PigManager keeps its clocks in private fields; a test moves them on instead of waiting
	static void SetField(object o, string name, object value)
	{
		o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
	}

	// the last pause (or quit) as if it were that many seconds ago
	static void PausedAgo(int seconds)
	{
		PlayerPrefs.SetString("KEY_PAUSE_TIME", (DateTime.Now.Ticks - seconds * 10000000L).ToString());
	}

	// the game quit, and is started again that many seconds later
	static Play StartedLater(Play p, int seconds)
	{
		p.host.Quit();
		PausedAgo(seconds);
		PlayerPrefs.Save();
		return p.Restart();
	}

	[Fact]
	public void AGiftWaitsAfterTimeAwayAndATapGivesItsHappies()
	{
		Play p = Play.After(0, 0, 0);
		p.Run("wait 50");
		using (p = StartedLater(p, 100))
		{
			p.Run("wait 100");
			int gift = p.d.HappyByElapse(30);                     // more than a minute away counts as 30 s
			Assert.True(gift > 0);
			PresentBox box = Box("GiftBox");
			Assert.Equal(PresentBox.eBOX_STATE.GIFT_NORMAL, box._box_state);
			Assert.Equal("♥" + gift, Text(box));
			Assert.Equal(gift, PlayerPrefs.GetInt("KEY_WELCOME_BACK_GIFT"));
			Assert.Contains("[RESTART] elapse_time=", p.output.ToString());

			int before = p.d.happy_point;
			p.Run("tap GiftBox");
			Assert.Equal(0, PlayerPrefs.GetInt("KEY_WELCOME_BACK_GIFT"));
			p.Run("wait 200");
			Assert.Contains("\"HAPPY!\\n+♥" + gift + "\"", p.output.ToString() + p.host.Look());
			Assert.True(p.d.happy_point >= before + gift);
			Assert.False(box.gameObject.activeSelf);
			p.Clean();
		}
	}

	// paused and resumed: nothing within 10 s; then 10 s worth halved, 30 s, 2 min after 12 h, 5 min after a day; the
	// hearts fly up to 5 s from the farthest box before it goes
	[Fact]
	public void TheGiftIsSizedByTheTimeAway()
	{
		using (Play p = Play.After(0, 0, 0))
		{
			p.Run("wait 50");
			int[] away = { 8, 40, 100, 13 * 3600, 25 * 3600 };
			int[] gift = { 0, p.d.HappyByElapse(10) / 2, p.d.HappyByElapse(30), p.d.HappyByElapse(120), p.d.HappyByElapse(300) };
			for (int i = 0; i < away.Length; i++)
			{
				p.Run("pause");
				PausedAgo(away[i]);
				p.Run("resume", "wait 60");
				PresentBox box = Box("GiftBox");
				if (gift[i] == 0)
				{
					Assert.False(box.gameObject.activeSelf);
					continue;
				}
				Assert.Equal("♥" + gift[i], Text(box));
				Assert.Equal(gift[i], p.d.welcome_back_gift);
				p.Run("tap GiftBox", "wait 300");
				Assert.False(box.gameObject.activeSelf);
				Assert.Equal(0, p.d.welcome_back_gift);
			}
			p.Clean();
		}
	}

	// a gift not tapped comes back at the next start with the same happies, however soon; before the sow's first node
	// there is no gift at all
	[Fact]
	public void AGiftNotTappedComesBackAndNoneBeforeTheFirstNode()
	{
		Play p = Play.After(0, 0, 0);
		p.Run("wait 50");
		p = StartedLater(p, 100);
		p.Run("wait 100");
		int gift = p.d.welcome_back_gift;
		Assert.True(gift > 0);
		p = p.Restart();
		using (p)
		{
			p.Run("wait 100");
			Assert.Equal(PresentBox.eBOX_STATE.GIFT_NORMAL, Box("GiftBox")._box_state);
			Assert.Equal("♥" + gift, Text(Box("GiftBox")));
			p.Clean();
		}

		p = Play.After();
		p.Run("wait 50");
		using (p = StartedLater(p, 100))
		{
			p.Run("wait 100");
			Assert.False(Box("GiftBox").gameObject.activeSelf);
			Assert.Equal(0, p.d.welcome_back_gift);
			p.Clean();
		}
	}

	// the video cycle (180 s of play) loads a video; the balloon floats across; its box plays the video when tapped
	// and opens with its happies, and the box is won
	[Fact]
	public void TheBalloonBringsABoxWhoseVideoOpensIt()
	{
		using (Play p = Play.After(0, 0, 0, 0, 0, 2))
		{
			p.Run("wait 50");
			SetField(Pm(), "_elaspe_time", 179.9f);
			p.Run("wait 10");
			Assert.Contains("[OINK] <videoAdLoaded>", p.output.ToString());
			Balloon balloon = Play.Get<Balloon>("Balloon");
			Assert.Equal(Balloon.eSTATE.NORMAL, balloon._state);
			p.Run("tap Balloon");                                    // still off the screen's edge: nothing
			Assert.Equal(Balloon.eSTATE.NORMAL, balloon._state);
			p.Run("wait 800", "tap Balloon", "wait 100");
			Assert.NotEqual(Balloon.eSTATE.NORMAL, balloon._state);
			PresentBox box = Box("PresentBox");
			Assert.Equal(PresentBox.eBOX_STATE.VIDEO_NORMAL, box._box_state);
			Assert.Equal(Data.eBOX.T2, box._box);
			int happies = p.d.HappyByElapse(150);
			Assert.Equal("♥" + happies, Text(box));

			int before = p.d.happy_point;
			p.Run("tap PresentBox", "wait 5");
			Assert.Contains("[OINK] <videoAdPlayed>", p.output.ToString());
			Assert.Equal(1, PlayerPrefs.GetInt("KEY_PRESENT_BOX_1"));
			p.Run("wait 300");
			Assert.True(p.d.happy_point >= before + happies);
			Assert.False(box.gameObject.activeSelf);
			Assert.False(Pm()._icon[3].running);                     // the collection needs all four seasons too
			p.Clean();
		}
	}

	// without the sow's node (0,0,2) a loaded video brings no balloon; a box left unopened goes after a minute
	[Fact]
	public void NoBalloonBeforeItsNodeAndAnUnopenedBoxLeaves()
	{
		using (Play p = Play.After(0, 0, 0))
		{
			p.Run("wait 50");
			Pm().LoadVideo();
			p.Run("wait 10");
			Assert.Contains("[OINK] <videoAdLoaded>", p.output.ToString());
			Assert.Null(GameObject.Find("Balloon"));
		}
		using (Play p = Play.After(0, 0, 0, 0, 0, 2))
		{
			p.Run("wait 50");
			Pm().LoadVideo();
			p.Run("wait 800", "tap Balloon", "wait 100");
			PresentBox box = Box("PresentBox");
			Assert.Equal(PresentBox.eBOX_STATE.VIDEO_NORMAL, box._box_state);
			p.Run("wait 2800");
			Assert.True(box.gameObject.activeSelf);
			p.Run("wait 200");
			Assert.False(box.gameObject.activeSelf);
			Assert.Equal(0, PlayerPrefs.GetInt("KEY_PRESENT_BOX_1"));
			Assert.DoesNotContain("<PlayVideo>", p.output.ToString());
			p.Clean();
		}
	}

	// on a network whose ads fail, the box's video fails to play: the box is not won and the sound is started again
	// as it was before the video
	[Fact]
	public void AVideoThatFailsToPlayWinsNoBoxAndBringsTheSoundBack()
	{
		using (Play p = Play.After(0, 0, 0, 0, 0, 2).Restart("--ads-fail"))
		{
			p.Run("wait 50");
			Pm().LoadVideo();
			p.Run("wait 800", "tap Balloon", "wait 100", "tap PresentBox", "wait 5");
			Assert.Contains("[OINK] <videoAdFailedToPlay>", p.output.ToString());
			Assert.Contains("Character : AudioRestart", p.output.ToString());
			Assert.Equal(1, p.d.volume);
			Assert.Equal(0, PlayerPrefs.GetInt("KEY_PRESENT_BOX_1"));
			p.Clean();
		}
	}

	// the second box won with all four seasons mastered raises the collection icon
	[Fact]
	public void TheSecondBoxWithAllSeasonsRaisesTheCollectionIcon()
	{
		using (Play p = Play.After(0, 0, 0, 0, 0, 2, 0, 15, 0, 0, 15, 1, 0, 15, 2, 0, 15, 3))
		{
			p.Run("wait 50");
			Assert.False(Pm()._icon[3].running);
			Pm().LoadVideo();
			p.Run("wait 800", "tap Balloon", "wait 100", "tap PresentBox", "wait 300");
			Assert.Equal(1, p.d.present_box[(int)Data.eBOX.T2]);
			Assert.True(Pm()._icon[3].running);
			p.Run("tap Icon_4", "wait 100");
			Assert.Equal(PigManager.eTAB.MODE_4, Pm()._tab);
			p.Clean();
		}
	}

	static void ChangeTabs(Play p, int n)
	{
		for (int i = 0; i < n; i++) p.Run(Pm()._tab == PigManager.eTAB.MODE_1 ? "tap Icon_2" : "tap Icon_1", "wait 30");
	}

	// tab changes count up once (0,3,0) is mastered; the 13th loads an interstitial, the 16th shows it (a minute after
	// the last); its thank-you box gives its happies when tapped
	[Fact]
	public void TabChangesShowAnInterstitialAndItsBoxGivesHappies()
	{
		using (Play p = Play.After(0, 0, 0, 0, 3, 0))
		{
			p.Run("wait 50");
			ChangeTabs(p, 13);
			Assert.Equal(13, PlayerPrefs.GetInt("KEY_INTERSTITIAL"));
			Assert.Contains("[OINK] <interstitialAdLoaded>", p.output.ToString());
			SetField(Pm(), "_interstitial_prev_time", DateTime.Now.Ticks - 61 * 10000000L);
			ChangeTabs(p, 2);
			Assert.DoesNotContain("<interstitialAdShowed>", p.output.ToString());
			ChangeTabs(p, 1);
			Assert.Contains("[OINK] <interstitialAdShowed>", p.output.ToString());
			Assert.Equal(0, PlayerPrefs.GetInt("KEY_INTERSTITIAL"));
			p.Run("wait 60");
			PresentBox box = Box("InterstitialBox");
			int gift = p.d.HappyByElapse(5) > 0 ? p.d.HappyByElapse(5) : p.d.HappyByElapse(10);
			Assert.Equal(PresentBox.eBOX_STATE.GIFT_NORMAL, box._box_state);
			Assert.Equal("♥" + gift, Text(box));
			Assert.Equal(gift, PlayerPrefs.GetInt("KEY_INTERSTITIAL_GIFT"));

			int before = p.d.happy_point;
			p.Run("tap InterstitialBox", "wait 200");
			Assert.Equal(0, PlayerPrefs.GetInt("KEY_INTERSTITIAL_GIFT"));
			Assert.True(p.d.happy_point >= before + gift);
			Assert.False(box.gameObject.activeSelf);
			p.Clean();
		}
	}

	// no counting before (0,3,0); within a minute of the last one none is shown; the count is kept across starts and,
	// with nothing loaded, goes back to 12 so that the next change loads again; a thank-you box not tapped comes back
	[Fact]
	public void TheInterstitialCountWaitsForItsNodeItsMinuteAndItsLoad()
	{
		using (Play p = Play.After(0, 0, 0))
		{
			p.Run("wait 50");
			ChangeTabs(p, 3);
			Assert.Equal(0, PlayerPrefs.GetInt("KEY_INTERSTITIAL"));
		}

		Play q = Play.After(0, 0, 0, 0, 3, 0);
		q.Run("wait 50");
		ChangeTabs(q, 16);                                           // loaded, but this start is not a minute old
		Assert.Equal(16, PlayerPrefs.GetInt("KEY_INTERSTITIAL"));
		Assert.DoesNotContain("<interstitialAdShowed>", q.output.ToString());
		q = q.Restart();                                             // the load is not kept
		q.Run("wait 50");
		Assert.Equal(16, q.d.interstitial_count);
		ChangeTabs(q, 1);
		Assert.Equal(12, PlayerPrefs.GetInt("KEY_INTERSTITIAL"));
		ChangeTabs(q, 1);
		Assert.Contains("[OINK] <interstitialAdLoaded>", q.output.ToString());
		SetField(Pm(), "_interstitial_prev_time", DateTime.Now.Ticks - 61 * 10000000L);
		ChangeTabs(q, 3);
		Assert.Contains("[OINK] <interstitialAdShowed>", q.output.ToString());
		q.Run("wait 60");
		int gift = q.d.interstitial_gift;
		Assert.True(gift > 0);
		q = q.Restart();
		using (q)
		{
			q.Run("wait 60");
			Assert.Equal(PresentBox.eBOX_STATE.GIFT_NORMAL, Box("InterstitialBox")._box_state);
			Assert.Equal("♥" + gift, Text(Box("InterstitialBox")));
			q.Clean();
		}
	}

	static int Count(string s, string what)
	{
		int n = 0;
		for (int i = s.IndexOf(what); i >= 0; i = s.IndexOf(what, i + 1)) n++;
		return n;
	}

	// the banner: once when the opening ends (not before), 2 s after the consent form's answer, and 2 s after the
	// start of a saved game
	[Fact]
	public void TheBannerShowsWhenTheOpeningEndsAndAfterAConsentChange()
	{
		Play p = new Play();
		p.Run("wait 5");
		p.d.SetOpening(Data.eOPENING.AFTER_ICON);
		p.d.Save();
		p = p.Restart("--eea");
		using (p)
		{
			p.Run("wait 250");
			Assert.Equal(0, Count(p.output.ToString(), "WebMediator.ShowBanner"));
			p.Run("tap Skip(Clone)", "wait 20");
			Assert.Equal(Data.eOPENING.OFF, p.d.opening);
			Assert.Equal(1, Count(p.output.ToString(), "WebMediator.ShowBanner"));

			p.Run("tap Icon_5", "wait 100", "tap optout", "wait 90");
			Assert.Contains("[OINK] <changedConsentState>", p.output.ToString());
			Assert.Equal(1, Count(p.output.ToString(), "WebMediator.ShowBanner"));
			p.Run("wait 20");
			Assert.Equal(2, Count(p.output.ToString(), "WebMediator.ShowBanner"));
			p.Clean();
		}
		using (p = p.Restart())                                      // a saved game: 2 s after the start's answer
		{
			p.Run("wait 90");
			Assert.Equal(0, Count(p.output.ToString(), "WebMediator.ShowBanner"));
			p.Run("wait 20");
			Assert.Equal(1, Count(p.output.ToString(), "WebMediator.ShowBanner"));
			p.Clean();
		}
	}
}
