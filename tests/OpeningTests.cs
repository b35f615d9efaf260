// The first-run opening: from a fresh save through the title, the voice blocks and the two petting lessons
// to normal play; resuming at a saved stage; Skip; the Japanese first-mastery explanation; the Chinese voice sprites.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class OpeningTests
{
	static PigManager Pm() { return Play.Get<PigManager>("Character"); }

	static string VoiceText() { return Play.Get<TextMesh>("Voice(Clone)").text; }

	static bool Near(Color a, Color b)
	{
		return Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b) < 0.02f;
	}

	static void Pet(Play p, int n)
	{
		for (int i = 0; i < n; i++) p.Run("tap ParentPig", "wait 3");
	}

	// a fresh save with the title and the opening voice skipped: the petting lesson (HAPPY_POINT) is on
	static Play AtHappyPoint(params string[] args)
	{
		Play p = new Play(args);
		p.Run("wait 100", "tap Skip(Clone)", "wait 200", "tap Skip(Clone)", "wait 20");
		return p;
	}

	[Fact]
	public void WholeOpeningFromAFreshSaveToNormalPlay()
	{
		using (Play p = new Play())
		{
			p.Run("wait 100");
			Assert.NotNull(GameObject.Find("Title(Clone)"));
			Assert.False(Pm().running);
			p.Run("tap Skip(Clone)", "wait 200");                  // the title: the letters become bubbles, the sow is back
			Assert.Contains("Character : EndTitle --- False", p.output.ToString());
			p.Run("tap Skip(Clone)", "wait 20");                   // the opening voice
			Assert.Equal(Data.eOPENING.HAPPY_POINT, p.d.opening);
			Assert.Equal(3, PlayerPrefs.GetInt("KEY_OPENING"));
			Assert.Null(GameObject.Find("HappyPoint"));

			Pet(p, 10);
			Assert.Equal(10, p.d.happy_point);
			p.Run("wait 200");                                     // the counter's first appearance, then its lesson
			Assert.Equal(4, PlayerPrefs.GetInt("KEY_OPENING"));
			Assert.NotNull(GameObject.Find("HappyPoint"));
			Assert.True(Pm()._super_lock);
			p.Run("wait 100");
			Assert.Equal("Now you can see her happies.", VoiceText());
			Pet(p, 1);                                             // locked while the lesson is spoken
			Assert.Equal(10, p.d.happy_point);
			p.Run("tap Skip(Clone)", "wait 20");
			Assert.False(Pm()._super_lock);

			Pet(p, 20);
			Assert.Equal(30, p.d.happy_point);
			p.Run("wait 100");                                     // the icons' first appearance, then their lesson
			Assert.Equal(5, PlayerPrefs.GetInt("KEY_OPENING"));
			Assert.True(Pm()._icon[0].gameObject.activeSelf);
			Assert.True(Pm()._icon[5].gameObject.activeSelf);
			p.Run("tap Skip(Clone)", "wait 20");                   // Skip lies below Icon_6

			Assert.Equal(Data.eOPENING.OFF, p.d.opening);
			Assert.True(PlayerPrefs.HasKey("KEY_OPENING"));
			Assert.Equal(0, PlayerPrefs.GetInt("KEY_OPENING"));
			Assert.Null(Pm().GetComponent<Opening>());
			Assert.Null(GameObject.Find("Voice(Clone)"));
			Assert.Null(GameObject.Find("Skip(Clone)"));
			Assert.True(Pm().running);
			Assert.Contains("WebMediator.ShowBanner", p.output.ToString());
			Pet(p, 1);
			Assert.Equal(31, p.d.happy_point);
			p.Clean();
		}
	}

	// the title: the piglets suck at the teats of the lying sow, and each fades once its letter has shown; a Skip
	// before the last letter has shown leaves no letter on screen, and the unborn piglets are put away
	[Fact]
	public void TitlePigletsFeedAndFadeAndAnEarlySkipLeavesNoLetter()
	{
		using (Play p = new Play())
		{
			p.Run("wait 100");
			ParentPig sow = Play.Get<ParentPig>("ParentPig");
			LittlePig last = (LittlePig)sow._little_pig[Title.TITLE_MAX[(int)p.d.lang] - 1];
			Assert.Equal(ExObject.eSTATE.FEED, last._state);
			Assert.Same(last, sow._boobs._pigs[(int)last._feed_pos]);
			Assert.True(Vector2.Distance(last.PartsPos(Pig.ePARTS.NOSE), sow._boobs.GetBoobsCorrectPosition(last._feed_pos)) < 1f);
			string[] look = p.host.Look().Split('\n');
			Assert.Contains("feed_0@", System.Array.Find(look, l => l.StartsWith("LittlePig_1 ")));
			Assert.Contains("+white", System.Array.Find(look, l => l.StartsWith("LittlePig_1 ")));
			Assert.DoesNotContain("+white", System.Array.Find(look, l => l.StartsWith(last.name + " ")));

			p.Run("tap Skip(Clone)", "wait 400");
			Assert.DoesNotContain("openning_text", p.host.Look());
			Assert.DoesNotContain("LittlePig_", p.host.Look());
			Assert.Equal(0, sow._boobs._pigs_count);
			p.Clean();
		}
	}

	// the opening voice played through: its lines in order, the background colours, the demo button shown with
	// "The buttons..." and put away after the next lines; petting counts for nothing until it has ended
	[Fact]
	public void OpeningVoicePlaysItsLinesThenWaitsForPetting()
	{
		using (Play p = new Play())
		{
			p.Run("wait 100", "tap Skip(Clone)", "wait 60");
			Camera bg = Play.Get<Camera>("Camera_Background");
			List<string> lines = new List<string>();
			bool button_with_line = false, button_after = false, pink = false, green = false;
			for (int i = 0; i < 400 && p.d.opening != Data.eOPENING.HAPPY_POINT; i++)
			{
				p.Run("wait 15");
				string text = VoiceText();
				if (text != "" && (lines.Count == 0 || lines[lines.Count - 1] != text)) lines.Add(text);
				bool button = p.host.Look().Contains("\nOpButton [OpButton]");
				if (text == "The buttons...") button_with_line |= button;
				if (text == "It seems like...") button_after |= button;
				if (text == "is made of happies.") pink |= Near(bg.backgroundColor, PigManager.COLOR_TAB_2);
				if (text == "Give Pig and the piglets ") green |= Near(bg.backgroundColor, Utils.Color(174, 172, 0, 1));
				if (text == "Please...") Pet(p, 1);
			}
			Assert.Equal(20, lines.Count);
			Assert.Equal("Ahh, poor Pig.", lines[0]);
			Assert.Equal("First, pet Pig a bunch.", lines[19]);
			Assert.True(button_with_line);
			Assert.False(button_after);
			Assert.True(pink);
			Assert.True(green);
			Assert.Equal(0, p.d.happy_point);
			Assert.Equal(3, PlayerPrefs.GetInt("KEY_OPENING"));
			Assert.Null(GameObject.Find("Title(Clone)"));
			Pet(p, 1);
			Assert.Equal(1, p.d.happy_point);
			p.Clean();
		}
	}

	// quitting at each saved stage and starting again resumes there; quitting before the opening voice has ended
	// plays it all again
	[Fact]
	public void RestartResumesAtTheSavedStage()
	{
		Play p = new Play();
		p.Run("wait 100");
		p = p.Restart();
		p.Run("wait 100");
		Assert.Equal(Data.eOPENING.START, p.d.opening);
		Assert.NotNull(GameObject.Find("Title(Clone)"));
		p.Run("tap Skip(Clone)", "wait 200", "tap Skip(Clone)", "wait 20");
		Assert.Equal(3, PlayerPrefs.GetInt("KEY_OPENING"));

		p = p.Restart();                                           // HAPPY_POINT: the last line of the opening voice
		p.Run("wait 50");
		Assert.Null(GameObject.Find("Title(Clone)"));
		Assert.Equal("First, pet Pig a bunch.", VoiceText());
		Pet(p, 1);
		Assert.Equal(0, p.d.happy_point);
		p.Run("wait 400");
		Assert.Equal(Data.eOPENING.HAPPY_POINT, p.d.opening);
		Pet(p, 10);
		p.Run("wait 200");
		Assert.Equal(4, PlayerPrefs.GetInt("KEY_OPENING"));

		p = p.Restart();                                           // AFTER_HAPPY: the counter and its lesson
		p.Run("wait 250");
		Assert.NotNull(GameObject.Find("HappyPoint"));
		Assert.Equal(10, Play.Get<HappyManager>("HappyPoint")._current_happy_point);
		Assert.True(Pm()._super_lock);
		Assert.Equal("Now you can see her happies.", VoiceText());
		p.Run("tap Skip(Clone)", "wait 20");
		Pet(p, 20);
		p.Run("wait 100");
		Assert.Equal(5, PlayerPrefs.GetInt("KEY_OPENING"));

		p = p.Restart();                                           // AFTER_ICON: the icons and their lesson
		p.Run("wait 250");
		Assert.True(Pm()._icon[0].gameObject.activeSelf);
		Assert.True(Pm()._super_lock);
		Assert.Equal("The buttons you need\n for taking care of Pig are ready.", VoiceText());
		p.Run("tap Skip(Clone)", "wait 20");
		Assert.True(PlayerPrefs.HasKey("KEY_OPENING"));
		Assert.Equal(0, PlayerPrefs.GetInt("KEY_OPENING"));

		p = p.Restart();
		using (p)
		{
			p.Run("wait 50");
			Assert.Null(Pm().GetComponent<Opening>());
			Assert.True(Pm().running);
			Assert.Equal(30, p.d.happy_point);
			p.Clean();
		}
	}

	// Skip where there is no voice: during the title's bubbles, the first petting lesson (the counter appears at 10
	// and the lesson runs) and the second (the icons appear without 30 happies)
	[Fact]
	public void SkipHurriesTheTitleAndThePettingLessons()
	{
		using (Play p = new Play())
		{
			p.Run("wait 400");                                     // the letters are shown, their bubbles not yet
			p.Run("tap Skip(Clone)", "wait 30");
			Assert.Contains("Character : EndTitle --- False", p.output.ToString());
			p.Run("tap Skip(Clone)", "wait 20");

			Pet(p, 3);
			p.Run("tap Skip(Clone)", "wait 10");
			Assert.Equal(10, p.d.happy_point);
			Assert.Equal(10, PlayerPrefs.GetInt("KEY_HAPPY_POINT"));
			Assert.True(Pm()._super_lock);
			Assert.NotNull(GameObject.Find("HappyPoint"));
			p.Run("wait 200");
			Assert.Equal(4, PlayerPrefs.GetInt("KEY_OPENING"));
			p.Run("tap Skip(Clone)", "wait 20");                   // the lesson

			p.Run("tap Skip(Clone)", "wait 100");
			Assert.Equal(10, p.d.happy_point);
			Assert.Equal(5, PlayerPrefs.GetInt("KEY_OPENING"));
			Assert.True(Pm()._icon[0].gameObject.activeSelf);
			p.Run("tap Skip(Clone)", "wait 20");
			Assert.Equal(Data.eOPENING.OFF, p.d.opening);
			p.Clean();
		}
	}

	// mastering the first node: in Japanese the extra explanation plays after the sow stands up, with input locked
	// until its last line; in English nothing plays
	[Fact]
	public void FirstMasteryIsExplainedInJapaneseOnly()
	{
		foreach (string lang in new[] { "ja", "en" })
		{
			Play p = new Play(new[] { "--lang", lang });
			p.Run("wait 5");
			p.d.SetOpening(Data.eOPENING.OFF);
			p.d.AddHappyPoint(100);
			p.d.Save();
			p = p.Restart("--lang", lang);
			using (p)
			{
				p.Run("wait 50", "tap Icon_2", "wait 100", "tap CharacterButton", "wait 100", "tap Level", "wait 100", "tap Node");
				p.Run("wait 350");
				Assert.True(p.d.IsMaster(0, 0, 0));
				if (lang == "en")
				{
					Assert.Null(GameObject.Find("Voice(Clone)"));
					Assert.False(Pm()._super_lock);
					p.Clean();
					continue;
				}
				Assert.Equal(PigManager.eTAB.MODE_1, Pm()._tab);
				Assert.True(Pm()._super_lock);
				for (int i = 0; i < 40 && VoiceText() == ""; i++) p.Run("wait 10");
				Assert.Equal("わぁ、ブタさんが立ち上がりましたね", VoiceText());
				p.Run("tap Icon_2", "wait 5");
				Assert.Equal(PigManager.eTAB.MODE_1, Pm()._tab);
				for (int i = 0; i < 30 && GameObject.Find("Voice(Clone)") != null; i++) p.Run("tap Skip(Clone)", "wait 5");
				Assert.Null(GameObject.Find("Voice(Clone)"));
				Assert.Null(GameObject.Find("Skip(Clone)"));
				Assert.False(Pm()._super_lock);
				p.Run("tap Icon_2", "wait 5");
				Assert.Equal(PigManager.eTAB.MODE_2, Pm()._tab);
				p.Clean();
			}
		}
	}

	// in Chinese the voice shows the img/cn_text sprite of each line, the blank last one between lines
	[Fact]
	public void ChineseVoiceShowsTheLineSprites()
	{
		using (Play p = new Play(new[] { "--lang", "cn" }))
		{
			p.Run("wait 100", "tap Skip(Clone)", "wait 60");
			SpriteRenderer cn = GameObject.Find("Voice(Clone)").transform.Find("cn").GetComponent<SpriteRenderer>();
			Assert.Equal("img/cn_text_36", cn.sprite.name);
			List<string> seen = new List<string>();
			for (int i = 0; i < 60; i++)
			{
				p.Run("wait 15");
				if (seen.Count == 0 || seen[seen.Count - 1] != cn.sprite.name) seen.Add(cn.sprite.name);
			}
			Assert.Equal(new[] { "img/cn_text_36", "img/cn_text_0", "img/cn_text_1", "img/cn_text_2" }, seen.GetRange(0, 4));
			Assert.Equal("", VoiceText());
			p.Clean();
		}
	}
}
