/*
 * Shows a two-layer hole that follows an ExObject while the owner sinks in (Admission) or comes
 * out (Exit). Start collects two SpriteStudio roots from children named "item_hole". The first
 * Update only hides parts, and later Updates run the state machine. Admission sets APPEAR, which
 * Update turns into ADMISSION with reversed playback; Exit starts forward playback directly. While
 * a state plays, the front layer's z flips around the owner at frame 5 and the owner's scale
 * follows the frame. When sprite 0 stops, the owner's scale is restored, FixAdmission or FixExit
 * is called and the hole returns to its default position.
 */
using UnityEngine;

public class Hole : MonoBehaviour {
  public enum eHOLE_STATE {
    NONE = -1,
    APPEAR,
    ADMISSION,
    EXIT,
  }

  PigManager _pig_manager;
  /// <summary>
  /// Slot 0 is the front layer, and its playback end finishes each state; slot 1 always sits at the
  /// owner's BackZ. Start fills the slots in child order and expects at most two matching children.
  /// </summary>
  Script_SpriteStudio_Root[] _sprite = new Script_SpriteStudio_Root[2];
  Library_SpriteStudio.Control.ColorBlendOverwrite[] _cb = new Library_SpriteStudio.Control.ColorBlendOverwrite[2];

  /// <summary>
  /// Frame count of the "run" animation, used for the default end frame and for the owner-scale
  /// formula.
  /// </summary>
  public const int FRAME_NUM = 11;

  public eHOLE_STATE _state = eHOLE_STATE.NONE;

  public bool _force_visible;

  /// <summary>
  /// Number of 2D trigger colliders currently overlapping the hole, kept by the two trigger
  /// callbacks at the end.
  /// </summary>
  public int _collider_count;

  Vector2 _default_pos;

  public ExObject _owner;
  /// <summary>
  /// Scale given back to the owner when a state ends; Admission rebuilds it from the owner's
  /// default scale, Exit copies the current one.
  /// </summary>
  Vector3 _owner_scale;

  /// <summary>
  /// Stays false until the first Update has hidden the parts, so the state machine starts one frame
  /// later.
  /// </summary>
  bool _init_sprite_studio;

  int Y_OFFSET;	// 穴の画像Y座標と押し込め対象オブジェクト中心Y座標とのオフセット

  // Use this for initialization
  void Start() {
    // Requires a scene object named "Character" with a PigManager, which SetColor reads every
    // frame.
    _pig_manager = GameObject.Find("Character").GetComponent<PigManager>();

    int p = 0;
    // GetComponentInChildren checks this GameObject first, so t is this object's own transform and
    // the loop walks its direct children.
    Transform t = gameObject.GetComponentInChildren<Transform>();
    foreach (Transform child in t) {
      if (child.gameObject.name == "item_hole") {
        _sprite[p] = Library_SpriteStudio.Utility.Parts.RootGetChild(child.gameObject);
        _cb[p] = _sprite[p].DataGetColorBlendOverwrite();
        p++;
      }
    }

    // Restored whenever ADMISSION or EXIT finishes, parking the hole away from the owner.
    _default_pos = transform.localPosition;
    _state = eHOLE_STATE.NONE;
    _force_visible = false;
  }

  void InitSpriteStudio() {
    HideSpriteStudio();

    _init_sprite_studio = true;
  }

  /// <summary>
  /// Sprite 0 keeps only its frame part (left untouched here), and sprite 1 shows only its floor
  /// and bottom.
  /// </summary>
  public void HideSpriteStudio() {
    _sprite[0].HideSetForce(_sprite[0].IDGetParts("hole_floor"), true);
    _sprite[0].HideSetForce(_sprite[0].IDGetParts("hole_bottom"), true);

    _sprite[1].HideSetForce(_sprite[1].IDGetParts("hole_frame"), true);
    _sprite[1].HideSetForce(_sprite[1].IDGetParts("hole_floor"), false);
    _sprite[1].HideSetForce(_sprite[1].IDGetParts("hole_bottom"), false);
  }

  // Update is called once per frame
  void Update() {
    if (!_init_sprite_studio) {
      InitSpriteStudio();
      return;
    }

    switch (_state) {
      case eHOLE_STATE.APPEAR:
        // APPEAR lasts one frame: it places and tints the hole, then starts ADMISSION on both
        // layers from the same frame so they stay in step.
        transform.localPosition = new Vector3(_owner.transform.localPosition.x, _owner.transform.localPosition.y - Y_OFFSET, _owner.transform.localPosition.z);
        SetColor();
        SetVisibility();

        _state = eHOLE_STATE.ADMISSION;
        int initial_frame = FrameNow();
        SetAdmissionAnimation(_sprite[0], initial_frame);
        SetAdmissionAnimation(_sprite[1], initial_frame);
        break;
      case eHOLE_STATE.ADMISSION:
        // Only sprite 0 is polled for the end, since both layers were started with the same frame
        // arguments.
        if (!_sprite[0].AnimationCheckPlay()) {
          Invisible();
          _owner.FixAdmission();
          _owner.transform.localScale = _owner_scale;
          transform.localPosition = _default_pos;
          _state = eHOLE_STATE.NONE;
          return;
        }
        transform.localPosition = new Vector3(_owner.transform.localPosition.x, _owner.transform.localPosition.y - Y_OFFSET, _owner.transform.localPosition.z);
        // For frames 0–4 the front layer sits one unit past the owner's BackZ, and from frame 5 on
        // it sits at FrontZ.
        if (FrameNow() < 5) {
          _sprite[0].transform.position = new Vector3(_sprite[0].transform.position.x, _sprite[0].transform.position.y, _owner.BackZ()+1.0f);
        }
        else {
          _sprite[0].transform.position = new Vector3(_sprite[0].transform.position.x, _sprite[0].transform.position.y, _owner.FrontZ());
        }
        // The back layer takes the front layer's x and y, so both layers overlap exactly.
        _sprite[1].transform.position = new Vector3(_sprite[0].transform.position.x, _sprite[0].transform.position.y, _owner.BackZ());
        SetColor();
        SetOwnerScale();
        SetVisibility();
        break;
      case eHOLE_STATE.EXIT:
        if (!_sprite[0].AnimationCheckPlay()) {
          Invisible();
          _state = eHOLE_STATE.NONE;
          _owner.transform.localScale = _owner_scale;
          _owner.FixExit();
          transform.localPosition = _default_pos;
          // The owner is cleared only after EXIT; after ADMISSION it stays referenced.
          _owner = null;
        }
        else {
          transform.localPosition = new Vector3(_owner.transform.localPosition.x, _owner.transform.localPosition.y - Y_OFFSET, _owner.transform.localPosition.z);
          if (FrameNow() < 5) {
            _sprite[0].transform.position = new Vector3(_sprite[0].transform.position.x, _sprite[0].transform.position.y, _owner.BackZ()+1.0f);
          }
          else {
           _sprite[0].transform.position = new Vector3(_sprite[0].transform.position.x, _sprite[0].transform.position.y, _owner.FrontZ());
          }
          _sprite[1].transform.position = new Vector3(_sprite[0].transform.position.x, _sprite[0].transform.position.y, _owner.BackZ());
          SetColor();
          SetOwnerScale();
          SetVisibility();
        }
        break;
    }
  }

  void SetVisibility() {
    if (_force_visible) {
      Visible();
    }
    else {
      Visible();
    }
  }

  /// <summary>
  /// Frame offset from the animation's start frame, the value used for the z switch and the scale
  /// formula.
  /// </summary>
  int FrameNow() {
    return _sprite[0].FrameNoNow - _sprite[0].FrameNoStart;
  }

  public void Admission(ExObject owner) {
    _state = eHOLE_STATE.APPEAR;
    _owner = owner;
    // The x sign of the current scale keeps the owner's facing, and z is forced to 1.
    _owner_scale = new Vector3(owner._default_scale.x * Mathf.Sign(owner.transform.localScale.x), owner._default_scale.y, 1.0f);
    // Starts the owner at 30%, the same value SetOwnerScale gives at frame FRAME_NUM.
    _owner.transform.localScale = new Vector3(_owner_scale.x * 0.3f, _owner_scale.y * 0.3f, 1.0f);

    transform.localScale = new Vector3(owner.HOLE_SIZE, owner.HOLE_SIZE, 1.0f);
    transform.localPosition = new Vector3(owner.transform.localPosition.x, owner.transform.localPosition.y - Y_OFFSET, owner.transform.localPosition.z);
    _sprite[0].transform.position = new Vector3(_sprite[0].transform.position.x, _sprite[0].transform.position.y, _owner.FrontZ());
    _sprite[1].transform.position = new Vector3(_sprite[0].transform.position.x, _sprite[0].transform.position.y, _owner.BackZ());
    Visible();

    SetColor();
  }

  public void Exit(ExObject owner) {
    _state = eHOLE_STATE.EXIT;
    _owner = owner;
    _owner_scale = owner.transform.localScale;
    transform.localScale = new Vector3(owner.HOLE_SIZE, owner.HOLE_SIZE, 1.0f);
    transform.localPosition = new Vector3(owner.transform.localPosition.x, owner.transform.localPosition.y - Y_OFFSET, owner.transform.localPosition.z);
    _sprite[0].transform.position = new Vector3(_sprite[0].transform.position.x, _sprite[0].transform.position.y, _owner.FrontZ());
    _sprite[1].transform.position = new Vector3(_sprite[0].transform.position.x, _sprite[0].transform.position.y, _owner.BackZ());

    SetColor();
    Visible();

    int initial_frame = FrameNow();
    SetExitAnimation(_sprite[0], initial_frame);
    SetExitAnimation(_sprite[1], initial_frame);
  }

  public void Visible() {
    _sprite[0].HideSetForce(_sprite[0].IDGetParts("hole_frame"), false);
    _sprite[0].HideSetForce(_sprite[0].IDGetParts("hole_floor"), true);
    _sprite[0].HideSetForce(_sprite[0].IDGetParts("hole_bottom"), true);

    _sprite[1].HideSetForce(_sprite[1].IDGetParts("hole_frame"), true);
    _sprite[1].HideSetForce(_sprite[1].IDGetParts("hole_floor"), false);
    _sprite[1].HideSetForce(_sprite[1].IDGetParts("hole_bottom"), false);
  }

  /// <summary>
  /// Hides only the frame parts; sprite 1's floor and bottom keep whatever state they last had.
  /// </summary>
  void Invisible() {
    for (int p = 0; p < _sprite.Length; p++) {
      _sprite[p].HideSetForce(_sprite[p].IDGetParts("hole_frame"), true);
    }
  }

  /// <summary>
  /// Multiplies both layers by the PigManager background colour, refreshed every frame while a
  /// state runs.
  /// </summary>
  void SetColor() {
    Color color = _pig_manager.GetBgColor();
    _cb[0].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref color);
    _cb[1].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref color);
  }

  void SetOwnerScale() {
    int frame_now = FrameNow();
    // Scale goes linearly from 1.0 at frame 0 to 0.3 at frame 11; for example frame 5 gives 0.3 +
    // 0.7/11 × 6 ≈ 0.68.
    float scale = 0.3f + (1.0f - 0.3f)/(float)FRAME_NUM * (FRAME_NUM - frame_now);
    // x uses the absolute value, and TurnTo then sets the owner's facing from its _side.
    _owner.transform.localScale = new Vector3(Mathf.Abs(_owner_scale.x) * scale, _owner_scale.y * scale, 1.0f);

    Utils.TurnTo(_owner._side, _owner.transform);
  }

  void SetAdmissionAnimation(Script_SpriteStudio_Root sprite, int initial_frame) {
    int index = Utils.AnimationNo(sprite, "run");
    int play_start_frame = 0;
    // An offset of 0 is mapped to FRAME_NUM, so the reversed (-1.2) playback starts from the last
    // frame.
    int play_end_frame = (initial_frame == 0) ? FRAME_NUM : initial_frame;
    Utils.AnimationPlay(sprite, index, 1, play_end_frame, -1.2f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
			null, play_start_frame, "_start", play_end_frame);
  }

  void SetExitAnimation(Script_SpriteStudio_Root sprite, int initial_frame) {
    int index = Utils.AnimationNo(sprite, "run");
    // Exit plays forward at 1.2 from the current offset; an offset at FRAME_NUM maps the start
    // frame back to 0.
    int play_start_frame = (initial_frame == FRAME_NUM) ? 0 : initial_frame;
    int play_end_frame = FRAME_NUM;
    Utils.AnimationPlay(sprite, index, 1, initial_frame, 1.2f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
			null, play_start_frame, "_start", play_end_frame);
  }

  void OnTriggerEnter2D(Collider2D other) {
    _collider_count++;
  }

  void OnTriggerExit2D(Collider2D other) {
    _collider_count--;
  }
}
