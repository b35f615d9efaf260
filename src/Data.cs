/*
 * Holds the player's saved state (settings, happiness points, milk, stomach and sleepiness meters,
 * season, unlocked foods and present boxes), loaded from PlayerPrefs in Awake and written back key
 * by key by the setters. Each setter updates its field and then calls PlayerPrefs.SetInt or
 * SetString. Only Save, and InitLang on a first run, call PlayerPrefs.Save. Progress checks such
 * as IsMaster, UpdateBorn and IsUnlockAllSeason read the character node tree and compare each
 * node's state to eSTATE.MASTER. Awake allocates every array, so other components must not read
 * them before it runs.
 */
using UnityEngine;

public class Data : DataStatus
{
    public eOPENING opening = eOPENING.START;

    // 音量ボタン
    public const int YES = 0;
    public const int NO = 1;
    public const int OFF = 0;
    public const int ON = 1;
    public int volume = ON;

    // 深層学習
    public int review;
    public int recommend;

    // 言語
    public eLANG lang = eLANG.IGNORE;

    // 幸福度
    public int happy_point;             // 所持幸福度       
    /// <summary>
    /// Only AddHappyPoint clamps to this ceiling; for example, 999,950 + 100 is stored as
    /// 1,000,000.
    /// </summary>
    public const int HAPPY_POINT_MAX = 1000000;
 
    // 成長に必要な期待値
    public const int EXPECT_FOOD_HAPPY = 100;
    /// <summary>
    /// One count per eSON, filled by UpdateBorn from mastered nodes. DecreaseStomach uses it as the
    /// number of low bits to set.
    /// </summary>
    public int[] born;

    // ミルク
    public int milk = MILK_FULL;
    /// <summary>
    /// DecreaseMilk takes 5 per call, down to 0, and MilkRecoverDose adds 40, up to 100. From 70,
    /// one dose gives 100, not 110.
    /// </summary>
    public const int MILK_FULL = 100;
    public const int MILK_DOSE = 40;

    // 眠り
    public int sleepiness = NOT_SLEEPY;
    /// <summary>
    /// 10 means awake. StartSleepy drops it to 9, and each Sleepy call lowers it by one while it is
    /// between 1 and 9, so it stops at 0. The derived limits work out to SLEEPY_LIMIT_1 = 3 and
    /// SLEEPY_LIMIT_2 = 1.
    /// </summary>
    public const int NOT_SLEEPY = 10;
    public const int SLEEPY = 5;
    public const int SLEEPY_LIMIT_1 = SLEEPY - 2;
    public const int SLEEPY_LIMIT_2 = SLEEPY - 4;
    public const int SLEEPY_LIMIT = 0;

    // 満腹
    public int[] stomach;
    public int[] stomach_bitmap;
    public const int STOMACH_FULL = 200;
    public const int STOMACH_THRESHOLD_1 = 60;
    public const int STOMACH_THRESHOLD_2 = 30;
    public const int STOMACH_THRESHOLD_3 = 10;

    // 季節
    public eSEASON season = eSEASON.NONE;

    // 季節カウンタ
    public int season_cycle;
    /// <summary>
    /// season_cycle is loaded in InitSeason and stored only by SetSeasonCycle, which writes
    /// whatever the field holds, so the field must be updated before that call.
    /// </summary>
    public const int SEASON_CYCLE_SPRING = 3000;
    public const int SEASON_CYCLE_SUMMER = 5000;
    public const int SEASON_CYCLE_AUTUMN = 5000;
    public const int SEASON_CYCLE_WINTER = 5000;

    // 春期間
    public const int SPRING_START_FLOWER    = 10;       // タンポポ雲出現
    public const int SPRING_EXIT_FLOWER     = 2900;     // タンポポ雲退場
    public const int SPRING_ADJUST          = 100;      // 花を咲かせるタイミング
    // 夏期間
    public const int SUMMER_START_TREE      = 1;        // 仔ひよこ出現
    public const int SUMMER_ADMISSION_CHICK = 100;      // 子豚はツリーハウス入場
    public const int SUMMER_EXIT_CHICK      = 4600;     // 仔ひよこ退場
    public const int SUMMER_ADJUST          = 100;      // 木を出現するタイミング
    // 秋期間
    public const int AUTUMN_START_TREE      = 100;      // なかまたち木
    public const int AUTUMN_START_COLOR     = 1;        // 未紅葉
    public const int AUTUMN_ADMISSION_RABBIT = 200;     // 子豚はツリーハウス入場
    public const int AUTUMN_EXIT_RABBIT      = 4600;    // ウサギ退場
    public const int AUTUMN_ADJUST          = 100;      // 木を出現するタイミング
    // 冬期間
    public const int WINTER_START_SNOW      = 100;      // 雪を降らせる
    public const int WINTER_START_COLOR     = 200;
    public const int WINTER_ADMISSION_PENGUIN = 200;    // 子豚はツリーハウス入場
    public const int WINTER_EXIT_PENGUIN      = 4700;
    public const int WINTER_ADJUST          = 100;

    // 出現する花のタイプ
    public enum eFLOWER_TYPE
    {
        NONE = -1,
        DANDELION_Y = 0,
        DANDELION_W,
        FLOWAER,
        TULIP,
        MAX,
    }

    // 入手するプレゼントボックスの番号。
    public int[] food_enable;
    /// <summary>
    /// Both arrays hold one OFF/ON flag per enum entry, seven foods and ten boxes, sized in Awake
    /// from eFOOD_TYPE.MAX and eBOX.MAX.
    /// </summary>
    public int[] present_box;

    // プレゼントボックスの種類とそれぞれのレア度
    public enum eBOX
    {
        NONE = -1,
        T1 = 0,
        T2, 
        T3,
        T4, 
        T5, 
        T6, 
        T7, 
        T8,
        T9,
        T10,
        /// <summary>
        /// MAX is 10, which is the length of present_box and matches the ten pedestals the
        /// collection screen pairs with box types.
        /// </summary>
        MAX,
    }
    public enum eFOOD_TYPE
    {
        NONE = -1,
        GRASS = 0,
        STRAWBERRY,
        BAIT,
        FISH,
        ORANGE,
        GRAPE,
        APPLE,
        MAX,
    }

    // 仲間たち
    public enum eSON
    {
        PIG,
        BUTTERFLY,
        CHICK,
        DUCK,
        RABBIT,
        PENGUIN,
        BAMBI,
        /// <summary>
        /// MAX = 7 sizes born, stomach and stomach_bitmap. A new companion added before MAX grows
        /// all three arrays and needs its own branch in UpdateBorn.
        /// </summary>
        MAX,
    }

    // 言語
    public enum eLANG
    {
        /// <summary>
        /// IGNORE marks a language not yet chosen, and InitLang replaces it during Awake.
        /// </summary>
        IGNORE = -1,
        EN = 0,
        JA,
        KO,
        CN,
        MAX,
    }

    // 季節
    public enum eSEASON
    {
        NONE = -1,
        SPRING = 0,
        SUMMER,
        AUTUMN,
        WINTER,
        MAX
    }

    // 起動表示
    public enum eOPENING
    {
        OFF = 0,
        START,
        VOICE_END,
        HAPPY_POINT,
        AFTER_HAPPY,
        AFTER_ICON,
    }

    // interstitial COUNTER
    public int interstitial_count;

    // WELCOMEBACK GIFT
    public int welcome_back_gift;
    public int interstitial_gift;

    // PlayerPrefs:KERU
    private const string KEY_OPENING                = "KEY_OPENING";
    private const string KEY_VOLUME                 = "KEY_VOLUME";
    private const string KEY_REVIEW                 = "KEY_REVIEW";
    private const string KEY_RECOMMEND              = "KEY_RECOMMEND";
    private const string KEY_LANG                   = "KEY_LANG";
    private const string KEY_HAPPY_POINT            = "KEY_HAPPY_POINT";
    private const string KEY_MILK                   = "KEY_MILK";
    private const string KEY_STOMACH                = "KEY_STOMACH_";
    private const string KEY_STOMACH_RECOVER        = "KEY_STOMACH_RECOVER_";
    private const string KEY_SLEEPINESS             = "KEY_SLEEPINESS";
    private const string KEY_SEASON                 = "KEY_SEASON";
    private const string KEY_SEASON_CYCLE           = "KEY_SEASON_CYCLE";
    private const string KEY_FOOD_ENABLE            = "KEY_FOOD_";
    private const string KEY_PRESENT_BOX            = "KEY_PRESENT_BOX_";
    private const string KEY_PAUSE_TIME             = "KEY_PAUSE_TIME";
    private const string KEY_INTERSTITIAL           = "KEY_INTERSTITIAL";
    private const string KEY_WELCOME_BACK_GIFT      = "KEY_WELCOME_BACK_GIFT";
    private const string KEY_INTERSTITIAL_GIFT      = "KEY_INTERSTITIAL_GIFT";

    void Awake()
    {
        // The arrays are allocated before any loop below reads their Length.
        born            = new int[(int)eSON.MAX];
        stomach         = new int[(int)eSON.MAX];
        stomach_bitmap  = new int[(int)eSON.MAX];
        food_enable     = new int[(int)eFOOD_TYPE.MAX];
        present_box     = new int[(int)eBOX.MAX];
        
        // PlayerPrefs:KERU
        opening  = (eOPENING)GetInt(KEY_OPENING, (int)eOPENING.START);
        volume   = GetInt(KEY_VOLUME, ON);
        review   = GetInt(KEY_REVIEW, OFF);
        recommend = GetInt(KEY_RECOMMEND, OFF);
        InitLang();

        // 期待値
        happy_point = GetInt(KEY_HAPPY_POINT, 0);

        // ミルク
        milk = GetInt(KEY_MILK, Data.MILK_FULL);

        // スタミナ
        for (int i = 0; i < stomach.Length; i++)
        {
            stomach[i]         = GetInt(KEY_STOMACH + i, Data.STOMACH_FULL);
            stomach_bitmap[i]  = GetInt(KEY_STOMACH_RECOVER + i, 0);
        }
        sleepiness = GetInt(KEY_SLEEPINESS, Data.NOT_SLEEPY);
        
        // 食べ物解放
        for (int i = 0; i < food_enable.Length; i++)
        {
            food_enable[i] = GetInt(KEY_FOOD_ENABLE + i, OFF);
        }

        // 解放済みプレゼントボックス
        for (int i = 0; i < present_box.Length; i++)
        {
            present_box[i] = GetInt(KEY_PRESENT_BOX + i, OFF);
        }
        // T1 is forced ON after loading on every run, in memory only; this line writes nothing to
        // PlayerPrefs.
        present_box[(int)eBOX.T1] = ON;

        // Interstitial counter
        interstitial_count = GetInt(KEY_INTERSTITIAL, OFF);

        welcome_back_gift = GetInt(KEY_WELCOME_BACK_GIFT, OFF);
        interstitial_gift = GetInt(KEY_INTERSTITIAL_GIFT, OFF);

        // InitSeason and the UpdateBorn loop both read character nodes through IsMaster, and they
        // are placed after InitCharaterData.
        InitCharaterData();
        InitSeason();

        // born is recomputed from node states on each load rather than read from PlayerPrefs.
        for (int i = (int)eSON.PIG; i < (int)eSON.MAX; i++)
        {
            UpdateBorn((eSON)i);
        }
 
        WebMediator.Install(debug_ads);
    }

    void InitLang()
    {
        // The mapping runs only when no language was stored. After it is saved, a later change of
        // system language is not picked up.
        lang = (eLANG) GetInt(KEY_LANG, (int)eLANG.IGNORE);
        if (lang == eLANG.IGNORE)         // 再設定
        {
            // Any of the three Chinese variants maps to CN. Every language other than Japanese,
            // Korean or Chinese falls back to EN.
            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                lang = eLANG.JA;
            }
            else
            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                lang = eLANG.KO;
            }
            else
            if (Application.systemLanguage == SystemLanguage.Chinese
                || Application.systemLanguage == SystemLanguage.ChineseSimplified
                || Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                lang = eLANG.CN;
            }
            else
            {
                lang = eLANG.EN;
            }

            // Stored and flushed at once through Save, unlike the plain setters.
            PlayerPrefs.SetInt(KEY_LANG, (int)lang);
            Save();
        }
    }
    void InitSeason()
    {
        season = (eSEASON)GetInt(KEY_SEASON, (int)eSEASON.NONE);
        // The loop condition stops at the first season whose node (character 0, level 15, node i)
        // is mastered. If no such node is mastered, season stays NONE and Season() reports SPRING.
        for(int i=0; season == eSEASON.NONE && i < (int)eSEASON.MAX; i++)
        {
            if(IsMaster(0, 15, i))
            {
                SetSeason((eSEASON)i);
            }
        }
        season_cycle = GetInt(KEY_SEASON_CYCLE, 0);
    }
    
    public void SetOpening(eOPENING op)
    {
        opening = op;
        // Like the other setters, this writes PlayerPrefs without calling Save. The value reaches
        // disk on PlayerPrefs.Save or Unity's own flush on quit.
        PlayerPrefs.SetInt(KEY_OPENING, (int)opening);
    }

    public void SetVolume(int onoff)
    {
        volume = onoff;
        PlayerPrefs.SetInt(KEY_VOLUME, onoff);
    }

    public void SetReview(int onoff)
    {
        review = onoff;
        PlayerPrefs.SetInt(KEY_REVIEW, onoff);
    }

    public void SetRecommend(int onoff)
    {
        recommend = onoff;
        PlayerPrefs.SetInt(KEY_RECOMMEND, onoff);
    }

    public void SetLang(eLANG l)
    {
        lang = l;
        PlayerPrefs.SetInt(KEY_LANG, (int)lang);
    }

    // ミルク減らす
    public void DecreaseMilk()
    {
        // At 0, the call does nothing, not even a write. From 3, it goes to -2 and is clamped to
        // 0.
        if (milk > 0)
        {
            milk -= 5;
            if (milk < 0)
            {
                milk = 0;
            }
            PlayerPrefs.SetInt(KEY_MILK, milk);
        }
    }

    public void MilkRecoverDose()
    {
        milk += MILK_DOSE;
        if (milk > MILK_FULL)
        {
            milk = MILK_FULL;
        }
        PlayerPrefs.SetInt(KEY_MILK, milk);

    }

    // 満腹を回復
    public bool StomachRecover(eSON who, int bit)
    {
        bool result = false;
        // Clears only the given bit. For example, bitmap 0x0005 with bit 0 becomes 0x0004 and
        // returns false; then bit 2 brings it to 0 and returns true.
        stomach_bitmap[(int)who] &= ~(1 << bit);
        Log(stomach_bitmap[(int)who].ToString("x4") + " " + who.ToString());
        // The meter refills to STOMACH_FULL only when every bit is clear. The bitmap is stored
        // either way.
        if (stomach_bitmap[(int)who] == 0)
        {
            stomach[(int)who] = Data.STOMACH_FULL;
            PlayerPrefs.SetInt(KEY_STOMACH + (int)who, stomach[(int)who]);
            result = true;
        }
        PlayerPrefs.SetInt(KEY_STOMACH_RECOVER + (int)who, stomach_bitmap[(int)who]);
        return result;
    }

    // 満腹している？
    public bool IsStomach(eSON who, int bit)
    {
        // Tests the bit against the same bitmap that DecreaseStomach sets and StomachRecover
        // clears.
        return Utils.ChkBitmap(bit, stomach_bitmap[(int)who]);
    }

    // 満腹を減らす
    public void DecreaseStomach(eSON who)
    {
        // Each call lowers the meter by one, never below 0. While it stays at 0, every further
        // call sets the bits again, which ORing leaves unchanged.
        stomach[(int)who]--;
        if (stomach[(int)who] < 0)
        {
            stomach[(int)who] = 0;
        }
        if (stomach[(int)who] == 0)
        {
            // PIG, CHICK and DUCK get only bit 0. The others get one bit per born count; born 4,
            // for example, gives 0x000F. With born 0, no bit is set.
            if (who == eSON.PIG || who == eSON.CHICK || who == eSON.DUCK)
            {
                stomach_bitmap[(int)who] |= (1 << 0);
            }
            else
            {
                for (int i = 0; i < born[(int)who]; i++)
                {
                    stomach_bitmap[(int)who] |= (1 << i);
                }
            }
            Log(stomach_bitmap[(int)who].ToString("x4") + " " + who.ToString());
            PlayerPrefs.SetInt(KEY_STOMACH_RECOVER + (int)who, stomach_bitmap[(int)who]);
        }
        PlayerPrefs.SetInt(KEY_STOMACH + (int)who, stomach[(int)who]);
    }

    /* --------------------------------------------------------
                Interstitial
    */
    public void SetInterstitialCount(int count)
    {
        interstitial_count = count;
        PlayerPrefs.SetInt(KEY_INTERSTITIAL, interstitial_count);
    }

    // 眠り
    public void StartSleepy()
    {
        // 9 places sleepiness inside the range that Sleepy decrements; at 10, Sleepy does nothing.
        sleepiness = Data.NOT_SLEEPY - 1;
        PlayerPrefs.SetInt(KEY_SLEEPINESS, sleepiness);
    }
    public void Sleepy()
    {
        if (sleepiness < Data.NOT_SLEEPY && sleepiness > SLEEPY_LIMIT)
        {
            sleepiness--;
            PlayerPrefs.SetInt(KEY_SLEEPINESS, sleepiness);
        }
    }
    public void NotSleepy()
    {
        sleepiness = Data.NOT_SLEEPY;
        PlayerPrefs.SetInt(KEY_SLEEPINESS, sleepiness);
    }

    // 季節
    public void SetSeason(eSEASON s)
    {
        season = s;
        PlayerPrefs.SetInt(KEY_SEASON, (int)s);
    }
    public void SetSeasonCycle()
    {
        PlayerPrefs.SetInt(KEY_SEASON_CYCLE, season_cycle);
    }

    // プレゼントボックス
    public void SetPresentBox(eBOX box)
    {
        present_box[(int)box] = ON;
        // The key is KEY_PRESENT_BOX plus the box index, the same key Awake reads back.
        PlayerPrefs.SetInt(KEY_PRESENT_BOX + (int)box, ON);
     }
     
    // 幸福度
    public void AddHappyPoint(int add_point)
    {
        happy_point += add_point;
        if(happy_point > HAPPY_POINT_MAX)
        {
            happy_point = HAPPY_POINT_MAX;
        }
        PlayerPrefs.SetInt(KEY_HAPPY_POINT, happy_point);
    }
    public void SubHappyPoint(int del_point)
    {
        happy_point -= del_point;
        PlayerPrefs.SetInt(KEY_HAPPY_POINT, happy_point);
    }
    // 食べ物を解放
    public void EnableFood(eFOOD_TYPE food)
    {
        // The key is KEY_FOOD_ENABLE plus the food index, matching Awake's loop.
        int i = (int)food;
        food_enable[i] = ON;
        PlayerPrefs.SetInt(KEY_FOOD_ENABLE + i, ON);
    }

    // 前回の停止期間を読み込む
    public long ReadPauseTime()
    {
        long pause_time = 0;
        // When no pause time was stored, DateTime.Now.Ticks is returned, so the value equals the
        // current time. A stored value that is not a whole number makes Convert.ToInt64 throw.
        string same = PlayerPrefs.GetString(KEY_PAUSE_TIME);
        if (same != string.Empty)
        {
            pause_time = System.Convert.ToInt64(same);
            Log("valid pause_time=" + pause_time);
        }
        else
        {
            pause_time = System.DateTime.Now.Ticks;
            Log("first pause_time=" + pause_time);
        }
        return pause_time;
    }

    public void SetWelcomeBackGift(int happy)
    {
        welcome_back_gift = happy;
        PlayerPrefs.SetInt(KEY_WELCOME_BACK_GIFT, welcome_back_gift);
    }

    public void SetInterStitialGift(int happy)
    {
        interstitial_gift = happy;
        PlayerPrefs.SetInt(KEY_INTERSTITIAL_GIFT, interstitial_gift);
    }

    // 次の停止時間を書き込む
    public void WritePauseTime(long pause_time)
    {
        // Stored as a string because PlayerPrefs has no 64-bit integer setter; ReadPauseTime
        // parses it back with Convert.ToInt64.
        PlayerPrefs.SetString(KEY_PAUSE_TIME, pause_time.ToString());
    }

    // 永続化
    public void Save()
    {
        PlayerPrefs.Save();
    }

    public eSEASON Season()
    {
        return (season == eSEASON.NONE ? eSEASON.SPRING : season);
    }

    public void UpdateBorn(eSON son)
    {
        // Sums the mastered nodes of the character entries tied to the companion: node 0 of level
        // 0, plus every node of one later level. CHICK and DUCK also add a second character's node
        // 0. For example, PIG with node 0 mastered and 3 of level 15's nodes mastered gives 4. An
        // unmatched eSON leaves 0.
        int count = 0;

        if(son == eSON.PIG)  // PIG
        {
            count += update_born(1, 0, 1);
            count += update_born(1, 15, character[1].node[15].data.Length);
        }
        else 
        if(son == eSON.BUTTERFLY)  // BUTTERFLY
        {
            count += update_born(2, 0, 1);
            count += update_born(2, 2, character[2].node[2].data.Length);
        }
        else 
        if(son == eSON.CHICK)  // CHICK
        {
            count += update_born(3, 0, 1);
            count += update_born(4, 0, 1);
            count += update_born(4, 6, character[4].node[6].data.Length);
        }
        else
        if (son == eSON.DUCK)  // DUCK
        {
            count += update_born(6, 0, 1);
            count += update_born(7, 0, 1);
            count += update_born(7, 6, character[7].node[6].data.Length);
        }
        else
        if (son == eSON.RABBIT)  // RABBIT
        {
            count += update_born(5, 0, 1);
            count += update_born(5, 6, character[5].node[6].data.Length);
        }
        else
        if (son == eSON.PENGUIN)  // PENGUIN
        {
            count += update_born(8, 0, 1);
            count += update_born(8, 6, character[8].node[6].data.Length);
        }
        else
        if (son == eSON.BAMBI)  // BAMBI
        {
            count += update_born(9, 0, 1);
            count += update_born(9, 6, character[9].node[6].data.Length);
        }
        born[(int)son] = count;
    }
    private int update_born(int id, int lv, int nd_count)
    {
        int count = 0;

        // Counts nodes 0 to nd_count - 1 of one level, so nd_count 1 checks only node 0.
        for( int i=0; i<nd_count; i++)
        {
            if(IsMaster(id, lv, i))
            {
                count++;
            }
        }
        return count;
    }

    /*  --------------------------    */

    // 子豚を信用している
    public bool IsHibernation()
    {
        // Returns true when opening is OFF and node (0,0,0) is not mastered, or when opening is
        // any state other than OFF and START. START returns false, and so does OFF once that node
        // is mastered.
        if (opening == eOPENING.OFF)
        {
            if(!IsMaster(0, 0, 0))
            {
                return true;
            }
        }
        else
        if ( opening != eOPENING.START)
        {
            return true;
        }

        return false;
    }

    // f8のボタンは開いている
    public bool IsValidFoodButton()
    {
        // Same node as IsValidFood, but this check also requires the opening to be OFF.
        if (opening == eOPENING.OFF)
        {
            if (character[0].node[14].data[0].state == eSTATE.MASTER)
            {
                return true;
            }
        }
        return false;
    }

    // f8の食べ物またはボタンは開いている
    public bool IsValidFood()
    {
        if (character[0].node[14].data[0].state == eSTATE.MASTER)
        {
            return true;
        }

        return false;
    }

    // ツリーハウスが開いていて、しかもすべての季節クリアしていたらコレクションが解放される
    public bool IsValidCollection()
    {
        // Needs box T2 set ON and all four season nodes of character 0, level 15, mastered.
        if (present_box[(int)eBOX.T2] == ON && IsUnlockAllSeason())
        {
            return true;
        }
        return false;
    }

    // 入手条件を満たしていて、かつ、次に必要な条件数を満たしているか
    public bool IsMaster(int id, int lv, int node)
    {
        // No range checks: id, lv and node must index existing entries, or the array access
        // throws.
        if (character[id].node[lv].data[node].state == eSTATE.MASTER)
        {
            return true;
        }
        return false;
    }

    // すべての季節をプレイしたか
    public bool IsUnlockAllSeason()
    {
        // Checks nodes 0 to 3 of character 0, level 15, the same nodes InitSeason scans to pick a
        // season.
        for (int i = (int)Data.eSEASON.SPRING; i < (int)Data.eSEASON.MAX; i++)
        {
            if (character[0].node[15].data[i].state != eSTATE.MASTER)
            {
                return false;
            }
        }
        return true;
    }

    /* --------------------------------------------------------
                深層データを欺く
    */
    public void DebugForceSet(int id, int lv, int node, eSTATE state)
    {
        // Changes the state in memory only; nothing here writes PlayerPrefs.
        character[id].node[lv].data[node].state = state;
    }
    
    /* --------------------------------------------------------
                箱を開ける：デバッグ用
     */
    private void DebugBox()
    {
        // This and the other Debug helpers below set values in memory only, with no PlayerPrefs
        // writes.
        present_box[(int)eBOX.T1] = ON;
        present_box[(int)eBOX.T2] = ON;
        present_box[(int)eBOX.T3] = ON;
        present_box[(int)eBOX.T4] = ON;
        present_box[(int)eBOX.T5] = ON;
        present_box[(int)eBOX.T6] = ON;
        present_box[(int)eBOX.T7] = ON;
        present_box[(int)eBOX.T8] = ON;
        present_box[(int)eBOX.T9] = ON;
        present_box[(int)eBOX.T10] = ON;
    }

    /* --------------------------------------------------------
                生まれる：デバッグ用
    */
    private void DebugBorn()
    {
        born[(int)eSON.PIG] = 10;
        born[(int)eSON.BUTTERFLY] = 5;
        born[(int)eSON.CHICK] = 6;
        born[(int)eSON.DUCK] = 6;
        born[(int)eSON.RABBIT] = 4;
        born[(int)eSON.PENGUIN] = 7;
        born[(int)eSON.BAMBI] = 3;
    }

    /* --------------------------------------------------------
                食べ物を開く：デバッグ用
    */
    private void DebugFood()
    {
        food_enable[(int)eFOOD_TYPE.GRASS] = ON;
        food_enable[(int)eFOOD_TYPE.STRAWBERRY] = ON;
        food_enable[(int)eFOOD_TYPE.BAIT] = ON;
        food_enable[(int)eFOOD_TYPE.FISH] = ON;
        food_enable[(int)eFOOD_TYPE.ORANGE] = ON;
        food_enable[(int)eFOOD_TYPE.GRAPE] = ON;
        food_enable[(int)eFOOD_TYPE.APPLE] = ON;
    }

    /* --------------------------------------------------------
                解放しきる：デバッグ用
    */
    private void DebugMaster()
    {
        // Masters levels 0–13 of character 0, which leaves lv at 14 for that character's level,
        // then enables node 0 of six other characters. MasterAll afterwards marks every node of
        // characters 0–9 as MASTER.
        int lv = 0;
        // 子豚
        for (lv = 0; lv < 14; lv++)
        {
            for (int node = 0; node < character[0].node[lv].data.Length; node++)
            {
                character[0].node[lv].data[node].state = eSTATE.MASTER;
            }
        }

        character[0].level = lv;

        character[1].level = 1;
        character[1].node[0].data[0].state = eSTATE.ENABLED;

        character[2].level = 1;
        character[2].node[0].data[0].state = eSTATE.ENABLED;

        character[3].level = 1;
        character[3].node[0].data[0].state = eSTATE.ENABLED;

        character[5].level = 1;
        character[5].node[0].data[0].state = eSTATE.ENABLED;

        character[8].level = 1;
        character[8].node[0].data[0].state = eSTATE.ENABLED;

        character[9].level = 1;
        character[9].node[0].data[0].state = eSTATE.ENABLED;

        MasterAll();

        // 初期化
        InitCycleHappy();
    }
    
    // 全て解放する
    void MasterAll()
    {
        // Covers characters 0–9. Each ch.level starts at 1 and rises by one per level, ending at
        // node.Length + 1; 16 levels, for example, end at 17.
        for (int i = 0; i < 10; i++)
        {
            DataStatus.sCHARACTER ch = character[i];
            ch.level = 1;
            for (int lv = 0; lv < ch.node.Length; lv++)
            {
                DataStatus.sNODE nd = ch.node[lv];
                for (int node = 0; node < nd.data.Length; node++)
                {
                    nd.data[node].state = eSTATE.MASTER;
                }
                ch.level++;
            }
        }
    }
}
