/*
 * Shows a row of title text sprites one slot at a time and then carries them away as bubbles. Init
 * collects the text children and lays them out using per-language tables. StartTitle arms a slot,
 * and Update moves each slot through APPEAR, VISIBLE, WAIT and EXIT by timer and animation end.
 * StartBubble attaches an effect to each slot and sets the wait timer. EndBubble counts finished
 * bubbles and tells the Opening when every slot is done.
 */
using UnityEngine;
using Library_SpriteStudio.Utility;

public class Title : Module
{
    /// <summary>
    /// Each row is chosen by the language cast to int and each column is a slot; columns beyond
    /// that row's TITLE_MAX entry hold zero vectors.
    /// </summary>
    private static readonly Vector2[,] TITLE_POS = new Vector2[,]
    {
        {
            new Vector2(-119.0f, -5.0f),
            new Vector2(- 89.0f, -5.0f),
            new Vector2(- 60.0f, -5.0f),
            new Vector2(- 33.0f, -5.0f),
            new Vector2(-  6.0f, -5.0f),
            new Vector2(   35.0f, -5.0f),
            new Vector2(   60.0f, -5.0f),
            new Vector2(   86.0f, -5.0f),
            new Vector2(  117.0f, -5.0f),
        },
        {
            new Vector2(-103.9f, -5.0f),
            new Vector2(-66.1f, -5.0f),
            new Vector2(-36.9f, -5.0f),
            new Vector2(-0.1f, -5.0f),
            new Vector2(39.4f, -5.0f),
            new Vector2(71.6f, -5.0f),
            new Vector2(103.7f, -5.0f),
            Vector2.zero,
            Vector2.zero,
        },
        {
            new Vector2(-81.0f, -7.0f),
            new Vector2(-28.0f, -5.0f),
            new Vector2( 23.0f, -5.0f),
            new Vector2( 74.0f, -5.0f),
            Vector2.zero,
            Vector2.zero,
            Vector2.zero,
            Vector2.zero,
            Vector2.zero,
        },
        {
            new Vector2(-81.0f, -5.0f),
            new Vector2(-29.0f, -6.0f),
            new Vector2( 23.0f, -5.0f),
            new Vector2( 74.0f, -5.0f),
            Vector2.zero,
            Vector2.zero,
            Vector2.zero,
            Vector2.zero,
            Vector2.zero,
        },
    };

    private static readonly float[] TITLE_SCALE = new float[]
    {
        1.0f,
        1.0f,
        1.5f,
        1.5f,
    };

    /// <summary>
    /// Each entry is the first animation frame for one slot, and the slot plays four frames from
    /// there. Example: row 2, slot 1 gives frames 56 to 59. The -1 entries lie past TITLE_MAX for
    /// that row.
    /// </summary>
    private static readonly int[,] _gTITLE_FRAME =
    {
        { 20, 24, 28, 28, 32, 36, 40, 44, 48 },
        { 0, 4, 0, 4, 8, 12, 16, -1, -1 },
        { 52, 56, 60, 60, -1, -1, -1, -1, -1 },
        { 64, 68, 72, 76, -1, -1, -1, -1, -1 },
    };

    public enum eTITLE_STATE
    {
        NONE = -1,
        APPEAR,
        VISIBLE,
        WAIT,
        EXIT,
        MAX
    }

    public static readonly int[] TITLE_MAX = new int[]
    {
        9,
        7,
        4,
        4,
    };

    private Opening _opening;
    private int _exit_count;
    protected eTITLE_STATE[] _title_state = new eTITLE_STATE[9];

    private Script_SpriteStudio_Root[] _sprite_text = new Script_SpriteStudio_Root[9];
    private float[] _limit_time = new float[9];
    private float[] _elaspe_time = new float[9];

    public bool running = false;

    private LittlePig[] _pig = new LittlePig[9];

    private Effect[] _effect = new Effect[9];
    /// <summary>
    /// This table and _gOFFSET_JA are indexed by slot for every language, and they pick the parent
    /// pig part and the offset that StartBubble gives each bubble.
    /// </summary>
    private Pig.ePARTS[] _gPARTS_JA =
    {
        Pig.ePARTS.NOSE,  //あ
        Pig.ePARTS.EAR_L, //い
        Pig.ePARTS.EAR_R, //い
        Pig.ePARTS.NOSE,  //う
        Pig.ePARTS.BODY,  //お
        Pig.ePARTS.BODY,  //お
        Pig.ePARTS.SHOULDER,  //し
        Pig.ePARTS.BODY,  //と
        Pig.ePARTS.BODY, //と
    };

    private float[] _gOFFSET_JA =
    {
        0.0f,   //あ
        0.15f, //い
        -0.15f,    //い
        0.0f,  //う
        -0.12f, //お
        0.12f,  //お
        0.0f, //し
        0.0f,   //と
        0.0f,  //と
    };

    public static Title Instance()
    {
        Title ret = (Instantiate(Resources.Load("prefab/Title")) as GameObject).GetComponent<Title>();
        Vector3 scale = ret.transform.localScale;
        Vector3 pos = ret.transform.localPosition;
        // Assigning the parent keeps the world transform, so the prefab's local scale and position
        // are saved first and then restored under the view object.
        ret.transform.parent = Utils.ViewObj().transform;
        ret.transform.localScale = scale;
        ret.transform.localPosition = pos;

        return ret;
    }

    public void Init(Opening opening)
    {
        _opening = opening;

        // GetComponentInChildren returns this object's own transform, so the loop walks only its
        // direct children.
        Transform t = base.gameObject.GetComponentInChildren<Transform>();
        int max = 0;
        foreach (Transform child in t)
        {
            if (child.gameObject.name == "openning_text")
            {
                _sprite_text[max] = Parts.RootGetChild(child.gameObject);
                max++;
            }
        }

        //multi
        for(int i = 0; i<_sprite_text.Length; i++)
        {
            _sprite_text[i].transform.localPosition = TITLE_POS[(int)_opening.d.lang, i];
            _sprite_text[i].transform.localScale *= TITLE_SCALE[(int)_opening.d.lang];
            _sprite_text[i].HideSetForce(_sprite_text[i].IDGetParts("parts"), true, true);
            _sprite_text[i].HideSetForce(_sprite_text[i].IDGetParts("shadow"), true, true);
        }

        running = true;
    }

    void Update()
    {
        if (!running)
        {
            return;
        }

        // Only the first TITLE_MAX slots for the current language are stepped each frame.
        for(int i = 0; i<TITLE_MAX[(int)_opening.d.lang]; i++)
        {
            if(_title_state[i] == eTITLE_STATE.APPEAR)
            {
                VisibleCalcLimitTime(i);
            }
            else if(_title_state[i] == eTITLE_STATE.VISIBLE)
            {
                // When the forward animation ends, the pig is notified and the slot waits. It
                // stays in WAIT until StartBubble gives it a positive limit time.
                if (!_sprite_text[i].AnimationCheckPlay())
                {
                    _pig[i].EndTitle();
                    _title_state[i] = eTITLE_STATE.WAIT;
                }
            }
            else if(_title_state[i] == eTITLE_STATE.WAIT)
            {
                InvisibleCalcLimitTime(i);
            }
            else if (_title_state[i] == eTITLE_STATE.EXIT)
            {
                // A finished slot stays in EXIT, so its parts are hidden again on every later
                // frame.
                if (!_sprite_text[i].AnimationCheckPlay())
                {
                    _sprite_text[i].HideSetForce(_sprite_text[i].IDGetParts("parts"), true, true);
                    _sprite_text[i].HideSetForce(_sprite_text[i].IDGetParts("shadow"), true, true);
                }
            }
        }
    }

    private void VisibleCalcLimitTime(int i)
    {
        // A limit of zero or less never counts down, so the slot stays in its current state. Both
        // time fields are cleared when the timer fires, ready for the next wait.
        if (_limit_time[i] > 0.0f)
        {
            _elaspe_time[i] += Time.deltaTime;
            if (_elaspe_time[i] >= _limit_time[i])
            {
                _elaspe_time[i] = 0.0f;
                _limit_time[i] = 0.0f;
                _sprite_text[i].HideSetForce(_sprite_text[i].IDGetParts("parts"), false, true);
                _sprite_text[i].HideSetForce(_sprite_text[i].IDGetParts("shadow"), false, true);

                // Plays forward at 0.3; the exit below uses the negated speed.
                SetTitleJaAnimation(0.3f, i);
                _title_state[i] = eTITLE_STATE.VISIBLE;
            }
        }
    }

    private void InvisibleCalcLimitTime(int i)
    {
        if (_limit_time[i] > 0.0f)
        {
            _elaspe_time[i] += Time.deltaTime;
            if (_elaspe_time[i] >= _limit_time[i])
            {
                _elaspe_time[i] = 0.0f;
                _limit_time[i] = 0.0f;
                SetTitleJaAnimation(-0.3f, i);
                _title_state[i] = eTITLE_STATE.EXIT;
            }
        }
    }

    public Transform StartTitle(int serial, float limit_time, LittlePig pig)
    {
        // A slot that is VISIBLE ignores the request, but its transform is still returned. A slot
        // in any other state starts over. Example: StartTitle(2, 0.5f, pig) shows slot 2 after 0.5
        // seconds of accumulated frame time.
        if(_title_state[serial] != eTITLE_STATE.VISIBLE)
        {
            _pig[serial] = pig;
            _limit_time[serial] = limit_time;
            _elaspe_time[serial] = 0.0f;
            _title_state[serial] = eTITLE_STATE.APPEAR;
            running = true;
        }

        return _sprite_text[serial].transform;
    }

    public void StartBubble(ParentPig parent_pig)
    {
        for (int i = 0; i < TITLE_MAX[(int)_opening.d.lang]; i++)
        {
            _effect[i] = (Instantiate(Resources.Load("prefab/Effect")) as GameObject).GetComponent<Effect>();
            int speed = 200;
            // The effect is given an ExObject on the text sprite, with no set to 9999.
            ExObject ex = _sprite_text[i].gameObject.AddComponent<ExObject>();
            ex.no = 9999;
            _effect[i].BecomeBubble(parent_pig.GetPartsObject(_gPARTS_JA[i]).transform, _gOFFSET_JA[i], ex, 0.0f, speed, 15);
            // This sets the timer that lets a WAIT slot move on to EXIT.
            _limit_time[i] = 4.0f;
            _elaspe_time[i] = 0.0f;
        }
    }

    public void PigRestarted()
    {
        for (int i = 0; i < TITLE_MAX[(int)_opening.d.lang]; i++)
        {
            if (_effect[i] != null)
            {
                _effect[i].ForceEnd();
            }
            else
            {
                // A slot with no effect is counted directly, so the total can still reach
                // TITLE_MAX.
                EndBubble(null);
            }
        }
    }

    public void EndBubble(Effect effect)
    {
        _exit_count++;

        if (effect != null)
        {
            UnityEngine.Object.Destroy(effect.gameObject);
        }

        // The exact equality means EndTitle fires once. This class never resets the counter, so
        // later calls do not fire it again.
        if(_exit_count == TITLE_MAX[(int)_opening.d.lang])
        {
            _opening.EndTitle(false);
        }
    }

    private void SetTitleJaAnimation(float speed, int serial)
    {
        int no = Utils.AnimationNo(_sprite_text[serial], "run");
        int start_frame = _gTITLE_FRAME[(int)_opening.d.lang, serial];
        int end_frame = start_frame + 3;
        Utils.AnimationPlay(_sprite_text[serial], no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", end_frame);
    }

    public void StartShineSounds()
    {
        AudioSource[] sounds = GetComponents<AudioSource>();
        // This relies on the order of GetComponents: index 0 is this sound, and StartEnergySounds
        // needs a second AudioSource at index 1.
        sounds[0].Play();
    }

    public void StartEnergySounds()
    {
        AudioSource[] sounds = GetComponents<AudioSource>();
        sounds[1].Play();
    }
}
