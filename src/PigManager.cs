/*
 * Runs the main scene one fixed step at a time. Start finds every scene component, and an opening
 * sequence may run first. After that, a season counter in d schedules animals entering and leaving
 * through holes, trees and flowers appearing, background color fades and random home-tab events.
 * ChangeTab swaps the screens, moves the characters that appear only on the status tab, and counts
 * toward interstitial ads. Entrances and exits wait in _admission_list and _exit_list and are sent
 * one at a time through free holes. Ad callbacks and pause/resume times feed gift boxes that award
 * happiness points.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every counter in this class counts FixedUpdate calls, not seconds, unless it reads Time or
/// DateTime.
/// </summary>
public class PigManager : Module
{
	/// <summary>
	/// Only NONE and STATUS let ChangeSeason advance the season counter, so a home-tab event
	/// freezes the season clock until EventEnd clears it.
	/// </summary>
	public enum eEVENT {
		NONE = 0,
		STATUS = 1,
		FEED_WATCHING = 2,
		STONE_CIRCLE = 3,
		SUN_SHADE = 4,
		LOOKIN = 5,
		TRACKING = 6,
	};
	
	/// <summary>
	/// Event advances this one state per call: NONE goes to START, START waits in EventCount until
	/// a condition holds, NORMAL counts down in EventWatching, and END resets everything to NONE.
	/// </summary>
	public enum eEVENT_STATE {
		NONE = 0,
		START = 1,
		NORMAL = 2,
		END = 3,
	};
	
	/// <summary>
	/// The numeric values index _icon directly (MODE_1 is Icon_1 at index 0), so reordering them
	/// breaks the icon mapping and FirstAppearIcon.
	/// </summary>
	public enum eTAB {
		MODE_1 = 0,				// home
		MODE_2 = 1,				// status
		MODE_3 = 2,				// meal
		MODE_4 = 3,				// collection
		MODE_5 = 4,				// settting
		MODE_6 = 5,				// play
		
		MAX = 6,
	};
	
	/// <summary>
	/// NONE means no staggered tree animation is in progress; VISIBLE and INVISIBLE make UpdateTree
	/// start or end one tree at a time.
	/// </summary>
	public enum eVISIBLE_STATE {
		NONE = -1,
		VISIBLE = 0,
		INVISIBLE = 1,
	};
	
	// memo
	// ---------------------------
	//	1		子豚・親豚
	//	2		蝶
	//	3		ヒヨコ（単）
	//	4		ヒヨコ（複）
	//	5		ウサギ
	//	6		アヒル（単）
	//	7		アヒル（複）
	//	8		ペンギン
	//	9		ミニブンビ
	
	// 木　発生ポジション
	public static readonly Vector3[,] gTREE_POS = new Vector3[,]
	{
		{
			new Vector3( 130f,  153f, -1f ),
			new Vector3(-137f,  193f,  0f ),
			new Vector3(-189f,  -58f, -4f ),
			new Vector3( 205f,   58f, -3f ),
			new Vector3(-166f,  114f, -2f ),
			new Vector3( 202f, -151f, -5f ),
		},
		{
			new Vector3(  50f,  199f, -1f ),
			new Vector3(  -77f, 202f,  0f ),
			new Vector3(-202f,   21f, -4f ),
			new Vector3( 177f,  146f, -3f ),
			new Vector3(-170f,  124f, -2f ),
			new Vector3( 211f,   42f, -5f ),
		}
	};
	
	// 木　影の方向
	//	LEFT	影が左
	//	RIGHT	影が右
	public static readonly ExObject.eSIDE[,] gTREE_SIDE = new ExObject.eSIDE[,]
	{
		{
			ExObject.eSIDE.LEFT,
			ExObject.eSIDE.RIGHT,
			ExObject.eSIDE.RIGHT,
			ExObject.eSIDE.LEFT,
			ExObject.eSIDE.LEFT,
			ExObject.eSIDE.LEFT,
		},
		{
			ExObject.eSIDE.RIGHT,
			ExObject.eSIDE.RIGHT,
			ExObject.eSIDE.RIGHT,
			ExObject.eSIDE.RIGHT,
			ExObject.eSIDE.LEFT,
			ExObject.eSIDE.LEFT,
		}
	};
	
	/// <summary>
	/// The status tab background; Opening also applies it directly when the opening starts, and
	/// InitIcon tints icon 1 with it.
	/// </summary>
	public readonly static Color COLOR_TAB_2 = Utils.Color( 255f, 182f, 182f, 1f );
	/// <summary>
	/// Used only to tint the meal icon; the meal tab itself keeps the season background from
	/// BG_COLOR.
	/// </summary>
	public readonly static Color COLOR_TAB_3 = Table.COLOR_MEAL_TABLE;
	public readonly static Color COLOR_TAB_4 = Utils.Color( 217f, 171f, 225f, 1f );
	public readonly static Color COLOR_TAB_5 = Utils.Color( 150f, 231f, 202f, 1f );
	public readonly static Color COLOR_TAB_6 = Utils.Color( 225f, 215f, 167f, 1f );
	
	/// <summary>
	/// Indexed by the season cast to int, with four entries, so the seasons map to indices 0 to 3;
	/// ChangeTab, InitSeason, SetIconColor and SetBgSeasonColor all read it.
	/// </summary>
	public readonly static Color[] BG_COLOR =
	{
		Utils.Color( 255f, 254f, 168f, 1f ),
		Utils.Color( 255f, 254f, 168f, 1f ),
		Utils.Color( 255f, 222f, 159f, 1f ),
		Utils.Color( 255f, 255f, 255f, 1f ),
	};
	
	/// <summary>
	/// Per season, the number of leading EVENTS entries Event may draw from; the season at index 1
	/// draws Range(0, 3) and can hit NONE, which IsValidEvent rejects.
	/// </summary>
	private static int[] EVENT_MAX = { 2, 3, 2, 2 };
	
	/// <summary>
	/// Rows are indexed by season and read together with EVENT_MAX; SUN_SHADE and TRACKING appear
	/// in no row, so Event never draws them from this table.
	/// </summary>
	private readonly static eEVENT[,] EVENTS =
	{
		{ eEVENT.STONE_CIRCLE, eEVENT.LOOKIN, eEVENT.NONE },
		{ eEVENT.STONE_CIRCLE, eEVENT.LOOKIN, eEVENT.NONE },
		{ eEVENT.STONE_CIRCLE, eEVENT.LOOKIN, eEVENT.NONE },
		{ eEVENT.STONE_CIRCLE, eEVENT.LOOKIN, eEVENT.NONE },
	};

	// ----------------------------------------
	// 共通
	// ----------------------------------------
	public bool running = false;

	/// <summary>
	/// Set in Start from the "Manager" object, together with m.
	/// </summary>
	[HideInInspector]
	public Data d;
	[HideInInspector]
	public Manager m;
	[HideInInspector]
	public Bgm _bgm;

	
	/// <summary>
	/// While true, ChangeTab ignores every request and the season counter stops. FirstMaster sets
	/// it and EndFirstMasterVoice clears it.
	/// </summary>
	public bool _super_lock = false;				// イベント発生のためのスーパーロック
	
	public bool _debug = false;
	/// <summary>
	/// Set by Init or by Opening, so FixedUpdate runs Init at most once and skips it entirely after
	/// an opening.
	/// </summary>
	private bool _initial = false;
	/// <summary>
	/// InitSeason waits for _init_season_count to reach zero. Starting at 2, the running steps go:
	/// Init, count 2 to 1, count 1 to 0, and then InitSeason runs on the fourth running step.
	/// </summary>
	private bool _init_season = false;
	private int _init_season_count = 0;
	
	// --------------------------------
	//		Tab画面
	// --------------------------------
	[HideInInspector]
	public StatusManager _status;
	[HideInInspector]
	public FoodManager _food;
	[HideInInspector]
	public SettingManager _setting;
	[HideInInspector]
	public CollectionManager _collection;
	
	// --------------------------------
	// プレイエリア
	// --------------------------------
	[HideInInspector]
	public PlayArea _play_area;
	
	// --------------------------------
	// カメラ
	// --------------------------------
	private Camera _camera_bg;					// 背景色変更用
	[HideInInspector]
	public Camera _camera_ui;					// 画面サイズ調整で参照される
	/// <summary>
	/// Kept inactive except in winter, between season_cycle 100 and 4950, or from InitSeason for a
	/// mid-winter load.
	/// </summary>
	private Camera _camera_snow;
	private Balloon _balloon;                   // 2状態（表示時／非表示時）の赤い風船
    private PresentBox _video_gift_box;             // 動画プレゼント箱
    private PresentBox _gift_box;
    private PresentBox _interstitial_gift_box;  // インタースティシャルプレゼント箱
    /// <summary>
    /// Pre-warmed by InitSeason so that snow is already falling when the scene loads in winter.
    /// </summary>
    private ParticleSystem _snow;
	
	// --------------------------------
	//		季節／タブ取得
	// --------------------------------
	[HideInInspector]
	public bool _reserved_bg_color = false;
	/// <summary>
	/// Written by Event and ChangeTab and read by ChangeSeason to decide whether the season counter
	/// may advance.
	/// </summary>
	public eEVENT _event = eEVENT.NONE;
	public eEVENT_STATE _event_state = eEVENT_STATE.NONE;
	public int _event_count = 0;
	/// <summary>
	/// UpdateSeason sets this with a one-in-four chance at each season change, and Event clears it
	/// once a drawn event passes IsValidEvent.
	/// </summary>
	public bool _event_run_state = false;						// true=イベント発生待ち
	/// <summary>
	/// Updated by ChangeTab only after the old tab's screens have exited and before the pigs are
	/// told about the new tab.
	/// </summary>
	public eTAB _tab = eTAB.MODE_1;
	
	
	// --------------------------------
	//		かわいい親豚
	// --------------------------------
	[HideInInspector]
	public ParentPig _parent_pig;
	
	// --------------------------------
	//		しあわせゲージ
	// --------------------------------
	[HideInInspector]
	public HappyManager _hm;
	
	[HideInInspector]
	public bool _awake_friend_visible = false;
	
	
	// --------------------------------
	//		扉の画像消去
	// --------------------------------
	private SpriteRenderer _hide_view;
	/// <summary>
	/// Counts calls to HideViewClear; the fade starts once it passes 5.
	/// </summary>
	private int _hide_view_count = 0;
	
	// --------------------------------
	//		タブ音
	// --------------------------------
	private AudioSource _audio_tab;
	
	// --------------------------------
	//		オブジェクト
	// --------------------------------
	[HideInInspector]
	public ExObject[] _flower = new ExObject[30];
	/// <summary>
	/// Index 0 is handled alone by the AdmissionHiberChicken and ExitHiberChicken pair, and indices
	/// from 1 up by AdmissionHiberChick; _duck uses the same split.
	/// </summary>
	[HideInInspector]
	public ExObject[] _chick = new ExObject[6];
	[HideInInspector]
	public ExObject[] _duck = new ExObject[6];
	[HideInInspector]
	public ExObject[] _penguin = new ExObject[7];
	[HideInInspector]
	public ExObject[] _rabbit = new ExObject[4];
	[HideInInspector]
	public ExObject[] _bambi = new ExObject[3];
	/// <summary>
	/// Five butterflies; HoleAdmissionListButterfly admits only indices below d.born[1].
	/// </summary>
	private ExObject[] _butterfly = new ExObject[5];
	
	/// <summary>
	/// Six trees, matching the six columns of gTREE_POS and gTREE_SIDE. UpdateTree's loops end when
	/// the index reaches this length.
	/// </summary>
	private Tree[] _tree = new Tree[6];
	/// <summary>
	/// Marks the first phase of the SUN_SHADE event: the trees have been sent away, and the next
	/// phase waits for the last tree to stop running.
	/// </summary>
	private bool _tree_invisible = false;
	
	// 園児用
	[HideInInspector]
	public Food _foods;
	
	// アイコン
	[HideInInspector]
	public Icon[] _icon = new Icon[6];
	
	// --------------------------------
	//		ホールの使用状態
	// --------------------------------
	private ArrayList _hole_used = new ArrayList();
	/// <summary>
	/// Holes move from _hole_unused (the one above) to _hole_used when an object goes through one.
	/// They come back once their state returns to NONE. Index 0 of the free list is always taken
	/// first.
	/// </summary>
	private ArrayList _hole_unused = new ArrayList();
	
	// --------------------------------
	//		入れ替え用オブジェクトリスト
	// --------------------------------
	private ArrayList _admission_list = new ArrayList();
	/// <summary>
	/// UpdateAdmissionExitList drains this list before _admission_list, so queued exits always go
	/// ahead of queued entrances.
	/// </summary>
	private ArrayList _exit_list = new ArrayList();
	
	// --------------------------------
	// 樹の表示状態
	// --------------------------------
	private eVISIBLE_STATE _visible_state = eVISIBLE_STATE.NONE;
	/// <summary>
	/// Added to _tree_visible_count each step: 1 staggers trees ten steps apart, and 10 starts one
	/// tree per step.
	/// </summary>
	private int _tree_visible_offset = 1;
	/// <summary>
	/// Row of gTREE_POS and gTREE_SIDE in use; GetTreePosType always returns 0.
	/// </summary>
	private int _tree_pos_type = 0;
	private int _tree_visible_count = 0;
	
	// --------------------------------
	// ホールの使用回数の平均をとる
	// --------------------------------
	private int _hole_count = 0;
	
	// --------------------------------
	// 前回の入れ替えオブジェクト
	// --------------------------------
	private ExObject _prev_obj = null;
	
	// --------------------------------
	// タブによる背景色の変更
	// --------------------------------
	private Color _chg_color = Color.black;
	/// <summary>
	/// Steps left in the current background fade; ChangeBgColor adds _chg_color once per step until
	/// this reaches zero.
	/// </summary>
	private int _chg_count = 0;
	/// <summary>
	/// True while a fade started by ChangeTab is running, so SetIconColor keeps the home icon on
	/// the season color instead of the changing background.
	/// </summary>
	private bool _because_tab_change = false;
	
    /// <summary>
    /// The box picked by DesidePresentBox when the balloon is touched; VideoAdPlayed records it
    /// after the video finishes.
    /// </summary>
    private Data.eBOX _play_video_box = Data.eBOX.NONE;
    /// <summary>
    /// DateTime ticks of the last interstitial shown, or of Start; CycleInterstitial needs at least
    /// 60 seconds since then.
    /// </summary>
    private long _interstitial_prev_time = 0;
    /// <summary>
    /// Seconds added up by VideoCycle; it resets to zero each time it reaches 180.
    /// </summary>
    private float _elaspe_time = 0f;
    /// <summary>
    /// Set when the application resumes; PresentRestartHappy uses it to grant one welcome-back gift
    /// and then clears it.
    /// </summary>
    private bool _resume = false;
    /// <summary>
    /// Volume saved by PlayVideo so that VideoAdFailedToPlay can restore it.
    /// </summary>
    private int _old_volume = 0;
    /// <summary>
    /// While true, PresentRestartHappy holds back the resume gift.
    /// </summary>
    private bool _video_playing = false;
    /// <summary>
    /// Set by the interstitial-loaded callback and cleared on failure or after showing;
    /// CycleInterstitial shows an ad only while it is true.
    /// </summary>
    private bool _interstitial_loaded = false;

    // Use this for initialization
    void Start()
	{
		// Each dependency is found by scene path. If a path is missing, GameObject.Find returns
		// null and the GetComponent call that follows throws, so the scene hierarchy must match
		// these names.
		GameObject obj;
		
		obj = GameObject.Find( "Manager" );								d		= obj.GetComponent<Data>();
		obj = GameObject.Find( "Manager" );								m		= obj.GetComponent<Manager>();
		obj = GameObject.Find( "BGM" );                                 _bgm    = obj.GetComponent<Bgm>();
		
		obj = GameObject.Find( "Character/Camera/View/Status" );		_status		= obj.GetComponent<StatusManager>();
		obj = GameObject.Find( "Character/Camera/View/Meal" );			_food		= obj.GetComponent<FoodManager>();
		obj = GameObject.Find( "Character/Camera/View/Food" );			_foods		= obj.GetComponent<Food>();
		obj = GameObject.Find( "Character/Camera/View/Setting" );		_setting	= obj.GetComponent<SettingManager>();
		obj = GameObject.Find( "Character/Camera/View/Collection" );	_collection	= obj.GetComponent<CollectionManager>();
		obj = GameObject.Find( "Character/Camera/View/Balloon" );		_balloon	= obj.GetComponent<Balloon>();
		obj = GameObject.Find( "Character/Camera/View/PresentBox" );		_video_gift_box	= obj.GetComponent<PresentBox>();
        obj = GameObject.Find("Character/Camera/View/InterstitialBox"); _interstitial_gift_box   = obj.GetComponent<PresentBox>();
    	obj = GameObject.Find( "Character/Camera/View/GiftBox" );		_gift_box	= obj.GetComponent<PresentBox>();
		obj = GameObject.Find( "Character/Camera/View/UI/HappyPoint" );	_hm			= obj.GetComponent<HappyManager>();
		
		// PlayArea is found by its root name rather than under the camera view.
		obj = GameObject.Find( "PlayArea" ).gameObject;					_play_area	= obj.GetComponent<PlayArea>();
		
		obj = GameObject.Find( "Character/Camera/View/ParentPig" );		_parent_pig	= obj.GetComponent<ParentPig>();
		
		// カメラ系の参照はAwakeの中へ入れられない。理由はCameraコンポーネントが未初期化だから。
		obj = GameObject.Find( "Camera_Background" );					_camera_bg	= obj.GetComponent<Camera>();
		// Clears any color reservation, so the first tab change fades normally.
		_reserved_bg_color = false;
		obj = GameObject.Find( "CameraUI" );							_camera_ui	= obj.GetComponent<Camera>();
		_snow = GameObject.Find( "Camera_Snow/snow" ).GetComponent<ParticleSystem>();
		obj = GameObject.Find( "Camera_Snow" );							_camera_snow = obj.GetComponent<Camera>();
		// Disabled at start; ChangeSeason and InitSeason turn the snow camera on only in winter.
		_camera_snow.gameObject.SetActive( false );

		obj = GameObject.Find( "CameraUI/view" );						_hide_view	= GameObject.Find( "CameraUI/view" ).GetComponent<SpriteRenderer>();
		// The covering sprite starts visible; HideViewClear fades it out and destroys it.
		_hide_view.enabled = true;
		_hide_view_count = 0;
		
		int i;
		// Icon_1 to Icon_6 fill _icon[0] to _icon[5], matching the eTAB values.
		for ( i = 0; i < _icon.Length; i++ )
		{
			obj = GameObject.Find( "View/UI/Icon_" + ( i + 1 ) );		_icon[i]	= obj.GetComponent<Icon>();
		}
		
		// Flower_1 to Flower_30 fill _flower in order; GetFlowerMax never goes past 30 while
		// d.born[1] is at most 5.
		for ( i = 0; i < _flower.Length; i++ )
		{
			obj = GameObject.Find( "Character/Camera/View/Flower_" + ( i + 1 ) );		_flower[i]	= obj.GetComponent<ExObject>();
		}
		
		for ( i = 0; i < _chick.Length; i++ )
		{
			obj = GameObject.Find( "Character/Camera/View/Chick_" + ( i + 1 ) );		_chick[i]	= obj.GetComponent<ExObject>();
		}
		
		for ( i = 0; i < _duck.Length; i++ )
		{
			obj = GameObject.Find( "Character/Camera/View/Duck_" + ( i + 1 ) );		_duck[i]		= obj.GetComponent<ExObject>();
		}
		
		for ( i = 0; i < _penguin.Length; i++ )
		{
			obj = GameObject.Find( "Character/Camera/View/Penguin_" + ( i + 1 ) );	_penguin[i]		= obj.GetComponent<ExObject>();
		}
		
		for ( i = 0; i < _rabbit.Length; i++ )
		{
			obj = GameObject.Find( "Character/Camera/View/Rabbit_" + ( i + 1 ) );		_rabbit[i]		= obj.GetComponent<ExObject>();
		}
		
		for ( i = 0; i < _bambi.Length; i++ )
		{
			obj = GameObject.Find( "Character/Camera/View/Bambi_" + ( i + 1 ) );		_bambi[i]		= obj.GetComponent<ExObject>();
		}
		
		for ( i = 0; i < _butterfly.Length; i++ )
		{
			obj = GameObject.Find( "Character/Camera/View/Butterfly_" + ( i + 1 ) );	_butterfly[i]	= obj.GetComponent<ExObject>();
		}
		
		for ( i = 0; i < _tree.Length; i++ )
		{
			obj = GameObject.Find( "Character/Camera/View/Tree_" + ( i + 1 ) );		_tree[i]		= obj.GetComponent<Tree>();
		}
		
		// GetComponentInChildren<Transform> returns the view object's own transform, and the
		// foreach walks only its direct children. Only direct children named "Hole" become free
		// holes.
		Transform tr = Utils.ViewObj().GetComponentInChildren<Transform>();
		foreach( Transform ft in tr )
		{
			if( ft.gameObject.name == "Hole" )
			{
				_hole_unused.Add( ft.GetComponent<Hole>() );
			}
		}
		
		//-----------------------
		// 音
		//-----------------------
		AudioSource[] as_array = GetComponents<AudioSource>();
		// The first AudioSource on this object plays the tab sound; any others are ignored here.
		_audio_tab = as_array[0];
		
		_event_run_state  = false;
		
		// Delays InitSeason by a few running steps after Init.
		_init_season = true;
		_init_season_count = 2;

		// A nonzero opening value makes the first FixedUpdate run Opening instead of Init, and
		// running stays false until EndOpening.
		if ( (int)d.opening != 0 )
		{
			_opening = true;
		}
		else
		{
			running = true;
		}

        // Starts the interstitial interval, so no interstitial can show within 60 seconds of
        // launch.
        _interstitial_prev_time = DateTime.Now.Ticks;
    }
	
	/// <summary>
	/// Adds an Opening component and creates the Voice and Skip instances it uses; EndOpening
	/// destroys all three.
	/// </summary>
	private Opening SetOpening()
	{
		Opening ret = gameObject.AddComponent<Opening>();
		_voice = Voice.Instance();
		_skip = Skip.Instance();
		ret.Init( this, _voice );
		_voice.Init( this );
		_skip.StartSkip( this );
		
		return( ret );
	}
	
	/// <summary>
	/// Resumes the opening from the stage stored in d.opening. Each matching branch stops the
	/// normal loop (running = false), which EndOpening later restores. Setting _initial afterwards
	/// means Init is never run after an opening.
	/// </summary>
	private void Opening()
	{
		if ( d.opening == Data.eOPENING.START )
		{
			Opening opening = SetOpening();
			
			opening.StartOpening();
			
			// The background is set at once to the status color; no fade is started.
			_camera_bg.backgroundColor = COLOR_TAB_2;

            running = false;
		}
		else if ( d.opening == Data.eOPENING.HAPPY_POINT )
		{
			// The stage is moved to VOICE_END before the Opening is built, so it starts from the
			// title-end point.
			d.opening = Data.eOPENING.VOICE_END;
			Opening opening = SetOpening();
			opening.EndTitle( true );
			
			running = false;
		}
		else if ( d.opening == Data.eOPENING.AFTER_HAPPY )
		{
			_hm.Appear( this );
			Opening opening = SetOpening();
			opening.EndFirstAppear();
			
			running = false;
		}
		else if ( d.opening == Data.eOPENING.AFTER_ICON )
		{
			// Icons are set up here because this stage comes after the icons have already appeared
			// once.
			InitIcon();
			
			_hm.Appear( this );
			Opening opening = SetOpening();
			opening.EndFirstIconAppear();
			
			running = false;
		}
		
		_initial = true;
	}
	
	public void EndOpening()
	{
		// Sets the opening to OFF before saving, so a relaunch goes straight to the normal loop.
		d.SetOpening( Data.eOPENING.OFF );
		d.Save();
		
		Destroy( _voice.gameObject );
		Destroy( GetComponent<Opening>() );
		Destroy( _skip.gameObject );
		
		_voice = null;
		_skip = null;
		
		// The banner is shown immediately here, while ShowBanner delays it by two seconds.
		WebMediator.ShowBanner();
		
		running = true;
	}
	
	private Voice _voice;
	private Skip _skip;
	private bool _opening = false;
	private bool _first_master = false;
	
	/// <summary>
	/// Coroutine guarded by _first_master, so it acts at most once per instance and only for the JA
	/// language. ChangeTab is called before _super_lock is set, because a set lock would make
	/// ChangeTab return without switching. The lock then holds tabs and seasons until
	/// EndFirstMasterVoice.
	/// </summary>
	private IEnumerator FirstMaster()
	{
		if ( !_first_master )
		{
			_first_master = true;
		
			if ( d.lang == Data.eLANG.JA )
			{
				yield return new WaitForSeconds( 1.5f );
			
				ChangeTab( eTAB.MODE_1 );
				
				_super_lock = true;
				_voice = Voice.Instance();
				_skip = Skip.Instance();
				_voice.Init( this );
				_voice.MasterText( this );
				_skip.StartSkip( this );
			}
		}
	}
	
	/// <summary>
	/// Destroys the objects created in FirstMaster and releases the super lock, letting tab changes
	/// and the season counter resume.
	/// </summary>
	public void EndFirstMasterVoice()
	{
		Destroy( _voice.gameObject );
		Destroy( _skip.gameObject );
		
		_voice = null;
		_skip = null;
			
		_super_lock = false;
	}
	
	/// <summary>
	/// Sends a skip to the Opening component while an opening is active, and to the Voice
	/// otherwise; either one must exist at that moment.
	/// </summary>
	public void Skipped()
	{
		if ( (int)d.opening != 0 )
		{
			Opening opening = gameObject.GetComponent<Opening>();
			opening.Skipped();
		}
		else
		{
			_voice.Skipped();
		}
	}
	
	/// <summary>
	/// Tints icons 1 to 5 with their tab colors and shows the home, status, setting and play icons.
	/// The meal and collection icons appear only when d.IsValidFood and d.IsValidCollection hold.
	/// </summary>
	private void InitIcon()
	{
		_icon[1].SetIconColor( COLOR_TAB_2 );
		_icon[2].SetIconColor( COLOR_TAB_3 );
		_icon[3].SetIconColor( COLOR_TAB_4 );
		_icon[4].SetIconColor( COLOR_TAB_5 );
		_icon[5].SetIconColor( COLOR_TAB_6 );
		
		_icon[0].Appear( true );
		_icon[1].Appear( false );
		_icon[4].Appear( false );
		_icon[5].Appear( false );
		
		if( d.IsValidFood() )
			{	_icon[2].Appear( false );}
		else
			{	_icon[2].Disappear();}

		if( d.IsValidCollection() )
			{	_icon[3].Appear( false );}
		else
			{	_icon[3].Disappear();}
	}

	/// <summary>
	/// Runs once, on the first running step that follows no opening.
	/// </summary>
	private void Init()
	{
		InitIcon();

		_hm.Appear( this );
	}
	
	/// <summary>
	/// The tab's numeric value is used directly as the icon index.
	/// </summary>
	public void FirstAppearIcon( eTAB tab )
	{
		_icon[(int)tab].FirstAppear( false );
	}

	/// <summary>
	/// The sprite is untouched for the first six calls; from the seventh call alpha drops by 0.01
	/// per step. From full alpha that takes about 100 steps, after which the object is destroyed
	/// and the field nulled so the method does nothing more.
	/// </summary>
	private void HideViewClear()
	{
		if ( _hide_view != null )
		{
			if ( _hide_view_count > 5 )
			{
				float alpha = _hide_view.color.a;
				alpha -= 0.01f;
				// The color is rebuilt as white with the new alpha, so any tint the sprite had is
				// dropped.
				_hide_view.color = new Color( 1.0f, 1.0f, 1.0f, alpha );
				
				if ( alpha <= 0.0f )
				{
					Destroy( _hide_view.gameObject );
					_hide_view = null;
				}
			}
			
			_hide_view_count++;
		}
	}

	/// <summary>
	/// Each step runs the hide-view fade first. Then it runs the opening (once), or Init, or the
	/// delayed season setup, or the full per-step update, in that priority order.
	/// </summary>
	private void FixedUpdate()
	{
		HideViewClear();
		
		if ( _opening )
		{
			Opening();
			
			// Cleared after one call, so Opening runs only on the first step.
			_opening = false;
		}
		else if ( running )
		{
			// Called on every running step, including those before Init, so a resume gift can
			// appear early.
			PresentRestartHappy();
			
			if ( !_initial )
			{
				Init();
				
				_initial = true;
			}
			else if ( _init_season && !_debug )
			{
				if ( _init_season_count == 0 )
				{
					InitSeason();
					
					_init_season = false;
				}
				
				_init_season_count--;
			}
			else
			{
				// The fade runs before ChangeSeason, so a fade started during this step's season
				// logic begins on the next step.
				ChangeBgColor();
				
				ChangeSeason();
				
				SetIconColor();
				
				// Debug mode freezes events and tree animation, but the seasons still advance.
				if ( !_debug )
				{
					Event();
					UpdateTree();
				}
				
				VideoCycle();
			}
		}
	}
	
	/// <summary>
	/// On status, collection or setting tabs, or during a tab-change fade, the home icon shows the
	/// season color; otherwise it copies the live background with alpha forced to 1.
	/// </summary>
	private void SetIconColor()
	{
		if ( IsTabSpecificColor() || _because_tab_change )
		{
			_icon[0].SetIconColor( BG_COLOR[(int)d.Season()] );
		}
		else
		{
			_icon[0].SetIconColor( new Color( _camera_bg.backgroundColor.r, _camera_bg.backgroundColor.g, _camera_bg.backgroundColor.b, 1.0f ) );
		}
	}

	/// <summary>
	/// k is the screen's height-to-width ratio divided by 16:9. A 1080x1920 portrait screen gives k
	/// = 1 and no shift. A 1125x2436 screen gives k ≈ 1.218, shifting by 80 × (1 − 1.218) ≈ −17.4,
	/// which moves left-side trees right and right-side trees left, toward the center. The z of the
	/// table entry is dropped.
	/// </summary>
	private Vector2 GetTreePos( int type, int index )
	{
		Vector2 pos = gTREE_POS[type,index];
		
		float k = (float)Screen.height / (float)Screen.width / 1.7777778f;

		if ( pos.x < AreaLimit._screen_center.x )
		{
			return( new Vector2( pos.x - 80.0f * ( 1.0f - k ), pos.y ) );
		}
		
		return( new Vector2( pos.x + 80.0f * ( 1.0f - k ), pos.y ) );
	}
	
	/// <summary>
	/// Always row 0, so only the first row of gTREE_POS and gTREE_SIDE is ever used.
	/// </summary>
	private int GetTreePosType()
	{
		return( 0 );
	}

	/// <summary>
	/// Runs once per step and fires actions at exact season_cycle values. Each action therefore
	/// happens once, unless the counter stops on that value because an event or _super_lock holds
	/// it.
	/// </summary>
	private void ChangeSeason()
	{
		if ( d.season == Data.eSEASON.SPRING )
		{
			if ( d.season_cycle == 1 )
			{
				if ( _tab == eTAB.MODE_2 )
				{
					_play_area.ChangeFriendsLine( d.season );
				}
			}
			
			// At 100 the animals of the other seasons are queued out, in case the last season
			// ended with some still in the scene.
			if ( d.season_cycle == 100 )
			{
				HoleExitListSummer();
				HoleExitListWinter();
				HoleExitListRabbit();
				HoleExitListBambi();
			}
			
			// Flower i appears after a delay of 1 + 3i + 20 × (i / 10): flower 9 waits 28, flower
			// 12 waits 1 + 36 + 20 = 57, so each group of ten starts 20 later.
			if ( d.season_cycle == 10 )
			{
				if ( _tab == eTAB.MODE_1 || _tab == eTAB.MODE_3 )
				{
					int max_i = GetFlowerMax();
					for ( int i = 0; i < max_i; i++ )
					{
						Flower flower = (Flower)_flower[i];
						flower.Appear( 1 + i * 3 + i / 10 * 20 );
					}
				}
			}
			
			// Butterflies are queued at 40 rather than placed directly; they enter through free
			// holes one by one.
			if ( d.season_cycle == 40 )
			{
				if ( !_debug )
				{
					HoleAdmissionListButterfly();
				}
			}
			
			if ( d.season_cycle == 2900 )
			{
				ExitButterflyFlower();
			}
	
			// Spring is shorter than the others: it ends at 3000, while summer, autumn and winter
			// end at 5000.
			UpdateSeason( 3000, Data.eSEASON.SUMMER );
		}
		else if ( d.season == Data.eSEASON.SUMMER )
		{
			if ( d.season_cycle == 1 )
			{
				if ( _tab == eTAB.MODE_2 )
				{
					_play_area.ChangeFriendsLine( d.season );
				}
				
				// 特定カラーならup()メソッド内でセットする
				if ( !IsTabSpecificColor() && !_debug )
				{
					VisibleTree( false );
				}
			}
			
			// Exits are queued before the summer entrances on the same step, and the exit list
			// drains first, so old animals leave before chicks and ducks arrive.
			if ( d.season_cycle == 100 )
			{
				ExitButterflyFlower();
				
				HoleExitListWinter();
				HoleExitListRabbit();
				HoleExitListBambi();
			}
			
			if ( d.season_cycle == 100 )
			{
				if ( !_debug )
				{
					HoleAdmissionListSummer();
				}
			}
			
			// The exit times are ordered so that the animals leave at 4600 and the trees at 4900,
			// before the season changes at 5000.
			if ( d.season_cycle == 4600 )
			{
				HoleExitListSummer();
			}
			
			if ( d.season_cycle == 4900 )
			{
				InvisibleTree( false );
			}

			UpdateSeason( 5000, Data.eSEASON.AUTUMN );
		}
		else if ( d.season == Data.eSEASON.AUTUMN )
		{
			if ( d.season_cycle == 1 )
			{
				if ( _tab == eTAB.MODE_2 )
				{
					_play_area.ChangeFriendsLine( d.season );
				}
			}
			
			// The autumn background fade starts on the first step of autumn, or is reserved if a
			// fixed-color tab is showing.
			if ( d.season_cycle == 1 )
			{
				SetBgSeasonColor( Data.eSEASON.AUTUMN );
			}
			
			if ( d.season_cycle == 100 )
			{
				ExitButterflyFlower();
				
				HoleExitListSummer();
				HoleExitListWinter();
			}
	
			if ( d.season_cycle == 100 )
			{
				// 特定カラーならup()メソッド内でセットする
				if ( !IsTabSpecificColor() && !_debug )
				{
					VisibleTree( false );
				}
			}
			
			if ( d.season_cycle == 200 )
			{
				if ( !_debug )
				{
					HoleAdmissionListRabbit();
				}
				
				if ( !_debug )
				{
					HoleAdmissionListBambi();
				}
			}
			
			if ( d.season_cycle == 4600 )
			{
				HoleExitListRabbit();
				HoleExitListBambi();
			}
			
			// The trees start leaving on the same step autumn hands over to winter.
			if ( UpdateSeason( 5000, Data.eSEASON.WINTER ) )
			{
				InvisibleTree( false );
			}
		}
		else if ( d.season == Data.eSEASON.WINTER )
		{
			if ( d.season_cycle == 1  )
			{
				if ( _tab == eTAB.MODE_2 )
				{
					_play_area.ChangeFriendsLine( d.season );
				}
			}
			
			if ( d.season_cycle == 100 )
			{
				ExitButterflyFlower();
				
				HoleExitListSummer();
				HoleExitListRabbit();
				HoleExitListBambi();
			}
			
			// The snow camera runs from 100 to 4950, before the spring switch at 5000.
			if ( d.season_cycle == 100 )
			{
				_camera_snow.gameObject.SetActive( true );
			}
			
			if ( d.season_cycle == 200 )
			{
				SetBgSeasonColor( Data.eSEASON.WINTER );
				
			}
			
			if ( d.season_cycle == 200 )
			{
				if ( !_debug )
				{
					HoleAdmissionListWinter();
				}
			}
			
			if ( d.season_cycle == 4700 )
			{
				HoleExitListWinter();
			}
			
			if ( d.season_cycle == 4950 )
			{
				_camera_snow.gameObject.SetActive( false );
			}

			// The spring background fade is started only on the step the season actually changes.
			if ( UpdateSeason( 5000, Data.eSEASON.SPRING ) )
			{
				SetBgSeasonColor( Data.eSEASON.SPRING );
			}
        }
		
		// Called every step whatever the season, so queued entrances and exits keep draining even
		// while the counter is frozen.
		UpdateAdmissionExitList();
		
		if (
			_event == eEVENT.NONE ||
			_event == eEVENT.STATUS
			)
		{
			// After UpdateSeason resets the counter to 0 earlier in this call, this increment
			// makes it 1. The season_cycle == 1 branches of the new season therefore fire on the
			// next step.
			if ( !_super_lock && d.season != Data.eSEASON.NONE )
			{
				d.season_cycle++;
				
				// Saves when the counter is 1, 21, 41 and so on, every 20 steps, including the
				// first step of each new season.
				if ( d.season_cycle % 20 == 1 )
				{
					d.SetSeasonCycle();
					d.Save();
				}
			}
		}
    }

	/// <summary>
	/// Rebuilds the scene after a load partway through a season, using the same cycle windows as
	/// ChangeSeason and the hiber admission methods. Entrances are quick and all use free hole 0,
	/// with no queue. Butterflies bypass the Admission filter and call their own Admission
	/// directly.
	/// </summary>
	private void InitSeason()
	{
		if ( d.season == Data.eSEASON.SPRING )
		{
			if ( d.season_cycle >= 10 && d.season_cycle < 2800 )
			{
				VisibleFlower();
				
				for ( int i = 0; i < d.born[1]; i++ )
				{
					_butterfly[i].Admission( (Hole)_hole_unused[0], true );
				}
			}
		}
		else if ( d.season == Data.eSEASON.SUMMER )
		{
			if ( d.season_cycle < 4900 )
			{
				VisibleTree( true );
			}
			
			if ( d.season_cycle > 100 && d.season_cycle < 4600 )
			{
				for ( int i = 0; i < d.born[2]; i++ )
				{
					Admission( _chick[i], (Hole)_hole_unused[0], true );
				}
				
				for ( int i = 0; i < d.born[3]; i++ )
				{
					Admission( _duck[i], (Hole)_hole_unused[0], true );
				}
			}
		}
		else if ( d.season == Data.eSEASON.AUTUMN )
		{
			if ( d.season_cycle < 4900 )
			{
				_camera_bg.backgroundColor = BG_COLOR[(int)d.Season()];
				
				VisibleTree( true );
			}
			
			if ( d.season_cycle > 200 && d.season_cycle < 4600 )
			{
				for ( int i = 0; i < d.born[4]; i++ )
				{
					Admission( _rabbit[i], (Hole)_hole_unused[0], true );
				}
				
				for ( int i = 0; i < d.born[6]; i++ )
				{
					Admission( _bambi[i], (Hole)_hole_unused[0], true );
				}
			}
		}
		else if ( d.season == Data.eSEASON.WINTER )
		{
			if ( d.season_cycle < 4950 )
			{
				_camera_snow.gameObject.SetActive( true );
				
				_camera_bg.backgroundColor = BG_COLOR[(int)d.season];
				
				// Simulating ten seconds before Play makes the snow already spread across the
				// screen when it appears.
				_snow.Simulate( 10.0f );
				_snow.Play();
			}
			
			if ( d.season_cycle > 200 && d.season_cycle < 4700 )
			{
				for ( int i = 0; i < d.born[5]; i++ )
				{
					Admission( _penguin[i], (Hole)_hole_unused[0], true );
				}
			}
		}
	}
	
	/// <summary>
	/// Admits an object at once only when d.IsMaster holds for its data id and walk frame, or when
	/// the status tab is showing.
	/// </summary>
	private void Admission( ExObject obj, Hole hole, bool quickly )
	{
		if ( d.IsMaster( obj.DATA_ID, obj.WALK_FR, 0 ) || _tab == eTAB.MODE_2 )
		{
			obj.Admission( hole, quickly );
		}
	}

	// 季節の更新
	//	つぎの季節を引数でもらう（直前の季節では値詐欺になる）
	private bool UpdateSeason( int limit, Data.eSEASON next )
	{
		// Runs only on the exact limit step. Random.Range(0, 4) returns 0 to 3, so an event is
		// armed with a one-in-four chance. Seasons that fail d.IsMaster(0, 15, season) are
		// skipped, wrapping WINTER to SPRING: if SUMMER is next and fails while AUTUMN passes,
		// autumn starts.
		if ( d.season_cycle == limit )
		{
			_event_run_state = false;
			if ( UnityEngine.Random.Range( 0, 4 ) == 1 )
			{
				_event_run_state = true;
			}
			
			Data.eSEASON work = next;
			
			while( !d.IsMaster( 0, 15, (int)work ) )
			{
				int i = (int)work;
				work = i < (int)Data.eSEASON.WINTER ? (Data.eSEASON)( i + 1 ) : Data.eSEASON.SPRING;
			}
			
			// The counter is reset before SetSeason and SetSeasonCycle, so the saved state holds
			// the new season at cycle 0.
			d.season_cycle = 0;
			
			d.SetSeason( work );
			
			d.SetSeasonCycle();
			d.Save();
			
			_status.ChangeSeason();
			
			string[] message = new string[]
			{
				"Welcome spring!\n",
				"Welcome summer!\n",
				"Welcome fall!\n",
				"Welcome winter!\n"
			};
			
			// The point value and the message are both picked by the new season's numeric value,
			// so the message array's order must follow the season values.
			_hm.TimesOccurHappy( d.character[0].node[15].data[(int)work].point, message[(int)work] );
			
			return( true );
		}
		
		return( false );
	}
	
	// 蝶・花　退場
	private void ExitButterflyFlower()
	{
		HoleExitListButterfly();
		
		int max_i = GetFlowerMax();
		for ( int i = 0; i < max_i; i++ )
		{
			Flower flower = (Flower)_flower[i];
			
			if ( flower.running )
			{
				flower.Exit( 1 + i * 3 );
			}
		}
	}
	
	// 樹の発生
	private void VisibleTree( bool quckly )
	{
		_tree_visible_count = 0;
		_tree_pos_type = GetTreePosType();
		_tree[0].StartLeaf( d.season, GetTreePos( _tree_pos_type, 0 ), gTREE_SIDE[_tree_pos_type,0] );
		_visible_state = eVISIBLE_STATE.VISIBLE;
		_tree_visible_offset = ( ( quckly ) ? 10 : 1 );
	}
	
	// 樹の退場
	private void InvisibleTree( bool quckly )
	{
		_tree_visible_count = 0;
		_tree[0].EndTree();
		_visible_state = eVISIBLE_STATE.INVISIBLE;
		_tree_visible_offset = ( ( quckly ) ? 10 : 1 );
	}
	
	// 樹の開始
	private void UpdateTree()
	{
		if ( _visible_state == eVISIBLE_STATE.VISIBLE )
		{
			_tree_visible_count += _tree_visible_offset;
			if ( _tree_visible_count / 10 >= _tree.Length )
			{
				_tree_visible_count = 0;
				_visible_state = eVISIBLE_STATE.NONE;
			}
			else 
			{
				if ( _tree_visible_count % 10 == 0 )
				{
					int idx = _tree_visible_count / 10;
					_tree[idx].StartLeaf( d.season, GetTreePos( _tree_pos_type, idx ), gTREE_SIDE[_tree_pos_type,idx] );
				}
			}
		}
		else if ( _visible_state == eVISIBLE_STATE.INVISIBLE )
		{
			_tree_visible_count += _tree_visible_offset;
			if ( _tree_visible_count / 10 >= _tree.Length )
			{
				_tree_visible_count = 0;
				_visible_state = eVISIBLE_STATE.NONE;
			}
			else 
			{
				if ( _tree_visible_count % 10 == 0 )
				{
					int idx = _tree_visible_count / 10;
					_tree[idx].EndTree();
				}
			}
		}
	}
	
	// ホールの入れ替え
	private void UpdateAdmissionExitList()
	{
		if ( 0 < _hole_unused.Count )
		{
			_hole_count++;
			
			if ( _hole_count >= 5 )
			{
				_hole_count = 0;
				
				if ( 0 < _exit_list.Count )
				{
					ExObject obj = (ExObject)_exit_list[0];
					
					if (
						_prev_obj == null ||
						_prev_obj._hole == null ||
						_prev_obj._hole._state == Hole.eHOLE_STATE.NONE ||
						obj.IsDiffChickAndDuck( _prev_obj )
						)
					{
						_prev_obj = obj;
						
						_exit_list.Remove( obj );
						Hole hole = (Hole)_hole_unused[0];
						obj.Exit( hole );
						_hole_unused.Remove( hole );
						_hole_used.Add( hole );
					}
				}
				else if ( 0 < _admission_list.Count )
				{
					ExObject obj = (ExObject)_admission_list[0];
					
					if (
						_prev_obj == null ||
						_prev_obj._hole == null ||
						_prev_obj._hole._state == Hole.eHOLE_STATE.NONE ||
						obj.IsDiffChickAndDuck( _prev_obj )
						)
					{
						_prev_obj = obj;
					
						_admission_list.Remove( obj );
						Hole hole = (Hole)_hole_unused[0];
						obj.Admission( hole, false );
						_hole_unused.Remove( hole );
						_hole_used.Add( hole );
					}
				}
			}
		}
		
		// Only the oldest used hole is checked each step, so a later hole that has finished waits
		// until those ahead of it are freed.
		if ( 0 < _hole_used.Count )
		{
			Hole hole = (Hole)_hole_used[0];
			
			if ( hole._state == Hole.eHOLE_STATE.NONE )
			{
				_hole_used.Remove( hole );
				_hole_unused.Add( hole );
			}
		}
	}
	
	/// <summary>
	/// Clears _prev_obj so the first queued chick or duck is not held back by an earlier object.
	/// Chick i and duck i are queued alternately, and Contains keeps an object from being queued
	/// twice.
	/// </summary>
	private void HoleAdmissionListSummer()
	{
		_prev_obj = null;
		
		int max_i = ( _chick.Length > _duck.Length ) ? _chick.Length : _duck.Length;
		for ( int i = 0; i < max_i; i++ )
		{
			if ( i < d.born[2] )
			{
				if ( d.IsMaster( _chick[i].DATA_ID, _chick[i].WALK_FR, 0 ) || _tab == eTAB.MODE_2 )
				{
					if ( !_chick[i].running )
					{
						if ( !_admission_list.Contains( _chick[i] ) )
						{
							_admission_list.Add( _chick[i] );
						}
					}
				}
			}
			
			if ( i < d.born[3] )
			{
				if ( d.IsMaster( _duck[i].DATA_ID, _duck[i].WALK_FR,0 ) || _tab == eTAB.MODE_2 )
				{
					if ( !_duck[i].running )
					{
						if ( !_admission_list.Contains( _duck[i] ) )
						{
							_admission_list.Add( _duck[i] );
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Walks the indices from the highest down, so the last admitted animals leave first. Only
	/// running ones are queued, and Contains prevents duplicates.
	/// </summary>
	private void HoleExitListSummer()
	{
		_prev_obj = null;
		
		int max_i = ( _chick.Length > _duck.Length ) ? _chick.Length : _duck.Length;
		for ( int i = max_i - 1; i >= 0; i-- )
		{
			if ( i < _chick.Length )
			{
				if ( _chick[i].running )
				{
					if ( !_exit_list.Contains( _chick[i] ) )
					{
						_exit_list.Add( _chick[i] );
					}
				}
			}
			
			if ( i < _duck.Length )
			{
				if ( _duck[i].running )
				{
					if ( !_exit_list.Contains( _duck[i] ) )
					{
						_exit_list.Add( _duck[i] );
					}
				}
			}
		}
	}
	
	private void HoleAdmissionListWinter()
	{
		_prev_obj = null;
		
		// Loops only up to d.born[5], so that value must not exceed the seven penguins.
		for ( int i = 0; i < d.born[5]; i++ )
		{
			if ( d.IsMaster( _penguin[i].DATA_ID, _penguin[i].WALK_FR, 0 ) || _tab == eTAB.MODE_2 )
			{
				if ( !_penguin[i].running )
				{
					if ( !_admission_list.Contains( _penguin[i] ) )
					{
						_admission_list.Add( _penguin[i] );
					}
				}
			}
		}
	}
	
	private void HoleExitListWinter()
	{
		_prev_obj = null;

		for ( int i = _penguin.Length - 1; i >= 0; i-- )
		{
			if ( _penguin[i].running )
			{
				if ( !_exit_list.Contains( _penguin[i] ) )
				{
					_exit_list.Add( _penguin[i] );
				}
			}
		}
	}
	
	private void HoleAdmissionListButterfly()
	{
		for ( int i = 0; i < d.born[1]; i++ )
		{
			// One IsMaster check applies to every butterfly, unlike the other species, which check
			// each object's own id and frame.
			if ( d.IsMaster( 2, 0, 0 ) || _tab == eTAB.MODE_2 )
			{
				if ( !_butterfly[i].running )
				{
					if ( !_admission_list.Contains( _butterfly[i] ) )
					{
						_admission_list.Add( _butterfly[i] );
					}
				}
			}
		}
	}
	
	private void HoleExitListButterfly()
	{
		for ( int i = _butterfly.Length - 1; i >= 0; i-- )
		{
			if ( _butterfly[i].running )
			{
				if ( !_exit_list.Contains( _butterfly[i] ) )
				{
					_exit_list.Add( _butterfly[i] );
				}
			}
		}
	}
	
	private void HoleAdmissionListRabbit()
	{
		for ( int i = 0; i < d.born[4]; i++ )
		{
			if ( d.IsMaster( _rabbit[i].DATA_ID, _rabbit[i].WALK_FR, 0 ) || _tab == eTAB.MODE_2 )
			{
				if ( !_rabbit[i].running )
				{
					if ( !_admission_list.Contains( _rabbit[i] ) )
					{
						_admission_list.Add( _rabbit[i] );
					}
				}
			}
		}
	}
	
	private void HoleExitListRabbit()
	{
		for ( int i = _rabbit.Length - 1; i >= 0; i-- )
		{
			if ( _rabbit[i].running )
			{
				if ( !_exit_list.Contains( _rabbit[i] ) )
				{
					_exit_list.Add( _rabbit[i] );
				}
			}
		}
	}
	
	private void HoleAdmissionListBambi()
	{
		for ( int i = 0; i < d.born[6]; i++ )
		{
			if ( d.IsMaster( _bambi[i].DATA_ID, _bambi[i].WALK_FR, 0 ) || _tab == eTAB.MODE_2 )
			{
				if ( !_bambi[i].running )
				{
					if ( !_admission_list.Contains( _bambi[i] ) )
					{
						_admission_list.Add( _bambi[i] );
					}
				}
			}
		}
	}
	
	private void HoleExitListBambi()
	{
		for ( int i = _bambi.Length - 1; i >= 0; i-- )
		{
			if ( _bambi[i].running )
			{
				if ( !_exit_list.Contains( _bambi[i] ) )
				{
					_exit_list.Add( _bambi[i] );
				}
			}
		}
	}
	
	/// <summary>
	/// Drops an object from the pending exits, for example when it has already left by another
	/// route.
	/// </summary>
	public void RemoveList( ExObject obj )
	{
		_exit_list.Remove( obj );
	}
	
	// カメラ切り替え
	// 	1:ステータス
	//	2:プレゼント
	//	3:お世話
	//	4:コレクション
	//	5:いろいろ
	public void SetCameraBg1(){ ChangeTab( eTAB.MODE_1 ); }
	/// <summary>
	/// Wrappers that select one tab each without an argument; there is none for MODE_6.
	/// </summary>
	public void SetCameraBg2(){ ChangeTab( eTAB.MODE_2 ); }
	public void SetCameraBg3(){ ChangeTab( eTAB.MODE_3 ); }
	public void SetCameraBg4(){ ChangeTab( eTAB.MODE_4 ); }
	public void SetCameraBg5(){ ChangeTab( eTAB.MODE_5 ); }

	/// <summary>
	/// Stores the per-step change that takes the current background to the target over chg_count
	/// steps. Going from g = 0.2 to g = 0.8 over 20 steps adds 0.03 per step. Alpha is not changed.
	/// The callers here pass 20 or 200, never zero.
	/// </summary>
	private void setChangeColor( Color color, int chg_count, bool because_tab_change )
	{
		_chg_count = chg_count;
		
		float k = 1.0f / _chg_count;
		_chg_color.r = ( color.r - _camera_bg.backgroundColor.r ) * k;
		_chg_color.g = ( color.g - _camera_bg.backgroundColor.g ) * k;
		_chg_color.b = ( color.b - _camera_bg.backgroundColor.b ) * k;
		
		_because_tab_change = because_tab_change;
	}
	
	// 画面切り替え
	public void ChangeTab( eTAB new_tab )
	{
		if( _super_lock )
		{
			return;
		}

		if ( _tab != new_tab )
		{
			Color color = _camera_bg.backgroundColor;
			
			// 退場する処理
			if ( _tab == eTAB.MODE_2 )
			{
				_status.Exit();
				
				ExitLittlePig();
				
				if ( d.season == Data.eSEASON.SUMMER )
				{
					ExitHiberChicken();
					ExitHiberDuck();
					ExitHiberChick();
					ExitHiberDuckChick();
				}
				else if ( d.season == Data.eSEASON.AUTUMN )
				{
					ExitHiberRabbit();
					ExitHiberBambi();
				}
				else if ( d.season == Data.eSEASON.WINTER )
				{
					ExitHiberPenguin();
				}
			}
			else if ( _tab == eTAB.MODE_3 )
			{
				_food.Exit();
				// Food already on screen is cancelled when leaving the meal tab.
				FoodCancel();
			}
			else if ( _tab == eTAB.MODE_4 )
			{
				_collection.Exit();
			}
			else if ( _tab == eTAB.MODE_5 )
			{
				_setting.Exit();
			}

			// 各画面の出現色の取得
			if ( new_tab == eTAB.MODE_1 )
			{
				// Returning home clears any event, including the STATUS marker, so a new random
				// event can be drawn.
				color = BG_COLOR[(int)d.Season()];

				_event = eEVENT.NONE;
				_event_state = eEVENT_STATE.NONE;
			}
			else if ( new_tab == eTAB.MODE_2 )
			{
				color = COLOR_TAB_2;
				
				_status.Appear();
				
				// Hides the animation of every hole that is still in use, whether it sits in the
				// used or the free list.
				for ( int i = 0; i < _hole_used.Count; i++ )
				{
					Hole hole = (Hole)_hole_used[i];

					if ( hole._state != Hole.eHOLE_STATE.NONE )
					{
						hole.HideSpriteStudio();
					}
				}
				
				for ( int i = 0; i < _hole_unused.Count; i++ )
				{
					Hole hole = (Hole)_hole_unused[i];

					if ( hole._state != Hole.eHOLE_STATE.NONE )
					{
						hole.HideSpriteStudio();
					}
				}
				
				if ( d.season == Data.eSEASON.SUMMER )
				{
					ForceBehavior( _chick );
					ForceBehavior( _duck );
				}
				else if ( d.season == Data.eSEASON.AUTUMN )
				{
					ForceBehavior( _rabbit );
					ForceBehavior( _bambi );
				}
				else if ( d.season == Data.eSEASON.WINTER )
				{
					ForceBehavior( _penguin );
				}

				// STATUS still lets ChangeSeason advance the counter, and Event acts only on the
				// home tab, so no random event runs while the status tab is open.
				_event = eEVENT.STATUS;
				_event_count = 0;
			}
			else if ( new_tab == eTAB.MODE_3 )
			{
				color = BG_COLOR[(int)d.Season()];

				_event = eEVENT.NONE;
				
				_food.Appear();
			}
			else if ( new_tab == eTAB.MODE_4 )
			{
				_collection.Appear();
				
				color = COLOR_TAB_4;

				_event = eEVENT.NONE;
			}
			else if ( new_tab == eTAB.MODE_5 )
			{
				_setting.Appear();
				
				color = COLOR_TAB_5;

				_event = eEVENT.NONE;
			}
			
			// Flowers and trees change only when crossing between the home/meal pair and the
			// status/collection/setting group. Home to meal, or status to setting, changes
			// nothing.
			if ( d.season == Data.eSEASON.SPRING )
			{
				if ( d.season_cycle > 10 && d.season_cycle < 2900 )
				{
					if ( ( _tab == eTAB.MODE_1 || _tab == eTAB.MODE_3 ) && ( new_tab == eTAB.MODE_2 || new_tab == eTAB.MODE_4 || new_tab == eTAB.MODE_5 ) )
					{
						InvisibleFlower();
					}
					else if ( ( new_tab == eTAB.MODE_1 || new_tab == eTAB.MODE_3 ) && ( _tab == eTAB.MODE_2 || _tab == eTAB.MODE_4 || _tab == eTAB.MODE_5 ) )
					{
						VisibleFlower();
					}
				}
			}
			else if ( d.season == Data.eSEASON.SUMMER )
			{
				if ( d.season_cycle < 4900 )
				{
					if ( ( _tab == eTAB.MODE_1 || _tab == eTAB.MODE_3 ) && ( new_tab == eTAB.MODE_2 || new_tab == eTAB.MODE_4 || new_tab == eTAB.MODE_5 ) )
					{
						InvisibleTree( true );
					}
					else if ( ( new_tab == eTAB.MODE_1 || new_tab == eTAB.MODE_3 ) && ( _tab == eTAB.MODE_2 || _tab == eTAB.MODE_4 || _tab == eTAB.MODE_5 ) )
					{
						VisibleTree( true );
					}
				}
			}
			else if ( d.season == Data.eSEASON.AUTUMN )
			{
				if ( d.season_cycle < 4900 )
				{
					if ( ( _tab == eTAB.MODE_1 || _tab == eTAB.MODE_3 ) && ( new_tab == eTAB.MODE_2 || new_tab == eTAB.MODE_4 || new_tab == eTAB.MODE_5 ) )
					{
						InvisibleTree( true );
					}
					else if ( ( new_tab == eTAB.MODE_1 || new_tab == eTAB.MODE_3 ) && ( _tab == eTAB.MODE_2 || _tab == eTAB.MODE_4 || _tab == eTAB.MODE_5 ) )
					{
						VisibleTree( true );
					}
				}
			}

			_icon[(int)_tab].Off();
			_icon[(int)new_tab].On();

			// Set before the fade and before notifying the pigs, so IsTabSpecificColor and every
			// listener already see the new tab.
			_tab = new_tab;
			
			// If a season color was reserved while a fixed-color tab showed, the new tab's color
			// is applied at once instead of fading, and the reservation is cleared.
			if ( _reserved_bg_color )
			{
				_camera_bg.backgroundColor = color;
				_reserved_bg_color = false;
			}
			else
			{
				setChangeColor( color, 20, true );
			}

			_parent_pig.ChangeTab( _tab );
			
			for ( int i = 0; i < _parent_pig._little_pig.Count; i++ )
			{
				LittlePig obj = (LittlePig)_parent_pig._little_pig[i];
				
				if ( obj.running )
				{
					obj.ChangeTab( _tab );
				}
			}

			// Entering the status tab brings in the characters that otherwise appear only there,
			// each gated by its d.born value and a failing IsMaster check.
			if ( new_tab == eTAB.MODE_2 )
			{
				if ( d.born[0] == 1 && !d.IsMaster( 1, 3, 0 ) )
				{
					AdmissionLittlePig( 0 );
				}
				
				if ( d.season == Data.eSEASON.SUMMER )
				{
					AdmissionHiberChicken();
					AdmissionHiberDuck();
					
					if ( d.born[2] == 2 && !d.IsMaster( 4, 3, 0 ) )
					{
						AdmissionHiberChick( 0 );
					}
					
					if ( d.born[3] == 2 && !d.IsMaster( 7, 3, 0 ) )
					{
						AdmissionHiberDuckChick( 0 );
					}
				}
				else if ( d.season == Data.eSEASON.AUTUMN )
				{
					if ( d.born[4] == 1 && !d.IsMaster( 5, 3, 0 ) )
					{
						AdmissionHiberRabbit( 0 );
					}
					
					if ( d.born[6] == 1 && !d.IsMaster( 9, 3, 0 ) )
					{
						AdmissionHiberBambi( 0 );
					}
				}
				else if ( d.season == Data.eSEASON.WINTER )
				{
					if ( d.born[5] == 1 && !d.IsMaster( 8, 3, 0 ) )
					{
						Log( "" );
						AdmissionHiberPenguin( 0 );
					}
				}
			}

			if ( d.season == Data.eSEASON.SUMMER )
			{
				FriendChangeTab( _chick, _tab );
				FriendChangeTab( _duck, _tab );
			}
			else if ( d.season == Data.eSEASON.AUTUMN )
			{
				FriendChangeTab( _rabbit, _tab );
				FriendChangeTab( _bambi, _tab );
			}
			else if ( d.season == Data.eSEASON.WINTER )
			{
				FriendChangeTab( _penguin, _tab );
			}
			
			// 風船もタブ切り替えに追従（運営指摘OnlyJP「常に表示するように」）2013/09/27
			if ( _balloon._state != Balloon.eSTATE.NONE )
			{
				_balloon.SetShadowColor( _tab );
			}
			
			//-----------
			// タブ音
			//-----------
			AudioTab();

			CycleInterstitial();
		}
    }

	/// <summary>
	/// Counts tab changes while d.IsMaster(0, 3, 0) holds. At 13 it requests an ad. Above 15 it
	/// shows the ad if loaded, at least 60 seconds have passed, and the interstitial gift box is
	/// idle, then resets to 0. If no ad is loaded it resets to 12, so the next change reaches 13
	/// and requests again.
	/// </summary>
	private void CycleInterstitial()
	{
		if ( d.IsMaster( 0, 3, 0 ) )
		{
			d.SetInterstitialCount( ++d.interstitial_count );
			
			if ( d.interstitial_count == 13 )
			{
				_interstitial_loaded = false;
				WebMediator.LoadInterstitial();
			}
			else if ( d.interstitial_count > 15 )
			{
				if ( _interstitial_loaded )
				{
					long current_time = DateTime.Now.Ticks;
					
					// DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds.
					int pass_seconds = (int)( ( current_time - _interstitial_prev_time ) / 10000000L );
					
					if ( !_interstitial_gift_box.running && pass_seconds >= 60 )
					{
						WebMediator.ShowInterstitial();
						d.SetInterstitialCount( 0 );
						_interstitial_prev_time = DateTime.Now.Ticks;
					}
				}
				else
				{
					d.SetInterstitialCount( 12 );
				}
			}
			
			// Integer division is zero only for counts below 10, so the count is saved only from 0
			// to 9.
			if ( d.interstitial_count / 10 == 0 )
			{
				d.Save();
			}
		}
	}
	
	/// <summary>
	/// If the pig's hole is still animating it re-enters that hole at once; otherwise it joins the
	/// admission queue and waits for a free hole.
	/// </summary>
	public void AdmissionLittlePig( int no )
	{
		ExObject obj = (ExObject)_parent_pig._little_pig[no];
		Hole hole = obj._hole;
		if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
		{
			obj.Admission( hole, false );
		}
		else
		{
			_admission_list.Add( obj );
		}
	}
	
	public void ExitLittlePig()
	{
		if ( d.born[0] == 1 && !d.IsMaster( 1, 3, 0 ) )
		{
			ExObject obj = (ExObject)_parent_pig._little_pig[0];
			Hole hole = obj._hole;
			if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
			{
				obj.Exit( hole );
			}
			else
			{
				_exit_list.Add( obj );
			}
		}
	}
	
	/// <summary>
	/// Queued only within spring's butterfly window, cycles 10 to 2799, the same window InitSeason
	/// uses.
	/// </summary>
	public void AdmissionButterfly( int no )
	{
		if ( d.season == Data.eSEASON.SPRING )
		{
			if ( d.season_cycle >= 10 && d.season_cycle < 2800 )
			{
				_admission_list.Add( _butterfly[no] );
			}
		}
	}
	
	public void AdmissionHiberChicken()
	{
		if ( d.season == Data.eSEASON.SUMMER )
		{
			// Uses the same 100 to 4600 window as InitSeason, so the chick never arrives outside
			// summer's animal period.
			if ( d.season_cycle > 100 && d.season_cycle < 4600 )
			{
				if ( d.born[2] == 1 && !d.IsMaster( 3, 3, 0 ) )
				{
					Hole hole = _chick[0]._hole;
					if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
					{
						_chick[0].Admission( hole, false );
					}
					else
					{
						_admission_list.Add( _chick[0] );
					}
				}
			}
		}
	}
	
	public void AdmissionHiberChick( int no )
	{
		if ( d.season == Data.eSEASON.SUMMER )
		{
			if ( d.season_cycle > 100 && d.season_cycle < 4600 )
			{
				// The index is shifted by one because entry 0 belongs to AdmissionHiberChicken.
				Hole hole = _chick[no+1]._hole;
				if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
				{
					_chick[no+1].Admission( hole, false );
				}
				else
				{
					_admission_list.Add( _chick[no+1] );
				}
			}
		}
	}
	
	public void AdmissionHiberDuck()
	{
		if ( d.season == Data.eSEASON.SUMMER )
		{
			if ( d.season_cycle > 100 && d.season_cycle < 4600 )
			{
				if ( d.born[3] == 1 && !d.IsMaster( 6, 3, 0 ) )
				{
					Hole hole = _duck[0]._hole;
					if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
					{
						_duck[0].Admission( hole, false );
					}
					else
					{
						_admission_list.Add( _duck[0] );
					}
				}
			}
		}
	}
	
	public void AdmissionHiberDuckChick( int no )
	{
		if ( d.season == Data.eSEASON.SUMMER && d.season_cycle > 100 && d.season_cycle < 4600 )
		{
			Hole hole = _duck[no+1]._hole;
			if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
			{
				_duck[no+1].Admission( hole, false );
			}
			else
			{
				_admission_list.Add( _duck[no+1] );
			}
		}
	}
	
	public void AdmissionHiberRabbit( int no )
	{
		if ( d.season == Data.eSEASON.AUTUMN )
		{
			if ( d.season_cycle > 200 && d.season_cycle < 4600 )
			{
				Hole hole = _rabbit[no]._hole;
				if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
				{
					_rabbit[no].Admission( hole, false );
				}
				else
				{
					_admission_list.Add( _rabbit[no] );
				}
			}
		}
	}
	
	public void AdmissionHiberPenguin( int no )
	{
		if ( d.season == Data.eSEASON.WINTER )
		{
			if ( d.season_cycle > 200 && d.season_cycle < 4700 )
			{
				Hole hole = _penguin[no]._hole;
				if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
				{
					_penguin[no].Admission( hole, false );
				}
				else
				{
					_admission_list.Add( _penguin[no] );
				}
			}
		}
	}
	
	public void AdmissionHiberBambi( int no )
	{
		if ( d.season == Data.eSEASON.AUTUMN )
		{
			if ( d.season_cycle > 200 && d.season_cycle < 4600 )
			{
				Hole hole = _bambi[no]._hole;
				if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
				{
					_bambi[no].Admission( hole, false );
				}
				else
				{
					_admission_list.Add( _bambi[no] );
				}
			}
		}
	}
	
	public void ExitHiberChicken()
	{
		if ( d.born[2] == 1 && !d.IsMaster( 3, 3, 0 ) )
		{
			Hole hole = _chick[0]._hole;
			if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
			{
				_chick[0].Exit( hole );
			}
			else
			{
				_exit_list.Add( _chick[0] );
			}
		}
	}
	
	public void ExitHiberChick()
	{
		if ( d.born[2] == 2 && !d.IsMaster( 4, 3, 0 ) )
		{
			Hole hole = _chick[1]._hole;
			if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
			{
				_chick[1].Exit( hole );
			}
			else
			{
				_exit_list.Add( _chick[1] );
			}
		}
	}
	
	public void ExitHiberDuck()
	{
		if ( d.born[3] == 1 && !d.IsMaster( 6, 3, 0 ) )
		{
			Hole hole = _duck[0]._hole;
			if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
			{
				_duck[0].Exit( hole );
			}
			else
			{
				_exit_list.Add( _duck[0] );
			}
		}
	}
	
	public void ExitHiberDuckChick()
	{
		if ( d.born[3] == 2 && !d.IsMaster( 7, 3, 0 ) )
		{
			Hole hole = _duck[1]._hole;
			if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
			{
				_duck[1].Exit( hole );
			}
			else
			{
				_exit_list.Add( _duck[1] );
			}
		}
	}
	
	public void ExitHiberRabbit()
	{
		if ( d.born[4] == 1 && !d.IsMaster( 5, 3, 0 ) )
		{
			Hole hole = _rabbit[0]._hole;
			if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
			{
				_rabbit[0].Exit( hole );
			}
			else
			{
				_exit_list.Add( _rabbit[0] );
			}
		}
	}
	
	public void ExitHiberPenguin()
	{
		if ( d.born[5] == 1 && !d.IsMaster( 8, 3, 0 ) )
		{
			Hole hole = _penguin[0]._hole;
			if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
			{
				_penguin[0].Exit( hole );
			}
			else
			{
				_exit_list.Add( _penguin[0] );
			}
		}
	}
	
	public void ExitHiberBambi()
	{
		if ( d.born[6] == 1 && !d.IsMaster( 9, 3, 0 ) )
		{
			Hole hole = _bambi[0]._hole;
			if ( hole != null && hole._state != Hole.eHOLE_STATE.NONE )
			{
				_bambi[0].Exit( hole );
			}
			else
			{
				_exit_list.Add( _bambi[0] );
			}
		}
	}
	
    /// <summary>
    /// Ten flowers plus four per d.born[1]; a value of 5 gives 30, the full _flower array.
    /// </summary>
    private int GetFlowerMax()
    {
        return( 10 + d.born[1] * 4 );
    }

    /// <summary>
    /// Picks one flower at random among the active count. If that one is not running it returns
    /// flower 0, whether or not flower 0 is running.
    /// </summary>
    public Flower GetRandomFlower()
	{
		int max = GetFlowerMax();

		int index = UnityEngine.Random.Range( 0, max );
		Flower flower = (Flower)_flower[index];
		if ( flower.running )
		{
			return flower;
		}

		return (Flower)_flower[0];
	}

	/// <summary>
	/// Flowers never started appear with a 1 + 3i delay, and paused ones resume; flowers in any
	/// other state are left alone.
	/// </summary>
	private void VisibleFlower()
	{
		int max = GetFlowerMax();

		for ( int i = 0; i < max; i++ )
		{
			Flower flower = (Flower)_flower[i];
			if ( flower._flower_state == Flower.eFLOWER_STATE.NONE )
			{
				flower.Appear( 1 + i * 3 );
			}
			else if ( flower._flower_state == Flower.eFLOWER_STATE.PAUSE )
			{
				flower.Restart();
			}
		}
	}

	private void InvisibleFlower()
	{
		int max = GetFlowerMax();

		for ( int i = 0; i < max; i++ )
		{
			Flower flower = (Flower)_flower[i];
			if ( flower.running )
			{
				flower.Pause();
			}
		}
	}

	/// <summary>
	/// Every element is cast to Chick, so the arrays passed here, including rabbits, bambis and
	/// penguins, must hold Chick components or the cast throws. Only walking or running friends are
	/// told to pick their next behavior.
	/// </summary>
	private void ForceBehavior( ExObject[] array )
	{
		for ( int i = 0; i < array.Length; i++ )
		{
			Chick chick = (Chick)array[i];
			
			if ( chick.running )
			{
				if ( chick._state == ExObject.eSTATE.WALK || chick._state == ExObject.eSTATE.RUN )
				{
					chick.SetNextBehavior();
				}
			}
		}
	}
	/// <summary>
	/// Friends of a species whose d.stomach entry is exactly 200 keep their food.
	/// </summary>
	private void ExitFood( ExObject[] array, Data.eSON who )
	{
		for ( int i = 0; i < array.Length; i++ )
		{
			ExObject obj = array[i];
			
			if ( obj.running )
			{
				if ( d.stomach[(int)who] != 200 )
				{
					obj.ExitFood();
				}
			}
		}
	}
	
	/// <summary>
	/// In each season the parent pig takes the food when it expects exactly this type. Otherwise
	/// the food goes to that season's friends whenever one of them expects any food, and to the
	/// parent pig only when no friend expects anything. In summer only chick 0 and duck 0 are
	/// consulted.
	/// </summary>
	public void AppearFood( Data.eFOOD_TYPE current_food, Vector2 pos )
	{
		if ( d.season == Data.eSEASON.SUMMER )
		{
			if ( _parent_pig._expect_food == current_food )
			{
				_parent_pig.AppearFood( current_food, pos );
			}
			else if ( _chick[0]._expect_food == current_food || _duck[0]._expect_food == current_food )
			{
				GiveFood( current_food, pos, _chick, Data.eSON.CHICK );
				GiveFood( current_food, pos, _duck, Data.eSON.DUCK );
			}
			else if ( _chick[0]._expect_food != Data.eFOOD_TYPE.NONE || _duck[0]._expect_food != Data.eFOOD_TYPE.NONE )
			{
				GiveFood( current_food, pos, _chick, Data.eSON.CHICK );
				GiveFood( current_food, pos, _duck, Data.eSON.DUCK );
			}
			else
			{
				_parent_pig.AppearFood( current_food, pos );
			}
		}
		else if ( d.season == Data.eSEASON.AUTUMN )
		{
			Data.eFOOD_TYPE rabbit = Data.eFOOD_TYPE.NONE;
			for ( int i = 0; i < _rabbit.Length; i++ )
			{
				if ( _rabbit[i]._expect_food != Data.eFOOD_TYPE.NONE )
				{
					rabbit = _rabbit[i]._expect_food;
					break;
				}
			}
			
			// A bambi's wish replaces the rabbit's only when no rabbit expects food, or when the
			// bambi wants exactly this food. A rabbit wanting A, current food B and a bambi
			// wanting B makes rabbit equal B.
			for ( int i = 0; i < _bambi.Length && rabbit != current_food; i++ )
			{
				if ( _bambi[i]._expect_food != Data.eFOOD_TYPE.NONE )
				{
					if ( rabbit == Data.eFOOD_TYPE.NONE || _bambi[i]._expect_food == current_food )
					{
						rabbit = _bambi[i]._expect_food;
						break;
					}
				}
			}
			
			if ( _parent_pig._expect_food == current_food )
			{
				_parent_pig.AppearFood( current_food, pos );
			}
			else if ( rabbit == current_food )
			{
				GiveFood( current_food, pos, _rabbit, Data.eSON.RABBIT );
				GiveFood( current_food, pos, _bambi, Data.eSON.BAMBI );
			}
			else if ( rabbit != Data.eFOOD_TYPE.NONE )
			{
				GiveFood( current_food, pos, _rabbit, Data.eSON.RABBIT );
				GiveFood( current_food, pos, _bambi, Data.eSON.BAMBI );
			}
			else
			{
				_parent_pig.AppearFood( current_food, pos );
			}
		}
		else if ( d.season == Data.eSEASON.WINTER )
		{
			Data.eFOOD_TYPE penguin = Data.eFOOD_TYPE.NONE;
			for ( int i = 0; i < _penguin.Length; i++ )
			{
				if ( _penguin[i]._expect_food != Data.eFOOD_TYPE.NONE )
				{
					penguin = _penguin[i]._expect_food;
					break;
				}
			}
			
			if ( _parent_pig._expect_food == current_food )
			{
				_parent_pig.AppearFood( current_food, pos );
			}
			else if ( penguin == current_food )
			{
				GiveFood( current_food, pos, _penguin, Data.eSON.PENGUIN );
			}
			else if ( penguin != Data.eFOOD_TYPE.NONE )
			{
				GiveFood( current_food, pos, _penguin, Data.eSON.PENGUIN );
			}
			else
			{
				_parent_pig.AppearFood( current_food, pos );
			}
		}
		else
		{
			_parent_pig.AppearFood( current_food, pos );
		}
	}
	
	/// <summary>
	/// Gives the food only to running friends that expect some food, and only while that species'
	/// d.stomach entry is 0.
	/// </summary>
	private void GiveFood( Data.eFOOD_TYPE current_food, Vector2 pos, ExObject[] array, Data.eSON who )
	{
		for ( int i = 0; i < array.Length; i++ )
		{
			ExObject obj = array[i];
			
			if ( obj.running )
			{
				if ( d.stomach[(int)who] == 0 && obj._expect_food != Data.eFOOD_TYPE.NONE )
				{
					obj.AppearFood( current_food, pos );
				}
			}
		}
	}
	
	public void RequestPigSearchPath()
	{
		for ( int i = 0; i < _parent_pig._little_pig.Count; i++ )
		{
			LittlePig eventLittlePig = (LittlePig)_parent_pig._little_pig[i];
			if ( eventLittlePig.running )
			{
				eventLittlePig.RequestSearchPath();
			}
		}
	}

	public void FoodCancel()
	{
		if ( d.season == Data.eSEASON.SUMMER )
		{
			ExitFood( _chick, Data.eSON.CHICK );
			ExitFood( _duck, Data.eSON.DUCK );
		}
		else if ( d.season == Data.eSEASON.AUTUMN )
		{
			ExitFood( _rabbit, Data.eSON.RABBIT );
			ExitFood( _bambi, Data.eSON.BAMBI );
		}
		else if ( d.season == Data.eSEASON.WINTER )
		{
			ExitFood( _penguin, Data.eSON.PENGUIN );
		}
		
		_parent_pig.ExitFood();
	}
	
	private void FriendChangeTab( ExObject[] array, eTAB tab )
	{
		for ( int i = 0; i < array.Length; i++ )
		{
			Chick obj = (Chick)array[i];
			
			if ( obj.running )
			{
				obj.ChangeTab( tab );
			}
		}
	}
	
	/// <summary>
	/// Checks only the first friend of each current-season species.
	/// </summary>
	public bool IsRunningFriend()
	{
		if ( d.season == Data.eSEASON.SUMMER )
		{
			if ( _chick[0].running ) return true;
			if ( _duck[0].running ) return true;
		}
		else if ( d.season == Data.eSEASON.AUTUMN )
		{
			if ( _rabbit[0].running ) return true;
			if ( _bambi[0].running ) return true;
		}
		else if ( d.season == Data.eSEASON.WINTER )
		{
			if ( _penguin[0].running ) return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// On a fixed-color tab the season fade is deferred: the flag makes the next ChangeTab apply
	/// its color at once. Elsewhere the season fade runs over 200 steps.
	/// </summary>
	public void SetBgSeasonColor( Data.eSEASON season )
	{
		if ( IsTabSpecificColor() )
		{
			_reserved_bg_color = true;
		}
		else
		{
			setChangeColor( BG_COLOR[(int)season], 200, false );
		}
	}
	
	public void SetBgColor( Color color )
	{
		setChangeColor( color, 200, false );
	}

	/// <summary>
	/// Each step adds the stored delta to the camera color; when the count reaches zero the
	/// tab-change flag is cleared, so SetIconColor follows the background again.
	/// </summary>
	public void ChangeBgColor()
	{
		if( _chg_count > 0 )
		{
			_camera_bg.backgroundColor += _chg_color;
			
			_chg_count--;
			
			if( _chg_count == 0 )
			{
				_because_tab_change = false;
			}
		}
	}
	
	public Color GetBgColor()
	{
		return _camera_bg.backgroundColor;
	}
	
	public void SetBgColorImmediate( Color color )
	{
		_camera_bg.backgroundColor = color;
	}
	
	/// <summary>
	/// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so this asks for a video
	/// about every 180 seconds of running time.
	/// </summary>
	private void VideoCycle()
	{
		_elaspe_time += Time.deltaTime; 
		if ( _elaspe_time >= 180f )
		{
			LoadVideo();
			_elaspe_time = 0f;
		}
	}
	
	// --------------------------------
	// イベント
	// --------------------------------
	private bool IsValidEvent( eEVENT e )
	{
		// No event is valid before cycle 300 of a season.
		if ( d.season_cycle > 300 )
		{
			if ( e == eEVENT.STONE_CIRCLE )
			{
				if(
					!Pig.Tag( ExObject.eSTAY.TAG_SITTING, _parent_pig._stay_state ) &&
					_parent_pig._state != ExObject.eSTATE.FEED &&
					_parent_pig._state != ExObject.eSTATE.SLEEP &&
					d.stomach[0] > 60 &&
					d.sleepiness > 5 &&
					d.milk == 100
					)
				{
					return true;
				}
			}
			else if ( e == eEVENT.SUN_SHADE )
			{
				if( _parent_pig._state == ExObject.eSTATE.FEED && _parent_pig._feed_state == ParentPig.eFEED.FEEDING )
				{
					return true;
				}
			}
			else if ( e == eEVENT.LOOKIN )
			{
				// A sleeping parent lying horizontally allows LOOKIN. If its play count is over
				// 100, any sleeping little pig blocks the event.
				if ( _parent_pig._state == ExObject.eSTATE.SLEEP && _parent_pig._sleep_state == Pig.eSLEEP.SLEEPING && _parent_pig._direction == ExObject.eDIR.HORIZONTAL )
				{
					if ( _parent_pig._play_count > 100 )
					{
						for ( int i = 0; i < _parent_pig._little_pig.Count; i++ )
						{
							LittlePig obj = (LittlePig)_parent_pig._little_pig[i];
							if ( obj._state == ExObject.eSTATE.SLEEP )
							{
								return false;
							}
						}
					}
					
					return true;
				}
			}
			else if ( e == eEVENT.TRACKING )
			{
				// 大人フレンズが３人いて，誰もごはんを食べていないこと
				if ( _parent_pig._state != ExObject.eSTATE.FEED )
				{
					int num = 0;
					// Counts running chicks and then ducks at indices 1 to 5, stopping at three.
					for ( int i = 1; i < 6 && num < 3; i++ )
					{
						if ( _chick[i].running )
						{
							num++;
						}
					}
					for ( int i = 1; i < 6 && num < 3; i++ )
					{
						if ( _duck[i].running )
						{
							num++;
						}
					}
					
					if ( num >= 3 )
					{
						return true;
					}
				}
			}
		}

		return false;
	}
	
	/// <summary>
	/// Acts only on the home tab. With no event, an armed run state draws a candidate from EVENTS.
	/// Otherwise it advances the event's state machine by one step.
	/// </summary>
	private void Event()
	{
		if ( _tab == eTAB.MODE_1 )
		{
			if ( _event == eEVENT.NONE )
			{
				if ( _event_run_state )
				{
					// Random.Range with int bounds excludes the upper bound, so only the first
					// EVENT_MAX entries of the season's row can be drawn.
					eEVENT e = EVENTS[(int)d.season,UnityEngine.Random.Range( 0, EVENT_MAX[(int)d.season] )];
					
					if ( IsValidEvent( e ) )
					{
						_event = e;
						_event_state = eEVENT_STATE.NONE;
						_event_run_state = false;
					}
				}
			}
			else if ( _event_state == eEVENT_STATE.NONE )
			{
				EventStart();
			}
			else if ( _event_state == eEVENT_STATE.START )
			{
				EventCount();
			}
			else if ( _event_state == eEVENT_STATE.NORMAL )
			{
				EventWatching();
			}
			else if ( _event_state == eEVENT_STATE.END )
			{
				EventEnd();
			}
		}
	}

	// イベントの開始
	private void EventStart()
	{
		// Takes one step of its own, so EventCount first runs on the following call.
		_event_state = eEVENT_STATE.START;
	}
	
	// 個体数をカウント
	private void EventCount()
	{
		//イベントの開始(開始条件の確認)
		// 4イベントアリ
		if ( _event == eEVENT.STONE_CIRCLE )
		{
			// STONE_CIRCLE needs more than seven little pigs sitting in an adequate position, then
			// watches for 500 steps.
			int count = 0;
			for ( int i = 0; i < _parent_pig._little_pig.Count; i++ )
			{
				LittlePig obj = (LittlePig)_parent_pig._little_pig[i];
				if ( obj.IsAdequatePosition() && obj._stay_state == ExObject.eSTAY.SITTING )
				{
					count++;
				}
			}

			if ( count > 7 )
			{
				_event_count = 500;
				_event_state = eEVENT_STATE.NORMAL;
			}
		}
		else if ( _event == eEVENT.SUN_SHADE )
		{
			// When every little pig is counted at the parent, the first pass sends all trees away
			// quickly. Once the last tree stops running, tree 0 is planted near the parent: 100
			// units right and 50 up when it faces up or down, directly above otherwise.
			if( _parent_pig._boobs._pigs_count == _parent_pig._little_pig.Count )
			{
				if ( !_tree_invisible )
				{
					InvisibleTree( true );
					_tree_invisible = true;
				}
				else if ( !_tree[_tree.Length - 1].running )
				{
					if ( _parent_pig._direction == ExObject.eDIR.UPWARD || _parent_pig._direction == ExObject.eDIR.DOWNWARD )
					{
						_tree[0].StartTree( d.season, new Vector2( _parent_pig.transform.localPosition.x + 100.0f, _parent_pig.transform.localPosition.y + 50.0f ), ExObject.eSIDE.LEFT );
					}
					else
					{
						_tree[0].StartTree( d.season, new Vector2( _parent_pig.transform.localPosition.x,          _parent_pig.transform.localPosition.y + 50.0f ), ExObject.eSIDE.LEFT );
					}

					_event_count = 0;
					_event_state = eEVENT_STATE.NORMAL;
					
					_tree_invisible = false;
				}
			}
		}
		else if ( _event == eEVENT.LOOKIN )
		{
			int count = 0;
			for ( int i = 0; i < _parent_pig._little_pig.Count; i++ )
			{
				LittlePig obj = (LittlePig)_parent_pig._little_pig[i];
				if ( obj.IsAdequatePosition() && obj._stay_state == ExObject.eSTAY.LOOKIN )
				{
					count++;
				}
			}
			
			// LOOKIN needs more than five little pigs looking in, watches for 600 steps, and calls
			// d.NotSleepy then saves.
			if ( count > 5 )
			{
				_event_count = 600;
				_event_state = eEVENT_STATE.NORMAL;
				
				d.NotSleepy();
				d.Save();
			}
		}
		else if ( _event == eEVENT.TRACKING )
		{
			// TRACKING has no start condition and watches for 1000 steps.
			_event_count = 1000;
			_event_state = eEVENT_STATE.NORMAL;
		}
	}
	
	/// <summary>
	/// Counts down the watch time once per step and ends the timed events at zero. SUN_SHADE
	/// instead ends when tree 0 reaches END; a trouble feed state forces that.
	/// </summary>
	private void EventWatching()
	{
		if ( _event_count > 0 )
		{
			_event_count--;
		}

		//イベントの終了確認
		if ( _event == eEVENT.STONE_CIRCLE || _event == eEVENT.LOOKIN || _event == eEVENT.TRACKING )
		{
			if ( _event_count == 0 )
			{
				_event_state = eEVENT_STATE.END;
			}
		}
		else if ( _event == eEVENT.SUN_SHADE )
		{
			if ( _tree[0]._tree_state != Tree.eTREE_STATE.END )
			{
				if ( ParentPig.Tag( ParentPig.eFEED.TAG_TROUBLE, _parent_pig._feed_state ) )
				{
					_tree[0].EndTree();
				}
			}
			else
			{
				_event_state = eEVENT_STATE.END;
			}
		}
	}
	
	private void EventEnd()
	{
		// 樹が復活するように変更
		if ( _event == eEVENT.SUN_SHADE )
		{
			// After SUN_SHADE the regular trees come back quickly, unless the season is already
			// past the 4900 tree exit.
			if ( d.season_cycle < 4900 )
			{
				VisibleTree( true );
			}
		}
		
		_event_state = eEVENT_STATE.NONE;
		_event = eEVENT.NONE;

		// イベント終了とともにフレンズ自身の「見まもる」状態を解除し，発生条件を整える
		for( int i = 0; i < _parent_pig._little_pig.Count; i++ )
		{
			LittlePig obj = (LittlePig)_parent_pig._little_pig[i];
			obj.ClearEvent();
		}
	}
	
	/// <summary>
	/// True for the tabs with their own background color (status, collection, setting); home, meal
	/// and play follow the season color.
	/// </summary>
	public bool IsTabSpecificColor()
	{
		if ( _tab == eTAB.MODE_2 || _tab == eTAB.MODE_4 || _tab == eTAB.MODE_5 )
		{
			return( true );
		}
		
		return( false );
	}

	// --------------------------------
	// マスター
	// --------------------------------
	private void masterFriends( ExObject[] friends, int start )
	{
		for ( int i = start; i < friends.Length; i++ )
		{
			if ( friends[i].running )
			{
				friends[i].Master();
			}
		}
	}
	
	/// <summary>
	/// The ids match the first IsMaster argument used elsewhere: 1 for little pigs, 3 for chick 0,
	/// 4 for other chicks, 6 for duck 0, 7 for other ducks, 5 for rabbits, 8 for penguins, 9 for
	/// bambis. Other ids do nothing.
	/// </summary>
	public void MasterCharacter( int id )
	{
		if ( id == 0 )
		{
			_parent_pig.Master();
		}
		else if ( id == 1 )
		{
			for ( int i = 0; i < d.born[0]; i++ )
			{
				LittlePig obj = (LittlePig)_parent_pig._little_pig[i];
				obj.Master();
			}
		}
		else if ( id == 2 )
		{
			masterFriends( _butterfly, 0 );
		}
		else if ( id == 3 )
		{
			_chick[0].Master();
		}
		else if ( id == 4 )
		{
			masterFriends( _chick, 1 );
		}
		else if ( id == 6 )
		{
			_duck[0].Master();
		}
		else if ( id == 7 )
		{
			masterFriends( _duck, 1 );
		}
		else if ( id == 5 )
		{
			masterFriends( _rabbit, 0 );
		}
		else if ( id == 8 )
		{
			masterFriends( _penguin, 0 );
		}
		else if ( id == 9 )
		{
			masterFriends( _bambi, 0 );
		}
	}

	// --------------------------------
	// タブ切り替え音
	// --------------------------------
	public void AudioTab()
	{
		if ( d.volume == 1 )
		{
			_audio_tab.Stop();
			_audio_tab.Play();
		}
	}
	
	public void AudioRestart()
	{
		Log( "" );
		
		// 再生
		_bgm.PlayBGM1();
		_parent_pig.PlayOink( 0, 1, 1 );
	}
	
	/// <summary>
	/// Stops the background music, the parent's sounds, and oinks of running little pigs only.
	/// </summary>
	public void AudioStop()
	{
		_bgm.StopBGM1();
		_parent_pig.StopOink();
		_parent_pig.StopActionSound();
		for ( int i = 0; i < _parent_pig._little_pig.Count; i++ )
		{
			LittlePig obj = (LittlePig)_parent_pig._little_pig[i];
			
			if ( obj.running )
			{
				obj.StopOink();
			}
		}
	}
	
	public void AudioFadeout()
	{
		_bgm.StopFadeoutBGM1();
	}
	
    // バルーンタッチ時の処理
    public void TouchBalloon()
    {
        // Acts only when the video gift box is idle or waiting for its particles to end, so a
        // second touch during the box's appearance is ignored.
        if( _video_gift_box._box_state == PresentBox.eBOX_STATE.NONE || _video_gift_box._box_state == PresentBox.eBOX_STATE.WAIT_PARTICLE_END )
        {
			_balloon.BoxSound();
            _balloon.Exit();                                    // サウンドが鳴ってから，ふわふわ状態をやめる。

            // 出現場所をballoon座標へ変更
            Vector2 balloon_pos = new Vector2( _balloon.transform.localPosition.x, _balloon.transform.localPosition.y - 30f );
            // 箱の取得
            _play_video_box = _video_gift_box.DesidePresentBox();
            // The box is worth the happiness d.HappyByElapse gives for 150 seconds; it appears 30
            // units below the balloon.
            int smile_increment = d.HappyByElapse( 150 );
            _video_gift_box.AppearFromBalloon( _play_video_box, balloon_pos, smile_increment );
        }
    }

    /// <summary>
    /// Runs after a resume once no video is playing and the gift box is inactive. The time away is
    /// capped: more than 24 h counts as 300 s, more than 12 h as 120 s, more than 60 s as 30 s,
    /// more than 10 s as 10 s at half points. Two hours away gives 30 s worth. A pending
    /// welcome_back_gift is reused instead.
    /// </summary>
    private void PresentRestartHappy()
    {
        if ( _resume && !_video_playing && !_gift_box.gameObject.activeSelf )
        {
            _resume = false;

            long new_current_time = DateTime.Now.Ticks;

            long prev_time = d.ReadPauseTime();

            // 秒単位で差分取得
            int pass_seconds = (int)( ( new_current_time - prev_time ) / 10000000L );
            Log( "[RESTART] elapse_time=" + pass_seconds );
            if ( (int)d.opening == 0 )
            {
                // 最初の10秒のダブリブリを防ぐ
                if ( pass_seconds > 10 || d.welcome_back_gift > 0 )
                {
                    if ( d.IsMaster( 0, 0, 0 ) )
                    {
                        int pass_point = 0;
                        if ( d.welcome_back_gift > 0 )
                        {
                            pass_point = d.welcome_back_gift;
                        }
                        else
                        {
                            if ( pass_seconds > 60 * 60 * 24 )				{ pass_seconds = 5 * 60; }
                            else if ( pass_seconds > 60 * 60 * 12 )			{ pass_seconds = 2 * 60; }
                            else if ( pass_seconds > 60 )					{ pass_seconds = 30; }
                            else if ( pass_seconds > 10 )					{ pass_seconds = 10; }

                            pass_point = d.HappyByElapse( pass_seconds );

                            if ( pass_seconds == 10 )
                            {
                                pass_point = pass_point / 2;
                            }
                        }

                        if ( pass_point > 0 )
                        {
                            d.SetWelcomeBackGift( pass_point );

                            Log( d.welcome_back_gift );
                            float x = UnityEngine.Random.Range( AreaLimit._screen_left + 30.0f, AreaLimit._screen_right - 30.0f );
                            float y = UnityEngine.Random.Range( AreaLimit._screen_bottom + 50.0f, AreaLimit._screen_top - 100.0f );
                            _gift_box.AppearGift( Data.eBOX.T1, new Vector2( x, y ), pass_point );
                        }

                    }
                }
            }

            // The pause time is rewritten and saved even when no gift was given, so the next
            // resume measures from now.
            d.WritePauseTime( new_current_time );

            d.Save();
        }

        // A pending interstitial gift is shown again on any step where its box is idle and
        // inactive, so the gift survives until it is collected.
        if ( d.interstitial_gift > 0 && _interstitial_gift_box._box_state == PresentBox.eBOX_STATE.NONE && !_interstitial_gift_box.gameObject.activeSelf )
        {
            float x = UnityEngine.Random.Range( AreaLimit._screen_left + 30.0f, AreaLimit._screen_right - 30.0f );
            float y = UnityEngine.Random.Range( AreaLimit._screen_bottom + 50.0f, AreaLimit._screen_top - 100.0f );
            _interstitial_gift_box.AppearInterstitialGift( Data.eBOX.T1, new Vector2( x, y  ), d.interstitial_gift );
        }
    }

    /// <summary>
    /// Records the current time as the pause time, which PresentRestartHappy reads on resume.
    /// </summary>
    private void SaveSystemTime()
    {
        long new_current_time = DateTime.Now.Ticks;
        d.WritePauseTime( DateTime.Now.Ticks );
        d.Save();
    }

    void OnApplicationQuit() 
    {
        Log( "[QUIT]" );
        SaveSystemTime();
    }

    /// <summary>
    /// Pausing saves the time; resuming only sets _resume, and the gift is handled later in
    /// FixedUpdate.
    /// </summary>
    void OnApplicationPause( bool pauseStatus )
    {
        if ( pauseStatus )
        {
            Log( "[PAUSE]" );
            SaveSystemTime();
        }
        else
        {
            _resume = true;
        }
    }

    // ADG広告機能　
    public void LoadVideo()
    {
        Log( "[OINK] <LoadVideo>" );
        // A video is requested only when both the balloon and the video gift box are idle or
        // inactive.
        if ( _balloon._state == Balloon.eSTATE.NONE || !_balloon.gameObject.activeInHierarchy )
        {
            if ( _video_gift_box._box_state == PresentBox.eBOX_STATE.NONE || !_video_gift_box.gameObject.activeInHierarchy )
            {
                WebMediator.LoadVideo();
            }
        }
    }

    /// <summary>
    /// Saves the volume before playing, so a failed playback can restore it.
    /// </summary>
    public void PlayVideo()
    {
        Log( "[OINK] <PlayVideo>" );
        _video_playing = true;
        _old_volume = d.volume;
        WebMediator.PlayVideo();
    }
    
    public void VideoAdLoaded()
    {
        // The balloon appears only when d.IsMaster(0, 0, 2) holds.
        if ( !d.IsMaster( 0, 0, 2 ) ) { return; }
        _balloon.Appear();
    }
    
    public void VideoAdPlayed()
    {
        _video_gift_box.PlayedVideo();

        // The box is recorded only the first time it is won; the collection icon may appear if
        // collections become valid.
        if ( d.present_box[(int)_play_video_box] == 0 )
        {
			d.SetPresentBox( _play_video_box );
            d.Save();
        }
		
		if ( !_icon[3].running )
		{
			if ( d.IsValidCollection() )
			{
				FirstAppearIcon( eTAB.MODE_4 );
			}
		}

        _video_playing = false;
    }
    
    public void VideoAdFailedToPlay()
    {
        // Restores the saved volume and restarts audio only if it was on.
        d.volume = _old_volume;
        
        if ( d.volume == 1 )
        {
            AudioRestart();
        }
        
        _video_playing = false;
    }

    public void InterstitialAdLoaded()
    {
        _interstitial_loaded = true;
    }
    
    public void InterstitialAdFailedToLoad()
    {
        _interstitial_loaded = false;
    }

    public void InterstitialAdShowed()
    {
        _interstitial_loaded = false;

        // プレゼント有り
        float x = UnityEngine.Random.Range( AreaLimit._screen_left + 30.0f, AreaLimit._screen_right - 30.0f );
        float y = UnityEngine.Random.Range( AreaLimit._screen_bottom + 50.0f, AreaLimit._screen_top - 100.0f );
        // The gift is worth five seconds of happiness, retried with ten seconds if that gives
        // zero. It is stored with SetInterStitialGift so PresentRestartHappy can show it again
        // until collected.
        int pass_point = d.HappyByElapse( 5 );                      // インタースティシャルは5秒でプレゼント
        if ( pass_point == 0 )
        {
            pass_point = d.HappyByElapse( 10 );
        }
        d.SetInterStitialGift( pass_point );
        _interstitial_gift_box.AppearInterstitialGift( Data.eBOX.T1, new Vector2( x, y ), pass_point );
    }

    public void InterstitialAdFailedToShow()
    {
        _interstitial_loaded = false;
    }

    public System.Collections.IEnumerator ShowBanner()
    {
        // Coroutine that waits two seconds before showing the banner; it must be started with
        // StartCoroutine.
        yield return new WaitForSeconds( 2.0f );
        WebMediator.ShowBanner();
    }
}
