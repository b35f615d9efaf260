/*
 * Directs the first-run opening and tutorial. PigManager adds it to Character while d.opening is
 * not OFF and calls one entry for the saved stage:
 *   START        StartOpening: the sow lies feeding among her piglets (shown for the opening even
 *                if unborn), the title letters appear one by one and each letter's piglet fades
 *                away (LittlePig.EndTitle); the letters turn into bubbles that fly into the sow, she
 *                fades out and comes back (OpeningRestart). Her restart ends in PigRestarted, the
 *                Title ends its bubbles and calls EndTitle(false), the unborn piglets are put away
 *                and the opening voice plays. Quitting before HAPPY_POINT replays it from the start.
 *   HAPPY_POINT  EndTitle(true): only the last lines of the opening voice.
 *   AFTER_HAPPY  EndFirstAppear: the happy-point lesson.
 *   AFTER_ICON   EndFirstIconAppear: the icon lesson.
 * Between the lessons the player pets the sow: Manager calls AppearHappyPoint at 10 happies
 * (HappyManager's first appearance then saves AFTER_HAPPY and calls EndFirstAppear) and AppearIcon
 * at 30 (Icon_1's first appearance saves AFTER_ICON and calls EndFirstIconAppear). The voice lines
 * call back the background colours, the demo buttons, the oink and the end of each block:
 * EndOpeningVoice saves HAPPY_POINT, EndIconVoice ends the opening (PigManager.EndOpening saves
 * OFF and destroys this). Skipped hurries the current step. While a lesson is spoken, touches are
 * locked (_super_lock) so that petting does not run ahead of it. PigManager does not tick while
 * the opening runs, so this also steps its background colour changes.
 */
using UnityEngine;

public class Opening : Module
{
	public enum eSTEP {
		NONE = -1,
		PRE_TITLE,			// 親ブタ・仔ブタの初期化待ち
		TITLE,				// タイトル文字
		RESTART,			// 泡になって親ブタが生き返るまで
		OPENING_VOICE,		// オープニングの語り
		HAPPY_POINT,		// なでなで(10HAPPYまで)
		FIRST_HAPPY,		// HAPPYの初登場
		HAPPY_POINT_VOICE,	// HAPPYの説明
		AFTER_HAPPY,		// なでなで(30HAPPYまで)
		FIRST_ICON,			// アイコンの初登場
		ICON_VOICE,			// アイコンの説明
		END,
	}

	private const int	WAIT_INIT_COUNT			= 5;		// 親ブタ・仔ブタの初期化を待つtick数
	private const float	TITLE_START_TIME		= 1.0f;		// 最初の文字が出るまで
	private const float	TITLE_INTERVAL			= 0.3f;		// 文字が出る間隔
	private const float	TITLE_VISIBLE_TIME		= 2.5f;		// 最後の文字が出てから泡になるまで
	private const float	RESTART_LIMIT_TIME		= 2.0f;		// 親ブタが見えなくなっている時間
	private const float	RESTART_END_LIMIT_TIME	= 1.0f;		// 見えてから生き返るまで
	private const float	SKIP_LIMIT_TIME			= 0.1f;		// スキップ時
	private const int	SKIP_VOICE_MAX			= 100;		// 語りを飛ばす上限

	private static readonly Color	BG_COLOR_PINK	= PigManager.COLOR_TAB_2;
	private static readonly Color	BG_COLOR_GREEN	= Utils.Color(174, 172, 0, 1);
	private static readonly Color	BG_COLOR_NORMAL	= PigManager.BG_COLOR[0];

	public	Data		d;
	public	Voice		_voice;
	public	Title		_title;

	private PigManager	_pm;
	private ParentPig	_parent_pig;
	private eSTEP		_step = eSTEP.NONE;
	private int			_wait_count;
	private float		_elapsed_time;
	private float		_title_time;
	private bool		_title_ended;
	private bool		_resumed;
	private bool		_skipped;
	private LittlePig[]	_title_pig;

	public void Init(PigManager pm, Voice voice) {
		Log("");
		_pm			= pm;
		d			= pm.d;
		_voice		= voice;
		_parent_pig	= pm._parent_pig;
	}

	void FixedUpdate() {
		if (_pm == null) {
			return;
		}

		// オープニング中はPigManagerが動いていないので、背景色の変化をここで進める
		if (!_pm.running) {
			_pm.ChangeBgColor();
		}

		if (_step == eSTEP.PRE_TITLE) {
			_wait_count++;
			if (_wait_count >= WAIT_INIT_COUNT) {
				StartTitle();
			}
		} else if (_step == eSTEP.TITLE) {
			_elapsed_time += Time.deltaTime;
			if (_elapsed_time >= _title_time) {
				if (_skipped) {
					StartRestart(SKIP_LIMIT_TIME, SKIP_LIMIT_TIME);
				} else {
					StartRestart(RESTART_LIMIT_TIME, RESTART_END_LIMIT_TIME);
				}
			}
		}

		// 途中から再開した時は、親ブタを生き返った後の姿にしておく
		if (_resumed) {
			_wait_count++;
			if (_wait_count >= WAIT_INIT_COUNT) {
				_resumed = false;
				_parent_pig.StartHibernation();
			}
		}
	}

	void OnDestroy() {
		if (_title != null) {
			Destroy(_title.gameObject);
			_title = null;
		}
	}

//======================================================================
// タイトル
//======================================================================
	public void StartOpening() {
		Log("");
		_title = Title.Instance();
		_title.Init(this);
		_wait_count = 0;
		_step = eSTEP.PRE_TITLE;
	}

	// 親ブタは授乳中、文字が一つずつ出て、その仔ブタが消えていく
	private void StartTitle() {
		Log("");
		_parent_pig.OpeningFeed();

		int	max = Title.TITLE_MAX[(int)d.lang];
		_title_pig = new LittlePig[max];
		for (int i = 0; i < max; i++) {
			_title_pig[i] = (LittlePig)_parent_pig._little_pig[i];
			_title_pig[i].StartTitle((Boobs.ePOS)i);
			_title.StartTitle(i, TitleTime(i), _title_pig[i]);
		}
		_title.StartShineSounds();

		_title_time		= TitleTime(max - 1) + TITLE_VISIBLE_TIME;
		_elapsed_time	= 0f;
		_step			= eSTEP.TITLE;
	}

	// i番目の文字が出るまで
	private float TitleTime(int i) {
		return TITLE_START_TIME + TITLE_INTERVAL * i;
	}

	// 文字が泡になって親ブタへ、親ブタは消えて生き返る
	private void StartRestart(float limit_time, float end_limit_time) {
		Log("");
		_title.StartBubble(_parent_pig);
		_parent_pig.ForceDisappear();
		_parent_pig.OpeningRestart(limit_time, end_limit_time);
		_step = eSTEP.RESTART;
	}

	// 親ブタが生き返った(ParentPig.RestartLoop)
	public void PigRestarted() {
		Log("");
		if (_title != null) {
			_title.PigRestarted();
		}
	}

	// タイトルが終わった(Title.EndBubble)、または HAPPY_POINT から再開
	public void EndTitle(bool continued) {
		Log(continued);
		if (_title_ended) {
			return;
		}
		_title_ended = true;

		HideTitlePig();
		if (continued) {
			Resume();
		}
		_step = eSTEP.OPENING_VOICE;
		_voice.OpeningText(this, continued);
	}

	// 生まれていない仔ブタは消えたまま
	private void HideTitlePig() {
		if (_title_pig == null) {
			return;
		}
		for (int i = 0; i < _title_pig.Length; i++) {
			if (_title_pig[i].no >= d.born[0]) {
				_title_pig[i].running = false;
				_title_pig[i].gameObject.SetActive(false);
			}
		}
		_title_pig = null;
	}

	public void EndOpeningVoice() {
		Log("");
		d.SetOpening(Data.eOPENING.HAPPY_POINT);
		d.Save();
		if (_title != null) {
			Destroy(_title.gameObject);
		}
		_step = eSTEP.HAPPY_POINT;
	}

//======================================================================
// HAPPY
//======================================================================
	// なでなでで10HAPPY(Manager.TouchParentPig)
	public void AppearHappyPoint() {
		Log("");
		_step = eSTEP.FIRST_HAPPY;
		_pm._hm.FirstAppear(_pm);
	}

	// HAPPYが初めて出た(HappyManager)、または AFTER_HAPPY から再開
	public void EndFirstAppear() {
		Log("");
		if (_step == eSTEP.NONE) {
			Resume();
		}
		_pm._super_lock = true;
		_step = eSTEP.HAPPY_POINT_VOICE;
		_voice.HappyPointDescText(this);
	}

	public void EndHappyPointVoice() {
		Log("");
		_pm._super_lock = false;
		_step = eSTEP.AFTER_HAPPY;
	}

//======================================================================
// アイコン
//======================================================================
	// なでなでで30HAPPY(Manager.TouchParentPig)
	public void AppearIcon() {
		Log("");
		_step = eSTEP.FIRST_ICON;

		Icon[]	icon = _pm._icon;
		icon[1].SetIconColor(PigManager.COLOR_TAB_2);
		icon[2].SetIconColor(PigManager.COLOR_TAB_3);
		icon[3].SetIconColor(PigManager.COLOR_TAB_4);
		icon[4].SetIconColor(PigManager.COLOR_TAB_5);
		icon[5].SetIconColor(PigManager.COLOR_TAB_6);

		// Icon_1 が最後まで出たところで AFTER_ICON になる
		icon[0].FirstAppear(true);
		icon[1].FirstAppear(false);
		icon[4].FirstAppear(false);
		icon[5].FirstAppear(false);
		if (d.IsValidFood()) {
			icon[2].FirstAppear(false);
		} else {
			icon[2].FirstDisappear();
		}
		if (d.IsValidCollection()) {
			icon[3].FirstAppear(false);
		} else {
			icon[3].FirstDisappear();
		}
	}

	// アイコンが初めて出た(Icon)、または AFTER_ICON から再開
	public void EndFirstIconAppear() {
		Log("");
		if (_step == eSTEP.NONE) {
			Resume();
		}
		_pm._super_lock = true;
		_step = eSTEP.ICON_VOICE;
		_voice.IconDescText(this);
	}

	public void EndIconVoice() {
		Log("");
		_pm._super_lock = false;
		_step = eSTEP.END;
		_pm.EndOpening();
	}

//======================================================================
// スキップ
//======================================================================
	public void Skipped() {
		Log(_step);
		if (_step == eSTEP.TITLE) {
			SkipTitle();
		} else if (_step == eSTEP.RESTART) {
			_parent_pig.OpeningRestartLimitSet(SKIP_LIMIT_TIME, SKIP_LIMIT_TIME);
		} else if (_step == eSTEP.OPENING_VOICE || _step == eSTEP.HAPPY_POINT_VOICE || _step == eSTEP.ICON_VOICE) {
			SkipVoice();
		} else if (_step == eSTEP.HAPPY_POINT) {
			// HAPPYを10にして出す(HappyManagerが入力を止める)
			_step = eSTEP.FIRST_HAPPY;
			_pm._hm.Skipped(_pm);
		} else if (_step == eSTEP.FIRST_HAPPY) {
			_pm._hm.Skipped(_pm);
		} else if (_step == eSTEP.AFTER_HAPPY) {
			_pm.m.FixIconSet();
			AppearIcon();
		}
	}

	// まだ出ていない文字をすぐ出して、出たところで泡にする(出る前に泡にすると、その文字は消えずに残る)
	private void SkipTitle() {
		_title_time	= _elapsed_time;
		for (int i = 0; i < _title_pig.Length; i++) {
			if (_elapsed_time < TitleTime(i)) {
				_title.StartTitle(i, SKIP_LIMIT_TIME, _title_pig[i]);
				_title_time = _elapsed_time + SKIP_LIMIT_TIME * 2;
			}
		}
		_skipped	= true;
	}

	// 今の語りを最後まで飛ばす(行ごとのコールバックは一度ずつ呼ばれる)
	private void SkipVoice() {
		for (int i = 0; i < SKIP_VOICE_MAX && _voice != null && _voice._state != Voice.eSTATE.NONE; i++) {
			_voice.Skipped();
		}
	}

//======================================================================
// 語りのコールバック
//======================================================================
	public void SetbgColorPink() {
		_pm.SetBgColor(BG_COLOR_PINK);
		_parent_pig.SetShadowColor(PigManager.eTAB.MODE_2);
	}

	public void SetbgColorGreen() {
		_pm.SetBgColor(BG_COLOR_GREEN);
		_parent_pig.SetShadowColor(PigManager.eTAB.MODE_1);
	}

	public void SetbgColorNormal() {
		_pm.SetBgColor(BG_COLOR_NORMAL);
		_parent_pig.SetShadowColor(PigManager.eTAB.MODE_1);
	}

	// 「ボタンだってそう」: 見本のボタンを出す
	public void AppearOpButton() {
		SetOpButtonActive(true);
	}

	public void ExitOpButton() {
		SetOpButtonActive(false);
	}

	private void SetOpButtonActive(bool active) {
		foreach (Transform child in Utils.ViewObj().transform) {
			if (child.GetComponent<OpButton>() != null) {
				child.gameObject.SetActive(active);
			}
		}
	}

	// 「鳴き声だって」
	public void OpOink() {
		_parent_pig.PlayOink(0, 1, 1);
	}

	// 途中の段階から始まった
	private void Resume() {
		_resumed	= true;
		_wait_count	= 0;
	}
}
