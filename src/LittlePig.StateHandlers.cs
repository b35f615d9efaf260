/*
 * Drives a piglet's per-frame behaviour through a set of state handlers: grabbing and walking with
 * a partner object, diving toward a chosen teat of the sow, and climbing onto, creeping over and
 * getting off a sibling that is already feeding. Each handler moves the piglet by a
 * Time.deltaTime-scaled step and waits for the current sprite animation to finish, checked through
 * _sprite.AnimationCheckPlay. It then switches _stay_state or _feed_go_boobs_state, or hands
 * control back through SetNextBehavior or StartTurn. Teat targets are held in _force_target and
 * _feed_pos and are re-queried from _parent_pig._boobs whenever the piglet arrives, because the
 * teat points can move. The ray checks at the end report whether a candidate direction is blocked
 * by the sow, another piglet or objects on other layers.
 */
using UnityEngine;
using System;

public partial class LittlePig : Pig
{	
    /// <summary>
    /// These are the sub-phases of OnDashGetOn: climbing onto a feeding sibling, crawling over it,
    /// and dropping off. NONE is restored when a dive or a get-off finishes.
    /// </summary>
    public enum eFEED_GO_BOOBS_STATE
    {
        NONE =0,
        TAG_GETON = 0x1000,
        GETON = TAG_GETON + 1,
        CREEPING = TAG_GETON + 2,
        GETOFF = TAG_GETON + 4,
        TAG_DIVE = 0x2000,
        DIVE = TAG_DIVE + 1,
    };
    public static bool Tag(eFEED_GO_BOOBS_STATE tag, eFEED_GO_BOOBS_STATE val)
    {
        if ((int)tag == (0xF000 & (int)val)) { return true; }
        return false;
    }
    public static bool Tag(Pig.eSUB_STATE tag, Pig.eSUB_STATE val)
    {
        if ((int)tag == (0xF000 & (int)val)) { return true; }
        return false;
    }
	///////////////////////
	//子豚全体の行動処理 //
	///////////////////////

    /////////////////////
    // STAY処理        //
    /////////////////////
    protected override void OnStay()
    {
        // Each stay family has its own handler; the plain stay, sitting and struggle are handled
        // here, and every branch only moves on once the current animation loop has finished.
        if (Tag(eSTAY.TAG_GRAB, _stay_state)) {
            OnStayGrab();
        } else if (Tag(eSTAY.TAG_GETON, _stay_state)) {
            OnStayCreep();
        } else if (Tag(eSTAY.TAG_LOOKIN, _stay_state)) {
            OnStayLookin();
        } else if (Tag(eSTAY.TAG_PLAYFUL, _stay_state)) {
            OnStayPlayful();
        } else if (_stay_state == eSTAY.STRUGGLE) {
            // もみくちゃ終了
            if (!_sprite.AnimationCheckPlay()) {
                _stay_state = eSTAY.NORMAL;
                SetPartsHideDefault();
                Utils.TurnTo(_side, transform);
                SetNextBehavior();
            }
        } else if (_stay_state == eSTAY.SITTING_START) {
            if (!_sprite.AnimationCheckPlay()) {
                SetSittingAnimation();
                _stay_state = eSTAY.SITTING;
            }
        } else if (_stay_state == eSTAY.SITTING) {
            if (!_sprite.AnimationCheckPlay()) {
                if (IsNeedStop()) {
                    // 後ろ向きのままでは立てないので、一度横を向く
                    if (_face_dir != PigAnimation.eFACE_DIR.UP) {
                        SetSittingEndAnimation();
                        _stay_state = eSTAY.SITTING_END;
                    } else {
                        _play_count++;
                        PigAnimation.eFACE_DIR next = PigAnimation.eFACE_DIR.FRONT;
                        if (d.IsMaster(DATA_ID, SITTING_UP, d.FaceToID(PigAnimation.eFACE_DIR.UP_L)) && UnityEngine.Random.Range(0, 2) == 0) {
                            next = PigAnimation.eFACE_DIR.UP_L;
                        } else if (d.IsMaster(DATA_ID, SITTING_UP, d.FaceToID(PigAnimation.eFACE_DIR.UP_R))) {
                            next = PigAnimation.eFACE_DIR.UP_R;
                        }
                        SetSittingChgAnimation(_face_dir, next);
                        _face_dir = next;
                    }
                } else {
                    PigAnimation.eFACE_DIR next = SetSittingNextFaceDir(_face_dir);
                    if (next == _face_dir) {
                        SetSittingAnimation();
                    } else {
                        SetSittingChgAnimation(_face_dir, next);
                        _face_dir = next;
                    }
                    _play_count--;
                }
            }
        } else if (_stay_state == eSTAY.SITTING_END) {
            if (!_sprite.AnimationCheckPlay()) {
                _adjust_turn_migration.dir = eDIR.IGNORE;
                _stay_state = eSTAY.NORMAL;
                SetStayAnimation(_direction, _face_dir);
                SetStayCollider();
            }
        } else {
            // 母豚の背中に乗っている時は、母豚が寝ていないか遊び終わったら降りる
            if (_climb && !_sprite.AnimationCheckPlay()) {
                bool parent_rest = (_parent_pig._state == eSTATE.SLEEP) || (_parent_pig._state == eSTATE.STAY && _parent_pig._stay_state == eSTAY.SITTING);
                if (_climb_get_off || !parent_rest || _play_count <= 0) {
                    StartGetOff();
                    return;
                }
            }
            // ボタンの上で止まっていたら、次の行動の前に降りる（上にいなければボタンを離すだけ）
            if (_climb_button != null && _geton_obj == null && _play_count <= 0 && !_sprite.AnimationCheckPlay()) {
                if (_climb_button._box_collider != null && _climb_button._box_collider.OverlapPoint(transform.position)) {
                    StartGetOff();
                    return;
                }
                _climb_button = null;
            }

            if (!_sprite.AnimationCheckPlay()) {
                if (_on_walk_scratch) {
                    // 歩きながら掻いた後は歩きに戻る
                    _on_walk_scratch = false;
                    StartWalk();
                } else if (_play_count <= 0) {
                    if (_to_face_dir != PigAnimation.eFACE_DIR.MAX) {
                        _face_dir = _to_face_dir;
                    }
                    if (_adjust_turn_migration.dir != eDIR.IGNORE) {
                        StartTurn(_adjust_turn_migration);
                    } else if (_adjust_walk_face_dir != PigAnimation.eFACE_DIR.MAX) {
                        _adjust_walk_face_dir = PigAnimation.eFACE_DIR.MAX;
                        StartWalk();
                    } else if (_adjust_run_face_dir != PigAnimation.eFACE_DIR.MAX) {
                        _adjust_run_face_dir = PigAnimation.eFACE_DIR.MAX;
                        StartRun();
                    } else if (_adjust_sitting_face_dir != PigAnimation.eFACE_DIR.MAX) {
                        _adjust_sitting_face_dir = PigAnimation.eFACE_DIR.MAX;
                        StartSitting();
                    } else {
                        _to_face_dir = PigAnimation.eFACE_DIR.MAX;
                        SetNextBehavior();
                    }
                } else {
                    _play_count--;
                    if (_reserved_state == eSTATE.NONE) {
                        if (_to_face_dir != PigAnimation.eFACE_DIR.MAX) {
                            _face_dir = _to_face_dir;
                            _to_face_dir = PigAnimation.eFACE_DIR.MAX;
                        } else {
                            _to_face_dir = SetStayNextFaceDir(_face_dir);
                        }
                    }
                    if (_to_face_dir == PigAnimation.eFACE_DIR.MAX || _to_face_dir == _face_dir) {
                        // たまに掻く
                        if (_reserved_state == eSTATE.NONE && IsPossibleToScratch(_face_dir) && UnityEngine.Random.Range(0, 10) == 3) {
                            BetweenDoScratch();
                        } else {
                            SetStayAnimation(_direction, _face_dir);
                        }
                    } else {
                        SetStayChgAnimation(_direction, _face_dir, _to_face_dir);
                    }
                    if (_reserved_state != eSTATE.NONE) {
                        if (_to_face_dir != PigAnimation.eFACE_DIR.MAX) {
                            _face_dir = _to_face_dir;
                            _to_face_dir = PigAnimation.eFACE_DIR.MAX;
                        }
                    }
                }
            }
        }
    }

    /////////////////////////
    // STAY_PLAYFUL処理    //
    /////////////////////////
    void OnStayPlayful()
    {
        // A jump carries the piglet toward _target (20 units toward the sow, or a sibling's
        // shoulder) while the clip plays; the other playful clips leave _target on the spot.
        transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, 30.0f * Time.deltaTime);

        if (!_sprite.AnimationCheckPlay()) {
            Utils.TurnTo(_side, transform);
            SetPartsHideDefault();
            if (_stay_state == eSTAY.PLAYFUL_TURN && _playful_obj != null && _playful_obj.IsLittlePig()) {
                // 相手の子豚の方を向いたので、もう一度じゃれに行く
                LittlePig other = _playful_obj.gameObject.GetComponent<LittlePig>();
                InitPlayfulObj();
                _stay_state = eSTAY.NORMAL;
                StartPlayfulOtherPig(other);
                if (_stay_state != eSTAY.NORMAL) {
                    return;
                }
            }
            InitPlayfulObj();
            _stay_state = eSTAY.NORMAL;
            StartStay(_face_dir);
        }
    }

    /////////////////////////////////
    // GET_ON → CREEPING → GET_OFF //
    /////////////////////////////////
    void OnStayCreep()
    {
        // The piglet heads for what it gets on: the spot on the sow's back when climbing, the
        // entry point of a box, the object it rides, or _target when leaving a box.
        Vector2 target = _target;
        if (_climb) {
            target = _climb_target;
        } else if (_enter_box != null && _enter_state == eENTER_STATE.ENTER) {
            target = (_stay_state == eSTAY.GET_OFF) ? _target : _enter_box.EnterTarget(this);
        } else if (_geton_obj != null && _stay_state != eSTAY.GET_OFF) {
            target = _geton_obj.LocalPosition();
        }

        if (_stay_state == eSTAY.GET_ON) {
            // 乗る
            transform.localPosition = Vector2.MoveTowards(transform.localPosition, target, _walk_speed * Time.deltaTime);
            if (!_sprite.AnimationCheckPlay()) {
                Utils.TurnTo(_side, transform);
                if (_enter_box != null && _enter_state == eENTER_STATE.ENTER) {
                    // 箱の中へ飛び込む
                    _target = _enter_box.EnterBox(this);
                    StartGetOff();
                } else if (_enter_state == eENTER_STATE.EXIT) {
                    // 箱から出た
                    StartGetOff();
                } else {
                    _OnStay_creep_count = 0;
                    StartCreep();
                }
            }
        } else if (_stay_state == eSTAY.CREEPING) {
            // 背中の上を這う
            transform.localPosition = Vector2.MoveTowards(transform.localPosition, target, _walk_speed * 0.5f * Time.deltaTime);
            if (!_sprite.AnimationCheckPlay()) {
                _OnStay_creep_count++;
                if (_climb) {
                    // 母豚の背中に着いたらその上で過ごす
                    if (Vector2.Distance(transform.localPosition, target) < 1.0f || _OnStay_creep_count > 10) {
                        Utils.TurnTo(_side, transform);
                        StartStay(_face_dir);
                        _play_count = UnityEngine.Random.Range(10, 20);
                    } else {
                        StartCreep();
                    }
                } else if (_climb_button != null && _climb_button == _geton_obj) {
                    // ボタンの上に立つ
                    InitGetonObj();
                    Utils.TurnTo(_side, transform);
                    StartStay(_face_dir);
                } else if (_geton_obj == null || _OnStay_creep_count > UnityEngine.Random.Range(2, 6)) {
                    StartGetOff();
                } else {
                    StartCreep();
                }
            }
        } else if (_stay_state == eSTAY.GET_OFF) {
            // 降りる
            if (_enter_box != null && _enter_state == eENTER_STATE.ENTER) {
                transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, _walk_speed * Time.deltaTime);
            } else if (GetFrameNow(_sprite) >= 6) {
                Vector2 ahead = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 10.0f, Utils.GetStandardAngle(_direction, _side));
                transform.localPosition = Vector2.MoveTowards(transform.localPosition, ahead, _walk_speed * 1.5f * Time.deltaTime);
            }
            if (!_sprite.AnimationCheckPlay()) {
                InitGetonObj();
                if (_enter_box != null && _enter_state == eENTER_STATE.ENTER) {
                    // 箱の中から覗く
                    StartLookin(_enter_box);
                    return;
                }
                if (_enter_state == eENTER_STATE.EXIT) {
                    _enter_box = null;
                    _enter_state = eENTER_STATE.NONE;
                }
                _climb = false;
                _climb_get_off = false;
                _climb_button = null;
                InitPlayfulObj();
                _stay_state = eSTAY.NORMAL;
                SetPartsHideDefault();
                SetStayCollider();
                Utils.TurnTo(_side, transform);
                SetNextBehavior();
            }
        }
    }

    /////////////////////////
    // LOOKIN処理          //
    /////////////////////////
    void OnStayLookin()
    {
        if (_stay_state == eSTAY.LOOKIN_START) {
            transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, _walk_speed * Time.deltaTime);
            if (!_sprite.AnimationCheckPlay()) {
                _stay_state = eSTAY.LOOKIN;
                SetLookinAnimation();
            }
        } else if (_stay_state == eSTAY.LOOKIN) {
            if (!_sprite.AnimationCheckPlay()) {
                _play_count--;
                if (_play_count <= 0 || (_enter_box == null && _climb_button == null && _pm._event != PigManager.eEVENT.LOOKIN)) {
                    _stay_state = eSTAY.LOOKIN_END;
                    SetLookinEndAnimation();
                } else if (UnityEngine.Random.Range(0, 4) == 1) {
                    // きょろきょろ
                    PigAnimation.eFACE_DIR next = (_face_dir == PigAnimation.eFACE_DIR.UP_L) ? PigAnimation.eFACE_DIR.UP_R : PigAnimation.eFACE_DIR.UP_L;
                    if (UnityEngine.Random.Range(0, 2) == 0) {
                        next = PigAnimation.eFACE_DIR.UP;
                    }
                    if (next != _face_dir) {
                        SetLookinChgAnimation(next);
                        _face_dir = next;
                    } else {
                        SetLookinAnimation();
                    }
                } else {
                    SetLookinAnimation();
                }
            }
        } else if (_stay_state == eSTAY.LOOKIN_END) {
            if (!_sprite.AnimationCheckPlay()) {
                _face_dir = PigAnimation.eFACE_DIR.FRONT;
                if (_enter_box != null && _enter_state == eENTER_STATE.ENTER) {
                    // 箱から出る
                    _enter_box.ExitBox(this);
                    ExitBox(_enter_box);
                } else {
                    InitPlayfulObj();
                    _climb_button = null;
                    _stay_state = eSTAY.NORMAL;
                    SetPartsHideDefault();
                    StartStay(_face_dir);
                }
            }
        }
    }

    // 歩き・走り・ダッシュ共通: 一歩進む。乳首に着いて吸い始めたか、目的地に着いたら true
    // (a teat or other forced target reached on foot is handled as in the dash)
    bool MoveToTarget()
    {
        bool end;
        bool is_arrival = ArrivalForceTarget(out end);
        if (end) {
            _to_face_dir = PigAnimation.eFACE_DIR.MAX;
            SetPartsHideDefault();
            StartFeed();
            return true;
        }

        MoveTowards(_walk_speed * Time.deltaTime);
        if (is_arrival) {
            ArrivalTarget();
            return true;
        }
        return false;
    }

    // 母豚にぶつかって進めない時は、道を選び直す。選び直したら true
    bool ChooseWayAgain()
    {
        if ((_core_collision || _parent_collision) && _force_target.pos != Vector2.zero) {
            _backward = false;
            SetNextBehavior();
            return true;
        }
        return false;
    }

    /////////////////////////
    // WALK処理            //
    /////////////////////////
    protected override void OnWalk()
    {
        if (MoveToTarget()) {
            return;
        }

        if (0.01f > Vector2.Distance(transform.localPosition, _target)) {
            // 目的地に着いたら、歩きのループが終わるのを待って次の行動へ
            if (!_sprite.AnimationCheckPlay()) {
                if (_to_face_dir != PigAnimation.eFACE_DIR.MAX) {
                    _face_dir = _to_face_dir;
                }
                _to_face_dir = PigAnimation.eFACE_DIR.MAX;
                SetNextBehavior();
            }
        } else if (!_sprite.AnimationCheckPlay()) {
            if (ChooseWayAgain()) {
                return;
            }
            if (_force_target.pos == Vector2.zero && IsPossibleToScratch(_face_dir) && UnityEngine.Random.Range(0, 20) == 3) {
                // 立ち止まって掻く
                _on_walk_scratch = true;
                _state = eSTATE.STAY;
                _stay_state = eSTAY.NORMAL;
                SetStayCollider();
                BetweenDoScratch();
                return;
            }
            PigAnimation.eFACE_DIR now = _face_dir;
            PigAnimation.eFACE_DIR to = _to_face_dir;
            if (to != PigAnimation.eFACE_DIR.MAX) {
                _face_dir = _to_face_dir;
            }
            _to_face_dir = SetWalkNextFaceDir(to);
            if (_to_face_dir == _face_dir) {
                _to_face_dir = PigAnimation.eFACE_DIR.MAX;
            }
            if (_to_face_dir == PigAnimation.eFACE_DIR.MAX) {
                int frame = GetWalkChgFrame(_direction, now, to);
                SetWalkAnimation(_direction, _face_dir, frame, 0);
            } else {
                SetWalkChgAnimation(_direction, _face_dir, _to_face_dir);
            }
        }
    }

    /////////////////////////
    // TURN処理            //
    /////////////////////////
    protected override void OnTurn()
    {
        // The turn drifts toward _target; after a run or dash it keeps more of its speed.
        float speed = (_prev_state == eSTATE.RUN || _prev_state == eSTATE.DASH) ? _walk_speed : _walk_speed * 0.6f;
        transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, speed * Time.deltaTime);

        SetTurnCollider();
        if (!_sprite.AnimationCheckPlay()) {
            Utils.TurnTo(_side, transform);
            OnTurnSetFaceDir();
            SetPartsHideDefault();
            _target = transform.localPosition;
            if (_adjust_feed_pose) {
                // 乳首に合わせて向きを変えたら、そのまま吸い付く
                StartFeed();
                return;
            }
            SetNextBehavior();
        }
    }

    /////////////////////////
    // RUN処理             //
    /////////////////////////
    protected override void OnRun()
    {
        if (MoveToTarget()) {
            return;
        }

        if (0.01f > Vector2.Distance(transform.localPosition, _target)) {
            if (!_sprite.AnimationCheckPlay()) {
                _to_face_dir = PigAnimation.eFACE_DIR.MAX;
                SetNextBehavior();
            }
        } else if (!_sprite.AnimationCheckPlay()) {
            if (ChooseWayAgain()) {
                return;
            }
            PigAnimation.eFACE_DIR next = SetRunNextFaceDir();
            if (next != PigAnimation.eFACE_DIR.MAX && _face_dir != next && IsValidRunFace(next)) {
                SetRunChgAnimation(_direction, _face_dir, next);
                _face_dir = next;
            } else {
                SetRunAnimation(_direction, _face_dir);
            }
        }
    }

    /////////////////////////
    // DASH処理            //
    /////////////////////////
    void OnDash()
    {
        // Diving to a bottom teat and climbing over feeding siblings are dashes with their own
        // handlers; otherwise the dash is a fast run toward _target.
        if (_feed_go_boobs_state == eFEED_GO_BOOBS_STATE.DIVE) {
            OnDashDiving();
            return;
        }
        if (Tag(eFEED_GO_BOOBS_STATE.TAG_GETON, _feed_go_boobs_state)) {
            OnDashGetOn();
            return;
        }

        if (MoveToTarget()) {
            return;
        }

        if (0.01f > Vector2.Distance(transform.localPosition, _target)) {
            if (!_sprite.AnimationCheckPlay()) {
                ArrivalTarget();
            }
        } else if (!_sprite.AnimationCheckPlay()) {
            if (ChooseWayAgain()) {
                return;
            }
            SetDashAnimation(_direction, _face_dir);
        }
    }

    /////////////////////////
    // FEED処理            //
    /////////////////////////
    void OnFeed()
    {
        // 授乳が終わった（母豚が立った、または母豚の FinishedSleep で解除された）
        if (_parent_pig._state != eSTATE.FEED || _feed_state == eFEED_STATE.NONE) {
            if (_feed_pos != Boobs.ePOS.IGNORE) {
                _parent_pig._boobs.StopSwayBoobs(_feed_pos);
                _parent_pig._boobs.ReleaseBoobs(_feed_pos);
                _feed_pos = Boobs.ePOS.IGNORE;
            }
            _feed_state = eFEED_STATE.NONE;
            _feed_type = Boobs.eFEED_TYPE.NORMAL;
            _feed_go_boobs_state = eFEED_GO_BOOBS_STATE.NONE;
            _turn_animation = false;
            _specific_feeding = false;
            _pushed_frame = 0;
            _boobs_time = UnityEngine.Random.Range(400, 600);
            SetPartsHideDefault();
            SetStayCollider();
            Utils.TurnTo(_side, transform);
            StartStay(_face_dir);
            return;
        }

        if (_feed_state == eFEED_STATE.START_FEED) {
            // 乳首に吸い付いたら飲み始める
            if (!_sprite.AnimationCheckPlay()) {
                _feed_state = eFEED_STATE.FEEDING;
                _feed_type = _parent_pig._boobs.GetFeedMotion(_direction, _side, _feed_pos).type;
                SetFeedCollider();
                SetFeedAnimation();
            }
        } else if (_feed_state == eFEED_STATE.FEEDING) {
            if (!_sprite.AnimationCheckPlay()) {
                _turn_animation = false;
                _specific_feeding = false;
                Boobs.eFEED_TYPE type = _parent_pig._boobs.GetFeedMotion(_direction, _side, _feed_pos).type;
                if (_parent_pig._feed_state == ParentPig.eFEED.TROUBLE_START) {
                    // ミルクが出ないので母豚がもぞもぞし、押し出される
                    float angle = Utils.GetAngle(_parent_pig.transform.localPosition, transform.localPosition);
                    eSIDE pushed_to = GetFeedPushedTo(angle);
                    if (pushed_to != eSIDE.IGNORE) {
                        _feed_state = eFEED_STATE.PUSHED;
                        if (!_feelings._visible && UnityEngine.Random.Range(0, 2) == 0) {
                            _feelings.FeelingsSweat(2);
                        }
                        SetFeedPushedAnimation(UnityEngine.Random.Range(1f, 1.5f), pushed_to);
                        return;
                    }
                }
                if (_feed_type != Boobs.eFEED_TYPE.NORMAL && type != Boobs.eFEED_TYPE.NORMAL && type != _feed_type) {
                    // 乳首の向きが変わったので体勢を変える
                    SetFeedChgAnimation(1f, _feed_type);
                    _feed_type = type;
                    SetFeedCollider();
                } else if (_feed_type != Boobs.eFEED_TYPE.NORMAL && UnityEngine.Random.Range(0, 30) == 15) {
                    _specific_feeding = true;
                    SetFeedSpecificAnimation();
                } else {
                    SetFeedAnimation();
                }
                SetFeelingHeart(2, 40);
            }
        } else if (_feed_state == eFEED_STATE.PUSHED) {
            // 押されている間のフレームを覚えておき、続けて押されたらそこから揺れ直す
            if (_sprite.AnimationCheckPlay()) {
                _pushed_frame = GetFrameNow(_sprite);
            } else {
                _pushed_frame = 0;
                _feed_state = eFEED_STATE.FEEDING;
                SetFeedAnimation();
            }
        }
    }

    /////////////////////////
    // ROLLING処理         //
    /////////////////////////
    void OnRolling()
    {
        // Rolls slide toward _target at _rolling_speed and end with their clips, arrived or not. A
        // longer roll plays its middle clip once, then its end clip; a crouch lasts as long as a
        // sibling rides on top.
        transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, _rolling_speed * Time.deltaTime);

        if (_sprite.AnimationCheckPlay()) {
            return;
        }

        bool turn = (_rolling_longer_type == _gROLLING_LONGER_TURN);
        if (_rolling_state == eROLLING_STATE.ROLLING_LONGER_START) {
            _rolling_state = eROLLING_STATE.ROLLING_LONGER;
            if (turn) {
                SetRollingTurnLongerAnimation(_rolling_dir[0], _rolling_dir[1], _rolling_dir[2], Mathf.Abs(_rolling_long_turn_speed));
            } else {
                SetRollingLongerAnimation(_rolling_creep_side);
            }
        } else if (_rolling_state == eROLLING_STATE.ROLLING_LONGER) {
            _rolling_state = eROLLING_STATE.ROLLING_LONGER_END;
            if (turn) {
                SetRollingTurnLongerEndAnimation(_rolling_dir[0], _rolling_dir[1], _rolling_dir[2], _rolling_long_turn_speed);
            } else {
                SetRollingLongerEndAnimation(_rolling_to, _rolling_creep_side);
            }
        } else if (_rolling_state == eROLLING_STATE.CLOUCHY_START) {
            if (_geton_obj != null) {
                // 乗られている間はうずくまったまま
                SetClouchyAnimation();
            } else {
                _rolling_state = eROLLING_STATE.CLOUCHY_END;
                SetClouchyEndAnimation(UnityEngine.Random.Range(0, 2) == 0);
            }
        } else {
            // 転がり終了
            _rolling_state = eROLLING_STATE.NONE;
            _rolling_longer_type = _gROLLING_LONGER_NORMAL;
            _face_dir = PigAnimation.eFACE_DIR.FRONT;
            SetPartsHideDefault();
            SetStayCollider();
            Utils.TurnTo(_side, transform);
            StartStay(_face_dir);
        }
    }

    /////////////////////////
    // HIBER処理           //
    /////////////////////////
    void OnHiber()
    {
        if (_hiber_to_stand) {
            // 起き上がりが終わったら立つ
            if (!_upper_sprite.AnimationCheckPlay()) {
                _hiber_to_stand = false;
                _state = eSTATE.STAY;
                _stay_state = eSTAY.NORMAL;
                _sleep_pose = PigAnimation.eSLEEP_POSE.IGNORE;
                _face_dir = PigAnimation.eFACE_DIR.FRONT;
                SetPartsHideDefault();
                SetUpperShadowDefault();
                SetStayCollider();
                StartStay(_face_dir);
                _feelings.FeelingsHeart(_direction, 1, 1.0f);
                _pm._status.UnlockCallback();
            }
        } else if (_pm._tab == PigManager.eTAB.MODE_2) {
            // ステータス画面では自分の遊び位置で眠る
            transform.localPosition = Vector2.MoveTowards(transform.localPosition, _play_area.GetPlayPos(no, true), 100 * Time.deltaTime);
        }
    }

    /////////////////////
    // STAY_GRAB処理   //
    /////////////////////
    void OnStayGrab()
    {
        // Runs once per frame during a grab. If the partner has become null, the grab ends from
        // any sub-state, and the piglet backs away 10 units along the turned-around facing angle.
        // As a result, the GRAB_START, GRAB and GRAB_WALK branches below only run with a non-null
        // partner.
        if ((_stay_state != eSTAY.GRAB_END) && (_playful_obj == null)) {
            SetGrabEndAnimation();
            _stay_state = eSTAY.GRAB_END;
            float angle = Utils.GetStandardAngle(_direction, _side);
            _target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 10.0f, Utils.GetTurnAngle(angle));
        } else if (_stay_state == eSTAY.GRAB_START) {
            // This is the part that must end up inside the partner's collider: the nose when
            // climbing, otherwise the shoulder.
            ePARTS hold_parts = (_climb ? ePARTS.NOSE : ePARTS.SHOULDER);
            // The approach speed is 30 units per second; at 60 fps that is 0.5 units per frame.
            float dx = 30.0f * Time.deltaTime;

            // 首を入れ替える。
            if (!_playful_obj._collider.GetComponent<Collider2D>().OverlapPoint(PartsWorldPos(hold_parts))) {
                // The whole body is stepped so that the shoulder heads for the partner. This
                // continues until the chosen part lies inside the partner's collider.
                DoMoveTowardsForParts(PartsPos(ePARTS.SHOULDER), _playful_obj.LocalPosition(), dx);
            }

            // The grab pattern is only chosen once the start animation has played out, so the
            // approach above keeps running for the animation's full length.
            if (!_sprite.AnimationCheckPlay()) {
                // 首移動終了。GRABアニメパターンを選択する。
                bool grab_ok = false;
                // Contact counts if either the nose or the face centre is inside the partner's
                // collider.
                Vector3[]   chk = {PartsWorldPos(ePARTS.NOSE), PartsWorldPos(ePARTS.FACE)};

                if (Utils.OverlapPoint(_playful_obj._collider.GetComponent<Collider2D>(), chk)) {
                    // For the partner whose no is 10, contact alone is not enough: _parent_pig
                    // must also be sitting in STAY or fully asleep in SLEEP. Any other partner
                    // accepts on contact.
                    if (_playful_obj.no	== 10) { // 母豚の場合。
                        if ((_parent_pig._state == eSTATE.STAY) && (_parent_pig._stay_state == eSTAY.SITTING)) {
                            grab_ok = true;
                        } else if ((_parent_pig._state == eSTATE.SLEEP) && (_parent_pig._sleep_state == eSLEEP.SLEEPING)) {
                            grab_ok = true;
                        }
                    } else {
                        grab_ok = true;
                    }
                }

                if (grab_ok) {
                    // A resting partner (STAY or SLEEP) gets a stationary grab. A partner in any
                    // other state makes the piglet walk along in GRAB_WALK.
                    if ((_playful_obj._state == eSTATE.STAY) || (_playful_obj._state == eSTATE.SLEEP)) {
                        // If the shoulder is still outside the partner, the walking animation is
                        // used even in GRAB state, and the GRAB branch below keeps stepping the
                        // shoulder in.
                        if (!_playful_obj._collider.GetComponent<Collider2D>().OverlapPoint(PartsWorldPos(ePARTS.SHOULDER))) {
                            SetGrabWalkAnimation(); // 先っぽのみ
                        } else {
                            SetGrabAnimation();     // 全体
                        }
                        _stay_state = eSTAY.GRAB;
                    } else {
                        SetGrabWalkAnimation();
                        _stay_state = eSTAY.GRAB_WALK;
                    }
                } else {
                    // For a rejected grab, the piglet backs away 10 units, the same as in the
                    // null-partner case.
                    SetGrabEndAnimation();
                    _stay_state = eSTAY.GRAB_END;
                    float angle = Utils.GetStandardAngle(_direction, _side);
                    _target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 10.0f, Utils.GetTurnAngle(angle));
                    // A standing piglet partner is sent off: its play count is cleared and DASH is
                    // queued in _reserved_state.
                    if (_playful_obj.IsLittlePig()) {
                        LittlePig pig = _playful_obj.gameObject.GetComponent<LittlePig>();
                        if (pig._state == eSTATE.STAY) {
                            pig._play_count = 0;
                            pig._reserved_state = eSTATE.DASH;                            
                        }
                    }
                }
            }

        } else if ((_stay_state == eSTAY.GRAB) || (_stay_state == eSTAY.GRAB_WALK)) {
            // Each frame of the grab, the no 10 partner first tries the milk feeling. The heart
            // feeling (2, 5) is shown only when SetFeelingMilk returns false; every other partner
            // always gets the heart.
            if (_playful_obj.no	== 10) {
                if (!SetFeelingMilk()) { // ミルクサーブ設定（飲んだらハートクリア）
                    SetFeelingHeart(2, 5); // ハートセット
                }
            } else {
                SetFeelingHeart(2, 5); // ハートセット
            }

            // 首移動
            bool isWalking = false;
            // A slow follow of 5 units per second. It always runs in GRAB_WALK, but in GRAB only
            // once the shoulder has slipped out of the partner's collider.
            if ((_stay_state == eSTAY.GRAB_WALK) || !_playful_obj._collider.GetComponent<Collider2D>().OverlapPoint(PartsWorldPos(ePARTS.SHOULDER))) {
                float	dx = 5.0f * Time.deltaTime;

                Vector3 before  = transform.localPosition;
                DoMoveTowardsForParts(PartsPos(ePARTS.SHOULDER), _playful_obj.LocalPosition(), dx);
                // isWalking records whether the step actually moved the piglet. When the shoulder
                // is already on the partner's position, it stays false and the grab stays
                // stationary.
                if (before != transform.localPosition) {
                    isWalking = true;
                }
            }

            // 移動終了
            Vector3[]   chk       = {PartsWorldPos(ePARTS.NOSE), PartsWorldPos(ePARTS.FACE)}; // 鼻、顔中心で判定
            bool		grab_ok	= false;
            // The grab continues only while _play_count is positive and the nose or face still
            // touches the partner, under the same sow-state rule as at grab start. Each finished
            // animation loop below uses one count; once the count reaches 0, the next frame takes
            // the release branch.
            if ((_play_count > 0) && Utils.OverlapPoint(_playful_obj._collider.GetComponent<Collider2D>(), chk)) {
                if (_playful_obj.no	== 10) { // 母豚の場合。
                    if ((_parent_pig._state	== eSTATE.STAY) && (_parent_pig._stay_state == eSTAY.SITTING)) {
                        grab_ok	= true;
                    } else if ((_parent_pig._state ==eSTATE.SLEEP) && (_parent_pig._sleep_state == eSLEEP.SLEEPING)) {
                        grab_ok	= true;
                    }
                } else {
	                grab_ok	= true;
                }
            }

            if (grab_ok) {
			    // The state is only re-decided at animation loop boundaries, so a loop is never
			    // cut off partway through.
			    if (!_sprite.AnimationCheckPlay()) {
				    _play_count--;
                    Pig playful_pig = _playful_obj.gameObject.GetComponent<Pig>();
				    // If the piglet did not move, or the partner has no Pig component, the
				    // stationary grab is looped.
				    if (!isWalking || playful_pig == null) {
                        SetGrabAnimation();
                        _stay_state = eSTAY.GRAB;
				    } else if (isWalking) {
                        // The direction and side derived from the partner's _angle must both match
                        // the piglet's own for it to keep walking along; any mismatch makes it let
                        // go and back off 10 units.
                        Utils.sMigration	m = Utils.GetMigration(playful_pig._angle);
					    if ((m.dir == _direction) && (m.side == _side)) { // 共に 向き・方向が一致したら一緒に散歩する。
                            SetGrabWalkAnimation();
                            _stay_state = eSTAY.GRAB_WALK;
					    } else {
                            SetGrabEndAnimation();
                            _stay_state = eSTAY.GRAB_END;
                            float angle = Utils.GetStandardAngle(_direction, _side);
                            _target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 10.0f, Utils.GetTurnAngle(angle));
					    }
				    }
			    }
            } else {
                // The release on lost contact or an exhausted count backs off 50 units, further
                // than the 10 used elsewhere. A standing piglet partner is pushed into DASH, the
                // same as at grab start.
                SetGrabEndAnimation();
                _stay_state = eSTAY.GRAB_END;
                float angle = Utils.GetStandardAngle(_direction, _side);
                _target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 50.0f, Utils.GetTurnAngle(angle));
                if (_playful_obj.IsLittlePig()) {
                    if (_playful_obj._state == eSTATE.STAY) {
                        LittlePig pig = _playful_obj.gameObject.GetComponent<LittlePig>();
                        pig._play_count = 0;
                        pig._reserved_state= eSTATE.DASH;
                    }
                }
            }

        } else if (_stay_state == eSTAY.GRAB_END) {
            // 解放後の移動終了
            int dx = (_climb ? 30 : 30);
            // GRAB_END slides the piglet toward the back-off _target at 30 units per second for as
            // long as the end animation plays.
            transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, dx * Time.deltaTime);

		    // When the end animation completes, the climb flag and the pending turn adjustment are
		    // cleared and the state returns to NORMAL before the next action is chosen.
		    if (!_sprite.AnimationCheckPlay()) {
                _climb = false;
                _adjust_turn_migration.dir = eDIR.IGNORE;
                _stay_state = eSTAY.NORMAL;

                if (_playful_obj != null) {
                    if (_playful_obj.IsLittlePig()) {
                        // ツーストショットの相手が子豚 1/5 - 　相手の子豚も _state == eSTATE.DASH  - なため・・・
                        if (UnityEngine.Random.Range(0, 5) == 2) {
                            LittlePig target_pig = _playful_obj.gameObject.GetComponent<LittlePig>();
                            StartPlayfulEachOther(target_pig);
                        } else {
                            InitPlayfulObj();
                            Utils.sMigration m = Utils.GetNextTo(this, _direction, _side, _prev_direction);
                            StartTurn(m);
                        }
                    } else {
                        // A partner that is not a piglet is released, and the next behaviour is
                        // chosen directly.
                        InitPlayfulObj();
                        SetNextBehavior();
                    }
                } else {
			        // If the partner is already gone, only a turn is started.
			        Utils.sMigration	m = Utils.GetNextTo(this, _direction, _side, _prev_direction);
			        StartTurn(m);
                }
		    }       
        }
    }
    /////////////////////////
    // STAY_HOLD → DIVE     //
    /////////////////////////
    void OnDashDiving()
    {
        // 乳房の位置へ移動。乳房の位置に近づいたら位置補正する。※補正なし
        bool end;
        // Runs each frame of the dive toward a teat. ArrivalForceTarget sets end only when the
        // teat just reached has been reserved for this piglet, which is the moment feeding starts.
        bool is_arrival = ArrivalForceTarget(out end); // ここで向きが変わる

        if (end) {
            _to_face_dir = PigAnimation.eFACE_DIR.MAX; // 向きを変更する
            // Parts are reset to their default visibility before StartFeed switches the piglet to
            // feeding.
            SetPartsHideDefault();
            StartFeed();
        } else {
            float	dx = 0.0f;
            // The dive runs at 1.5 times walk speed; for example, a _walk_speed of 20 at 60 fps
            // moves 0.5 units per frame.
            dx = _walk_speed * 1.5f * Time.deltaTime;
            MoveTowards(dx);

            // On arrival, or within 0.01 units of _target, the teat is re-queried from the nose's
            // world position, using the current teat as the hint. _target is then rebuilt through
            // GetBoobsTargetFitNose.
            if (is_arrival || (Vector2.Distance(transform.localPosition, _target) < 0.01f)) {
                // ターゲットのポイントが移動する可能性があるので、現在位置から取得する。
                _feed_pos = _parent_pig._boobs.GetNearBoobs(no, PartsWorldPos(ePARTS.NOSE), _force_target.boobs);
                _force_target.Set(_parent_pig._boobs.GetBoobsPosition(_feed_pos, this), _feed_pos);
                _target = GetBoobsTargetFitNose();
                is_arrival = true; // ターゲットが変更されたのでもう１度アニメーション
            }
            // The dive ends when its animation finishes or on arrival. The target is then snapped
            // to the corrected teat position, and SetNextBehavior picks the next step with the
            // sub-phase back at NONE.
            if (!_sprite.AnimationCheckPlay() || is_arrival) {
                _feed_go_boobs_state = eFEED_GO_BOOBS_STATE.NONE;
                //2014/09/04追加 現在の乳首ポジションを必要に応じて更新 ターゲットを現在のポジションに補正
                _force_target.Set(_parent_pig._boobs.GetBoobsCorrectPosition(_feed_pos), _feed_pos);

                SetNextBehavior();
                Log(" : DIVE finished --- next_state=" + _state + " " + _target);
            }
        }
    }
    /////////////////////////
    // STAY_HOLD → GET_ON  //
    /////////////////////////
    void OnDashGetOn()
    {
        // 乳房の位置へ移動。乳房の位置に近づいたら位置補正する。※ 補正なし
        bool end;
        // Runs each frame of getting onto a feeding sibling (_geton_obj) and crossing it toward
        // the teat. As in the dive, end means the teat is reserved, so the piglet turns to _side
        // and starts feeding at once.
        bool is_arrival = ArrivalForceTarget(out end); // ここで向きが変わる

        if (end) { // 乳にぶつかる
            Utils.TurnTo(_side, transform);
            _to_face_dir = PigAnimation.eFACE_DIR.MAX; // 向きを変更する
            SetPartsHideDefault();
            StartFeed();
        } else if ((_geton_obj == null) && (_feed_go_boobs_state != eFEED_GO_BOOBS_STATE.GETOFF)) {
            StartGetOffOtherFeed(); // 壁にぶつかって ROLLING 中に他の影響で乗られていない場合は抜ける。
        } else {
            // When close enough to the target, the teat is re-queried and the piglet does not move
            // this frame.
            if (is_arrival || (Vector2.Distance(transform.localPosition, _target) < 0.01f)) {
                // ターゲットのポイントが移動する可能性があるので、現在位置から取得する。
                _feed_pos = _parent_pig._boobs.GetNearBoobs(no, PartsWorldPos(ePARTS.NOSE), _force_target.boobs);
                _force_target.Set(_parent_pig._boobs.GetBoobsPosition(_feed_pos, this), _feed_pos);
                is_arrival = true; // ターゲットが変更されたのでもう１度アニメーション
            } else {
                // Speed follows the frame from GetFrameNow so the movement matches the drawing.
                // GETON moves at double walk speed on frames 9 to 11 and normal speed otherwise;
                // CREEPING is always double. GETOFF runs at 0.5x on frames 0 to 5, 1.5x on 6 and
                // 7, 5x on 8 to 11, and does not move on later frames. For example, a walk speed
                // of 20 on GETON frame 10 gives 40 units per second.
                int dx_count = GetFrameNow(_sprite);
                float	dx = 0.0f;
                if (_feed_go_boobs_state == eFEED_GO_BOOBS_STATE.GETON) {
                    if ((dx_count >= 9) && (dx_count < 12)) {
                        dx = _walk_speed * 2.0f * Time.deltaTime;
                    } else {
                        dx = _walk_speed * 1.0f * Time.deltaTime;
                    }
                } else if (_feed_go_boobs_state == eFEED_GO_BOOBS_STATE.CREEPING) {
                    dx = _walk_speed * 2.0f * Time.deltaTime;
                } else if (_feed_go_boobs_state == eFEED_GO_BOOBS_STATE.GETOFF) {
                    if ((dx_count >= 00) && (dx_count < 06)) {
                        dx = _walk_speed * 0.5f * Time.deltaTime;
                    } else if ((dx_count >= 06) && (dx_count < 08)) {
                        dx = _walk_speed * 1.5f * Time.deltaTime;
                    } else if ((dx_count >= 08) && (dx_count <= 11)) {
                        dx = _walk_speed * 5.0f * Time.deltaTime;
                    }
                }
                MoveTowards(dx);
            }

            // Phase transitions only happen once the current animation has finished.
            if (_feed_go_boobs_state == eFEED_GO_BOOBS_STATE.GETON) {
			    if (!_sprite.AnimationCheckPlay()) {
                    // The creep count and start position recorded here let CREEPING detect a
                    // piglet that is making no progress.
                    _cleeping_count = 0;
                    _cleeping_start_pos = transform.localPosition;
                    Utils.TurnTo(_side, transform);
                    SetStayCollider();
                    GoToBoobsCreepOrTurn();
			    }
            } else if (_feed_go_boobs_state == eFEED_GO_BOOBS_STATE.CREEPING) {
			    if (!_sprite.AnimationCheckPlay()) {
                    _turn_animation = false;
                    AnimationStop();
                    Utils.TurnTo(_side, transform);
                    SetStayCollider();

                    // The sibling being crossed is pushed toward the side that GetPushedTo gives
                    // for the turned-around _angle, unless that sibling is itself mid-turn.
                    LittlePig geton_pig = _geton_obj.gameObject.GetComponent<LittlePig>();
                    if (!geton_pig._turn_animation) {
					    eSIDE toSide = GetPushedTo(Utils.GetTurnAngle(_angle));
					    geton_pig.PushedOnFeeding(toSide);
                    }

                    // Stuck check: after more than 10 creep loops, if the piglet is still less
                    // than 1 unit from where creeping began, it aims 20 units from the corrected
                    // teat position along GetParentSleepAvoidAngle and gets off. For example, the
                    // 11th loop at 0.6 units from the start triggers this.
                    _cleeping_count++;
                    if (_cleeping_count > 10) {
                        float len = Vector2.Distance(transform.localPosition, _cleeping_start_pos);
                        if (len < 1.0f) {
                            _target = Utils.GetPosFromDistanceAndAngle(_parent_pig._boobs.GetBoobsCorrectPosition(_feed_pos), 20.0f, Utils.GetParentSleepAvoidAngle(_parent_pig, transform.position));
                            StartGetOffOtherFeed();
                            return;
                        }
                    }

                    // Once the piglet's position has left the mounted sibling's collider, it scans
                    // the flagged _collider_list entries. It takes the first sibling that is
                    // feeding, has no _geton_obj of its own, and whose collider does not contain
                    // this position; if none qualifies, it gets off.
                    if (!Utils.ColliderContains(geton_pig._collider.GetComponent<Collider2D>(), transform.position)) {
                        // 自分が居る場所にその子豚が居ない場合、他の子豚が居る場合は、その子豚への移動を試みる。
                        bool try2get = true;

                        if (_collider_count > 0) {
                            for (int i = 0; i < _collider_count; ++i) {
                                if (_collider_list[i]) {
                                    LittlePig other = (LittlePig)_parent_pig._little_pig[i];
                                    if (other != null) {
                                        if ((other._state == eSTATE.FEED) && (other._geton_obj == null)) {
                                            if (!Utils.ColliderContains(other._collider.GetComponent<Collider2D>(), transform.position)) {
                                                Log(" : GetonGoBoobs - CREEPING --- new geton : " + other.gameObject.name);
                                                // When the mount switches, the teat is re-queried
                                                // and the creep-or-turn decision runs again against
                                                // the new sibling.
                                                SetGetonObj(other);
                                                try2get = false;
                                                _feed_pos = _parent_pig._boobs.GetNearBoobs(no, PartsWorldPos(ePARTS.NOSE), _force_target.boobs);
                                                _force_target.Set(_parent_pig._boobs.GetBoobsPosition(_feed_pos, this), _feed_pos);
                                                _target = GetBoobsTargetFitNose();
                                                GoToBoobsCreepOrTurn();
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (try2get) {
                            StartGetOffOtherFeed();
                            Utils.TurnTo(_side, transform);
                        }
                    } else if (ChkTargetDeltaAngle(_parent_pig._boobs.GetBoobsCorrectPosition(_feed_pos), 45.0f, -45.0f)) {
                        // While still on the sibling, with the corrected teat strictly within 45
                        // degrees either side of the facing angle, the piglet keeps creeping or
                        // turns.
                        GoToBoobsCreepOrTurn();
                    } else {
                        // A teat 45 degrees or more off the facing angle starts a get-off; the
                        // three angles computed here only feed the log line.
                        float angle         = Utils.GetStandardAngle(_direction, _side);
                        float angle_parent  = Utils.GetAngle(transform.localPosition, _parent_pig._boobs.GetBoobsCorrectPosition(_feed_pos));
                        float delta_angle   = Mathf.DeltaAngle(angle, angle_parent);

                        Log(angle + " " + angle_parent + " " + delta_angle);
                        StartGetOffOtherFeed();
                    }
			    }
            } else if (_feed_go_boobs_state == eFEED_GO_BOOBS_STATE.GETOFF) {
			    // When the get-off animation ends, the mount is released before any further
			    // decision is made.
			    if (!_sprite.AnimationCheckPlay()) {
                    _feed_go_boobs_state = eFEED_GO_BOOBS_STATE.NONE;
                    InitGetonObj();
                    // If the sow lies strictly within 45 degrees of the facing angle,
                    // SetNextBehavior takes over. Otherwise the sow-to-piglet angle decides
                    // between rolling forward and rolling hard toward the side GetPushedTo
                    // returns.
                    if (ChkTargetDeltaAngle(_parent_pig.transform.localPosition, 45.0f, -45.0f)) {
                        // かなり有力
                        SetNextBehavior();
                    } else {
                        float   angle = Utils.GetAngle(_parent_pig.transform.localPosition, transform.localPosition);

                        if (IsRollingForward(angle)) {
                            StartRollingForward();
                        } else {
                            eSIDE           to_side = GetPushedTo(angle);
                            StartRollingHard(to_side, angle, eROLLING_STATE.ROLLING);
                        }
                    }
			    }
            }
        }
    }

    /// <summary>
    /// Chooses between turning and creeping. If the direction or side toward the teat differs from
    /// the current one, the piglet sets the migration from GetNextToTarget and stays in CREEPING
    /// with a turn animation. It then aims at a point short of the teat. Otherwise it aims so the
    /// nose fits the teat and starts creeping. Each finished CREEPING loop that passes the
    /// 45-degree check calls this again.
    /// </summary>
    void GoToBoobsCreepOrTurn()
    {
        // 方向＆横向きが乳首の位置と違ったら向きを変更する。
        Utils.sMigration    m1 = _force_target.GetMigration(transform.localPosition);

        if ((m1.dir != _direction) || (m1.side != _side)) {
            Utils.sMigration    m2 = Utils.GetNextToTarget(_direction, _side, m1);
            SetDirection(m2.dir, m2.side);
            _angle = Utils.GetStandardAngle(_direction, _side);

            _feed_go_boobs_state = eFEED_GO_BOOBS_STATE.CREEPING;
            _face_dir = PigAnimation.eFACE_DIR.FRONT;
            _turn_animation = true;

            // 乳首の位置へ移動。
            // 子豚と母豚の尻尾を親豚の体に重ねて避けるようにしたため、意味がなくなった気がする。
            float angle = Utils.GetAngle(transform.localPosition, _force_target.pos);            
            // The distance is shortened by the nose's offset from the body centre. For example, a
            // teat 40 units away with the nose 12 units from the centre gives a target 28 units
            // along the angle to the teat.
            float dis = _force_target.Distance(transform.localPosition) - Vector2.Distance(PartsPos(ePARTS.NOSE), transform.localPosition);
            _target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, dis, angle);

            // ターゲットの方角に向けてアニメーション開始
            SetCreepTurnAnimation();

        } else {
            _turn_animation = false;
            _target = GetBoobsTargetFitNose();
            StartCreepOtherFeed();
        }
    }

    /// <summary>
    /// Returns true when the target's direction lies strictly between the two limits, measured from
    /// the standard facing angle. Mathf.DeltaAngle wraps the difference into -180 to 180, so facing
    /// 350 degrees with the target at 10 gives +20, which passes a check of plus and minus 45.
    /// </summary>
    bool ChkTargetDeltaAngle(Vector2 target_pos, float delta_limit_plus, float delta_limit_minus)
    {
        float   angle        = Utils.GetStandardAngle(_direction, _side);
        float   angle_target = Utils.GetAngle(transform.localPosition, target_pos);
        float   delta_angle  = Mathf.DeltaAngle(angle, angle_target);

        if ((delta_angle < delta_limit_plus) && (delta_angle > delta_limit_minus)) {
            return true;
        }
        return false;
    }

	void ArrivalTarget()
	{
        // Clears the facing request and defers to SetNextBehavior.
        _to_face_dir = PigAnimation.eFACE_DIR.MAX; // 向きを変更する
        SetNextBehavior();

	}

	//前の移動が終わっていたら次の目的地をteketo に設定する。
	bool ArrivalForceTarget(out bool end)
	{
        // Without a teat target, the body centre must come within 0.01 units. With a teat target,
        // the nose is checked instead, within 1 unit, widened to 10 when IsValidCurrectPosition
        // accepts the current teat. A _force_target.pos of zero never counts as arrival.
        end = false;
        bool arrival = false;
        float limit = 0.01f;
        Vector2 chk_pos = transform.localPosition;

        if (_force_target.boobs != Boobs.ePOS.IGNORE) {
            chk_pos = PartsPos(ePARTS.NOSE);
            limit = 1.0f;
            if (_parent_pig._boobs.IsValidCurrectPosition(this, _feed_pos)) {
                limit = 10f;
            }
        }

		if ((_force_target.pos != Vector2.zero) && (limit > _force_target.Distance(chk_pos))) {
			// 目的地に着いたので次のポイントを get する。
            //2014/09/04追加 現在の乳首ポジションを必要に応じて更新
            if ((_force_target.boobs != Boobs.ePOS.IGNORE) && (_feed_state == eFEED_STATE.GOTO_BOOBS)) {
                // A target that differs from the corrected teat position is first snapped to it,
                // with correction enabled, so the next frame tests again. end is only set when the
                // target already matches and ReservedBoobs succeeds; otherwise the nearest teat
                // from GetNearBoobs replaces it and _chase_pig is set to 11.
                if (_force_target.pos != _parent_pig._boobs.GetBoobsCorrectPosition(_feed_pos)) { // 過去に補正していたら補正する。
                    _parent_pig._boobs.EnableCorrectBoobs(no);
                    _force_target.Set(_parent_pig._boobs.GetBoobsCorrectPosition(_feed_pos), _feed_pos);

                } else if (_parent_pig._boobs.ReservedBoobs(_feed_pos, this)) {

                    Log(" NOW!! ArrivalForceTarget!! - " + _feed_pos + " " + chk_pos + " " + _force_target.pos + " " + _force_target.boobs);
			        end = true;

                } else {
                    Boobs.ePOS  old = _feed_pos;
				    _feed_pos = _parent_pig._boobs.GetNearBoobs(no, PartsWorldPos(ePARTS.NOSE), _force_target.boobs); // 直ぐ傍の空き乳首。
				    _force_target.Set(_parent_pig._boobs.GetBoobsPosition(_feed_pos, this), _feed_pos);

                    _chase_pig = 11;
                    Log(" goto Other Boobs! -- old=" + old + " new=" + _feed_pos);
                }
			} else {
				// Targets without a teat, and teat targets outside GOTO_BOOBS, are cleared when
				// reached.
				_force_target.Ignore(); // 変更しないで次へ行く。
			}
			arrival = true;
			// Arrival also clears _backward.
			_backward = false;
		}
		return	arrival;
	}

    // 子豚はほぼ棒立ち
    protected override	int	GetStayPlayCount()
    {
        // The integer overload of Random.Range excludes its upper bound. That gives 1 to 3 loops
        // when the d.IsMaster check fails, 1 or 2 while a teat target is set, and the base count
        // otherwise.
        if (!d.IsMaster(DATA_ID, STUP_DW, 0)) {
            return UnityEngine.Random.Range(1, 4);
        }

        if (_force_target.boobs != Boobs.ePOS.IGNORE) {
            return UnityEngine.Random.Range(1, 3); // 母豚見る場合
        }
        return base.GetStayPlayCount();
    }

    //////////
    // AI相当
    //////////
    float   GetParentRayDis(Vector2 position)
    {
        // This is the length of the ray that keeps the piglet off the sow; 0 disables it. That
        // happens with no target, while avoiding, while force-tracking a target inside the sow's
        // core collider, or while _chase_pig is 10 with the target within 50 units. Otherwise it
        // is the world distance to the target, halved when above 0.5, so 80 gives 40 while 0.4
        // stays 0.4.
        float   parent_dis  = 0;

        if (_force_target.pos == Vector2.zero) {
        } else {
            if (_sub_state == eSUB_STATE.AVOID) {
            } else if ((_sub_state == eSUB_STATE.TRACKING_FORCE) && _parent_pig._core_collider.GetComponent<Collider2D>().OverlapPoint(Utils.InverseToWorldPosition(_force_target.pos))) {
            } else if ((_chase_pig == 10) && (50.0f > _force_target.Distance(Utils.InverseToLocalPosition(position)))) {
            } else {
			    parent_dis = Vector2.Distance(position, Utils.InverseToWorldPosition(_force_target.pos));

			    if (parent_dis > 0.5f) {
				    parent_dis *= 0.5f;
			    }
            } 
        }

        return parent_dis;
    }

    /// <summary>
    /// Returns true when direction m is blocked. Rays start 20 units out along that direction's
    /// angle so that the piglet's own body is passed over, and they point toward a spot 100 units
    /// out. dis sets the actual ray length.
    /// </summary>
    protected override	bool ChkCollision(float dis, float parent_dis, Utils.sMigration m, Color ray_color)
    {
        bool	    ret		= false;
        float	    angle	= Utils.GetStandardAngle(m.dir, m.side);
        Vector2	    from	= Utils.GetPosFromDistanceAndAngle(transform.localPosition, 20.0f, angle); // pig._half_length
        Vector2 	to      = Utils.GetPosFromDistanceAndAngle(transform.localPosition, 100.0f, angle);
        Vector2	    target	= Utils.InverseToWorldPosition(to) - transform.position;

        _log_2("ray_distance=" + dis + ", parent_distance=" + parent_dis);

        // More than 30 units past either screen edge, every direction reads as open.
        if ((AreaLimit._screen_left - 30.0f > transform.localPosition.x) || (AreaLimit._screen_right + 30.0f < transform.localPosition.x)) {
            _log_2("Screen Over : " + transform.localPosition.x);
            return false;
        }

        {
            // 避ける＆ぶつかったときの強制避け
            if (_core_collision && (_sub_state == eSUB_STATE.AVOID)) { // 避けるべき時は子豚との判定をしない
            } else {
                // 子豚の母豚に行かない制御
                if (parent_dis != 0) { // 子豚が母豚を避けるレイ
                    // The sow ray runs first. A hit, after passing through
                    // ChkCollisionParentResult, blocks the direction without any piglet being
                    // tested.
                    ret = ChkCollisionParent(transform.position, parent_dis, angle, Utils.Color(213, 132, 224, 1));
                    ret = ChkCollisionParentResult(ret);

                    _log_2("ChkParent : " + ret);
                    if (ret) {
                        return	ret;
                    }
                }

                // 子豚の子豚への移動を制御する。移動制限する。子豚の子豚との衝突を防ぐ
                _collision_little_pig = null;
			    // The parent object of the hit collider supplies the LittlePig kept in
			    // _collision_little_pig for the checks below.
			    RaycastHit2D	hit	= Physics2D.Raycast(Utils.InverseToWorldPosition(from), (target).normalized, dis, _layerMask);
			    if (hit.collider != null) {
                    _collision_little_pig = hit.collider.GetComponent<Collider2D>().transform.parent.gameObject.GetComponent<LittlePig>();
                    _log_2(hit.collider.gameObject.transform.parent.gameObject.name);
                    ret = true;
			    }
            }
        }

        // 同じ子豚とは衝突しない。
        if (ret) {
            // While the piglet is heading for a teat, a hit piglet that is feeding, or whose
            // target equals the corrected position of its own teat, does not block.
            if (_force_target.boobs != Boobs.ePOS.IGNORE) {
                // 乳を飲んでいる or 乳指定の子豚とは
                Boobs.ePOS  feed_boobs = _collision_little_pig._feed_pos;
                if (_collision_little_pig._state == ExObject.eSTATE.FEED ||
                    (feed_boobs != Boobs.ePOS.IGNORE && _collision_little_pig._force_target.pos == _parent_pig._boobs.GetBoobsCorrectPosition(feed_boobs))) {
                    _log_2(_collision_little_pig.gameObject.name);
                    _collision_little_pig = null;
                    ret = false;                    
                }
            }

        } else {

            _log_2(_force_target.pos + " " + _other_layerMask.ToString("x"));
            // With no piglet hit and a target set, the other layers are swept with RaycastAll. In
            // most cases the first hit decides the result and ends the loop.
            if (_force_target.pos != Vector2.zero) {

                RaycastHit2D[]	hits = Physics2D.RaycastAll(Utils.InverseToWorldPosition(from), (target).normalized, dis, _other_layerMask);
                for (int i = 0; i < hits.Length; i++) {
                    RaycastHit2D hit = hits[i];

                    _log_2("hit.collider=" + (hit.collider == null ? "null" : hit.collider.gameObject.name));
                    if (hit.collider != null) {
                        ret = true;
                        _log_2("hits.Length=" + hits.Length + "(" + i + ") --- " + hit.collider.gameObject.transform.parent.gameObject.name + " " + LayerMask.LayerToName(hit.collider.gameObject.layer));
                        // A Chick hit blocks unless IsEventAdequatePosition returns true.
                        Chick   chick = hit.collider.gameObject.GetComponent<Chick>();
                        if (chick != null) {
                            if (chick.IsEventAdequatePosition()) { // GetonGoBoobs - CREEPING 時 if に入らない
                                _log_2(chick.name + " is EventAdequatePosition");
                                ret = false;
                            }
                            break;
                        } else if (_pm._tab != PigManager.eTAB.MODE_1) {
                            StatusButton    status_button = hit.collider.gameObject.GetComponent<StatusButton>();
                            if (status_button != null) {
                                if (!status_button.running || (status_button._table_state == Table.eTABLE_STATE.CONCAVE)) {
                                    _log_2(status_button.gameObject.name + " StatusTab : Button is not running or CONCAVE");
                                    ret = false;
                                    continue;
                                }
                                ret = true;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }

        // その他
        _log_2("ret=" + ret + " " + m.dir + " " + m.side + " " + parent_dis);
        return	ret;
    }

    // 子豚の母豚の行動範囲制御。範囲外へ行かないようにする。
    protected virtual	bool	ChkCollisionParentResult(bool ret)
    {
        // This hook lets subclasses override the sow-ray result; here it is passed through
        // unchanged.
        return ret;
    }

    void    _log_2(string str)
    {
        // Debug output is only produced for the piglet whose no equals _debug_chk_log_no.
        if (no == _debug_chk_log_no) {
            Log2(str);
        }
    }
}
