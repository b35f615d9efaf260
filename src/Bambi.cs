/*
 * Drives one of up to three Bambi siblings. It finds the leader and its own index from scene
 * object names, then sets up its SpriteStudio body, legs and shadow. On each physics step it runs
 * the handler for its current state, positions itself, and decides whether to stop or resume
 * moving. The index becomes the serial number no (34 plus the index), which selects the play-area
 * slot and the draw depth. A static reserved food is chosen by the index-0 sibling and read by the
 * others, so the siblings can expect the same food.
 */
using UnityEngine;

public class Bambi : Chick
{
    /// <summary>
    /// Number of sibling names searched for in Init; also the length of _chicks.
    /// </summary>
    public const int BAMBI_MAX = 3;

    BoxCollider2D _box_collider;
    /// <summary>
    /// Captured in Init so Admission can put the size back after Exit shrinks the collider to zero.
    /// </summary>
    Vector2 _default_collider_size;
    /// <summary>
    /// Static, so one value is shared by every Bambi instance: the index-0 sibling writes it, and
    /// the others copy it when their stomach value is 0.
    /// </summary>
    static Data.eFOOD_TYPE _reserve_expect_food;

    // sprite
    private int _sta_frame;	// アニメ開始フレームNo.
    /// <summary>
    /// Both frame fields are set by SetBodyTurnAnimation and SetBodyRunTurnAnimation;
    /// SetTurnCollider divides by the stored start frame.
    /// </summary>
    private int _end_frame;   // アニメ終了フレームNo.

    /// <summary>
    /// Collider Z rotation per direction, indexed by (int)_direction in SetStayCollider and
    /// SetTurnCollider; with seven entries, direction values must lie in 0..6.
    /// </summary>
    static readonly Vector3[] STAY_ROTATE =
        { new Vector3(0, 0, 200.05f), new Vector3(0, 0, 180f),    new Vector3(0, 0, 269.07f),
                                      new Vector3(0, 0, 359f),    new Vector3(0, 0, 310.19f),
          new Vector3(0, 0, 240.06f), new Vector3(0, 0, 331.8f)};

    //============================================================
    // 初期化
    //============================================================
    protected override int Init()
	{
        // 首領を取得しておく
        _chicks = new Chick[Bambi.BAMBI_MAX];
        GameObject go;
        // Bambi_1 has no leader; the others look Bambi_1 up by path, and _leader stays unset if it
        // is absent.
        if (this.gameObject.name != "Bambi_1")
        {
            go = GameObject.Find("Character/Camera/View/Bambi_1");
            if (go != null)
            {
                _leader = go.GetComponent<Chick>();
            }
        }

        // 兄弟と自分の番号を取得しておく
        int chick_no = 0;
        // Fills _chicks in name order only up to and including this object, then breaks, so later
        // siblings stay null; if no name matches, chick_no stays 0. Example: for Bambi_2 the loop
        // stores Bambi_1 and Bambi_2 and returns 1.
        for (int i = 0; i < Bambi.BAMBI_MAX; i++)
        {
            go = GameObject.Find("Character/Camera/View/Bambi_" + (i + 1));
            if (go != null)
            {
                _chicks[i] = go.GetComponent<Chick>();
                if (go.name == this.gameObject.name)
                {
                    chick_no = i;
                    break;
                }
            }
        }

        // 当たり判定初期値
        _box_collider = transform.Find("collider").gameObject.GetComponent<BoxCollider2D>();
        // Saved before any Exit so Admission can restore the original size.
        _default_collider_size = _box_collider.size;

        // Zero-based sibling index, 0 for Bambi_1.
        return chick_no;
	}

	protected override void SetSpriteStudio(int chick_no)
	{
        // 共通設定値
        SetDataID(DataStatus.ID_BAMBI,    // ディレクトリの動く頻度設定データID
                  2,                      // 歩く頻度設定データID
                  1,                      // 駆ける頻度設定データID
                  3,                      // 休眠から目覚める頻度
                  4,                      // 休眠に入る頻度
                  5,                      // ディレクトリの動く頻度
                  7);                     // 息子[バンビ]

        this.SLEEP_LV   = 5;    // 初期眠気度
        this.FOOD_LV    = 7;    // エサ欲しがり度

        _body           = Utils.GetChildSpriteStudioRoot(this.gameObject, "body/bambi");
        _legs           = Utils.GetChildSpriteStudioRoot(this.gameObject, "legs/bambi");
        _shadow         = Utils.GetChildSpriteStudioRoot(this.gameObject, "bambi_shadow");

        _feelings       = this.GetComponent<Feelings>();
        if (_feelings != null)
        {
            _feelings.Init(transform.Find("body/bambi/body/shoulder/neck/face/ear_R").gameObject, null);
        }

        _need_avoid_behavior = true;
        HOLE_SIZE = 0.5f;

        // 影のレイヤーだけは手動調整する
        _shadow.transform.localPosition = new Vector3(_shadow.transform.localPosition.x,
                                                      _shadow.transform.localPosition.y,
                                                      1000f);

        _cb_shadow  = _shadow.DataGetColorBlendOverwrite();
        _gSON_TYPE  = Data.eSON.BAMBI;

        // 念の為タブを合わせておく
        ChangeTab(PigManager.eTAB.MODE_1);

        CreateFaceTable(eFACE_TABLE.STAY);
        CreateFaceTable(eFACE_TABLE.WALK);
        CreateFaceTable(eFACE_TABLE.RUN);

        HideSetForce(true);

        // 期待するエサ
        _expect_food = Data.eFOOD_TYPE.NONE;
        // 指定の番号の場合は、三兄弟共通の期待するエサを用意しておく
        if (chick_no == 0)
        {
            // Only the index-0 sibling refreshes the shared static; a sibling that reaches the
            // stomach check before this has run reads the value left over from earlier.
            _reserve_expect_food = ExpectFood();    // 先に用意しておく
        }
        // おなかが空いている場合は、共通のエサを期待する
        if (d.stomach[(int)_gSON_TYPE] == 0)
        {
            // With a stomach value of 0 the sibling takes the shared food; otherwise _expect_food
            // stays NONE, which GetNextStateInternal treats as not chasing food.
            _expect_food = _reserve_expect_food;
        }

        PartsInActive();
	}

    protected override void PartsInActive()
    {
        // 無効化
        _body.transform.Find("body/shoulder/forefoot_L").gameObject.SetActive(false);
        _body.transform.Find("body/shoulder/forefoot_R").gameObject.SetActive(false);

        _body.transform.Find("body/hip/backfoot_L").gameObject.SetActive(false);
        _body.transform.Find("body/hip/backfoot_R").gameObject.SetActive(false);

        _legs.transform.Find("body/shoulder/neck").gameObject.SetActive(false);
	}

	/// <summary>
	/// Serial number no = 34 + chick_no, so 34, 35 or 36; PlayPosIndex and the z-order lookup in
	/// FixedUpdate both depend on it.
	/// </summary>
	protected override void InitGeneralTarget(int chick_no)
	{
        // 全体での通し番号を設定する
        no = 34 + chick_no;
    }

	/// <summary>
	/// While _hide_set_force is false, a step only does the one-off part hiding and deactivates the
	/// object. Afterwards, and only while running, it dispatches the state handler, updates
	/// position and depth, applies the stop/resume rule, then checks sleep and stomach.
	/// </summary>
	void FixedUpdate()
    {
        if (!_hide_set_force)
		{
			// Set before the hiding so this branch runs once per reset of the flag.
			_hide_set_force = true;
			// 裏で処理し続けるため、個別にisEnabledの切り替えをして、画面から隠す
			_body.HideSetForce(_body.IDGetParts("forefoot_L")	, true, true);
			_body.HideSetForce(_body.IDGetParts("forefoot_R")	, true, true);
			_body.HideSetForce(_body.IDGetParts("backfoot_L")	, true, true);
			_body.HideSetForce(_body.IDGetParts("backfoot_R")	, true, true);

			_legs.HideSetForce(_legs.IDGetParts("body"), true, true);
			_legs.HideSetForce(_body.IDGetParts("forefoot_L"),	false, true);
			_legs.HideSetForce(_body.IDGetParts("forefoot_R"),	false, true);

			_legs.HideSetForce(_body.IDGetParts("backfoot_L"),	false, true);
			_legs.HideSetForce(_body.IDGetParts("backfoot_R"),	false, true);

			// An inactive GameObject gets no FixedUpdate calls, so the object stays idle until
			// Admission reactivates it.
			this.gameObject.SetActive(false);
        }
		else if (running)
        {
			// 移動処理
			if      (_state == eSTATE.STAY)		OnStay();
			else if (_state == eSTATE.WALK
                   ||_state == eSTATE.RUN )     OnWalk();
			else if (_state == eSTATE.TURN)		OnTurn();
            else if (_state == eSTATE.SLEEP)	OnSleep();
			else if (_state == eSTATE.EATING)	OnEating();

			// Position is resolved after the state handler, so it acts on this step's state; depth
			// comes from the shared z table at slot no.
			SetXYPosition();
		    this.transform.localPosition = new Vector3(this.transform.localPosition.x, 
                                                       this.transform.localPosition.y, 
                                                       _zoder._z_pos[no]);	// 描画深度

		   // This rule applies only when d.IsMaster(DATA_ID, WALK_FR, 0) holds and the state is
		   // not SLEEP, TURN or EATING. The Bambi stops when four things hold: the event is not
		   // STATUS, it is already moving, it touches more than one collider or more than one
		   // friend of another type, and either the food is not NORMAL or no food is expected.
		   // Otherwise a parent collision or any contact restarts run or quick-walk motion.
		   if (d.IsMaster(DATA_ID, WALK_FR, 0)
		    && _state != eSTATE.SLEEP
		    && _state != eSTATE.TURN
		    && _state != eSTATE.EATING)
		   {
				// 当たり判定に自分以外が居て、エサを追っていない場合は止まる
				if (_pm._event != PigManager.eEVENT.STATUS
				 && _state     != eSTATE.STAY
				 && (  _collider_list.Count > 1
				 	 ||_other_type_collider_friends_count > 1)
				 && (  _food._food_state != Food.eFOOD_STATE.NORMAL
				 	 ||_expect_food      == Data.eFOOD_TYPE.NONE))
				{
					// 待機処理に入る
					StartStay();
				}
				else if (_parent_collision
					   ||(_state != eSTATE.SLEEP
				   	   && _collider_list.Count > 0))
				{
					// 親子の当たり判定に引っかかっていた場合は、その子供が移動したら移動を開始する
					// もしくは、自分自身が当たり判定に反応した場合は、その反応が無くなるまで走り続ける
					if (!_body.AnimationCheckPlay())	// quickly用のアニメーションが再生中に強制的に書き換えるのを防ぐ
				    {
					 	// 移動処理へ戻る
					 	if (d.IsMaster(DATA_ID, RUN_FR, 0))
							 {	SetRunAnimation();  }
						else
						     {	SetWalkQuicklyAnimation();  }
					}
				}
			}

		    // Sleep and stomach checks run every running step, whichever movement branch was
		    // taken.
		    ChkSleep();             // 眠気を確認する処理
            OperStomach();
       }
    }

    protected override void OnWalk()
    {
		OnWalkTarget();
	}

    /// <summary>
    /// During the turn it slides toward _via_target at _move_speed * 10 units per second. Once the
    /// body animation ends it faces _side and, unless ForceTurn returns true, either stays or
    /// resumes the movement that preceded the turn.
    /// </summary>
    protected override void OnTurn()
    {
        // 到着アニメーションを再生しながら動く
        if (_via_target != Vector2.zero)
		{
			// ステータス表示中や座っているときは、遊び位置から離れている場合だけ動かす
			if (_pm._event       == PigManager.eEVENT.STATUS
			 || _pm._event       == PigManager.eEVENT.STONE_CIRCLE && _parent_pig._stay_state == ExObject.eSTAY.SITTING)
			{
				const float DIST_SITTING = 10.0f;
				// In STATUS, or while the parent sits at the stone circle, it moves only when more
				// than 10 units from its play position; for example, 12 units away moves and 8
				// units away holds still.
				if (DIST_SITTING < Vector2.Distance(transform.localPosition, GetPlayPos(true)))
				{
					transform.localPosition = Vector2.MoveTowards(transform.localPosition, _via_target, _move_speed * 10f * Time.deltaTime);
				}
			}
			else
			{
				transform.localPosition = Vector2.MoveTowards(transform.localPosition, _via_target, _move_speed * 10f * Time.deltaTime);
			}
		}
		if (!_body.AnimationCheckPlay())
		{
            // アニメーションが完了したら次へ進む
            Utils.TurnTo(_side, this.transform);

            if (!ForceTurn())
            {
	            //---------------------------------------------------- 移行処理
				// 歩く頻度設定が無い場合は移動を開始しない
				if (!d.IsMaster(DATA_ID, WALK_FR, 0))
				{
					StartStay();	// 待機に戻る
				}
	            // 座っているときに適切な位置にいる場合は移動しない
				else if(_pm._event     == PigManager.eEVENT.STONE_CIRCLE && _parent_pig._stay_state == ExObject.eSTAY.SITTING
				      &&IsAdequatePosition(true))
				{
					StartStay();	// 待機に戻る
				}
				else if(_pm._event     == PigManager.eEVENT.STATUS
				      &&IsAdequatePosition(true))
				{
					StartStay();	// 待機に戻る
				}
				else
				{
					// _prev_state keeps the pre-turn state, so a turn started from RUN resumes
					// running; for StartRun, IGNORE makes it call SetTarget for a fresh direction.
					if (_prev_state == eSTATE.RUN)
					{
						StartRun(new Utils.sMigration(eDIR.IGNORE, eSIDE.IGNORE));	// 自由に決定させる
					}
					else
					{
						StartWalk(new Utils.sMigration(eDIR.IGNORE, eSIDE.IGNORE));	// 自由に決定させる
					}
				}
			}
        }
    }

	/// <summary>
	/// Returns without moving when the walk check holds, the event is STATUS or the parent sits at
	/// the stone circle, and it is already within 0.1 of its play position. Otherwise
	/// SetXYPositionInternal moves it. If that does not report completion and it is awake, it is
	/// pushed away from each overlapping friend that is not itself in place.
	/// </summary>
	protected override void SetXYPosition()
    {
		// 本体が動かないモードのときは、位置を調整できないため、終了
		if (d.IsMaster(DATA_ID, WALK_FR, 0))
		{
			if (_pm._event == PigManager.eEVENT.STATUS
			 || (_pm._event       == PigManager.eEVENT.STONE_CIRCLE && _parent_pig._stay_state == ExObject.eSTAY.SITTING))
			{
    			if(IsAdequatePosition(true)) {return;}
			}
		}

		// 本体の移動処理
		if(SetXYPositionInternal())				// 移動完了
        {
		    ; // 何もしない
        }
		else if(_state != eSTATE.SLEEP)
		{	// 眠っているときは居座り続ける
			// 個体同士の被りをなくす処理
			for(int i = 0;i < _collider_friends_list.Count;i++)
			{
				Chick friend = (Chick)_collider_friends_list[i];
				if (!ChkNotCollision(friend, _collider_friends_list)
				 && !friend.IsAdequatePosition(true))
				{
					// 家族以外は通常の移動量で回避する
					if (!IsFamily(friend))
					{
						// Non-family friends push it by the plain avoid vector; other Bambis
						// (IsFamily) push it twice as far.
						Vector2 avoid = Utils.GetAvoidPosFromTarget(friend.transform.localPosition, this.transform.localPosition) * 1.0f;
						this.transform.localPosition = new Vector2(this.transform.localPosition.x + avoid.x, this.transform.localPosition.y + avoid.y);
					}
					else
					{	// 家族の場合は、移動量を多めにして避ける
						Vector2 avoid = Utils.GetAvoidPosFromTarget(friend.transform.localPosition, this.transform.localPosition) * 2.0f;
						this.transform.localPosition = new Vector2(this.transform.localPosition.x + avoid.x, this.transform.localPosition.y + avoid.y);
					}
				}
			}
		}
    }

    /// <summary>
    /// Snaps the collider to the fixed angle for the current direction.
    /// </summary>
    protected override void SetStayCollider()
	{
		// 向きに合わせて当たり判定を回転させる
		_box_collider.transform.localEulerAngles = STAY_ROTATE[(int)_direction];
	}

    /// <summary>
    /// Computes the collider angle from elapsed body frames: rotate = new z - (diff / _sta_frame) *
    /// elapsed, where diff is the previous angle minus the new one. diff is negated when leaving
    /// UPWARD or DOWNWARD for the other side. Example with entries 1 and 3 (180 to 359): diff =
    /// -179; with _sta_frame 84 and elapsed 42, rotate = 359 + 89.5 = 448.5.
    /// </summary>
    protected override void SetTurnCollider(eDIR prev_dir, eSIDE prev_side, eDIR dir, eSIDE side)
	{
		int elapsed     = (_body.FrameNoNow - _body.FrameNoStart);

		// 回転量の計算
		float diff      = (STAY_ROTATE[(int)prev_dir].z - STAY_ROTATE[(int)dir].z);
		// 上向きと下向きから左右が変わる場合は、回転方向を反転させる
		if (prev_dir    == eDIR.DOWNWARD
		 || prev_dir    == eDIR.UPWARD)
		{
			if(prev_side != side)
			{
				diff *= -1;
			}
		}
		// 経過フレームから回転量を計算する
		float rotate    = STAY_ROTATE[(int)dir].z - (diff / (float)_sta_frame) * elapsed;

		_box_collider.transform.localEulerAngles = new Vector3(STAY_ROTATE[(int)dir].x, STAY_ROTATE[(int)dir].y, rotate);
	}

	/// <summary>
	/// Returns a fixed 2.0 while touching a parent or any collider, giving a steady retreat speed;
	/// otherwise a random value between 1.5 and 2.0.
	/// </summary>
	protected override float GetSpeed()
	{
		// 移動速度のセット(少し早めに)
		if (_parent_collision
		 || _collider_list.Count > 0)
		{	// 近づいた場合は、一定速度で離れていく
			return 2.0f;
		}
		else
		{	// バンビはやや動きが速いイメージ
			return Random.Range(1.50f, 2.0f);
		}
	}

    //============================================================
    // 回避の挙動に使う目標位置
    //============================================================
    protected override Vector2 GetTargetOther()
    {
 		// Falls back to the leader's target only when PrimaryTarget returns exactly Vector2.zero,
 		// which is treated as no target.
 		Vector2 other = PrimaryTarget();
		if (other == Vector2.zero)
		{
			return GetTargetLeader();
 		}
		return other;
    }

    //============================================================
    // 次の行動を決める
    //============================================================
    protected override ExObject.eSTATE GetNextState()
	{
        // 歩く頻度設定がある場合
		if (d.IsMaster(DATA_ID, WALK_FR, 0))
	    {
			// With walking enabled, in STATUS or while the parent sits at the stone circle, a
			// Bambi already in place always stays; every other case goes to GetNextStateInternal.
			if (_pm._event == PigManager.eEVENT.STATUS
			 || (_pm._event  == PigManager.eEVENT.STONE_CIRCLE && _parent_pig._stay_state == ExObject.eSTAY.SITTING) )
		    {
				if (IsAdequatePosition(correct: true))
				{
			   		return eSTATE.STAY;
				}
			}
		}

	    return GetNextStateInternal();
	}
    /// <summary>
    /// Returns the current state unchanged when no transition fires.
    /// </summary>
    protected override ExObject.eSTATE GetNextStateInternal()
	{
		if (_state == eSTATE.STAY)
		{	// 待機→どちらかに移動する(1/7の確率または行動頻度設定が見つかった場合は移動する)
			// rnd is 0 to 6. WALK needs rnd 1 (1 in 7). RUN needs rnd 5 or 6 (2 in 7) or any
			// expected food, and is also tried when rnd is 1 but walking is off. Failing both,
			// TURN fires on a separate 1-in-5 draw.
			int rnd = Random.Range(0, 7);

            // 歩く選択肢
			if(d.IsMaster(DATA_ID, WALK_FR, 0) && rnd == 1)
			{
				return eSTATE.WALK;
			}
			else if(d.IsMaster(DATA_ID, RUN_FR, 0))
			{
				if(rnd >= 5
				 ||_expect_food != Data.eFOOD_TYPE.NONE)
				{
					return eSTATE.RUN;
				}
			}
			if (d.IsMaster(DATA_ID, DIR_LV, 0)
				   &&Random.Range(0, 5) == 3)
			{	// 右か左を向く動作にする
				return eSTATE.TURN;
			}
		}
		else if (_state == eSTATE.WALK
		 	   ||_state == eSTATE.RUN)
		{	// 移動→待機する(1/2の確率)
			// エサを期待している場合は走り続ける
			if (_expect_food != Data.eFOOD_TYPE.NONE)
			{
				// Expecting food returns RUN every time; otherwise a moving Bambi stops with a
				// 1-in-2 chance per decision.
				return eSTATE.RUN;
			}
			else if (Random.Range(0, 2) == 0)
			{
				return eSTATE.STAY;
			}
		}
		else if (_state == eSTATE.EATING)
		{	// 食べたら待機に戻る
			return eSTATE.STAY;
		}
        else if (_state == eSTATE.HIBER
		       &&d.IsMaster(DATA_ID, STUP_FR, 0))
		{	// 目覚める
			// HIBER leaves for STAY only when the STUP_FR check holds; otherwise the final return
			// keeps it hibernating.
			return eSTATE.STAY;
		}

        return _state;
	}

	//============================================================
	// プレイエリアに関する処理
	//============================================================
	protected override int PlayPosIndex()
	{
 		// Maps no 34, 35 and 36 to play slots 4, 5 and 6, so no must already be set.
 		return 4 + (no - 34);
    }

	protected override Vector2 GetPlayPos(bool correct)
	{
		return _play_area.GetFriendPlayPos(PlayPosIndex(), transform.localPosition, correct);
    }

	public override bool IsAdequatePosition(bool correct)
	{
	    // Being within 0.1 units of the play position counts as in place; correct is passed
	    // straight to GetFriendPlayPos.
	    float adequate = 0.1f;
		if (adequate > Vector2.Distance(transform.localPosition, GetPlayPos(correct)))
		{
			return true;
		}
		return false;
    }

	//============================================================
	// 状態遷移処理
	//============================================================
    public override void Admission(Hole hole, bool quickly)
    {
		// Reactivates the object that FixedUpdate deactivated and clears the forced hide before
		// placement.
		this.gameObject.SetActive(true);
		HideSetForce(false);

		_hole = hole;
		// 向きを初期化
		InitDir();

		// 当たり判定を復活させる
		_box_collider.size = _default_collider_size;

		// 入場前は寝て待っているアニメーションに差し替えておく
		SetSleepAnimation();

		// 認知できている向きにセットしておく
		Utils.TurnTo(_side, this.transform);

		// 開始位置を決める
		Vector3 position;
		// MODE_2 puts it straight on its play position with the hole forced visible; other tabs
		// start it near the leader or at a fixed point of the play area.
		if (_pm._tab == PigManager.eTAB.MODE_2)
		{	// エリア内に直接配置
			position   = GetPlayPos(correct: true);

			// モード２のときは、最初から手前側にする
			_hole._force_visible = true;

			// Z座標をバンビ用に調整する
			_play_area.SetFriendPosZForHole(PlayPosIndex(), false);
		}
		else
		{
			// エリアには直接配置しない
			_hole._force_visible = false;

			if(_leader == null)
			{
				// 首領がいない場合
				// プレイエリアの絶対値から、新座標を決める
	            Vector2 _player_pos00 = _play_area._pos_sub[1].transform.localPosition;	// 左上絶対位置
	            Vector2 _player_pos11 = _play_area._pos_sub[3].transform.localPosition;		// 右下絶対位置
	            // x is the midpoint between the two corner markers, and y is the top-left marker's
	            // y plus an integer from 0 to 9; y is then clamped to at least the bottom limit
	            // plus 30.
	            position = new Vector2(_player_pos00.x + ((_player_pos11.x - _player_pos00.x) * 0.5f), _player_pos00.y + Random.Range(0, 10));

				if (position.y < _area_limit_r_btm.transform.localPosition.y + 30)
				{
	               position.y = _area_limit_r_btm.transform.localPosition.y + 30;
	            }
			}
			else
			{
				// 首領がいる場合は、首領から距離50、番号ごとの角度の位置に配置する
				int base_angle = this.no * 45 % 360;
				// Angle is no * 45 mod 360, so no 34, 35 and 36 give 90, 135 and 180 degrees at
				// distance 50 from the leader.
				position   = Utils.GetPosFromDistanceAndAngle(_leader.transform.localPosition, 50f, base_angle);
				if (position.y < _area_limit_r_btm.transform.localPosition.y + 30)
				{
					// When below the limit it is lifted 30 to 49 units above it (integer
					// Random.Range excludes 50) and moved 30 units left.
					position.y = _area_limit_r_btm.transform.localPosition.y + Random.Range(30, 50);

					// 少し左にずらす
					position.x -= 30;
				}
			}
		}

		// quickly places it at once and finishes through FixAdmission; otherwise it parks at z
		// 3500 with the shadow hidden and hands itself to hole.Admission.
		if (quickly)
		{	// 時系列に影響がないため、ここで直接開始する
	    	transform.localPosition = position;
	    	FixAdmission();
		}
		else
		{
	    	transform.localPosition               = new Vector3(position.x, position.y, 3500f);	// 暫定でエリア前方に来るように配置

	    	_shadow.HideSetForce(0, true, true);

			hole.Admission(this);

			// 強制的に配置位置を変えるため、初期状態に戻す
			SetSleepAnimation();
		}
    }
    public override void Exit(Hole hole)
    {
        // After the base exit the collider gets zero size, which Admission later replaces with
        // _default_collider_size.
        base.Exit(hole);

 		// 当たり判定をなくす
		_box_collider.size = Vector2.zero;
    }

    //============================================================
    // アニメーション関連の完全な上書き処理
    //============================================================
	protected override void StartRun(Utils.sMigration expect_next)
	{
		// 目標位置を生成する
		Utils.sMigration dir = (expect_next.dir != eDIR.IGNORE) ? expect_next : SetTarget();
		// Previous direction and side are captured before being overwritten, so a change can be
		// detected and a turn inserted.
		eDIR prev_dir  = _direction;
		eSIDE prev_side= _side;
		// 現在の方向
		_direction     = dir.dir;
		_side          = dir.side;

		// Random run speed between 1.5 and 2.0; every animation that multiplies by _move_speed
		// scales with it.
		_move_speed    = Random.Range(1.5f, 2f);
		SetState(ExObject.eSTATE.RUN);
		// 移動アニメ前に向きを変えるアニメを挟む
		if (prev_dir   != _direction
		 || prev_side  != _side)
		{
			// When direction or side changes, StartTurn runs with RUN as the follow-up; otherwise
			// face, orientation, run animation and collider angle are applied at once.
			StartTurn(prev_dir, prev_side, ExObject.eSTATE.RUN);
		}
		else
		{
			_face           = GetNextFace(eFACE_TABLE.RUN);
	    	Utils.TurnTo(_side, this.transform);
			SetRunAnimation();
			SetStayCollider();
		}

		if (_feelings != null)
		{
			// 1/30の確率でドキドキする
			if(Random.Range(0, 30) == 11)
			{
				_feelings.FeelingsHeart(_direction, 2, 1);
			}
		}

		// ボイスを再生しておく
		PlayVoice();
	}

	/// <summary>
	/// Empty, so the voice call in StartRun plays nothing for Bambi.
	/// </summary>
	protected override void PlayVoice()
	{
	}

	protected override bool IsFamily(Chick other)
	{
		if (other.IsBambi())
		{
			return true;
		}

		return false;

	}

	protected override Collider2D MyCollider()
	{
		return _box_collider;
	}

	/// <summary>
	/// Limit scales with d.born at this type's index; for example, a value of 2 gives 80.
	/// </summary>
	protected override int OperStomachLimit()
	{
		return 40 * d.born[(int)_gSON_TYPE];
	}

	/// <summary>
	/// When _family_id is 0, a food is drawn at random from the first cnt entries that
	/// Utils.SetEnableFood keeps from the filter, and it is stored in the shared static. Every
	/// caller then gets the shared value, or BAIT when it is NONE.
	/// </summary>
	protected override Data.eFOOD_TYPE ExpectFood()
	{
		// バンビ1は三兄弟共通のエサを選ぶ
		if (_family_id == 0)
		{
			Data.eFOOD_TYPE[] filter = { Data.eFOOD_TYPE.BAIT      ,
										 Data.eFOOD_TYPE.GRASS     ,
										 Data.eFOOD_TYPE.STRAWBERRY,
										 Data.eFOOD_TYPE.ORANGE    ,
										 Data.eFOOD_TYPE.GRAPE     ,
										 Data.eFOOD_TYPE.APPLE    };
			Data.eFOOD_TYPE[] list;
			int cnt = Utils.SetEnableFood(d, filter, out list);

			_reserve_expect_food = list[Random.Range(0, cnt)];
		}

		if (_reserve_expect_food == Data.eFOOD_TYPE.NONE) 	return Data.eFOOD_TYPE.BAIT;

		return _reserve_expect_food;
    }

	//============================================================
	// アニメーション関連の処理設定
	//============================================================
    // 歩き状態アニメ
	protected override void SetWalkAnimation()
    {
		// 走り状態のときは駆けアニメにする
		if (_state == eSTATE.RUN)
		{
			// In RUN state a walk request shows the run animation instead.
			SetRunAnimation();
		}
		else
		{
			SetBodyWalkAnimation(_body	, 1.0f * _move_speed);
			SetBodyWalkAnimation(_legs	, 1.0f * _move_speed);
			SetShadowWalkAnimation(1.0f);
		}
	}
    /// <summary>
    /// Fixed speed of 1.5, independent of _move_speed, used when resuming after a collision in
    /// FixedUpdate.
    /// </summary>
    protected override void SetWalkQuicklyAnimation()
    {
		SetBodyWalkAnimation(_body	, 1.5f);
		SetBodyWalkAnimation(_legs	, 1.5f);
		SetShadowWalkAnimation(1.5f);
    }
    // 駆け状態アニメ
    protected override void SetRunAnimation()
    {
		SetBodyRunAnimation(_body	, 1.0f * _move_speed);
		SetBodyRunAnimation(_legs	, 1.0f * _move_speed);
		// The shadow holds its stay pose while running.
		SetShadowStayAnimation(1.0f);
    }
    // ターンアニメ(通常)
    protected override void SetTurnAnimation(eDIR prev, eFACE face)
    {
		SetBodyTurnAnimation(_body	, prev, face, 1.0f * _move_speed);
		SetBodyTurnAnimation(_legs	, prev, face, 1.0f * _move_speed);
		SetShadowTurnAnimation(prev, face, 1.0f * _move_speed);
    }
    // ターンアニメ(走り)
    protected override void SetRunTurnAnimation(eDIR prev, eFACE face)
    {
		SetBodyRunTurnAnimation(_body	, prev, face, 1.0f * _move_speed);
		SetBodyRunTurnAnimation(_legs	, prev, face, 1.0f * _move_speed);
		SetShadowRunTurnAnimation(prev, face, 1.0f * _move_speed);
    }
    // 専用アニメ
    protected void   SetStartSleepAnimation()
    {
        SetBodyStartSleepAnimation(_body	, 1.0f);
        SetBodyStartSleepAnimation(_legs	, 1.0f);
        SetShadowStayAnimation(1.0f);
    }

	//------------------------------------------------------------ SpriteStudio
	// 歩き状態を再生する
	protected override void SetBodyWalkAnimation(Script_SpriteStudio_Root sprite, float speed)
    {
		// The local no hides the field no inside this method; it is the clip index for "run_" plus
		// direction + 1, so direction 0 picks run_1. Walk frames run from 21 + face * 13 to 11
		// frames later: face 1 gives 34 to 45.
		int no 		= Utils.AnimationNo(sprite, "run" + "_" + ((int)_direction + 1));

		int sta 	= 21 + (int)_face * 13;
		int end 	= sta + 11;
		Utils.AnimationPlay(sprite, no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,	sta, "_start", end );
    }
	// 駆け状態を再生する
	protected void SetBodyRunAnimation(Script_SpriteStudio_Root sprite, float speed)
    {
		int no 		= Utils.AnimationNo(sprite, "run" + "_" + ((int)_direction + 1));

		// Run frames go from 60 + face * 8 to 6 frames later; face 1 gives 68 to 74.
		int sta 	= 60 + (int)_face * 8;
		int end 	= sta + 6;
		Utils.AnimationPlay(sprite, no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,	sta, "_start", end );
    }
	// ターンアニメを再生する
	protected override void SetBodyTurnAnimation(Script_SpriteStudio_Root sprite, eDIR prev, eFACE face, float speed)
	{
		int no      = Utils.AnimationNo(sprite, "run" + "_" + ((int)prev + 1));

		// Start and end are kept in fields so SetTurnCollider can read _sta_frame: 84 to 95, or 97
		// to 108 for FRONT_R; the clip comes from the previous direction.
		_sta_frame  = 84;
		if (face    == eFACE.FRONT_R)
             _sta_frame  = 97;
		_end_frame  = _sta_frame + 11;

		Utils.AnimationPlay(sprite, no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, _sta_frame, "_start", _end_frame);
	}
	// 駆けターンアニメを再生する
	protected void SetBodyRunTurnAnimation(Script_SpriteStudio_Root sprite, eDIR prev, eFACE face, float speed)
	{
		int no      = Utils.AnimationNo(sprite, "run" + "_" + ((int)prev + 1));

		// Run turn frames are 110 to 116, or 118 to 124 for FRONT_R, again stored for
		// SetTurnCollider.
		_sta_frame  = 110;
		if (face    == eFACE.FRONT_R)
             _sta_frame  = 118;
		_end_frame  = _sta_frame + 6;

		Utils.AnimationPlay(sprite, no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, _sta_frame, "_start", _end_frame);
	}
    //--------
    // 座り(座りから寝るまでのアニメ)を再生する
    protected void SetBodyStartSleepAnimation(Script_SpriteStudio_Root sprite, float speed)
    {
		int no 		= Utils.AnimationNo(sprite, "run" + "_" + ((int)_direction + 1));

		int sta 	= 126;
		int end 	= sta + 6;
		Utils.AnimationPlay(sprite, no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,	sta, "_start", end );
    }
	//--------
	// 寝ているアニメを再生する
	protected override void SetBodySleepAnimation(Script_SpriteStudio_Root sprite, float speed)
    {
		int no 		= Utils.AnimationNo(sprite, "run" + "_" + ((int)_direction + 1));

		int sta 	= 132;
		int end 	= sta + 6;
		Utils.AnimationPlay(sprite, no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,	sta, "_start", end );
    }
    //--------
	// 食べ物を食べる(走らない)
	protected override void SetBodyEatingAnimation(Script_SpriteStudio_Root sprite, float speed)
    {
		int no 		= Utils.AnimationNo(sprite, "run" + "_" + ((int)_direction + 1));

		int sta 	= 139;
		int end 	= sta + 4;
		Utils.AnimationPlay(sprite, no, 10, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,	sta, "_start", end );
    }

	//------------------------------------------------------------ SpriteStudio
	// 停止状態を再生する
	protected override void SetShadowStayAnimation(float speed)
    {
		int no = Utils.AnimationNo(_shadow, "run" + "_" + ((int)_direction + 1));

		// Start and end are both frame 0, so the shadow holds a single frame.
		Utils.AnimationPlay(_shadow, no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 0, "_start", 0);
    }
	// 歩き状態を再生する
	protected void SetShadowWalkAnimation(float speed)
	{
		int no      = Utils.AnimationNo(_shadow, "run" + "_" + ((int)_direction + 1));

		int sta = 1;
		int end = sta + 11;
		Utils.AnimationPlay(_shadow, no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, sta, "_start", end);
	}
	//--------
	// 寝ているアニメを再生する
	protected override void SetShadowSleepAnimation(float speed)
	{
		int no      = Utils.AnimationNo(_shadow, "run" + "_" + ((int)_direction + 1));

		int sta = 56;
		// Start equals end at 56, so a single frame is held.
		Utils.AnimationPlay(_shadow, no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, sta, "_start", sta);
	}
	//--------
	// ターンアニメを再生する
	protected override void SetShadowTurnAnimation(eDIR prev, eFACE face, float speed)
	{
		int no      = Utils.AnimationNo(_shadow, "run" + "_" + ((int)prev + 1));

		// Shadow turn frames are 14 to 25, or 27 to 38 for FRONT_R.
		int sta     = 14;
		if (face    == eFACE.FRONT_R)
             sta        = 27;
		int end     = sta + 11;

		Utils.AnimationPlay(_shadow, no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, sta, "_start", end);
	}
	// 駆けターンアニメを再生する
	protected void SetShadowRunTurnAnimation(eDIR prev, eFACE face, float speed)
	{
		int no      = Utils.AnimationNo(_shadow, "run" + "_" + ((int)prev + 1));

		// Shadow run turn frames are 40 to 46, or 48 to 54 for FRONT_R.
		int sta     = 40;
		if (face    == eFACE.FRONT_R)
             sta        = 48;
		int end     = sta + 6;

		Utils.AnimationPlay(_shadow, no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, sta, "_start", end);
	}
}
