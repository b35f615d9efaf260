/*
 * Builds, saves and advances a skill tree for ten animals, and turns mastered skills into periodic
 * happiness. InitCharaterData lays out every character, level and node through SetCharacter,
 * SetLevel and SetNode. Those three share a cursor (ID, Lv, N), which GetState and GetUnlock use
 * to read each node's saved state and remaining-prerequisite counter from PlayerPrefs. ReadCSV
 * then overwrites every node's point values, and InitCycleHappy totals the mastered ones. At run
 * time, Master marks one node mastered and feeds each of its unlock entries to _master, which
 * lowers counters, opens nodes and levels, and collects events; the static Master* callbacks
 * queued among those events apply the game effects. Suspend and Resume change node states only in
 * memory, and the lookup tables convert between animation enums and small indexes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the whole tree in character, indexed by the ID_ constants. Each node's state and counter
/// live both in these objects and in PlayerPrefs under KEY_STATE or KEY_UNLOCK plus
/// "id_level_node", and each character's level lives under KEY_LEVEL plus its id. The two copies
/// are kept in step by Master and _master, which update the object and write the key together;
/// Suspend and Resume change only the object.
/// </summary>
public class DataStatus : Module {
    
    public bool debug_ads;
    /// <summary>
    /// DISABLED nodes still have a nonzero counter or were never opened. _master switches a node to
    /// ENABLED on the decrement that brings its counter to zero, and Master sets MASTER. Only
    /// MASTER nodes count toward level rises, gold crowns and the cycle_happy totals.
    /// </summary>
    public enum eSTATE {
        DISABLED,
        ENABLED,
        MASTER
    }
    /// <summary>
    /// Wildcard passed to Suspend or Resume in place of an id, a level or a node, so that the call
    /// covers every entry at that depth.
    /// </summary>
    public const int ALL = -1;
    /// <summary>
    /// These values are used as indexes into character and as the id stored in sUNLOCK links.
    /// ID_MAX sizes the array and bounds every whole-tree loop, so a new animal needs a new id
    /// below an increased ID_MAX.
    /// </summary>
    public const int ID_PIG = 0;
    public const int ID_LITTLE_PIG = 1;
    public const int ID_BUTTERFLY = 2;
    public const int ID_CHICKEN = 3;
    public const int ID_CHICK = 4;
    public const int ID_RABBIT = 5;
    public const int ID_DUCK = 6;
    public const int ID_DUCK_CHICK = 7;
    public const int ID_PENGUIN = 8;
    public const int ID_BAMBI = 9;
    public const int ID_MAX = 10;

    /// <summary>
    /// Keys are completed by appending the character id, or "id_level_node". For example, the state
    /// of little pig level 3 node 2 is stored as "KEY_STATE_1_3_2", and that character's level as
    /// "KEY_LEVEL_1".
    /// </summary>
    public const string KEY_LEVEL = "KEY_LEVEL_";
    public const string KEY_STATE = "KEY_STATE_";
    public const string KEY_UNLOCK = "KEY_UNLOCK_";
    
    /// <summary>
    /// One animal's tree. The node array has one slot per tree level and is indexed by the level
    /// number.
    /// </summary>
    public class sCHARACTER  {
        public int id;
        public int text;
        /// <summary>
        /// Opened-level count. 0 means the animal has not appeared yet; 1 means level index 0 is
        /// open; in general level-1 is the index of the highest open level. _master raises it one
        /// step at a time, and it is saved under KEY_LEVEL.
        /// </summary>
        public int level;
        public Data.eSEASON season;
        /// <summary>
        /// Its length must equal the number of SetLevel calls made for this character, because the
        /// whole-tree loops dereference every slot.
        /// </summary>
        public sNODE[] node;
        public sCHARACTER(int id_, int text_, int level_, Data.eSEASON season_, sNODE[] node_) {
            id = id_;
            text = text_;
            level = level_;
            season = season_;
            node = node_;
        }
    };
    
    /// <summary>
    /// One tree level. lv equals the level's slot in sCHARACTER.node, and data holds the nodes of
    /// that level in the order SetNode created them.
    /// </summary>
    public class sNODE {
        public int lv;
        public int text;
        public int overview_text;
        public sNODE_DATA[] data;
        public sNODE(int lv_, int text_, int overview_text_, sNODE_DATA[] data_) {
            lv = lv_;
            text = text_;
            overview_text = overview_text_;
            data = data_;
        }
    };
    
    /// <summary>
    /// One skill node. ReadCSV replaces need_point, cycle and point after the tree is built. The
    /// unlock array lists the effects of mastering this node, and they are processed in array
    /// order.
    /// </summary>
    public class sNODE_DATA {
        public int text;
        public eSTATE state;
        public int need_point;
        /// <summary>
        /// Selects the cycle_happy bucket: a cycle of c adds point to bucket c-1. A cycle of 0
        /// gives no periodic happiness, and values above 10 are skipped by InitCycleHappy.
        /// </summary>
        public int cycle;
        public int point;
        /// <summary>
        /// How many more predecessor masteries this node needs. Its default, as passed to
        /// GetUnlock, must equal the number of links in the tree that target it. For example, pig
        /// level 2 node 0 starts at 2 because both pig level 1 nodes point at it.
        /// </summary>
        public int unlock_count;
        public sUNLOCK[] unlock;
        public sNODE_DATA(int text_, eSTATE state_, int need_point_, int cycle_, int point_, int unlock_count_, sUNLOCK[] unlock_ ) {
            text = text_;
            state = state_;
            cycle = cycle_;
            need_point = need_point_;
            point = point_;
            unlock_count = unlock_count_;
            unlock = unlock_;
        }
    };
    
    /// <summary>
    /// Serves two roles. As a tree link, it names a target (id, lv, node), where node -1 means
    /// every node of that level. As a GOLD_CROWN entry, it only checks whether a level is complete.
    /// With a callback, it carries a delegate plus an int argument in id. The same type is also
    /// used for the events that Master returns.
    /// </summary>
    public class sUNLOCK {
        public int id;
        public int lv;
        public int node;
        public eTYPE type;
        public Callback callback;
        /// <summary>
        /// LEVEL_UP and CHANGE_CHAR are only created by _master as events. Tree entries use UNLOCK,
        /// or GOLD_CROWN for the completion check.
        /// </summary>
        public enum eTYPE {UNLOCK, LEVEL_UP, CHANGE_CHAR, GOLD_CROWN};
        /// <summary>
        /// Used for GOLD_CROWN entries in the tree and for the CHANGE_CHAR and LEVEL_UP events that
        /// _master emits.
        /// </summary>
        public sUNLOCK(int id_, int lv_, int node_, eTYPE type_ ) {
            id = id_;
            lv = lv_;
            node = node_;
            type = type_;
            callback = null;
        }
        /// <summary>
        /// Plain link form. It is also the shape of the new-character event (lv -1, node -1), the
        /// whole-level event (node -1) and the sibling-node event.
        /// </summary>
        public sUNLOCK(int id_, int lv_, int node_ ) {
            id = id_;
            lv = lv_;
            node = node_;
            type = eTYPE.UNLOCK;
            callback = null;
        }
        /// <summary>
        /// Callback-only form. id, lv and node are all -1, so _master must test callback before
        /// using id or lv as indexes.
        /// </summary>
        public sUNLOCK(Callback c) {
            id = -1;
            lv = -1;
            node = -1;
            type = eTYPE.UNLOCK;
            callback = c;
        }
        /// <summary>
        /// Callback with an argument. The callback reads the value back from unlock.id: an
        /// admission index, a season index, an animal index for food, or a face slot.
        /// </summary>
        public sUNLOCK(int id_, Callback c) {
            id = id_;
            lv = -1;
            node = -1;
            type = eTYPE.UNLOCK;
            callback = c;
        }
        /// <summary>
        /// The callback receives the PigManager that the caller supplies and the event copy from
        /// Master's list, not the tree entry, because _master copies only id and callback into a
        /// new sUNLOCK.
        /// </summary>
        public delegate void Callback(PigManager pm, sUNLOCK unlock);
    };

    /// <summary>
    /// Each animal's group counts up from 0, and its *_MAX equals the number of levels
    /// InitCharaterData builds for that animal (16 for the pig, 3 for the butterfly, 7 for the
    /// chicken, 8 for the rabbit). The values line up with levels that queue related callbacks:
    /// PIG_SLEEP_ST 12 with MasterParentPigSleep, PIG_FOOD 14 with MasterParentFood, and PIG_SEASON
    /// 15 with MasterSeason.
    /// </summary>
    public const int PIG_STANDUP_FR = 0;
    public const int PIG_SE = 1;
    public const int PIG_DIR = 2;
    public const int PIG_WALK_FR = 3;
    public const int PIG_STANDUP_DW = 4;
    public const int PIG_WALK_DW = 5;
    public const int PIG_STANDUP_UP = 6;
    public const int PIG_WALK_UP = 7;
    public const int PIG_RUN_FR = 8;
    public const int PIG_RUN_UP = 9;
    public const int PIG_SITTING_FR = 10;
    public const int PIG_SITTING_UP = 11;
    public const int PIG_SLEEP_ST = 12;
    public const int PIG_SLEEP_DW = 13;
    public const int PIG_FOOD = 14;
    public const int PIG_SEASON = 15;
    public const int PIG_MAX = 16;
    
/* 子ブタ */
    public const int LPIG_BORN = 0;
    /// <summary>
    /// Little pig levels: LPIG_BORN 0 matches the level that queues MasterLittlePigBorn,
    /// LPIG_INCREASE 15 the nine-node level of admissions 1 to 9, and LPIG_MILK 16 the level that
    /// queues MasterMilk. LPIG_MAX 17 equals the little pig's level count.
    /// </summary>
    public const int LPIG_STANDUP_FR = 1;
    public const int LPIG_DIR = 2;
    public const int LPIG_WALK_FR = 3;
    public const int LPIG_SE = 4;
    public const int LPIG_STANDUP_DW = 5;
    public const int LPIG_WALK_DW = 6;
    public const int LPIG_STANDUP_UP = 7;
    public const int LPIG_WALK_UP = 8;
    public const int LPIG_RUN_FR = 9;
    public const int LPIG_SITTING_FR = 10;
    public const int LPIG_SITTING_UP = 11;
    public const int LPIG_SLEEP = 12;
    public const int LPIG_SCRATCH = 13;
    public const int LPIG_PLAYFUL = 14;
    public const int LPIG_INCREASE = 15;
    public const int LPIG_MILK = 16;
    public const int LPIG_MAX = 17;

    /// <summary>
    /// A separate sequence that restarts at 0 and is independent of the LPIG_ level numbers above.
    /// </summary>
    public const int LPIG_DATA_JUMP = 0;
    public const int LPIG_DATA_ROLLING = 1;
    public const int LPIG_DATA_GETON = 2;
    public const int LPIG_DATA_GRAB = 3;

    /* バタフライ */

    public const int BFLY_COME = 0;
    public const int BFLY_COLOR = 1;
    public const int BFLY_INCREASE = 2;
    public const int BFLY_MAX = 3;

    /* チキン */

    public const int CHKN_COME = 0;
    public const int CHKN_STANDUP = 1;
    public const int CHKN_DIR = 2;
    public const int CHKN_WALK = 3;
    public const int CHKN_SE = 4;
    public const int CHKN_SLEEP = 5;
    public const int CHKN_FOOD = 6;
    public const int CHKN_MAX = 7;
    
    /* チキンヒナ */
    public const int CHCK_BORN = 0;
    public const int CHCK_STANDUP = 1;
    public const int CHCK_DIR = 2;
    public const int CHCK_WALK = 3;
    public const int CHCK_SE = 4;
    public const int CHCK_SLEEP = 5;
    public const int CHCK_INCREASE = 6;
    public const int CHCK_MAX = 7;

    /* ラビット */
    public const int RBBT_COME = 0;
    public const int RBBT_STANDUP = 1;
    public const int RBBT_DIR = 2;
    public const int RBBT_WALK = 3;
    /// <summary>
    /// RBBT_COLOR 4 and BFLY_COLOR 1 name levels built with the same text pair, 64 and 109.
    /// </summary>
    public const int RBBT_COLOR = 4;
    public const int RBBT_SLEEP = 5;
    public const int RBBT_INCREASE = 6;
    public const int RBBT_FOOD = 7;
    public const int RBBT_MAX = 8;

    /* ペンギン */
    public const int PNGN_COME = 0;
    public const int PNGN_STANDUP = 1;
    public const int PNGN_DIR = 2;
    public const int PNGN_WALK = 3;
    public const int PNGN_SE = 4;
    public const int PNGN_SLEEP = 5;
    public const int PNGN_INCREASE = 6;
    public const int PNGN_FOOD = 7;
    public const int PNGN_MAX = 8;

    /* バンビ */
    public const int BMBI_COME = 0;
    public const int BMBI_STANDUP = 1;
    public const int BMBI_DIR = 2;
    public const int BMBI_WALK = 3;
    public const int BMBI_RUN = 4;
    public const int BMBI_SLEEP = 5;
    public const int BMBI_INCREASE = 6;
    public const int BMBI_FOOD = 7;
    public const int BMBI_MAX = 8;

    /// <summary>
    /// Number of mastered nodes with a periodic value. InitCycleHappy recounts it from saved
    /// states, counting only cycles 1 to 10, and AddCycleHappy adds one for each later mastery that
    /// Master passes on.
    /// </summary>
    public int master_count;

	/// <summary>
	/// Every slot is filled by SetCharacter during InitCharaterData. ReadCSV, InitCycleHappy and
	/// the full-tree form of TemporaryState dereference all ten entries, so they must run
	/// afterwards.
	/// </summary>
	public sCHARACTER[] character; //! ALLOC : 10
    
    /// <summary>
    /// Build cursor. SetCharacter and SetLevel reset it, and SetNode places a node at N before
    /// advancing it. GetState and GetUnlock read the cursor to build the key of the node about to
    /// be placed.
    /// </summary>
    private int ID = -1;
    private int Lv = -1;
    private int N = -1;

    /// <summary>
    /// Only sizes the array. The entries stay null until InitCharaterData runs.
    /// </summary>
    public DataStatus() {
        character = new sCHARACTER[ID_MAX];
    }

    /// <summary>
    /// Bucket i holds the summed point values of mastered nodes whose cycle is i+1. The size of 10
    /// limits usable cycles to 1 through 10.
    /// </summary>
    public int[] cycle_happy = new int[10];

    /// <summary>
    /// Rebuilds the whole tree from code and restores each node's state and counter, and each
    /// character's level, from PlayerPrefs. C# evaluates every argument of a SetNode call,
    /// including GetState() and GetUnlock(), before SetNode advances N, so those reads hit the keys
    /// of the very node being created. The need_point, cycle and point literals are replaced by
    /// ReadCSV at the end.
    /// </summary>
    protected void InitCharaterData() {
        sCHARACTER cr;
        sNODE node;
        sNODE_DATA data;

        /* ブタ */
        cr = SetCharacter(ID_PIG, 0, GetInt(KEY_LEVEL+ID_PIG, 1), Data.eSEASON.NONE, 16);
        // The pig's level defaults to 1 while every other animal defaults to 0, so the pig's level
        // 0 is open on a fresh save.
        node = SetLevel(cr, 0, 20, 89, 3);
        // The only node whose default state is ENABLED and whose default counter is 0, which makes
        // it the tree's entry point. Mastering it queues two callbacks and opens nodes 1 and 2 of
        // the same level; those come back as sibling events after the callbacks.
        data = SetNode(node, 10, (eSTATE)GetInt(KEY_STATE+ID_PIG+"_0_0", (int)eSTATE.ENABLED), 50, 1, 1, GetUnlock(0), 4);
        // MasterParentPigNewStand also appears on nodes 1 and 2, so each of the three level-0
        // masteries runs it once.
        data.unlock[0] = new sUNLOCK(MasterParentPigNewStand);
        data.unlock[1] = new sUNLOCK(MasterParentPigStandup);
        data.unlock[2] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[3] = new sUNLOCK(cr.id, node.lv, 2);
        // Nodes 1 and 2 each target every node of level 1 (node -1), and level-1 nodes start at 2.
        // The first of them brings those counters from 2 to 1. The second brings them to 0 and
        // sets them ENABLED; all three level-0 nodes are now MASTER, so the pig's level goes from
        // 1 to 2.
        data = SetNode(node, 11, GetState(), 100, 5, 5, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, -1);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewStand);
        data = SetNode(node, 12, GetState(), 200, 5, 5, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, -1);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewStand);

        // Two parallel nodes, both linking to node 0 of level 2, whose counter defaults to 2, so
        // level 2 waits for both.
        node = SetLevel(cr, 1, 42, 92, 2);
        // MasterBGM is queued from the first of the two nodes and MasterParentPigOink from the
        // second; each also lowers level 2 node 0's counter by one.
        data = SetNode(node, 44, GetState(), 500, 1, 1, GetUnlock(2), 2);
        data.unlock[0] = new sUNLOCK(MasterBGM);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv+1, 0);
        data = SetNode(node, 43, GetState(), 1000, 1, 1, GetUnlock(2), 2);
        data.unlock[0] = new sUNLOCK(MasterParentPigOink);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 2, 117, 90, 6);
        // Level 2 is a chain. Node 0 opens node 1, and so on, until node 5 opens the next level.
        // Node 0 defaults to 2 because two level-1 nodes feed it; nodes 1 to 5 default to 1
        // because each has a single predecessor.
        data = SetNode(node, 30, GetState(), 2000, 10, 12, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data = SetNode(node, 31, GetState(), 3000, 10, 12, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data = SetNode(node, 32, GetState(), 3500, 10, 12, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data = SetNode(node, 33, GetState(), 4000, 10, 12, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 4);
        data = SetNode(node, 34, GetState(), 4500, 10, 12, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 5);
        data = SetNode(node, 35, GetState(), 5000, 10, 12, GetUnlock(1), 1);
        // Level 3 node 0 has a counter of 1, so mastering this last chain node opens it directly.
        // Every level-2 node is MASTER by then, so the level rise happens on the same call.
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 3, 24, 91, 3);
        // A three-node pattern repeated through level 9. Node 0 opens nodes 1 and 2, and both of
        // those link to node 0 of the next level, whose counter defaults to 2. Each node of the
        // level also queues the same face-pattern callback.
        data = SetNode(node, 10, GetState(), 6000, 5, 6, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterParentPigNewWalk);
        data = SetNode(node, 11, GetState(), 6000, 5, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewWalk);
        data = SetNode(node, 12, GetState(), 6000, 5, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewWalk);

        node = SetLevel(cr, 4, 21, 93, 3);
        // Default counter 2, matching the two links from level 3 nodes 1 and 2.
        data = SetNode(node, 13, GetState(), 8000, 3, 4, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterParentPigNewStand);
        data = SetNode(node, 14, GetState(), 8000, 3, 4, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewStand);
        data = SetNode(node, 15, GetState(), 8000, 3, 4, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewStand);

        node = SetLevel(cr, 5, 25, 94, 3);
        data = SetNode(node, 13, GetState(), 10000, 10, 15, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterParentPigNewWalk);
        data = SetNode(node, 14, GetState(), 10000, 10, 15, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewWalk);
        data = SetNode(node, 15, GetState(), 10000, 10, 15, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewWalk);

        node = SetLevel(cr, 6, 22, 95, 3);
        data = SetNode(node, 16, GetState(), 12500, 1, 2, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterParentPigNewStand);
        data = SetNode(node, 17, GetState(), 12500, 1, 2, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewStand);
        data = SetNode(node, 18, GetState(), 12500, 1, 2, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewStand);

        node = SetLevel(cr, 7, 26, 96, 3);
        data = SetNode(node, 16, GetState(), 15000, 5, 5, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterParentPigNewWalk);
        data = SetNode(node, 17, GetState(), 15000, 5, 5, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewWalk);
        data = SetNode(node, 18, GetState(), 15000, 5, 5, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewWalk);

        node = SetLevel(cr, 8, 28, 97, 3);
        data = SetNode(node, 10, GetState(), 18000, 1, 3, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterParentPigNewRun);
        data = SetNode(node, 11, GetState(), 18000, 1, 3, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewRun);
        data = SetNode(node, 12, GetState(), 18000, 1, 3, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewRun);

        node = SetLevel(cr, 9, 29, 98, 3);
        data = SetNode(node, 16, GetState(), 20000, 3, 6, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterParentPigNewRun);
        data = SetNode(node, 17, GetState(), 20000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewRun);
        data = SetNode(node, 18, GetState(), 20000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewRun);

        // Single-node level that feeds level 11 node 0, whose counter defaults to 1.
        node = SetLevel(cr, 10, 36, 99, 1);
        data = SetNode(node, 10, GetState(), 25000, 0, 20, GetUnlock(2), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewSitting);

        node = SetLevel(cr, 11, 37, 100, 3);
        data = SetNode(node, 16, GetState(), 25000, 0, 20, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data = SetNode(node, 17, GetState(), 25000, 0, 20, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewSitting);
        data = SetNode(node, 18, GetState(), 25000, 0, 20, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigNewSitting);

        // The node that queues MasterParentPigSleep. Level 13 node 0 has counter 1, so this node
        // alone opens it.
        node = SetLevel(cr, 12, 39, 101, 1);
        data = SetNode(node, 39, GetState(), 28000, 0, 400, GetUnlock(2), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterParentPigSleep);

        node = SetLevel(cr, 13, 40, 102, 1);
        // Links to the little pig instead of the pig's own level 14. Cross-character links never
        // raise the source's level, so the pig stays at character level 14 (top index 13). That
        // lasts until the little pig's last level lowers pig level 14 node 0's counter.
        data = SetNode(node, 40, GetState(), 28000, 0, 400, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(ID_LITTLE_PIG, 0, 0);

        node = SetLevel(cr, 14, 41, 103, 1);
        data = SetNode(node, 41, GetState(), 83000, 0, 500, GetUnlock(1), 2);
        // Node -1 opens all four level-15 nodes at once, since each has a default counter of 1.
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, -1);
        data.unlock[1] = new sUNLOCK(MasterParentFood);

        node = SetLevel(cr, 15, 45, 104, 4);
        // Each level-15 node opens a different animal's level 0 node 0, passes a season index from
        // 0 to 3 to MasterSeason, and queues MasterAllSeason. Only the first MasterSeason changes
        // anything, because it acts only while no season is set.
        data = SetNode(node, 112, GetState(), 85000, 0, 500, GetUnlock(1), 4);
        data.unlock[0] = new sUNLOCK(ID_BUTTERFLY, 0, 0);
        // This GOLD_CROWN entry is on all four level-15 nodes. It produces an event only for
        // whichever node is mastered last, when the scan finds all four MASTER.
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, -1, sUNLOCK.eTYPE.GOLD_CROWN);
        data.unlock[2] = new sUNLOCK(0, MasterSeason);
        data.unlock[3] = new sUNLOCK(MasterAllSeason);
        data = SetNode(node, 113, GetState(), 85000, 0, 500, GetUnlock(1), 4);
        data.unlock[0] = new sUNLOCK(ID_CHICKEN, 0, 0);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, -1, sUNLOCK.eTYPE.GOLD_CROWN);
        data.unlock[2] = new sUNLOCK(1, MasterSeason);
        data.unlock[3] = new sUNLOCK(MasterAllSeason);
        data = SetNode(node, 114, GetState(), 85000, 0, 500, GetUnlock(1), 4);
        data.unlock[0] = new sUNLOCK(ID_RABBIT, 0, 0);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, -1, sUNLOCK.eTYPE.GOLD_CROWN);
        data.unlock[2] = new sUNLOCK(2, MasterSeason);
        data.unlock[3] = new sUNLOCK(MasterAllSeason);
        data = SetNode(node, 115, GetState(), 85000, 0, 500, GetUnlock(1), 4);
        // Penguin level 0 node 0 defaults to a counter of 2. This link and the one from the
        // chick's last node are both needed before the penguin appears.
        data.unlock[0] = new sUNLOCK(ID_PENGUIN, 0, 0);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, -1, sUNLOCK.eTYPE.GOLD_CROWN);
        data.unlock[2] = new sUNLOCK(3, MasterSeason);
        data.unlock[3] = new sUNLOCK(MasterAllSeason);

        // 子ブタ
        cr = SetCharacter(ID_LITTLE_PIG, 1, GetInt(KEY_LEVEL+ID_LITTLE_PIG, 0), Data.eSEASON.NONE, 17);
        // The little pig starts at level 0. Its first node waits for pig level 13 with counter 1.
        // When that node turns ENABLED, _master raises this character from 0 to 1, emits a
        // new-character event and saves KEY_LEVEL_1.
        node = SetLevel(cr, 0, 70, 71, 1);
        data = SetNode(node, 70, GetState(), 30000, 10, 25, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigBorn);
        // Admission index 0 is passed in id. The chain at level 15 passes indexes 1 to 9 in order,
        // one per node.
        data.unlock[2] = new sUNLOCK(0, MasterLittlePigAdmission);

        node = SetLevel(cr, 1, 20, 89, 3);
        data = SetNode(node, 10, GetState(), 32000, 10, 25, GetUnlock(1), 4);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterLittlePigNewStand);
        data.unlock[3] = new sUNLOCK(MasterLittlePigStandup);
        data = SetNode(node, 11, GetState(), 32000, 10, 25, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewStand);
        data = SetNode(node, 12, GetState(), 32000, 10, 25, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewStand);

        node = SetLevel(cr, 2, 117, 90, 6);
        data = SetNode(node, 30, GetState(), 35000, 5, 10, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data = SetNode(node, 31, GetState(), 35000, 5, 10, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data = SetNode(node, 32, GetState(), 35000, 5, 10, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data = SetNode(node, 33, GetState(), 35000, 5, 10, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 4);
        data = SetNode(node, 34, GetState(), 35000, 5, 10, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 5);
        data = SetNode(node, 35, GetState(), 35000, 5, 10, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 3, 24, 91, 3);
        data = SetNode(node, 10, GetState(), 36000, 2, 5, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterLittlePigNewWalk);
        data = SetNode(node, 11, GetState(), 36000, 2, 5, GetUnlock(1), 2);
        // Nodes 1 and 2 of level 3 target all of level 4, which has one node with a default
        // counter of 2.
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, -1);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewWalk);
        data = SetNode(node, 12, GetState(), 36000, 2, 5, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, -1);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewWalk);

        // Single-node level whose node defaults to counter 2, matching the two links from level 3.
        node = SetLevel(cr, 4, 42, 92, 1);
        data = SetNode(node, 43, GetState(), 40000, 3, 8, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 5, 21, 93, 3);
        data = SetNode(node, 13, GetState(), 41000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterLittlePigNewStand);
        data = SetNode(node, 14, GetState(), 41000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewStand);
        data = SetNode(node, 15, GetState(), 41000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewStand);

        node = SetLevel(cr, 6, 25, 94, 3);
        data = SetNode(node, 13, GetState(), 43000, 2, 4, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterLittlePigNewWalk);
        data = SetNode(node, 14, GetState(), 43000, 2, 4, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewWalk);
        data = SetNode(node, 15, GetState(), 43000, 2, 4, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewWalk);

        node = SetLevel(cr, 7, 22, 95, 3);
        data = SetNode(node, 16, GetState(), 44000, 10, 20, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterLittlePigNewStand);
        data = SetNode(node, 17, GetState(), 44000, 10, 20, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewStand);
        data = SetNode(node, 18, GetState(), 44000, 10, 20, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewStand);

        node = SetLevel(cr, 8, 26, 96, 3);
        data = SetNode(node, 16, GetState(), 45000, 5, 10, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterLittlePigNewWalk);
        data = SetNode(node, 17, GetState(), 45000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewWalk);
        data = SetNode(node, 18, GetState(), 45000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewWalk);

        node = SetLevel(cr, 9, 27, 97, 3);
        data = SetNode(node, 10, GetState(), 50000, 1, 2, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterLittlePigNewRun);
        data = SetNode(node, 11, GetState(), 50000, 1, 2, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewRun);
        data = SetNode(node, 12, GetState(), 50000, 1, 2, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewRun);

        node = SetLevel(cr, 10, 36, 99, 1);
        data = SetNode(node, 10, GetState(), 52000, 0, 20, GetUnlock(2), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewSitting);

        node = SetLevel(cr, 11, 37, 100, 3);
        data = SetNode(node, 16, GetState(), 52000, 0, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(MasterLittlePigNewSitting);
        data = SetNode(node, 17, GetState(), 52000, 0, 20, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewSitting);
        data = SetNode(node, 18, GetState(), 52000, 0, 20, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigNewSitting);

        node = SetLevel(cr, 12, 38, 101, 1);
        data = SetNode(node, 38, GetState(), 54000, 0, 100, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 13, 47, 106, 1);
        data = SetNode(node, 47, GetState(), 60000, 0, 10, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, -1);

        // Four parallel nodes that all link to level 15 node 0, so that node waits for all four.
        node = SetLevel(cr, 14, 48, 107, 4);
        data = SetNode(node, 50, GetState(), 62000, 0, 10, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data = SetNode(node, 49, GetState(), 62000, 0, 10, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data = SetNode(node, 51, GetState(), 62000, 0, 10, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data = SetNode(node, 52, GetState(), 62000, 0, 10, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 15, 53, 80, 9);
        // Counter 4 matches the four links from level 14. Each of the nine chain nodes also queues
        // a birth and the next admission index.
        data = SetNode(node, 54, GetState(), 70000, 5, 10, GetUnlock(4), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(MasterLittlePigBorn);
        data.unlock[2] = new sUNLOCK(1, MasterLittlePigAdmission);
        data = SetNode(node, 55, GetState(), 71000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[1] = new sUNLOCK(MasterLittlePigBorn);
        data.unlock[2] = new sUNLOCK(2, MasterLittlePigAdmission);
        data = SetNode(node, 56, GetState(), 72000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data.unlock[1] = new sUNLOCK(MasterLittlePigBorn);
        data.unlock[2] = new sUNLOCK(3, MasterLittlePigAdmission);
        data = SetNode(node, 57, GetState(), 73000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 4);
        data.unlock[1] = new sUNLOCK(MasterLittlePigBorn);
        data.unlock[2] = new sUNLOCK(4, MasterLittlePigAdmission);
        data = SetNode(node, 58, GetState(), 74000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 5);
        data.unlock[1] = new sUNLOCK(MasterLittlePigBorn);
        data.unlock[2] = new sUNLOCK(5, MasterLittlePigAdmission);
        data = SetNode(node, 59, GetState(), 75000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 6);
        data.unlock[1] = new sUNLOCK(MasterLittlePigBorn);
        data.unlock[2] = new sUNLOCK(6, MasterLittlePigAdmission);
        data = SetNode(node, 60, GetState(), 76000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 7);
        data.unlock[1] = new sUNLOCK(MasterLittlePigBorn);
        data.unlock[2] = new sUNLOCK(7, MasterLittlePigAdmission);
        data = SetNode(node, 61, GetState(), 77000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 8);
        data.unlock[1] = new sUNLOCK(MasterLittlePigBorn);
        data.unlock[2] = new sUNLOCK(8, MasterLittlePigAdmission);
        data = SetNode(node, 62, GetState(), 78000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterLittlePigBorn);
        data.unlock[2] = new sUNLOCK(9, MasterLittlePigAdmission);

        node = SetLevel(cr, 16, 63, 108, 1);
        data = SetNode(node, 63, GetState(), 80000, 0, 100, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(MasterMilk);
        // Cross link back to the pig. With the pig at character level 14, opening pig level 14
        // node 0 passes the check 14 < 15. _master raises the pig to 15 and emits CHANGE_CHAR and
        // LEVEL_UP, both for level 14, followed by a plain event for that level.
        data.unlock[1] = new sUNLOCK(ID_PIG, 14, 0);

        /* バタフライ */
        cr = SetCharacter(ID_BUTTERFLY, 2, GetInt(KEY_LEVEL+ID_BUTTERFLY, 0), Data.eSEASON.SPRING, 3);
        // The butterfly appears through pig level 15 node 0. Its stored season is SPRING, and its
        // tree has only three levels.
        node = SetLevel(cr, 0, 65, 72, 1);
        data = SetNode(node, 66, GetState(), 90000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, -1);
        data.unlock[1] = new sUNLOCK(MasterButterflyBorn);
        data.unlock[2] = new sUNLOCK(0, MasterButterflyAdmission);

        node = SetLevel(cr, 1, 64, 109, 2);
        data = SetNode(node, 68, GetState(), 92000, 3, 6, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data = SetNode(node, 67, GetState(), 92000, 3, 6, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        // Level 2 is a four-node chain whose node 0 defaults to counter 2, because both level-1
        // nodes link to it.
        node = SetLevel(cr, 2, 53, 81, 4);
        data = SetNode(node, 54, GetState(), 94000, 10, 20, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(MasterButterflyBorn);
        data.unlock[2] = new sUNLOCK(1, MasterButterflyAdmission);
        data = SetNode(node, 55, GetState(), 94000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[1] = new sUNLOCK(MasterButterflyBorn);
        data.unlock[2] = new sUNLOCK(2, MasterButterflyAdmission);
        data = SetNode(node, 56, GetState(), 94000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data.unlock[1] = new sUNLOCK(MasterButterflyBorn);
        data.unlock[2] = new sUNLOCK(3, MasterButterflyAdmission);
        data = SetNode(node, 57, GetState(), 94000, 10, 20, GetUnlock(1), 3);
        // The last butterfly node has no onward link. It only reports completion through
        // GOLD_CROWN once all four level-2 nodes are MASTER, and it admits the fifth butterfly
        // (index 4).
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, -1, sUNLOCK.eTYPE.GOLD_CROWN);
        data.unlock[1] = new sUNLOCK(MasterButterflyBorn);
        data.unlock[2] = new sUNLOCK(4, MasterButterflyAdmission);

        /* チキン */
        cr = SetCharacter(ID_CHICKEN, 3, GetInt(KEY_LEVEL+ID_CHICKEN, 0), Data.eSEASON.SUMMER, 7);
        // The chicken appears through pig level 15 node 1. MasterChickenAdmission takes no index,
        // so it uses the id-less callback form.
        node = SetLevel(cr, 0, 65, 73, 1);
        data = SetNode(node, 66, GetState(), 90000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterChickBorn);
        data.unlock[2] = new sUNLOCK(MasterChickenAdmission);

        node = SetLevel(cr, 1, 19, 89, 3);
        data = SetNode(node, 10, GetState(), 92000, 3, 6, GetUnlock(1), 4);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        // Index 0 selects the adult chicken's slot in pm._chick. The chick's tree passes 1, which
        // matches MasterChickenFirstStand and MasterChickFirstStand reading slots 0 and 1.
        data.unlock[2] = new sUNLOCK(0, MasterChickNewStand);
        data.unlock[3] = new sUNLOCK(MasterChickenFirstStand);
        data = SetNode(node, 11, GetState(), 92000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterChickNewStand);
        data = SetNode(node, 12, GetState(), 92000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterChickNewStand);

        node = SetLevel(cr, 2, 117, 90, 6);
        data = SetNode(node, 30, GetState(), 94000, 10, 20, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data = SetNode(node, 31, GetState(), 94000, 10, 20, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data = SetNode(node, 32, GetState(), 94000, 10, 20, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data = SetNode(node, 33, GetState(), 94000, 10, 20, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 4);
        data = SetNode(node, 34, GetState(), 94000, 10, 20, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 5);
        data = SetNode(node, 35, GetState(), 94000, 10, 20, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 3, 23, 91, 3);
        data = SetNode(node, 10, GetState(), 96000, 1, 2, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(0, MasterChickNewWalk);
        data = SetNode(node, 11, GetState(), 96000, 1, 2, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterChickNewWalk);
        data = SetNode(node, 12, GetState(), 96000, 1, 2, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterChickNewWalk);

        node = SetLevel(cr, 4, 42, 92, 1);
        data = SetNode(node, 43, GetState(), 98000, 10, 20, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 5, 38, 101, 1);
        data = SetNode(node, 38, GetState(), 100000, 0, 100, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 6, 41, 110, 1);
        data = SetNode(node, 41, GetState(), 100000, 0, 100, GetUnlock(1), 4);
        // The chicken's last level opens both the chick and the duck. Each target's level 0 node 0
        // has counter 1, so both appear on this single mastery.
        data.unlock[0] = new sUNLOCK(ID_CHICK, 0, 0);
        data.unlock[1] = new sUNLOCK(ID_DUCK, 0, 0);
        data.unlock[2] = new sUNLOCK(cr.id, node.lv, -1, sUNLOCK.eTYPE.GOLD_CROWN);
        // Passes 2 to MasterFriendFood, where it is cast to Data.eSON and also used as the stomach
        // index.
        data.unlock[3] = new sUNLOCK(2, MasterFriendFood);

        /* チキンヒナ */
        cr = SetCharacter(ID_CHICK, 4, GetInt(KEY_LEVEL+ID_CHICK, 0), Data.eSEASON.SUMMER, 7);
        // The chick appears through the chicken's last level. It shares the birth callback with
        // the chicken and uses face slot 1 in pm._chick.
        node = SetLevel(cr, 0, 70, 74, 1);
        data = SetNode(node, 70, GetState(), 120000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterChickBorn);
        data.unlock[2] = new sUNLOCK(0, MasterChickAdmission);

        node = SetLevel(cr, 1, 19, 89, 3);
        data = SetNode(node, 10, GetState(), 122000, 5, 10, GetUnlock(1), 4);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(1, MasterChickNewStand);
        data.unlock[3] = new sUNLOCK(MasterChickFirstStand);
        data = SetNode(node, 11, GetState(), 122000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(1, MasterChickNewStand);
        data = SetNode(node, 12, GetState(), 122000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(1, MasterChickNewStand);

        node = SetLevel(cr, 2, 117, 90, 6);
        data = SetNode(node, 30, GetState(), 124000, 1, 2, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data = SetNode(node, 31, GetState(), 125000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data = SetNode(node, 32, GetState(), 126000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data = SetNode(node, 33, GetState(), 127000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 4);
        data = SetNode(node, 34, GetState(), 128000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 5);
        data = SetNode(node, 35, GetState(), 129000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 3, 23, 91, 3);
        data = SetNode(node, 10, GetState(), 130000, 3, 6, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(1, MasterChickNewWalk);
        data = SetNode(node, 11, GetState(), 130000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(1, MasterChickNewWalk);
        data = SetNode(node, 12, GetState(), 130000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(1, MasterChickNewWalk);

        node = SetLevel(cr, 4, 42, 92, 1);
        data = SetNode(node, 43, GetState(), 132000, 2, 4, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 5, 38, 101, 1);
        data = SetNode(node, 38, GetState(), 134000, 0, 50, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 6, 53, 82, 4);
        data = SetNode(node, 54, GetState(), 140000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(MasterChickBorn);
        data.unlock[2] = new sUNLOCK(1, MasterChickAdmission);
        data = SetNode(node, 55, GetState(), 141000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[1] = new sUNLOCK(MasterChickBorn);
        data.unlock[2] = new sUNLOCK(2, MasterChickAdmission);
        data = SetNode(node, 56, GetState(), 142000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data.unlock[1] = new sUNLOCK(MasterChickBorn);
        data.unlock[2] = new sUNLOCK(3, MasterChickAdmission);
        data = SetNode(node, 57, GetState(), 143000, 10, 20, GetUnlock(1), 4);
        // Second link to penguin level 0 node 0. Together with pig level 15 node 3, it brings that
        // counter from 2 to 0.
        data.unlock[0] = new sUNLOCK(ID_PENGUIN, 0, 0);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, -1, sUNLOCK.eTYPE.GOLD_CROWN);
        data.unlock[2] = new sUNLOCK(MasterChickBorn);
        data.unlock[3] = new sUNLOCK(4, MasterChickAdmission);

        /* ラビット */
        cr = SetCharacter(ID_RABBIT, 5, GetInt(KEY_LEVEL+ID_RABBIT, 0), Data.eSEASON.AUTUMN, 8);
        // The rabbit appears through pig level 15 node 2 and uses slot 0 in pm._rabbit for its
        // face and first-stand callbacks.
        node = SetLevel(cr, 0, 65, 75, 1);
        data = SetNode(node, 66, GetState(), 90000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterRabbitBorn);
        data.unlock[2] = new sUNLOCK(0, MasterRabbitAdmission);

        node = SetLevel(cr, 1, 19, 89, 3);
        data = SetNode(node, 10, GetState(), 92000, 3, 6, GetUnlock(1), 4);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(0, MasterRabbitNewStand);
        data.unlock[3] = new sUNLOCK(MasterRabbitFirstStand);
        data = SetNode(node, 11, GetState(), 92000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterRabbitNewStand);
        data = SetNode(node, 12, GetState(), 92000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterRabbitNewStand);

        node = SetLevel(cr, 2, 117, 90, 6);
        data = SetNode(node, 30, GetState(), 94000, 10, 20, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data = SetNode(node, 31, GetState(), 94000, 10, 20, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data = SetNode(node, 32, GetState(), 94000, 10, 20, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data = SetNode(node, 33, GetState(), 94000, 10, 20, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 4);
        data = SetNode(node, 34, GetState(), 94000, 10, 20, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 5);
        data = SetNode(node, 35, GetState(), 94000, 10, 20, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 3, 23, 91, 3);
        data = SetNode(node, 10, GetState(), 96000, 1, 2, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(0, MasterRabbitNewWalk);
        data = SetNode(node, 11, GetState(), 96000, 1, 2, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterRabbitNewWalk);
        data = SetNode(node, 12, GetState(), 96000, 1, 2, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterRabbitNewWalk);

        node = SetLevel(cr, 4, 64, 109, 1);
        data = SetNode(node, 69, GetState(), 97000, 1, 2, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 5, 38, 101, 1);
        data = SetNode(node, 38, GetState(), 98000, 0, 100, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 6, 53, 83, 3);
        data = SetNode(node, 54, GetState(), 98000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(MasterRabbitBorn);
        data.unlock[2] = new sUNLOCK(1, MasterRabbitAdmission);
        data = SetNode(node, 55, GetState(), 98000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[1] = new sUNLOCK(MasterRabbitBorn);
        data.unlock[2] = new sUNLOCK(2, MasterRabbitAdmission);
        data = SetNode(node, 56, GetState(), 98000, 5, 10, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterRabbitBorn);
        data.unlock[2] = new sUNLOCK(3, MasterRabbitAdmission);

        node = SetLevel(cr, 7, 41, 110, 1);
        data = SetNode(node, 41, GetState(), 100000, 0, 300, GetUnlock(1), 3);
        // Opens the bambi and passes 4 to MasterFriendFood.
        data.unlock[0] = new sUNLOCK(ID_BAMBI, 0, 0);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, -1, sUNLOCK.eTYPE.GOLD_CROWN);
        data.unlock[2] = new sUNLOCK(4, MasterFriendFood);

        /* アヒル */
        cr = SetCharacter(ID_DUCK, 6, GetInt(KEY_LEVEL+ID_DUCK, 0), Data.eSEASON.SUMMER, 7);
        // The duck appears through the chicken's last level. Its admission callback takes no
        // index.
        node = SetLevel(cr, 0, 65, 76, 1);
        data = SetNode(node, 66, GetState(), 120000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterDuckBorn);
        data.unlock[2] = new sUNLOCK(MasterDuckAdmission);

        node = SetLevel(cr, 1, 19, 89, 3);
        data = SetNode(node, 10, GetState(), 122000, 5, 10, GetUnlock(1), 4);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(0, MasterDuckNewStand);
        data.unlock[3] = new sUNLOCK(MasterDuckFirstStand);
        data = SetNode(node, 11, GetState(), 122000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterDuckNewStand);
        data = SetNode(node, 12, GetState(), 122000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterDuckNewStand);

        node = SetLevel(cr, 2, 117, 90, 6);
        data = SetNode(node, 30, GetState(), 124000, 1, 2, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data = SetNode(node, 31, GetState(), 125000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data = SetNode(node, 32, GetState(), 126000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data = SetNode(node, 33, GetState(), 127000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 4);
        data = SetNode(node, 34, GetState(), 128000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 5);
        data = SetNode(node, 35, GetState(), 129000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 3, 23, 91, 3);
        data = SetNode(node, 10, GetState(), 130000, 3, 6, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(0, MasterDuckNewWalk);
        data = SetNode(node, 11, GetState(), 130000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterDuckNewWalk);
        data = SetNode(node, 12, GetState(), 130000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterDuckNewWalk);

        node = SetLevel(cr, 4, 42, 92, 1);
        data = SetNode(node, 43, GetState(), 132000, 2, 4, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 5, 38, 101, 1);
        data = SetNode(node, 38, GetState(), 134000, 0, 300, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 6, 41, 110, 1);
        data = SetNode(node, 41, GetState(), 135000, 0, 300, GetUnlock(1), 3);
        // Opens the duck chick, the only link into that character.
        data.unlock[0] = new sUNLOCK(ID_DUCK_CHICK, 0, 0);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, -1, sUNLOCK.eTYPE.GOLD_CROWN);
        data.unlock[2] = new sUNLOCK(3, MasterFriendFood);

        /* アヒルヒナ */
        cr = SetCharacter(ID_DUCK_CHICK, 7, GetInt(KEY_LEVEL+ID_DUCK_CHICK, 0), Data.eSEASON.SUMMER, 7);
        // The duck chick shares MasterDuckBorn with the duck and uses slot 1 in pm._duck.
        node = SetLevel(cr, 0, 70, 77, 1);
        data = SetNode(node, 70, GetState(), 160000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterDuckBorn);
        data.unlock[2] = new sUNLOCK(0, MasterDuckChickAdmission);

        node = SetLevel(cr, 1, 19, 89, 3);
        data = SetNode(node, 10, GetState(), 170000, 5, 10, GetUnlock(1), 4);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(1, MasterDuckNewStand);
        data.unlock[3] = new sUNLOCK(MasterDuckChickFirstStand);
        data = SetNode(node, 11, GetState(), 170000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(1, MasterDuckNewStand);
        data = SetNode(node, 12, GetState(), 170000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(1, MasterDuckNewStand);

        node = SetLevel(cr, 2, 117, 90, 6);
        data = SetNode(node, 30, GetState(), 172000, 1, 2, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data = SetNode(node, 31, GetState(), 172000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data = SetNode(node, 32, GetState(), 172000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data = SetNode(node, 33, GetState(), 172000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 4);
        data = SetNode(node, 34, GetState(), 172000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 5);
        data = SetNode(node, 35, GetState(), 172000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 3, 23, 91, 3);
        data = SetNode(node, 10, GetState(), 174000, 3, 6, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(1, MasterDuckNewWalk);
        data = SetNode(node, 11, GetState(), 174000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(1, MasterDuckNewWalk);
        data = SetNode(node, 12, GetState(), 174000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(1, MasterDuckNewWalk);

        node = SetLevel(cr, 4, 42, 92, 1);
        data = SetNode(node, 43, GetState(), 176000, 2, 4, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 5, 38, 101, 1);
        data = SetNode(node, 38, GetState(), 178000, 0, 50, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 6, 53, 84, 4);
        data = SetNode(node, 54, GetState(), 180000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(MasterDuckBorn);
        data.unlock[2] = new sUNLOCK(1, MasterDuckChickAdmission);
        data = SetNode(node, 55, GetState(), 180000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[1] = new sUNLOCK(MasterDuckBorn);
        data.unlock[2] = new sUNLOCK(2, MasterDuckChickAdmission);
        data = SetNode(node, 56, GetState(), 180000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data.unlock[1] = new sUNLOCK(MasterDuckBorn);
        data.unlock[2] = new sUNLOCK(3, MasterDuckChickAdmission);
        data = SetNode(node, 57, GetState(), 180000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, -1, sUNLOCK.eTYPE.GOLD_CROWN);
        data.unlock[1] = new sUNLOCK(MasterDuckBorn);
        data.unlock[2] = new sUNLOCK(4, MasterDuckChickAdmission);

        /* ペンギン */
        cr = SetCharacter(ID_PENGUIN, 8, GetInt(KEY_LEVEL+ID_PENGUIN, 0), Data.eSEASON.WINTER, 8);
        node = SetLevel(cr, 0, 65, 78, 1);
        // Default counter 2, matching the links from pig level 15 node 3 and the chick's last
        // node. Only the second of those makes the penguin appear.
        data = SetNode(node, 66, GetState(), 200000, 10, 20, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterPenguinBorn);
        data.unlock[2] = new sUNLOCK(0, MasterPenguinAdmission);

        node = SetLevel(cr, 1, 19, 89, 3);
        data = SetNode(node, 10, GetState(), 210000, 5, 10, GetUnlock(1), 4);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(0, MasterPenguinNewStand);
        data.unlock[3] = new sUNLOCK(MasterPenguinFirstStand);
        data = SetNode(node, 11, GetState(), 210000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterPenguinNewStand);
        data = SetNode(node, 12, GetState(), 210000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterPenguinNewStand);

        node = SetLevel(cr, 2, 117, 90, 6);
        data = SetNode(node, 30, GetState(), 230000, 1, 2, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data = SetNode(node, 31, GetState(), 230000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data = SetNode(node, 32, GetState(), 230000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data = SetNode(node, 33, GetState(), 230000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 4);
        data = SetNode(node, 34, GetState(), 230000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 5);
        data = SetNode(node, 35, GetState(), 230000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 3, 23, 91, 3);
        data = SetNode(node, 10, GetState(), 240000, 3, 6, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(0, MasterPenguinNewWalk);
        data = SetNode(node, 11, GetState(), 240000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterPenguinNewWalk);
        data = SetNode(node, 12, GetState(), 240000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterPenguinNewWalk);

        node = SetLevel(cr, 4, 42, 92, 1);
        data = SetNode(node, 43, GetState(), 250000, 2, 4, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 5, 38, 101, 1);
        data = SetNode(node, 38, GetState(), 260000, 0, 50, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 6, 53, 85, 6);
        data = SetNode(node, 54, GetState(), 270000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(MasterPenguinBorn);
        data.unlock[2] = new sUNLOCK(1, MasterPenguinAdmission);
        data = SetNode(node, 55, GetState(), 270000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[1] = new sUNLOCK(MasterPenguinBorn);
        data.unlock[2] = new sUNLOCK(2, MasterPenguinAdmission);
        data = SetNode(node, 56, GetState(), 270000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data.unlock[1] = new sUNLOCK(MasterPenguinBorn);
        data.unlock[2] = new sUNLOCK(3, MasterPenguinAdmission);
        data = SetNode(node, 57, GetState(), 270000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 4);
        data.unlock[1] = new sUNLOCK(MasterPenguinBorn);
        data.unlock[2] = new sUNLOCK(4, MasterPenguinAdmission);
        data = SetNode(node, 58, GetState(), 270000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 5);
        data.unlock[1] = new sUNLOCK(MasterPenguinBorn);
        data.unlock[2] = new sUNLOCK(5, MasterPenguinAdmission);
        data = SetNode(node, 59, GetState(), 270000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterPenguinBorn);
        data.unlock[2] = new sUNLOCK(6, MasterPenguinAdmission);

        node = SetLevel(cr, 7, 41, 110, 1);
        data = SetNode(node, 41, GetState(), 280000, 0, 50, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, -1, sUNLOCK.eTYPE.GOLD_CROWN);
        data.unlock[1] = new sUNLOCK(5, MasterFriendFood);

        /* バンビ */
        cr = SetCharacter(ID_BAMBI, 9, GetInt(KEY_LEVEL+ID_BAMBI, 0), Data.eSEASON.AUTUMN, 8);
        // The bambi appears through the rabbit's last level. Its stand, walk and run callbacks all
        // use slot 0 in pm._bambi.
        node = SetLevel(cr, 0, 65, 79, 1);
        data = SetNode(node, 66, GetState(), 120000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterBambiBorn);
        data.unlock[2] = new sUNLOCK(0, MasterBambiAdmission);

        node = SetLevel(cr, 1, 19, 89, 3);
        data = SetNode(node, 10, GetState(), 122000, 5, 10, GetUnlock(1), 4);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(0, MasterBambiNewStand);
        data.unlock[3] = new sUNLOCK(MasterBambiFirstStand);
        data = SetNode(node, 11, GetState(), 122000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterBambiNewStand);
        data = SetNode(node, 12, GetState(), 122000, 5, 10, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterBambiNewStand);

        node = SetLevel(cr, 2, 117, 90, 6);
        data = SetNode(node, 30, GetState(), 124000, 1, 2, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data = SetNode(node, 31, GetState(), 125000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 2);
        data = SetNode(node, 32, GetState(), 126000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 3);
        data = SetNode(node, 33, GetState(), 127000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 4);
        data = SetNode(node, 34, GetState(), 128000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 5);
        data = SetNode(node, 35, GetState(), 129000, 1, 2, GetUnlock(1), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 3, 23, 91, 3);
        data = SetNode(node, 10, GetState(), 130000, 3, 6, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(0, MasterBambiNewWalk);
        data = SetNode(node, 11, GetState(), 130000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterBambiNewWalk);
        data = SetNode(node, 12, GetState(), 130000, 3, 6, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterBambiNewWalk);

        node = SetLevel(cr, 4, 28, 97, 3);
        data = SetNode(node, 10, GetState(), 132000, 2, 4, GetUnlock(2), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(cr.id, node.lv, 2);
        data.unlock[2] = new sUNLOCK(0, MasterBambiNewRun);
        data = SetNode(node, 11, GetState(), 132000, 2, 4, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterBambiNewRun);
        data = SetNode(node, 12, GetState(), 132000, 2, 4, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(0, MasterBambiNewRun);

        node = SetLevel(cr, 5, 38, 101, 1);
        data = SetNode(node, 38, GetState(), 134000, 0, 100, GetUnlock(2), 1);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);

        node = SetLevel(cr, 6, 53, 86, 2);
        data = SetNode(node, 54, GetState(), 140000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, 1);
        data.unlock[1] = new sUNLOCK(MasterBambiBorn);
        data.unlock[2] = new sUNLOCK(1, MasterBambiAdmission);
        data = SetNode(node, 55, GetState(), 142000, 10, 20, GetUnlock(1), 3);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv+1, 0);
        data.unlock[1] = new sUNLOCK(MasterBambiBorn);
        data.unlock[2] = new sUNLOCK(2, MasterBambiAdmission);

        node = SetLevel(cr, 7, 41, 110, 1);
        data = SetNode(node, 41, GetState(), 143000, 0, 100, GetUnlock(1), 2);
        data.unlock[0] = new sUNLOCK(cr.id, node.lv, -1, sUNLOCK.eTYPE.GOLD_CROWN);
        // Passes 6 to MasterFriendFood. This is the last node built, so it must also be the last
        // row ReadCSV consumes.
        data.unlock[1] = new sUNLOCK(6, MasterFriendFood);

        // The order is required. ReadCSV writes into every node and needs the complete tree.
        // InitCycleHappy sums the cycle and point values that the CSV has just supplied.
        ReadCSV("CSV/happy_data");
        InitCycleHappy();
    }

    /// <summary>
    /// Reads the stored state of the cursor node and defaults to DISABLED when no key exists. Any
    /// stored int is cast without a range check.
    /// </summary>
    eSTATE GetState() {
        int state = GetInt(DataStatus.KEY_STATE+ID+"_"+Lv+"_"+N, (int)eSTATE.DISABLED);
        return (eSTATE)state;    
    }
    
    /// <summary>
    /// Returns the stored remaining count, or the given default on a fresh save. Once _master has
    /// written a counter, the stored value wins over the default.
    /// </summary>
    private int GetUnlock(int default_value) {
        return GetInt(DataStatus.KEY_UNLOCK+ID+"_"+Lv+"_"+N, default_value);
    }
    
    /// <summary>
    /// Falls back to the default only when the key is absent, so a stored 0 is returned as 0.
    /// </summary>
    protected int GetInt(string key, int default_value) {
        if (PlayerPrefs.HasKey(key)!=false) {
            return PlayerPrefs.GetInt(key);
        }
        return default_value;
    }

    /// <summary>
    /// Resets the cursor to level 0 node 0 and replaces any existing entry for the id. array_length
    /// must equal the number of SetLevel calls that follow.
    /// </summary>
    sCHARACTER SetCharacter(int id, int text, int level, Data.eSEASON season, int array_length) {
        ID = id;
        Lv = 0;
        N = 0;
        // The character is stored before its levels are built, and SetLevel fills the same node
        // array in place.
        character[id] = new sCHARACTER(id, text, level, season, new sNODE[array_length]);
        return character[id];
    }
    
    /// <summary>
    /// lv is both the array slot and the stored lv; it must be below the character's array length.
    /// Resetting N makes the next SetNode fill slot 0.
    /// </summary>
    sNODE SetLevel(sCHARACTER cr, int lv, int text, int desc, int array_length) {
        Lv = lv;
        N = 0;
        cr.node[lv] = new sNODE(lv, text, desc, new sNODE_DATA[array_length]);
        return cr.node[lv];
    }

    /// <summary>
    /// Fills slots 0, 1, 2 and so on, in call order. Calling it more times than the level's
    /// array_length throws an index error. The unlock array is created with null slots, and the
    /// caller must fill every one before Master walks it.
    /// </summary>
    sNODE_DATA SetNode(sNODE node, int text, eSTATE state, int need_point, int cycle, int point, int unlock_count, int array_length) {
        // N is captured before the increment. GetState and GetUnlock, evaluated in this call's
        // arguments, therefore used the same index.
        int n = N;
        N++;
        node.data[n] = new sNODE_DATA(text, state, need_point, cycle, point, unlock_count, new sUNLOCK[array_length]);
        return node.data[n];
    }

    /// <summary>
    /// Indexed by the int value that Utils.GetFaceDir returns, which must be 0, 1 or 2.
    /// </summary>
    static readonly int[] _gFACE_TO_ID = {
        1
      , 0
      , 2
    };

    /// <summary>
    /// The argument is first passed through Utils.GetFaceDir, and the result indexes the
    /// three-entry table.
    /// </summary>
    public int FaceToID(PigAnimation.eFACE_DIR face_dir) {
        PigAnimation.eFACE_DIR n = Utils.GetFaceDir(face_dir);
        return _gFACE_TO_ID[(int)n];
    }

    /// <summary>
    /// Ids 0 to 2 give UP, UP_L and UP_R.
    /// </summary>
    static readonly PigAnimation.eFACE_DIR[] _gID_TO_FACE = {
        PigAnimation.eFACE_DIR.UP
      , PigAnimation.eFACE_DIR.UP_L
      , PigAnimation.eFACE_DIR.UP_R
    };
    
    /// <summary>
    /// Valid indexes are 0 to 2; any other value throws.
    /// </summary>
    public PigAnimation.eFACE_DIR IDToFace(int index) {
        return _gID_TO_FACE[index];
    }

    /// <summary>
    /// Indexed by eDIR's int value, 0 to 6. Entry 3 is -1, so that direction has no id; the other
    /// six entries use the ids 0 to 5 once each.
    /// </summary>
    static readonly int[] _gDIR_TO_ID = {
        4
      , 5
      , 2
      , -1
      , 1
      , 3
      , 0
    };

    /// <summary>
    /// Can return -1, and that value must not be passed on to IDToDir.
    /// </summary>
    public int DirToID(ExObject.eDIR dir) {
        return _gDIR_TO_ID[(int)dir];
    }

    /// <summary>
    /// Six entries, so valid ids are 0 to 5.
    /// </summary>
    static readonly ExObject.eDIR[] _gID_TO_DIR = {
        ExObject.eDIR.DOWNWARD_SIDE
      , ExObject.eDIR.DIAGONAL_DOWNWARD
      , ExObject.eDIR.HORIZONTAL
      , ExObject.eDIR.HORIZONTAL_UPWARD
      , ExObject.eDIR.DIAGONAL_UPWARD
      , ExObject.eDIR.UPWARD
    };
    
    public ExObject.eDIR IDToDir(int index) {
        return _gID_TO_DIR[index];
    }

    /// <summary>
    /// Rows are ID_PIG and ID_LITTLE_PIG, and the entries are tree levels. The pig's 7, 3, 5 are
    /// PIG_WALK_UP, PIG_WALK_FR and PIG_WALK_DW; the little pig's 8, 3, 6 are the matching LPIG_
    /// values. These are the levels whose nodes queue the walk callbacks.
    /// </summary>
    static readonly int[,] _gWK_FACE_TO_LV = {
        { 7, 3, 5 },
        { 8, 3, 6 },
    };

    /// <summary>
    /// id must be 0 or 1, since the table has only two rows.
    /// </summary>
    public int WkFaceToLv(int id, PigAnimation.eFACE_DIR face_dir) {
        PigAnimation.eFACE_DIR n = Utils.GetFaceCenter(face_dir);
        // Integer division groups face values in threes: 1 to 3 map to column 0, 4 to 6 to column
        // 1, and 7 to 9 to column 2. For example, value 5 with id 1 gives (5-1)/3 = 1 and returns
        // 3. In C#, 0 gives (-1)/3 = 0, and values from 10 up index past the columns.
        int index = ((int)n - 1) / 3;
        return _gWK_FACE_TO_LV[id, index];
    }

    /// <summary>
    /// Two columns: the pig's 9 and 8 are PIG_RUN_UP and PIG_RUN_FR, and the little pig has
    /// LPIG_RUN_FR 9 in both. These are the levels that queue the run callbacks.
    /// </summary>
    static readonly int[,] _gRN_FACE_TO_LV = {
        { 9, 8 },
        { 9, 9 },
    };

    /// <summary>
    /// With only two columns, face values 1 to 6 (and 0) are in range; 7 or more throws.
    /// </summary>
    public int RnFaceToLv(int id, PigAnimation.eFACE_DIR face_dir) {
        PigAnimation.eFACE_DIR n = Utils.GetFaceCenter(face_dir);
        int index = ((int)n - 1) / 3;
        return _gRN_FACE_TO_LV[id, index];
    }

    /// <summary>
    /// Returns the events for the caller to handle, in the order of the node's unlock list. For pig
    /// level 0 node 0 that is two callback entries, then sibling events for nodes 1 and 2.
    /// </summary>
    public System.Collections.ArrayList Master(int id, int level, int node) {
        ArrayList list = new ArrayList();
        
        // Throws if any of the three indexes falls outside the tree.
        sNODE_DATA node_data = character[id].node[level].data[node];
        
        // マスター
        node_data.state = eSTATE.MASTER;
        // MASTER is set before the unlock entries are walked. _master's gold-crown and level-rise
        // scans look for MASTER across the whole level and must count this node as done.
        PlayerPrefs.SetInt(DataStatus.KEY_STATE+id+"_"+level+"_"+node, (int)eSTATE.MASTER);
        
        if (node_data.unlock.Length > 0) {
            // Each entry is handled independently. An earlier entry's counter change is already
            // visible to later ones, so ordering matters when two entries touch the same level.
            for (int i = 0; i < node_data.unlock.Length; i++) {
                _master(id, level, node, node_data.unlock[i], list);
            }
        }
        
        // Adds this node's value once per mastery. The cycle must not exceed 10, or AddCycleHappy
        // indexes outside cycle_happy.
        if (node_data.cycle > 0) {
            AddCycleHappy(node_data.cycle, node_data.point);
        }

        // A single Save after all the SetInt calls made here and in _master.
        PlayerPrefs.Save();
        
        return list;
    }

    /// <summary>
    /// id, level and node identify the node just mastered, while unlock is one of its entries
    /// naming the target. The method appends zero to three events to list and always finishes by
    /// saving the mastered character's level.
    /// </summary>
    private void _master(int id, int level, int node, sUNLOCK unlock, ArrayList list) {
        int l_id = unlock.id;
        int l_lv = unlock.lv;
        int l_node = unlock.node;
        
        // Callback entries return before any indexing, because their lv is -1. Only id and
        // callback are copied into the queued event, and counters are never touched.
        if (unlock.callback != null) {
            list.Add(new sUNLOCK(unlock.id, unlock.callback));
            return;
        }

        // The target level (l_id, l_lv), not the mastered node's level. It is looked up before the
        // crown check, where the target's lv is the same level.
        sNODE node_data = character[l_id].node[l_lv];
        
        // Scans the mastered node's level. That node is already MASTER, so only the last remaining
        // node produces the event; for example, the fourth of pig level 15's four nodes.
        if (unlock.type == sUNLOCK.eTYPE.GOLD_CROWN) {
            for (int i = 0; i < character[id].node[level].data.Length; i++) {
                if (character[id].node[level].data[i].state != DataStatus.eSTATE.MASTER)
                    return;
            }
            // The crown event names the level with node -1 and ends processing of this entry.
            list.Add(new sUNLOCK(id, level, -1, sUNLOCK.eTYPE.GOLD_CROWN));
            return;
        }
        
        // 全件か個別
        if (l_node == -1) {
            // Node -1 lowers every node of the target level and writes each counter back. A node
            // turns ENABLED only on the decrement that lands exactly on zero.
            for (int i = 0; i < node_data.data.Length; i++) {
                node_data.data[i].unlock_count--;
                PlayerPrefs.SetInt(DataStatus.KEY_UNLOCK+l_id+"_"+l_lv+"_"+i, node_data.data[i].unlock_count);
                if (node_data.data[i].unlock_count == 0) {
                    node_data.data[i].state = eSTATE.ENABLED;
                    PlayerPrefs.SetInt(DataStatus.KEY_STATE+l_id+"_"+l_lv+"_"+i, (int)eSTATE.ENABLED);
                }
            }
        }
        else {
            // Single-node target: the same decrement, save and zero test for just that node.
            node_data.data[l_node].unlock_count--;
            PlayerPrefs.SetInt(DataStatus.KEY_UNLOCK+l_id+"_"+l_lv+"_"+l_node, node_data.data[l_node].unlock_count);
            if (node_data.data[l_node].unlock_count == 0) {
                node_data.data[l_node].state = eSTATE.ENABLED;
                PlayerPrefs.SetInt(DataStatus.KEY_STATE+l_id+"_"+l_lv+"_"+l_node, (int)eSTATE.ENABLED);
            }
        }
        
        // Cross-character link. Only node 0 of the target level is tested, since every cross link
        // here aims at node 0. If it is still waiting, as with the penguin after one of its two
        // links, nothing is emitted and the target's level is not saved.
        if (id != l_id) {
            if (node_data.data[0].state == eSTATE.ENABLED) {
                // First appearance takes the level from 0 to 1 and emits an event with lv -1. For
                // example, mastering pig level 13 gives the event (1, -1, -1).
                if (character[l_id].level == 0) {
                    character[l_id].level = 1;
                    list.Add(new sUNLOCK(unlock.id, -1, -1));
                }
                else if (character[l_id].level < l_lv+1) {
                    character[l_id].level++;
                    list.Add(new sUNLOCK(l_id, l_lv, -1, sUNLOCK.eTYPE.CHANGE_CHAR));
                    list.Add(new sUNLOCK(l_id, l_lv, -1, sUNLOCK.eTYPE.LEVEL_UP));
                    list.Add(new sUNLOCK(unlock.id, unlock.lv, -1));
                }
                // Saved only when node 0 of the target was found ENABLED.
                PlayerPrefs.SetInt(DataStatus.KEY_LEVEL+l_id, character[l_id].level);
            }
        }
        else {
            // A link within the same level emits a sibling event naming the node; the character's
            // level is untouched.
            if (unlock.lv == level) {
                list.Add(new sUNLOCK(unlock.id, unlock.lv, unlock.node));
            }
            else {
                // A link to another level of the same character raises the level only when every
                // node of the current level is MASTER. For example, pig level 3 nodes 1 and 2 both
                // target level 4 node 0. The first mastery brings the counter from 2 to 1. The
                // second finds all three nodes MASTER, brings the counter to 0, and raises the
                // level from 4 to 5 with a LEVEL_UP event for lv 4.
                bool f = true;
                for (int i = 0; i < character[id].node[level].data.Length; i++) {
                    if (character[id].node[level].data[i].state != DataStatus.eSTATE.MASTER) {
                        f = false;
                    }
                }
                // The bound l_lv+1 keeps a second link into the same level from raising the level
                // again.
                if (f && (character[id].level < l_lv+1)) {
                    character[id].level++;
                    if (character[id].level < character[id].node.Length+1) {
                        list.Add(new sUNLOCK(unlock.id, character[id].level-1, -1, sUNLOCK.eTYPE.LEVEL_UP));
                        list.Add(new sUNLOCK(unlock.id, unlock.lv, -1));
                    }
                }
            }
        }

        // Saves the mastered character's level on every call, whether or not it changed.
        PlayerPrefs.SetInt(DataStatus.KEY_LEVEL+id, character[id].level);
    }
    
    /// <summary>
    /// Sets DISABLED in memory only. Nothing is written to PlayerPrefs, so InitCharaterData
    /// restores the saved states.
    /// </summary>
    public void Suspend(int id, int lv, int node) {
        TemporaryState(id, lv, node, eSTATE.DISABLED);
    }
    
    /// <summary>
    /// Sets ENABLED in memory only, on every selected node, whatever its earlier state.
    /// </summary>
    public void Resume(int id, int lv, int node) {
        TemporaryState(id, lv, node, eSTATE.ENABLED);
    }

    /// <summary>
    /// The tests run from narrowest to widest. lv may be ALL only when node is ALL, and id only
    /// when both are, because a concrete node still indexes with the given id and lv.
    /// </summary>
    private void TemporaryState(int id, int lv, int node, eSTATE state) {
         // A concrete node changes just that one entry.
         if (node != DataStatus.ALL) {
            character[id].node[lv].data[node].state = state;
        }
        else if (lv != DataStatus.ALL) {
            for (int i = 0; i < character[id].node[lv].data.Length; i++) {
                character[id].node[lv].data[i].state = state;
                Log(id+" "+lv+" "+i+" "+character[id].node[lv].data[i].state);
            }
        }
        else if (id != DataStatus.ALL) {
            for (int i = 0; i < character[id].node.Length; i++) {
                int j = 0;
                while(j < character[id].node[i].data.Length) {
                    character[id].node[i].data[j].state = state;
                    j++;
                }
            }
        }
        else {
            // All three ALL: every node in the tree.
            for (int i = 0; i < DataStatus.ID_MAX; i++) {
                for (int j = 0; j < character[i].node.Length; j++) {
                    for (int k = 0; k < character[i].node[j].data.Length; k++) {
                        character[i].node[j].data[k].state = state;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts from the stored MASTER states. It only resets master_count and adds into cycle_happy,
    /// so cycle_happy must be zero on entry, as it is after construction.
    /// </summary>
    public void InitCycleHappy() {
        master_count = 0;
        for (int i = 0; i < ID_MAX; i++) {
            sCHARACTER character = this.character[i];
            for (int j = 0; j < character.node.Length; j++) {
                sNODE node = character.node[j];
                for (int k = 0; k < node.data.Length; k++) {
                    sNODE_DATA data = node.data[k];
                    // Nodes with a cycle of 0 or above 10 are skipped and not counted.
                    if (data.state == eSTATE.MASTER && data.cycle > 0 && data.cycle <= 10) {
                        cycle_happy[data.cycle-1] += data.point;
                        master_count++;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// sec is the node's cycle (1 to 10) and happy its point value. For example, cycle 5 with point
    /// 12 adds 12 to bucket 4.
    /// </summary>
    public void AddCycleHappy(int sec, int happy) {
        cycle_happy[sec-1] += happy;
        master_count++;
    }

    /// <summary>
    /// Each 10-unit window of elapse_time is worth the weighted sum of the buckets. For example,
    /// with bucket 0 at 5 and bucket 4 at 12, the sum is 5×10 + 12×2 = 74, and an elapse of 35
    /// gives 3 windows, so 222.
    /// </summary>
    public int HappyByElapse(int elapse_time) {
        int happy = 0;
        // The remainder below 10 is dropped, so any elapse under 10 yields 0.
        int sec = elapse_time / 10;
        
        for (int i = 0; i < 10; i++) {
            // 10/(i+1) uses integer division, giving the weights 10, 5, 3, 2, 2, 1, 1, 1, 1, 1 for
            // cycles 1 to 10.
            happy += cycle_happy[i] * (10/(i+1));
        }

        // Multiplies after summing, so the result is the window count times the weighted sum.
        happy *= sec;

        return happy;
    }

    /// <summary>
    /// Loads the table, then overwrites need_point, cycle and point for every node in tree order.
    /// It needs at least as many rows as nodes, with three integer fields each; extra rows are
    /// ignored.
    /// </summary>
    private void ReadCSV(string path) {
        // The cast yields null if the asset is missing or is not a TextAsset, and the next line
        // then throws.
        TextAsset csv = Resources.Load(path) as TextAsset;
        
        // Splitting on both CR and LF and removing empty entries means CRLF line ends and blank
        // lines never produce rows.
        string[] strlist = csv.text.Split( new char[] { '\r','\n' }, System.StringSplitOptions.RemoveEmptyEntries );
         int[,] intlist;
         char[] delimiterChar = { ',' };
         int lineCount = strlist.Length;
         // The column count comes from the first row only. A later row with fewer fields throws at
         // s[j]. Empty fields are removed too, so "1,,2" counts as two fields.
         int columnCount = strlist[0].Split( delimiterChar, System.StringSplitOptions.RemoveEmptyEntries ).Length;
         intlist = new int[ lineCount, columnCount ];

         for ( int i = 0; i < lineCount; i++ ) {                                                /* 行 */
             for ( int j = 0; j < columnCount; j++ ) {                                                /* 列 */
                 string[] s = strlist[ i ].Split( delimiterChar, System.StringSplitOptions.RemoveEmptyEntries );
                 // int.Parse throws on any field that is not an integer, which stops the whole
                 // tree load.
                 intlist[ i, j ] = int.Parse(s[j]);
             }
         }
        
        Log("CSV : line="+lineCount+", column="+columnCount);
        
        // m runs across all characters, so row m belongs to the m-th node in id, level, node
        // order. Row 3 is pig level 1 node 0, because pig level 0 has three nodes, and the pig's
        // 43 nodes take rows 0 to 42.
        int m = 0;
        for (int i = 0; i < ID_MAX; i++) {
            sCHARACTER character = this.character[i];
            for (int j = 0; j < character.node.Length; j++) {
                sNODE node = character.node[j];
                for (int k = 0; k < node.data.Length; k++) {
                sNODE_DATA data = node.data[k];
                // Replaces the SetNode literals, so these CSV values are the ones Master and
                // InitCycleHappy use.
                data.need_point = intlist[m,0];
                    data.cycle = intlist[m,1];
                    data.point = intlist[m,2];
                    m++;
                }
            }
        }
    }

    /// <summary>
    /// Shared tail of the friend face callbacks. It builds the given face table, then calls
    /// UnlockRemove and UnlockCallback with the event entry, in the same order as the other
    /// callbacks.
    /// </summary>
    public static void _masterFriendFace(PigManager pm, DataStatus.sUNLOCK unlock, Chick chick, Chick.eFACE_TABLE t) {
        chick.CreateFaceTable(t);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    /// <summary>
    /// Only wakes the parent pig. Unlike most callbacks here, it calls neither UnlockRemove nor
    /// UnlockCallback.
    /// </summary>
    public static void MasterParentPigStandup(PigManager pm, sUNLOCK unlock) {
        pm._parent_pig.HiberToStandup();
    }

    /// <summary>
    /// Most callbacks here follow this pattern: apply the effect, then call UnlockRemove with the
    /// event entry, then UnlockCallback.
    /// </summary>
    public static void MasterBGM(PigManager pm, DataStatus.sUNLOCK unlock) {
        pm._bgm.PlayBGM1();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    /// <summary>
    /// Queued from the second node of pig level 1; MasterBGM comes from the first.
    /// </summary>
    public static void MasterParentPigOink(PigManager pm, sUNLOCK unlock) {
        pm._parent_pig.PlayOink(0, 1, 1);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
    
    /// <summary>
    /// Queued from every node of the pig's stand levels (0, 4 and 6), so it runs once per mastery
    /// there.
    /// </summary>
    public static void MasterParentPigNewStand(PigManager pm, sUNLOCK unlock) {
        pm._parent_pig.CreateStayFacePattern();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterParentPigNewWalk(PigManager pm, sUNLOCK unlock) {
        pm._parent_pig.CreateWalkFacePattern();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterParentPigNewRun(PigManager pm, sUNLOCK unlock) {
        pm._parent_pig.CreateRunFacePattern();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
    
    public static void MasterParentPigNewSitting(PigManager pm, sUNLOCK unlock) {
        pm._parent_pig.CreateSittingFacePattern();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    /// <summary>
    /// StartSleepy is followed by exactly eight Sleepy calls, and the result is saved before the
    /// entry is removed.
    /// </summary>
    public static void MasterParentPigSleep(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterParentPigSleep");
        // pm.d is the shared Data object that the other callbacks also save.
        pm.d.StartSleepy();
        for (int i = 0; i < 8; i++) {
            pm.d.Sleepy();
        }
        pm.d.Save();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    /// <summary>
    /// Only touches the first little pig in the list and, like the parent version, calls neither
    /// UnlockRemove nor UnlockCallback.
    /// </summary>
    public static void MasterLittlePigStandup(PigManager pm, sUNLOCK unlock) {
        LittlePig little_pig = (LittlePig)(pm._parent_pig._little_pig[0]);
        little_pig.HiberToStandup();
    }
    
    /// <summary>
    /// Loops over every little pig present at the time of the call, so each one gets the new stand
    /// pattern.
    /// </summary>
    public static void MasterLittlePigNewStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterLittlePigNewStand");
        for (int i = 0; i < pm._parent_pig._little_pig.Count; i++) {
            LittlePig little_pig = (LittlePig)(pm._parent_pig._little_pig[i]);
            little_pig.CreateStayFacePattern();
        }
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterLittlePigNewWalk(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterLittlePigNewWalk");
        for (int i = 0; i < pm._parent_pig._little_pig.Count; i++) {
            LittlePig little_pig = (LittlePig)(pm._parent_pig._little_pig[i]);
            little_pig.CreateWalkFacePattern();
        }
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
    
    public static void MasterLittlePigNewRun(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterLittlePigNewRun");
        for (int i = 0; i < pm._parent_pig._little_pig.Count; i++) {
            LittlePig little_pig = (LittlePig)(pm._parent_pig._little_pig[i]);
            little_pig.CreateRunFacePattern();
        }
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterLittlePigNewSitting(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterLittlePigNewSitting");
        for (int i = 0; i < pm._parent_pig._little_pig.Count; i++) {
            LittlePig little_pig = (LittlePig)(pm._parent_pig._little_pig[i]);
            little_pig.CreateSittingFacePattern();
        }
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    /// <summary>
    /// The birth callbacks differ only in the Data.eSON value passed to UpdateBorn. Each is queued
    /// on the opening node and on every admission node of its animal's tree.
    /// </summary>
    public static void MasterLittlePigBorn(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterLittlePigBorn");
        pm.d.UpdateBorn(Data.eSON.PIG);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
    
    public static void MasterButterflyBorn(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterButterflyBorn");
        pm.d.UpdateBorn(Data.eSON.BUTTERFLY);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterChickBorn(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterChickBorn");
        pm.d.UpdateBorn(Data.eSON.CHICK);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
    
    public static void MasterDuckBorn(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterDuckBorn");
        pm.d.UpdateBorn(Data.eSON.DUCK);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterRabbitBorn(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterRabbitBorn");
        pm.d.UpdateBorn(Data.eSON.RABBIT);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
    
    public static void MasterPenguinBorn(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterPenguinBorn");
        pm.d.UpdateBorn(Data.eSON.PENGUIN);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterBambiBorn(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterBambiBorn");
        pm.d.UpdateBorn(Data.eSON.BAMBI);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    /// <summary>
    /// unlock.id is the admission index: 0 from the little pig's first node, and 1 to 9 from the
    /// level-15 chain.
    /// </summary>
    public static void MasterLittlePigAdmission(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterLittlePigAdmission");
        pm.AdmissionLittlePig(unlock.id);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
     
    /// <summary>
    /// Acts only while sleepiness is above 3. Otherwise the entry is simply removed and the chain
    /// continues.
    /// </summary>
    public static void MasterMilk(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterMilk");
        // Sets the pig's stomach slot to 40 before DecreaseStomach and saves afterwards.
        if (pm.d.sleepiness > 3) {
            pm.d.NotSleepy();
            pm.d.stomach[0] = 40;
            pm.d.DecreaseStomach(Data.eSON.PIG);
            pm.d.Save();
        }        
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
    
    /// <summary>
    /// Shows the MODE_3 tab icon and enables GRASS food, then saves.
    /// </summary>
    public static void MasterParentFood(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterParentFood");
        pm.FirstAppearIcon(PigManager.eTAB.MODE_3);
        pm.d.EnableFood(Data.eFOOD_TYPE.GRASS);
        pm.d.Save();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
    
    /// <summary>
    /// The four pig level-15 nodes pass 0 to 3, cast to Data.eSEASON.
    /// </summary>
    public static void MasterSeason(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterSeason");
        // Only applies while no season is set, so the first of those four masteries decides the
        // season and later ones change nothing.
        if (pm.d.season == Data.eSEASON.NONE) {
            Utils.Log("ChangeSeason");
            Data.eSEASON season = (Data.eSEASON)unlock.id;
            pm.d.SetSeason(season);
            pm.d.Save();
        }
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
    
    /// <summary>
    /// Runs on each of the four level-15 masteries, but shows the MODE_4 icon only when
    /// IsValidCollection holds.
    /// </summary>
    public static void MasterAllSeason(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterAllSeason");
        if (pm.d.IsValidCollection()) {
            pm.FirstAppearIcon(PigManager.eTAB.MODE_4);
        }
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
    
    /// <summary>
    /// unlock.id is the butterfly admission index: 0 from level 0, and 1 to 4 from the level-2
    /// chain.
    /// </summary>
    public static void MasterButterflyAdmission(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterButterflyAdmission");
        pm.AdmissionButterfly(unlock.id);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    /// <summary>
    /// Takes no index; it admits the adult chicken.
    /// </summary>
    public static void MasterChickenAdmission(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterChickenAdmission");
        pm.AdmissionHiberChicken(); /* 親チキン */
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    /// <summary>
    /// Chick admission indexes 0 to 4 come from the chick's tree.
    /// </summary>
    public static void MasterChickAdmission(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterChickAdmission");
        // For indexes 2 to 4 the chick is read from slot id+1 (3 to 5) and gets stay and walk face
        // tables before admission. Indexes 0 and 1 skip that step.
        if (unlock.id > 1) {
            Chick chick = (Chick)pm._chick[unlock.id + 1];
            chick.CreateFaceTable(Chick.eFACE_TABLE.STAY);
            chick.CreateFaceTable(Chick.eFACE_TABLE.WALK);
        }
        pm.AdmissionHiberChick(unlock.id);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterDuckAdmission(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterDuckAdmission");
        pm.AdmissionHiberDuck();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    /// <summary>
    /// Same pattern as MasterChickAdmission, but using pm._duck.
    /// </summary>
    public static void MasterDuckChickAdmission(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterDuckChickAdmission");
        if (unlock.id > 1) {
            Chick chick = (Chick)pm._duck[unlock.id + 1];
            chick.CreateFaceTable(Chick.eFACE_TABLE.STAY);
            chick.CreateFaceTable(Chick.eFACE_TABLE.WALK);
        }
        pm.AdmissionHiberDuckChick(unlock.id);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    /// <summary>
    /// Rabbit, penguin and bambi admissions use slot unlock.id directly and build face tables for
    /// every index above 0.
    /// </summary>
    public static void MasterRabbitAdmission(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterRabbitAdmission");
        if (unlock.id > 0) {
            Chick chick = (Chick)pm._rabbit[unlock.id];
            chick.CreateFaceTable(Chick.eFACE_TABLE.STAY);
            chick.CreateFaceTable(Chick.eFACE_TABLE.WALK);
        }
        pm.AdmissionHiberRabbit(unlock.id);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterPenguinAdmission(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterPenguinAdmission");
        if (unlock.id > 0) {
            Chick chick = (Chick)pm._penguin[unlock.id];
            chick.CreateFaceTable(Chick.eFACE_TABLE.STAY);
            chick.CreateFaceTable(Chick.eFACE_TABLE.WALK);
        }
        pm.AdmissionHiberPenguin(unlock.id);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
    
    public static void MasterBambiAdmission(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterBambiAdmission");
        if (unlock.id > 0) {
            Chick chick = (Chick)pm._bambi[unlock.id];
            chick.CreateFaceTable(Chick.eFACE_TABLE.STAY);
            chick.CreateFaceTable(Chick.eFACE_TABLE.WALK);
        }
        pm.AdmissionHiberBambi(unlock.id);
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
 
    /// <summary>
    /// The first-stand callbacks each read a fixed slot: 0 for the adult animal, and 1 in pm._chick
    /// or pm._duck for the young one.
    /// </summary>
    public static void MasterChickenFirstStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterChickenFirstStand");
        Chick chick;
        chick = (Chick)pm._chick[0];
        chick.SetNextBehavior();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    /// <summary>
    /// Slot 1, matching the chick tree's face callbacks that pass 1.
    /// </summary>
    public static void MasterChickFirstStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterChickFirstStand");
        Chick chick;
        chick = (Chick)pm._chick[1];
        chick.SetNextBehavior();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterDuckFirstStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterDuckFirstStand");
        Chick chick;
        chick = (Chick)pm._duck[0];
        chick.SetNextBehavior();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterDuckChickFirstStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterDuckChickFirstStand");
        Chick chick;
        chick = (Chick)pm._duck[1];
        chick.SetNextBehavior();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterRabbitFirstStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterRabbitFirstStand");
        Chick chick;
        chick = (Chick)pm._rabbit[0];
        chick.SetNextBehavior();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    public static void MasterPenguinFirstStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterPenguinFirstStand");
        Chick chick;
        chick = (Chick)pm._penguin[0];
        chick.SetNextBehavior();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
    
    public static void MasterBambiFirstStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterBambiFirstStand");
        Chick chick;
        chick = (Chick)pm._bambi[0];
        chick.SetNextBehavior();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }

    /// <summary>
    /// unlock.id is the slot in pm._chick: 0 from the chicken's tree and 1 from the chick's.
    /// </summary>
    public static void MasterChickNewStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterChickenNewStand");
        _masterFriendFace(pm, unlock, (Chick)pm._chick[unlock.id], Chick.eFACE_TABLE.STAY);
    }
    
    public static void MasterChickNewWalk(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterChickNewWalk");
        _masterFriendFace(pm, unlock, (Chick)pm._chick[unlock.id], Chick.eFACE_TABLE.WALK);
    }

    public static void MasterDuckNewStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterDuckNewStand");
        _masterFriendFace(pm, unlock, (Chick)pm._duck[unlock.id], Chick.eFACE_TABLE.STAY);
    }
    
    public static void MasterDuckNewWalk(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterDuckNewWalk");
        _masterFriendFace(pm, unlock, (Chick)pm._duck[unlock.id], Chick.eFACE_TABLE.WALK);
    }

    public static void MasterRabbitNewStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterRabbitNewStand");
        _masterFriendFace(pm, unlock, (Chick)pm._rabbit[unlock.id], Chick.eFACE_TABLE.STAY);
    }
    
    public static void MasterRabbitNewWalk(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterRabbitNewWalk");
        _masterFriendFace(pm, unlock, (Chick)pm._rabbit[unlock.id], Chick.eFACE_TABLE.WALK);
    }

    public static void MasterPenguinNewStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterPenguinNewStand");
        _masterFriendFace(pm, unlock, (Chick)pm._penguin[unlock.id], Chick.eFACE_TABLE.STAY);
    }
    
    public static void MasterPenguinNewWalk(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterPenguinNewWalk");
        _masterFriendFace(pm, unlock, (Chick)pm._penguin[unlock.id], Chick.eFACE_TABLE.WALK);
    }

    public static void MasterBambiNewStand(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterBambiNewStand");
        _masterFriendFace(pm, unlock, (Chick)pm._bambi[unlock.id], Chick.eFACE_TABLE.STAY);
    }
    
    public static void MasterBambiNewWalk(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterBambiNewWalk");
        _masterFriendFace(pm, unlock, (Chick)pm._bambi[unlock.id], Chick.eFACE_TABLE.WALK);
    }

    public static void MasterBambiNewRun(PigManager pm, sUNLOCK unlock) {
        Utils.Log("MasterBambiNewRun");
        _masterFriendFace(pm, unlock, (Chick)pm._bambi[unlock.id], Chick.eFACE_TABLE.RUN);
    }

    /// <summary>
    /// unlock.id serves both as the stomach index and, cast, as the Data.eSON value. The tree
    /// passes 2 through 6 from the chicken, duck, rabbit, penguin and bambi.
    /// </summary>
    public static void MasterFriendFood(PigManager pm, sUNLOCK unlock) {
        // The same integer is used for the enum value and the array index, so both must refer to
        // the same animal.
        Data.eSON son = (Data.eSON)unlock.id;
        Utils.Log("MasterFriendFood : "+son);
        // The stomach slot is set to 20 before DecreaseStomach runs on that animal.
        pm.d.stomach[unlock.id] = 20;
        pm.d.DecreaseStomach(son);
        Data.eFOOD_TYPE food_type = Data.eFOOD_TYPE.NONE;
        // PENGUIN enables FISH, and CHICK, DUCK, RABBIT or BAMBI enable BAIT. Any other value
        // leaves NONE, and no food is enabled.
        if (son == Data.eSON.PENGUIN) {
            food_type = Data.eFOOD_TYPE.FISH;
        }
        else if (
            son == Data.eSON.CHICK
         || son == Data.eSON.DUCK
         || son == Data.eSON.RABBIT
         || son == Data.eSON.BAMBI) {
            food_type = Data.eFOOD_TYPE.BAIT;
        }
        if (food_type != Data.eFOOD_TYPE.NONE) {
            pm.d.EnableFood(food_type);
            // The food screen is told about the unlock immediately only when the MODE_3 tab is
            // current.
            if (pm._tab == PigManager.eTAB.MODE_3) {
                pm._food.FoodUnlock(food_type);
            }
        }
        // Saves even when no food was enabled, because the stomach change still needs to persist.
        pm.d.Save();
        pm._status.UnlockRemove(unlock);
        pm._status.UnlockCallback();
    }
}
