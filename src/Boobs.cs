/*
 * Manages ten feeding slots, each drawn by its own sprite, on the parent pig: it lays them out for
 * the parent's facing, tracks which LittlePig holds each slot and chooses the feeding motion a pig
 * plays there. Start binds one sprite per child transform and hides them all. SetBoobsAll should
 * run before Visible, GetBoobsCorrectPosition or GetFeedTypeMotion, because those read the stored
 * _parent_dir and _parent_side. Pigs claim and free slots through GetNearBoobs, ReservedBoobs and
 * ReleaseBoobs, and steer toward them with GetBoobsPosition. While feeding with two or more pigs,
 * Update flips slots between feed types A and B, and each flip spreads to neighbouring slots after
 * random frame delays.
 */
using UnityEngine;

public class Boobs : MonoBehaviour {

	/*============================================================================
		public
	============================================================================*/
	public enum eFEED_TYPE
	{
		/// <summary>
		/// NORMAL is only the fallback type that GetFeedTypeMotion returns when no branch matches;
		/// slots start as A, and Update and ChgFeedType only ever toggle between A and B.
		/// </summary>
		NORMAL,
		A,
		B,
		MAX,
	}

	/// <summary>
	/// Slot values double as array indices into _sprite, _pigs, _feed_type and the table columns.
	/// The top row is 0 to 4 from left to right and the bottom row is 5 to 9, so i ± 5 moves
	/// between rows in the same column and `pos &lt; BTM_LL` tests for the top row.
	/// </summary>
	public enum ePOS
	{
		TOP_LL,
		TOP_L,
		TOP_C,
		TOP_R,
		TOP_RR,
		BTM_LL,
		BTM_L,
		BTM_C,
		BTM_R,
		BTM_RR,
		/// <summary>
		/// MAX is the slot count (10) and sizes every per-slot array; GetNearBoobs returns it to
		/// mean that no slot is free.
		/// </summary>
		MAX,

		/// <summary>
		/// IGNORE lies outside 0..MAX-1, so it never matches a real slot. It marks "no neighbour"
		/// in SetCounterLeft and SetCounterRight and "no preferred slot" in GetNearBoobs, and must
		/// not be used as an array index.
		/// </summary>
		IGNORE = 20,
	}

	/// <summary>
	/// Per-slot feed type, reported to callers through GetFeedTypeMotion and toggled by
	/// ChgFeedType.
	/// </summary>
	public eFEED_TYPE[] _feed_type;
	/// <summary>
	/// Per-slot countdown in frames. Zero means idle; a nonzero value is a pending flip that Update
	/// applies when it reaches zero. SetCounter only schedules a slot whose counter is zero, which
	/// keeps a slot from being scheduled twice.
	/// </summary>
	public int[] _feed_chg_counter;

	/// <summary>
	/// Motion handed back to a pig for a slot: the direction, side and feed type to play.
	/// </summary>
	public struct sFeedMotion
	{
		public ExObject.eDIR dir;
		public ExObject.eSIDE side; 
		public eFEED_TYPE type;

		public sFeedMotion(ExObject.eDIR d, ExObject.eSIDE s, eFEED_TYPE t)
		{
			dir = d;
			side = s;
			type = t;
		}
	}

    /*============================================================================
        private
    ============================================================================*/
    private ParentPig _parent_pig;

	/// <summary>
	/// Occupant of each slot, or null when free; ReservedBoobs fills entries and ReleaseBoobs
	/// clears them.
	/// </summary>
	public LittlePig[] _pigs;
	/// <summary>
	/// Count of occupied slots, kept in step by ReservedBoobs and ReleaseBoobs; Update runs its
	/// flip logic only when this is at least 2.
	/// </summary>
	public int _pigs_count;

    // パーツ
    public Script_SpriteStudio_Root[] _sprite = new Script_SpriteStudio_Root[(int)ePOS.MAX];
    /// <summary>
    /// Colour-blend handles fetched from each sprite in Start, so that SetBoobsOverall can tint
    /// every slot at once.
    /// </summary>
    public Library_SpriteStudio.Control.ColorBlendOverwrite[] _cb_sprite = new Library_SpriteStudio.Control.ColorBlendOverwrite[(int)ePOS.MAX];

	// おっぱいの位置
	private static Vector3[,] _boobs_pos = new Vector3[,] {
		{ 
			new Vector3(-72.0f, 16.0f, 0.0f),
			new Vector3(-35.0f, 11.0f, -3.0f),
			new Vector3(7.0f, 10.0f, -6.0f),
			new Vector3(39.0f, 16.0f, -3.0f),
			new Vector3(72.0f, 21.0f, 0.0f),
			new Vector3(-70.0f, -12.0f, 9.0f),
			new Vector3(-34.0f, -17.0f, 6.0f),
			new Vector3(-1.0f, -17.0f, 3.0f),
			new Vector3(39.0f, -14.0f, 6.0f),
			new Vector3(69.0f, -4.0f, 9.0f),
		},
		{ 
			new Vector3(-75.0f, 5.0f, 0.0f),
			new Vector3(-43.0f, 2.0f, -3.0f),
			new Vector3(-10.0f, 3.0f, -6.0f),
			new Vector3(28.0f, 10.0f, -9.0f),
			new Vector3(64.0f, 15.0f, -12.0f),
			new Vector3(-67.0f, -23.0f, 15.0f),
			new Vector3(-31.0f, -28.0f, 12.0f),
			new Vector3(3.0f, -27.0f, 9.0f),
			new Vector3(39.0f, -21.0f, 6.0f),
			new Vector3(69.0f, -12.0f, 3.0f),
		},
		{ 
			new Vector3(-69.0f, 11.0f, 0.0f),
			new Vector3(-37.0f, 10.0f, -3.0f),
			new Vector3(4.0f, 11.0f, -6.0f),
			new Vector3(41.0f, 14.0f, -3.0f),
			new Vector3(70.0f, 15.0f, 0.0f),
			new Vector3(-65.0f, -18.0f, 9.0f),
			new Vector3(-33.0f, -21.0f, 6.0f),
			new Vector3(0.0f, -23.0f, 3.0f),
			new Vector3(40.0f, -23.0f, 6.0f),
			new Vector3(72.0f, -12.0f, 9.0f),
		},
		{ 
			new Vector3(-75.0f, 5.0f, 0.0f),
			new Vector3(-43.0f, 2.0f, -3.0f),
			new Vector3(-7.0f, -2.0f, -6.0f),
			new Vector3(28.0f, 10.0f, -9.0f),
			new Vector3(64.0f, 15.0f, -12.0f),
			new Vector3(-61.0f, -23.0f, 15.0f),
			new Vector3(-31.0f, -24.0f, 12.0f),
			new Vector3(-4.0f, -27.0f, 9.0f),
			new Vector3(30.0f, -20.0f, 6.0f),
			new Vector3(66.0f, -10.0f, 3.0f),
		},
		{ 
			new Vector3(-71.0f, 14.0f, 0.0f),
			new Vector3(-42.0f, -3.0f, -3.0f),
			new Vector3(-6.0f, -11.0f, -6.0f),
			new Vector3(42.0f, -8.0f, -3.0f),
			new Vector3(72.0f, -10.0f, 0.0f),
			new Vector3(-41.0f, 3.0f, 9.0f),
			new Vector3(-16.0f, -1.0f, 6.0f),
			new Vector3(15.0f, -3.0f, 3.0f),
			new Vector3(40.0f, -2.0f, 6.0f),
			new Vector3(76.0f, -7.0f, 9.0f),
		},
		{ 
			new Vector3(-73.0f, 26.0f, 0.0f),
			new Vector3(-40.0f, 17.0f, -3.0f),
			new Vector3(-8.0f, 18.0f, -6.0f),
			new Vector3(26.0f, 19.0f, -3.0f),
			new Vector3(59.0f, 29.0f, 0.0f),
			new Vector3(-69.0f, 2.0f, 9.0f),
			new Vector3(-35.0f, -8.0f, 6.0f),
			new Vector3(-2.0f, -10.0f, 3.0f),
			new Vector3(32.0f, -7.0f, 6.0f),
			new Vector3(63.0f, 4.0f, 9.0f),
		},
		{ 
			new Vector3(-55.0f, 3.0f, 0.0f),
			new Vector3(-27.0f, -15.0f, -3.0f),
			new Vector3(16.0f, -18.0f, -6.0f),
			new Vector3(45.0f, -9.0f, -3.0f),
			new Vector3(72.0f, -5.0f, 0.0f),
			new Vector3(-32.0f, -1.0f, 9.0f),
			new Vector3(-6.0f, -7.0f, 6.0f),
			new Vector3(10.0f, -7.0f, 3.0f),
			new Vector3(39.0f, -6.0f, 6.0f),
			new Vector3(63.0f, -7.0f, 9.0f),
		},
	};

	// おっぱいの拡縮
	private static Vector3[,] _boobs_scale = new Vector3[,] {
		{ 
			new Vector3(1.072f, 1.072f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.096f, 1.096f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(0.898f, 0.983f, 1.0f),
			new Vector3(0.903f, 0.978f, 1.0f),
			new Vector3(1.002f, 0.991f, 1.0f),
			new Vector3(0.96f, 0.999f, 1.0f),
			new Vector3( 0.852f, 0.923f, 1.0f),
		},
		{ 
			new Vector3(1.011f, 1.213f, 1.0f),
			new Vector3(1.0f, 1.2f, 1.0f),
			new Vector3(1.0f, 1.2f, 1.0f),
			new Vector3(1.0f, 1.2f, 1.0f),
			new Vector3(1.0f, 1.2f, 1.0f),
			new Vector3(0.997f, 0.997f, 1.0f),
			new Vector3(1.024f, 1.024f, 1.0f),
			new Vector3(0.981f, 0.981f, 1.0f),
			new Vector3(1.042f, 1.043f, 1.0f),
			new Vector3(1.052f, 1.052f, 1.0f),
		},
		{ 
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
		},
		{ 
			new Vector3(1.011f, 1.213f, 1.0f),
			new Vector3(1.0f, 1.2f, 1.0f),
			new Vector3(1.0f, 1.2f, 1.0f),
			new Vector3(1.0f, 1.2f, 1.0f),
			new Vector3(1.0f, 1.2f, 1.0f),
			new Vector3(0.884f, 0.884f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(0.870f, 0.870f, 1.0f),
			new Vector3(0.924f, 0.925f, 1.0f),
			new Vector3(0.933f, 0.933f, 1.0f),
		},
		{ 
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
		},
		{ 
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(0.89f, 0.845f, 1.0f),
			new Vector3(1.0f, 0.95f, 1.0f),
			new Vector3(0.968f, 0.919f, 1.0f),
			new Vector3(0.937f, 0.891f, 1.0f),
			new Vector3(1.0f, 0.95f, 1.0f),
		},
		{ 
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
			new Vector3(1.0f, 1.0f, 1.0f),
		},
	};

	// おっぱいの位置オフセット
	private static Vector3[,] _boobs_pos_offset = new Vector3[,] {
		{ 
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(-3.0f, -1.0f, 0.0f),
			new Vector3(-17.0f, 11.0f, 0.0f),
			new Vector3(18.0f, -1.0f, 0.0f),
			new Vector3(18.0f, -3.0f, 0.0f),
			new Vector3(17.0f, 3.0f, 0.0f),
			new Vector3(2.0f, 12.0f, 0.0f),
			new Vector3(-3.0f, 11.0f, 0.0f),
		},
		{ 
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(10.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(-5.0f, 1.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
		},
		{ 
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
		},
		{ 
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
		},
		{ 
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
		},
		{ 
			new Vector3(8.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 5.0f, 0.0f),
			new Vector3(-9.0f, 4.0f, 0.0f),
			new Vector3(3.0f, 6.0f, 0.0f),
			new Vector3(-11.0f, -1.0f, 0.0f),
			new Vector3(10.0f, 4.0f, 0.0f),
			new Vector3(0.0f, 2.0f, 0.0f),
			new Vector3(0.0f, 8.0f, 0.0f),
			new Vector3(-4.0f, 0.0f, 0.0f),
			new Vector3(-7.0f, -3.0f, 0.0f),
		},
		{ 
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector3(0.0f, 0.0f, 0.0f),
		},
	};

	// 垂れるフレーム速度
	private static int _gBOOBS_FALL_FRAME = 90;

	// 1パーツあたりのフレーム数
	private const int _gBOOBS_FRAME_SUM = 9;
	// アニメーション開始ラベル
	private const string kANIM_STR = "_start";

	/// <summary>
	/// Indexed by pig number, not by slot, so pig numbers must stay below ePOS.MAX. An entry is
	/// true once that pig has reached its standoff point and GetBoobsPosition should steer it to
	/// the slot itself.
	/// </summary>
	private bool[] _correct_boobs = new bool[(int)ePOS.MAX];

	/// <summary>
	/// Set by Visible and cleared by Invisible; Update does nothing while it is false.
	/// </summary>
	private bool _feeding;
	/// <summary>
	/// Last direction and side given to SetBoobsAll. They pick the table row in SetBoobs, the frame
	/// block in StartFall, the offset row in GetBoobsCorrectPosition and the branch in
	/// GetFeedTypeMotion.
	/// </summary>
	public ExObject.eDIR _parent_dir;
	public ExObject.eSIDE _parent_side;

	// Use this for initialization
	void Start () 
	{
		// The parent is looked up by scene path. If it isn't found, _parent_pig stays null and is
		// later passed as is to Utils.GetParentBoobsFrontAngle.
		GameObject o = GameObject.Find("Character/Camera/View/ParentPig");
		if (o != null) {
			_parent_pig = o.GetComponent<ParentPig>();
		}

		// GetComponentInChildren checks this object first, so it returns this object's own
		// Transform, and enumerating it visits the direct children in hierarchy order. Child k
		// becomes slot k, so the children must be ordered like ePOS and there must be no more than
		// ePOS.MAX of them.
		Transform trans = gameObject.GetComponentInChildren<Transform>();
		int i = 0;
		foreach(Transform tr in trans){
			// スプライトのルート
			_sprite[i] = Library_SpriteStudio.Utility.Parts.RootGetChild(tr.gameObject);
			// ColorBlendが弄られるのでアタッチ
			_cb_sprite[i] = _sprite[i].DataGetColorBlendOverwrite();

            // ターゲット色のNONをやる
            Color col = Color.white;
            // Each slot starts with the NON blend operation and white, so no tint shows until
            // SetBoobsOverall is called.
            _cb_sprite[i].SetOverall(Library_SpriteStudio.KindColorOperation.NON, ref col);

			i++;
		}
		
		// The sprites are bound before this loop because InitBoobs reads _sprite. Every slot
		// starts at type A with an idle counter and is frozen on its rest frame.
		_pigs = new LittlePig[(int)ePOS.MAX];
		_feed_type = new eFEED_TYPE[(int)ePOS.MAX];
		_feed_chg_counter = new int[(int)ePOS.MAX];
		for(int j=0; j<(int)ePOS.MAX; j++)
		{
			InitBoobs((ePOS)j);
			_feed_type[j] = eFEED_TYPE.A;
			_feed_chg_counter[j] = 0;
		}
		// Hiding at the end leaves the slots invisible, with _feeding false, until Visible is
		// called.
		Invisible();
	}
	
	/// <summary>
	/// Applies the same colour operation and colour to every slot's blend handle fetched in Start.
	/// </summary>
	public void SetBoobsOverall(Library_SpriteStudio.KindColorOperation oper, Color color)
	{
		for(int j=0; j<_cb_sprite.Length; j++){
			_cb_sprite[j].SetOverall(oper, ref color);
		}
	}

    // Update is called once per frame
    void Update()
    {
		// 授乳中かつ、2匹以上のぴっぐがいる
		if(_feeding && _pigs_count >= 2)
		{
			// 全ピッグが現在位置でない時
			bool fIsPigs = true;

			// Steps every running countdown down by one frame. Any running counter means a ripple
			// is still in progress, which blocks a new random flip this frame.
			for(int j=0; j<_pigs.Length; j++)
			{
				if(_feed_chg_counter[j] > 0){
					_feed_chg_counter[j]--;
					fIsPigs = false;
				
					// When a countdown expires the slot flips, and that flip can schedule its own
					// neighbours, so one change spreads slot by slot across the rows.
					if(_feed_chg_counter[j] == 0){
						ChgFeedType(j);
					}
				}
			}
			
			// ぴっぐがいる時
			if(fIsPigs){
				// Random.Range with int bounds excludes the maximum, so this draws 0..99 and the
				// test passes about once per 100 frames.
				if(Random.Range(0, 100) == 45){
					// Any of the ten slots may be drawn; an empty one is skipped, so nothing flips
					// this frame.
					int j = Random.Range(0, _pigs.Length);
					if(_pigs[j] != null){
						ChgFeedType(j);
					}
				}
			}
		}
	}
	/// <summary>
	/// Toggles slot p between A and B and schedules its neighbours to follow. Going A→B, the
	/// left-hand neighbours get base 0 and the right-hand ones base 5; going B→A it is the reverse.
	/// With SetCounter adding 5..14, the base-0 side flips 5–14 frames later and the other side
	/// 10–19 frames later. A neighbour reached from both sides keeps the first, shorter delay,
	/// because SetCounter skips running counters. A NORMAL slot is left unchanged.
	/// </summary>
	private void ChgFeedType(int p)
	{
		if(_feed_type[p] == eFEED_TYPE.A){
			_feed_type[p] = eFEED_TYPE.B;
			SetCounterLeft((ePOS)p, eFEED_TYPE.B, 0);
			SetCounterRight((ePOS)p, eFEED_TYPE.B, 5);
		}else if(_feed_type[p] == eFEED_TYPE.B){
			_feed_type[p] = eFEED_TYPE.A;
			SetCounterRight((ePOS)p, eFEED_TYPE.A, 0);
			SetCounterLeft((ePOS)p, eFEED_TYPE.A, 5);
		}
	}
	/*
		A パターンをセットする時
		A - B - A - B
			<
	*/
	private void SetCounterLeft(ePOS pos, eFEED_TYPE type, int base_counter)
	{
		// Picks up to two neighbours on the lower-index side. For a top slot these are the next
		// slot left in the top row and the bottom slot in the same column; for a bottom slot, the
		// next slot left in the bottom row and the top slot one column left. For example, TOP_C
		// gives TOP_L and BTM_C, and BTM_C gives BTM_L and TOP_L. Edge slots leave one of them as
		// IGNORE: TOP_LL gives only BTM_LL, BTM_L only BTM_LL, and BTM_LL only TOP_LL.
		ePOS p_pos = ePOS.IGNORE;
		ePOS p_pos2 = ePOS.IGNORE;
		
		// 上
		if(pos < ePOS.BTM_LL)
		{
			if(pos == ePOS.TOP_RR){
				p_pos = ePOS.TOP_R;
				p_pos2 = ePOS.BTM_RR;
				
			}else if(pos == ePOS.TOP_R){
				p_pos = ePOS.TOP_C;
				p_pos2 = ePOS.BTM_R;
				
			}else if(pos == ePOS.TOP_C){
				p_pos = ePOS.TOP_L;
				p_pos2 = ePOS.BTM_C;
				
			}else if(pos == ePOS.TOP_L){
				p_pos = ePOS.TOP_LL;
				p_pos2 = ePOS.BTM_L;
				
			}else if(pos == ePOS.TOP_LL){
				p_pos2 = ePOS.BTM_LL;	
			}
			
		// 下
		}else{
			if(pos == ePOS.BTM_RR){
				p_pos2 = ePOS.BTM_R;	
				p_pos = ePOS.TOP_R;
					
			}else if(pos == ePOS.BTM_R){
				p_pos2 = ePOS.BTM_C;		
				p_pos = ePOS.TOP_C;
					
			}else if(pos == ePOS.BTM_C){
				p_pos2 = ePOS.BTM_L;
				p_pos = ePOS.TOP_L;
					
			}else if(pos == ePOS.BTM_L){
				p_pos2 = ePOS.BTM_LL;
					
			}else if(pos == ePOS.BTM_LL){
				p_pos = ePOS.TOP_LL;
			}
		}
		
		// IGNORE entries go through to SetCounter, which drops them.
		SetCounter(p_pos, type, base_counter);
		SetCounter(p_pos2, type, base_counter);	
	}
	
	/// <summary>
	/// Mirror of SetCounterLeft toward higher indices. A top slot gives the next top slot to the
	/// right and the bottom slot below it; a bottom slot gives the next bottom slot to the right
	/// and the top slot one column right. For example, TOP_C gives TOP_R and BTM_C, and BTM_C gives
	/// BTM_R and TOP_R. TOP_RR gives only BTM_RR, BTM_R only BTM_RR, and BTM_RR only TOP_RR.
	/// </summary>
	private void SetCounterRight(ePOS pos, eFEED_TYPE type, int base_counter)
	{
		ePOS p_pos = ePOS.IGNORE;
		ePOS p_pos2 = ePOS.IGNORE;
		
		// 上
		if(pos < ePOS.BTM_LL)
		{
			if(pos == ePOS.TOP_LL){
				p_pos = ePOS.TOP_L;
				p_pos2 = ePOS.BTM_LL;
				
			}else if(pos == ePOS.TOP_L){
				p_pos = ePOS.TOP_C;
				p_pos2 = ePOS.BTM_L;
				
			}else if(pos == ePOS.TOP_C){
				p_pos = ePOS.TOP_R;
				p_pos2 = ePOS.BTM_C;
				
			}else if(pos == ePOS.TOP_R){
				p_pos = ePOS.TOP_RR;
				p_pos2 = ePOS.BTM_R;
				
			}else if(pos == ePOS.TOP_RR){
				p_pos2 = ePOS.BTM_RR;	
			}
			
		// 下
		}else{
			if(pos == ePOS.BTM_LL){
				p_pos2 = ePOS.BTM_L;	
				p_pos = ePOS.TOP_L;
					
			}else if(pos == ePOS.BTM_L){
				p_pos2 = ePOS.BTM_C;		
				p_pos = ePOS.TOP_C;

			}else if(pos == ePOS.BTM_C){
				p_pos2 = ePOS.BTM_R;
				p_pos = ePOS.TOP_R;
					
			}else if(pos == ePOS.BTM_R){
				p_pos2 = ePOS.BTM_RR;
					
			}else if(pos == ePOS.BTM_RR){
				p_pos = ePOS.TOP_RR;
			}
		}
		
		SetCounter(p_pos, type, base_counter);
		SetCounter(p_pos2, type, base_counter);	
	}
	
	/// <summary>
	/// Moves one neighbour toward type. Nothing happens for IGNORE, for a slot whose countdown is
	/// already running, or for a slot already at type.
	/// </summary>
	private void SetCounter(ePOS pos, eFEED_TYPE type, int base_counter)
	{
		if(pos != ePOS.IGNORE && _feed_chg_counter[(int)pos] == 0 && _feed_type[(int)pos] != type){
			// An occupied slot flips later. Its counter becomes base_counter + 5..14, since int
			// Random.Range excludes 15, and when Update runs the counter down, ChgFeedType toggles
			// the slot; for an A/B slot that differs from type, that toggle lands on type. An
			// empty slot takes the type at once and does not pass the change on.
			if(_pigs[(int)pos] != null){
				_feed_chg_counter[(int)pos] = base_counter + Random.Range(5, 15);
			}else{
				_feed_type[(int)pos] = type;
			}
		}
	}	
	/// <summary>
	/// Shows every slot and sets _feeding so that Update starts flipping. For DOWNWARD_SIDE and
	/// DIAGONAL_DOWNWARD the slots stay on their current frame; for the other directions each slot
	/// plays its falling segment through StartFall, which is why SetBoobsAll must have run first.
	/// </summary>
	public void Visible(float speed)
	{
		for(int i=0; i<(int)ePOS.MAX; i++){
			_sprite[i].HideSetForce(0, false, false);
			
			if(_parent_dir != ExObject.eDIR.DOWNWARD_SIDE && _parent_dir != ExObject.eDIR.DIAGONAL_DOWNWARD){
				// 振動せず垂れる
				StartFall((ePOS)i, speed);
			}
		}
		
		_feeding = true;
	}
	/// <summary>
	/// Hides every slot and stops Update's flip logic; the reservations in _pigs and the feed types
	/// are left as they are.
	/// </summary>
	public void Invisible()
	{
		for(int i=0; i<(int)ePOS.MAX; i++){
			_sprite[i].HideSetForce(0, true, false);
		}

		_feeding = false;
	}
	/// <summary>
	/// Places each slot sprite from the position and scale tables, using the integer value of dir
	/// as the row and the slot as the column. The tables have seven rows, so dir must convert to
	/// 0..6.
	/// </summary>
	private void SetBoobs(ExObject.eDIR dir){
		for(int i=0; i<(int)ePOS.MAX; i++){
			_sprite[i].transform.localPosition = _boobs_pos[(int)dir, i];
			_sprite[i].transform.localScale = _boobs_scale[(int)dir, i];
		}
	}
	/// <summary>
	/// Sets this object's own local transform for the parent's facing, then records dir and side
	/// and lays out the slots. Only HORIZONTAL uses side, mirroring the X scale when side isn't
	/// RIGHT. For a dir not listed here the object's transform is left as it was, but dir is still
	/// stored and used as a table row.
	/// </summary>
	public void SetBoobsAll(ExObject.eDIR dir, ExObject.eSIDE side)
	{
		// 上
		if(dir == ExObject.eDIR.UPWARD){
			transform.localPosition = new Vector3(-29.0f, -10.0f, -20.0f);
			transform.localEulerAngles = new Vector3(0.0f, 0.0f, 269.0f);
			transform.localScale = new Vector3(0.873f, 0.796f, 1.0f);
			
		// 下上
		}else if(dir == ExObject.eDIR.DIAGONAL_UPWARD){
			transform.localPosition = new Vector3(4.0f, -36.0f, -20.0f);
			transform.localEulerAngles = new Vector3(0.0f, 0.0f, 300.0f);
			transform.localScale = new Vector3(0.857f, 0.91f, 1.0f);
			
		// 下
		}else if(dir == ExObject.eDIR.HORIZONTAL_UPWARD ){
			transform.localPosition = new Vector3(15.0f, -71.0f, -20.0f);
			transform.localEulerAngles = new Vector3(0.0f, 0.0f, 344.0f);
			transform.localScale = new Vector3(0.922f, 0.992f, 1.0f);
			
		// 右
		}else if(dir == ExObject.eDIR.HORIZONTAL){
			transform.localPosition = new Vector3(0.0f, -46.0f, -20.0f);
			transform.localEulerAngles = new Vector3(0.0f, 0.0f, 1.0f);
			if(side == ExObject.eSIDE.RIGHT){
				transform.localScale = new Vector3(0.898f, 0.898f, 1.0f);
			}else{
				transform.localScale = new Vector3(-0.898f, 0.898f, 1.0f);	
			}

		// 左
		}else if(dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
			transform.localPosition = new Vector3(-14.0f, 15.0f,10.0f);
			transform.localEulerAngles = new Vector3(0.0f, 0.0f, 225.0f);
			transform.localScale = new Vector3(0.922f, 0.922f, 1.0f);
			
		// 右下
		}else if(dir == ExObject.eDIR.DOWNWARD_SIDE){
			transform.localPosition = new Vector3(-16.0f, 30.0f,10.0f);
			transform.localEulerAngles = new Vector3(0.0f, 0.0f, 240.0f);
			transform.localScale = new Vector3(0.922f, 0.922f, 1.0f);
			
		// 左下
		}else if(dir == ExObject.eDIR.DOWNWARD){
			transform.localPosition = new Vector3(-32.0f, 32.0f, -20.0f);
			transform.localEulerAngles = new Vector3(0.0f, 0.0f, 266.0f);
			transform.localScale = new Vector3(0.874f, 0.831f, 1.0f);
		}
		
		// These are stored before anything else reads them; StartFall, GetBoobsCorrectPosition and
		// GetFeedTypeMotion all depend on them.
		_parent_dir = dir;
		_parent_side = side;
		SetBoobs(dir);
	}
	
	/// <summary>
	/// Chooses a free slot for pig pig_no near pos. A free preferred slot b is returned at once.
	/// Otherwise occupied slots get infinite distance, and the loop keeps the closest free slot,
	/// comparing pos with each sprite's world position in X and Y only.
	/// </summary>
	public Boobs.ePOS GetNearBoobs(int pig_no, Vector2 pos, ePOS b)
	{
		if(b != ePOS.IGNORE){
			if(_pigs[(int)b] == null){
				return b;
			}
		}

		// MAX survives as the result when every slot is taken, because Infinity > Infinity is
		// false; callers must check for it before using the result as an index.
		ePOS ret = Boobs.ePOS.MAX;
		float[] dist = new float[(int)ePOS.MAX];

		for(int i=0; i<dist.Length; i++)
		{
			// 空いているおっらぃのみ有効
			if(_pigs[i] == null){
				dist[i] = Vector2.Distance(_sprite[i].transform.position, pos);
			
			// 埋まっている時は最大値
			}else{
				dist[i] = Mathf.Infinity;
			}
		}
		
		// ans drops only when a slot is actually accepted, so a rejected row swap still lets later
		// candidates win.
		float ans 		= Mathf.Infinity;
		for(int i=0; i<dist.Length; i++)
		{
			if(ans > dist[i]){
				
				int no 	= i;
				
				// 一段毎に取得順を変える
				ret		= (ePOS)i;
				// When the current clock minute mod 3 equals pig_no mod 3, the candidate moves to
				// the other row in the same column (i ± 5) but keeps slot i's distance as its
				// score. For example, minute 7 and pig 4 both give 1, so a nearest TOP_C (2)
				// yields BTM_C (7) if that slot is free. If BTM_C is taken, ret stays on TOP_C
				// unless a later slot beats the previous best.
				if((System.DateTime.Now.Minute % 3) == (pig_no % 3)){
					if(i >= 5){
						no = i - 5;
					}else{
						no = i + 5;
					}
				}
				
				// まだ空いているならば
				if(_pigs[no] == null){
					// これが有効な値
					ans = dist[i];
					ret = (ePOS)no;
				}
			}
		}

		if(	b != ePOS.IGNORE &&
			_pigs[(int)b] == null &&
			Vector2.Distance(_sprite[(int)b].transform.position, pos) > 
				Vector2.Distance(_sprite[(int)ret].transform.position, pos) + 50.0f){
	
			ret = b;
		}

		return ret;
	}

	/// <summary>
	/// Clears the pig's aligned flag, so that GetBoobsPosition steers it to the standoff point
	/// again.
	/// </summary>
	public void DisableCorrectBoobs(int pig_no)
	{
		_correct_boobs[pig_no] = false;
	}
	public void EnableCorrectBoobs(int pig_no)
	{
		_correct_boobs[pig_no] = true;
	}

	// ぴっぐがおっぱいに合う位置にいるかどうか
	public bool IsValidCurrectPosition(LittlePig pig, ePOS boobs)
	{
		// The boobs argument is not consulted; the answer depends only on the pig's flag.
		if(_correct_boobs[pig.no]){
			return true;
		}

		return false;
	}

	// 位置を取得
	public Vector2 GetBoobsPosition(ePOS boobs, LittlePig pig)
	{
		// おっぱいの位置があっていない時
		if(!IsValidCurrectPosition(pig, boobs)){
			// Until the pig is aligned, the target is a standoff point diff units from the slot
			// along the parent's front angle. diff = 30 + 2 × pig.no (pig 3 → 36), so each pig
			// stops at a slightly different distance.
			float angle			= Utils.GetParentBoobsFrontAngle(_parent_pig);
			Vector2 front_pos	= Utils.InverseToLocalPosition(
									_sprite[(int)boobs].transform.position);

			int diff = 30 + (pig.no * 2);
			Vector2 src_pos		=
					Utils.GetPosFromDistanceAndAngle(front_pos, diff, angle);
		
			// Once the pig's local position is within 1 unit of the standoff point, the flag is
			// set and this same call returns the slot position. The flag then stays set until
			// DisableCorrectBoobs, so later calls skip the standoff step.
			if(Vector2.Distance(src_pos, pig.transform.localPosition) < 1.0f){
				_correct_boobs[pig.no] = true;

			}else{
				return src_pos;
			}
		}
		
		// おっぱいの位置が合っているとき
		return GetBoobsCorrectPosition(boobs);
	}

	/// <summary>
	/// Returns the slot's point with its per-direction offset from _boobs_pos_offset applied. The
	/// offset is added to the sprite's local position so the parent transform set by SetBoobsAll
	/// rotates and scales it. The world position is then read and converted with
	/// Utils.InverseToLocalPosition, and the original local position is restored. Without the
	/// restore, the offset would pile up on every call and move the drawn sprite.
	/// </summary>
	public Vector2 GetBoobsCorrectPosition(ePOS boobs)
	{
		// スプライトには座標のオフセットを入れているため
		// この位置が正しい
		Vector3 cur = _sprite[(int)boobs].transform.localPosition;
		_sprite[(int)boobs].transform.localPosition 
			+= _boobs_pos_offset[(int)_parent_dir, (int)boobs];

		Vector2 ret_pos = 
				Utils.InverseToLocalPosition(_sprite[(int)boobs].transform.position);

		_sprite[(int)boobs].transform.localPosition = cur;
		
		return ret_pos;
	}

	/// <summary>
	/// Claims a slot for pig. It returns false if a pig with a different no holds the slot, and
	/// true without recounting if this pig already holds it. Otherwise it stores the pig,
	/// increments _pigs_count and returns true.
	/// </summary>
	public bool ReservedBoobs(ePOS boobs, LittlePig pig)
	{
		// 置けない時
		if(_pigs[(int)boobs] != null){
			if(_pigs[(int)boobs].no != pig.no){
				return false;	
			}else{
				return true;	
			}
		}
		
		// 置く
		_pigs[(int)boobs] = pig;
		_pigs_count++;
		
		return true;
	}
	
	// おっぱいを開放する
	public void ReleaseBoobs(ePOS boobs)
	{
		// The null check stops a repeated release from decrementing _pigs_count a second time.
		if(_pigs[(int)boobs] != null){
			_pigs[(int)boobs] = null;
			_pigs_count--;
		}
	}
	
	/// <summary>
	/// Maps a slot to the motion a pig plays there, chosen by _parent_dir and the slot and carrying
	/// the slot's current feed type. dir and side are only used for the fallback NORMAL result.
	/// That fallback is returned when _parent_dir matches no branch, or when pos is MAX or IGNORE,
	/// which fall into the bottom-row branch and match nothing.
	/// </summary>
	public sFeedMotion GetFeedTypeMotion(ExObject.eDIR dir, ExObject.eSIDE side, ePOS pos)
	{
		sFeedMotion ret	= 
			new sFeedMotion(dir, side, eFEED_TYPE.NORMAL);
	
		// 日常時
		if(_parent_dir == ExObject.eDIR.HORIZONTAL)
		{
			// 上
			if( pos < ePOS.BTM_LL ){
				// 左
				if(pos == ePOS.TOP_LL){
					// In this branch and in the UPWARD/DOWNWARD branch the returned side is fixed
					// and does not follow _parent_side.
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
				// 左中央下	
				}else if(pos == ePOS.TOP_L){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);

				// 中央
				}else if(pos == ePOS.TOP_C){
					ret = new sFeedMotion(
							ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT, 
							 _feed_type[(int)pos]);

				// 右中央	
				}else if(pos == ePOS.TOP_R){
					ret = new sFeedMotion(
							ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT, 
							 _feed_type[(int)pos]);
					
				// 右	
				}else if(pos == ePOS.TOP_RR){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.LEFT,
							 _feed_type[(int)pos]);
				}
				
			// 下	
			}else{
				// 左
				if(pos == ePOS.BTM_LL){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
						
				// 左中央下	
				}else if(pos == ePOS.BTM_L){
					ret = new sFeedMotion(
							ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT,
							 _feed_type[(int)pos]);
					
				// 中央
				}else if(pos == ePOS.BTM_C){
					ret = new sFeedMotion(
							ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT,
							 _feed_type[(int)pos]);
						
				// 右中央	
				}else if(pos == ePOS.BTM_R){
					ret = new sFeedMotion(
							ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT,
							 _feed_type[(int)pos]);
					
				// 右	
				}else if(pos == ePOS.BTM_RR){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.LEFT,
							 _feed_type[(int)pos]);
				}
			}

		// 下
		}else if(_parent_dir == ExObject.eDIR.DIAGONAL_UPWARD){
			// 上
			if( pos < ePOS.BTM_LL ){
				// 左
				if(pos == ePOS.TOP_LL){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
				// 中央左		
				}else if(pos == ePOS.TOP_L){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL_UPWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
				
				// 中央
				}else if(pos == ePOS.TOP_C){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);

				// 中央右	
				}else if(pos == ePOS.TOP_R){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
				// 右
				}else if(pos == ePOS.TOP_RR){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
				}
				
			// 下
			}else{
				// 左
				if(pos == ePOS.BTM_LL){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
						
				// 中央左	
				}else if(pos == ePOS.BTM_L){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
				// 中央
				}else if(pos == ePOS.BTM_C){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
						
				// 中央右	
				}else if(pos == ePOS.BTM_R){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
				// 右
				}else if(pos == ePOS.BTM_RR){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
				}
			}
			
			// Every slot in the DIAGONAL_UPWARD branch is listed as RIGHT, so this makes the side
			// follow _parent_side: RIGHT stays RIGHT and anything else becomes LEFT.
			ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
	
		}else if(_parent_dir == ExObject.eDIR.UPWARD || _parent_dir == ExObject.eDIR.DOWNWARD){
			// 上
			if( pos < ePOS.BTM_LL ){
				// 左
				if(pos == ePOS.TOP_LL){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_DOWNWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
				
				// 中央左		
				}else if(pos == ePOS.TOP_L){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);

				// 中央
				}else if(pos == ePOS.TOP_C){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL_UPWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);

				// 中央右	
				}else if(pos == ePOS.TOP_R){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
				// 右	
				}else if(pos == ePOS.TOP_RR){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL_UPWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
				}
				
			// 下	
			}else{
				// 左
				if(pos == ePOS.BTM_LL){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
						
				// 中央下左	
				}else if(pos == ePOS.BTM_L){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
				// 中央	
				}else if(pos == ePOS.BTM_C){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
						
				// 中央右	
				}else if(pos == ePOS.BTM_R){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
				// 右	
				}else if(pos == ePOS.BTM_RR){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
				}
			}

		// 下上
		}else if(_parent_dir == ExObject.eDIR.HORIZONTAL_UPWARD ){
			// 上
			if(pos < ePOS.BTM_LL){
				// 左
				if(pos == ePOS.TOP_LL){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					// In the HORIZONTAL_UPWARD branch, each override keeps the listed side when
					// the parent faces RIGHT and otherwise swaps it. Entries listed RIGHT fall
					// back to LEFT and entries listed LEFT fall back to RIGHT, so the whole
					// mapping mirrors with the parent.
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
				
				// 左中央下	
				}else if(pos == ePOS.TOP_L){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);

					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 中央
				}else if(pos == ePOS.TOP_C){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;

				// 右中央	
				}else if(pos == ePOS.TOP_R){
					ret = new sFeedMotion(
							ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.RIGHT;
					
				// 右	
				}else if(pos == ePOS.TOP_RR){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.LEFT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.RIGHT;
				}
				
			// 下	
			}else{
				// 左(右)
				if(pos == ePOS.BTM_LL){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 中央左(右)	
				}else if(pos == ePOS.BTM_L){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 中央
				}else if(pos == ePOS.BTM_C){
					ret = new sFeedMotion(
							ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.RIGHT;
					
				// 中央右(左)	
				}else if(pos == ePOS.BTM_R){
					ret = new sFeedMotion(
							ExObject.eDIR.UPWARD, ExObject.eSIDE.LEFT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.RIGHT;
					
				// 右(左)
				}else if(pos == ePOS.BTM_RR){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_UPWARD, ExObject.eSIDE.LEFT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.RIGHT;
				}
			}
		
		// 右
		}else if(_parent_dir == ExObject.eDIR.DIAGONAL_DOWNWARD){
			// 上
			if( pos < ePOS.BTM_LL ){
				// 左
				if(pos == ePOS.TOP_LL){
					// In the DIAGONAL_DOWNWARD branch, TOP_LL and BTM_LL use DOWNWARD with LEFT
					// and have no override, so they stay LEFT whatever _parent_side is. The other
					// slots in this branch follow _parent_side.
					ret = new sFeedMotion(
							ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT,
							 _feed_type[(int)pos]);
				
				// 中央左		
				}else if(pos == ePOS.TOP_L){
					ret = new sFeedMotion(
							ExObject.eDIR.DOWNWARD_SIDE, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);

					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 中央
				}else if(pos == ePOS.TOP_C){
					ret = new sFeedMotion(
							ExObject.eDIR.DOWNWARD_SIDE, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;

				// 中央右	
				}else if(pos == ePOS.TOP_R){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_DOWNWARD, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 右	
				}else if(pos == ePOS.TOP_RR){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_DOWNWARD, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
				}
				
			// 下	
			}else{
				// 左(右)
				if(pos == ePOS.BTM_LL){
					ret = new sFeedMotion(
							ExObject.eDIR.DOWNWARD, ExObject.eSIDE.LEFT, 
							 _feed_type[(int)pos]);
					
				// 中央左(右)	
				}else if(pos == ePOS.BTM_L){
					ret = new sFeedMotion(
							ExObject.eDIR.DOWNWARD_SIDE, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 中央
				}else if(pos == ePOS.BTM_C){
					ret = new sFeedMotion(
							ExObject.eDIR.DOWNWARD_SIDE, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 中央右(左)	
				}else if(pos == ePOS.BTM_R){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_DOWNWARD, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 右(左)
				}else if(pos == ePOS.BTM_RR){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_DOWNWARD, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
				}
			}
	
		// 左
		}else if(_parent_dir == ExObject.eDIR.DOWNWARD_SIDE){
			// 上
			if( pos < ePOS.BTM_LL ){
				// 左
				if(pos == ePOS.TOP_LL){
					// Every slot in the DOWNWARD_SIDE branch is listed as RIGHT and overridden, so
					// the side simply follows _parent_side.
					ret = new sFeedMotion(
							ExObject.eDIR.DOWNWARD_SIDE, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
						
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
				
				// 中央左		
				}else if(pos == ePOS.TOP_L){
					ret = new sFeedMotion(
							ExObject.eDIR.DOWNWARD_SIDE, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);

					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 中央
				}else if(pos == ePOS.TOP_C){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_DOWNWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;

				// 中央右	
				}else if(pos == ePOS.TOP_R){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_DOWNWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 右	
				}else if(pos == ePOS.TOP_RR){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
				}
				
			// 下	
			}else{
				// 左(右)
				if(pos == ePOS.BTM_LL){
					ret = new sFeedMotion(
							ExObject.eDIR.DOWNWARD_SIDE, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 中央左(右)	
				}else if(pos == ePOS.BTM_L){
					ret = new sFeedMotion(
							ExObject.eDIR.DOWNWARD_SIDE, ExObject.eSIDE.RIGHT, 
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 中央
				}else if(pos == ePOS.BTM_C){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_DOWNWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 中央右(左)	
				}else if(pos == ePOS.BTM_R){
					ret = new sFeedMotion(
							ExObject.eDIR.DIAGONAL_DOWNWARD, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
					
				// 右(左)
				}else if(pos == ePOS.BTM_RR){
					ret = new sFeedMotion(
							ExObject.eDIR.HORIZONTAL, ExObject.eSIDE.RIGHT,
							 _feed_type[(int)pos]);
					
					ret.side = (_parent_side == ExObject.eSIDE.RIGHT) ? ret.side :  ExObject.eSIDE.LEFT;
				}
			}
		}

		return ret;
	}
	
	/// <summary>
	/// Returns GetFeedTypeMotion's result unchanged.
	/// </summary>
	public sFeedMotion GetFeedMotion(ExObject.eDIR dir, ExObject.eSIDE side, ePOS pos)
	{
		sFeedMotion ret = GetFeedTypeMotion(dir, side, pos);

		return ret;
	}
	
	/// <summary>
	/// Parks the slot on its rest frame. Each slot owns a block of _gBOOBS_FRAME_SUM (9) frames in
	/// the "run" animation, and start and end are both the block's first frame; for example, TOP_R
	/// (3) gives frame 27. Start and StopSwayBoobs use this to reset a slot.
	/// </summary>
	public void InitBoobs(ePOS pos)
	{
		int id_ani	= Utils.AnimationNo(_sprite[(int)pos], "run");
		int start	= (int)pos * Boobs._gBOOBS_FRAME_SUM;
		int end		= start;
		
		Utils.AnimationPlay(_sprite[(int)pos], id_ani, 1, 0, 1.0f, 
			Script_SpriteStudio_Root.PlayStyle.NORMAL, null, 
			start, kANIM_STR, end);
	}

	public void StartSwayBoobs(ePOS pos, float speed)
	{
		int id_ani	= Utils.AnimationNo(_sprite[(int)pos], "run");
		int start	= (int)pos * Boobs._gBOOBS_FRAME_SUM;
		// The sway plays the slot's block from its first frame through start + 7 at the given
		// speed, leaving out the block's last frame; for example, BTM_LL (5) plays frames 45 to
		// 52.
		int end		= start + (Boobs._gBOOBS_FRAME_SUM - 2);

		Utils.AnimationPlay(_sprite[(int)pos], id_ani, 0, 0, speed, 
			Script_SpriteStudio_Root.PlayStyle.NORMAL, null, 
			start, kANIM_STR, end);
	}
	
	public void StopSwayBoobs(ePOS pos)
	{
		// 振動しているので止めて初期位置へ
		_sprite[(int)pos].AnimationStop();
		InitBoobs(pos);
	}

	// 垂れ下がるアニメーションスタート
	private void StartFall(ePOS pos, float speed){
		
		int id_ani		= Utils.AnimationNo(_sprite[(int)pos], "run");

		// 全体のフレームを決める
		int base_frame 	= _gBOOBS_FALL_FRAME;
		// Frames 0–89 hold the ten 9-frame rest and sway blocks (ePOS.MAX × 9 = 90), and each
		// falling direction uses a further 90-frame block after them. The block starts at 90 for
		// directions not listed here, 180 for UPWARD, 270 for HORIZONTAL, 360 for DOWNWARD and 450
		// for HORIZONTAL_UPWARD.
		if(_parent_dir == ExObject.eDIR.UPWARD){
			base_frame += _gBOOBS_FALL_FRAME;
		}else if(_parent_dir == ExObject.eDIR.HORIZONTAL){
			base_frame += _gBOOBS_FALL_FRAME * 2;
		}else if(_parent_dir == ExObject.eDIR.DOWNWARD){
			base_frame += _gBOOBS_FALL_FRAME * 3;
		}else if(_parent_dir == ExObject.eDIR.HORIZONTAL_UPWARD){
			base_frame += _gBOOBS_FALL_FRAME * 4;	
		}
		
		// パーツによって始まるフレームと終わるフレームを決める
		int start	= base_frame + ((int)pos * _gBOOBS_FRAME_SUM);
		// Each slot then plays its own 9 frames within that block; for example, HORIZONTAL with
		// BTM_C (7) gives 270 + 63 = 333 through 341.
		int end		= start + _gBOOBS_FRAME_SUM - 1;
		
		Utils.AnimationPlay(_sprite[(int)pos], id_ani, 1, 0, 1.0f, 
			Script_SpriteStudio_Root.PlayStyle.NORMAL, null, 
			start, kANIM_STR, end);				
	}

	private void StartGetup(ExObject.eDIR dir, float speed)
	{
	}
}
