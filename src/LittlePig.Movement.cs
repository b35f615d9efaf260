/*
 * Drives a little pig's walking toward a force target. Chase runs through a priority list and sets
 * _force_target and _chase_pig: climbing, nursing from a feeding parent, pedestal mode, events,
 * returning to the play area, then chasing the parent or a sibling. ChkShortestPath probes left
 * and right detours and stores the winning side in _chk_collision_side. ContinueGotoScreen casts
 * rays toward the target and then walks straight via _go_straight, starts a turn, or stays. When
 * the ray is blocked it calls ChkEnableMigration, which leaves the first clear neighbouring
 * migration in _enable_migration. GetNextState picks the next state at random, weighted by the
 * current one.
 */
using UnityEngine;

public partial class LittlePig : Pig
{
    /// <summary>
    /// Returns true with the first unblocked candidate migration in _enable_migration, starting
    /// from the requested dir and side. Returns false with _enable_migration.dir set to IGNORE when
    /// every candidate is blocked. Callers read _enable_migration after a true result, so that
    /// field is the real output of this method.
    /// </summary>
    protected override bool ChkEnableMigration(ExObject.eDIR dir, ExObject.eSIDE side, float parent_ray_distance)
    {
        // Start from the requested migration; every early return true below leaves it unchanged.
        _enable_migration  = new Utils.sMigration(dir, side);
        _log_2("[START] --- " + _enable_migration.dir + " " + _enable_migration.side);

        // Ray body size is 0.1 by default, or 0.2 converted by TargetWorldDistance when a force
        // target exists.
        float body_size = 0.1f;
        if (_force_target.pos != Vector2.zero)
        {
            body_size = TargetWorldDistance(0.2f);
        }

        // While backing up, or while the core is colliding during AVOID, the requested direction
        // is accepted with no ray check at all.
        if (_backward || (_core_collision && _sub_state == Pig.eSUB_STATE.AVOID))
        {
            return true;
        }

        // The side-searching branch runs when ChkShortestPath found no preferred side, or when
        // there is no force target and the pig is not feeding. Otherwise the else branch follows
        // _chk_collision_side, which is then never IGNORE.
        if (_chk_collision_side == ExObject.eSIDE.IGNORE ||
            (_force_target.pos == Vector2.zero && _feed_state != eFEED_STATE.FEEDING))
        {
            _log_2("- 0: " + _chk_collision_side + " " + _enable_migration.dir + " " + _enable_migration.side);
            // Full-length check along the requested direction; if it is clear nothing changes and
            // true is returned at the end.
            if (ChkCollision(body_size, parent_ray_distance, _enable_migration, Color.green))
            {
                Utils.sMigration now = _enable_migration;
                // The second check keeps the same direction but caps the ray at 0.5, so a farther
                // obstacle is tolerated. With parent_ray_distance 1.2, a hit at 0.8 fails the
                // first check but passes this one, and the original direction stands.
                float ray_dis = parent_ray_distance > 0.5f ? 0.5f : parent_ray_distance;
                _log_2("- 1: " + _chk_collision_side + " " + _enable_migration.dir + " " + _enable_migration.side);
                if (ChkCollision(body_size, ray_dis, _enable_migration, Color.yellow))
                {
                    ExObject.eSIDE turn_side = _chk_collision_side;
                    // With no side from the path search, Random.Range(0, 2) yields 0 or 1, cast to
                    // the first or second eSIDE value.
                    if (_chk_collision_side == ExObject.eSIDE.IGNORE)
                    {
                        turn_side = (ExObject.eSIDE)Random.Range(0, 2);
                    }

                    // Candidates come from two chains stepped alternately, each new one derived
                    // with GetNextSideMigration from the candidate saved two checks earlier, as
                    // now, second and third rotate. Traced: A = next(now), B = next(second), C =
                    // next(A), D = next(B), E = next(C), F = next(D), G = next(E).
                    Utils.sMigration second = _enable_migration;
                    _enable_migration = Utils.GetNextSideMigration(now, turn_side);
                    _log_2("- 2: " + turn_side + " " + _enable_migration.dir + " " + _enable_migration.side);

                    if (ChkCollision(body_size, ray_dis, _enable_migration, Color.blue))
                    {
                        Utils.sMigration third = _enable_migration;
                        _enable_migration = Utils.GetNextSideMigration(second, turn_side);
                        _log_2("- 3: " + turn_side + " " + _enable_migration.dir + " " + _enable_migration.side);
                        if (ChkCollision(body_size, ray_dis, _enable_migration, Color.white))
                        {
                            second = _enable_migration;
                            _enable_migration = Utils.GetNextSideMigration(third, turn_side);
                            _log_2("- 4: " + turn_side + " " + _enable_migration.dir + " " + _enable_migration.side);
                            if (ChkCollision(body_size, ray_dis, _enable_migration, Color.cyan))
                            {
                                third = _enable_migration;
                                _enable_migration = Utils.GetNextSideMigration(second, turn_side);
                                _log_2("- 5: " + turn_side + " " + _enable_migration.dir + " " + _enable_migration.side);
                                if (ChkCollision(body_size, ray_dis, _enable_migration, Color.magenta))
                                {
                                    second = _enable_migration;
                                    _enable_migration = Utils.GetNextSideMigration(third, turn_side);
                                    _log_2("- 6: " + turn_side + " " + _enable_migration.dir + " " + _enable_migration.side);

                                    if (ChkCollision(body_size, ray_dis, _enable_migration, Color.grey))
                                    {
                                        third = _enable_migration;
                                        _enable_migration = Utils.GetNextSideMigration(second, turn_side);
                                        _log_2("- 7: " + turn_side + " " + _enable_migration.dir + " " + _enable_migration.side);

                                        if (ChkCollision(body_size, ray_dis, _enable_migration, new Color(0.1f, 0.2f, 0.4f)))
                                        {
                                            _enable_migration = Utils.GetNextSideMigration(third, turn_side);
                                            _log_2("- 8: " + turn_side + " " + _enable_migration.dir + " " + _enable_migration.side);
                                            if (ChkCollision(body_size, ray_dis, _enable_migration, new Color(0.4f, 0.4f, 0.1f)))
                                            {
                                                // All eight checks were blocked: the direction is
                                                // marked IGNORE and false tells ContinueGotoScreen
                                                // to call StartStay.
                                                _enable_migration.dir = ExObject.eDIR.IGNORE;
                                                return false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }
        else
        {
            _log_2("- (force) 0: " + _chk_collision_side + " " + _enable_migration.dir + " " + _enable_migration.side);

            // Target-directed branch: after the first full-length check fails, each candidate
            // steps one more side migration from the previous candidate toward
            // _chk_collision_side, so the sweep keeps turning the same way.
            if (ChkCollision(body_size, parent_ray_distance, _enable_migration, Color.green))
            {
                Utils.sMigration now = _enable_migration;
                _enable_migration = Utils.GetNextSideMigration(now, _chk_collision_side);
                // Checks from the second turned candidate on use a ray capped at 0.3; the first
                // turned candidate below is still tested at full length.
                float short_ray = parent_ray_distance > 0.3f ? 0.3f : parent_ray_distance;

                _log_2("- (force) 1: " + _chk_collision_side + " " + _enable_migration.dir + " " + _enable_migration.side);
                if (ChkCollision(body_size, parent_ray_distance, _enable_migration, Color.yellow))
                {
                    Utils.sMigration second = _enable_migration;
                    _enable_migration = Utils.GetNextSideMigration(second, _chk_collision_side);
                    _log_2("- (force) 2: " + _chk_collision_side + " " + _enable_migration.dir + " " + _enable_migration.side);

                    if (ChkCollision(body_size, short_ray, _enable_migration, Color.blue))
                    {
                        second = _enable_migration;
                        _enable_migration = Utils.GetNextSideMigration(second, _chk_collision_side);
                        _log_2("- (force) 3: " + _chk_collision_side + " " + _enable_migration.dir + " " + _enable_migration.side);

                        if (ChkCollision(body_size, short_ray, _enable_migration, Color.white))
                        {
                            second = _enable_migration;
                            _enable_migration = Utils.GetNextSideMigration(second, _chk_collision_side);
                            _log_2("-(force) 4: " + _chk_collision_side + " " + _enable_migration.dir + " " + _enable_migration.side);

                            if (ChkCollision(body_size, short_ray, _enable_migration, Color.cyan))
                            {
                                second = _enable_migration;
                                _enable_migration = Utils.GetNextSideMigration(second, _chk_collision_side);
                                _log_2("- (force) 5: " + _chk_collision_side + " " + _enable_migration.dir + " " + _enable_migration.side);
                                if (ChkCollision(body_size, short_ray, _enable_migration, Color.cyan))
                                {
                                    second = _enable_migration;
                                    _enable_migration = Utils.GetNextSideMigration(second, _chk_collision_side);
                                    _log_2("- (force) 6: " + _chk_collision_side + " " + _enable_migration.dir + " " + _enable_migration.side);
                                    if (ChkCollision(body_size, short_ray, _enable_migration, Color.cyan))
                                    {
                                        second = _enable_migration;
                                        _enable_migration = Utils.GetNextSideMigration(second, _chk_collision_side);
                                        _log_2("- (force) 7: " + _chk_collision_side + " " + _enable_migration.dir + " " + _enable_migration.side);
                                        // The eighth blocked check ends the sweep with failure.
                                        if (ChkCollision(body_size, short_ray, _enable_migration, Color.black))
                                        {
                                            _enable_migration.dir = ExObject.eDIR.IGNORE;
                                            return false;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        // Reached when a candidate passed or the first check was clear; _enable_migration holds
        // the chosen migration.
        _log_2("[END] --- " + _enable_migration.dir + " " + _enable_migration.side);
        return true;
    }

    /// <summary>
    /// While heading for a boobs position whose force target equals
    /// GetBoobsCorrectPosition(_feed_pos), the step is taken by MoveTowardsForParts on the NOSE
    /// part instead of moving the transform directly.
    /// </summary>
    void MoveTowards(float speed)
    {
        if (_feed_state == eFEED_STATE.GOTO_BOOBS)
        {
            if (_force_target.boobs != Boobs.ePOS.IGNORE)
            {
                if (_force_target.pos == _parent_pig._boobs.GetBoobsCorrectPosition(_feed_pos))
                {
                    MoveTowardsForParts(Pig.ePARTS.NOSE, speed);
                    return;
                }
            }
        }

        // _target is set by _go_straight or StartMovingToForceTarget; speed * _tracking_walk_speed
        // is the maximum distance per call, and Vector2.MoveTowards never overshoots _target.
        transform.localPosition = Vector2.MoveTowards(transform.localPosition, _target, speed * _tracking_walk_speed);
    }
    /// <summary>
    /// Standing on another little pig whose stay state carries TAG_GETON makes this pig do a
    /// passive get-on, unless it is feeding or sleeping; every other case falls through to Pig's
    /// own choice.
    /// </summary>
    protected override void SetNextBehavior()
    {
        if (_geton_obj != null && _geton_obj.IsLittlePig())
        {
            LittlePig lp = _geton_obj.gameObject.GetComponent<LittlePig>();
            if (_state != eSTATE.FEED && _state != eSTATE.SLEEP && Pig.Tag(eSTAY.TAG_GETON, lp._stay_state))
            {
                DoPassiveGetOn(lp);
                return;
            }
        }

        base.SetNextBehavior();
    }
    /// <summary>
    /// A zero target means no explicit point: the pig aims at the force target and sets _target 5
    /// to 9 units, through TargetDistance, along that line. Otherwise only _angle is aimed at the
    /// given point, so the caller must already have set _target, as _go_straight does.
    /// </summary>
    void StartMovingToForceTarget(Vector2 target)
    {
        if (target == Vector2.zero)
        {
            float dis = TargetDistance(Random.Range(5, 10));
            _angle = Utils.GetAngle(transform.localPosition, _force_target.pos);
            _target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, dis, _angle);
        }
        else
        {
            _angle = Utils.GetAngle(transform.localPosition, target);
        }

        StartMoving();
    }

    /// <summary>
    /// Heads along the current direction and side. When the force target is a boobs position lying
    /// in the migration the pig already faces, the destination is the nose-fitted boobs point.
    /// Otherwise it is dis, through TargetDistance, straight ahead. StartMovingToForceTarget then
    /// re-aims _angle at the chosen point.
    /// </summary>
    void _go_straight(float dis)
    {
        _angle = Utils.GetStandardAngle(_direction, _side);

        Utils.sMigration target_side = _force_target.GetMigration(transform.localPosition);
        if (_force_target.boobs != Boobs.ePOS.IGNORE && target_side.dir == _direction && target_side.side == _side)
        {
            _target = GetBoobsTargetFitNose();
        }
        else
        {
            _target = Utils.GetPosFromDistanceAndAngle(transform.localPosition, TargetDistance(dis), _angle);
        }

        StartMovingToForceTarget(_target);
    }


    /// <summary>
    /// Only the pig whose no equals _debug_log_no writes these log lines.
    /// </summary>
    void _log_1(string str)
    {
        if ((no == _debug_log_no))
        {
            Log2(str);
        }
    }

    /// <summary>
    /// Decision step while heading for the force target. A pending _reserved_state wins and is
    /// consumed once. Otherwise a ray toward the target's migration splits the logic. If it is
    /// clear, the pig goes straight when already facing that migration, or turns one step toward it
    /// via GetNextToTarget. If it is blocked, ChkEnableMigration finds a free migration, and the
    /// pig turns toward it, walks on, or stays when none is free.
    /// </summary>
    protected override void ContinueGotoScreen()
    {
        if (_reserved_state != eSTATE.NONE)
        {
            DoBehavior(_reserved_state);
            _reserved_state = eSTATE.NONE;
            return;
        }

        Utils.sMigration target_side = _force_target.GetMigration(transform.localPosition);
        // GetParentRayDis gives the probe length from the world position; after conversion by
        // TargetWorldDistance it serves as both body size and ray length below.
        float parent_ray_dis = GetParentRayDis(transform.position);
        parent_ray_dis = TargetWorldDistance(parent_ray_dis);
        if (!ChkCollision(parent_ray_dis, parent_ray_dis, target_side, Color.black))
        {
            // Clear and already facing the target's migration: walk the full remaining distance.
            if ((_direction == target_side.dir) && (_side == target_side.side))
            {
                _go_straight(_force_target.Distance(transform.localPosition));
                _log_1("(1) " + _direction + " " + _side + " " + _target);
            }
            else
            {
                float dis = _force_target.Distance(transform.localPosition);
                // Beyond 100 local units, a target within the 30/-30 bound of ChkTargetDeltaAngle
                // lets the pig keep its current heading if that ray is clear, instead of turning
                // onto the target's migration.
                if (dis > 100)
                {
                    if (ChkTargetDeltaAngle(_force_target.pos, 30, -30))
                    {
                        if (ChkCollision(parent_ray_dis, parent_ray_dis, new Utils.sMigration(_direction, _side), Color.black) == false)
                        {
                            _go_straight(TargetDistance(Random.Range(5, 10)));
                            _log_1("(2) " + _direction + " " + _side + " " + _target);
                        }
                        else
                        {
                            // The current heading is blocked: ask for a free migration, and on
                            // failure stay facing _face_dir.
                            if (ChkEnableMigration(target_side.dir, target_side.side, parent_ray_dis) == false)
                            {
                                StartStay(_face_dir);
                                _log_1("(3) --- STAY");
                            }
                            else
                            {
                                // Step from the target's migration toward the free one; if that
                                // step equals the current heading, the pig walks on instead of
                                // turning.
                                Utils.sMigration next_direction = Utils.GetNextToTarget(target_side.dir, target_side.side, _enable_migration);
                                if ((_direction == next_direction.dir) && (_side == next_direction.side))
                                {
                                    _go_straight(TargetDistance(Random.Range(5, 10)));
                                    _log_1("(4) ---  Elligal " + _direction + " " + _side + " " + _target);
                                }
                                else
                                {
                                    StartTurn(next_direction);
                                    _log_1("(5) --- [StartTurn] to " + next_direction.dir + " " + next_direction.side);
                                }

                                _log_1("(6) --- " + _direction + " " + _side + " " + _target);
                            }
                        }
                    }
                    else
                    {
                        // Target outside the angle bound: turn one step toward the target's
                        // migration, or walk on if that step is the current heading.
                        Utils.sMigration next_direction = Utils.GetNextToTarget(_direction, _side, target_side);
                        _log_1("(x1) --- " + target_side.dir + " " + target_side.side + " " + next_direction.dir + " " + next_direction.side);

                        if ((_direction == next_direction.dir) && (_side == next_direction.side))
                        {
                            _go_straight(Random.Range(5, 10));
                            _log_1("(7) " + _direction + " " + _side + " " + _target);
                        }
                        else
                        {
                            StartTurn(next_direction);
                            _log_1("(8) --- [StartTurn] to " + next_direction.dir + " " + next_direction.side);
                        }
                    }
                }
                else
                {
                    // Within 100 units the same single-step steering applies, without the angle
                    // shortcut.
                    Utils.sMigration next_direction = Utils.GetNextToTarget(_direction, _side, target_side);
                    _log_1("(x2) --- " + target_side.dir + " " + target_side.side + " " + next_direction.dir + " " + next_direction.side);

                    if ((_direction == next_direction.dir) && (_side == next_direction.side))
                    {
                        _go_straight(Random.Range(5, 10));
                        _log_1("(9) " + _direction + " " + _side + " " + _target);
                    }
                    else
                    {
                        StartTurn(next_direction);
                        _log_1("(10) --- [StartTurn] to " + next_direction.dir + " " + next_direction.side);
                    }
                }
            }
        }
        else
        {
            // The direct ray is blocked while the pig already faces the target: the free migration
            // found decides between walking on and turning.
            if ((_direction == target_side.dir) && (_side == target_side.side))
            {
                if (ChkEnableMigration(target_side.dir, target_side.side, parent_ray_dis) == false)
                {
                    StartStay(_face_dir);
                    _log_1("(11) --- STAY");
                }
                else
                {
                    Utils.sMigration next_direction = Utils.GetNextToTarget(target_side.dir, target_side.side, _enable_migration);
                    if ((_direction == next_direction.dir) && (_side == next_direction.side))
                    {
                        _go_straight(Random.Range(5, 10));
                        _log_1("(12) " + _direction + " " + _side + " " + _target);
                    }
                    else
                    {
                        StartTurn(next_direction);
                        _log_1("(13) --- [StartTurn] to " + next_direction.dir + " " + next_direction.side);
                    }
                }
            }
            else
            {
                float dis = _force_target.Distance(transform.localPosition);
                if (dis > 100)
                {
                    // Far and within the angle bound: keep the current heading if its own ray is
                    // clear, otherwise steer from the current heading toward a free migration.
                    if (ChkTargetDeltaAngle(_force_target.pos, 30, -30))
                    {
                        if (ChkCollision(parent_ray_dis, parent_ray_dis, new Utils.sMigration(_direction, _side), Color.black) == false)
                        {
                            _go_straight(Random.Range(5, 10));
                            _log_1("(14)" + _direction + " " + _side + " " + _target);
                        }
                        else
                        {
                            if (ChkEnableMigration(target_side.dir, target_side.side, parent_ray_dis) == false)
                            {
                                StartStay(_face_dir);
                                _log_1("(15) --- STAY");
                            }
                            else
                            {
                                // Unlike the clear-path branch, steering here starts from the
                                // current heading, not from the target's migration.
                                Utils.sMigration next_direction = Utils.GetNextToTarget(_direction, _side, _enable_migration);
                                if ((_direction == next_direction.dir) && (_side == next_direction.side))
                                {
                                    _go_straight(Random.Range(5, 10));
                                    _log_1("(16) " + _direction + " " + _side + " " + _target);
                                }
                                else
                                {
                                    StartTurn(next_direction);
                                    _log_1("(17) --- [StartTurn] to " + next_direction.dir + " " + next_direction.side + " " + _enable_migration.dir + " " + _enable_migration.side);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Far but outside the angle bound: search for a free migration around the
                        // target direction and step toward it from the current heading.
                        if (ChkEnableMigration(target_side.dir, target_side.side, parent_ray_dis) == false)
                        {
                            StartStay(_face_dir);
                            _log_1("(18) --- STAY");
                        }
                        else
                        {
                            _log_1("(x3) --- " + _enable_migration.dir + " " + _enable_migration.side);
                            Utils.sMigration next_direction = Utils.GetNextToTarget(_direction, _side, _enable_migration);
                            if ((_direction == next_direction.dir) && (_side == next_direction.side))
                            {
                                _go_straight(Random.Range(5, 10));
                                _log_1("(19) " + _direction + " " + _side + " " + _target);
                            }
                            else
                            {
                                StartTurn(next_direction);
                                _log_1("(20) --- [StartTurn] to " + next_direction.dir + " " + next_direction.side);
                            }
                        }
                    }
                }
                else
                {
                    // Near and blocked: the same free-migration search and single step as the
                    // branch above.
                    if (ChkEnableMigration(target_side.dir, target_side.side, parent_ray_dis) == false)
                    {
                        StartStay(_face_dir);
                        _log_1("(18) --- STAY");
                    }
                    else
                    {
                        _log_1("(x3) --- " + _enable_migration.dir + " " + _enable_migration.side);
                        Utils.sMigration next_direction = Utils.GetNextToTarget(_direction, _side, _enable_migration);
                        if ((_direction == next_direction.dir) && (_side == next_direction.side))
                        {
                            _go_straight(Random.Range(5, 10));
                            _log_1("(19) " + _direction + " " + _side + " " + _target);
                        }
                        else
                        {
                            StartTurn(next_direction);
                            _log_1("(20) --- [StartTurn] to " + next_direction.dir + " " + next_direction.side);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Makes the parent the force target. _chase_pig 10 marks parent chasing, which Chase and
    /// _get_shortest_path_ray_dis test. The target is the screen centre, or, when the parent fits
    /// the screen, the parent part nearest that centre.
    /// </summary>
    public void DoChaseParent()
    {
        _chase_pig = 10;
        _sub_state = Pig.eSUB_STATE.TRACKING_PARENT;

        Vector2 target_pos = AreaLimit._screen_center;
        if (_parent_pig.IsFitScreen())
        {
            int chase_parts = GetParentChaseParts();
            target_pos = _parent_pig.PartsPos((ePARTS)chase_parts);
        }

        _force_target.Set(target_pos, Utils.ePURPOSE.PARENT);

        float short_dis = Vector2.Distance(target_pos, transform.localPosition);
        // Beyond 200 local units the pig speeds up, but only when d.IsMaster(DATA_ID, RUN_FR, 0)
        // is true. The three cases cover walking or running, staying, and turning; other states
        // keep their pace.
        if (short_dis > 200)
        {
            if ((_state == eSTATE.WALK) || (_state == eSTATE.RUN))
            {
                if (d.IsMaster(DATA_ID, RUN_FR, 0) == true)
                {
                    StartDash();
                    return;
                }
            }
            else
            if (_state == eSTATE.STAY)
            {
                if (d.IsMaster(DATA_ID, RUN_FR, 0) == true)
                {
                    _reserved_state = eSTATE.DASH;
                    // Capping _play_count at 3 shortens the stay, as ClearEvent does with 1, so
                    // the reserved DASH comes sooner through GetNextState or ContinueGotoScreen.
                    _play_count = _play_count > 3 ? 3 : _play_count;
                }
            }
            else
            if (_state == eSTATE.TURN)
            {
                if (d.IsMaster(DATA_ID, RUN_FR, 0) == true)
                {
                    // After the turn, GetNextState returns _prev_state three times in four, so
                    // DASH resumes when IsValidRun allows it, else WALK.
                    _prev_state = eSTATE.DASH;
                    _walk_speed = 25f;
                }
            }
        }
    }
    /// <summary>
    /// Ray test used by the path search; the default delegates to ChkCollisionParent and subclasses
    /// can override it.
    /// </summary>
    protected virtual bool ChkCollisionForSearchPath(Vector3 start_pos, float dis, float angle, Color ray_color)
    {
        return ChkCollisionParent(start_pos, dis, angle, ray_color);
    }
    /// <summary>
    /// Ray length in world units for the path search, from a world position. Returns 0, meaning no
    /// search, in three cases: no force target, a tracked force target inside the parent's core
    /// collider, or parent chasing within 50 local units of the target.
    /// </summary>
    float _get_shortest_path_ray_dis(Vector2 position)
    {
        float ray_dis = 0;

        if(_force_target.pos == Vector2.zero)
        {
            return ray_dis;
        }

        if (_sub_state == Pig.eSUB_STATE.TRACKING_FORCE &&
            Utils.ColliderContains(_parent_pig._core_collider.GetComponent<Collider2D>(), Utils.InverseToWorldPosition(_force_target.pos)))
        {
            return ray_dis;
        }

        if (_chase_pig == 10 && 50 > _force_target.Distance(Utils.InverseToLocalPosition(position)))
        {
            return ray_dis;
        }

        // Otherwise the ray ends 0.01 short of the target point; a target closer than 0.01 gives a
        // negative length, which ChkShortestPath also treats as no search.
        ray_dis = Vector2.Distance(position, Utils.InverseToWorldPosition(_force_target.pos)) - 0.01f;
        return ray_dis;
    }

    /// <summary>
    /// Detour step: tries the given angle, then successive side migrations snapped to their
    /// standard angles, five tries in all. Returns the point dis along the first heading whose ray
    /// is clear, or Vector2.zero when all five are blocked, which callers treat as the end of that
    /// route.
    /// </summary>
    Vector2 _chk_shortest_path(ExObject.eSIDE side, Vector2 start_pos, float angle, float dis)
    {
        Vector2 ret = Vector2.zero;
        Utils.sMigration next_direction = Utils.GetMigration(angle);
        for (int i = 0; i < 5; i++)
        {
            if (ChkCollisionForSearchPath(start_pos, dis, angle, Utils.Color(213, 132, 224, 0.5f)) == false)
            {
                ret = Utils.GetPosFromDistanceAndAngle(start_pos, dis, angle);
                break;
            }

            next_direction = Utils.GetNextSideMigration(next_direction, side);
            angle = Utils.GetStandardAngle(next_direction.dir, next_direction.side);
        }

        return ret;
    }

    /// <summary>
    /// The body is empty, so the path-search log calls below produce nothing.
    /// </summary>
    void _log_3(string str)
    {
    }

    /// <summary>
    /// Chooses a detour side toward the force target. Returns IGNORE when there is nothing to
    /// search or the direct ray from the pig's world position is clear. Otherwise a LEFT probe and
    /// a RIGHT probe start at the pig and advance 0.4 world units per round, re-aimed at the target
    /// each time. After each advance the direct ray from that probe to the target is tested, and
    /// the first clear one names the side. With ten rounds each route covers at most 4 world units.
    /// </summary>
    protected ExObject.eSIDE ChkShortestPath()
    {
        ExObject.eSIDE ret = ExObject.eSIDE.IGNORE;
        Color ray_color = Utils.Color(213, 132, 224, 0.5f);
        Vector2 pos_1 = transform.position;
        
        float dis = _get_shortest_path_ray_dis(pos_1);
        if (dis <= 0)
        {
            return ret;
        }
        // _force_target.pos is local, so it is converted to world space to match
        // transform.position.
        float angle = Utils.GetAngle(pos_1, Utils.InverseToWorldPosition(_force_target.pos));

        _log_3("[START] " + Utils.InverseToLocalPosition(pos_1) + " " + dis + " " + angle + " " + angle);
        if (ChkCollisionForSearchPath(pos_1, dis, angle, ray_color))
        {
            _log_3("[First Chk<NON>] ");

            Vector2 new_pos_1 = pos_1;
            Vector2 new_pos_2 = pos_1;

            for (int i = 0; i < 10; i++)
            {
                // Left is tried before right in each round, so when both would clear in the same
                // round LEFT wins.
                if (new_pos_1 != Vector2.zero)
                {
                    _log_3("[L route Chk] " + Utils.InverseToLocalPosition(new_pos_1));
                    angle = Utils.GetAngle(new_pos_1, Utils.InverseToWorldPosition(_force_target.pos));
                    // Each step starts where the previous left step ended, with a fresh angle to
                    // the target.
                    new_pos_1 = _chk_shortest_path(ExObject.eSIDE.LEFT, new_pos_1, angle, 0.4f);
                    if (new_pos_1 != Vector2.zero)
                    {
                        dis = _get_shortest_path_ray_dis(new_pos_1);
                        angle = Utils.GetAngle(new_pos_1, Utils.InverseToWorldPosition(_force_target.pos));
                        _log_3("[L route Chk <OK>] " + Utils.InverseToLocalPosition(new_pos_1) + " [target Chk] " + dis + " " + angle);
                        if (ChkCollisionForSearchPath(new_pos_1, dis, angle, ray_color) == false)
                        {
                            _log_3("[L route TARGET Chk <OK!!!>] ");
                            ret = ExObject.eSIDE.LEFT;
                            break;
                        }
                    }
                }

                if (new_pos_2 != Vector2.zero)
                {
                    _log_3("[R route Chk] " + Utils.InverseToLocalPosition(new_pos_2));
                    angle = Utils.GetAngle(new_pos_2, Utils.InverseToWorldPosition(_force_target.pos));
                    new_pos_2 = _chk_shortest_path(ExObject.eSIDE.RIGHT, new_pos_2, angle, 0.4f);
                    if (new_pos_2 != Vector2.zero)
                    {
                        dis = _get_shortest_path_ray_dis(new_pos_2);
                        angle = Utils.GetAngle(new_pos_2, Utils.InverseToWorldPosition(_force_target.pos));
                        _log_3("[R route Chk <OK>] " + Utils.InverseToLocalPosition(new_pos_2) + " [target Chk] " + dis + " " + angle);
                        if (ChkCollisionForSearchPath(new_pos_2, dis, angle, ray_color) == false)
                        {
                            _log_3("[R route TARGET Chk <OK!!!>] ");
                            ret = ExObject.eSIDE.RIGHT;
                            break;
                        }
                    }
                }
                // A route whose step failed stays at zero and is skipped; once both have failed
                // the search ends with IGNORE.
                if ((new_pos_2 == Vector2.zero) && (new_pos_1 == Vector2.zero))
                {
                    break;
                }
            }
        }

        _log_3("[END] " + ret);
        return ret;
    }

    public void RequestSearchPath()
    {
        // ボタンが動いたので、目的地までの迂回路を探し直す
        if (_force_target.pos == Vector2.zero || _state == eSTATE.FEED || _climb)
        {
            return;
        }
        // The side found here feeds ChkEnableMigration's target-directed branch. Re-deciding at
        // once during WALK, RUN or DASH, outside a go-boobs step, applies it to the current move.
        _chk_collision_side = ChkShortestPath();
        if (IsMove() && _feed_go_boobs_state == eFEED_GO_BOOBS_STATE.NONE)
        {
            ContinueGotoScreen();
        }
    }

    /// <summary>
    /// True only within 0.1 local units of the play position for this pig's no.
    /// </summary>
    public bool IsAdequatePosition()
    {
        // 遊びエリアの自分の位置（イベント中は PlayArea がイベントの位置に置く）にいる
        if (0.1f > Vector2.Distance(transform.localPosition, _play_area.GetPlayPos(no, true)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Does nothing while running is false.
    /// </summary>
    public void ClearEvent()
    {
        // イベントのために向かっていた遊びエリアを目的地から外し、座り込み・覗き込みを早めに終える
        if (!running)
        {
            return;
        }
        // Only a PLAY_AREA force target is dropped; targets with other purposes stay, and the
        // cleared side makes ChkEnableMigration search both ways again.
        if (_sub_state == Pig.eSUB_STATE.TRACKING_FORCE && _force_target.purpose == Utils.ePURPOSE.PLAY_AREA)
        {
            _sub_state = Pig.eSUB_STATE.NORMAL;
            _force_target.Ignore();
            _chk_collision_side = ExObject.eSIDE.IGNORE;
        }
        // Cutting _play_count to 1 ends a longer sit, or a look-in with no box entered, on its
        // next count.
        if (_state == eSTATE.STAY && (_stay_state == eSTAY.SITTING || (_stay_state == eSTAY.LOOKIN && _enter_box == null)) && _play_count > 1)
        {
            _play_count = 1;
        }
    }

    /// <summary>
    /// Picks, among TAIL, EAR_L, BODY, FOREFOOT_R and BACKFOOT_L, the parent part nearest the
    /// screen centre, not nearest this pig. Distances are truncated to whole units, and the result
    /// of Utils.Min is used as an index into list.
    /// </summary>
    int GetParentChaseParts()
    {
        int ret = 0;
        Vector2 target_pos = AreaLimit._screen_center;  
        int[] list = new int[] { (int)ePARTS.TAIL, (int)ePARTS.EAR_L, (int)ePARTS.BODY, (int)ePARTS.FOREFOOT_R, (int)ePARTS.BACKFOOT_L };
        float[] dis = new float[]
        {
            (int)Vector2.Distance(target_pos, _parent_pig.PartsPos((Pig.ePARTS)list[0])),
            (int)Vector2.Distance(target_pos, _parent_pig.PartsPos((Pig.ePARTS)list[1])),
            (int)Vector2.Distance(target_pos, _parent_pig.PartsPos((Pig.ePARTS)list[2])),
            (int)Vector2.Distance(target_pos, _parent_pig.PartsPos((Pig.ePARTS)list[3])),
            (int)Vector2.Distance(target_pos, _parent_pig.PartsPos((Pig.ePARTS)list[4])),
        };

        int shortest_dis = Utils.Min(dis);
        ret = list[shortest_dis];
        return ret;
    }

    /// <summary>
    /// Per-call target selection in priority order, with feeding pigs doing nothing. _chase_pig
    /// encodes the chase: 10 is the parent, 11 no pig, and any other value a sibling index in
    /// _parent_pig._little_pig.
    /// </summary>
    protected virtual void Chase()
    {
        if (_state == eSTATE.FEED)
        {
            return;
        }

        // A climbing pig only drops _climb once the parent is FEEDING, and never retargets on that
        // call.
        if(_climb)
        {
            if((_parent_pig._state == eSTATE.FEED) &&
                (_parent_pig._feed_state == ParentPig.eFEED.FEEDING))
            {
                Log("ParentPig is FEEDING. climb OFF.");
                _climb = false;
            }
            return;
        }

        if ((_parent_pig._state == eSTATE.FEED)&&
            (_parent_pig._feed_state == ParentPig.eFEED.FEEDING) &&
            ((_feed_state == eFEED_STATE.GOTO_BOOBS) || (_feed_state == eFEED_STATE.NONE)))
        {
            // Only every third qualifying call retargets: _go_boobs_count wraps from 3 to 0, so
            // the nearest boobs is re-evaluated on calls 3, 6, 9 and so on.
            if(_boobs_time == 0 && !_adjust_feed_pose)
            {
                _go_boobs_count++;
                if(_go_boobs_count == 3)
                {
                    _go_boobs_count = 0;
                    // first is true when no boobs target was set yet; the path search then runs
                    // for certain, and later only with chance 1 in 20.
                    bool first = _force_target.boobs == Boobs.ePOS.IGNORE ? true : false;

                    Boobs.ePOS previous = _feed_pos;
                    // The current boobs target is passed to GetNearBoobs together with the nose's
                    // world position.
                    _feed_pos = _parent_pig._boobs.GetNearBoobs(no, PartsWorldPos(ePARTS.NOSE), _force_target.boobs);
                    _force_target.Set(_parent_pig._boobs.GetBoobsPosition(_feed_pos, this), _feed_pos);

                    _chase_pig = 11;
                    _feed_state = eFEED_STATE.GOTO_BOOBS;
                    _sub_state = Pig.eSUB_STATE.EXCITING;

                    if ((_state == eSTATE.WALK) || (_state == eSTATE.RUN))
                    {
                        StartDash();
                    }

                    if (first || Random.Range(0, 20) == 0)
                    {
                        _chk_collision_side = ChkShortestPath();
                        if (IsMove()) ContinueGotoScreen();
                    }

                    SetFeeling(1, 80);
                }
            }
        }

        else
        if (_pm._tab == PigManager.eTAB.MODE_4)
        {
            // Zero from ValidPedestalPos means no pedestal, and the target is left unchanged.
            Vector2 pos = _pm._collection.ValidPedestalPos(this);
            if (pos != Vector2.zero)
            {
                _force_target.Set(pos, Utils.ePURPOSE.NONE);
                _chase_pig = 11;
                _feed_state = eFEED_STATE.GOTO_BOOBS;
                _sub_state = Pig.eSUB_STATE.EXCITING;

                if ((_state == eSTATE.WALK) || (_state == eSTATE.RUN))
                {
                    StartDash();
                }
            }
        }
        else if ((_pm._event == PigManager.eEVENT.STONE_CIRCLE && _parent_pig._stay_state == eSTAY.SITTING) ||
                 (_pm._event == PigManager.eEVENT.LOOKIN && _parent_pig._sleep_state == eSLEEP.SLEEPING))
        {
            // イベント中は PlayArea がイベントの位置に置いた自分の位置へ向かい、着いたら座り込む・覗き込む
            if (!IsAdequatePosition())
            {
                Vector2 pos = _play_area.GetPlayPos(no, true);
                // Target and path search are refreshed only when the play position or the purpose
                // changed, so repeated calls do not re-run ChkShortestPath.
                if (_force_target.purpose != Utils.ePURPOSE.PLAY_AREA || _force_target.pos != pos)
                {
                    _chase_pig = 11;
                    _force_target.Set(pos, Utils.ePURPOSE.PLAY_AREA);
                    _chk_collision_side = ChkShortestPath();
                    _sub_state = Pig.eSUB_STATE.TRACKING_FORCE;
                    if (_state == eSTATE.STAY && _stay_state == eSTAY.NORMAL)
                    {
                        _play_count = _play_count > 1 ? 1 : _play_count;
                    }
                }
            }
            else if (_state != eSTATE.TURN && !Tag(eSTAY.TAG_SITTING, _stay_state) && !Tag(eSTAY.TAG_LOOKIN, _stay_state) &&
                     _adjust_sitting_face_dir == PigAnimation.eFACE_DIR.MAX)
            {
                // Arrived, not turning, not already sitting or looking in, and no face-direction
                // adjustment pending (MAX): stop here and start the event pose.
                _target = transform.localPosition;
                if (_pm._event == PigManager.eEVENT.STONE_CIRCLE)
                {
                    StartSitting();
                }
                else
                {
                    StartLookin(_parent_pig);
                }
            }
        }
        else if (_play_area.IsFitPlayArea(transform.localPosition) == false)
        {
            _chase_pig = 11;
            _force_target.Set(_play_area.transform.localPosition, Utils.ePURPOSE.PLAY_AREA);
            // Back to the play area's position. The path is re-searched when tracking starts, and
            // otherwise with chance 1 in 10, since Random.Range(0, 10) gives 0 to 9.
            if (_sub_state != Pig.eSUB_STATE.TRACKING_FORCE || Random.Range(0, 10) == 1)
            {
                _chk_collision_side = ChkShortestPath();
            }
            _sub_state = Pig.eSUB_STATE.TRACKING_FORCE;

            if ((_state == eSTATE.WALK) || (_state == eSTATE.RUN))
            {
                if (d.IsMaster(DATA_ID, RUN_FR, 0) == true)
                {
                    StartDash();
                    return;
                }
            }


            // Reached only when no dash started; a normal stay is cut to one count so the pig sets
            // off sooner.
            if (_state == eSTATE.STAY && _stay_state == eSTAY.NORMAL)
            {
                _play_count = _play_count > 1 ? 1 : _play_count;
            }
        }
        else
        if (_sub_state != Pig.eSUB_STATE.TRACKING_FORCE)
        {
            // Idle chasing needs no tracking sub-state, no parent avoidance, being on screen, and
            // no core collision.
            if (Tag(Pig.eSUB_STATE.TAG_TRAKING, _sub_state) == false && _avoid_parent == false && IsFitScreen() && !_core_collision)
            {
                if (_chase_pig == 11)
                {
                    if (_state != eSTATE.SLEEP)
                    {
                        int n = Random.Range(0, 40);
                        // Pig number 0 always takes this branch, so it never picks a sibling here.
                        // Others chase the parent when n is 9 and pick a random sibling when n is
                        // 5, each with chance 1 in 40.
                        if ((no == 0) || (n == 9))
                        {
                            if (_parent_collision == false)
                            {
                                if ((_parent_pig._state == eSTATE.STAY) ||
                                    (_parent_pig._state == eSTATE.WALK) || (_parent_pig._state == eSTATE.RUN) ||
                                    (_parent_pig._state == eSTATE.SLEEP))
                                {
                                    DoChaseParent();
                                    return;
                                }
                            }
                        }
                        else if ((n == 5) && ((_parent_pig._little_pig.Count > 0)))
                        {
                            int target_pig_no = Random.Range(0, _parent_pig._little_pig.Count);
                            LittlePig target_pig = (LittlePig)_parent_pig._little_pig[target_pig_no];
                            // A sibling chase needs a pig other than this one; _chase_pig then
                            // stores that sibling's index.
                            if ((_parent_pig._little_pig[target_pig_no] != null) && (target_pig.no != no))
                            {
                                _force_target.Set(target_pig.transform.localPosition, Utils.ePURPOSE.LITTLE_PIG);
                                _chase_pig = target_pig_no;
                            }
                        }
                    }
                }
                else if (_chase_pig == 10)
                {
                    // While chasing the parent, the target is refreshed on every call.
                    DoChaseParent();
                }
                else if (_chase_pig != 10)
                {
                    // A sibling chase ends with chance 1 in 20. Otherwise the target follows the
                    // sibling only once it is more than 200 units from the stored target, and
                    // _target is reset to the current position.
                    if (Random.Range(0, 20) == 3)
                    {
                        _chase_pig = 11;
                    }
                    else
                    {
                        LittlePig target_pig = (LittlePig)_parent_pig._little_pig[_chase_pig];
                        if (_force_target.Distance(target_pig.transform.localPosition) > 200)
                        {
                            _force_target.Set(target_pig.transform.localPosition, Utils.ePURPOSE.LITTLE_PIG);
                            _target = transform.localPosition;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// After sleeping, _sleep_countdown is 5 when the parent is still SLEEPING with _play_count
    /// over 20, and 9999 otherwise.
    /// </summary>
    protected override void FinishedSleep()
    {
        if ((_parent_pig._sleep_state == eSLEEP.SLEEPING) && (_parent_pig._play_count > 20))
        {
            _sleep_countdown = 5;
        }
        else
        {
            _sleep_countdown = 9999;
        }
    }
    protected override void Sleeping()
    {
        // 母豚が起きたら、子豚もそろそろ起きる
        if (_parent_pig._state != eSTATE.SLEEP && _parent_pig._state != eSTATE.FEED && _play_count > 3)
        {
            // Only counts above 3 are cut, to 1 to 3, so later calls do not reroll an already
            // short count.
            _play_count = Random.Range(1, 4);
        }
        // While no bubble is visible, one appears with chance 1 in 8 per call.
        if (!_feelings._visible && Random.Range(0, 8) == 3)
        {
            _feelings.FeelingsBubble(_direction, 2, 0.8f);
        }
    }

    /// <summary>
    /// A reserved state wins once and is cleared. Without d.IsMaster(DATA_ID, WALK_FR, 0) the pig
    /// only stays, and states not listed below, such as FEED or SLEEP, also give STAY.
    /// </summary>
    protected override eSTATE GetNextState()
    {
        eSTATE ret = eSTATE.STAY;
        if (_reserved_state != eSTATE.NONE)
        {
            ret = _reserved_state;
            _reserved_state = eSTATE.NONE;
        }
        else if (!d.IsMaster(DATA_ID, WALK_FR, 0))
        {
            // まだ歩けない
            ret = eSTATE.STAY;
        }
        else if (_state == eSTATE.STAY)
        {
            // From STAY, rand runs 0 to 5. 0 and 1 give STAY (2 in 6), 2 gives TURN, and 3 to 5
            // give RUN or DASH evenly when EXCITING and IsValidRun, else WALK.
            int rand = Random.Range(0, 6);
            if (rand <= 1)
            {
                ret = eSTATE.STAY;
            }
            else if (rand <= 2)
            {
                ret = eSTATE.TURN;
            }
            else if (_sub_state == eSUB_STATE.EXCITING && IsValidRun())
            {
                ret = (Random.Range(0, 2) == 0) ? eSTATE.RUN : eSTATE.DASH;
            }
            else
            {
                ret = eSTATE.WALK;
            }
        }
        else if (_state == eSTATE.WALK)
        {
            // From WALK, rand runs 0 to 9. 0 to 3 keep walking, or RUN when excited and running is
            // valid; 4 and 5 give TURN; 6 to 9 fall through to the STAY default.
            int rand = Random.Range(0, 10);
            if (rand <= 3)
            {
                ret = (_sub_state == eSUB_STATE.EXCITING && IsValidRun()) ? eSTATE.RUN : eSTATE.WALK;
            }
            else if (rand <= 5)
            {
                ret = eSTATE.TURN;
            }
        }
        else if (_state == eSTATE.RUN || _state == eSTATE.DASH)
        {
            // From RUN or DASH, rand runs 0 to 7. 0 to 3 keep the state, or WALK when running is
            // not valid; 4 and 5 give TURN; 6 and 7 give STAY.
            int rand = Random.Range(0, 8);
            if (rand <= 3)
            {
                ret = IsValidRun() ? _state : eSTATE.WALK;
            }
            else if (rand <= 5)
            {
                ret = eSTATE.TURN;
            }
        }
        else if (_state == eSTATE.TURN)
        {
            // From TURN, 3 in 4 resume _prev_state: RUN or DASH only if IsValidRun, else WALK,
            // while any other previous state gives STAY. The remaining 1 in 4 keep turning.
            if (Random.Range(0, 4) <= 2)
            {
                if (_prev_state == eSTATE.WALK || _prev_state == eSTATE.STAY)
                {
                    ret = _prev_state;
                }
                else if (_prev_state == eSTATE.RUN || _prev_state == eSTATE.DASH)
                {
                    ret = IsValidRun() ? _prev_state : eSTATE.WALK;
                }
            }
            else
            {
                ret = eSTATE.TURN;
            }
        }
        return ret;
    }

    protected override float SetWalkSpeed()
    {
        // Integer speed from 5 to 9, because Random.Range with int bounds excludes 10.
        return Random.Range(5, 10);
    }
    protected override float SetRunSpeed()
    {
        return 15;
    }
    /// <summary>
    /// body_size is negative, so the pig may stand up to 50 units beyond each limit, and up to 110
    /// below the bottom one. With a left limit at x = -300 it still fits down to x = -350.
    /// </summary>
    public override bool IsFitScreen()
    {
        bool ret = true;
        int body_size = -50;

        if (transform.localPosition.x < _AREA_LIMIT_L_TOP.transform.localPosition.x + body_size)
        {
            ret = false;
        }
        if (transform.localPosition.x > _AREA_LIMIT_R_BOTTOM.transform.localPosition.x - body_size)
        {
            ret = false;
        }
        if (transform.localPosition.y > _AREA_LIMIT_L_TOP.transform.localPosition.y - body_size)
        {
            ret = false;
        }
        if (transform.localPosition.y < _AREA_LIMIT_R_BOTTOM.transform.localPosition.y - 60 + body_size)
        {
            ret = false;
        }
        return ret;
    }
    protected override Vector2 GetFitScreenTarget()
    {
        // Random point inset 50 units from the left, right and top limits and 30 from the bottom;
        // float Random.Range includes both ends.
        float x = Random.Range(_AREA_LIMIT_L_TOP.transform.localPosition.x + 50, _AREA_LIMIT_R_BOTTOM.transform.localPosition.x - 50);
        float y = Random.Range(_AREA_LIMIT_R_BOTTOM.transform.localPosition.y + 30, _AREA_LIMIT_L_TOP.transform.localPosition.y - 50);
        return new Vector2(x, y);
    }
    /// <summary>
    /// Sitting is possible while walking, or in a normal, struggling or sitting-tagged stay. The
    /// first such check succeeds for certain and clears _is_first_sitting; later ones succeed 1 in
    /// 10.
    /// </summary>
    protected override bool IsPossibleToSitting(PigAnimation.eFACE_DIR now)
    {
        if ((_state == eSTATE.WALK) ||
            (_state == eSTATE.STAY && (_stay_state == eSTAY.NORMAL ||
                                       _stay_state == eSTAY.STRUGGLE || Tag(eSTAY.TAG_SITTING, _stay_state)))
            )
        {
            if( _is_first_sitting ||  Random.Range(0, 10) == 0)
            {
                _is_first_sitting = false;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Needs d.IsMaster(DATA_ID, 13, 0) and a FRONT or UP face direction.
    /// </summary>
    protected bool IsPossibleToScratch(PigAnimation.eFACE_DIR now)
    {
        if (d.IsMaster(DATA_ID, 13, 0) == true)
        {
            if (now == PigAnimation.eFACE_DIR.FRONT || now == PigAnimation.eFACE_DIR.UP)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// TURN and STAY do not count as moving, so RequestSearchPath and Chase re-run
    /// ContinueGotoScreen only during WALK, RUN or DASH.
    /// </summary>
    public bool IsMove()
    {
        if (_state == eSTATE.WALK || _state == eSTATE.RUN || _state == eSTATE.DASH)
        {
            return true;
        }
        return false;
    }
}
