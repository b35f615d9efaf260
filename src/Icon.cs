/*
 * Drives one animated icon button of a tab bar, whose zero-based _serial comes from the sixth
 * character of the object name. Start hides the icon and deactivates the object until an
 * Appear-style method activates it. The first-time variants slide the icon up from below using
 * MoveTowards, first in APPEAR and then in ADJUST, with Appear called at the end. Once running,
 * Update handles an auto-off timer and the share press sequence. Touch either switches the
 * PigManager tab or, for serial 5, runs a coroutine that saves a screenshot and opens a share
 * chooser with localized text.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class Icon : Module {
  public enum eFIRST_STATE {
    NONE = -1,
    APPEAR,
    ADJUST,
  }

  public enum eSHARE {
    NONE = -1,
    START,
    END,
  }

  /// <summary>
  /// Moves from NONE to START on touch, to END when the press animation ends, and back to NONE once
  /// the coroutine clears _image_save, so only one share runs at a time.
  /// </summary>
  public eSHARE _share = eSHARE.NONE;

	/// <summary>
	/// The three tables are indexed by (int)_pm.d.lang and have four entries each in the same
	/// language order; ShareText concatenates one entry from each.
	/// </summary>
	static readonly string[] _gTW_TITLE = { "#HappyOink \n",				// en
                                          "#ﾌﾞﾋﾌﾞﾋﾌﾟｺﾞｫ \n",					// ja
                                          "#행복꿀꿀 \n",					// ko
                                          "#幸福呼噜 \n"						// tw
  };
	static readonly string[] _gTW_IS_LINK = { "[iOS] https://itunes.apple.com/en/app/idYOUR_APP_ID \n",	// en
                                            "[iOS] https://itunes.apple.com/jp/app/idYOUR_APP_ID \n",	// ja
                                            "[iOS] https://itunes.apple.com/kr/app/idYOUR_APP_ID \n",	// ko
                                            "[iOS] https://itunes.apple.com/tw/app/idYOUR_APP_ID \n",	// tw
  };
  static readonly string[] _gTW_AD_LINK = { "[Android] https://play.google.com/store/apps/details?id=com.Renlevel.HappyOink&hl=en",	// en
                                            "[Android] https://play.google.com/store/apps/details?id=com.Renlevel.HappyOink&hl=ja",	// ja
                                            "[Android] https://play.google.com/store/apps/details?id=com.Renlevel.HappyOink&hl=ko",	// ko
                                            "[Android] https://play.google.com/store/apps/details?id=com.Renlevel.HappyOink&hl=zh-tw"	// tw
  };

  /// <summary>
  /// Set only by Appear; while false, Update runs only the first-time slide and Touch is ignored.
  /// </summary>
  public bool running;
  /// <summary>
  /// Selects this icon's six-frame block and the tab passed to ChangeTab. Serial 0 records opening
  /// progress, and serial 5 is the share button.
  /// </summary>
  public int _serial;

  PigManager _pm;

  /// <summary>
  /// True after the forward (on) animation, false after the reverse one, so On and Off each play
  /// only on a state change.
  /// </summary>
  bool _current;

  Script_SpriteStudio_Root _sprite_icon;
  Library_SpriteStudio.Control.ColorBlendOverwrite _cb_bg;
  Script_SpriteStudio_Root _sprite_bg;

  eFIRST_STATE _first_state = eFIRST_STATE.NONE;

  float _elaspe_time;
  /// <summary>
  /// Timeout in whole seconds before Off is called; 0 means no timer.
  /// </summary>
  int _limit_time;

  float _default_y;

  bool _image_save;

  bool _initial;
  /// <summary>
  /// When true, timer expiry does not switch the icon off.
  /// </summary>
  bool _first_current;
  /// <summary>
  /// Keeps the FirstAppear argument until the slide ends and Appear is called with it.
  /// </summary>
  bool _op_first_current;

  Vector3 _target;
  float speed;

  /// <summary>
  /// When true, the ADJUST leg ends without calling Appear, leaving the icon lowered and not
  /// running.
  /// </summary>
  bool _first_disappear;

  // Use this for initialization
  void Start() {
    _pm = GameObject.Find("Character").GetComponent<PigManager>();

    _sprite_icon = Utils.GetChildSpriteStudioRoot(gameObject, "art/icon");
    _sprite_bg = Utils.GetChildSpriteStudioRoot(gameObject, "status_button");
    _sprite_icon.HideSetForce(_sprite_icon.IDGetParts("icon"), true);
    _sprite_icon.HideSetForce(_sprite_icon.IDGetParts("text"), true);

    _cb_bg = _sprite_bg.DataGetColorBlendOverwrite();

    // The name's sixth character must be a digit or int.Parse throws; for example "icon_3" gives
    // serial 2.
    _serial = int.Parse(gameObject.name[5].ToString()) - 1;

    _elaspe_time = 0.0f;
    _limit_time = 0;
    _default_y = transform.localPosition.y;
    gameObject.SetActive(false);
  }

  /// <summary>
  /// Shows the icon and text parts and holds the background on frame 3 (start and end frame are
  /// both 3).
  /// </summary>
  void Init() {
    _sprite_icon.HideSetForce(_sprite_icon.IDGetParts("icon"), false);
    _sprite_icon.HideSetForce(_sprite_icon.IDGetParts("text"), false);

    int index = Utils.AnimationNo(_sprite_bg, "run");
    int play_start_frame = 3;
    int play_end_frame = 3;
    float play_speed = 1.0f;
    Utils.AnimationPlay(_sprite_bg, index, 1, 0, play_speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
			null, play_start_frame, "_start", play_end_frame);
  }

  // Update is called once per frame
  void Update() {
    if (running) {
      if (_limit_time > 0) {
        _elaspe_time += Time.deltaTime;
        if (_elaspe_time >= _limit_time) {
          _elaspe_time = 0.0f;
          _limit_time = 0;
          // A timer expiry turns the icon off unless On marked it as current during the timer.
          if (!_first_current)
            Off();
        }
      }

      switch (_share) {
        case eSHARE.START:
          // Waits for the press animation started in Touch to finish, then plays it back in
          // reverse.
          if (!_sprite_icon.AnimationCheckPlay()) {
            SetOffAnimation(2.0f);
            _share = eSHARE.END;
          }
          break;
        case eSHARE.END:
          if (!_image_save)
            _share = eSHARE.NONE;
          break;
      }
    }
    else {
      if (_first_state != eFIRST_STATE.NONE)
        FirstAppearRunning();
    }
  }

  void FirstAppearRunning() {
    switch (_first_state) {
      case eFIRST_STATE.APPEAR:
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, _target, speed * Time.deltaTime);
        // Arrival is checked on y only, within one unit. From default-100 to default+10 at 200
        // units/s takes about 0.55 s, then ADJUST settles 10 units back down.
        if (Mathf.Abs(transform.localPosition.y - _target.y) < 1.0f) {
          transform.localPosition = _target;
          _target = new Vector3(transform.localPosition.x, _default_y, transform.localPosition.z); 
          _first_state = eFIRST_STATE.ADJUST;
        }
        break;
      case eFIRST_STATE.ADJUST:
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, _target, speed * Time.deltaTime);
        if (Mathf.Abs(transform.localPosition.y - _target.y) < 1.0f) {
          if (!_first_disappear) {
            Appear(_op_first_current);
            _limit_time = 0;
        }

          // Only serial 0 stores the AFTER_ICON opening step, saves it and tells Opening the first
          // icon slide finished.
          if (_serial == 0) {
            _pm.d.SetOpening(Data.eOPENING.AFTER_ICON);
            _pm.d.Save();
            Opening opening = _pm.GetComponent<Opening>();
            opening.EndFirstIconAppear();
          }
          _first_state = eFIRST_STATE.NONE;
        }
        break;
    }
  }

  public void SetIconColor(Color color) {
    _cb_bg.SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref color);
  }

  public void Appear(bool current) {
    gameObject.SetActive(true);
    Init();
    _sprite_icon.HideSetForce(_sprite_icon.IDGetParts("root"), false);
    On();
    _first_current = current;
    // Every icon except serial 0 switches itself off after 2 seconds unless it was marked current.
    if (_serial != 0)
      _limit_time = 2;
    running = true;
  }

  // 初回のみ
  public void FirstAppear(bool current) {
    Log("");
    gameObject.SetActive(true);
    Init();
    _op_first_current = current;
    speed = 200f;
    // Starts 100 units below the rest height with the root hidden; the slide runs only while
    // running is false.
    transform.localPosition = new Vector3(transform.localPosition.x, _default_y - 100.0f, transform.localPosition.z); 
    _target = new Vector3(transform.localPosition.x, _default_y + 10.0f, transform.localPosition.z); 
    _first_disappear = false;
    _sprite_icon.HideSetForce(_sprite_icon.IDGetParts("root"), true);
    _first_state = eFIRST_STATE.APPEAR;
  }

  public void Disappear() {
    gameObject.SetActive(true);
    Init();
    _sprite_icon.HideSetForce(_sprite_icon.IDGetParts("root"), true);
    // Parks the icon 27 units below rest with its root hidden, without setting running.
    transform.localPosition = new Vector3(transform.localPosition.x, _default_y - 27.0f, transform.localPosition.z); 
  }

  // 初回のみ
  public void FirstDisappear() {
    Log("");
    gameObject.SetActive(true);
    Init();
    speed = 200f;
    transform.localPosition = new Vector3(transform.localPosition.x, _default_y - 100.0f, transform.localPosition.z);
    // Slides from 100 below rest to 27 below rest, starting straight in ADJUST.
    _target = new Vector3(transform.localPosition.x, _default_y - 27.0f, transform.localPosition.z); 
    _sprite_icon.HideSetForce(_sprite_icon.IDGetParts("root"), true);
    _first_disappear = true;
    _first_state = eFIRST_STATE.ADJUST;
  }
         
  public void On() {
    if (!_current) {
      SetOnAnimation(2.0f);
      _current = true;
    }
    else {
      // Turning on an icon that is already on while the timer runs keeps it on when the timer
      // expires.
      if (_limit_time > 0)
        _first_current = true;
    }
  }

  public void Off() {
    if (_current) {
      SetOffAnimation(2.0f);
      _current = false;
      _first_current = false;
    }
  }

  public void Touch() {
    if (!running)
      return;

    if (_serial == 5) {
      if (_share == eSHARE.NONE) {
        _share = eSHARE.START;
        SetOnAnimation(2.0f);
        StartCoroutine(Share());
      }
    }
    else {
      _pm.ChangeTab((PigManager.eTAB)_serial);
    }
  }

  // SNSボタン押下時
  IEnumerator Share() {
    // Keeps _share at END until the capture and chooser are done.
    _image_save = true;

    // screenshotを保存
    string file = "screenshot.png";
    string path = Application.persistentDataPath + "/" + file;

    // Removes any earlier capture so the size poll below cannot see an old file.
    File.Delete(path);

    yield return new WaitForEndOfFrame();

    float time = 0.0f;
    // Waits up to 5 seconds for the file to be absent; if it still exists after that, sharing is
    // skipped.
    while (time < 5.0f) {
      yield return null;
      FileInfo fi = new FileInfo(path);
      if (fi == null || !fi.Exists) {
        Log("[SHARE] time=" + time + " : " + fi + " " + ((fi != null) ? "" + fi.Exists : "not Exist"));
        break;
      }
      time += Time.deltaTime;
    }

    if (time >= 5.0f) {
      Log("[SHARE] Timeover Failed");
    }
    else {
      // The poll below looks for the capture under persistentDataPath.
      ScreenCapture.CaptureScreenshot(file);
      long filesize = 0;
      time = 0.0f;
      // Polls until the file has a nonzero length or 5 seconds pass; the chooser opens in either
      // case.
      while (filesize == 0 && time < 5.0f) {
        yield return null;
        FileInfo fi = new FileInfo(path);
        if (fi != null && fi.Exists) {
          filesize = fi.Length;
        }
        time += Time.deltaTime;
      }

      string str = ShareText();
      Log("[SHARE] : " + str);
      SWorker.SocialWorker.CreateChooser(str, path);
    }

    _image_save = false;
  }

  string ShareText() {
    return (_gTW_TITLE[(int)_pm.d.lang] + _gTW_IS_LINK[(int)_pm.d.lang] + _gTW_AD_LINK[(int)_pm.d.lang]);
  }

  void SetIconAnimation() {
    int index = Utils.AnimationNo(_sprite_icon, "run");
    // Each serial owns six frames; serial 2 shows frame 12.
    int play_start_frame = _serial * 6;
    int play_end_frame = play_start_frame;
    float play_speed = 1.0f;
    Utils.AnimationPlay(_sprite_icon, index, 1, 0, play_speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
			null, play_start_frame, "_start", play_end_frame);
  }

  void SetOnAnimation(float speed) {
    int index = Utils.AnimationNo(_sprite_icon, "run");
    int play_start_frame = _serial * 6;
    // Plays the serial's frames start to start+5, for example 30–35 for serial 5; a negative speed
    // reverses them.
    int play_end_frame = play_start_frame + 5;
    Utils.AnimationPlay(_sprite_icon, index, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
			null, play_start_frame, "_start", play_end_frame);
  }

  void SetOffAnimation(float speed) {
    SetOnAnimation(-speed);
  }
}
