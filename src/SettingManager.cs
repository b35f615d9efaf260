/*
 * Runs the settings screen. It toggles volume, review and recommend, selects one of four
 * languages, and drives an alpaca button with a DL button attached to it. Start locates each
 * button by child name, stores it at a fixed index, and tags it with the setting type matching
 * that index. TouchButton turns a touch into a new setting value through the Set* methods. Those
 * methods redraw the buttons, play a press sound, and write the value back through `d` and Save.
 * The Callback* methods react when buttons change state, but only after the first user touch on
 * each showing of the screen. Appear redraws the buttons from the stored values in initialization
 * mode, which skips the sounds, and Exit dismisses every button.
 */
using UnityEngine;

public class SettingManager : TabManager {
	/// <summary>
	/// These indexes are cast directly to SettingButton.eSETTING_TYPE in Start, so their order must
	/// match that enum.
	/// </summary>
	private const int VOL = 0;
	private const int REV = 1;
	private const int REC = 2;
	private const int LGE = 3;
	private const int LGJ = 4;
	private const int LGK = 5;
	private const int LGC = 6;
	private const int ALP = 7;
	private const int MAX = 8;

	public bool running = false;
	private SettingButton[] _sb = new SettingButton[MAX];
	private DlButton _dl;
	private Script_SpriteStudio_Root[] _sprite_mark = new Script_SpriteStudio_Root[4];
	ExObject _optout;
	private ParentPig _parent_pig;

	/// <summary>
	/// This flag makes the part-hiding in Init run on the first FixedUpdate, after Start has filled
	/// _sprite_mark.
	/// </summary>
	bool _initial = false;
	/// <summary>
	/// Reset to false by Appear. Callbacks that fire during Appear's initialization redraws
	/// therefore do nothing until the user actually presses something.
	/// </summary>
	bool _first_touch = false;

	void Start () {
        d = GameObject.Find("Manager").GetComponent<Data>();
        _pm = GameObject.Find("Character").GetComponent<PigManager>();
		_parent_pig = GameObject.Find("Character/Camera/View/ParentPig").GetComponent<ParentPig>();

        _sb[VOL] = this.transform.Find("Volume").gameObject.GetComponent<SettingButton>();
		_sb[VOL].SetTextID(0, 1);	// Definition of key.txt.
        _sb[REV] = this.transform.Find("Review").gameObject.GetComponent<SettingButton>();
		_sb[REV].SetTextID(2, 2);	// Definition of key.txt.
        _sb[REC] = this.transform.Find("Recommend").gameObject.GetComponent<SettingButton>();
		_sb[REC].SetTextID(3, 3);	// Definition of key.txt.
        _sb[ALP] = this.transform.Find("Alpaca").gameObject.GetComponent<SettingButton>();
		_sb[ALP].SetTextID(4, 4);	// Definition of key.txt.
        _sb[LGE] = this.transform.Find("LangEn").gameObject.GetComponent<SettingButton>();
		_sb[LGE].SetTextID(6, 6);	// Definition of key.txt.
		_sb[LGJ] = this.transform.Find("LangJa").gameObject.GetComponent<SettingButton>();
		_sb[LGJ].SetTextID(5, 5);	// Definition of key.txt.
		_sb[LGK] = this.transform.Find("LangKo").gameObject.GetComponent<SettingButton>();
		_sb[LGK].SetTextID(7, 7);	// Definition of key.txt.
		_sb[LGC] = this.transform.Find("LangCn").gameObject.GetComponent<SettingButton>();
		_sb[LGC].SetTextID(8, 8);	// Definition of key.txt.

		for (int i = 0; i < _sb.Length; ++i) {
			_sb[i].SetNotification(this);
			_sb[i]._setting_type = (SettingButton.eSETTING_TYPE)i;	
			if (i == ALP) {
            	// The Alpaca button gets 76. Volume, review and recommend get 74, 75 and 76, and
            	// the four language buttons all get 77.
            	_sb[i].no = 76;
			}
			else if (i < 3) {
            	_sb[i].no = 74 + i;
			}
			else {
            	_sb[i].no = 77;
			}
		}
		// Only the review, recommend and alpaca buttons report On, Off, Push or Pause back to this
		// manager.
		_sb[REV].SetButtonOnCallback(this,null);
		_sb[REC].SetButtonOnCallback(this,this);
		_sb[ALP].SetButtonOnCallback(this,this);

        _dl = this.transform.Find("DL").gameObject.GetComponent<DlButton>();
		_dl.SetNotification(this);
		// To make it follow the alpaca button.
		_dl.transform.parent = _sb[ALP].transform;

		_optout = this.transform.Find("optout").gameObject.GetComponent<ExObject>();

		Transform t = base.gameObject.GetComponentInChildren<Transform>();
		int count = 0;
		// Collects up to four children named setting_text. It pushes each one to z 3000 and stops
		// its animation.
		foreach (Transform item in t) {
			if (item.gameObject.name == "setting_text") {
				_sprite_mark[count] = Library_SpriteStudio.Utility.Parts.RootGetChild(item.gameObject);
				_sprite_mark[count].transform.localPosition = new Vector3(_sprite_mark[count].transform.localPosition.x, _sprite_mark[count].transform.localPosition.y, 3000f);
				_sprite_mark[count].AnimationStop();
				++count;
			}
		}

		AudioSource []_as = base.GetComponents<AudioSource>();
		// The first AudioSource is the pressed sound and the second is the released sound, which
		// the AudioButton helpers use.
		_audio_b_concave = _as[0];
		_audio_b_convex = _as[1];

		_gCOMPLETE_NOTIFY = 0;
		// Nine notifications are expected: one for each of the eight setting buttons plus one for
		// the DL button.
		_gCOMLETE_INIT_COUNT = MAX+1/*_dl*/;
	}

	void Init() {
		for (int i = 0; i < _sprite_mark.Length; ++i) {
			_sprite_mark[i].AnimationStop();
			_sprite_mark[i].HideSetForce(_sprite_mark[i].IDGetParts("parts"), true);
		}
	}

	void FixedUpdate () {
		if (!_initial) {
			Init();
			_initial = true;
		}
	}


	private void SetVolume(int onoff, bool initialization) {	// 0 = off : 1 = on
		// In initialization mode, only the button is redrawn. Nothing is saved, the audio is not
		// restarted or stopped, and no sound plays.
		if (d.volume != onoff || initialization) {
			if (onoff == 1) {
				if (!initialization) {
					d.SetVolume(onoff);
					_pm.AudioRestart();
					d.Save();
				}
				_sb[VOL].On();
				if (!initialization) {
					AudioButtonConcave();
				}
			} else {
				if (!initialization) {
					// Audio is stopped before the value changes, and restarted only after it
					// changes.
					_pm.AudioStop();
					d.SetVolume(onoff);
					d.Save();
				}
				_sb[VOL].Off();
				if (!initialization) {
					AudioButtonConvex();
				}
			}
		}
	}

	private void SetReview(int onoff, bool initialization) {		// 0 = off : 1 = on
		if (d.review != onoff || initialization) {
			if (onoff == 1) {
				_sb[REV].On();
				if (!initialization) {
					AudioButtonConcave();
				}
			} else {
				_sb[REV].Off();
				if (!initialization) {
					AudioButtonConvex();
				}
			}
			// Unlike volume, review and recommend write and save the value even during
			// initialization.
			d.SetReview(onoff);
			d.Save();
		}
	}

	private void SetRecommend(int onoff, bool initialization) {	// 0 = off : 1 = on
		if (d.recommend != onoff || initialization) {
			if (onoff == 1) {
				_sb[REC].On();
				if (!initialization) {
					AudioButtonConcave();
				}
			} else {
				_sb[REC].Off();
				if (!initialization) {
					AudioButtonConvex();
				}
			}
			d.SetRecommend(onoff);
			d.Save();
		}
	}

	private void SetLang(Data.eLANG lang, bool initialization) {
		if (d.lang != lang || initialization) {
			// Every language button other than the target is turned off unless it is already
			// CONVEX. The target is then turned on, so exactly one language shows as selected.
			if (lang != Data.eLANG.EN && _sb[LGE]._table_state != Table.eTABLE_STATE.CONVEX) {
				_sb[LGE].Off();
				if (!initialization) {
					AudioButtonConvex();
				}
			}
			if (lang != Data.eLANG.JA && _sb[LGJ]._table_state != Table.eTABLE_STATE.CONVEX) {
				_sb[LGJ].Off();
				if (!initialization) {
					AudioButtonConvex();
				}
			}
			if (lang != Data.eLANG.KO && _sb[LGK]._table_state != Table.eTABLE_STATE.CONVEX) {
				_sb[LGK].Off();
				if (!initialization) {
					AudioButtonConvex();
				}
			}
			if (lang != Data.eLANG.CN && _sb[LGC]._table_state != Table.eTABLE_STATE.CONVEX) {
				_sb[LGC].Off();
				if (!initialization) {
					AudioButtonConvex();
				}
			}
			if (lang == Data.eLANG.EN) {
				_sb[LGE].On();
				if (!initialization) {
					AudioButtonConcave();
				}
			} else if (lang == Data.eLANG.JA) {
				_sb[LGJ].On();
				if (!initialization) {
					AudioButtonConcave();
				}
			} else if (lang == Data.eLANG.KO) {
				_sb[LGK].On();
				if (!initialization) {
					AudioButtonConcave();
				}
			} else if (lang == Data.eLANG.CN) {
				_sb[LGC].On();
				if (!initialization) {
					AudioButtonConcave();
				}
			}

			d.SetLang(lang);
			d.Save();
			// The alpaca button uses text ID 4 in Japanese and ID 14 in every other language.
			if (lang == Data.eLANG.JA) {
				_sb[ALP].SetTextID(4, 4);	// Definition of key.txt.
			}
			else {
				_sb[ALP].SetTextID(14, 14);	// Definition of key.txt.
			}
			_sb[ALP].SetText();
		}
	}

	public override void Appear()
    {
        this.gameObject.SetActive(true);
        // The counters are cleared because the buttons re-report as Appear redraws them.
        _gCOMLETE_INIT_COUNT = 0;
        _gCOMPLETE_NOTIFY = 0;
        SetVolume(d.volume, true);
		SetReview(d.review, true);
		SetRecommend(d.recommend, true);
		SetLang(d.lang, true);
		for (int i = 0; i < _sprite_mark.Length; ++i) {
			_sprite_mark[i].HideSetForce(_sprite_mark[i].IDGetParts("parts"), false);
		}
		_first_touch = false;

		// The opt-out button is shown only inside the EEA region.
		if (!WebMediator.IsEEA()) {	// not EEA region.
			_optout.gameObject.SetActive(false);
		}
	}

	public override void Exit()
    {
        _gCOMLETE_INIT_COUNT = MAX+1;   // _dl
        for (int i = 0; i < _sb.Length; ++i) {
            _sb[i].Exit(100);
        }
        _dl.Exit();

		Init();
		running = false;
	}

	override public void TouchButton(ExObject ex, Vector2 position) {
		SettingButton setting_b = ex.GetComponent<SettingButton>();
		if (setting_b != null) {
			if (setting_b._setting_type == SettingButton.eSETTING_TYPE.VOLUME) {
				// Any stored value other than 1 toggles to 1.
				int no = d.volume == 1 ? 0 : 1;
				SetVolume(no, false);
			}
			else if (setting_b._setting_type == SettingButton.eSETTING_TYPE.REVIEW) {
				int no = d.review == 1 ? 0 : 1;
				SetReview(no, false);
			}
			else if (setting_b._setting_type == SettingButton.eSETTING_TYPE.RECOMMEND) {
				int no = d.recommend == 1 ? 0 : 1;
				SetRecommend(no, false);
			}
			else if (setting_b._setting_type == SettingButton.eSETTING_TYPE.LANG_EN) {
				SetLang(Data.eLANG.EN, false);
			}
			else if (setting_b._setting_type == SettingButton.eSETTING_TYPE.LANG_JA) {
				SetLang(Data.eLANG.JA, false);
			}
			else if (setting_b._setting_type == SettingButton.eSETTING_TYPE.LANG_KO) {
				SetLang(Data.eLANG.KO, false);
			}
			else if (setting_b._setting_type == SettingButton.eSETTING_TYPE.LANG_CN) {
				SetLang(Data.eLANG.CN, false);
			}
			_first_touch = true;
		}
		else {
			DlButton dl = ex.GetComponent<DlButton>();
			if (dl != null) {
				if (dl._table_state == Table.eTABLE_STATE.CONVEX) {
					dl.Push(this);
					// A DL touch counts only while the DL button is CONVEX. A touch on optout
					// opens the consent form without setting _first_touch.
					_first_touch = true;
				}
			}
			else if (ex.name == "optout") {
				WebMediator.SetConsentForm();
			}
		}
	}

	/// <summary>
	/// Gives the neighbouring button on the given side, or null at an edge. The language buttons
	/// form a row from EN to JA to KO to CN. Recommend returns Alpaca whatever the side, and Alpaca
	/// has only Recommend on its left.
	/// </summary>
	public SettingButton GetNextToButton(SettingButton b, ExObject.eSIDE side) {
		if (b._setting_type == SettingButton.eSETTING_TYPE.VOLUME) {
			return null;
		}
		else if (b._setting_type == SettingButton.eSETTING_TYPE.REVIEW) {
			return null;
		}
		else if (b._setting_type == SettingButton.eSETTING_TYPE.RECOMMEND) {
			return _sb[ALP];
		}
		else if (b._setting_type == SettingButton.eSETTING_TYPE.ALPACA) {
			if (side == ExObject.eSIDE.LEFT) {
				return _sb[REC];
			}
			else {
				return null;
			}
		}
		else if (b._setting_type == SettingButton.eSETTING_TYPE.LANG_EN) {
			if (side == ExObject.eSIDE.LEFT) {
				return null;
			}
			else {
				return _sb[LGJ];
			}
		}
		else if (b._setting_type == SettingButton.eSETTING_TYPE.LANG_JA) {
			if (side == ExObject.eSIDE.LEFT) {
				return _sb[LGE];
			}
			else {
				return _sb[LGK];
			}
		}
		else if (b._setting_type == SettingButton.eSETTING_TYPE.LANG_KO) {
			if (side == ExObject.eSIDE.LEFT) {
				return _sb[LGJ];
			}
			else {
				return _sb[LGC];
			}
		}
		else if (b._setting_type == SettingButton.eSETTING_TYPE.LANG_CN) {
			if (side == ExObject.eSIDE.LEFT) {
				return _sb[LGK];
			}
			else {
				return null;
			}
		}
		return null;
	}

	public void CallbackButtonOn(SettingButton sb) {
		if (_first_touch) {
			if (sb._setting_type == SettingButton.eSETTING_TYPE.REVIEW) {
				Log("go Review/");
				// The language code is picked by the numeric value of d.lang, so eLANG must run in
				// the order EN, JA, KO, CN.
				string[] l = {"en","ja","ko","zh-tw"};
				Application.OpenURL("market://details?id=com.Renlevel.HappyOink&hl="+l[(int)d.lang]);
			}
			else if (sb._setting_type == SettingButton.eSETTING_TYPE.RECOMMEND) {
				// Turning recommend on retracts the alpaca button, and turning alpaca on dismisses
				// it.
				_sb[ALP].Off();
			}
			else if (sb._setting_type == SettingButton.eSETTING_TYPE.ALPACA) {
				_sb[ALP].Exit(100);
			}
		}
	}

	public void CallbackButtonOff(SettingButton sb) {
		if (_first_touch) {
			if (sb._setting_type == SettingButton.eSETTING_TYPE.RECOMMEND) {
				// Turning recommend off pauses the alpaca button and exits DL, unless they are
				// already NONE. Turning alpaca off brings DL back.
				if (_sb[ALP]._table_state != Table.eTABLE_STATE.NONE) {
					_sb[ALP].Pause();
				}
				if (_dl._table_state != Table.eTABLE_STATE.NONE) {
					_dl.Exit();
				}
			}
			else if (sb._setting_type == SettingButton.eSETTING_TYPE.ALPACA) {
				_dl.Appear();
			}
		}
	}

	public void CallbackButtonPush() {
		if (_first_touch) {
			Log("go Recommend.");
			Application.OpenURL("market://details?id=com.Renlevel.Alpaka");
		}
	}

	public void CallbackButtonPause() {
		if (_first_touch) {
		}
	}
}
