/*
 * Plays queued narration lines near the top of the screen, one at a time; each line fades in,
 * holds, fades out and then pauses before the next. OpeningText, MasterText, HappyPointDescText
 * and IconDescText each append a fixed table of sText entries to _list and call StartText. Update
 * then moves the head entry through the eSTATE phases using the shared _elaspe_time timer, and
 * when a line finishes fading in, its callback runs with the stored PigManager. The language in
 * _pm.d.lang picks the string column or, for CN, a sprite from img/cn_text shown instead of the
 * TextMesh. Skipped jumps ahead, and Init must run before any sequence starts.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Voice : Module {
    /// <summary>
    /// Phases of the head entry, in the order Update visits them; NONE means the queue has run out.
    /// </summary>
    public enum eSTATE {
        NONE = -1,

        VISIBLE = 0,
        CONTINUE,
        INVISIBLE,
        INTERVAL,
    }
//======================================================================
//
//======================================================================
    private PigManager      _pm;
    private Opening         _opening;
    private TextMesh        _text;
    private SpriteRenderer  _cn_text;
    public  Sprite[]        _cn_sprite;////anh dung khi chu viet bang tieng trung
    /// <summary>
    /// One timer shared by all phases, reset to zero at each phase change so each duration is
    /// measured from its own start.
    /// </summary>
    private float           _elaspe_time;
    public  eSTATE          _state = eSTATE.NONE;
    /// <summary>
    /// Queue of sText entries still to show; index 0 is always the entry currently on screen.
    /// </summary>
    private ArrayList       _list = new ArrayList();
//======================================================================
//
//======================================================================
    public class sText {
        public string[] text;
        /// <summary>
        /// Seconds the line stays fully visible (CONTINUE phase), e.g. 4 for most lines.
        /// </summary>
        public float    limit_time;
        /// <summary>
        /// Seconds for both the fade in and the fade out; 0 makes the VISIBLE phase end on its
        /// first frame.
        /// </summary>
        public float    visibility_time;
        /// <summary>
        /// Seconds of pause after fading out before the next entry starts.
        /// </summary>
        public float    interval_time;
        public Callback callback;
        /// <summary>
        /// Index into _cn_sprite used in CN mode; -1 selects the last sprite in that array.
        /// </summary>
        public int      sprite_index;
        /// <summary>
        /// When not IGNORE, SkipText drops this entry unless it matches the current language.
        /// </summary>
        public Data.eLANG   only_lang;
        /// <summary>
        /// Runs once per entry, either at the end of its fade in or when it is skipped during the
        /// fade in.
        /// </summary>
        public delegate void Callback(PigManager pm);

        /// <summary>
        /// Strings are stored in en, ja, ko, cn order, so (int)_pm.d.lang must be 0 to 3 in that
        /// same order to index text.
        /// </summary>
        public sText(string en, string ja, string ko, string cn, float l, float v, float i, Callback c, int s_i, Data.eLANG ol) {
            text            = new string[4];
            text[0]         = en;
            text[1]         = ja;
            text[2]         = ko;
            text[3]         = cn;
            limit_time      = l;
            visibility_time = v;
            interval_time   = i;
            callback        = c;
            sprite_index    = s_i;
            only_lang       = ol;
        }
        /// <summary>
        /// Every table entry below uses this overload, so none of them is language-restricted or
        /// dropped by SkipText.
        /// </summary>
        public sText(string en, string ja, string ko, string cn, float l, float v, float i, Callback c, int s_i) : this(en, ja, ko, cn, l, v, i, c, s_i, Data.eLANG.IGNORE) { }
    }
//======================================================================
//
//======================================================================
    private sText[] OP_TEXT_ja = {
        new sText(            "", "",            "", "", 2, 0, 3, null,                          -1),
        new sText("Ahh, poor Pig.", "ああ、かわいそうなブタさん",        "이런, 불쌍한 꿀꿀이", "", 4,   0,   0.5f, null,                          0),
        new sText("No piglets, no friends...",           "子ブタも、ともだちも",        "애기 꿀꿀이도 친구도", "", 3,   0.5f,   0.5f, null,                          1),
        new sText("Everyone is gone.", "みんな、いなくなってしまいました", "모두 없어져 버렸습니다", "", 4,   0.5f,   1.0f, null,                          2),
        new sText("Pig's world...",            "ブタさんの世界は",      "꿀꿀이의 세상은", "", 3,   0.5f,   0,  ChangeBgColorPink,  3),
        new sText("is made of happies.",               "HAPPYをエネルギーにして、作る世界です",     "\"행복\"이 원동력인 세상입니다", "", 4,   0.5f,   1.0f, null,                          4),
        new sText("If Pig collects happies...",          "ブタさんのHAPPYが集まることで","꿀꿀이의 \"행복\"이 모여",                            "", 3,   0.5f,   0,  EmissionBubble,             5),
        new sText("everyone will be able to...",            "みんな 歩いたり、走ったり",   "모두가 걷거나 달리거나",       "", 3,   0.5f,   0,  null,                    6),
        new sText("walk, run, and smell things.",    "匂いを嗅いだりすることができます",      "냄새를 맡을 수 있습니다", "", 4,   0.5f,   1.0f, null,                          7),
        new sText("The buttons...", "ボタンだってそう、",      "버튼 또한 그렇습니다", "", 3,   0.5f,   0,  AppearOpButton,           8),
        new sText("the music, the animal sounds...",   "音楽だって鳴き声だって",      "소리, 울음소리", "", 3,   0.5f,   0,  OpOink,                   9),
        new sText("they're all made of happies.", "すべてブタさんのHAPPYで出来ているのです",      "전부가 꿀꿀이의 \"행복\"인 것입니다.", "", 5,   0.5f,   1.0f, ExitOpButton,             10),
        new sText("It seems like...",     "どうやら、",     "무슨 일이 일어난 지 잘 모르겠지만,", "", 3,   0.5f,   0,  null,                    11),
        new sText("she happened to get into your Android", "ちょうどHAPPYが足りなくなったところに",      "\"행복\"이 부족하게 된 찰나에", "", 3,   0.5f,   1.0f, null,                    12),
        new sText("right at the moment she ran out of happies.", "ぐうぜん、あなたのAndroidに入ることが出来たみたいです", "우연히, 여러분의 안드로이드에 들어온 것 같습니다.",       "", 5,   0.5f,   1.0f, null,                    35),
        new sText("Please...",  "おねがいです",      "부탁드려요.", "", 4,   0.5f,   2,  ChangeBgColorGreen,    14),
        new sText("Give Pig and the piglets ",                  "ブタさんや子ブタたちに、",    "꿀꿀이와 애기 꿀꿀이에게", "", 3,   0.5f,   0,  null,                    15),
        new sText("the gift of motion again...",       "また 動きを与えて",      "움직임을 불어 넣어", "", 3,   0.5f,   0,  null,                    16),
        new sText("and build the world together.",    "いっしょに世界を作ってあげてください",      "꿀꿀이와 함께 세상을 만들어 주세요.", "", 4,   0.5f,   0,  null,                    17),
        new sText("They'll run around playing so happily.",     "それはそれは、とても元気に遊びまわりますよ",    "그럼 이제, 활기차게 시작해 보죠.", "", 4,   1.0f,   1.0f, null,                    18),
        new sText("First, pet Pig a bunch.",       "まずは、ブタさんをたくさん撫でてあげましょう",      "우선, 꿀꿀이를 많이 귀여워해 주세요.", "", 4,   0.5f,   0,  null,                    19),
        new sText("",         "",      "", "", 0.5f, 0,   0.0f,  ChangeBgColorNormal,    -1),
        new sText("",         "",      "", "", 0,    0,   0.0f,  EndOpeningVoice,        -1),
    };
//======================================================================
//
//======================================================================
    private sText[] HP_TEXT_ja = {
        new sText("",         "", "", "", 1,   0,   2,  ChangeBgColorGreen,       -1),
        new sText("Now you can see her happies.",    "HAPPYが見えるようになりましたね",      "\"행복\"을 볼 수 있게 되었습니다", "", 4,   0.5f,   0,  null,                   20),
        new sText("This is how many happies Pig has.",  "これが、ブタさんのHAPPYの数です",      "그게 바로, 꿀꿀이의 \"행복\"의 수입니다.", "", 4,   0.5f,   1.0f, null,                   21),
        new sText("Let's gather a few more.",       "もうちょっとHAPPYを集めてみましょう",      "조금 더 \"행복\"을 모아 보세요.", "", 4,   0.5f,   0,  null,                   22),
        new sText("Pig seems happy...","ブタさんも嬉しそうで、",        "꿀꿀이도 기뻐 보이고", "", 3,   0.5f,   0,  null,                   23),
        new sText("What will show up next?",         "次は何が生まれるのかしら",      "다음에는 무엇이 나올지 궁금하네요.", "", 4,   0.5f,   0,  null,                   24),
        new sText("", "", "", "", 0.1f, 0,  0,  ChangeBgColorNormal,       -1),
        new sText("", "", "", "", 0,    0,  0,  EndHappyPointVoice,        -1),
    };
//======================================================================
//
//======================================================================
    private sText[] IC_TEXT_ja = {
        new sText("",         "",            "", "", 1,   0,   2,  ChangeBgColorGreen,  -1),
        new sText("The buttons you need\n for taking care of Pig are ready.",                  "お世話に必要なボタンが出来ました",      "돌보기에 필요한 버튼이 생겼습니다.", "", 4,   0.5f,   1.0f, null,                   25),
        new sText("Pretty cute designs, right?",      "可愛らしいデザインですね",      "귀여운 디자인의 버튼이네요.", "", 3,   0.5f,   0,  null,                   26),
        new sText("Pig must be thinking of you.",    "ブタさんがあなたをイメージしたのかしら",      "꿀꿀이가 여러분을 상상한 것 같습니다.", "", 4,   0.5f,   2,  ChangeBgColorPink,           27),
        new sText("Now we're ready to build the world.", "さあ、これで世界を作る準備ができました",      "자, 이걸로 세상을 만들 준비가 되었습니다.", "", 4,   0.5f,   0,  null,                   28),
        new sText("In the heart button room...",     "ハートのボタンのお部屋で、",      "하트 버튼의 방에서", "", 3,   0.5f,   0,  null,                   29),
        new sText("you can teach Pig some moves.",     "ブタさんたちに、動きを組み込むことができます",      "꿀꿀이들에게 동작을 익히게 할 수 있습니다.", "", 4,   0.5f,   1.0f, null,                   30),
        new sText("Well then, I'll be going soon.",  "では、わたしはそろそろ",      "그럼 전 이제 그만~", "", 3,   0.5f,   0,  null,                   31),
        new sText("I'll go check on the pigs in the other Android.",    "他のAndroidに入ったブタさんの様子を見てきますね",      "다른 안드로이드의 꿀꿀이들을 보고 올게요.", "", 4,   0.5f,   1.0f, null,                   36),
        new sText("I hope that your days will be happy...", "あなたもブタさんといっしょに、",      "여러분도 꿀꿀이와 함께", "", 3,   0.5f,   0,  null,                   33),
        new sText("just like Pig's.", "毎日がHAPPYになれますように",      "매일 행쇼하세요~", "", 4,   0.5f,   0,  null,                   34),
        new sText("",         "", "", "", 0.1f, 0,   1.0f,  ChangeBgColorNormal,       -1),
        new sText("",         "", "", "", 0,    0,    0,    EndIconVoice,               -1),
    };
//======================================================================
//
//======================================================================
    private sText[] MS_TEXT_ja = {
        new sText("", "", "", "",       1,   0,   2,  ChangeBgColorGreenPM,  -1),
        new sText("",     "わぁ、ブタさんが立ち上がりましたね", "", "",              4,   0.5f,   1.0f, null,                   -1),
        new sText("",     "あ、突然すみません", "", "",                    3,   0.5f,   0,  null,                   -1),
        new sText("",     "ひとつ言い忘れていて、戻ってきました", "", "",          3,   0.5f,   0,  null,                   -1),
        new sText("",     "下のHAPPYを見てみて", "", "",                    3,   0.5f,   0,  null,                   -1),
        new sText("",     "HAPPYが勝手に増えてるでしょ？", "", "",         4,   0.5f,   0,  null,                   -1),
        new sText("",     "HAPPYは、ブタさんを撫でるだけではなく、", "", "", 3,   0.5f,   0,  null,                   -1),
        new sText("",     "動きを覚えていくと、", "", "",                  3,   0.5f,   0,  null,                   -1),
        new sText("",     "何もしなくても、勝手に増えるようになります", "", "", 5,   0.5f,   1.0f, null,                   -1),
        new sText("",     "たくさん動きを覚えれば、", "", "",              3,   0.5f,   0,  null,                   -1),
        new sText("",     "そのぶん発生するHAPPYも増えるので、", "", "",   3,   0.5f,   0,  null,                   -1),
        new sText("",     "ブタさんを眺めたり、撫でているうちに", "", "",   3,   0.5f,   0,  null,                   -1),
        new sText("",     "あっという間にHAPPYがいっぱいになりますよ", "", "", 4,   0.5f,   0,  null,                   -1),
        new sText("",     "あと、たまにブタさんから出てくる", "", "",      3,   0.5f,   0,  null,                   -1),
        new sText("",     "「幸せの泡」をタッチしてもHAPPYが生まれます", "", "", 4,   0.5f,   0,  null,                   -1),
        new sText("", "急がずゆっくりブタさんをHAPPYにしてあげてくださいね", "", "", 4,  0.5f,   0,  null,                   -1),
        new sText("", "", "", "", 0.1f, 0,   1.0f,  ChangeBgColorNormalPM,       -1),
        new sText("", "", "", "", 0,    0,   0,    EndFirstMasterVoice,          -1),
    };
//======================================================================
//
//======================================================================
    public static Voice Instance() {
        // Builds the Voice from the prefab/Voice resource and parents it under the view object;
        // the caller must still call Init.
        Voice m = ((GameObject)Instantiate(Resources.Load("prefab/Voice") as GameObject)).GetComponent<Voice>();
        // The local scale is read before reparenting and then written back with z forced to 1, so
        // only x and y carry over.
        Vector2 scale               = m.transform.localScale;
        m.transform.parent          = Utils.ViewObj().transform;
        m.transform.localScale      = new Vector3(scale.x, scale.y, 1);
        return m;
    }
    //////dsi gia tri cho bien ban dau
    public void Init(PigManager pm) {
        // Update, SetText and SetColor all read _pm.d.lang, so nothing may be queued before this
        // runs.
        _pm                         = pm;
        _text                       = GetComponent<TextMesh>();
        _text.text                  = "";
        // Replaces the inspector-assigned sprites with everything under img/cn_text; the last one
        // serves as the blank sprite for index -1.
        _cn_sprite                  = Resources.LoadAll<Sprite>("img/cn_text");
        _cn_text                    = transform.Find("cn").GetComponent<SpriteRenderer>();
        _cn_text.sprite             = _cn_sprite[_cn_sprite.Length-1];
    }
//======================================================================
//
//======================================================================
    void Update() {
        // Nothing moves or fades while the queue is empty, even if _state was left at some other
        // value.
        if(_list.Count > 0) {
            // Re-anchors every frame at the horizontal centre and 15% of the screen height below
            // the top, so it follows camera or resolution changes.
            Vector2 screen_point = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width*0.5f, Screen.height-(Screen.height*0.15f)));
            transform.position = new Vector3(screen_point.x, screen_point.y, transform.position.z);
            sText t = (sText)_list[0];
            if(_state == eSTATE.VISIBLE) {
                _elaspe_time += Time.deltaTime;
                // Alpha rises linearly from 0 to 1; for example, with visibility_time 0.5, at 0.25
                // s elapsed the alpha is 0.5.
                float alpha = _elaspe_time / t.visibility_time;
                SetColor(new Color(_text.color.r, _text.color.g, _text.color.b, alpha));
                if(_elaspe_time >= t.visibility_time) {
                    _elaspe_time = 0;
                    _state = eSTATE.CONTINUE;
                    // The callback fires only here or in Skipped, so each side effect such as a
                    // background change happens once, right when its line is fully shown.
                    if(t.callback !=null) {
                        t.callback(_pm);
                    }
                }
            }else if(_state == eSTATE.CONTINUE) {
                _elaspe_time += Time.deltaTime;
                // Worked example for an entry with l=4, v=0.5, i=1: 0.5 s fade in, 4 s hold, 0.5 s
                // fade out, 1 s pause, so 6 s before the next line.
                if(_elaspe_time >= t.limit_time) {
                    _elaspe_time = 0;
                    _state = eSTATE.INVISIBLE;
                }
            }else if(_state == eSTATE.INVISIBLE) {
                _elaspe_time += Time.deltaTime;
                // Mirror of the fade in: alpha falls from 1 toward 0 over visibility_time.
                float alpha = 1 - (_elaspe_time / t.visibility_time);
                SetColor(new Color(_text.color.r, _text.color.g, _text.color.b, alpha));
                if(_elaspe_time >= t.visibility_time) {
                    _elaspe_time = 0;
                    _state = eSTATE.INTERVAL;
                }
            }else if(_state == eSTATE.INTERVAL) {
                _elaspe_time += Time.deltaTime;
                if(_elaspe_time >= t.interval_time) {
                    _elaspe_time = 0;
                    // The head is removed only after its pause, so the final entries with zero
                    // timings still get to run their End callbacks before the queue empties.
                    _list.Remove(t);
                    if(_list.Count == 0) {
                        _state = eSTATE.NONE;
                    }else {
                        // The next entry goes through SkipText, so language-restricted entries are
                        // dropped before they can be displayed.
                        t = SkipText();
                        // Only the content is swapped here; the colour is left as the faded-out
                        // alpha, and the VISIBLE phase ramps it up again from a zero timer.
                        SetText(t.text[(int)_pm.d.lang], t.sprite_index);
                        _state = eSTATE.VISIBLE;
                    }
                }
            }
        }
    }
//======================================================================
//
//======================================================================
    public void OpeningText(Opening op, bool continued) {
        // Keeps the Opening for the sequence; the callbacks, however, look up Opening on the
        // PigManager's GameObject, not through this field.
        Log("");
        _opening = op;
        sText[] text = OP_TEXT_ja;
        if(!continued) {
            for(int i=0;i<text.Length;i++)
                _list.Add(text[i]);
        }else {
            // Resuming queues only the last three entries: the "First, pet Pig a bunch." line, the
            // return to the normal background and the EndOpeningVoice call.
            for(int i=text.Length-3;i<text.Length;i++)
                _list.Add(text[i]);
        }
        StartText();
    }
//======================================================================
//
//======================================================================
    public void MasterText(PigManager pm) {
        Log("");
        // Unlike the other sequences, this one sets _pm too, because its callbacks act on the
        // PigManager directly.
        _pm = pm;
        // Only the ja column is filled apart from the empty first and last entries, and every
        // sprite_index is -1, so other languages show an empty line or the blank sprite.
        sText[] text = MS_TEXT_ja;
        for (int i = 0; i < text.Length; i++)
            _list.Add(text[i]);
        StartText();
    }
//======================================================================
//
//======================================================================
    public void HappyPointDescText(Opening op) {
        Log("");
        _opening = op;
        sText[] text = HP_TEXT_ja;
        for(int i=0;i<text.Length;i++)
            _list.Add(text[i]);
        StartText();
    }
//======================================================================
//
//======================================================================
    public void IconDescText(Opening op) {
        Log("");
        _opening = op;
        sText[] text = IC_TEXT_ja;
        for(int i=0;i<text.Length;i++)
            _list.Add(text[i]);
        StartText();
    }
//======================================================================
//
//======================================================================
    private void StartText() {
        // Always restarts from the head of the queue at alpha 0, so calling a sequence while
        // another plays restarts the current line's fade in, and the new entries are added after
        // the existing ones.
        sText t = (sText)_list[0];
        SetText(t.text[(int)_pm.d.lang], t.sprite_index);
        SetColor(Utils.Color(255, 255, 255, 0));
        _elaspe_time = 0;
        _state = eSTATE.VISIBLE;
    }
//======================================================================
//
//======================================================================
    private void SetText(string text, int text_index) {
        // In CN the TextMesh text is left unchanged and only the sprite switches; every other
        // language writes the string and ignores text_index.
        if (_pm.d.lang != Data.eLANG.CN) {
            _text.text = text;
        } else {
            // -1 marks entries with no picture, such as the timing-only rows with empty strings,
            // and shows the last sprite.
            if (text_index == -1) {
                _cn_text.sprite = _cn_sprite[_cn_sprite.Length-1];
            }else {
                _cn_text.sprite = _cn_sprite[text_index];
            }
        }
    }
//======================================================================
//
//======================================================================
    private void SetColor(Color color) {
        // The alpha goes to whichever renderer SetText uses for the current language, so the other
        // one keeps its colour.
        if(_pm.d.lang != Data.eLANG.CN) {
            _text.color = color;
        } else {
            _cn_text.color = color;
        }
    }
//======================================================================
//
//======================================================================
    public static void ChangeBgColorPink(Module m) {
        // Callbacks receive the PigManager, so these helpers expect an Opening or PigManager
        // component on that same GameObject.
        Opening o = m.GetComponent<Opening>();
        o.SetbgColorPink();
        o._voice.SoundChangeColor();
    }
    public static void ChangeBgColorGreen(Module m) {
        Opening o = m.GetComponent<Opening>();
        o.SetbgColorGreen();
        o._voice.SoundChangeColor();
    }
    public static void ChangeBgColorGreenPM(Module m) {
        PigManager p = m.GetComponent<PigManager>();
        // The master sequence has no Opening, so the colour is set on the PigManager directly and
        // no change sound is played.
        p.SetBgColor(Utils.Color(174, 172, 0, 1));
        p._parent_pig.SetShadowColor(PigManager.eTAB.MODE_1);
    }
    public static void ChangeBgColorNormal(Module m) {
        Opening o = m.GetComponent<Opening>();
        o.SetbgColorNormal();
        o._voice.SoundChangeColor();
    }
    public static void ChangeBgColorNormalPM(Module m) {
        PigManager p = m.GetComponent<PigManager>();
        // Restores the first entry of PigManager.BG_COLOR, undoing the colour set by
        // ChangeBgColorGreenPM at the start of the sequence.
        p.SetBgColor(PigManager.BG_COLOR[0]);
        p._parent_pig.SetShadowColor(PigManager.eTAB.MODE_1);
    }
    public static void AppearOpButton(Module m) {
        Opening o = m.GetComponent<Opening>();
        o.AppearOpButton();
    }
    public static void ExitOpButton(Module m) {
        Opening o = m.GetComponent<Opening>();
        o.ExitOpButton();
    }
    public static void OpOink(Module m) {
        Opening o = m.GetComponent<Opening>();
        o.OpOink();
    }
    public static void EmissionBubble(Module m) {
        Opening o = m.GetComponent<Opening>();
    }
    public static void EndOpeningVoice(Module m) {
        Opening o = m.GetComponent<Opening>();
        o.EndOpeningVoice();
    }
    public static void EndHappyPointVoice(Module m) {
        Opening o = m.GetComponent<Opening>();
        o.EndHappyPointVoice();
    }
    public static void EndIconVoice(Module m) {
        Opening o = m.GetComponent<Opening>();
        o.EndIconVoice();
    }
    ////////amthanh thay doiaasm
    public void SoundChangeColor() {
        // Plays the first AudioSource on this object, so the colour-change clip must be the first
        // AudioSource component on the prefab.
        AudioSource[] sources   = (AudioSource[])GetComponents<AudioSource>();
        sources[0].Play();
    }
    public static void EndFirstMasterVoice(Module m) {
        PigManager p = m.GetComponent<PigManager>();
        p.EndFirstMasterVoice();
    }
//======================================================================
//
//======================================================================
    public void Skipped() {
        // Called to jump ahead: the current line is dropped at once, whatever phase it is in.
        if(_list.Count > 0) {
            sText t = (sText)_list[0];
            // If the line was still fading in, its callback has not run yet, so it runs now; in
            // later phases it has already run and is not repeated.
            if(_state == eSTATE.VISIBLE) {
                SetColor(new Color(_text.color.r, _text.color.g, _text.color.b, 1));
                if(t.callback != null) {
                    t.callback(_pm);
                }
            }
            // Removing the head here also skips any remaining hold, fade out and pause time of the
            // current line.
            _list.Remove(t);
            if(_list.Count == 0) {
                _state = eSTATE.NONE;
            }else {
                t = SkipText();
                SetText(t.text[(int)_pm.d.lang], t.sprite_index);
                _state = eSTATE.VISIBLE;
                // Setting the timer to visibility_time makes the next Update treat the fade in as
                // finished: alpha reaches 1 at once, the callback fires and the hold begins.
                _elaspe_time = t.visibility_time;
            }
        }
    }
    /// <summary>
    /// Drops entries from the head while their only_lang is set and differs from the current
    /// language, then returns the first one that fits.
    /// </summary>
    private sText SkipText() {
        sText text = (sText)_list[0];
        while(text.only_lang != Data.eLANG.IGNORE && text.only_lang != _pm.d.lang) {
            _list.Remove(text);
            text = (sText)_list[0];
        }
        return text;
    }
}
