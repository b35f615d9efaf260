/*
 * Turns each frame's mouse or touch input into game actions. It plays a tap effect and quits on
 * the Android back or menu key. Unless the pig manager's lock is set or the opening is at START,
 * it routes the pointer through a chain of handlers: UI icons first, then the parent pig, little
 * pigs, happy objects, food, balloons, and finally the active tab's panel. Fields carry the
 * pressed icon, tapped item and drag start points from the press frame through held frames to the
 * release. Ad and consent callbacks are forwarded to the pig manager.
 */
using UnityEngine;

public class Manager : Module
{
    /// <summary>
    /// Scene references below are all resolved by object path in Awake, so renaming or moving those
    /// objects breaks them.
    /// </summary>
    private Data                        d;
    private Script_SpriteStudio_Root    _touch;
    private PigManager                  _pm;
    private StatusManager               _status;
    private FoodManager                 _food;
    private SettingManager              _setting;
    private CollectionManager           _collection;
    private ParentPig              _parent_pig;

    /// <summary>
    /// Bitmask of the layers LITTLE_PIG_1 to LITTLE_PIG_10; only hits on those layers reach the
    /// push raycast in TouchLittlePig.
    /// </summary>
    private int                         _layerMask;
    /// <summary>
    /// Seconds since the last press, advanced in TouchButton; it separates quick flicks and taps
    /// from long holds.
    /// </summary>
    private float                       _tap_time;
    /// <summary>
    /// Table item pressed in TouchButton; while non-null, drag frames scroll the tab instead of
    /// returning a position.
    /// </summary>
    private GameObject                  _tap_obj;
    private GameObject                  _balloon_obj;

    private Icon                        _icon;

    public EffectTouch                  _effect_prefab;

    /// <summary>
    /// Press position in local space, compared with the release position to decide whether the
    /// gesture was a tap.
    /// </summary>
    private Vector2                     _start_pos = Vector2.zero;
    private Vector2                     _pig_start_pos = Vector2.zero;
    /// <summary>
    /// _prev_pos is in local space and _prev_position in world space; both are updated each drag
    /// frame so scroll distance is measured per frame.
    /// </summary>
    private Vector2                     _prev_pos = Vector2.zero;
    private Vector2                     _prev_position = Vector2.zero;
    /// <summary>
    /// Local position of the last parent-pig check, used to require 8 units of movement between
    /// drag effects.
    /// </summary>
    private Vector2                     _prev_effect_pos = Vector2.zero;
    private bool                        initial;
    /// <summary>
    /// Counts parent-pig hits; while dragging, only hits where this is a multiple of 5 add a happy
    /// point.
    /// </summary>
    private uint                        _happy_point_count;

    /// <summary>
    /// Latches set by FixHappyPoint and FixIconSet so the opening steps in TouchParentPig fire
    /// once.
    /// </summary>
    private bool                        _happy_point_end;
    private bool                        _after_point_end;

    /// <summary>
    /// True between a press on a food object and its release, so a cancel needs press and release
    /// both on food.
    /// </summary>
    private bool                        _food_touching;

    private void Awake()
    {
        Resources.UnloadUnusedAssets();

        d = GameObject.Find("Manager").GetComponent<Data>();
        _pm = GameObject.Find("Character").GetComponent<PigManager>();
        _status = GameObject.Find("Character/Camera/View/Status").GetComponent<StatusManager>();
        _food = GameObject.Find("Character/Camera/View/Meal").GetComponent<FoodManager>();
        _setting = GameObject.Find("Character/Camera/View/Setting").GetComponent<SettingManager>();
        _collection = GameObject.Find("Character/Camera/View/Collection").GetComponent<CollectionManager>();

        // Example: i=0 adds the bit of layer LITTLE_PIG_1 and i=9 the bit of LITTLE_PIG_10, all
        // ORed into one mask.
        for (int i = 0; i < 10; ++i)
        {
            _layerMask |= (1 << LayerMask.NameToLayer("LITTLE_PIG_" + (i + 1)));
        }

        GameObject obj= GameObject.Find("Character/Camera/View/ParentPig");
        _parent_pig = obj.GetComponent<ParentPig>();

        _touch = GameObject.Find("Character/Camera/View/touch").GetComponent<Script_SpriteStudio_Root>();
    }

    // Update is called once per frame
    void Update ()
    {
        // Stops the touch animation once, on the first frame, so it stays idle until a press
        // starts it.
        if (!initial)
        {
            _touch.AnimationStop();

            initial = true;
        }

        BackKey();

        TouchEffect();

        // BackKey and TouchEffect still run while locked or at the START opening stage; only
        // gameplay input is blocked.
        if (!_pm._super_lock && d.opening != Data.eOPENING.START)
        {
            ToucheScreen();
        }
    }

    void BackKey()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Escape acts on release, while Menu acts on any frame it is held.
            if (Input.GetKeyUp(KeyCode.Escape)
             || Input.GetKey(KeyCode.Menu))
            {
                Application.Quit();
            }
        }
    }

    void TouchEffect()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A new press is ignored while the previous effect is still playing, so the effect is
            // not restarted mid-animation.
            if (!_touch.AnimationCheckPlay())
            {
                Vector2 pos = Utils.InverseToLocalPosition(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                _touch.transform.localPosition = new Vector3(pos.x, pos.y, -2000.0f);

                TouchAnimation();
            }
        }
    }

    void ToucheScreen()
    {
        // A press or release on a UI icon consumes the frame; held frames never return true from
        // TouchUI, so the handlers below still run while dragging.
        if (!TouchUI())
        {
            TouchParentPig();

            TouchLittlePig();

            TouchHappy();

            // Short-circuit order matters: if TouchFood claims the frame, TouchBalloon does not
            // run or record its press object, and no tab panel gets input.
            if (  !TouchFood()
               && !TouchBalloon())
            {
                if (_pm._tab == PigManager.eTAB.MODE_2)
                {
                    TouchButton(_status);
                }
                else if (_pm._tab == PigManager.eTAB.MODE_3)
                {
                    // For the food tab, a non-zero return is a world position off any item, which
                    // FoodDistribution may turn into placed food.
                    Vector2 tmp = TouchButton(_food);

                    FoodDistribution(tmp);
                }
                else if (_pm._tab == PigManager.eTAB.MODE_4)
                {
                    TouchButton(_collection);
                }
                else if (_pm._tab == PigManager.eTAB.MODE_5)
                {
                    TouchButton(_setting);
                }
            }
        }
    }

    bool TouchUI()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Cleared on every press so a release only fires an icon pressed in this same gesture.
            _icon = null;

            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GameObject obj = Utils.GetObject(pos, 1 << LayerMask.NameToLayer("UI"));
            if (obj != null)
            {
                // The hit collider is on a child; the Icon is looked up on its parent.
                _icon = obj.transform.parent.gameObject.GetComponent<Icon>();
                if (_icon != null)
                {
                    return true;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (_icon != null)
            {
                Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                GameObject obj = Utils.GetObject(pos, 1 << LayerMask.NameToLayer("UI"));
                if (obj != null)
                {
                    // Fires only when press and release hit the same Icon; releasing elsewhere
                    // does nothing.
                    if (_icon == obj.transform.parent.gameObject.GetComponent<Icon>())
                    {
                        _icon.Touch();

                        return true;
                    }
                }
            }
        }

        return false;
    }

    void TouchParentPig()
    {
        if (_parent_pig != null)
        {
            bool is_tap = false;

            if (Input.GetMouseButtonDown(0))
            {
                is_tap = true;
            }

            if (is_tap || Input.GetMouseButton(0))
            {
                Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                // On drag, the effect and point logic run only after moving more than 8 local
                // units since the last check; a press always runs it.
                if (is_tap || Vector2.Distance(Utils.InverseToLocalPosition(pos), _prev_effect_pos) > 8.0f)
                {
                    GameObject obj = Utils.GetObject(pos, 1 << LayerMask.NameToLayer("PARENT"));
                    if (obj != null)
                    {
                        // Effects and points are only given in the OFF, HAPPY_POINT and
                        // AFTER_HAPPY opening stages.
                        if (d.opening == Data.eOPENING.OFF || d.opening == Data.eOPENING.HAPPY_POINT || d.opening == Data.eOPENING.AFTER_HAPPY)
                        {
                            EffectTouch effect = Instantiate(_effect_prefab);
                            effect.transform.position = pos;
                            effect.Init();
                            effect.Play(false);

                            // Example: a tap adds 1 and leaves the count at 1; dragging then adds
                            // 1 when the count reaches 5, 10 and so on, counting only frames that
                            // pass the distance check and hit the pig.
                            if (is_tap || _happy_point_count % 5 == 0)
                            {
                                d.AddHappyPoint(1);

                                // During HAPPY_POINT the point is added without calling
                                // TouchOccurHappy.
                                if (d.opening == Data.eOPENING.OFF || d.opening == Data.eOPENING.AFTER_HAPPY)
                                {
                                    _pm._hm.TouchOccurHappy(1);
                                }
                            }

                            ++_happy_point_count;

                            if (d.opening == Data.eOPENING.HAPPY_POINT)
                            {
                                if (!_happy_point_end)
                                {
                                    // At 10 points the value is pinned and saved and the opening
                                    // shows its next step; the latch stops it repeating.
                                    if (d.happy_point >= 10)
                                    {
                                        FixHappyPoint();

                                        Opening open = _pm.GetComponent<Opening>();
                                        open.AppearHappyPoint();
                                    }
                                }
                            }
                            else if (d.opening == Data.eOPENING.AFTER_HAPPY)
                            {
                                if (!_after_point_end)
                                {
                                    // At 30 points the icon step is latched and shown once.
                                    if (d.happy_point >= 30)
                                    {
                                        FixIconSet();

                                        Opening open = _pm.GetComponent<Opening>();
                                        open.AppearIcon();
                                    }
                                }
                            }
                        }
                    }
                }

                // Updated on every press or drag frame, even without a pig hit, so distance is
                // measured from the last pointer position.
                _prev_effect_pos = Utils.InverseToLocalPosition(pos);
            }
        }
    }

    /// <summary>
    /// Sets the latch first, so later parent-pig hits skip the HAPPY_POINT threshold check, then
    /// pins the value at 10 and saves.
    /// </summary>
    public void FixHappyPoint()
    {
        _happy_point_end = true;
        d.happy_point = 10;
        d.AddHappyPoint(0);
        d.Save();
    }

    /// <summary>
    /// Only sets the latch that IsFixedIcon reports; showing the icon step is up to the caller.
    /// </summary>
    public void FixIconSet()
    {
        _after_point_end = true;
    }

    public bool IsFixedIcon()
    {
        return _after_point_end;
    }

    void TouchLittlePig()
    {
        if (_parent_pig != null)
        {
            // Pushing little pigs is only active while the parent pig's feed state has the trouble
            // tag.
            if (ParentPig.Tag(ParentPig.eFEED.TAG_TROUBLE, _parent_pig._feed_state))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    _pig_start_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                }
                else if (Input.GetMouseButton(0))
                {
                    Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // This local d hides the Data field d for the rest of the branch.
                    float d = Vector2.Distance(_pig_start_pos, pos);
                    // Requires more than 0.1 world units from the press point before any push.
                    if (d > 0.1f)
                    {
                        // Casts 5 units straight down from the pointer against only the little-pig
                        // layers; each hit's parent LittlePig is pushed by the angle from the
                        // fixed press point to the current point.
                        RaycastHit2D[] hit = Physics2D.RaycastAll(pos, -Vector2.up, 5.0f, _layerMask);
                        if (hit != null)
                        {
                            float angle = Utils.GetAngle(_pig_start_pos, pos);

                            for (int i = 0; i < hit.Length; ++i)
                            {
                                GameObject obj = hit[i].transform.gameObject;
                                LittlePig little = obj.transform.parent.gameObject.GetComponent<LittlePig>();
                                if (little != null)
                                {
                                    little.Pushed(angle);
                                }
                            }

                        }
                    }
                }

            }
        }
    }

    void TouchAnimation()
    {
        // Looks up the run animation by name on every call before playing it.
        int id = Utils.AnimationNo(_touch, "run");
        Utils.AnimationPlay(_touch, id, 1, 0, 2.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 0, "_start", 7);
    }

    /// <summary>
    /// Handles press, drag and release for a tab panel. Returns Vector2.zero when the gesture
    /// involves an ITEM object or no button is active, and otherwise the world pointer position,
    /// which the caller may treat as free-space input.
    /// </summary>
    Vector2 TouchButton(TabManager tm)
    {
        _tap_time += Time.deltaTime;

        if (Input.GetMouseButtonDown(0))
        {
            _prev_position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            _start_pos = Utils.InverseToLocalPosition(_prev_position);

            _tap_time = 0.0f;

            // Only ITEM objects with a Table component start a scroll drag; other items are
            // dropped here but still return zero.
            _tap_obj = Utils.GetObject(_prev_position, 1 << LayerMask.NameToLayer("ITEM"));
            if (_tap_obj != null)
            {
                Table table= _tap_obj.GetComponent<Table>();
                if (table != null)
                {
                    // The drag baseline takes the press x and the table's own y.
                    _prev_pos = new Vector2(_start_pos.x, Utils.InverseToLocalPosition(_tap_obj.transform.position).y);

                    // Halts any running scroll so the drag takes over.
                    tm.StopScroll();
                }
                else
                {
                    _tap_obj = null;
                }

                return Vector2.zero;
            }
            else
            {
                return _prev_position;
            }
        }
        else if (Input.GetMouseButton(0))
        {
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            if(_tap_obj != null)
            {
                Vector2 now_p = Utils.InverseToLocalPosition(pos);
                float    distance = Vector2.Distance(_prev_pos, now_p);

                TabManager.eSCROLL_TYPE type = TabManager.eSCROLL_TYPE.NONE;
                // Example: within 1 second a move over 50 units is HIGH; within 0.5 seconds over 3
                // units is LOW; after 1 second any move under 50000 units is LOW; other frames do
                // not scroll.
                if (distance > 50.0f && _tap_time < 1.0f)
                {
                    type = TabManager.eSCROLL_TYPE.HIGH;
                }
                else if (distance > 3.0f && _tap_time < 0.5f)
                {
                    type = TabManager.eSCROLL_TYPE.LOW;
                }
                else if (distance < 50000.0f && _tap_time > 1.0f)
                {
                    type = TabManager.eSCROLL_TYPE.LOW;
                }

                if (type != TabManager.eSCROLL_TYPE.NONE)
                {
                    // Scroll amount uses the panel's own local conversion, while direction
                    // compares global local positions.
                    Vector2 previous_p = tm.InverseToLocal(_prev_position);
                    Vector2 now_p2= tm.InverseToLocal(pos);

                    // Signed x change: positive when moving right, negative when moving left.
                    float distance2 = now_p2.x - previous_p.x;

                    StatusButton btn= _tap_obj.GetComponent<StatusButton>();

                    if (_prev_pos.x < now_p.x)
                    {
                        tm.ScrollToR(type, btn, distance2);
                    }
                    else if (_prev_pos.x > now_p.x)
                    {
                        tm.ScrollToL(type, btn, distance2);
                    }
                    else
                    {
                    }
                }

                // Baselines advance every drag frame, even when no scroll type applies.
                _prev_position = pos;
                _prev_pos = now_p;

                return Vector2.zero;
            }
            else
            {
                return pos;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            _tap_obj = null;
            Vector2 tmp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 pos = Utils.InverseToLocalPosition(tmp);

            // A tap is a release within 1 second and under 5 local units from the press, e.g.
            // pressing at (100,0) and releasing at (103,0) after 0.3 seconds.
            if(_tap_time < 1.0f && Vector2.Distance(_start_pos, pos) < 5.0f)
            {
                GameObject obj = Utils.GetObject(tmp, 1 << LayerMask.NameToLayer("ITEM"));
                if (obj != null)
                {
                    ExObject ex_obj = obj.GetComponent<ExObject>();
                    if (ex_obj != null)
                    {
                        // Items whose no is 72 are not passed to the panel; TouchBalloon handles
                        // 72 and 73 as present boxes.
                        if (ex_obj.no != 72)
                        {
                            tm.TouchButton(ex_obj, tmp);
                        }
                    }

                    // A release on any ITEM object returns zero even if it has no ExObject, so no
                    // food is placed on items.
                    return Vector2.zero;
                }
            }

            // Releases that are not taps, or taps off items, return the world position.
            return tmp;
        }

        return Vector2.zero;
    }

    /// <summary>
    /// The press records the ITEM object under the pointer; the release acts only if it is over the
    /// same object. Returns true when it opens a present box or touches a balloon.
    /// </summary>
    bool TouchBalloon()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            _balloon_obj = Utils.GetObject(pos, 1 << LayerMask.NameToLayer("ITEM"));
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GameObject obj = Utils.GetObject(pos, 1 << LayerMask.NameToLayer("ITEM"));
            if (obj != null)
            {
                if(obj == _balloon_obj)
                {
                    ExObject ex_obj = obj.GetComponent<ExObject>();
                    if (ex_obj != null)
                    {
                        // Objects whose no is 72 or 73 are handled as present boxes and are
                        // expected to carry PresentBox.
                        if (ex_obj.no == 72 || ex_obj.no == 73)
                        {
                            _balloon_obj = null;

                            PresentBox box = ex_obj.GetComponent<PresentBox>();
                            box.Touch();

                            return true;
                        }
                    }

                    // Balloons only respond when more than 15 units inside both screen edges.
                    if (obj.transform.localPosition.x > AreaLimit._screen_left + 15.0f)
                    {
                        if(obj.transform.localPosition.x < AreaLimit._screen_right - 15.0f)
                        {
                            Balloon balloon= obj.GetComponent<Balloon>();
                            if (balloon != null)
                            {
                                _balloon_obj = null;

                                _pm.TouchBalloon();

                                return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Places food only on release, with a non-zero position, a selected food type, no overlap with
    /// the parent pig and a spot FoodManager accepts; a release exactly at the world origin is
    /// ignored because zero means no position.
    /// </summary>
    void FoodDistribution(Vector2 pos)
    {
        if (pos != Vector2.zero)
        {
            Data.eFOOD_TYPE type = _food.CurrenFood();
            if (type != Data.eFOOD_TYPE.NONE)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    // The overlap test uses world coordinates; IsValidSetFood gets local ones
                    // after conversion.
                    if (!_parent_pig.IsOverlapCollision(pos))
                    {
                        pos = Utils.InverseToLocalPosition(pos);
                        if (_food.IsValidSetFood(pos))
                        {
                            _pm.AppearFood(type, pos);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs on every held frame, so a Happy object under the pointer receives Touched repeatedly
    /// while held.
    /// </summary>
    void TouchHappy()
    {
        if (Input.GetMouseButton(0))
        {
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GameObject obj = Utils.GetObject(pos, 1 << LayerMask.NameToLayer("Default"));
            if (obj != null)
            {
                Happy happy = obj.GetComponent<Happy>();
                if (happy != null)
                {
                    happy.Touched();
                }
            }
        }
    }

    bool TouchFood()
    {
        // Food presses are tracked only while the food is NORMAL; any other state resets the press
        // flag.
        if (_pm._foods._food_state == Food.eFOOD_STATE.NORMAL)
        {
            if (Input.GetMouseButtonDown(0))
            {
                _food_touching = false;

                Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                GameObject obj = Utils.GetObject(pos, 1 << LayerMask.NameToLayer("FOOD"));
                if (obj != null)
                {
                    Food food = obj.GetComponent<Food>();
                    if (food != null)
                    {
                        _food_touching = true;

                        return true;
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (_food_touching)
                {
                    Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    GameObject obj = Utils.GetObject(pos, 1 << LayerMask.NameToLayer("FOOD"));
                    if (obj != null)
                    {
                        Food food = obj.GetComponent<Food>();
                        if (food != null)
                        {
                            // Press and release both on food cancel it and claim the frame.
                            _pm.FoodCancel();

                            return true;
                        }
                    }
                }

                _food_touching = false;
            }
        }
        else
        {
            _food_touching = false;
        }

        return false;
    }

    /// <summary>
    /// Each ad callback ignores its string argument, logs, and forwards to the pig manager.
    /// </summary>
    public void videoAdLoaded(string str)
    {
        Log("[OINK] <videoAdLoaded>");

        _pm.VideoAdLoaded();
    }

    public void videoAdFailedToLoad(string str)
    {
        // Only logs; the pig manager is not notified.
        Log("[OINK] <videoAdFailedToLoad>");
    }

    public void videoAdPlayed(string str)
    {
        Log("[OINK] <videoAdPlayed>");

        _pm.VideoAdPlayed();
    }

    public void videoAdFailedToPlay(string str)
    {
        Log("[OINK] <videoAdFailedToPlay>");

        _pm.VideoAdFailedToPlay();
    }

    public void interstitialAdLoaded(string str)
    {
        Log("[OINK] <interstitialAdLoaded>");

        _pm.InterstitialAdLoaded();
    }

    public void interstitialAdFailedToLoad(string str)
    {
        Log("[OINK] <interstitialAdFailedToLoad>");

        _pm.InterstitialAdFailedToLoad();
    }

    public void interstitialAdShowed(string str)
    {
        Log("[OINK] <interstitialAdShowed>");

        _pm.InterstitialAdShowed();
    }

    public void interstitialAdFailedToShow(string str)
    {
        Log("[OINK] <interstitialAdFailedToShow>");

        _pm.InterstitialAdFailedToShow();
    }

    /// <summary>
    /// The banner coroutine runs on this component, and only while the pig manager is running.
    /// </summary>
    public void changedConsentState()
    {
        Debug.Log("[OINK] <changedConsentState>");

        if (_pm.running)
        {
            StartCoroutine(_pm.ShowBanner());
        }
    }
}
