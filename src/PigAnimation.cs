/*
 * Chooses frame ranges of SpriteStudio animations for a pig character and starts them playing.
 * Each public Set method builds an animation name from a direction index, for example "walk_" plus
 * dir+1. It then takes a start and end frame offset from static tables or constants, picks a rate
 * whose sign sets the playback direction, and passes all of this to the private AnimationPlay.
 * AnimationPlay forwards the call to Utils.AnimationPlay for whichever root it is given. Only for
 * the main _sprite does it record the animation number and range, and GetFrameNow reads that
 * record. A few Get methods expose the same frame arithmetic without playing, so callers can learn
 * a range or a duration first.
 */
using UnityEngine;

/// <summary>
/// The Log and gameObject members used further down are inherited through StateObject. Every Set
/// method takes the target root as a parameter, so the same call can be repeated for the body,
/// upper and shadow roots.
/// </summary>
public class PigAnimation : StateObject
{
    //--------------------------------------------------------------
    // メンバ変数
    protected Script_SpriteStudio_Root _upper_sprite = null;
    /// <summary>
    /// The main body root. AnimationPlay compares each passed root against this reference and
    /// updates the recorded frame state only when they are the same object. SetJumpTurn also logs
    /// only for this root.
    /// </summary>
    protected Script_SpriteStudio_Root _sprite = null;
    /// <summary>
    /// The shadow roots are never read by the Set methods, which work on whatever root they are
    /// handed; in this class only AnimationStop touches these two fields directly.
    /// </summary>
    protected Script_SpriteStudio_Root _shadow = null;
    protected Script_SpriteStudio_Root _upper_shadow = null;
    /// <summary>
    /// Nine facings laid out as a 3x3 grid in row-major order: rows UP, FRONT, DOWN and columns
    /// left, centre, right. The value is row*3 + column, so FRONT_R = 1*3 + 2 = 5. These values
    /// index the nine-entry frame tables below.
    /// </summary>
    public enum eFACE_DIR
    {
        UP_L,
        UP,
        UP_R,
        FRONT_L,
        FRONT,
        FRONT_R,
        DOWN_L,
        DOWN,
        DOWN_R,
        /// <summary>
        /// MAX is 9, the count of real facings, and IGNORE shares the same value. A test against
        /// MAX therefore also matches IGNORE, as GetWalkChgFrame relies on.
        /// </summary>
        MAX,
        IGNORE = MAX,

        /// <summary>
        /// Equal to the width of one row of the grid.
        /// </summary>
        CATEGORY = 3,        // カテゴリ分け

        // クラス内のみ
        L = UP_L,       // 左カテゴリ
        /// <summary>
        /// L, C and R reuse the first row's values 0, 1 and 2. A comparison such as face_dir ==
        /// eFACE_DIR.L is therefore the same as comparing against UP_L, which is how the sitting
        /// and lookin methods below test the left facing.
        /// </summary>
        C = UP,     // 真ん中カテゴリ
        R = UP_R,       // 右カテゴリ
    };
    /// <summary>
    /// IGNORE is 0 and the three poses are 1 to 3. SetParentWakeup passes IGNORE as the "from" pose
    /// so that neither NORMAL_1 branch of the sleep-to logic applies to it.
    /// </summary>
    public enum eSLEEP_POSE
    {
        IGNORE = 0,
        NORMAL_1,
        NORMAL_2,
        NORMAL_3,
    }

    public const int SLEEP_MAX = 8;
    /// <summary>
    /// Stays -1 until some animation has been played on _sprite, and GetFrameNow returns -1 while
    /// it is -1.
    /// </summary>
    protected int _animation_no = -1;
    /// <summary>
    /// Copies of the last start and end offsets passed for _sprite. The labels and the initial
    /// frame are not kept.
    /// </summary>
    protected int _start_frame = 0;
    protected int _end_frame = 0;

    /// <summary>
    /// Single entry point for starting playback. It forwards every argument unchanged to
    /// Utils.AnimationPlay and does nothing at all for a null root. All callers in this class pass
    /// null as LabelStart and "_start" as LabelEnd, so the two integers act as frame offsets
    /// measured from labels.
    /// </summary>
    private void AnimationPlay( Script_SpriteStudio_Root sprite, int No, int TimesPlay, int FrameInitial, float RateTime, Script_SpriteStudio_Root.PlayStyle KindStylePlay,
		string LabelStart, int FrameOffsetStart, string LabelEnd, int FrameOffsetEnd )
    {
        if (sprite != null)
        {
            Utils.AnimationPlay(sprite, No, TimesPlay, FrameInitial, RateTime, KindStylePlay,
                                         LabelStart, FrameOffsetStart, LabelEnd, FrameOffsetEnd);

            // A reference comparison. Upper and shadow roots receive the same calls but must not
            // overwrite the range recorded for the body.
            if (sprite == _sprite)
            {
                _animation_no = No;
                _start_frame = FrameOffsetStart;
                _end_frame = FrameOffsetEnd;
            }
        }
    }

    /// <summary>
    /// Stops all four roots in turn. Unlike AnimationPlay it has no null check, so each of the four
    /// fields has to be assigned before this is called.
    /// </summary>
    protected void AnimationStop()
    {
        _upper_sprite.AnimationStop();
        _sprite.AnimationStop();
        _upper_shadow.AnimationStop();
        _shadow.AnimationStop();
    }

    /// <summary>
    /// Start offsets of the walk cycle, indexed by (int)eFACE_DIR. Each pairs with the same index
    /// in _gWALK_E and the blocks are 15 frames apart, so index 4 (FRONT) runs 15..28.
    /// </summary>
    static private readonly int[] _gWALK_S = new int[]
    {
        90,     // 左向き
        105,    // 上
        120,    // 右向き
        0,      // ↖
        15,     // 前
        30,     // ↗
        45,     // ↙
        60,     // 下
        75,     // ↘
    };
    /// <summary>
    /// End offsets matching _gWALK_S. SetWalk subtracts its end_minus_frame argument from these
    /// values to shorten the cycle.
    /// </summary>
    static private readonly int[] _gWALK_E = new int[]
    {
        103,    // 左向き
        118,    // 上
        133,    // 右向き
        13,     // ↖
        28,     // 前
        43,     // ↗
        58,     // ↙
        73,     // 下
        88,     // ↘
    };


    // 歩き方向変更時のモーションの場所(開始,終了)
    public static readonly int[,] _gWALK_CHG_S = new int[,]
    {
        { 0,    135 , 0, 143, 139,  0, 147,  0,  0},    // 左向き
        {152,    0, 156,  0, 160,  0,  0, 164,  0},     // 上
        {0,    169,  0,  0, 173, 177,  0,  0, 181},     // 右向き
        {186,    0,  0,  0, 194,  0, 190,  0,  0},      // ↖
        {198, 202, 206, 210,  0, 214, 218, 222, 226},   // 前
        {0,      0, 230,  0, 238,  0,  0,  0, 234},     // ↗
        {254,    0,  0, 250, 246,  0,  0, 242, 275},        // ↙
        {0,    271,  0,  0, 267,  0, 259,  0, 263},     // 下
        {0,      0, 288,  0, 280,284,  0, 276,  0},     // ↘
    };

    /// <summary>
    /// Row is the facing turned from and column the facing turned to, both as eFACE_DIR values, and
    /// the cell pairs with the same cell of _gWALK_CHG_S. For example, from FRONT (4) to UP (1)
    /// gives 202 from the start table and 204 from this one. Cells that hold 0 hold 0 in both
    /// tables, so such a pair plays the range 0..0.
    /// </summary>
    static private readonly int[,] _gWALK_CHG_E = new int[,]
    {
        { 0,    139, 0, 145, 141,  0, 150,  0,  0},     // 左向き
        {154,    0, 158,  0, 162,  0,  0, 167,  0},     // 上
        {0,    171,  0,  0, 175, 179,  0,  0, 184},     // 右向き
        {188,    0,  0,  0, 196,  0, 192,  0,  0},      // ↖
        {200, 204, 208, 212,  0, 216, 220, 224, 228},   // 前
        {0,      0, 232,  0, 240,  0,  0,  0, 236},     // ↗
        {257,    0,  0, 252, 248,  0,  0, 244, 280},        // ↙
        {0,    271,  0,  0, 269,  0, 261,  0, 265},     // 下
        {0,      0, 291,  0, 282,286,  0, 278,  0},     // ↘
    };
    /// <summary>歩きアニメーションをセット</summary>
    public void SetWalk(Script_SpriteStudio_Root sprite, int initial_frame, int end_minus_frame, ExObject.eDIR dir,
        eFACE_DIR face_dir, float speed, int count = int.MaxValue)
    {
        // The clip name carries the body direction, so a dir whose value is 2 selects "walk_3".
        // The frame range inside that clip is chosen separately from face_dir.
        int anim_no = Utils.AnimationNo(sprite, "walk_" + ((int)dir + 1));
        int end_frame = 0;
        int start_frame = 0;
        // end_minus_frame trims only the end of the cycle. With face FRONT and 2 the range becomes
        // 15..26 instead of 15..28. initial_frame is passed through so a caller can resume partway
        // into the cycle.
        end_frame = _gWALK_E[(int)face_dir] - end_minus_frame;
        start_frame = _gWALK_S[(int)face_dir];
        // NO_CHANGE style, with count as the play count; count defaults to int.MaxValue.
        AnimationPlay(sprite, anim_no, count, initial_frame, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", end_frame);
    }

    /// <summary>
    /// Plays the transition clip between two facings using NORMAL style, starting at initial frame
    /// 0 of the range.
    /// </summary>
    public void SetWalkChg(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR from, eFACE_DIR to, float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "walk_" + ((int)dir + 1));

        int f = (int)from;
        int t = (int)to;
        float speed_tmp = speed;
        // Unlike SetRunChg and SetStayChg there is no reversal fallback here. Every [from, to]
        // pair is read directly, so a pair whose cells are 0 plays the range 0..0.
        int end_frame = _gWALK_CHG_E[f, t];
        int start_frame = _gWALK_CHG_S[f, t];
        AnimationPlay( sprite, anim_no, count, 0, speed_tmp, 
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null,
            start_frame, "_start", end_frame);
    }

    /// <summary>歩き方向変更時の必要フレーム数(speed=1.0の時)</summary>
    public int GetWalkChgFrame(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR from, eFACE_DIR to)
    {
        int f = (int)from;
        int t = (int)to;

        // MAX and IGNORE share the value 9, so either one returns 0 before the table access; the
        // table has only nine columns, 0..8.
        if (to == eFACE_DIR.MAX)
        {
            return 0;
        }

        // The +1 makes the count inclusive. FRONT to UP gives 204 + 1 - 202 = 3 frames, and a pair
        // stored as 0..0 gives 1. The value assumes a rate of 1.0, so a caller playing at another
        // speed has to scale it.
        int end_frame = _gWALK_CHG_E[f, t] + 1;
        int start_frame = _gWALK_CHG_S[f, t];

        return end_frame - start_frame;
    }

    /// <summary>
    /// Run cycle starts per eFACE_DIR. The bottom-row entries repeat the middle-row ones, so DOWN
    /// and FRONT both use 7..12 and DOWN_R and FRONT_R both use 14..19.
    /// </summary>
    static private readonly int[] _gRUN_S = new int[]
    {
        21,     // 左向き
        28,     // 上
        35,     // 右向き
        0,      // ↖
        7,     // 前
        14,     // ↗
        0,     // ↙
        7,     // 下
        14,     // ↘
    };
    /// <summary>
    /// Each run range is six frames, for example 21..26 for index 0.
    /// </summary>
    static private readonly int[] _gRUN_E = new int[]
    {
        26,    // 左向き
        33,    // 上
        40,    // 右向き
        5,     // ↖
        12,     // 前
        19,     // ↗
        5,     // ↙
        12,     // 下
        19,     // ↘
    };
    /// <summary>
    /// Only the upper triangle is filled. Cells with from &lt;= to hold real offsets or 0, and
    /// cells below the diagonal hold -1, which SetRunChg treats as "swap and play backward". The
    /// table is 6 by 6, so only eFACE_DIR values 0..5 can index it.
    /// </summary>
    public static readonly int[,] _gRUN_CHG_S = new int[,]
    {
        { 0,      42,   0, 49, 56, 0},    // 左向き
        { -1,      0,  63, 70, 77, 84},    // 上
        { -1,     -1,   0,  0, 91, 98},     // 右向き
        { -1,     -1,  -1,  0,105,  0},     // ↖
        { -1,     -1,  -1, -1,  0,112},    // 前
        { -1,     -1,  -1, -1, -1,  0},     // ↗
    };

    /// <summary>
    /// End offsets for the same cells as _gRUN_CHG_S. For example [1,2] covers 63..68.
    /// </summary>
    static private readonly int[,] _gRUN_CHG_E = new int[,]
    {
        { 0,       47,  0, 54, 61, 0},    // 左向き
        { -1,      0,  68, 75, 82, 89},     // 上
        { -1,     -1,   0,  0, 96,103},     // 右向き
        { -1,     -1,  -1,  0,110,  0},     // ↖
        { -1,     -1,  -1, -1,  0,117},    // 前
        { -1,     -1,  -1, -1, -1,  0},     // ↗
    };
    /// <summary>走りのアニメーションをセット</summary>
    public void SetRun(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, float speed, int count = int.MaxValue)
    {
        // Same lookup as SetWalk but on the "run_" clip, with the full range and initial frame 0.
        // Face UP_R plays 35..40.
        int anim_no = Utils.AnimationNo(sprite, "run_" + ((int)dir + 1));
        int end_frame = 0;
        int start_frame = 0;
        end_frame = _gRUN_E[(int)face_dir];
        start_frame = _gRUN_S[(int)face_dir];
        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", end_frame);
    }

    /// <summary>走り方向変更のアニメーションをセット</summary>
    public void SetRunChg(Script_SpriteStudio_Root sprite, ExObject.eDIR dir,
        eFACE_DIR from, eFACE_DIR to, float speed, int count = int.MaxValue)
    {
        // Transition between two facings while running. It reuses the "run_" clip chosen by dir
        // and selects the turn frames from the triangular tables.
        int anim_no = Utils.AnimationNo(sprite, "run_" + ((int)dir + 1));

        int f = (int)from;
        int t = (int)to;
        float speed_tmp = speed;
        // A pair below the diagonal is read from its mirror cell and played with the rate negated.
        // From FRONT (4) to UP (1), [4,1] is -1, so [1,4] = 77..82 is used and runs backward.
        if (_gRUN_CHG_S[f, t] == -1)
        {
            f = (int)to;
            t = (int)from;
            speed_tmp *= -1.0f;
        }
        int initial_frame = 0;
        int end_frame = _gRUN_CHG_E[f, t];
        int start_frame = _gRUN_CHG_S[f, t];

        // ジャストのズレ問題調整
        if (_gRUN_CHG_S[(int)from, (int)to] == -1)
        {
            // The test reads the original, unswapped pair, so this one-frame shift applies only to
            // reversed playback. The FRONT-to-UP example therefore plays 78..83 backward.
            end_frame++;
            start_frame++;
        }

        // The initial frame stays 0 even when the rate is negative, unlike the rolling and sitting
        // methods, which start reversed playback from the far end.
        AnimationPlay(sprite, anim_no, count, initial_frame, speed_tmp,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null,
            start_frame, "_start", end_frame);
    }

    // 方向:初期座標
    static private readonly int[] _RUN_TURN_S = new int[]
    {
        21,     // 左向き
        14,     // 上
        49,     // 右向き
        7,      // ↖
        0,      // 前
        35,     // ↗
        7,      // ↙
        0,      //  下
        35,     // ↘
    };

    // 方向:終了座標
    static private readonly int[] _RUN_TURN_E = new int[]
    {
        26,     //  左向き
        19,     //  上
        54,     //  右向き
        12,      // ↖
        5,      // 前
        40,     // ↗
        12,     // ↙
        5,      // 下
        40,     // ↘
    };

    // 方向:初期座標
    static private readonly int[] _RUN_TURN_5_TO_3_S = new int[]
    {
        39,     // 左向き
        26,     // 上
        73,     // 右向き
        13,      // ↖
        0,      // 前
        59,     // ↗
        13,     // ↙
        0,      //  下
        59,     // ↘
    };

    // 方向:終了座標
    static private readonly int[] _RUN_TURN_5_TO_3_E = new int[]
    {
        50,     //  左向き
        37,     //  上
        78,     //  右向き
        24,      // ↖
        11,      // 前
        64,     // ↗
        24,     // ↙
        11,      // 下
        64,     // ↘
    };
    /// <summary>
    /// Indexed by (int)eDIR of the direction turned from. A turn counts as reversed when its target
    /// equals this entry. The table has seven entries, so from must map to 0..6. An entry of IGNORE
    /// matches only a target that is itself IGNORE.
    /// </summary>
    static private readonly ExObject.eDIR[] _TURN_REVERSE_DIR = new ExObject.eDIR[]
    {
        ExObject.eDIR.HORIZONTAL_UPWARD,
        ExObject.eDIR.IGNORE,
        ExObject.eDIR.DIAGONAL_DOWNWARD,
        ExObject.eDIR.IGNORE,
        ExObject.eDIR.DOWNWARD_SIDE,
        ExObject.eDIR.HORIZONTAL,
        ExObject.eDIR.DOWNWARD,
    };

    /// <summary>
    /// Reverse-turn shifts used by GetTurnFrameVar: 78 normally, and 120 when turning from
    /// DIAGONAL_DOWNWARD.
    /// </summary>
    private const int _REVERSE_OFFSET = 78;
    private const int _REVERSE_OFFSET_5_TO_3 = 120;
    /// <summary>走り方向変更のアニメーションをセット</summary>
    public Vector2 GetRunTurnFrameVar(ExObject.eDIR from, ExObject.eDIR to, ExObject.eSIDE side, eFACE_DIR face_dir)
    {
        // Returns the chosen range as a Vector2, with x as start and y as end, so SetRunTurn and
        // other callers can share the lookup. The floats hold whole numbers, which SetRunTurn
        // casts back to int.
        int start = 0;
        int end = 0;

        // 下方向の場合はフレームの使い方を変える
        if (from == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            // Turning from DIAGONAL_DOWNWARD switches to the 5_TO_3 tables when the target is
            // HORIZONTAL or the face is in the right column (UP_R, FRONT_R, DOWN_R). Face DOWN_R
            // then gives 59..64 instead of 35..40.
            if (to == ExObject.eDIR.HORIZONTAL || face_dir == eFACE_DIR.DOWN_R || face_dir == eFACE_DIR.FRONT_R || face_dir == eFACE_DIR.UP_R)
            {
                start = _RUN_TURN_5_TO_3_S[(int)face_dir];
                end = _RUN_TURN_5_TO_3_E[(int)face_dir];
            }
            else
            {
                start = _RUN_TURN_S[(int)face_dir];
                end = _RUN_TURN_E[(int)face_dir];
            }
        }
        else
        {
            // Every other source direction reads the plain tables, for example face UP gives
            // 14..19.
            start = _RUN_TURN_S[(int)face_dir];
            end = _RUN_TURN_E[(int)face_dir];
        }
        // 真ん中の場合は少しフレームをずらす
        if (face_dir == eFACE_DIR.DOWN || face_dir == eFACE_DIR.FRONT || face_dir == eFACE_DIR.UP)
        {
            // 逆方向
            if (from == ExObject.eDIR.DOWNWARD && side == ExObject.eSIDE.RIGHT ||
                    (from == ExObject.eDIR.UPWARD && side == ExObject.eSIDE.LEFT) ||
                    _TURN_REVERSE_DIR[(int)from] == to)
            {
                // 逆方向オフセット あんまり個性的でない動きになったため調整
                if (from == ExObject.eDIR.DIAGONAL_DOWNWARD)
                {
                    // Centre-column faces (UP, FRONT, DOWN) whose turn passes the reverse test get
                    // their whole range shifted. From DIAGONAL_DOWNWARD the shift is 52, so face
                    // FRONT with the 5_TO_3 table goes from 0..11 to 52..63.
                    start += _RUN_REVERSE_5_TO_3_OFFSET;
                    end += _RUN_REVERSE_5_TO_3_OFFSET;
                }
                else
                {
                    // Other reverse turns shift by 28. Because && binds tighter than ||, the test
                    // reads: (from DOWNWARD and side RIGHT) or (from UPWARD and side LEFT) or a
                    // match in _TURN_REVERSE_DIR. Face FRONT, from DOWNWARD, side RIGHT turns 0..5
                    // into 28..33.
                    start += _RUN_REVERSE_OFFSET;
                    end += _RUN_REVERSE_OFFSET;
                }
            }
        }
        // Faces outside the centre column, and centre faces that fail the reverse test, return the
        // table range unchanged.
        return new Vector2(start, end);
    }
    // 走り急停止　方向:初期座標
    private const int _RUN_REVERSE_5_TO_3_OFFSET = 52;
    /// <summary>
    /// This constant is also used as a plain frame number outside run turns: SetDashChg uses it as
    /// an end frame and SetStartFeedType uses it as a base start.
    /// </summary>
    private const int _RUN_REVERSE_OFFSET = 28;

    /// <summary>走りターンのアニメーションをセット</summary>
    public void SetRunTurn(Script_SpriteStudio_Root sprite, ExObject.eDIR from, ExObject.eDIR to, ExObject.eSIDE side, eFACE_DIR face_dir, float speed)
    {
        // The clip is chosen by the direction turned from ("run_turn_" + from+1), while to and
        // side only affect the frame range.
        int anim_no = Utils.AnimationNo(sprite, "run_turn_" + ((int)from + 1));

        Vector2 start_end = GetRunTurnFrameVar(from, to, side, face_dir);

        // Played once with NO_CHANGE. The Vector2 components are cast back to the integer offsets
        // they were built from.
        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null,
            (int)start_end.x, "_start", (int)start_end.y);
    }
    /// <summary>
    /// Dash starts depend only on the grid column: every left face starts at 0, every centre face
    /// at 6 and every right face at 12. Each range spans five frames, for example 0..4.
    /// </summary>
    static private readonly int[] _gDASH_S = new int[]
    {
        0,     // 左向き
        6,     // 上
        12,     // 右向き
        0,      // ↖
        6,     // 前
        12,     // ↗
        0,      // ↙
        6,     // 下
        12,     // ↘
    };
    static private readonly int[] _gDASH_E = new int[]
    {
        4,    // 左向き
        10,    // 上
        16,    // 右向き
        4,     // ↖
        10,     // 前
        16,     // ↗
        4,     // ↙
        10,     // 下
        16,     // ↘
    };
    /// <summary>ダッシュのアニメーションをセット</summary>
    public void SetDash(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, float speed, int count = int.MaxValue)
    {
        // Uses the same "run_" clip as SetRun but the separate dash ranges. Face FRONT_R plays
        // 12..16.
        int anim_no = Utils.AnimationNo(sprite, "run_" + ((int)dir + 1));
        int end_frame = 0;
        int start_frame = 0;
        end_frame = _gDASH_E[(int)face_dir];
        start_frame = _gDASH_S[(int)face_dir];
        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", end_frame);
    }
    /// <summary>ダッシュ(角度変化込み)のアニメーションをセット</summary>
    public void SetDashChg(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir,
        eFACE_DIR to_face_dir, float speed, int count = int.MaxValue)
    {
        // Dash transition with a default range of 18..22 in the "run_" clip.
        int anim_no = Utils.AnimationNo(sprite, "run_" + ((int)dir + 1));
        int start = 18;
        int end = 22;

        // 後ろ向き用に調整
        if (to_face_dir == eFACE_DIR.FRONT_R || face_dir == eFACE_DIR.FRONT_R)
        {
            // If either facing is FRONT_R, the range becomes 24..28. _gTURN_CHILD_R and
            // _RUN_REVERSE_OFFSET are used here only as those two numbers.
            start = _gTURN_CHILD_R;
            end = _RUN_REVERSE_OFFSET;
        }
        // 正面の場合は１からスタート
        if (to_face_dir == eFACE_DIR.FRONT)
        {
            // A FRONT target moves the range one frame later and reverses it. From FRONT_R to
            // FRONT plays 25..29 backward, and from any other face to FRONT plays 19..23 backward,
            // both with initial frame 0.
            start += 1;
            end += 1;
            speed *= -1.0f;
        }

        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start, "_start", end);
    }
    /// <summary>
    /// Used as the UP_R shift in SetTurn and as the section width in GetFeedTypeOffset, where index
    /// 3 gives offset 99.
    /// </summary>
    const int _gTURN_R = 33;
    /// <summary>
    /// Used as the UP_R shift in SetLittlePigTurn, as the start frame in SetDashChg and as an end
    /// frame in SetStartFeed.
    /// </summary>
    const int _gTURN_CHILD_R = 24;

    /// <summary>ダッシュターンのアニメーションをセット</summary>
    public void SetDashTurn(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "run_" + ((int)dir + 1));

        // Only two results of Utils.GetFaceDir are handled. L (the same value as UP_L) keeps start
        // 31 and UP_R moves it to 37. Any other result is logged with the object's name but still
        // plays from 31.
        eFACE_DIR turn_dir = Utils.GetFaceDir(face_dir);
        int start = 31;
        if (turn_dir == eFACE_DIR.L)
        {
        }
        else if (turn_dir == eFACE_DIR.UP_R)
        {
            start = 37;
        }
        else
        {
            Utils.Log(gameObject.name + " : SetDashTurn ELLIGAL --- " + dir + " " + face_dir);
        }
        
        // A four-frame range: 31..34 or 37..40, played once.
        int end = start+3;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start, "_start", end);
    }
    /// <summary>
    /// Indexed by (int)ExObject.eDIR, not by eFACE_DIR. The seven blocks are seven frames long and
    /// adjacent, so index i covers 7*i..7*i+6.
    /// </summary>
    static private readonly int[] _gSLEEP_S = new int[]
    {
        0,     // 左向き
        7,     // 上
        14,     // 右向き
        21,      // ↖
        28,     // 前
        35,     // ↗
        42,     // ↙
    };
    static private readonly int[] _gSLEEP_E = new int[]
    {
        6,    // 左向き
        13,    // 上
        20,    // 右向き
        27,     // ↖
        34,     // 前
        41,     // ↗
        48,     // ↙
    };
    // 寝ているアニメーションをセット
    public void SetParentSleep(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eSLEEP_POSE pose, float speed, int count = int.MaxValue)
    {
        // Plays a sleeping loop from the "sleep" clip. The block is chosen by dir and the pose
        // picks one of two copies.
        int anim_no = Utils.AnimationNo(sprite, "sleep");

        int start_frame = _gSLEEP_S[(int)dir];
        int end_frame = _gSLEEP_E[(int)dir];

        if (pose == eSLEEP_POSE.NORMAL_2)
        {
            // NORMAL_2 shifts by the span of the whole table, 48 - 0 + 1 = 49, so dir index 1
            // plays 56..62 instead of 7..13. NORMAL_1, NORMAL_3 and IGNORE all use the unshifted
            // block.
            start_frame += (_gSLEEP_E[_gSLEEP_E.Length - 1] - _gSLEEP_S[0] + 1);
            end_frame += (_gSLEEP_E[_gSLEEP_E.Length - 1] - _gSLEEP_S[0] + 1);
        }
        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", end_frame);
    }

    /// <summary>
    /// Equal to the literal 5 that GetSleepToFrame and SetParentSleepTo use to split each block.
    /// </summary>
    private const int _gSLEEP_TO_1 = 5;
    /// <summary>
    /// Twelve-frame blocks per dir: index i covers 12*i..12*i+11.
    /// </summary>
    static private readonly int[] _gSLEEP_TO_S = new int[]
    {
        // index は down フレーム分多い
        0,     // 左向き
        12,     // 上
        24,     // 右向き
        36,      // ↖
        48,     // 前
        60,     // ↗
        72,     // ↙
    };
    static private readonly int[] _gSLEEP_TO_E = new int[]
    {
        11,    // 左向き
        23,    // 上
        35,    // 右向き
        47,     // ↖　横から横
        59,     // 前
        71,     // ↗
        83,     // ↙
    };
    /// <summary>
    /// Splits each twelve-frame block. Going to NORMAL_1 uses the first six frames
    /// (start..start+5). Coming from NORMAL_1 uses start+5..end, so both halves share frame
    /// start+5. Any other pair uses the whole block. The "to" test is checked first, so it wins
    /// when both poses are NORMAL_1. Dir index 2 gives 24..29, 29..35 or 24..35.
    /// </summary>
    private void GetSleepToFrame(ExObject.eDIR dir, eSLEEP_POSE from, eSLEEP_POSE to, out int sta_frame, out int end_frame)
    {
        sta_frame = 0;
        end_frame = 0;

        // down の場合
        if (to == eSLEEP_POSE.NORMAL_1)
        {
            sta_frame = _gSLEEP_TO_S[(int)dir];
            end_frame = sta_frame + 5;
        }
        // down から起き上がる場合は半分
        else if (from == eSLEEP_POSE.NORMAL_1)
        {
            sta_frame = _gSLEEP_TO_S[(int)dir] + 5;
            end_frame = _gSLEEP_TO_E[(int)dir];
        }
        else
        {
            sta_frame = _gSLEEP_TO_S[(int)dir];
            end_frame = _gSLEEP_TO_E[(int)dir];
        }
    }

    /// <summary>寝ているアニメーションをセット</summary>
    public void SetParentSleepTo(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eSLEEP_POSE from, eSLEEP_POSE to, float speed)
    {
        // One-shot transition between sleep poses in the "sleep_to" clip.
        int anim_no = Utils.AnimationNo(sprite, "sleep_to");

        int start_frame = 0;
        int end_frame = 0;

        int extra_frame = 0;
        GetSleepToFrame(dir, from, to, out start_frame, out end_frame);

        #region 増えたり減ったりのフレーム数を無視するプログラム
        // down の場合
        if (to == eSLEEP_POSE.NORMAL_1)
        {
            // Going down to NORMAL_1 plays only the first six frames of the block, for example
            // 24..29 for dir index 2.
            start_frame = _gSLEEP_TO_S[(int)dir];
            end_frame = start_frame + 5;
        }
        // down から起き上がる場合は半分
        else if (from == eSLEEP_POSE.NORMAL_1)
        {
            start_frame = _gSLEEP_TO_S[(int)dir];
            end_frame = _gSLEEP_TO_E[(int)dir];
            // Coming up from NORMAL_1 keeps the full block but starts playback five frames in,
            // measured from the range start as elsewhere in this class. Dir index 2 plays 24..35
            // beginning at 29, the same point GetSleepToFrame uses as its start.
            extra_frame = 5;    // fullのframe数が使用
        }
        else
        {
            start_frame = _gSLEEP_TO_S[(int)dir];
            end_frame = _gSLEEP_TO_E[(int)dir];
        }
        #endregion
        // Played once; extra_frame is non-zero only in the "from NORMAL_1" case.
        AnimationPlay(sprite, anim_no, 1, extra_frame, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", end_frame);
    }
    /// <summary>(親ブタのみのため関数化)起きてからのアニメに変更</summary>
    public void SetParentWakeup(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eSLEEP_POSE to, float speed)
    {
        // Reuses SetParentSleepTo with from set to IGNORE and the rate negated. The range is the
        // full block, or its first six frames when to is NORMAL_1, played backward with initial
        // frame 0.
        SetParentSleepTo(sprite, dir, eSLEEP_POSE.IGNORE, to, speed * -1.0f);
    }
    /// <summary>給餌のアニメーションをセット</summary>
    public void SetParentFeed(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "sleep");

        // Nine-frame steps from 140 in the "sleep" clip, each eight frames long. Dir index 3 plays
        // 167..174.
        int start_frame = 140 + ((int)dir * 9);
        int end_frame = start_frame + 7;

        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", end_frame);
    }
    /// <summary>給餌トラブルアニメーションをセット</summary>
    public void SetParentFeedTroubleStart(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "sleep");

        // Five-frame blocks from 98. Dir index 2 plays 108..112 once.
        int start_frame = 98 + ((int)dir * 5);
        int end_frame = start_frame + 4;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", end_frame);
    }
    public void SetParentFeedTrouble(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "sleep");

        // Holds the last frame of the matching Start block, with start = end = 102 + 5*dir, for
        // six plays.
        int start_frame = 98 + ((int)dir * 5)+4;
        AnimationPlay(sprite, anim_no, 6, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", start_frame);
    }
    /// <summary>給餌トラブルアニメーションをセット</summary>
    public void SetParentFeedTroubleEnd(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "sleep");

        // Same block as SetParentFeedTroubleStart, played backward from initial offset 4, that is
        // from its last frame back to its first.
        int start_frame = 98 + ((int)dir * 5);
        int end_frame = start_frame + 4;

        AnimationPlay(sprite, anim_no, 1, end_frame - start_frame, -1.0f * speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", end_frame);
    }
    // 寝ているアニメーションをセット
    static private readonly int[] _gSLEEP_CHILD_S = new int[]
    {
        0,      // 左向き
        21,     // 上
        42,     // 右
        63,     // ↖
        84,     // 前
        105,    // ↗
        126,    // ↙
    };
    /// <summary>
    /// Child sleep blocks begin 21 frames apart, but each table entry spans only seven frames
    /// (0..6, 21..27). The remaining frames of each block are reached by the pose offsets in
    /// SetLittlePigSleep.
    /// </summary>
    static private readonly int[] _gSLEEP_CHILD_E = new int[]
    {
        6,      // 左向き
        27,     // 上
        48,     // 右
        69,     // ↖
        90,     // 前
        111,    // ↗
        132,    // ↙
    };

    // 寝ているアニメーションをセット
    public void SetLittlePigSleep(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eSLEEP_POSE pose, float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "sleep");

        int start_frame = _gSLEEP_CHILD_S[(int)dir];
        int end_frame = _gSLEEP_CHILD_E[(int)dir];

        // offset is the width of one block: 132 - 126 + 1 = 7. The index is 6 because _gSLEEP_S
        // also has seven entries. NORMAL_2 adds 7 and NORMAL_3 adds 14, so dir index 1 plays
        // 21..27, 28..34 or 35..41.
        int offset = (_gSLEEP_CHILD_E[_gSLEEP_CHILD_E.Length - 1] - _gSLEEP_CHILD_S[_gSLEEP_S.Length - 1] + 1);
        if (pose == eSLEEP_POSE.NORMAL_2)
        {
            start_frame += offset;
            end_frame += offset;
        }
        else if (pose == eSLEEP_POSE.NORMAL_3)
        {
            start_frame += (offset * 2);
            end_frame += (offset * 2);
        }
        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", end_frame);
    }

    /// <summary>
    /// Child sleep_to blocks begin 15 frames apart, and each entry spans five frames.
    /// </summary>
    static private readonly int[] _gSLEEP_CHILD_TO_S = new int[]
    {
        0,      // 左向き
        15,     // 上
        30,     // 右
        45,     // ↖
        60,     // 前
        75,     // ↗
        90,     // ↙
    };
    static private readonly int[] _gSLEEP_CHILD_TO_E = new int[]
    {
         4,     // 左向き
        19,     // 上
        34,     // 右
        49,     // ↖
        64,     // 前
        79,     // ↗
        94,     // ↙
    };

    // 寝ているアニメーションをセット
    public void SetLittlePigSleepTo(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eSLEEP_POSE pose, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "sleep_to");
        int start_frame = _gSLEEP_CHILD_TO_S[(int)dir];
        int end_frame = _gSLEEP_CHILD_TO_E[(int)dir];
        // One block is 94 - 90 + 1 = 5 frames wide. NORMAL_2 adds 5 and NORMAL_3 adds 10, so dir
        // index 2 plays 30..34, 35..39 or 40..44.
        int offset = (_gSLEEP_CHILD_TO_E[_gSLEEP_CHILD_TO_E.Length - 1] - _gSLEEP_CHILD_TO_S[_gSLEEP_CHILD_TO_E.Length - 1] + 1);
        if (pose == eSLEEP_POSE.NORMAL_2)
        {
            start_frame += offset;
            end_frame += offset;
        }
        else if (pose == eSLEEP_POSE.NORMAL_3)
        {
            start_frame += (offset * 2);
            end_frame += (offset * 2);
        }
        // Played once at the caller's rate. SetLittlePigWakeup relies on this and only flips the
        // sign.
        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", end_frame);
    }

    // 起き上がる
    public void SetLittlePigWakeup(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eSLEEP_POSE pose, float speed)
    {
        // Same pose range as SetLittlePigSleepTo with the rate negated. The initial frame stays 0.
        SetLittlePigSleepTo(sprite, dir, pose, speed * -1.0f);
    }

    // 方向:初期座標
    static private readonly int[] _TURN_S = new int[]
    {
        67,     // 左向き
        52,     // 上
        145,     // 右向き
        15,      // ↖
        0,      // 前
        94,     // ↗
        41,     // ↙
        26,      //  下
        119,     // ↘
    };

    // 方向:終了座標
    static private readonly int[] _TURN_E = new int[]
    {
        76,     //  左向き
        65,     //  上
        154,     //  右向き
        24,      // ↖
        13,      // 前
        102,     // ↗
        50,     // ↙
        39,      // 下
        128,     // ↘
    };

    // 方向:初期座標
    static private readonly int[] _TURN_5_TO_3_S = new int[]
    {
        100,     // 左向き
        80,     // 上
        187,     // 右向き
        20,      // ↖
        0,      // 前
        135,     // ↗
        60,     // ↙
        40,      //  下
        161,     // ↘
    };

    // 方向:終了座標
    static private readonly int[] _TURN_5_TO_3_E = new int[]
    {
        118,     //  左向き
        98,     //  上
        196,     //  右向き
        38,      // ↖
        18,      // 前
        144,     // ↗
        78,     // ↙
        58,      // 下
        170,     // ↘
    };


    // 方向:初期座標
    static private readonly int[] _TURN__S = new int[]
    {
        0,     // 左向き
        11,     // 上
        22,     // 右向き
    };

    // 方向:終了座標
    static private readonly int[] _TURN__E = new int[]
    {
        9,     //  左向き
        20,     //  上
        31,     //  右向き
    };
    // 方向:初期座標
    static private readonly int[] _TURN_3to5_S = new int[]
    {
        33,     // 左向き
        48,     // 上
        63,     // 右向き
    };

    // 方向:終了座標
    static private readonly int[] _TURN_3to5_E = new int[]
    {
        46,     //  左向き
        61,     //  上
        76,     //  右向き
    };
    // 方向:初期座標
    static private readonly int[] _TURN_5to3_S = new int[]
    {
        0,     // 左向き
        20,     // 上
        40,     // 右向き
    };

    // 方向:終了座標
    static private readonly int[] _TURN_5to3_E = new int[]
    {
        18,     //  左向き
        38,     //  上
        58,     //  右向き
    };
    /// <summary>
    /// Indexed by the 0, 1 or 2 that SetLittlePigTurn derives from Utils.GetFaceCenter. The third
    /// range, 16..23, is one frame longer than the others (0..6, 8..14).
    /// </summary>
    static private readonly int[] _TURN_CHILD_S = new int[]
    {
        0,     // 左向き
        8,     // 上
        16,     // 右向き
    };

    // 方向:終了座標
    static private readonly int[] _TURN_CHILD_E = new int[]
    {
        6,     //  左向き
        14,     //  上
        23,     //  右向き
    };

    /// <summary>ターンのアニメーションをセット</summary>
    public Vector2 GetTurnFrameVar(ExObject.eDIR from, ExObject.eDIR to, ExObject.eSIDE side, eFACE_DIR face_dir)
    {
        // Same structure as GetRunTurnFrameVar but with the walking turn tables and the 78/120
        // reverse shifts. SetTurn does not call it and uses its own three-entry tables.
        int start = 0;
        int end = 0;

        // Only logs when Utils.GetFaceDir returns UP. The lookup continues normally afterwards.
        if (Utils.GetFaceDir(face_dir) == eFACE_DIR.UP)
        {
            Utils.Log("ERROR!!!!!!!!!!!!!!!!!!!!!!!!");
        }
        // 個別で対応
        if (from == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            // From DIAGONAL_DOWNWARD, the 5_TO_3 tables apply when the target is HORIZONTAL or the
            // face is in the right column. Face FRONT_R gives 135..144 instead of 94..102.
            if (to == ExObject.eDIR.HORIZONTAL || face_dir == eFACE_DIR.DOWN_R || face_dir == eFACE_DIR.FRONT_R || face_dir == eFACE_DIR.UP_R)
            {
                start = _TURN_5_TO_3_S[(int)face_dir];
                end = _TURN_5_TO_3_E[(int)face_dir];
            }
            else
            {
                start = _TURN_S[(int)face_dir];
                end = _TURN_E[(int)face_dir];
            }
        }
        else
        {
            // All other source directions use _TURN_S/_TURN_E, for example face FRONT gives 0..13.
            start = _TURN_S[(int)face_dir];
            end = _TURN_E[(int)face_dir];
        }

        // 真ん中の場合は少しフレームをずらす
        if (face_dir == eFACE_DIR.DOWN || face_dir == eFACE_DIR.FRONT || face_dir == eFACE_DIR.UP)
        {
            // 逆方向
            if (from == ExObject.eDIR.DOWNWARD && side == ExObject.eSIDE.RIGHT ||
                (from == ExObject.eDIR.UPWARD && side == ExObject.eSIDE.LEFT) ||
                _TURN_REVERSE_DIR[(int)from] == to)
            {
                if (from == ExObject.eDIR.DIAGONAL_DOWNWARD)
                {
                    // A reverse turn from DIAGONAL_DOWNWARD shifts by 120. Face DOWN with target
                    // HORIZONTAL reads 40..58, which becomes 160..178 if the reverse test also
                    // holds.
                    start += _REVERSE_OFFSET_5_TO_3;
                    end += _REVERSE_OFFSET_5_TO_3;
                }
                else
                {
                    // Other reverse turns shift by 78. Face UP, from UPWARD, side LEFT turns
                    // 52..65 into 130..143.
                    start += _REVERSE_OFFSET;
                    end += _REVERSE_OFFSET;
                }
            }
        }
        return new Vector2(start, end);
    }

    /// <summary>ターンのアニメーションをセット</summary>
    public void SetTurn(Script_SpriteStudio_Root sprite, ExObject.eDIR from, ExObject.eDIR to, 
        ExObject.eSIDE side, eFACE_DIR face_dir, float speed)
    {
        // The clip is chosen by the direction turned from. Side is not used in choosing the range.
        int anim_no = Utils.AnimationNo(sprite, "turn_" + ((int)from + 1));
        eFACE_DIR face_dir_tmp = Utils.GetFaceDir(face_dir);

        // face_dir_idx maps the result of Utils.GetFaceCenter: DOWN gives 1, UP gives 2 and
        // anything else gives 0. It indexes the three-entry _TURN__, _TURN_3to5 and _TURN_5to3
        // tables.
        eFACE_DIR face_dir_center = Utils.GetFaceCenter(face_dir);
        int face_dir_idx = 0;
        if (face_dir_center == eFACE_DIR.DOWN)
        {
            face_dir_idx = 1;
        }
        else if (face_dir_center == eFACE_DIR.UP)
        {
            face_dir_idx = 2;
        }
        int start = _TURN__S[face_dir_idx];
        int end = _TURN__E[face_dir_idx];
        // HORIZONTAL to DIAGONAL_DOWNWARD uses the 3to5 table, so index 1 plays 48..61.
        if (from == ExObject.eDIR.HORIZONTAL && to == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            start = _TURN_3to5_S[face_dir_idx];
            end = _TURN_3to5_E[face_dir_idx];
        }
        else if (from == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            // たまに左特集の走りへ行く
            if (to == ExObject.eDIR.HORIZONTAL)
            {
                // From DIAGONAL_DOWNWARD to HORIZONTAL uses the 5to3 table (index 2 gives 40..58).
                start = _TURN_5to3_S[face_dir_idx];
                end = _TURN_5to3_E[face_dir_idx];
            }
            else
            {
                // From DIAGONAL_DOWNWARD to any other target, the base range moves by 60, so index
                // 0 plays 60..69.
                start += 60;
                end += 60;
            }
        }
        else if (face_dir_tmp == eFACE_DIR.UP_R)
        {
            // Only when neither DIAGONAL_DOWNWARD rule applies does a GetFaceDir result of UP_R
            // add 33, so index 0 becomes 33..42.
            start += _gTURN_R;
            end += _gTURN_R;
        }

        // NORMAL style, played once.
        AnimationPlay(sprite, anim_no, 1, 0, speed,
                    Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);

    }

    /// <summary>ターンのアニメーションをセット</summary>
    public void SetLittlePigTurn(Script_SpriteStudio_Root sprite, ExObject.eDIR from, ExObject.eDIR to, 
        ExObject.eSIDE side, eFACE_DIR face_dir, float speed)
    {
        // Child version of SetTurn. The index choice is the same, but the child table is used and
        // the only adjustment is the UP_R shift of 24. The range depends only on face_dir, and
        // from picks the clip.
        int anim_no = Utils.AnimationNo(sprite, "turn_" + ((int)from + 1));
        eFACE_DIR face_dir_tmp = Utils.GetFaceDir(face_dir);

        eFACE_DIR face_dir_center = Utils.GetFaceCenter(face_dir);
        int face_dir_idx = 0;
        if (face_dir_center == eFACE_DIR.DOWN)
        {
            face_dir_idx = 1;
        }
        else if (face_dir_center == eFACE_DIR.UP)
        {
            face_dir_idx = 2;
        }

        int start = _TURN_CHILD_S[face_dir_idx];
        int end = _TURN_CHILD_E[face_dir_idx];
        if (face_dir_tmp == eFACE_DIR.UP_R)
        {
            // Index 2 with UP_R gives 16..23 + 24 = 40..47.
            start += _gTURN_CHILD_R;
            end += _gTURN_CHILD_R;
        }

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>ジャンプのアニメーションをセット</summary>
    public void SetJump(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, 
        float speed, int count = int.MaxValue)
    {
        // "playful_" clip, range 45..58, shortened to 45..50 when dir is DIAGONAL_UPWARD. count
        // controls repeats.
        int anim_no = Utils.AnimationNo(sprite, "playful_" + ((int)dir + 1));
        int start = 45;
        int end = start + 13;
        if (dir == ExObject.eDIR.DIAGONAL_UPWARD)
        {
            end = start + 5;
        }

        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>ジャンプターンのアニメーションをセット</summary>
    public void SetJumpTurn(Script_SpriteStudio_Root sprite, ExObject.eDIR prev_dir, ExObject.eDIR dir,
        ExObject.eSIDE side, float speed)
    {
        // The clip comes from prev_dir. Start is 70 for the listed pairs (five keyed on the target
        // dir, two on side) and 60 otherwise. The range is nine frames either way, 60..68 or
        // 70..78.
        int anim_no = Utils.AnimationNo(sprite, "playful_" + ((int)prev_dir + 1));

        int start = 60;
        // 横へのジャンプは特別編
        if (prev_dir == ExObject.eDIR.DIAGONAL_UPWARD && dir == ExObject.eDIR.HORIZONTAL)
        {
            start = 70;
        }
        else if (prev_dir == ExObject.eDIR.UPWARD && side == ExObject.eSIDE.LEFT)
        {
            start = 70;
        }
        else if (prev_dir == ExObject.eDIR.HORIZONTAL && dir == ExObject.eDIR.DOWNWARD_SIDE)
        {
            start = 70;
        }
        else if (prev_dir == ExObject.eDIR.DOWNWARD && side == ExObject.eSIDE.RIGHT)
        {
            start = 70;
        }
        else if (prev_dir == ExObject.eDIR.DIAGONAL_DOWNWARD && dir == ExObject.eDIR.DOWNWARD)
        {
            start = 70;
        }
        else if (prev_dir == ExObject.eDIR.HORIZONTAL_UPWARD && dir == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            start = 70;
        }
        else if (prev_dir == ExObject.eDIR.DOWNWARD_SIDE && dir == ExObject.eDIR.DOWNWARD_SIDE)
        {
            start = 70;
        }
        int end = start + 8;

        // Logged only for the main _sprite, so the extra calls for the shadow and upper roots do
        // not repeat the line.
        if (sprite == _sprite)
        {
            Log(prev_dir + " " + dir + " " + side + " " + start + " " + end);
        }

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>つかみ中が始まる前のアニメーションをセット</summary>
    public void SetGrabStart(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, float speed)
    {
        // 102..108, or 121..127 when face_dir is exactly FRONT. face_dir is compared directly,
        // without Utils.GetFaceDir.
        int anim_no = Utils.AnimationNo(sprite, "playful_" + ((int)dir + 1));

        int start = 102;
        if (face_dir == eFACE_DIR.FRONT)
        {
            start = 121; // 横から
        }
        int end = start + 6;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>つかみ中のアニメーションをセット</summary>
    public void SetGrab(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, float speed)
    {
        // 108..111, or 127..130 for FRONT. Each range begins on the last frame of the matching
        // SetGrabStart range.
        int anim_no = Utils.AnimationNo(sprite, "playful_" + ((int)dir + 1));

        int start = 108;
        if (face_dir == eFACE_DIR.FRONT)
        {
            start = 127; // 横から
        }
        int end = start + 3;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>つかみ中のアニメーションをセット</summary>
    public void SetGrabWalk(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, float speed)
    {
        // 113..119, or 132..138 for FRONT, played once.
        int anim_no = Utils.AnimationNo(sprite, "playful_" + ((int)dir + 1));

        int start = 113;
        if (face_dir == eFACE_DIR.FRONT)
        {
            start = 132; // 横から
        }
        int end = start + 6;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>つかみ終了するときのアニメーションをセット</summary>
    public void SetGrabEnd(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, float speed)
    {
        // Same range as SetGrabStart played backward. Initial offset 6 starts it at frame 108 or
        // 127 and runs it back to 102 or 121.
        int anim_no = Utils.AnimationNo(sprite, "playful_" + ((int)dir + 1));

        int start = 102;
        if (face_dir == eFACE_DIR.FRONT)
        {
            start = 121; // 横から
        }
        int end = start + 6;
        int initial = end - start;
        speed *= -1;

        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>じゃれるのアニメーションをセット</summary>
    public void SetPlayful(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir,
        float speed, int count = int.MaxValue)
    {
        // 0..13 of the "playful_" clip. face_dir does not change the range.
        int anim_no = Utils.AnimationNo(sprite, "playful_" + ((int)dir + 1));

        int start = 0;
        int end = start + 13;

        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    // じゃれるの向き変更
    // ② -> ②逆 ... 右へ遊ぶとき
    // ①③④⑥⑦⑧⑨⑩
    // 横移動→↑から上方向向き...じゃれる1Aと同じ下向きだが、先をちょっと待つ（時間を60から15へ）
    // 横移動→←へから下方向向き...じゃれる1Aと同じ下向きだが、先をちょっと待つ（時間を60から15へ）
    // 上方向↑→ 横方向 -> じゃれる1Aと同じ下向きだが、先をちょっと待つ（時間を60から15へ）
    // 上方向←左→ 上方向→右
    // 下方向 ← 横方向
    // 右斜め下方向 ← 横方向
    // 左落下 ← 上方向
    // 右落下 ← 下方向
    // 上方向 ← 下方向左
    // 横方向 ← 下から上方向左
    // 下方向左 ← 上方向
    public void SetPlayfulTurn(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, ExObject.eDIR prev_dir,
        ExObject.eSIDE side, float speed)
    {
        // The clip comes from prev_dir. For each listed prev_dir the start is 15 or 30, decided by
        // side or by the target dir. Any prev_dir outside these checks keeps 0, which gives the
        // plain playful range.
        int anim_no = Utils.AnimationNo(sprite, "playful_" + ((int)prev_dir + 1));

        int start = 0;
        if (prev_dir == ExObject.eDIR.UPWARD)
        {
            start = (side == ExObject.eSIDE.RIGHT) ? 15 : 30;
        }
        else if (prev_dir == ExObject.eDIR.DIAGONAL_UPWARD)
        {
            start = (dir == ExObject.eDIR.UPWARD) ? 15 : 30;
        }
        else if (prev_dir == ExObject.eDIR.HORIZONTAL)
        {
            start = (dir == ExObject.eDIR.HORIZONTAL_UPWARD) ? 15 : 30;
        }
        else if (prev_dir == ExObject.eDIR.DOWNWARD)
        {
            start = (side == ExObject.eSIDE.LEFT) ? 15 : 30;
        }
        else if (prev_dir == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            start = (dir == ExObject.eDIR.HORIZONTAL) ? 15 : 30;
        }
        else if (prev_dir == ExObject.eDIR.HORIZONTAL_UPWARD)
        {
            start = (dir == ExObject.eDIR.DIAGONAL_UPWARD) ? 15 : 30;
        }
        else if (prev_dir == ExObject.eDIR.DOWNWARD_SIDE)
        {
            start = (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) ? 15 : 30;
        }

        // Fourteen frames: 0..13, 15..28 or 30..43, played once.
        int end = start + 13;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>じゃれるのアニメーションをセット</summary>
    public void SetPlayful2(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed, int count = int.MaxValue)
    {
        // "creep_" clip 0..11 in PINGPONG style, repeated count times.
        int anim_no = Utils.AnimationNo(sprite, "creep_" + ((int)dir + 1));

        int start = 0;
        int end = 11;

        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.PINGPONG, null, start, "_start", end);
    }
    /// <summary>*ぴょんぴょん*</summary>
    public void SetPlayfulType1(Script_SpriteStudio_Root sprite, ExObject.eDIR dir,
                        float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "playful_" + ((int)dir + 1));
        // Directions with value below 2 start at 121, all others at 140. Each range spans ten
        // frames, for example 121..130.
        int start = ((int)dir < 2) ? 121 : 140;
        int end = start + 9;
        AnimationPlay(sprite, anim_no, count, 0, speed,
                        Script_SpriteStudio_Root.PlayStyle.NORMAL,
                        null, start, "_start", end);
    }
    /// <summary>*ふんふん*</summary>
    public void SetPlayfulType2(Script_SpriteStudio_Root sprite, ExObject.eDIR dir,
                    float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "playful_" + ((int)dir + 1));
        // Start is 132 for direction values below 2, otherwise 151. Each range spans fourteen
        // frames, for example 151..164.
        int start = ((int)dir < 2) ? 132 : 151;
        int end = start + 13;
        AnimationPlay(sprite, anim_no, count, 0, speed,
                        Script_SpriteStudio_Root.PlayStyle.NORMAL,
                        null, start, "_start", end);
    }
    /// <summary>*ぬりぬり*</summary>
    public void SetDive(Script_SpriteStudio_Root sprite, ExObject.eDIR dir,
                        float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "playful_" + ((int)dir + 1));
        // 15..23 in PINGPONG style in the same "playful_" clip.
        int start = 15;
        int end = start + 8;
        AnimationPlay(sprite, anim_no, count, 0, speed,
                        Script_SpriteStudio_Root.PlayStyle.PINGPONG,
                        null, start, "_start", end);
    }
    /// <summary>
    /// Equal to the per-pattern stride 6 that SetStay writes as a literal.
    /// </summary>
    private const int _STAY_FRAME = 6;
    /// <summary>
    /// Stay blocks per eFACE_DIR begin 13 frames apart, and each base range spans six frames
    /// (78..83). SetStay moves the range by 6*pattern, so pattern 1 gives 84..89.
    /// </summary>
    static private readonly int[] _gSTAY_S = new int[]
    {
        78,     // 左向き
        91,     // 上
        104,     // 右向き
        0,      // ↖
        13,     // 前
        26,     // ↗
        39,     // ↙
        52,     // 下
        65,     // ↘
    };
    static private readonly int[] _gSTAY_E = new int[]
    {
        83,     // 左向き
        96,     // 上
        109,     // 右向き
        5,     // ↖
        18,     // 前
        31,     // ↗
        44,     // ↙
        57,     // 下
        70,     // ↘
    };
    // 戻り先を設定
    static private readonly int[,] _gSTAY_CHG_S = new int[,]
    {
        { 0,    117 ,123, 129, 135, 149, 129, 143, 135 },
        { -1,      0, 126, 155, 167, 173, 161, 167, 179 },
        { -1,     -1,   0, 185, 185, 203, 191, 197, 209 },
        { -1,     -1,  -1,   0, 215, 215, 131, 221, 227 },
        { -1,     -1,  -1,  -1,   0, 217, 233, 169, 138 },
        { -1,     -1,  -1,  -1,  -1,  0, 239, 245, 251 },
        { -1,     -1,  -1,  -1,  -1, -1,   0, 257, 257 },
        { -1,     -1,  -1,  -1,  -1, -1,  -1,   0, 260 },
        { -1,     -1,  -1,  -1,  -1, -1,  -1,  -1,   0 },
    };
    /// <summary>
    /// Upper-triangular like the run tables, with -1 below the diagonal and 0 on it, but sized 9 by
    /// 9 so every eFACE_DIR value fits. Cell [0,1] covers 117..121.
    /// </summary>
    static private readonly int[,] _gSTAY_CHG_E = new int[,]
    {
        { 0,    121 ,127, 131, 138, 153, 133, 147, 141 },
        { -1,      0, 128, 160, 169, 177, 165, 171, 183 },
        { -1,     -1,   0, 189, 187, 207, 195, 201, 213 },
        { -1,     -1,  -1,   0, 217, 219, 134, 225, 231 },
        { -1,     -1,  -1,  -1,   0, 220, 237, 172, 142 },
        { -1,     -1,  -1,  -1,  -1,  0, 243, 249, 255 },
        { -1,     -1,  -1,  -1,  -1, -1,   0, 260, 262 },
        { -1,     -1,  -1,  -1,  -1, -1,  -1,   0, 262 },
        { -1,     -1,  -1,  -1,  -1, -1,  -1,  -1,   0 },
    };

    /// <summary>Stayのアニメーションをセット</summary>
    public void SetStay(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, int pattern, float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "stay_" + ((int)dir + 1));

        // Face FRONT with pattern 2 gives 13 + 12 = 25 through 18 + 12 = 30.
        int start_frame = _gSTAY_S[(int)face_dir] + (6 * pattern);
        int end_frame = _gSTAY_E[(int)face_dir] + (6 * pattern);

        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start_frame, "_start", end_frame);
    }

    /// <summary>
    /// Plays the transition between two stay facings. A lower-triangle pair falls back to the
    /// mirror cell with a negated rate.
    /// </summary>
    public void SetStayChg(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR from, eFACE_DIR to, float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "stay_" + ((int)dir + 1));

        int f = (int)from;
        int t = (int)to;
        float speed_tmp = speed;
        if (_gSTAY_CHG_S[f, t] == -1)
        {
            f = (int)to;
            t = (int)from;
            speed_tmp *= -1.0f;
        }
        // The local names are swapped relative to their tables: end_frame holds the start-table
        // value and is passed as the start offset, and start_frame holds the end value and is
        // passed as the end offset, so the range still runs start..end. From UP (1) to UP_L (0),
        // [1,0] is -1, so [0,1] = 117..121 plays backward.
        int end_frame = _gSTAY_CHG_S[f, t];
        int start_frame = _gSTAY_CHG_E[f, t];
        AnimationPlay(sprite, anim_no, count, 0, speed_tmp,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, end_frame, "_start", start_frame);
    }

    /// <summary>のってみるのアニメーションをセット</summary>
    public void SetGetOn(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed)
    {
        // "creep_" clip 0..11, played once.
        int anim_no = Utils.AnimationNo(sprite, "creep_" + ((int)dir + 1));

        int start = 0;
        int end = 11;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    public void SetGetOnTurn(Script_SpriteStudio_Root sprite, ExObject.eDIR prev_dir,
                ExObject.eDIR dir, ExObject.eSIDE side, float speed)
    {
        // The clip comes from prev_dir. The start is 50 or 61, decided by side or the target dir.
        // DIAGONAL_DOWNWARD and any other unlisted prev_dir keep 0 and so play 0..9.
        int anim_no = Utils.AnimationNo(sprite, "creep_" + ((int)prev_dir + 1));

        int start = 0;
        if (prev_dir == ExObject.eDIR.UPWARD)
        {
            start = (side == ExObject.eSIDE.RIGHT) ? 50 : 61;
        }
        else if (prev_dir == ExObject.eDIR.DIAGONAL_UPWARD)
        {
            start = (dir == ExObject.eDIR.UPWARD) ? 50 : 61;
        }
        else if (prev_dir == ExObject.eDIR.HORIZONTAL)
        {
            start = (dir == ExObject.eDIR.HORIZONTAL_UPWARD) ? 50 : 61;
        }
        else if (prev_dir == ExObject.eDIR.DOWNWARD)
        {
            start = (side == ExObject.eSIDE.LEFT) ? 50 : 61;
        }
        else if (prev_dir == ExObject.eDIR.HORIZONTAL_UPWARD)
        {
            start = (dir == ExObject.eDIR.DIAGONAL_UPWARD) ? 50 : 61;
        }
        else if (prev_dir == ExObject.eDIR.DOWNWARD_SIDE)
        {
            start = (dir == ExObject.eDIR.DIAGONAL_DOWNWARD) ? 50 : 61;
        }
        // Ten-frame range, such as 50..59 or 61..70.
        int end = start + 9;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>ときめきの待ちアニメーションをセット</summary>
    public void SetCreep(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed, int count = int.MaxValue)
    {
        // Repeating 12..19 of the "creep_" clip.
        int anim_no = Utils.AnimationNo(sprite, "creep_" + ((int)dir + 1));

        int start = 12;
        int end = 19;

        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>
    /// Same as SetCreep but on 72..79.
    /// </summary>
    public void SetCreep2(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "creep_" + ((int)dir + 1));

        int start = 72;
        int end = 79;

        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>ときめきの向きが変わるアニメーションをセット</summary>
    public void SetCreepTurn(Script_SpriteStudio_Root sprite, ExObject.eDIR from,
        ExObject.eDIR to, ExObject.eSIDE to_side, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "creep_" + ((int)from + 1));

        // Default 32..39. The seven listed from/side or from/to pairs switch to 41..48, and every
        // other turn keeps the default.
        int start = 32;
        int end = 39;

        // 個別対応
        if (from == ExObject.eDIR.UPWARD && to_side == ExObject.eSIDE.LEFT)
        {
            start = 41;
            end = 48;
        }
        else if (from == ExObject.eDIR.DOWNWARD && to_side == ExObject.eSIDE.RIGHT)
        {
            start = 41;
            end = 48;
        }
        else if (from == ExObject.eDIR.DIAGONAL_UPWARD && to == ExObject.eDIR.HORIZONTAL_UPWARD)
        {
            start = 41;
            end = 48;
        }
        else if (from == ExObject.eDIR.HORIZONTAL_UPWARD && to == ExObject.eDIR.HORIZONTAL)
        {
            start = 41;
            end = 48;
        }
        else if (from == ExObject.eDIR.HORIZONTAL && to == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            start = 41;
            end = 48;
        }
        else if (from == ExObject.eDIR.DIAGONAL_DOWNWARD && to == ExObject.eDIR.DOWNWARD_SIDE)
        {
            start = 41;
            end = 48;
        }
        else if (from == ExObject.eDIR.DOWNWARD_SIDE && to == ExObject.eDIR.DOWNWARD)
        {
            start = 41;
            end = 48;
        }

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>のってみるの終了アニメーションをセット</summary>
    public void SetGetOff(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "creep_" + ((int)dir + 1));

        // "creep_" 20..31, played once forward.
        int start = 20;
        int end = 31;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>のってみるの終了アニメーションを無理やりセット</summary>
    public void SetGetOffHaste(Script_SpriteStudio_Root sprite, int frame_now, ExObject.eDIR dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "creep_" + ((int)dir + 1));

        int start = 0;
        // Rewinds from frame_now to 0. The range is 0..frame_now, starting at offset frame_now
        // with a negated rate, so frame_now 7 plays 7 back to 0.
        int end = frame_now;

        AnimationPlay(sprite, anim_no, 1, frame_now, speed * -1.0f,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>エサ入り口おしりのアニメーションをセット</summary>
    public void SetStartFeed(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, Boobs.ePOS pos, 
        float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "feed_normal_" + ((int)dir + 1));

        // Holes with (int)pos below 5 use 1..7. Others use 18..24, where 24 is _gTURN_CHILD_R used
        // as a number.
        int start = ((int)pos < 5) ? 1 : 18;
        int end = ((int)pos < 5) ? 7 : _gTURN_CHILD_R;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>エサ好きアニメーションをセット</summary>
    public void SetFeed(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, Boobs.ePOS pos,
        float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "feed_normal_" + ((int)dir + 1));

        // Repeating 8..15 for (int)pos below 5, otherwise 25..32.
        int start = ((int)pos < 5) ? 8 : 25;
        int end = ((int)pos < 5) ? 15 : 32;

        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>
    /// Maps a direction to a position in the "feed_normal_turn" clip in steps of 5, from 0 to 40.
    /// DIAGONAL_UPWARD maps to 0 instead of 10 when the sides differ. DOWNWARD_SIDE maps to 30 when
    /// the sides match and 40 otherwise. Any unlisted value gives 0.
    /// </summary>
    private int _get_feed_turn_frame(ExObject.eDIR dir, ExObject.eSIDE from_side,
                ExObject.eSIDE to_side)
    {
        int start = 0;

        // LEFT/RIGHTが違う場合は特別編
        if (dir == ExObject.eDIR.DIAGONAL_UPWARD && (from_side != to_side))
        {
            start = 0;
        }
        else if (dir == ExObject.eDIR.UPWARD)
        {
            start = 5;
        }
        else if (dir == ExObject.eDIR.DIAGONAL_UPWARD)
        {
            start = 10;
        }
        else if (dir == ExObject.eDIR.HORIZONTAL_UPWARD)
        {
            start = 15;
        }
        else if (dir == ExObject.eDIR.HORIZONTAL)
        {
            start = 20;
        }
        else if (dir == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            start = 25;
        }
        else if (dir == ExObject.eDIR.DOWNWARD_SIDE && (from_side == to_side))
        {
            start = 30;
        }
        else if (dir == ExObject.eDIR.DOWNWARD)
        {
            start = 35;
        }
        else if (dir == ExObject.eDIR.DOWNWARD_SIDE)
        {
            start = 40;
        }
        return start;
    }
    /// <summary>エサ入り口おしりのアニメーションをセット</summary>
    public void SetFeedTurn(Script_SpriteStudio_Root sprite, ExObject.eDIR from, ExObject.eSIDE from_side, ExObject.eDIR to,
        ExObject.eSIDE to_side, Boobs.ePOS pos, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "feed_normal_turn");

        int start = 0;
        int end = 0;

        // Start and end are the positions of from and to, so the clip runs from one position to
        // the other. HORIZONTAL (20) to DOWNWARD (35) plays 20..35 forward.
        start = _get_feed_turn_frame(from, from_side, to_side);
        end = _get_feed_turn_frame(to, from_side, to_side);
        if (from == ExObject.eDIR.DIAGONAL_UPWARD && to == ExObject.eDIR.DIAGONAL_UPWARD)
        {
            // When source and target are both DIAGONAL_UPWARD, the pair is fixed at 10 to 0 and is
            // reversed below.
            start = 10;
            end = 0;
        }
        else if (from == ExObject.eDIR.DOWNWARD_SIDE && to == ExObject.eDIR.DOWNWARD_SIDE)
        {
            // When source and target are both DOWNWARD_SIDE, the pair is fixed at 30..40, played
            // forward.
            start = 30;
            end = 40;
        }

        int initial = 0;
        // A descending pair is swapped into ascending order and played backward from its far end.
        // The 10-to-0 case becomes range 0..10, initial 10, with a negated rate.
        if( start > end )
        {
            speed *= -1.0f;
            int temp = start;
            start = end;
            end = temp;
            initial = end - start;
        }
        // Holes with (int)pos of 5 or more use a second copy 41 frames later. The shift is applied
        // after the swap, so the initial offset is unaffected.
        start += ((int)pos < 5) ? 0 : 41;
        end += ((int)pos < 5) ? 0 : 41;

        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>エサを入れる台を取得するIndex</summary>
    public static int GetFeedTypeIndex(ExObject.eDIR parent_dir, Boobs.ePOS pos)
    {
        // Returns 0 to 3, which selects a 33-frame section of a "feed_N" clip through
        // GetFeedTypeOffset. Unlisted directions return 0.
        int index = 0;
        if ((parent_dir == ExObject.eDIR.UPWARD) || (parent_dir == ExObject.eDIR.DOWNWARD))
        {
            index = 1;
        }
        else if (parent_dir == ExObject.eDIR.DIAGONAL_UPWARD)
        {
            // For DIAGONAL_UPWARD, BTM_R gives 3, the positions TOP_R, TOP_RR and BTM_RR keep 0,
            // and every remaining position gives 1.
            if (pos == Boobs.ePOS.BTM_R)
            {
                index = 3;
            }
            else if(!(pos == Boobs.ePOS.TOP_R || pos == Boobs.ePOS.TOP_RR || pos == Boobs.ePOS.BTM_RR || pos == Boobs.ePOS.BTM_R))
            {
                index = 1;  // 右・右なら真ん中
            }
        }
        else if (parent_dir == ExObject.eDIR.HORIZONTAL_UPWARD)
        {
            // For HORIZONTAL_UPWARD, TOP_LL gives 1, BTM_LL gives 3, and all other positions stay
            // 0.
            if (pos == Boobs.ePOS.TOP_LL)
            {
                index = 1;
            }
            else if (pos == Boobs.ePOS.BTM_LL)
            {
                index = 3;
            }
            // 左・左なら真ん中
        }
        // 体の向きがDIAGONAL_DOWNWARDの場合は細長になる
        else if (parent_dir == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            // DIAGONAL_DOWNWARD always uses section 2, whatever the position.
            index = 2;
        }
        else if (parent_dir == ExObject.eDIR.DOWNWARD_SIDE)
        {
            // For DOWNWARD_SIDE, the two RR positions use section 1 and every other position uses
            // section 2.
            if (pos == Boobs.ePOS.TOP_RR || pos == Boobs.ePOS.BTM_RR)
            {
                index = 1;
            }
            else
            {
                index = 2;
            }
        }
        return index;
    }
    private int GetFeedTypeOffset(ExObject.eDIR parent_dir, Boobs.ePOS pos)
    {
        // Converts the section index to a frame offset of index*33, so index 2 gives 66 and index
        // 3 gives 99.
        int index = GetFeedTypeIndex(parent_dir, pos);
        return index * _gTURN_R;
    }
    /// <summary>
    /// Rows are (int)parent_dir (seven) and columns are (int)Boobs.ePOS (ten). The value becomes
    /// the N in "feed_N". Rows 1 to 4 are the identity, so for those directions the clip number
    /// equals the position index.
    /// </summary>
    static private int[,] _gFeedNo = new int[,]
    {
        { 1, 2, 3, 0, 1, 7, 8, 9, 5, 9},
        { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9},
        { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9},
        { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9},
        { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9},
        { 3, 0, 1, 2, 4, 5, 5, 7, 8, 9},
        { 1, 2, 3, 4, 1, 6, 7, 8, 9, 6},
    };
    /// <summary>エサ入り口のアニメーションをセット</summary>
    public static int GetFeedNo(ExObject.eDIR parent_dir, Boobs.ePOS pos)
    {
        // A direct table read. Row 0, column 3 gives 0, which selects "feed_0".
        return _gFeedNo[(int)parent_dir, (int)pos];
    }
    /// <summary>エサ入り口のアニメーションをセット</summary>
    public void SetStartFeedType(Script_SpriteStudio_Root sprite, ExObject.eDIR parent_dir, ExObject.eSIDE parent_side,
                                    Boobs.ePOS pos, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "feed_" + GetFeedNo(parent_dir, pos));

        // The base range 28..31 is moved by the section offset, so section 2 gives 94..97.
        int index_offset = GetFeedTypeOffset(parent_dir, pos);
        int start = _RUN_REVERSE_OFFSET + index_offset;    // 正面から
        int end = 31 + index_offset;

        // 例外なのでべた打ち
        if (parent_dir == ExObject.eDIR.HORIZONTAL_UPWARD && parent_side == ExObject.eSIDE.RIGHT)
        {
            // HORIZONTAL_UPWARD facing RIGHT at TOP_R, BTM_C or BTM_R overrides the range to a
            // fixed 100..103, ignoring the section offset.
            if (pos == Boobs.ePOS.TOP_R || pos == Boobs.ePOS.BTM_C  || pos == Boobs.ePOS.BTM_R)
            {
                start = 100;
                end = 103;
            }
        }
        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>エサに押されてるアニメーションをセット</summary>
    public void SetFeedPushed(Script_SpriteStudio_Root sprite, int initial_frame,
                Script_SpriteStudio_Root.PlayStyle play_style, ExObject.eDIR dir, 
                Boobs.ePOS pos, ExObject.eSIDE pushed_to, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "feed_normal_" + ((int)dir + 1));

        // Base range 34..41 in the "feed_normal_" clip. The initial frame and play style come from
        // the caller.
        int start = 34;
        int end = start +7;

        if (pushed_to == ExObject.eSIDE.LEFT)
        {
            start += 9;
            end += 9;
        }
        // 出てる穴の種類に応じて増加
        if ((int)pos >= 5)
        {
            // Pushed LEFT adds 9 and holes with (int)pos of 5 or more add 18, so LEFT at position
            // 6 plays 61..68.
            start += 18;
            end += 18;
        }
        AnimationPlay(sprite, anim_no, 1, initial_frame, speed,
            play_style, null, start, "_start", end);
    }
    /// <summary>エサ好きアニメーションをセット</summary>
    public void SetFeedType(Script_SpriteStudio_Root sprite, ExObject.eDIR parent_dir, 
        Boobs.ePOS pos, Boobs.eFEED_TYPE type, float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "feed_" + GetFeedNo(parent_dir, pos));

        int index_offset = GetFeedTypeOffset(parent_dir, pos);
        // Type A uses 0..7 and any other type uses 9..16, both moved by the section offset. Type A
        // in section 1 gives 33..40.
        int start = (type == Boobs.eFEED_TYPE.A) ? 0 : 9;
        start += index_offset;
        int end = ((type == Boobs.eFEED_TYPE.A) ? 7 : 16) + index_offset;


        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>エサ好き特例アニメーションをセット</summary>
    public void SetFeedSpecific(Script_SpriteStudio_Root sprite, ExObject.eDIR parent_dir, Boobs.ePOS pos,
    float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "feed_" + GetFeedNo(parent_dir, pos));

        // A fixed 99..106 with no section offset. It begins where section 3 starts, since 3*33 =
        // 99.
        int offset = 99;
        int start = offset;
        int end = offset + 7;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>エサをチラ見する時のアニメーションをセット</summary>
    public void SetFeedChg(Script_SpriteStudio_Root sprite, ExObject.eDIR parent_dir, Boobs.ePOS pos, 
        Boobs.eFEED_TYPE from, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "feed_" + GetFeedNo(parent_dir, pos));

        int index_offset = GetFeedTypeOffset(parent_dir, pos);
        // The range is 19..25 plus the section offset. The local backup holds the start and start
        // holds the end. The rate is reversed unless from is type A.
        int backup = 19 + index_offset;
        int start = 25 + index_offset ;
        speed = (from==Boobs.eFEED_TYPE.A) ? speed : -1.0f*speed;
        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, backup, "_start", start);
    }
    /// <summary>エサ好き特殊アニメーションをセット</summary>
    public void SetFeedPlayful(Script_SpriteStudio_Root sprite, ExObject.eDIR parent_dir,
        Boobs.ePOS pos, Boobs.eFEED_TYPE type, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "feed_" + GetFeedNo(parent_dir, pos));

        // Same 19..25, but without the section offset and in PINGPONG style. The rate is reversed
        // for any type other than A.
        int start = 19;
        int end = 25;
        speed = (type == Boobs.eFEED_TYPE.A) ? speed : -1.0f * speed;
        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.PINGPONG, null, start, "_start", end);
    }
    /// <summary>転がるのアニメーションをセット</summary>
    public void SetRolling(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, 
                                ExObject.eSIDE rolling_to, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)dir + 1));

        // 26..36 once. Rolling LEFT plays it backward from offset 10.
        int start = 26;
        int end = 36;

        int initial = 0;
        if (rolling_to == ExObject.eSIDE.LEFT)
        {
            speed *= -1.0f;
            initial = end - start;
        }

        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>転がり(長)入り口のアニメーションをセット</summary>
    public void SetRollingLongerStart(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, 
        ExObject.eSIDE rolling_to, bool creep_side, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)dir + 1));

        int start = 26;
        int end = 36;
        int initial = 0;

        // ColliderがはみでてるのでRIGHTから
        if (rolling_to == ExObject.eSIDE.RIGHT)
        {
            if (dir == ExObject.eDIR.DOWNWARD_SIDE)
            {
                end = creep_side ? 32 : 30;
            }
            else
            {
                end = creep_side ? 29 : 30;
            }
        }
        else if (rolling_to == ExObject.eSIDE.LEFT)
        {
            if (dir == ExObject.eDIR.DOWNWARD_SIDE)
            {
                // Rolling LEFT keeps end 36, starts at the same split and plays backward from the
                // end. Not DOWNWARD_SIDE with creep_side true gives 29..36 from offset 7.
                start = creep_side ? 32 : 30;
            }
            else
            {
                start = creep_side ? 29 : 30;
            }
            speed *= -1.0f;
            initial = end - start;
        }

        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>転がり(長)アニメーションをセット</summary>
    public void SetRollingLonger(Script_SpriteStudio_Root sprite, ExObject.eDIR dir,
        bool creep_side, float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)dir + 1));

        // The looping middle segment is 64..68, or 70..75 with creep_side. HORIZONTAL_UPWARD and
        // DOWNWARD_SIDE use 42..46 or 48..53. The initial frame is 1, not 0.
        int start = creep_side ? 70 : 64;
        int end = creep_side ? 75 : 68;
        // 下、横上方向はそのまま
        if (dir == ExObject.eDIR.HORIZONTAL_UPWARD || dir == ExObject.eDIR.DOWNWARD_SIDE)
        {
            start = creep_side ? 48 : 42;
            end = creep_side ? 53 : 46;
        }

        AnimationPlay(sprite, anim_no, count, 1, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>転がり(長)終了のアニメーションをセット</summary>
    public void SetRollingLongerEnd(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, 
        ExObject.eSIDE rolling_to, bool creep_side, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)dir + 1));

        int start = 26;
        int end = 36;
        int initial = 0;

        // ColliderがはみでてるのでRIGHTから
        if (rolling_to == ExObject.eSIDE.RIGHT)
        {
            if (dir == ExObject.eDIR.DOWNWARD_SIDE)
            {
                start = creep_side ? 32 : 30;
            }
            else
            {
                start = creep_side ? 29 : 30;
            }
        }
        else if (rolling_to == ExObject.eSIDE.LEFT)
        {
            if (dir == ExObject.eDIR.DOWNWARD_SIDE)
            {
                end = creep_side ? 32 : 30;
            }
            else
            {
                end = creep_side ? 29 : 30;
            }
            speed *= -1.0f;
            initial = end - start;
        }

        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    // 転がり　出口方向:初期座標
    // 同じ方向なら右か左のターン
    // 異なる方向なら直線か変化
    private int GetRollingTurnType(ExObject.eDIR dir_1, ExObject.eDIR dir_2)
    {
        // Yields 0 or 1 for the eight listed (dir_1, dir_2) pairs. Any other pair, including a
        // listed pair given the other way round, yields 0.
        int turn_type = 0;

        if (dir_1 == ExObject.eDIR.DIAGONAL_UPWARD && dir_2 == ExObject.eDIR.HORIZONTAL)
        {
            turn_type = 0;
        }
        else if (dir_1 == ExObject.eDIR.DIAGONAL_UPWARD && dir_2 == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            turn_type = 1;
        }
        else if (dir_1 == ExObject.eDIR.UPWARD && dir_2 == ExObject.eDIR.HORIZONTAL_UPWARD)
        {
            turn_type = 0;
        }
        else if (dir_1 == ExObject.eDIR.UPWARD && dir_2 == ExObject.eDIR.HORIZONTAL)
        {
            turn_type = 1;
        }
        else if (dir_1 == ExObject.eDIR.HORIZONTAL && dir_2 == ExObject.eDIR.DOWNWARD_SIDE)
        {
            turn_type = 0;
        }
        else if (dir_1 == ExObject.eDIR.HORIZONTAL && dir_2 == ExObject.eDIR.HORIZONTAL_UPWARD)
        {
            turn_type = 1;
        }
        else if (dir_1 == ExObject.eDIR.DOWNWARD && dir_2 == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            turn_type = 0;
        }
        else if (dir_1 == ExObject.eDIR.DOWNWARD && dir_2 == ExObject.eDIR.HORIZONTAL)
        {
            turn_type = 1;
        }

        return turn_type;
    }

    /// <summary>転がりターンアニメーションをセット</summary>
    public void SetRollingTurn(Script_SpriteStudio_Root sprite, ExObject.eDIR anim_dir, 
        ExObject.eDIR dir_1, ExObject.eDIR dir_2, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)anim_dir + 1));

        int initial = 0;
        int turn_type = GetRollingTurnType(dir_1, dir_2);

        // Type 0 uses 37..47 and type 1 uses 48..58.
        int start = (turn_type == 0) ? 37 : 48;
        int end = start + 10;

        if (speed < 0.0f)
        {
            // A negative rate starts at offset 10, so playback runs from the last frame back to
            // the first.
            initial = end-start;
        }

        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }



    /// <summary>転がりターン入り口のアニメーションをセット</summary>
    public void SetRollingTurnLongerStart(Script_SpriteStudio_Root sprite, ExObject.eDIR anim_dir, 
        ExObject.eDIR dir_1, ExObject.eDIR dir_2, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)anim_dir + 1));

        int initial = 0;
        int turn_type = GetRollingTurnType(dir_1, dir_2);

        int start = (turn_type == 0) ? 37 : 48;
        int end = start + 10;

        // The split point inside the 10-frame turn is usually 4 frames in. It is 3 or 6 for the
        // three listed type/direction pairs.
        int offset = 4;     // offsetが非対照
        if (turn_type == 1 && anim_dir == ExObject.eDIR.HORIZONTAL)
        {
            offset = 3;
        }
        else if (turn_type == 0 && anim_dir== ExObject.eDIR.DOWNWARD)
        {
            offset = 3;
        }
        else if (turn_type == 1 && anim_dir == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            offset = 6;
        }

        // Backward plays start+offset..end from its far end, and forward plays
        // start..start+offset. Type 1 with HORIZONTAL going forward gives 48..51.
        if( speed < 0.0f )
        {
            start += offset;
            initial = end-start;
        }
        else
        {
            end = start + offset;
        }

        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);

    }
    /// <summary>転がりターン(長)アニメーションをセット</summary>
    public void SetRollingTurnLonger(Script_SpriteStudio_Root sprite, ExObject.eDIR anim_dir,
        ExObject.eDIR dir_1, ExObject.eDIR dir_2, float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)anim_dir + 1));
        int turn_type = GetRollingTurnType(dir_1, dir_2);

        // Looping segment 77..82 for type 0 or 84..89 for type 1, starting at initial frame 1.
        int start = (turn_type == 0) ? 77 : 84;
        int end = start + 5;

        AnimationPlay(sprite, anim_no, count, 1, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);

    }

    /// <summary>転がりターン終了のアニメーションをセット</summary>
    public void SetRollingTurnLongerEnd(Script_SpriteStudio_Root sprite, ExObject.eDIR anim_dir, 
        ExObject.eDIR dir_1, ExObject.eDIR dir_2, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)anim_dir + 1));

        int initial = 0;
        int turn_type = GetRollingTurnType(dir_1, dir_2);

        int start = (turn_type == 0) ? 37 : 48;
        int end = start + 10;
        int offset = 4;     // offsetが非対照
        if (turn_type == 1 && anim_dir == ExObject.eDIR.HORIZONTAL)
        {
            offset = 3;
        }
        else if (turn_type == 0 && anim_dir == ExObject.eDIR.DOWNWARD)
        {
            offset = 3;
        }
        else if (turn_type == 1 && anim_dir == ExObject.eDIR.DIAGONAL_DOWNWARD)
        {
            offset = 6;
        }

        // Complement of SetRollingTurnLongerStart: forward plays start+offset..end, and backward
        // plays start..start+offset from its far end. Type 0 with DOWNWARD going backward gives
        // 37..40 from offset 3.
        if( speed < 0.0f )
        {
            end = start + offset;
            initial = end-start;
        }
        else
        {
            start += offset;
        }

        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>転がり滑る(入り口でアニメつくらん版)アニメーションをセット</summary>
    public void SetRollingSlide1(Script_SpriteStudio_Root sprite, ExObject.eDIR dir,  float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)dir + 1));

        // "rolling_" 0..11, played once.
        int start = 0;
        int end = 11;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>転がり滑る(入り口でアニメつくった版)アニメーションをセット</summary>
    public void SetRollingSlide2(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, 
        ExObject.eSIDE rolling_to, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)dir + 1));

        // 12..18, moved 7 frames later to 19..25 when rolling LEFT.
        int start = 12;
        int end = start + 6;
        if (rolling_to == ExObject.eSIDE.LEFT)
        {
            start += 7;   // 左からのスタートのため
            end += 7;
        }

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>前にいくアニメーションをセット</summary>
    public void SetRollingForward(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)dir + 1));

        // 91..100, or 55..64 for HORIZONTAL_UPWARD and DOWNWARD_SIDE.
        int start = 91;
        if (dir == ExObject.eDIR.HORIZONTAL_UPWARD || dir == ExObject.eDIR.DOWNWARD_SIDE)
        {
            start = 55;
        }

        int end = start + 9;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>体を縮めるアニメーションをセット入り口</summary>
    /// param -> dir 向いてる方向
    /// param -> speed 再生速度
    public void SetClouchyStart(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)dir + 1));

        // The first six frames, 0..5, of the "rolling_" clip.
        int start = 0;
        int end = start + 5;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>体を縮めるアニメーションをセット出口(うずくまってる間)</summary>
    /// param -> dir 向いてる方向
    /// param -> speed 再生速度
    public void SetClouchy(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)dir + 1));

        // A four-frame hold of 59..62, or 37..40 for HORIZONTAL_UPWARD and DOWNWARD_SIDE.
        int start = 59;
        int end = start + 3;

        // 横の時専用
        if (dir == ExObject.eDIR.HORIZONTAL_UPWARD || dir == ExObject.eDIR.DOWNWARD_SIDE)
        {
            start = 37; // 横から
            end = start + 3;
        }
        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>体を縮めるアニメーションをセット出口(うずくまった直後)</summary>
    /// param -> dir 向いてる方向
    /// param -> speed 再生速度
    public void SetClouchyEnd(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed, bool rewind)
    {
        int anim_no = Utils.AnimationNo(sprite, "rolling_" + ((int)dir + 1));

        // Forward plays 6..11. With rewind it plays 0..5 backward from offset 5, reversing the
        // range of SetClouchyStart.
        int start = 6;      // 元に戻す
        int end = start + 5;
        int initial = 0;

        // 巻き戻し差分
        if (rewind)
        {
            start = 0;
            end = start + 5;
            speed *= -1.0f;
            initial = end - start;
        }


        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>体を縮めるアニメーションをセット出口(うずくまった直後)</summary>
    /// param -> dir 向いてる方向
    /// param -> speed 再生速度
    public void SetSittingParentStart(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "sitting_" + ((int)dir + 1));

        // 35..41 by default, 42..48 for L (equal to UP_L) and 49..55 for UP_R. Any other facing
        // uses the default.
        int start = 35;      // 元に戻す
        // 横の時専用
        if (face_dir == eFACE_DIR.L)
        {
            start += 7; // 横から
        }
        else if (face_dir == eFACE_DIR.UP_R)
        {
            start += 14; // UP_R
        }
        int end = start + 6;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>体を縮めるアニメーションをセット出口(うずくまった直後)</summary>
    /// param -> dir 向いてる方向
    /// param -> speed 再生速度
    public void SetSittingParentEnd(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "sitting_" + ((int)dir + 1));

        int start = 35;      // 元に戻す
        // 横の時専用
        if (face_dir == eFACE_DIR.L)
        {
            start += 7; // 横から
        }
        else if (face_dir == eFACE_DIR.UP_R)
        {
            start += 14; // UP_R
        }
        int end = start + 6;
        int initial = 0;

        // 巻き戻し差分
        {
            // These braces have no condition, so every call plays the SetSittingParentStart range
            // backward from its last frame.
            initial = end - start;
            speed *= -1.0f;
        }


        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>体を縮めるアニメーションをセット入り口</summary>
    /// param -> dir 向いてる方向
    /// param -> speed 再生速度
    public void SetSittingStart(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "sitting_" + ((int)dir + 1));

        // Five-frame blocks: 35..39, 40..44 for L, 45..49 for UP_R.
        int start = 35;      // 元に戻す
        // 横の時専用
        if (face_dir == eFACE_DIR.L)
        {
            start += 5; // 横から
        }
        else if (face_dir == eFACE_DIR.UP_R)
        {
            start += 10; // UP_R
        }
        int end = start + 4;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    
    /// <summary>体を縮めるアニメーションをセット出口(うずくまってる間)</summary>
    /// param -> dir 向いてる方向
    /// param -> speed 再生速度
    public void SetSitting(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir,
        float speed, int count = int.MaxValue)
    {
        int anim_no = Utils.AnimationNo(sprite, "sitting_" + ((int)dir + 1));

        // 0..3 by default, 5..8 for UP, 10..13 for L and 15..18 for UP_R, repeated count times.
        int start = 0;
        // 横の時専用
        if (face_dir == eFACE_DIR.UP)
        {
            start += 5; // ↑から
        }
        else if (face_dir == eFACE_DIR.L)
        {
            start += 10;
        }
        else if (face_dir == eFACE_DIR.UP_R)
        {
            start += 15;
        }
        int end = start + 3;

        AnimationPlay(sprite, anim_no, count, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>体を縮めるアニメーションをセット出口(うずくまってる間)</summary>
    /// param -> dir 向いてる方向
    /// param -> speed 再生速度
    public void SetSittingChg(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, 
        eFACE_DIR to_face_dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "sitting_" + ((int)dir + 1));

        // Picks a four-frame block: 20 for FRONT, 25 for L, 30 for UP_R, 0 otherwise. From UP the
        // block is chosen by the target and plays forward, except toward FRONT. From FRONT it
        // plays forward, and from L or UP_R it plays backward.
        int start = 0;
        int initial = 0;
        // 横の時専用
        if (face_dir == eFACE_DIR.FRONT)
        {
            start = 20; // FRONT
        }
        else if (face_dir == eFACE_DIR.UP)
        {
            if (to_face_dir == eFACE_DIR.FRONT)
            {
                start = 20; // FRONT
                speed *= -1.0f;
            }
            else if (to_face_dir == eFACE_DIR.L)
            {
                start = 25; // L
            }
            else if (to_face_dir == eFACE_DIR.UP_R)
            {
                start = 30; // UP_R
            }
        }
        else if (face_dir == eFACE_DIR.L)
        {
            start = 25;
            speed *= -1.0f; 
        }
        else if (face_dir == eFACE_DIR.UP_R)
        {
            start = 30;
            speed *= -1.0f; 
        }
        int end = start + 3;
        // 下方向などの場合は1フレームズラシ
        if (speed < 0.0f)
        {
            // Every backward case is moved one frame later and starts from its far end. Face L
            // gives 26..29, initial 3, with a negated rate.
            start+=1;
            end +=1;
            initial = end - start;
        }

        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>体を縮めるアニメーションをセット出口(うずくまってる間)</summary>
    public void SetSittingEnd(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, 
        eFACE_DIR face_dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "sitting_" + ((int)dir + 1));

        // Same ranges as SetSittingStart (35, 40 or 45, five frames each), always played backward
        // from offset 4.
        int start = 35;      // 元に戻す
        // 横の時専用
        if (face_dir == eFACE_DIR.L)
        {
            start += 5;
        }
        else if (face_dir == eFACE_DIR.UP_R)
        {
            start += 10;
        }
        int end = start + 4;

        speed *= -1.0f;
        int initial = end - start;
        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>ひっかくのアニメーションをセット</summary>
    public void SetScratch(Script_SpriteStudio_Root sprite, ExObject.eDIR dir,
            ExObject.eSIDE legs, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "playful_" + ((int)dir + 1));

        // 80..89, or 91..100 when legs is RIGHT.
        int start = 80;
        if (legs == ExObject.eSIDE.RIGHT)
        {
            start = 91;
        }
        int end = start + 9;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);

    }

    /// <summary>*ピタっ*</summary>
    public void SetLookinStart(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "enter_" + ((int)dir + 1));

        // "enter_" 0..4, played once.
        int start = 0;
        int end = start + 4;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>*ピタっ*</summary>
    public void SetLookin(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, eFACE_DIR face_dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "enter_" + ((int)dir + 1));

        // 5..9, 10..14 for L and 15..19 for UP_R.
        int start = 5;
        // 横の時専用
        if (face_dir == eFACE_DIR.L)
        {
            start += 5; // 横から
        }
        else if (face_dir == eFACE_DIR.UP_R)
        {
            start += 10; // 横から
        }
        int end = start + 4;

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>*ピタっ*</summary>
    public void SetLookinChg(Script_SpriteStudio_Root sprite, ExObject.eDIR dir,
        eFACE_DIR from, eFACE_DIR to, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "enter_" + ((int)dir + 1));

        // 20..24, or 25..29 when either facing is UP_R. The rate is reversed when the target is
        // UP.
        int start = 20;
        // 横の時専用
        if (to == eFACE_DIR.UP_R || from == eFACE_DIR.UP_R)
        {
            start += 5; // 横へ
        }
        int end = start + 4;

        if (to == eFACE_DIR.UP)
        {
            speed *= -1.0f;
        }

        AnimationPlay(sprite, anim_no, 1, 0, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }

    /// <summary>*ピタっ*</summary>
    public void SetLookinEnd(Script_SpriteStudio_Root sprite, ExObject.eDIR dir, float speed)
    {
        int anim_no = Utils.AnimationNo(sprite, "enter_" + ((int)dir + 1));

        // Reverse of SetLookinStart: 0..4 played backward. Initial 4 equals end - start here
        // because start is 0.
        int start = 0;
        int end = start + 4;
        int initial = end;
        speed *= -1.0f;

        AnimationPlay(sprite, anim_no, 1, initial, speed,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>底でぬくぬくしているアニメ</summary>
    public void SetTransparent(Script_SpriteStudio_Root sprite)
    {
        int anim_no = Utils.AnimationNo(sprite, "sleep");

        // Holds the single frame 133 of the "sleep" clip, once, at rate 1.0.
        int frame = 133;

        AnimationPlay(sprite, anim_no, 1, 0, 1.0f,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, frame, "_start", frame);
    }
    /// <summary>底でぬくぬくしていたアニメから表示に戻る</summary>
    public void SetAppear(Script_SpriteStudio_Root sprite)
    {
        int anim_no = Utils.AnimationNo(sprite, "sleep");

        // Plays on from that held frame, 133..139, at a fixed rate of 0.8.
        int start = 133;
        int end = start + 6;

        AnimationPlay(sprite, anim_no, 1, 0, 0.8f,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", end);
    }
    /// <summary>冬眠</summary>
    public void SetHibernation(Script_SpriteStudio_Root sprite)
    {
        int anim_no = Utils.AnimationNo(sprite, "sleep");

        // Holds frame 139, the last frame of the SetAppear range, at rate 0.8.
        int start = 139;
        AnimationPlay(sprite, anim_no, 1, 0, 0.8f,
            Script_SpriteStudio_Root.PlayStyle.NORMAL, null, start, "_start", start);
    }
    /// <summary>再生中のアニメーションフレーム取得</summary>
    public int GetFrameNow(Script_SpriteStudio_Root sprite)
    {
        // Returns the current position within the range, FrameNoNow minus FrameNoStart of the
        // given root. It returns -1 until AnimationPlay has run for _sprite, since only that call
        // sets _animation_no.
        if (_animation_no != -1)
            return sprite.FrameNoNow-sprite.FrameNoStart;
        return -1;
    }
}
