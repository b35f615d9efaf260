/*
 * Drives a three-row selection panel of character, level and node buttons whose rows scroll
 * horizontally and reuse a fixed set of button objects when the data list is longer than the row.
 * Start gathers each row's buttons and measures their spacing and screen-edge pivots. Appear and
 * Exit lay the rows out or tear them down. While running is true, FixedUpdate moves each row
 * toward its target x, recycles buttons that leave the view and applies work that TouchButton
 * deferred. After a master effect, the unlock list is processed one entry at a time, scrolling a
 * row until the target button is on screen before acting on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Rows are addressed by the CB, LV and ND indexes. Several methods also derive a row index as
/// (int)button._type - 1, which assumes the character, level and node button kinds map onto those
/// indexes in that order.
/// </summary>
public class StatusManager : TabManager {

  /// <summary>
  /// Gates all per-tick scrolling and recycling in FixedUpdate. Appear sets it and Exit clears it.
  /// </summary>
  public bool running = false;

  /// <summary>
  /// Sentinel meaning "no id / level / node", used both for selection state and for unused Resume
  /// and Appear arguments.
  /// </summary>
  public const int IGNORE = -1;

  /// <summary>
  /// Root object of each row, indexed by CB, LV and ND. Start reparents each root under the
  /// pedestal, so positions are compared in pedestal space.
  /// </summary>
  public GameObject[] _area = new GameObject[MAX];

  /// <summary>
  /// Queue of pending unlocks. The head entry is handled first and removed only once it has been
  /// handled.
  /// </summary>
  private ArrayList   _unlock_list = new ArrayList();

  private Vector2    _status_default_pos;

  // button count
  public const int CB = 0;
  /// <summary>
  /// Row indexes into every per-row array below, and MAX sizes those arrays.
  /// </summary>
  public const int LV = 1;
  public const int ND = 2;
  public const int MAX = 3;

  private AreaLimit _area_limit_l_top;
  private AreaLimit _area_limit_r_btm;
  private Pedestal  _pedestal;

  /// <summary>
  /// Selected character id and its button. Both are IGNORE/null while nothing is selected.
  /// </summary>
  private int _current_id;
  private CharacterButton _current_cb_entity = null;

  /// <summary>
  /// Selected level index and its button. SetCurrentCb clears both, so a level is only ever
  /// selected under the current character.
  /// </summary>
  private int _current_lv;
  private LevelButton _current_level_entity = null;

  /// <summary>
  /// A selection waiting for ReservedConvex to activate the next row. A character reservation keeps
  /// only the id, and a level reservation keeps only the level.
  /// </summary>
  private StatusButton _reserved_button;
  private int       _reserved_id;
  private int       _reserved_lv;
  /// <summary>
  /// SHRINK means the pedestal line must be extended again once its shrink finishes (see
  /// ReservedLine).
  /// </summary>
  private Pedestal.eLINE_STATE  _reserved_line = Pedestal.eLINE_STATE.NONE;
  /// <summary>
  /// Set when unlocks are pending after a master effect, so the video load waits until
  /// UnlockCallback drains the list.
  /// </summary>
  private bool      _reserved_video = false;

  /// <summary>
  /// Set by a CHANGE_CHAR unlock after suspending data. ResumeData resumes it once the matching
  /// level button is raised.
  /// </summary>
  private DataStatus.sUNLOCK _resume_unlock = null;

  /// <summary>
  /// Button objects of each row in display order, left to right. Recycling moves entries between
  /// the ends, so index 0 is always the leftmost button, not item 0.
  /// </summary>
  private ArrayList[] _list = new ArrayList[MAX];

  public eSCROLL_TYPE[] _scroll_type = new eSCROLL_TYPE[MAX];

  /// <summary>
  /// Row x at the start of the current tick, read back by GetDiffX.
  /// </summary>
  private float[] _prev_area_x = new float[MAX];
  /// <summary>
  /// _dis holds local spacing between neighbouring buttons and _area_dis the same spacing in
  /// pedestal space. _target_x is where ScrollArea moves the row, and _diff_x_ratio sizes the left
  /// and right pivots.
  /// </summary>
  private float[] _dis = new float[MAX];
  private float[] _area_dis = new float[MAX];
  private float[] _target_x = new float[MAX];
  private float[] _diff_x_ratio = new float[MAX];

  /// <summary>
  /// Row scroll speed in units per second for MoveTowards. It is overwritten per scroll kind: 5 for
  /// ADJUST, 50 for an unlock jump, 40 or 100 for drags.
  /// </summary>
  private int[] _speed = new int[MAX]{10, 10, 10};

  /// <summary>
  /// Last drag direction per row. A reversal stops all rows first.
  /// </summary>
  private ExObject.eSIDE[] _scroll_side = new ExObject.eSIDE[MAX];
  private Vector3[] _default_pos = new Vector3[MAX];

  /// <summary>
  /// Tick counter for FixedUpdate's secondary block.
  /// </summary>
  private int count = 0;

  /// <summary>
  /// Tells other code whether Appear shifted the panel down for a feeding or sleeping pig.
  /// </summary>
  [HideInInspector]
  public bool _status_sleeping_set = false;


  // initialization
  void Start() {
    // Every row needs at least two buttons, because _list[i][0] and _list[i][1] are read below.
    // Buttons are picked by exact child name, and _list_no records their initial order.
    d             = GameObject.Find("Manager").GetComponent<Data>();
    _pm           = GameObject.Find("Character").GetComponent<PigManager>();
    _area_limit_l_top = GameObject.Find("Character/Camera/View/AREA_LIMIT_L_TOP").GetComponent<AreaLimit>();
    _area_limit_r_btm = GameObject.Find("Character/Camera/View/AREA_LIMIT_R_BOTTOM").GetComponent<AreaLimit>();
    _pedestal     = GameObject.Find("Status/Pedestal").GetComponent<Pedestal>();

    _status_default_pos = transform.localPosition;

    int id = 0;
    _list[CB] = new ArrayList();
    _area[CB] = GameObject.Find("Status/CharacterArea");
    Transform transforms = _area[CB].GetComponentInChildren<Transform>();
    foreach (Transform t in transforms) {
      if (t.gameObject.name == "CharacterButton") {
        CharacterButton cb = t.gameObject.GetComponent<CharacterButton>();
        cb.SetNotification(this);
        _list[CB].Add(cb);
        cb._list_no = id++;
      }
    }

    id = 0;
    _list[LV] = new ArrayList();
    _area[LV] = GameObject.Find("Status/LevelArea");
    transforms = _area[LV].GetComponentInChildren<Transform>();
    foreach (Transform t in transforms) {
      if (t.gameObject.name == "Level") {
        LevelButton lv = t.gameObject.GetComponent<LevelButton>();
        lv.SetNotification(this);
        _list[LV].Add(lv);
        lv._list_no = id++;
      }
    }

    id = 0;
    _list[ND] = new ArrayList();
    _area[ND] = GameObject.Find("Status/NodeArea");
    transforms = _area[ND].GetComponentInChildren<Transform>();
    foreach (Transform t in transforms) {
      if (t.gameObject.name == "Node") {
        NodeButton n = t.gameObject.GetComponent<NodeButton>();
        n.SetNotification(this);
        _list[ND].Add(n);
        n._list_no = id++;
      }
    }

    // After reparenting, _default_pos and the initial target are in pedestal-local space. That
    // lets ScrollArea's MoveTowards stop as soon as the target is reached.
    for (int i=0; i<MAX; ++i) {
      _area[i].transform.parent = _pedestal.transform;
      _default_pos[i] = _area[i].transform.localPosition;
      _target_x[i] = _area[i].transform.localPosition.x;
    }

    for (int i=0; i<MAX; ++i) {
      StatusButton b1 = (StatusButton)_list[i][0];
      StatusButton b2 = (StatusButton)_list[i][1];
      _dis[i] = b2.transform.localPosition.x - b1.transform.localPosition.x;
      // InverseToLocal uses the CB root's parent, which is the pedestal after the loop above, so
      // _area_dis is spacing in pedestal space.
      _area_dis[i] = InverseToLocal(b2.transform.transform.position).x - InverseToLocal(b1.transform.transform.position).x;

      b1 = (StatusButton)_list[i][0];
      float end1 = b1.transform.position.x;
      Vector2 start1 = (Vector2)Camera.main.ScreenToWorldPoint((Vector2)new Vector2(0, 0));
      Vector2 end2 = (Vector2)Camera.main.ScreenToWorldPoint((Vector2)new Vector2(Screen.width, 0));

      // dis1 is the screen width in world units and dis2 the first button's offset from the left
      // edge, scaled by how the aspect differs from 9:16 portrait. For a 1080x1920 screen, ratio
      // is 1.7778 / 1.7778 = 1, and GetFixPos later returns left edge + dis2.
      float dis1 = end2.x - start1.x;
      float dis2 = end1 - start1.x;
      float ratio = (float)Screen.height / (float)Screen.width / (16.0f / 9.0f);
      _diff_x_ratio[i] = dis1 / (dis2 * ratio);
    }

    // Sound indexes are fixed: 0 concave, 1 convex, and MasterSound, LevelupSound and UnlockSound
    // use 2, 3 and 4, so the object needs at least five AudioSources.
    AudioSource[] audios = GetComponents<AudioSource>();
    _audio_b_concave = audios[0];
    _audio_b_convex  = audios[1];
    _gCOMPLETE_NOTIFY = 0;
    // Expected completion notifications equal the total button count across all three rows.
    _gCOMLETE_INIT_COUNT = _list[CB].Count + _list[LV].Count + _list[ND].Count;
  }

  // update method
  void FixedUpdate() {
    // count starts at 0, so the first running tick skips the block and sets it to 1. Each later
    // tick finds 1, runs the block, resets to 0 and increments back to 1, so after the first tick
    // the block runs every tick. Scrolling runs before recycling so the swap sees this tick's
    // positions.
    if (running) {
      ScrollAreaAll();

      if (count == 1) {
        SwapListAll();
        ReservedConvex();
        ReservedLine();
        SetLine();
        count = 0;
      }
      ++count;
    }
  }

  /// <summary>
  /// Draws the pedestal line only when no line re-extension is pending and both a character and a
  /// level are selected. Each end is placed only if the selected item is within the id range the
  /// recycled row currently represents.
  /// </summary>
  private void SetLine() {
    if (_reserved_line == Pedestal.eLINE_STATE.NONE &&
        _current_cb_entity != null                  &&
        _current_level_entity != null) {
      StatusButton first = (StatusButton)_list[CB][0];
      StatusButton last  = (StatusButton)_list[CB][ListLastID(CB, _current_id, _current_lv)];
      if (_current_id >= ID(first) &&
          _current_id <= ID(last)) {
        _pedestal.SetLineS(_current_cb_entity.transform.position);
      }

      first = (StatusButton)_list[LV][0];
      last  = (StatusButton)_list[LV][ListLastID(LV, _current_id, _current_lv)];
      if (_current_lv >= ID(first) &&
          _current_lv <= ID(last)) {
        _pedestal.SetLineE(_current_level_entity.transform.position);
      }
      _pedestal.SetLineC();
    }
  }

  /// <summary>
  /// Maps a button kind to its row via (int)_type - 1.
  /// </summary>
  public eSCROLL_TYPE GetScrollType(StatusButton b) {
    return _scroll_type[((int)b._type) - 1];
  }

  // Convert to usuful ID
  private int ID(StatusButton b) {
    // Gives the item index a button shows within its own row: character id, level, or node.
    if (b._type == Table.eBUTTON.CHARACTER) {
      return b._id;
    }
    else if (b._type == Table.eBUTTON.LEVEL) {
      return b._lv;
    }

    return b._node;
  }

  // Get ID maximum of character or level or node
  private int ID_MAX(int type, int id, int lv) {
    // Item count for a row: a constant 10 characters, the selected character's node count for
    // levels, or the node data length for the given level. Invalid ids log and return -1.
    if (type == CB) {
      return 10;
    }
    else if (type == LV && id >= 0) {
      return d.character[id].node.Length;
    }
    else if (id >= 0 && lv >= 0) {
      return d.character[id].node[lv].data.Length;
    }

    Log("ERROR : " + type + " " + id + " " + lv);
    return -1;
  }

  // Get last id
  private int ListLastID(int type, int id, int lv) {
    // Index of the last list slot in use. With 10 characters on 6 buttons, lid 10 > 6 gives 5. A
    // character with 3 levels on 6 level buttons gives 3 - 1 = 2.
    int lid = ID_MAX(type, id, lv);
    return lid > _list[type].Count ? _list[type].Count - 1 : lid - 1;
  }

  // Get character or level or node position to be fixing
  private float GetFixPos(int type, ExObject.eSIDE side) {
    // Converts the screen edges to world x, then insets by the width divided by _diff_x_ratio. The
    // first button's left offset measured in Start becomes the pivot distance from either edge.
    Vector2 left = (Vector2)Camera.main.ScreenToWorldPoint((Vector2)new Vector2(0, 0));
    Vector2 right = (Vector2)Camera.main.ScreenToWorldPoint((Vector2)new Vector2(Screen.width, 0));

    float dis = right.x - left.x;
    float dis2 = dis / _diff_x_ratio[type];

    if (side == ExObject.eSIDE.LEFT) {
      return left.x + dis2;
    }

    return right.x - dis2;
  }

  /// <summary>
  /// World x and the transform's position are both mapped into pedestal space, so the difference
  /// can be added directly to the row's local x.
  /// </summary>
  private float GetTargetDiff(float x, Transform t) {
    Vector2 position1 = InverseToLocal(new Vector2(x, 0));
    Vector2 position2 = InverseToLocal(t.position);
    return position1.x - position2.x;
  }

  /// <summary>
  /// Bounces a row back when an end button has been dragged inward past its pivot. Tolerance is 0
  /// while the row is idle and 0.05 while it moves. The target puts the button exactly on the
  /// pivot, and speed 5 makes the return slow.
  /// </summary>
  private void AdjustTarget(int type, StatusButton b, ExObject.eSIDE side) {
    float end = GetFixPos(type, side);
    float space = _scroll_type[type] == eSCROLL_TYPE.NONE ? 0.0f : 0.05f;

    if ((side == ExObject.eSIDE.LEFT && b.transform.position.x > end + space) ||
        (side == ExObject.eSIDE.RIGHT && b.transform.position.x < end - space)) {
      _target_x[type] = _area[type].transform.localPosition.x + GetTargetDiff(end, b.transform);
      _scroll_type[type] = eSCROLL_TYPE.ADJUST;
      _speed[type] = 5;
    }
  }

  /// <summary>
  /// Only item 0 can be pulled back to the left pivot and only the last item to the right pivot, so
  /// rows in the middle of a long list move freely. An existing ADJUST is not replaced.
  /// </summary>
  private void AdjustTargetBoth(int type) {
    // first kind
    if (_scroll_type[type] != eSCROLL_TYPE.ADJUST) {
      StatusButton first = (StatusButton)_list[type][0];

      if (ID(first) == 0) {
        // Exact float equality: a first item already sitting on the pivot ends the check for both
        // ends this tick.
        if (first.transform.position.x == GetFixPos(type, ExObject.eSIDE.LEFT)) {
          return;
        }

        AdjustTarget(type, first, ExObject.eSIDE.LEFT);
      }
    }

    // last kind
    if (_scroll_type[type] != eSCROLL_TYPE.ADJUST) {
      StatusButton last = (StatusButton)_list[type][ListLastID(type, _current_id, _current_lv)];

      if (ID(last) == ID_MAX(type, _current_id, _current_lv) - 1) {
        AdjustTarget(type, last, ExObject.eSIDE.RIGHT);
      }
    }
  }

  /// <summary>
  /// MoveTowards stops exactly on the target, so the equality test ends the scroll. Arrival is also
  /// where queued unlocks resume after AdjustUnlockPos moved a row to bring a button into view.
  /// </summary>
  private void ScrollArea(int type) {
    if (_scroll_type[type] != eSCROLL_TYPE.NONE) {
      Vector3 target = new Vector3(_target_x[type], _area[type].transform.localPosition.y, _area[type].transform.localPosition.z);

      _area[type].transform.localPosition = Vector3.MoveTowards(_area[type].transform.localPosition,
                                                                target,
                                                                _speed[type] * Time.deltaTime);

      if (target.x == _area[type].transform.localPosition.x) {
        _scroll_type[type] = eSCROLL_TYPE.NONE;

        if (_unlock_list.Count > 0) {
          UnlockArea();
          _pm.RequestPigSearchPath();
        }
      }
    }
  }

  // Scroll area
  private void ScrollAreaAll() {
    // Snapshots each row's x before moving so GetDiffX reports only this tick's movement.
    _prev_area_x[CB] = Utils.InverseToLocalPosition(_area[CB].transform.position).x;
    _prev_area_x[LV] = Utils.InverseToLocalPosition(_area[LV].transform.position).x;
    _prev_area_x[ND] = Utils.InverseToLocalPosition(_area[ND].transform.position).x;

    AdjustTargetBoth(CB);
    ScrollArea(CB);

    // Level and node rows scroll only when they hold at least 5 items. Shorter rows stay at their
    // Activation layout.
    if (_current_cb_entity != null &&
        d.character[_current_id].node.Length >= 5) {
      AdjustTargetBoth(LV);
      ScrollArea(LV);
    }

    if (_current_level_entity != null &&
        d.character[_current_id].node[_current_lv].data.Length >= 5) {
      AdjustTargetBoth(ND);
      ScrollArea(ND);
    }
  }

  // swap each button
  private void SwapListAll() {
    // Uses the same at-least-5 rule as ScrollAreaAll, so rows that never scroll never recycle.
    SwapList(CB);

    if (_current_cb_entity != null &&
        d.character[_current_id].node.Length >= 5) {
      SwapList(LV);
    }

    if (_current_level_entity != null &&
        d.character[_current_id].node[_current_lv].data.Length >= 5) {
      SwapList(ND);
    }
  }

  /// <summary>
  /// The scroll direction comes from target versus current x. Moving left, the leftmost button is
  /// recycled to the tail once it lies left of the top-left limit and its collider no longer
  /// touches the limit line. Moving right, the rightmost button goes to the front under the
  /// mirrored test.
  /// </summary>
  private void SwapList(int type) {
    // Last to Front
    if (_target_x[type] < _area[type].transform.localPosition.x) {
      StatusButton cb = (StatusButton)_list[type][0];

      if (cb.transform.position.x < _area_limit_l_top.transform.position.x) {
        Vector2 point = new Vector2(_area_limit_l_top.transform.position.x, cb.transform.position.y);
        Collider2D c2d = cb.GetComponent<Collider2D>();
        if (!c2d.OverlapPoint(point)) {
          SwapTail(type);
        }
      }
    }
    // Front to Last
    else if (_target_x[type] > _area[type].transform.localPosition.x) {
      StatusButton cb = (StatusButton)_list[type][_list[type].Count - 1];

      if (cb.transform.position.x > _area_limit_r_btm.transform.position.x) {
        Vector2 point = new Vector2(_area_limit_r_btm.transform.position.x, cb.transform.position.y);
        Collider2D c2d = cb.GetComponent<Collider2D>();
        if (!c2d.OverlapPoint(point)) {
          SwapTop(type);
        }
      }
    }
  }

  // Current to Front
  private void SwapTop(int type) {
    // Dangerous. Because has no processing in which _list is 0 or 1.
    StatusButton first = (StatusButton)_list[type][0];
    
    // Recycles only when an earlier item exists. The tail button is placed one _dis left of the
    // first and reassigned to the previous item, so a first showing character 3 turns the recycled
    // button into character 2. It is lit again if that item is the current selection.
    if (ID(first) > 0) {
      StatusButton cb = (StatusButton)_list[type][_list[type].Count - 1];

      cb.transform.localPosition = new Vector3(first.transform.localPosition.x - _dis[type], cb.transform.localPosition.y, cb.transform.localPosition.z);

      _list[type].Remove(cb);
      _list[type].Insert(0, cb);

      cb.Cleanup();

      if (type == CB) {
        cb.Resume(first._id - 1, IGNORE, IGNORE);
        if (_current_cb_entity != null &&
            _current_id == cb._id) {
          cb.On();
        }
      }
      else if (type == LV) {
        cb.Resume(first._id, first._lv - 1, IGNORE);
        if (_current_level_entity != null &&
            _current_id == cb._id && _current_lv == cb._lv) {
          cb.On();
        }
      }
      else {
        cb.Resume(first._id, first._lv, first._node - 1);
      }
    }
  }

  // Current to Last
  private void SwapTail(int type) {
    // The mirror of SwapTop, anchored on the last slot in use. When that slot shows item 7 of 10,
    // the front button moves one _dis right of it and becomes item 8. Nothing moves once the last
    // item is already shown.
    StatusButton last = (StatusButton)_list[type][ListLastID(type, _current_id, _current_lv)];

    if (last._id != IGNORE && ID(last) < ID_MAX(type, _current_id, _current_lv) - 1) {
      StatusButton first = (StatusButton)_list[type][0];

      first.transform.localPosition = new Vector3(last.transform.localPosition.x + _dis[type], first.transform.localPosition.y, first.transform.localPosition.z);

      _list[type].Remove(first);
      _list[type].Add(first);

      first.Cleanup();

      if (type == CB) {
        first.Resume(last._id + 1, IGNORE, IGNORE);
        if (_current_cb_entity != null &&
            _current_id == first._id) {
          first.On();
        }
      }
      else if (type == LV) {
        first.Resume(last._id, last._lv + 1, IGNORE);
        if (_current_level_entity != null &&
            _current_id == first._id && _current_lv == first._lv) {
          first.On();
        }
      }
      else {
        first.Resume(last._id, last._lv, last._node + 1);
      }
    }
  }

  /// <summary>
  /// Selecting a character always drops any level selection.
  /// </summary>
  private void SetCurrentCb(CharacterButton current) {
    _current_cb_entity = current;
    _current_id = current._id;

    _current_level_entity = null;
    _current_lv = IGNORE;
  }

  private void SetCurrentLevel(LevelButton current) {
    _current_level_entity = current;
    _current_lv = current._lv;
  }

  /// <summary>
  /// A reservation records only its own row's key: the id for a character, the level for a level.
  /// </summary>
  private void ReservedCb(CharacterButton current) {
    _reserved_button = current;
    _reserved_id     = current._id;
    _reserved_lv     = IGNORE;
  }

  private void ReservedLevel(LevelButton current) {
    _reserved_button = current;
    _reserved_lv     = current._lv;
    _reserved_id     = IGNORE;
  }

  /// <summary>
  /// Clearing the character also clears the level beneath it.
  /// </summary>
  private void InitCurrentCb() {
    _current_cb_entity = null;
    _current_id = IGNORE;
    InitCurrentLevel();
  }

  private void InitCurrentLevel() {
    _current_level_entity = null;
    _current_lv = IGNORE;
  }

  private void InitReserved() {
    _reserved_button = null;
    _reserved_lv = IGNORE;
    _reserved_id = IGNORE;
  }

  /// <summary>
  /// Holds the re-extension until the pedestal reports the shrink as finished, so extend never
  /// starts mid-shrink.
  /// </summary>
  private void ReservedLine() {
    if (_reserved_line != Pedestal.eLINE_STATE.NONE &&
        _pedestal._line_state == Pedestal.eLINE_STATE.SHRINK) {
      _pedestal.ExtendLine();
      _reserved_line = Pedestal.eLINE_STATE.NONE;
    }
  }

  /// <summary>
  /// Activation of a reserved row waits while any button of the row being replaced is not NONE,
  /// which means it is still animating out. An early return also skips UnlockArea for this tick,
  /// and the check repeats on the next one.
  /// </summary>
  private void ReservedConvex() {
    if (_reserved_button != null) {
      if (_reserved_button._type == Table.eBUTTON.CHARACTER) {
        for (int i=0; i<_list[LV].Count; ++i) {
          LevelButton lv = (LevelButton)_list[LV][i];
          if (lv._table_state != Table.eTABLE_STATE.NONE) {
            return;
          }
        }

        CharacterButton cb = (CharacterButton)_reserved_button;
        // Reset the level row before activating it, so the new character's levels start from item
        // 0 at the left pivot.
        _area[LV].transform.localPosition = _default_pos[LV];
        _target_x[LV] = _default_pos[LV].x;

        Activation(LV, cb._id, IGNORE);

        SetCurrentCb(cb);
        InitReserved();

        _pm.RequestPigSearchPath();
      }
      else if (_reserved_button._type == Table.eBUTTON.LEVEL) {
        for (int i=0; i<_list[ND].Count; ++i) {
          NodeButton nb = (NodeButton)_list[ND][i];
          if (nb._table_state != Table.eTABLE_STATE.NONE) {
            return;
          }
        }

        LevelButton lv = (LevelButton)_reserved_button;
        Activation(ND, lv._id, lv._lv);
        _pedestal.SetOverviewAnimation(lv._id, lv._lv);

        SetCurrentLevel(lv);
        InitReserved();

        _pm.RequestPigSearchPath();
      }

      // Reached after either branch completes or when the reservation is of another kind. It
      // advances the unlock queue if anything is pending.
      UnlockArea();
    }
  }

  /// <summary>
  /// Resumes data suspended by a CHANGE_CHAR unlock, but only once the level button for that id and
  /// level exists in the row and is raised.
  /// </summary>
  private void ResumeData() {
    if (_resume_unlock != null) {
      if (_resume_unlock.node == IGNORE && _resume_unlock.lv != IGNORE) {
        for (int i=0; i<_list[LV].Count; ++i) {
          LevelButton convex_lv = (LevelButton)_list[LV][i];
          if (convex_lv._id == _resume_unlock.id &&
              convex_lv._lv == _resume_unlock.lv &&
              convex_lv._table_state == Table.eTABLE_STATE.CONVEX) {
            d.Resume(_resume_unlock.id, _resume_unlock.lv, _resume_unlock.node);
            _resume_unlock = null;
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Resets completion counters and lays the character row out from item 0. The first button is
  /// pinned to the left pivot and the rest are spaced by _dis in list order, whatever order
  /// recycling left them in.
  /// </summary>
  public override void Appear() {
    gameObject.SetActive(true);
    _gCOMLETE_INIT_COUNT = 0;
    _gCOMPLETE_NOTIFY = 0;

    // wraning!!
    if (_pm._parent_pig._state == ExObject.eSTATE.FEED ||
        _pm._parent_pig._state == ExObject.eSTATE.SLEEP) {
      // Feeding or sleeping pigs push the whole panel 85 units below its default y, and
      // _status_sleeping_set records which layout is used.
      transform.localPosition = new Vector3(transform.localPosition.x, _status_default_pos.y - 85.0f, transform.localPosition.z);
      _status_sleeping_set = true;
    }
    else {
      transform.localPosition = new Vector3(transform.localPosition.x, _status_default_pos.y, transform.localPosition.z);
      _status_sleeping_set = false;
    }

    _area[CB].transform.localPosition = _default_pos[CB];
    _target_x[CB] = _default_pos[CB].x;

    CharacterButton first = (CharacterButton)_list[CB][0];
    first.transform.position = new Vector3(GetFixPos(CB, ExObject.eSIDE.LEFT), first.transform.position.y, first.transform.position.z);

    first.Appear(0, IGNORE, IGNORE);

    // The starting button is different because first is used as fixedd pivot.
    CharacterButton before = first;

    for (int i=1; i<_list[CB].Count; ++i) {
      first = (CharacterButton)_list[CB][i];
      first.transform.localPosition = new Vector3(before.transform.localPosition.x + _dis[CB], first.transform.localPosition.y, first.transform.localPosition.z);

      first.Appear(i, IGNORE, IGNORE);

      before = first;
    }

    _resume_unlock = null;
    InitCurrentCb();
    InitReserved();
    _pedestal.InitLine();
    _pedestal.SetOverviewAnimation(IGNORE, 0);

    running = true;
  }

  public override void Exit() {
    _reserved_button = null;

    // The notification count is every character button plus only the used level and node buttons.
    // With 6 character buttons and a character of 3 levels on 6 level buttons, that gives 6 + 3 =
    // 9.
    _gCOMLETE_INIT_COUNT = _list[CB].Count;
    for (int i=0; i<_list[CB].Count; ++i) {
      CharacterButton cb = (CharacterButton)_list[CB][i];
      cb.Exit(20);
    }

    if (_current_cb_entity != null) {
      int ll_count = d.character[_current_id].node.Length;
      _gCOMLETE_INIT_COUNT += ll_count < _list[LV].Count ? ll_count : _list[LV].Count;
      Disable(LV);
    }

    if (_current_level_entity != null) {
      int nl_count = d.character[_current_id].node[_current_lv].data.Length;
      _gCOMLETE_INIT_COUNT += nl_count < _list[ND].Count ? nl_count : _list[ND].Count;
      Disable(ND);
    }

    _pedestal.Exit();
    InitCurrentCb();
    InitCurrentLevel();
    InitReserved();

    running = false;
  }

  /// <summary>
  /// Lays out a row like Appear but activates only min(item count, button count) buttons. Levels
  /// get (id, i, 0) and nodes get (id, lv, i), and the CB row is only laid out here.
  /// </summary>
  private void Activation(int type, int id, int lv) {
    // Area setup
    _area[type].transform.localPosition = _default_pos[type];
    _target_x[type] = _default_pos[type].x;

    // The starting button is different because first is used as fixedd pivot.
    StatusButton next = (StatusButton)_list[type][0];
    next.transform.position = new Vector3(GetFixPos(type, ExObject.eSIDE.LEFT), next.transform.position.y, next.transform.position.z);

    StatusButton before = next;

    for (int i=1; i<_list[type].Count; ++i) {
      next = (StatusButton)_list[type][i];

      next.transform.localPosition = new Vector3(before.transform.localPosition.x + _dis[type], next.transform.localPosition.y, next.transform.localPosition.z);

      before = next;
    }

    if (type == LV) {
      for (int i=0; i<d.character[id].node.Length; ++i) {
        if (i >= _list[type].Count) {
          break;
        }

        next = (StatusButton)_list[type][i];
        next.Activation(id, i, 0);
      }
    }
    else if (type == ND) {
      for (int i=0; i<d.character[id].node[lv].data.Length; ++i) {
        if (i >= _list[type].Count) {
          break;
        }

        next = (StatusButton)_list[type][i];
        next.Activation(id, lv, i);
      }
    }

  }

  /// <summary>
  /// Applies the given speed to every button in the row. Callers pass 100 when switching selection
  /// and 20 when deselecting.
  /// </summary>
  private void Invalidation(int type, int speed) {
    for (int i=0; i<_list[type].Count; ++i) {
      StatusButton sb = (StatusButton)_list[type][i];
      sb.Invalidation(speed);
    }
  }
  
  private void Disable(int type) {
    for (int i=0; i<_list[type].Count; ++i) {
      StatusButton sb = (StatusButton)_list[type][i];
      sb.Exit(20);
    }
  }

  /// <summary>
  /// Turns the current button off only if its item id lies within the range the row currently
  /// represents.
  /// </summary>
  private void CurrentOff(int type, StatusButton current) {
    StatusButton first = (StatusButton)_list[type][0];

    if (ID(current) >= ID(first)) {

      StatusButton last = (StatusButton)_list[type][ListLastID(type, _current_id, _current_lv)];

      if (ID(current) <= ID(last)) {
        current.Off();
      }
    }
  }

  // Hierarchy
  public override void TouchButton(ExObject ex, Vector2 position) {
    // Each tap branches on the button's table state. CONVEX or NONE means raised and selects,
    // while CONCAVE or PRE_CONCAVE means pressed and deselects. Character taps need level > 0.
    // Level taps need a selected character and an enabled first node. Node taps need both
    // selections.
    Table target = ex.gameObject.GetComponent<Table>();
    if (target != null) {
      /*
       * Character
       *                   concave  convex 
       *                 +--------+-------+
       *          Preset | Concave| Convex| Set nothing
       *                 +--------+-------+
       *         Different one  |    C    | Update all
       *                 +--------+-------+
       *          Current| Convex | Concave| Set nothing
       *                 +--------+-------+
       */
      if (target._type == Table.eBUTTON.CHARACTER) {
        CharacterButton cb = (CharacterButton)target;

        if (d.character[cb._id].level > 0) {

          if (target._table_state == Table.eTABLE_STATE.CONVEX ||
              target._table_state == Table.eTABLE_STATE.NONE) {

            // Switching characters does not activate levels at once. Old rows are invalidated and
            // the new button is reserved through PushedCharacterButton, so ReservedConvex
            // activates its levels after the old buttons reach NONE.
            if (_current_cb_entity != null &&
                _current_id != cb._id) {
              CurrentOff(CB, _current_cb_entity);
              AudioButtonConvex();
              if (_current_cb_entity != null) {
                Invalidation(LV, 100);
              }
              if (_current_level_entity != null) {
                Invalidation(ND, 100);
              }

              cb.On();
              AudioButtonConcave();

              SetCurrentCb(cb);
              _pedestal.ShrinkLine();

              PushedCharacterButton(cb);
            }
            else {
              cb.On();
              AudioButtonConcave();

              // A character may open its levels when the current season is NONE, when the
              // character has no season, or when the seasons match. Otherwise the pedestal shows
              // the illegal-season state and the character is still made current.
              if (d.season == Data.eSEASON.NONE ||
                  d.character[cb._id].season == Data.eSEASON.NONE ||
                  d.character[cb._id].season == d.season) {
                
                Activation(LV, cb._id, IGNORE);
                _pedestal.SetOverviewAnimation(IGNORE, 0);
              }
              else {
                _pedestal.IllegalSeason(d.character[cb._id].season);
              }

              SetCurrentCb(cb);

              InitCurrentLevel();
              _pm.RequestPigSearchPath();
            }
          }
          else if (target._table_state == Table.eTABLE_STATE.CONCAVE ||
                   target._table_state == Table.eTABLE_STATE.PRE_CONCAVE) {
            // Deselecting a character cancels any pending reservation and pending line extension
            // before clearing the selection.
            if (_reserved_button != null) {
              InitReserved();
            }
            cb.Off();
            AudioButtonConvex();
            if (_current_cb_entity != null) {
              Invalidation(LV, 20);
            }
            if (_current_level_entity != null) {
              Invalidation(ND, 20);
            }
            _reserved_line = Pedestal.eLINE_STATE.NONE;

            InitCurrentCb();
            _pedestal.ShrinkLine();

            _pedestal.SetOverviewAnimation(IGNORE, 0);

            _pm.RequestPigSearchPath();
          }
        }
      }

      /*
       * Level
       *                   concave  convex 
       *                 +--------+-------+
       *          Preset | Concave| Convex| Set nothing
       *                 +--------+-------+
       *         Different one  |    I   | Update all
       *                 +--------+-------+
       *          Current| Convex | Concave| Set nothing
       *                 +--------+-------+
       */
      else if (target._type == Table.eBUTTON.LEVEL) {
        LevelButton lv = (LevelButton)target;

        if (_current_cb_entity != null &&
            lv._lv  != IGNORE &&
            d.character[lv._id].node[lv._lv].data[0].state != DataStatus.eSTATE.DISABLED) {

          if (target._table_state == Table.eTABLE_STATE.CONVEX ||
              target._table_state == Table.eTABLE_STATE.NONE) {

            // Switching levels mirrors the character case: nodes are invalidated, the level is
            // reserved for ReservedConvex, and _reserved_line asks ReservedLine to extend the line
            // after the shrink ends. SetCurrentLevel runs now so SetLine has the new level.
            if (_current_level_entity != null &&
                _current_lv != lv._lv) {
              CurrentOff(LV, _current_level_entity);
              AudioButtonConvex();

              Invalidation(ND, 100);

              _pedestal.ShrinkLine();

              ReservedLevel(lv);
              _reserved_line = Pedestal.eLINE_STATE.SHRINK;

              lv.On();
              AudioButtonConcave();

              SetCurrentLevel(lv);
            }
            else {
              lv.On();
              AudioButtonConcave();

              Activation(ND, lv._id, lv._lv);
              _pedestal.SetOverviewAnimation(lv._id, lv._lv);

              SetCurrentLevel(lv);
              _pedestal.ExtendLine();

              _pm.RequestPigSearchPath();
            }
          }
          else if (target._table_state == Table.eTABLE_STATE.CONCAVE ||
                   target._table_state == Table.eTABLE_STATE.PRE_CONCAVE) {
            // A pending reservation is cancelled only when it is for the same level being
            // released.
            if (_reserved_button != null &&
                _reserved_lv == lv._lv) {
              InitReserved();
            }

            lv.Off();
            AudioButtonConvex();
            if (_current_level_entity != null) {
              Invalidation(ND, 20);
            }
            _reserved_line = Pedestal.eLINE_STATE.NONE;

            _pedestal.SetOverviewAnimation(IGNORE, 0);

            InitCurrentLevel();
            _pedestal.ShrinkLine();

            _pm.RequestPigSearchPath();
          }
        }
      }

      /*
       * Node
       */
      else if (target._type == Table.eBUTTON.NODE) {
        NodeButton lb = (NodeButton)target;

        if (_current_cb_entity != null &&
            _current_level_entity != null &&
            lb._node != IGNORE) {

          DataStatus.sNODE_DATA nd = d.character[lb._id].node[lb._lv].data[lb._node];

          // Mastering requires an ENABLED node, enough happy points and a raised button.
          // _super_lock is raised here and released by FinishedMasterEffect when nothing unlocks,
          // or by UnlockCallback once the unlock queue drains.
          if (nd.state == DataStatus.eSTATE.ENABLED &&
              d.happy_point >= nd.need_point &&
              target._table_state == Table.eTABLE_STATE.CONVEX) {
            _pm._super_lock = true;
            _pm._hm.Master(lb, nd.need_point);
            AudioButtonConcave();
          }
        }
      }
    }
  }

  // Hierarchy
  public void FinishedMasterEffect(ArrayList unlock_list) {
    // Replaces the queue with the unlocks produced by the master effect. With entries, the video
    // waits for UnlockCallback. With none, the lock is released and the video loads immediately.
    _unlock_list = unlock_list;
    if (_unlock_list.Count > 0) {
      _reserved_video = true;
      UnlockArea();
    }
    else {
      _pm._super_lock = false;
      _pm.LoadVideo();
    }
  }

  public void MasterSound() {
    // Plays only when volume equals exactly 1.
    if (d.volume == 1) {
      AudioSource[] audios = GetComponents<AudioSource>();
      AudioSource se = audios[2];
      se.Play();
    }
  }

  public void LevelupSound() {
    if (d.volume == 1) {
      AudioSource[] audios = GetComponents<AudioSource>();
      AudioSource se = audios[3];
      se.Play();
    }
  }

  public void UnlockSound() {
    if (d.volume == 1) {
      AudioSource[] audios = GetComponents<AudioSource>();
      AudioSource se = audios[4];
      se.Play();
    }
  }

  /// <summary>
  /// Uses the same season rule as TouchButton. A permitted character is reserved, so ReservedConvex
  /// activates its level row on a later tick.
  /// </summary>
  public void PushedCharacterButton(CharacterButton cb) {
    if (d.season == Data.eSEASON.NONE ||
        d.character[cb._id].season == Data.eSEASON.NONE ||
        d.character[cb._id].season == d.season) {
      ReservedCb(cb);
      _pedestal.SetOverviewAnimation(IGNORE, 0);
    }
    else {
      _pedestal.IllegalSeason(d.character[cb._id].season);
    }
  }

  /// <summary>
  /// For a seasonal current character, a matching season re-reserves it so its level row is
  /// activated again. A mismatch invalidates the level row and, if present, the node row.
  /// </summary>
  public void ChangeSeason() {
    if (_current_cb_entity != null &&
        d.character[_current_id].season != Data.eSEASON.NONE) {
      if (d.character[_current_id].season == d.season) {
        ReservedCb(_current_cb_entity);
        _pedestal.SetOverviewAnimation(IGNORE, 0);
      }
      else {
        _pedestal.IllegalSeason(d.character[_current_id].season);

        AudioButtonConvex();
        Invalidation(LV, 100);
        if (_current_level_entity != null) {
          Invalidation(ND, 100);
        }
      }
    }
  }

  /// <summary>
  /// True when the button lies between the left and right pivots, with 0.1 world units of slack on
  /// each side.
  /// </summary>
  private bool IsFitScreen(int type, StatusButton b) {
    float start = GetFixPos(type, ExObject.eSIDE.LEFT);
    if (b.transform.position.x > start - 0.1f) {
      float end = GetFixPos(type, ExObject.eSIDE.RIGHT);
      if (b.transform.position.x < end + 0.1f) {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Aims the row so button b lands at x, then shifts it by over_count spacings. Speed 50 in HIGH
  /// mode moves it, and ScrollArea calls UnlockArea again on arrival.
  /// </summary>
  private void AdjustUnlockPos(int type, StatusButton b, int over_count, float x) {
    _target_x[type] = _area[type].transform.localPosition.x + GetTargetDiff(x, b.transform);
    _target_x[type] += _area_dis[type] * over_count;
    _scroll_type[type] = eSCROLL_TYPE.HIGH;
    _speed[type] = 50;
  }

  // Returns whether parent method will loop further
  private bool Unlock(int type, DataStatus.sUNLOCK unlock, int unlock_compare) {
    // A false return means the row was sent scrolling and the entry must stay queued. True means
    // the entry was handled, or no button showed the item, and UnlockArea then removes it.
    StatusButton first = (StatusButton)_list[type][0];

    // Item before the first shown: with first at 4 and an unlock for 1, over_count 3 shifts the
    // target three _area_dis beyond the pivot.
    if (unlock_compare < ID(first)) {
      float end = GetFixPos(type, ExObject.eSIDE.LEFT);
      AdjustUnlockPos(type, first, ID(first) - unlock_compare, end);
      return false;
    }

    int idx = ListLastID(type, unlock.id, unlock.lv);
    StatusButton last = (StatusButton)_list[type][idx];
    // Item after the last shown: with last at 7 and an unlock for 9, over_count -2 shifts the
    // target the other way.
    if (unlock_compare > ID(last)) {
      float end = GetFixPos(type, ExObject.eSIDE.RIGHT);
      AdjustUnlockPos(type, last, ID(last) - unlock_compare, end);
      return false;
    }

    for (int i=0; i<_list[type].Count; ++i) {
      StatusButton b = (StatusButton)_list[type][i];
      if (ID(b) == unlock_compare) {
        if (IsFitScreen(type, b)) {
          // Callback
          if (type == CB &&
              unlock.type == DataStatus.sUNLOCK.eTYPE.LEVEL_UP) {
            b.Levelup();
            LevelupSound();
          }
          else if (type == CB &&
              unlock.type == DataStatus.sUNLOCK.eTYPE.CHANGE_CHAR) {
            // A character change suspends the level's data, remembers it for ResumeData, and
            // selects the character as though it were tapped.
            d.Suspend(unlock.id, unlock.lv, IGNORE);
            _resume_unlock = new DataStatus.sUNLOCK(unlock.id, unlock.lv, IGNORE);
            TouchButton(b, Vector2.zero);
          }
          else if (type == CB &&
              unlock.type == DataStatus.sUNLOCK.eTYPE.GOLD_CROWN) {
            CharacterButton cb = (CharacterButton)b;
            cb.GoldCrown();
          }
          else {
            if (_resume_unlock != null) {
              ResumeData();
            }
            b.Unlock();
            UnlockSound();
          }
        }
        else {
          // A shown but off-screen button is scrolled to whichever pivot is on its side of the
          // screen centre.
          if (Utils.InverseToLocalPosition(b.transform.position).x < AreaLimit._screen_center.x) {
            float start = GetFixPos(type, ExObject.eSIDE.LEFT);
            AdjustUnlockPos(type, b, 0, start);
          }
          else {
            float end = GetFixPos(type, ExObject.eSIDE.RIGHT);
            AdjustUnlockPos(type, b, 0, end);
          }
          return false;
        }
      }
    }
    return true;
  }

  /// <summary>
  /// Handles only the head entry per call. A callback entry is invoked and removed at once.
  /// Otherwise the row is chosen by which key is set: a node, a level only for UNLOCK entries, or
  /// else the character row. Each call consumes at most one entry.
  /// </summary>
  private void UnlockArea() {
    if (_unlock_list.Count > 0) {
      DataStatus.sUNLOCK unlock = (DataStatus.sUNLOCK)_unlock_list[0];

      if (unlock.callback != null) {
        unlock.callback(_pm, unlock);
      }
      else {
        if (unlock.node != IGNORE) {
          if (!Unlock(ND, unlock, unlock.node)) {
            return;
          }
        }
        else if (unlock.lv != IGNORE &&
                 unlock.type == DataStatus.sUNLOCK.eTYPE.UNLOCK) {
          if (!Unlock(LV, unlock, unlock.lv)) {
            return;
          }
        }
        else {
          if (!Unlock(CB, unlock, unlock.id)) {
            return;
          }
        }
      }

      _unlock_list.Remove(unlock);
    }
  }

  public void UnlockRemove(DataStatus.sUNLOCK unlock) {
    _unlock_list.Remove(unlock);
  }

  /// <summary>
  /// Advances the queue. When the queue is empty, it resumes suspended data, releases the master
  /// lock, starts the FirstMaster coroutine while d.IsMaster(0, 0, 1) is false, and loads any video
  /// held back by FinishedMasterEffect.
  /// </summary>
  public void UnlockCallback() {
    if (_unlock_list.Count > 0) {
      UnlockArea();
    }
    else {
      ResumeData();

      _pm._super_lock = false;
      _pm.RequestPigSearchPath();

      if (!d.IsMaster(0, 0, 1)) {
        _pm.StartCoroutine("FirstMaster");
      }

      if (_reserved_video) {
        _pm.LoadVideo();
        _reserved_video = false;
      }
    }
  }

  /// <summary>
  /// Setting each target to the current x makes the next ScrollArea arrive immediately and return
  /// the row to NONE.
  /// </summary>
  public override void StopScroll() {
    _target_x[CB] = _area[CB].transform.localPosition.x;
    _target_x[LV] = _area[LV].transform.localPosition.x;
    _target_x[ND] = _area[ND].transform.localPosition.x;
  }

  // Change the target position to the min value.
  public override void ScrollToR(eSCROLL_TYPE scroll_type, StatusButton b, float distance) {
    // A reversal from a leftward drag stops all three rows before the new distance is added.
    int type = ((int)b._type) - 1;

    if (_scroll_side[type] == ExObject.eSIDE.LEFT) {
      StopScroll();
    }

    _scroll_side[type] = ExObject.eSIDE.RIGHT;
    Scroll(type, scroll_type, b, distance);
  }

  // Change the target position to the max value.
  public override void ScrollToL(eSCROLL_TYPE scroll_type, StatusButton b, float distance) {
    int type = ((int)b._type) - 1;

    if (_scroll_side[type] == ExObject.eSIDE.RIGHT) {
      StopScroll();
      Log("R to L");
    }

    _scroll_side[type] = ExObject.eSIDE.LEFT;
    Scroll(type, scroll_type, b, distance);
  }

  private void Scroll(int type, eSCROLL_TYPE scroll_type, StatusButton b, float distance) {
    // Any kind other than LOW triples the distance. Distances add to the existing target, so
    // repeated drags accumulate. The speed then follows GetSpeed for the kind.
    distance = scroll_type == eSCROLL_TYPE.LOW ? distance : distance * 3;

    _target_x[type] = _target_x[type] + distance;
    _scroll_type[type] = scroll_type;

    if (scroll_type >= _scroll_type[type]) {
      _speed[type] = GetSpeed(_scroll_type[type]);
    }
  }

  /// <summary>
  /// 100 for HIGH and 40 for every other kind.
  /// </summary>
  private int GetSpeed(eSCROLL_TYPE type) {
    int speed = 40;

    if (type == eSCROLL_TYPE.HIGH) {
      speed = 100;
    }

    return speed;
  }

  /// <summary>
  /// Maps a world point into the space of the CB root's parent, which is the pedestal after Start.
  /// </summary>
  public override Vector2 InverseToLocal(Vector2 position) {
    Vector3 position3 = _area[CB].transform.parent.InverseTransformPoint((Vector3)position);
    return new Vector2(position3.x, position3.y);
  }

  /// <summary>
  /// Index of the last used slot in the button's row, computed from that button's own id and level.
  /// </summary>
  public int GetTailIndex(StatusButton b) {
    return ListLastID(((int)b._type) - 1, b._id, b._lv);
  }

  /// <summary>
  /// Local y of the row's leftmost button in Utils' local space.
  /// </summary>
  public float GetCharacterButtonY() {
    StatusButton first = (StatusButton)_list[CB][0];

    return Utils.InverseToLocalPosition(first.transform.position).y;
  }

  public float GetLevelButtonY() {
    StatusButton first = (StatusButton)_list[LV][0];

    return Utils.InverseToLocalPosition(first.transform.position).y;
  }

  public float GetNodeButtonY() {
    StatusButton first = (StatusButton)_list[ND][0];

    return Utils.InverseToLocalPosition(first.transform.position).y;
  }

  // Use only Convex state in calling caller.
  public StatusButton GetNextToButton(StatusButton b, ExObject.eSIDE side) {
    // Neighbours follow list order. LEFT returns null at index 0, RIGHT returns null at the last
    // used slot, and any other button kind also returns null.
    if (b._type == Table.eBUTTON.CHARACTER ||
        b._type == Table.eBUTTON.LEVEL ||
        b._type == Table.eBUTTON.NODE) {
      ArrayList current_list = _list[((int)b._type) - 1];
      int idx = current_list.IndexOf(b);

      if (side == ExObject.eSIDE.LEFT) {
        if (idx == 0) {
          return null;
        }

        return (StatusButton)current_list[idx - 1];
      }

      if (idx == ListLastID(((int)b._type) - 1, b._id, b._lv)) {
        return null;
      }
      return (StatusButton)current_list[idx + 1];
    }

    return null;
  }

  /// <summary>
  /// Movement of the row during the current tick, measured against the snapshot ScrollAreaAll takes
  /// before scrolling. It returns 0 for other button kinds.
  /// </summary>
  public float GetDiffX(Table.eBUTTON type) {
    if (type == Table.eBUTTON.CHARACTER ||
        type == Table.eBUTTON.LEVEL ||
        type == Table.eBUTTON.NODE) {
      return Utils.InverseToLocalPosition(_area[((int)type) - 1].transform.position).x - _prev_area_x[((int)type) - 1];
    }

    return 0.0f;
  }
}
