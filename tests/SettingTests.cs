// The settings tab and sound: volume, languages, review, recommend and its download button, the
// consent button, and the BGM.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from Open, which leaves the settings tab showing, then taps its buttons by name
/// and reads PlayerPrefs, audio sources and the host's Look text.
/// </summary>
public class SettingTests
{
	static SettingButton Button(string name) { return Play.Get<SettingButton>(name); }
	static AudioSource Bgm { get { return Play.Get<AudioSource>("BGM"); } }
	static AudioSource Oink { get { return Play.Get<ParentPig>("ParentPig").GetComponents<AudioSource>()[0]; } }
	/// <summary>
	/// Every AudioSource on the Setting object; the tests play the tap sound on index 0 and check
	/// index 1 for the button's own sound.
	/// </summary>
	static AudioSource[] Clicks { get { return Play.Get<SettingManager>("Setting").GetComponents<AudioSource>(); } }

	// the opening over, the sow standing, her BGM node (0,1,0) and oink node (0,1,1) mastered; the settings tab open
	static Play Open(params string[] args)
	{
		Play p = Play.After(0, 0, 0, 0, 1, 0, 0, 1, 1);
		// A restart happens only when arguments are given, so a plain Open keeps the first run.
		if (args.Length > 0) p = p.Restart(args);
		// The settings panel is opened with Icon_5, and the waits let its buttons arrive before a
		// test taps them by name.
		p.Run("wait 100", "tap Icon_5", "wait 60");
		return p;
	}

	[Fact]
	public void VolumeStopsAndRestartsTheBgmAndOinksAndSilencesTheEffects()
	{
		using (Play p = Open())
		{
			p.Run("tap Volume", "wait 30");
			Assert.False(Bgm.isPlaying);
			Assert.False(Oink.isPlaying);
			// the button's own sound and a tab's click follow the volume too
			Assert.False(Clicks[1].isPlaying);
			AudioSource tab = Play.Get<AudioSource>("Character");
			// Stopping the tab's source first means isPlaying after the round trip can only come
			// from the new tab taps.
			tab.Stop();
			p.Run("tap Icon_1", "wait 30", "tap Icon_5", "wait 60");
			Assert.False(tab.isPlaying);
			p.Run("tap Volume", "wait 30");
			// The first tap turned the volume off; this second tap sets it back to 1.
			Assert.Equal(1, PlayerPrefs.GetInt("KEY_VOLUME"));
			Assert.True(Bgm.isPlaying);
			Assert.True(Oink.isPlaying);
			Assert.True(Clicks[0].isPlaying);
			p.Clean();
		}
	}

	[Fact]
	public void ALanguageChangesTheTextsAtOnce()
	{
		using (Play p = Open())
		{
			Assert.Equal(Data.eLANG.EN, p.d.lang);
			p.Run("tap Recommend", "wait 60");
			// The same Alpaca row is compared before and after the change; only the setting_text
			// frame differs, 14 here and 4 in Japanese.
			Assert.Contains("Alpaca [SettingButton] (600,507) status_button:run@0 status_button/setting_text:run@14", p.host.Look());
			p.Run("tap LangJa", "wait 30");
			Assert.Equal(1, PlayerPrefs.GetInt("KEY_LANG"));
			Assert.Equal(Table.eTABLE_STATE.CONCAVE, Button("LangJa")._table_state);
			Assert.Equal(Table.eTABLE_STATE.CONVEX, Button("LangEn")._table_state);
			Assert.Contains("Alpaca [SettingButton] (600,507) status_button:run@0 status_button/setting_text:run@4", p.host.Look());
			p.Run("tap Icon_2", "wait 80");
			// The status tab drawn after the change uses the Japanese text animation.
			Assert.Contains("status_text:run_ja@", p.host.Look());
			Assert.DoesNotContain("status_text:run_en@", p.host.Look());
			p.Clean();
		}
	}

	[Fact]
	public void ReviewOnOpensTheStorePageInTheLanguage()
	{
		using (Play p = Open())
		{
			// Korean is chosen first so the store link must carry its language.
			p.Run("tap LangKo", "wait 30", "tap Review", "wait 30");
			Assert.Equal(1, PlayerPrefs.GetInt("KEY_REVIEW"));
			Assert.Contains(p.output.ToString().Split('\n'), l => l.StartsWith("OpenURL market://details?id=") && l.EndsWith("&hl=ko"));
			p.Run("tap Review", "wait 30");
			Assert.Equal(0, PlayerPrefs.GetInt("KEY_REVIEW"));
			// Turning review off opens nothing, so the whole output still holds a single OpenURL
			// line.
			Assert.Single(p.output.ToString().Split('\n'), l => l.StartsWith("OpenURL"));
			p.Clean();
		}
	}

	[Fact]
	public void RecommendBringsTheDownloadButtonWhoseTapOpensItsPage()
	{
		using (Play p = Open())
		{
			Assert.DoesNotContain("DL [DlButton]", p.host.Look());
			p.Run("tap Recommend", "wait 60");
			Assert.Equal(1, PlayerPrefs.GetInt("KEY_RECOMMEND"));
			DlButton dl = Play.Get<DlButton>("DL");
			Assert.Equal(Table.eTABLE_STATE.CONVEX, dl._table_state);
			Assert.Contains("DL [DlButton] (600,293)", p.host.Look());
			p.Run("tap DL", "wait 60");
			// Unlike review, the download link carries no language parameter.
			Assert.Contains(p.output.ToString().Split('\n'), l => l.StartsWith("OpenURL market://details?id=") && !l.Contains("&hl="));
			Assert.Equal(Table.eTABLE_STATE.CONVEX, dl._table_state);
			p.Run("tap Recommend", "wait 60");
			Assert.Equal(0, PlayerPrefs.GetInt("KEY_RECOMMEND"));
			// Turning recommend off sets both DL and Alpaca to NONE, which also takes them out of
			// Look.
			Assert.Equal(Table.eTABLE_STATE.NONE, dl._table_state);
			Assert.Equal(Table.eTABLE_STATE.NONE, Button("Alpaca")._table_state);
			Assert.DoesNotContain("DL [DlButton]", p.host.Look());
			Assert.DoesNotContain("Alpaca [SettingButton]", p.host.Look());
			p.Clean();
		}
	}

	// the consent button is there in the EEA only (PresentTests taps it there)
	[Fact]
	public void TheConsentButtonIsAbsentOutsideTheEea()
	{
		using (Play p = Open())
		{
			Assert.Null(GameObject.Find("optout"));
			p.Clean();
		}
	}

	[Fact]
	public void TheBgmPlaysInTheOpeningAndOnceItsNodeIsMastered()
	{
		using (Play p = new Play())
		{
			p.Run("wait 10");
			Assert.True(Bgm.isPlaying);
			Assert.Equal("bgm/bgm_1", Bgm.clip.name);
		}
		// Play.After(0, 0, 0) ends the opening with only that node mastered; the BGM node (0,1,0)
		// is not, so the BGM stays silent.
		using (Play p = Play.After(0, 0, 0))
		{
			p.Run("wait 10");
			Assert.False(Bgm.isPlaying);
		}
	}
}
