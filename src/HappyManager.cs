/*
 * Shows the player's happy-point total as digit sprites with a heart token over a background and
 * line sprite, and plays the effects for gaining and spending points. Start collects the child
 * sprites and add_point texts and then deactivates the object. Appear or FirstAppear must be
 * called next with the PigManager: both activate the object and run Init, whose particle setup
 * needs that PigManager. Appear shows everything at once, while FirstAppear starts a two-stage
 * intro (background slides and fades, then the line fades) that Update drives frame by frame and
 * Skipped can cut short. Once running, Update rolls the shown number toward Data.happy_point and
 * adds timed points each second.
 */
using UnityEngine;
using System.Collections;

public class HappyManager : Module {

	/// <summary>
	/// Stage of the first-appearance intro; NONE means no intro is in progress.
	/// </summary>
	public enum eFIRST_STATE
	{
		NONE = -1,
		BG,
		LINE
	}

	private static readonly Color	BG_COLOR = Utils.Color(255, 170, 170, 1);		// 背景の色
	private static readonly Color	LINE_COLOR = Utils.Color(255, 199, 199, 1);		// hideの色

	private Data					d;
	private PigManager				_pm;

	/// <summary>
	/// Popup messages indexed as [row, language]. TouchOccurHappy picks row 0 or 1 at random and
	/// the column from d.lang, so lang must be 0 to 3.
	/// </summary>
	private static string[,]		HAPPY_STR = new string[,]{
																{"Happy!\n", "Happy!\n", "Happy!\n", "Happy!\n"},
																{"Pet my pig!\n", "なでなで\n", "Pet my pig!\n", "Pet my pig!\n"},
															 };

	private Script_SpriteStudio_Root _sprite_bg;			// 背景
	private Script_SpriteStudio_Root _sprite_line;			// 線
	/// <summary>
	/// Twelve slots, filled in child order from objects named status_number; the last slot, HEART,
	/// holds the heart token.
	/// </summary>
	private Script_SpriteStudio_Root[] _sprite_number = new Script_SpriteStudio_Root[12];		// 数字
	private Library_SpriteStudio.Control.ColorBlendOverwrite _cb_bg;
	private Library_SpriteStudio.Control.ColorBlendOverwrite _cb_line;
	private const int	HEART = 11;							// 末尾番号

	/// <summary>
	/// Fade state shared by both intro stages: the current colour, the value Utils.GetChangeColor
	/// derives for the fade, and the remaining step count (100 for the background, 50 for the
	/// line).
	/// </summary>
	private Color		_now_color = Color.white;
	private Color		_chg_color = Color.black;
	private int			disp_count;
	private int			_chg_count;
	private eFIRST_STATE _first_state = eFIRST_STATE.NONE;
	/// <summary>
	/// Resting y of the panel, read in Init; FirstAppear starts the panel 50 below it.
	/// </summary>
	private float		_default_y;
	/// <summary>
	/// Distance between the first two digit slots, used as the unit for every layout shift.
	/// </summary>
	private float		_number_pad;

	/// <summary>
	/// Number currently shown; it trails d.happy_point while Update steps toward it.
	/// </summary>
	public  int			_current_happy_point;
	private Vector2[]	_default_pos = new Vector2[12];		// 数字

	public	bool		running;

	private ParticleSystem	_particle;					// 右上に足していく演出
	/// <summary>
	/// The two small particles are used alternately: p_count picks the next one, and x gives each
	/// its own sideways direction.
	/// </summary>
	private ParticleSystem[]	_particle_s = new ParticleSystem[2];	// 足される時の演出
	private int			p_count = 0;
	private float[]		x = new float[]{-0.05f, 0.05f};

	/// <summary>
	/// Add_point texts used round-robin: each popup takes the head and moves it to the tail.
	/// </summary>
	private ArrayList	_add_point = new ArrayList();
	private EffectMaster	_master_effect;
	private ParticleSystem	_effect_drops;

	/// <summary>
	/// Time building toward the next one-second tick, and the number of ticks so far.
	/// </summary>
	private float		_elaspe_time;
	private uint		_now_time;

	/// <summary>
	/// Starts at 0, so the first SetPointPos call always lays the digits out.
	/// </summary>
	private int			_prev_digit;		//	digitの変化を確認する用

	void Start () {
		d = GameObject.Find("Manager").GetComponent<Data>();

		// Children 0 and 1 must be the background and line sprites, in that order.
		_sprite_bg = Library_SpriteStudio.Utility.Parts.RootGetChild(transform.GetChild(0).gameObject);
		_sprite_line = Library_SpriteStudio.Utility.Parts.RootGetChild(transform.GetChild(1).gameObject);

		// 初期で見えないようにする
		_sprite_bg.HideSetForce(_sprite_bg.IDGetParts("root"), true, false);
		_sprite_line.HideSetForce(_sprite_line.IDGetParts("root"), true, false);
		_cb_bg = _sprite_bg.DataGetColorBlendOverwrite();
		_cb_line = _sprite_line.DataGetColorBlendOverwrite();

		// status_numberの取得 & バグ回避用
		Transform r = this.gameObject.GetComponentInChildren<Transform>();
		// Needs at least two and at most twelve status_number children, because slots 0 and 1 are
		// read for the spacing.
		int i = 0;
		foreach(Transform child in r)
		{
			if(child.gameObject.name == "status_number")
			{
				_sprite_number[i] = Library_SpriteStudio.Utility.Parts.RootGetChild(child.gameObject);
				_default_pos[i] = _sprite_number[i].transform.localPosition;
				i++;
			}
		}

		// add_pointの取得
		foreach(Transform child in r)
		{
			if(child.gameObject.name == "add_point")
			{
				AddPointText ap = child.gameObject.GetComponent<AddPointText>();
				ap.Init(gameObject);
				_add_point.Add(ap);
			}
		}

		_number_pad = _sprite_number[0].transform.localPosition.x - _sprite_number[1].transform.localPosition.x;

		running = false;
		// Stays inactive until Appear or FirstAppear activates it.
		this.gameObject.SetActive(false);		// 見られないようにする
	}

	private	void	Init()
	{
		// Reads the resting y before FirstAppear moves the panel down, which is why FirstAppear
		// calls Init first.
		_default_y = this.transform.localPosition.y;

		// 色を初期化
		Color color = Utils.Color(255, 170, 170, 1);
		_cb_bg.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref color);
		color = Utils.Color(255, 199, 199, 1);
		_cb_line.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref color);

		// 背景に使うモーションを再生する
		int animation = Utils.AnimationNo(_sprite_bg, "run");
		Utils.AnimationPlay(_sprite_bg, animation, 1, 0, 1, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 6, "_start", 6);

		// 線に使うモーションを再生する
		animation = Utils.AnimationNo(_sprite_line, "run");
		Utils.AnimationPlay(_sprite_line, animation, 1, 0, 1, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 0, "_start", 0);

		// 数字を表示する
		Table.SetDigitAnimation(_sprite_number, d.happy_point);

		// 末尾には"HEART"を表示する
		_sprite_number[HEART].HideSetForce(_sprite_number[HEART].IDGetParts("root"), false, true);
		Table.SetTokenAnimation(_sprite_number[HEART], Table.eNUMBER_TOKEN.HEART, d.lang);


		// 右上のハートのパーティクルを初期化
		_particle = Instantiate(Resources.Load<ParticleSystem>("prefab/EffectHappyPoint"));

		// 咲く時のパーティクルを初期化
		for(int i=0 ; i<_particle_s.Length ; i++)
		{
			_particle_s[i] = Instantiate(Resources.Load<ParticleSystem>("prefab/EffectHappyPointS"));
			// 親子関係を外して，localPositionを変化させる
			Vector3 scaleS = this._particle_s[i].transform.localScale;
			Vector3 posS = this._particle_s[i].transform.localPosition;
			// Uses _pm, so Appear and FirstAppear must set it before calling Init.
			this._particle_s[i].transform.parent = _pm._camera_ui.transform;
			this._particle_s[i].transform.localScale = scaleS;
			this._particle_s[i].transform.localPosition = new Vector3(posS.x, posS.y, posS.z);
		}

		// 集められていく演出を初期化
		_master_effect = Instantiate<EffectMaster>(Resources.Load<EffectMaster>("prefab/EffectMaster"));

		_effect_drops = Instantiate(Resources.Load<ParticleSystem>("prefab/EffectDrops"));
		// 親子関係を外して，localPositionを変化させる
		Vector3 scale = this._effect_drops.transform.localScale;
		this._effect_drops.transform.parent = Utils.ViewObj().transform;
		this._effect_drops.transform.localScale = scale;
	}

	void Update () {
		if(running)
		{
			// もし背景を入れる瞬間に数値を変動させたい場合はここから
			// runningを外してstartに書けばいい
			if(_current_happy_point != d.happy_point)
			{
				// The step shrinks as the gap closes, so large changes roll fast and small ones
				// count by one. For example, a gap of 1,200,000 moves 511,111 per frame, and a gap
				// of 30 moves 5.
				int digit = 1;	// 1の位を基準にする
				if(_current_happy_point > d.happy_point)
				{
					digit = -1;	// digitを変化させる
				}
				int dif = Mathf.Abs(d.happy_point - _current_happy_point);
				if(dif > 1000000)	_current_happy_point += 511111 * digit;
				else if(dif > 500000)	_current_happy_point += 111111 * digit;
				else if(dif > 100000)	_current_happy_point += 51111 * digit;
				else if(dif > 50000)	_current_happy_point += 11111 * digit;
				else if(dif > 10000)	_current_happy_point += 5111 * digit;
				else if(dif > 5000)	_current_happy_point += 1111 * digit;
				else if(dif > 1000)	_current_happy_point += 511 * digit;
				else if(dif > 500)	_current_happy_point += 111 * digit;
				else if(dif > 100)	_current_happy_point += 51 * digit;
				else if(dif > 50)	_current_happy_point += 11 * digit;
				else if(dif > 10)	_current_happy_point += 5 * digit;
				else				_current_happy_point += digit;

				// Clamps any overshoot: going from 95 toward 100 adds 5 in one step, and going
				// from 98 toward 100 adds 5 and is clamped to 100.
				if((digit == 1 && _current_happy_point > d.happy_point) ||
				   (digit == -1 && _current_happy_point < d.happy_point))
				{
					_current_happy_point = d.happy_point;
				}
				// Layout is only redone when the digit count changes; SetPointPos checks this
				// itself.
				Table.SetDigitAnimation(_sprite_number, _current_happy_point);

				// 末尾には"HEART"を表示する
				_sprite_number[HEART].HideSetForce(_sprite_number[HEART].IDGetParts("root"), false, true);
				// digit数に合わせて座標をずらす
				SetPointPos(_sprite_number, _current_happy_point);
			}

			// 定時ハッピー
			CycleHappy();
		}
		else
		{
			// 最初の登場の演出を判定する用
			if(_first_state != eFIRST_STATE.NONE)
				FirstAppearRunning();
		}
	}

	// 1秒ごとに定時ハッピーを加算する
	private void CycleHappy()
	{
		_elaspe_time += Time.deltaTime;
		if(_elaspe_time >= 1)
		{
			_now_time++;
			int happy = 0;
			// Entry i of cycle_happy pays every (i+1)th second. At tick 6, entries 0, 1, 2 and 5
			// pay; at tick 7, only entries 0 and 6.
			for(int i=0 ; i<10 ; i++)
			{
				if(_now_time % (i+1) == 0)
					happy += d.cycle_happy[i];
			}
			if(happy > 0)
			{
				// Timed points get a small particle and a popup with no message, then are saved
				// straight away.
				int particleNo = EmitSmallParticle();		// particleを咲かせる
				VisibleOccurPoint(particleNo, happy, "");
				d.AddHappyPoint(happy);
				d.Save();
			}
			// The timer is reset to 0 instead of having one second subtracted, so any time past
			// the second is dropped.
			_elaspe_time = 0;
		}
	}

	// digit数に合わせて座標をずらす
	private void SetPointPos(Script_SpriteStudio_Root[] sprite, int point)
	{
		// Digit count comes from the decimal string, so 1000 gives 4.
		int digit = point.ToString().Length;
		if(digit != _prev_digit)
		{
			_prev_digit = digit;

			// 区切りの数を数える
			int comma = 0;
			// Counts separator slots, which the loop places at slot indices 3, 7 and 11. Four
			// digits give comma 1, using 5 slots; seven digits give comma 2, using 9 slots.
			for(int i=0 ; i<sprite.Length && i<digit+comma ; i++)
			{
				if(i > 0 && (i+1) % 4 == 0)
					comma++;
			}

			// Integer division keeps the centring shift to whole slots, and odd counts subtract
			// half a slot. Three digits give 2 - 0.5 = 1.5 slots, four give 1, and seven give
			// -0.5.
			float pad = _number_pad * ((1000000.ToString().Length - digit) / 2);
			pad -= (digit % 2 == 0) ? 0 : _number_pad / 2;
			for(int i=0 ; i<sprite.Length ; i++)
			{
				// Every slot moves by the same shift from its resting position; the heart then
				// goes 1.5 slots past the last used slot.
				sprite[i].transform.localPosition = new Vector3(_default_pos[i].x - pad, _default_pos[i].y, sprite[i].transform.localPosition.z);
			}

			// "HEART"は最後の数字の後ろに置く
			sprite[HEART].transform.localPosition = new Vector3(sprite[digit+comma-1].transform.localPosition.x - _number_pad * 1.5f, _default_pos[HEART].y, sprite[HEART].transform.localPosition.z);
		}
	}

	// 最初に表示する瞬間の背景の演出
	private void FirstAppearRunning()
	{
		if(_first_state == eFIRST_STATE.BG)
		{
			// 登場時の演出を行う

			// 移動させる
			Vector3 target = new Vector3(this.transform.localPosition.x, _default_y, this.transform.localPosition.z);
			// Moves at 200 units per second, so the 50-unit rise takes about a quarter second.
			this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, target, 200 * Time.deltaTime);

			// 色を変更する
			_chg_count = Utils.ChangeColor(_chg_count, _cb_bg, _chg_color, ref _now_color);

			// This stage ends only when the panel is within 1 unit of its resting y and the fade
			// count has reached 0.
			if(Mathf.Abs(this.transform.localPosition.y - _default_y) < 1 && _chg_count == 0)
			{
				// 停止する
				this.transform.localPosition = target;

				// 色の強制
				Color color = BG_COLOR;	// 背景色の線表示
				// The line starts at the background colour and fades over 50 steps toward
				// LINE_COLOR.
				_cb_line.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref color);
				_now_color = color;
				_chg_count = 50;
				_chg_color = Utils.GetChangeColor(LINE_COLOR, _now_color, _chg_count);

				// 線を再生
				_sprite_line.HideSetForce(_sprite_line.IDGetParts("root"), false, true);
				int animation = Utils.AnimationNo(_sprite_line, "run");
				Utils.AnimationPlay(_sprite_line, animation, 1, 0, 1, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 0, "_start", 0);

				_first_state = eFIRST_STATE.LINE;
			}
		}
		else if(_first_state == eFIRST_STATE.LINE)
		{
			// 線を変更する

			// 色を変更する
			_chg_count = Utils.ChangeColor(_chg_count, _cb_line, _chg_color, ref _now_color);

			// Once the line fade is done, the digits are shown and the intro is recorded as
			// finished in Data.
			if(_chg_count == 0)
			{
				// 終了する
				_first_state = eFIRST_STATE.NONE;

				// 数値を表示する
				Table.SetDigitAnimation(_sprite_number, d.happy_point);
				// Syncs the shown number so that Update doesn't roll it up after the intro.
				_current_happy_point = d.happy_point;

				// 末尾には"HEART"を表示する
				_sprite_number[HEART].HideSetForce(_sprite_number[HEART].IDGetParts("root"), false, true);
				Table.SetTokenAnimation(_sprite_number[HEART], Table.eNUMBER_TOKEN.HEART, d.lang);
				// digit数に合わせて座標をずらす
				SetPointPos(_sprite_number, _current_happy_point);

				// PigManagerのほうで，最初にハッピーが現れた時に実行する
				d.SetOpening(Data.eOPENING.AFTER_HAPPY);
				d.Save();
				Opening opening = _pm.GetComponent<Opening>();
				// Ending the first appearance through Opening lets the rest of the opening
				// continue.
				opening.EndFirstAppear();	// これはPigManagerも終えたことになる

				running = true;
			}
		}
	}

	// 普通に表示する
	public void Appear(PigManager pm)
	{
		Log("");
		this.gameObject.SetActive(true);	// 見られるようにする
		_pm = pm;

		// Init needs _pm, so _pm is assigned just before it.
		Init();

		// 見えるようにする
		_sprite_bg.HideSetForce(_sprite_bg.IDGetParts("root"), false, true);
		_sprite_line.HideSetForce(_sprite_line.IDGetParts("root"), false, true);

		// 多言語化
		Table.SetTokenAnimation(_sprite_number[HEART], Table.eNUMBER_TOKEN.HEART, d.lang);

		// digit数に合わせて座標をずらす
		SetPointPos(_sprite_number, d.happy_point);
		// Starting equal to d.happy_point means nothing rolls on the first running frame.
		_current_happy_point = d.happy_point;

		running = true;
	}

	// グラデーションで最初の1回だけ表示する
	public void FirstAppear(PigManager pm)
	{
		Log("");
		this.gameObject.SetActive(true);	// 見られるようにする
		_pm = pm;

		Init();

		// 背景を作る位置まで移動する
		this.transform.localPosition = new Vector3(this.transform.localPosition.x, _default_y - 50, this.transform.localPosition.z);

		// 線が見える以外は、アタッチしたときに Hide が 1 になっているので最初から見えなくなっている

		// 背景を見えるようにする
		_sprite_bg.HideSetForce(_sprite_bg.IDGetParts("root"), false, true);
		// 線を見えなくする
		_sprite_line.HideSetForce(_sprite_line.IDGetParts("root"), true, true);

		// 数字を見えなくする
		for(int i=0 ; i<_sprite_number.Length ; i++)
			_sprite_number[i].HideSetForce(_sprite_number[i].IDGetParts("root"), true, true);

		// グラデーションしていく
		Color color = PigManager.BG_COLOR[0];	// 一旦背景の色で(見えなくする)
		// The background starts at PigManager.BG_COLOR[0] and fades over 100 steps toward
		// BG_COLOR; FirstAppearRunning advances the fade once per frame.
		_cb_bg.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref color);
		_now_color = color;						// 色を取得
		_chg_count = 100;
		_chg_color = Utils.GetChangeColor(BG_COLOR, _now_color, _chg_count);	// 色を取得

		_first_state = eFIRST_STATE.BG;
		// While running is false, Update runs the intro instead of counting and paying timed
		// points.
		running = false;		// ハッピーはもちろん動かない
	}

	// touchによるハッピーポイント追加演出
	public void	TouchOccurHappy(int happy)
	{
		int particleNo = EmitSmallParticle();		// particleを咲かせる

		VisibleOccurPoint(particleNo, happy, HAPPY_STR[Random.Range(0, 2), (int)d.lang]);
	}

	// 定期的にハッピーが増加する演出
	public void	TimesOccurHappy(int happy, string msg)
	{
		int particleNo = EmitSmallParticle();		// particleを咲かせる

		VisibleOccurPoint(particleNo, happy, msg);
	}

	// 小さいparticleを咲かせる
	private	int EmitSmallParticle()
	{
		// The offset grows with the shown digit count. With 5 digits, slot 0 sits at 0.02 - 0.25 =
		// -0.23 and slot 1 at 0.27.
		float pad = x[p_count] * _current_happy_point.ToString().Length;	// 数字の大きさで左右のずらし幅を調整
		Vector2 current_pos = _pm._camera_ui.transform.InverseTransformPoint(this.transform.position);
		Vector3 v = new Vector3(0.02f+pad, current_pos.y, _particle_s[p_count].transform.localPosition.z);
		_particle_s[p_count].transform.localPosition = v;
		_particle_s[p_count].Play();
		int no = p_count;
		// XOR with 1 switches between 0 and 1; the used index is returned so the caller's popup
		// can line up with that particle.
		p_count = p_count^1;	// 交互に処理する

		return no;
	}

	// ハッピーポイントが増加する演出(_arrival_time後に実行する)
	public void	AddHappyPoint(int happy, int arrival_time)
	{
		// StartCoroutine by name passes one argument, so the amount and the delay in seconds are
		// packed into an array.
		StartCoroutine("EmitLargeParticle", new int[]{happy, arrival_time});
	}
	IEnumerator EmitLargeParticle(int[] value)
	{
		int happy = value[0];
		int arrival_time = value[1];

		yield return new WaitForSeconds(arrival_time);	// 時刻まで待つ

		// ハッピーポイントを追加
		d.AddHappyPoint(happy);

		// AddPointの表示
		AddPointText	ap = (AddPointText)_add_point[0];
		// Takes x from the panel and keeps the text's own y and z.
		Vector3	pos = new Vector3(transform.position.x, ap.transform.position.y, ap.transform.position.z);
		ap.Plus(pos, happy, 2.0f, 1.3f, Utils.Color(255, 255, 255, 0.9f), "HAPPY!\n");
		_add_point.Remove(ap);
		_add_point.Add(ap);

		// 大きいparticleを咲かせる(タイミングは任意で調整する)
		this._particle.transform.position = new Vector3(this._particle.transform.position.x, transform.position.y, this._particle.transform.position.z);
		_particle.Play();

		// SEを流す
		AddHappySound();
	}

	// 表示し続ける演出
	private void VisibleOccurPoint(int index, int happy, string msg)
	{
		AddPointText ap = (AddPointText)_add_point[0];
		Vector3 pos = new Vector3(_particle_s[index].transform.position.x, ap.transform.position.y, ap.transform.position.z);
		ap.Plus(pos, happy, 1.0f, 1.1f, Utils.Color(255, 110, 110, 1f), msg);
		_add_point.Remove(ap);
		_add_point.Add(ap);
	}

	public void	Master(NodeButton node, int minus_happy)
	{
		// 	node -> this の距離を測る
		float dist = Vector2.Distance(Utils.InverseToLocalPosition(transform.position), Utils.InverseToLocalPosition(node.transform.position));
		// Travel time scales with distance: 400 units gives 1.5 seconds.
		float time = (dist/400) * 1.5f;

		MasterParticleSound();
		_master_effect.BecomeBubble(node.transform, transform, 200, time);

		// AddPointの表示
		AddPointText	ap = (AddPointText)_add_point[0];
		Vector3			pos = new Vector3(transform.position.x, ap.transform.position.y, ap.transform.position.z);		// この位置にしないと、スクロールするViewで座標ずれが起こる

		// Points are deducted at once, while the bubble effect is still travelling.
		d.SubHappyPoint(minus_happy);	// ハッピーポイント支払い
		ap.Minus(pos, minus_happy, 1.0f, 1.2f);
		_add_point.Remove(ap);
		_add_point.Add(ap);

		StartCoroutine("FinishedMasterEffect", node);
	}
	IEnumerator FinishedMasterEffect(NodeButton node)
	{
		// マスターになったメカニックを取得しておく
		ArrayList unlock_list = node.Master();

		// node.Master() runs before this first wait, so the unlock list is captured as soon as the
		// coroutine starts.
		yield return new WaitForSeconds(0.5f);

		// 液体が一杯になった時の演出
		_effect_drops.transform.localPosition = new Vector3(node.LocalPosition().x, node.LocalPosition().y, 0);
		_effect_drops.Play();

		// masterになった時点でStatusを表示する
		_pm.MasterCharacter(node._id);
		_pm._status.MasterSound();

		// The status introduction starts 2 seconds after the drops and the master sound.
		yield return new WaitForSeconds(2);

		// Statusの紹介を
		_pm._status.FinishedMasterEffect(unlock_list);
	}

	private void MasterParticleSound()
	{
		if(d.volume == 1)
		{
			AudioSource[] asc = GetComponents<AudioSource>();
			// Index 0 is the master sound; AddHappySound uses index 1, so this object needs two
			// AudioSources.
			asc[0].Play();
		}
	}

	private void AddHappySound()
	{
		if(d.volume == 1)
		{
			AudioSource[] asc = GetComponents<AudioSource>();
			asc[1].Play();
		}
	}

	// skipされた場合
	public void Skipped(PigManager pm)
	{
		// Skipping before any intro locks further skips, fixes the happy points and starts the
		// intro; later skips each finish one stage.
		if(_first_state == eFIRST_STATE.NONE)
		{
			pm._super_lock = true;	// 何回もskipさせないようにする
			pm.m.FixHappyPoint();
			FirstAppear(pm);
		}
		else if(_first_state == eFIRST_STATE.BG)
		{
			// 登場時の演出を行う

			// 移動させる
			Vector3 target = new Vector3(this.transform.localPosition.x, _default_y, this.transform.localPosition.z);
			this.transform.localPosition = target;

			Color color = BG_COLOR;	// 線表示
			_cb_bg.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref color);
			// Sets the count to zero, which the next FirstAppearRunning checks to move to the line
			// stage.
			_chg_count = 0;
		}
		else if(_first_state == eFIRST_STATE.LINE)
		{
			// 登場時の演出を行う

			Color color = LINE_COLOR;	// hide
			_cb_line.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref color);
			// Same as the background stage: the final colour is set and the count zeroed so the
			// intro can finish on the next frame.
			_chg_count = 0;
		}
	}
}
