/*
 * Drives a button built from three sprite layers (surface, side, shadow) through a state machine
 * that advances once per FixedUpdate. Convex, Concave and Exit only set targets, per-step colour
 * deltas, a step count and the next state. FixedUpdate then calls the matching On… handler, which
 * moves the layers with Run and blends colours with ChangeColor until Run switches state. The
 * first FixedUpdate only runs Init, so nothing moves before that. Static helpers pick parts of
 * SpriteStudio "run" animations for digits, labels, tokens, locks and crowns, and CanLookinPos
 * clamps a point to an edge measured from the surface sprite.
 */
using UnityEngine;

public class Table : StateObject
{
	/// <summary>
	/// Picks the side layer's animation index in SetButtonAnimation: DARK_WHITE plays 1, RED 6 and
	/// ORANGE 7; MAX plays nothing for the side.
	/// </summary>
	public enum eSIDE_COLOR
	{
		DARK_WHITE,
		RED,
		ORANGE,
		MAX
	}

	/// <summary>
	/// Slots 0, 1 and 2 hold the first three direct children named "status_button", in hierarchy
	/// order, matching SURF, SIDE and SHDW; _start needs at least three such children.
	/// </summary>
	protected Script_SpriteStudio_Root[] _sprite = new Script_SpriteStudio_Root[3];

	/// <summary>
	/// Colour blend overwrites taken from the matching _sprite entry; every colour change in this
	/// class is written through these with MUL.
	/// </summary>
	protected Library_SpriteStudio.Control.ColorBlendOverwrite[] _cb = new Library_SpriteStudio.Control.ColorBlendOverwrite[3];

	[HideInInspector]
	public eBUTTON _type;

	/// <summary>
	/// Current phase. NONE means idle, and SetZPosition leaves z alone then; Run is what moves a
	/// PRE_ phase or EXIT on to its next state.
	/// </summary>
	public Table.eTABLE_STATE _table_state = Table.eTABLE_STATE.NONE;

	protected TabManager _notification;

	public const int SURF = 0;

	public const int SIDE = 1;

	public const int SHDW = 2;

	/// <summary>
	/// Destinations for Run; only index 0 (surface) and index 2 (shadow) are set or read, because
	/// the side layer never moves.
	/// </summary>
	protected Vector2[] _target = new Vector2[3];

	/// <summary>
	/// Local positions of the three layers captured once in _start; Convex offsets from them and
	/// _concave returns to them.
	/// </summary>
	protected Vector2[] _sprite_default_pos = new Vector2[3];

	/// <summary>
	/// Running colours for surface, side and shadow; ChangeColor adds the matching _chg_ delta to
	/// each before writing it out.
	/// </summary>
	protected Color _now_color = Color.white;

	protected Color _now_side_color = Color.white;

	protected Color _now_shdw_color = Color.white;

	protected ZOrderManager _zoder;

	/// <summary>
	/// Per-step deltas produced by getChangeColor, or Color.black when a layer should not change
	/// its RGB.
	/// </summary>
	protected Color _chg_color = Color.black;

	protected Color _chg_shdw_color = Color.black;

	protected Color _chg_side_color = Color.black;

	public BoxCollider2D _box_collider;

	/// <summary>
	/// Surface position recorded before each tick's movement, so it lags the current position by
	/// one tick.
	/// </summary>
	public Vector2 _prev_pos;

	/// <summary>
	/// Units per second passed to Run for position; the shadow scale moves at 5% of this rate.
	/// </summary>
	protected int _chg_shape_speed;

	/// <summary>
	/// Shadow scale captured in _start; Convex starts the shadow at 90% of this x and grows it
	/// back, while _concave shrinks it to 90% again.
	/// </summary>
	protected Vector3 _default_shadow_scale;

	protected Vector3 _target_shadow_scale;

	/// <summary>
	/// Authored collider offset and size. Once the button is raised, the offset y is lifted by
	/// COLLIDER_Y_OFFSET; the size is zeroed while idle or exiting.
	/// </summary>
	protected Vector2 _default_collider_offset;

	protected Vector2 _default_collider_size;

	/// <summary>
	/// Selects the alternate indices 3, 4 and 5 in SetButtonAnimation; _start resets it to false.
	/// </summary>
	protected bool _mini;

	/// <summary>
	/// Set by Init on the first FixedUpdate; until then FixedUpdate does nothing else.
	/// </summary>
	protected bool _initial;

	/// <summary>
	/// Colour steps left. A positive value counts down by one per ChangeColor call and 0 means
	/// finished; -1 marks a deferred snap (OnConcave) or a background tint (OnExit).
	/// </summary>
	private int _chg_count;

	protected int COLLIDER_Y_OFFSET = 7;

	/// <summary>
	/// Indexed by (int)ExObject.eDIR in CanLookinPos, so every direction value used needs an entry
	/// (seven here). CanLookinPos reads only x for horizontal-type directions and only y for upward
	/// and downward ones.
	/// </summary>
	protected Vector2[] LOOKIN_POS = new Vector2[]
	{
		new Vector2(2.14748365E+09f, -20f),
		new Vector2(2.14748365E+09f, -20f),
		new Vector2(-20f, 2.14748365E+09f),
		new Vector2(2.14748365E+09f, 15f),
		new Vector2(-20f, 2.14748365E+09f),
		new Vector2(-20f, 2.14748365E+09f),
		new Vector2(2.14748365E+09f, 15f)
	};

	public const int CIRCLE_SIZE_L = 0;

	public const int CIRCLE_SIZE_S = 1;

	/// <summary>
	/// Suffixes appended to "run" in SetTextAnimation, indexed by (int)Data.eLANG, so that enum
	/// must stay within these four positions.
	/// </summary>
	public static readonly string[] _gLANG = new string[]
	{
		"_en",
		"_ja",
		"_ko",
		"_cn"
	};

	/// <summary>
	/// Shared palette; channels are passed to Utils.Color as 0–255 numbers with alpha 1.
	/// </summary>
	public static Color COLOR_TABLE = Utils.Color(255f, 160f, 160f, 1f);

	public static Color COLOR_TABLE_LABEL = Utils.Color(255f, 106f, 106f, 1f);

	public static Color COLOR_DISABLE = Utils.Color(151f, 115f, 115f, 1f);

	public static Color COLOR_DISABLE_LABEL = Utils.Color(107f, 79f, 79f, 1f);

	public static Color COLOR_DISABLE_SIDE = Utils.Color(109f, 83f, 83f, 1f);

	public static Color COLOR_TEXT_DISABLE = Utils.Color(219f, 206f, 206f, 1f);

	public static Color COLOR_OFF = Utils.Color(255f, 132f, 132f, 1f);

	public static Color COLOR_OFF_LABEL = Utils.Color(247f, 75f, 75f, 1f);

	public static Color COLOR_OFF_SIDE = Utils.Color(254f, 110f, 110f, 1f);

	public static Color COLOR_ON = Utils.Color(160f, 170f, 27f, 1f);

	public static Color COLOR_ON_LABEL = Utils.Color(107f, 142f, 30f, 1f);

	public static Color COLOR_ON_SIDE = Utils.Color(129f, 133f, 22f, 1f);

	public static Color COLOR_MASTER = Utils.Color(251f, 88f, 0f, 1f);

	public static Color COLOR_STATUS_SHADOW = Utils.Color(247f, 75f, 75f, 1f);

	public static Color COLOR_COMP = Utils.Color(249f, 170f, 0f, 1f);

	public static Color COLOR_COMP_LABEL = Utils.Color(229f, 125f, 0f, 1f);

	public static Color COLOR_COMP_SIDE = Utils.Color(212f, 145f, 0f, 1f);

	public static Color COLOR_MEAL_TABLE = Utils.Color(160f, 216f, 76f, 1f);

	public static Color COLOR_MEAL_TABLE_SIDE = Utils.Color(144f, 210f, 47f, 1f);

	public static Color COLOR_MEAL_TABLE_LABEL = Utils.Color(255f, 254f, 42f, 1f);

	public static Color COLOR_MEAL_SHADOW = Utils.Color(71f, 103f, 22f, 1f);

	public static Color COLOR_SETTING_OFF = Utils.Color(84f, 216f, 169f, 1f);

	public static Color COLOR_SETTING_OFF_SIDE = Utils.Color(47f, 207f, 149f, 1f);

	public static Color COLOR_SETTING_ON = Utils.Color(67f, 106f, 139f, 1f);

	public static Color COLOR_SETTING_DL = Utils.Color(231f, 232f, 45f, 1f);

	public static Color COLOR_SETTING_DL_SIDE = Utils.Color(212f, 213f, 23f, 1f);

	public static Color COLOR_SETTING_DL_PEDESTAL = Utils.Color(120f, 232f, 45f, 1f);

	public static Color COLOR_SETTING_DL_PEDESTAL_SIDE = Utils.Color(107f, 229f, 25f, 1f);

	public static Color COLOR_SETTING_SHADOW = Utils.Color(43f, 68f, 90f, 1f);

	public static Color COLOR_COLLECTION_PEDESTAL = Utils.Color(187f, 105f, 201f, 1f);

	public static Color COLOR_COLLECTION_PEDESTAL_SIDE = Utils.Color(169f, 67f, 187f, 1f);

	public static Color COLOR_COLLECTION_SHADOW = Utils.Color(141f, 56f, 157f, 1f);

	/// <summary>
	/// Each PRE_ phase animates toward the state it is named after; CONVEX and CONCAVE hold, and
	/// EXIT returns to NONE. The UNLOCK and LEVEL_UP phases only reach empty virtual handlers here.
	/// </summary>
	public enum eTABLE_STATE
	{
		NONE = -1,
		PRE_CONVEX,
		CONVEX,
		PRE_CONCAVE,
		CONCAVE,
		EXIT,
		UNLOCK_START,
		UNLOCK,
		UNLOCK_END,
		LEVEL_UP,
		MAX
	}

	public enum eBUTTON
	{
		NONE,
		CHARACTER,
		LEVEL,
		NODE,
		MEAL,
		SETTING,
		COLLECTION,
		MAX
	}

	/// <summary>
	/// Order matters: SetTokenAnimation adds this value to 11, and SEC and TIMES also add an offset
	/// per language.
	/// </summary>
	public enum eNUMBER_TOKEN
	{
		HEART,
		SLASH,
		SEC,
		TIMES
	}

	/// <summary>
	/// The sprite returned by _start is dropped here; subclasses can call _start themselves to
	/// receive it.
	/// </summary>
	private void Start()
	{
		this._start();
	}

	/// <summary>
	/// Caches managers and the optional collider, then sorts the direct "status_button" children.
	/// The first three fill _sprite and _cb; any later one becomes the return value, and the last
	/// such child wins. Default positions and the shadow scale are recorded here, so whatever pose
	/// exists at Start becomes the default.
	/// </summary>
	protected Script_SpriteStudio_Root _start()
	{
		this._type = Table.eBUTTON.NONE;
		this._mini = false;
		// Finds scene objects by name, so "Manager" and "Character" must exist with these
		// components when Start runs.
		this.d = GameObject.Find("Manager").GetComponent<Data>();
		this._zoder = GameObject.Find("Character").GetComponent<ZOrderManager>();
		this._pm = GameObject.Find("Character").GetComponent<PigManager>();
		this._collider = base.gameObject;
		this._box_collider = base.GetComponent<BoxCollider2D>();
		// The collider is optional; ColliderSize and ColliderOffset skip when it is absent.
		if (this._box_collider != null)
		{
			this._default_collider_offset = this._box_collider.offset;
			this._default_collider_size = this._box_collider.size;
		}
		Script_SpriteStudio_Root result = null;
		// GetComponentInChildren<Transform> returns this object's own Transform, so the loop walks
		// direct children only.
		Transform componentInChildren = base.gameObject.GetComponentInChildren<Transform>();
		int num = 0;
		foreach (Transform transform in componentInChildren)
		{
			if (transform.gameObject.name == "status_button")
			{
				if (this._sprite.Length > num)
				{
					this._sprite[num] = Library_SpriteStudio.Utility.Parts.RootGetChild(transform.gameObject);
					this._cb[num] = this._sprite[num].DataGetColorBlendOverwrite();
				}
				else
				{
					result = Library_SpriteStudio.Utility.Parts.RootGetChild(transform.gameObject);
				}
				num++;
			}
		}
		this._default_pos = this.transform.localPosition;
		// Every slot must be filled by now, because each one is dereferenced.
		for (int i = 0; i < this._sprite.Length; i++)
		{
			this._sprite_default_pos[i] = this._sprite[i].transform.localPosition;
		}
		this._default_shadow_scale = this._sprite[2].transform.localScale;
		this._table_state = Table.eTABLE_STATE.NONE;
		return result;
	}

	public void SetNotification(TabManager tm)
	{
		this._notification = tm;
	}

	/// <summary>
	/// Returns the button to its idle look: stops animations, hides the "parts" of all three layers
	/// and shrinks the collider to zero size. OnExit also calls this once Run reaches NONE.
	/// </summary>
	protected void _init()
	{
		for (int i = 0; i < this._sprite.Length; i++)
		{
			this._sprite[i].AnimationStop();
			this._sprite[i].HideSetForce(this._sprite[i].IDGetParts("parts"), true, false);
		}
		this.ColliderSize(Vector2.zero);
		// Tells the registered TabManager that initialisation finished; SetNotification must be
		// called before this for it to be heard.
		if (this._notification != null)
		{
			this._notification.CompleteInit();
		}
		this.running = false;
	}

	/// <summary>
	/// Hook for the first tick. Overrides should still call base so _initial gets set; otherwise
	/// FixedUpdate keeps calling Init.
	/// </summary>
	protected virtual void Init()
	{
		this._init();
		this._initial = true;
	}

	public void FixedUpdate()
	{
		if (!this._initial)
		{
			this.Init();
			return;
		}
		// Taken before the state handler moves the surface, so it holds the previous tick's
		// position.
		this._prev_pos = Utils.InverseToLocalPosition(this._sprite[0].transform.position);
		// Added to this object's slot depth from ZOrderManager: -450 while raised or unlocking,
		// 1000 while lowered, and 0 in the other phases.
		int z_offset = 0;
		Table.eTABLE_STATE table_state = this._table_state;
		if (table_state == Table.eTABLE_STATE.PRE_CONVEX)
		{
			this.OnPreConvex();
		}
		else if (table_state == Table.eTABLE_STATE.CONVEX)
		{
			this.OnConvex();
			z_offset = -450;
		}
		else if (table_state == Table.eTABLE_STATE.PRE_CONCAVE)
		{
			this.OnPreConcave();
		}
		else if (table_state == Table.eTABLE_STATE.CONCAVE)
		{
			this.OnConcave();
			z_offset = 1000;
		}
		else if (table_state == Table.eTABLE_STATE.EXIT)
		{
			this.OnExit();
		}
		else if (table_state == Table.eTABLE_STATE.UNLOCK_START)
		{
			this.OnUnlockStart();
			z_offset = -450;
		}
		else if (table_state == Table.eTABLE_STATE.UNLOCK)
		{
			this.OnUnlock();
			z_offset = -450;
		}
		else if (table_state == Table.eTABLE_STATE.UNLOCK_END)
		{
			this.OnUnlockEnd();
			z_offset = -450;
		}
		else if (table_state == Table.eTABLE_STATE.LEVEL_UP)
		{
			this.OnLevelup();
		}
		this.SetZPosition((float)z_offset);
	}

	/// <summary>
	/// Converts the ordered depth _zoder._z_pos[no] plus the offset to world space and copies only
	/// its z, leaving x and y unchanged. Skipped while idle, so a NONE button keeps whatever z it
	/// had.
	/// </summary>
	protected virtual void SetZPosition(float z_offset)
	{
		if (this._table_state != Table.eTABLE_STATE.NONE)
		{
			Vector3 vector = Utils.InverseToWorldPosition(new Vector3(0f, 0f, (float)this._zoder._z_pos[this.no] + z_offset));
			this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, vector.z);
		}
	}

	/// <summary>
	/// Moves toward the raised pose while stepping colours. On the tick Run switches to CONVEX, the
	/// collider offset y becomes the default plus COLLIDER_Y_OFFSET; for example, a default of 0
	/// gives 7.
	/// </summary>
	protected virtual void OnPreConvex()
	{
		this.Run(Table.eTABLE_STATE.CONVEX, (float)this._chg_shape_speed);
		this._chg_count = this.ChangeColor(this._chg_count);
		if (this._table_state == Table.eTABLE_STATE.CONVEX)
		{
			this.ColliderOffset(new Vector2(this._default_collider_offset.x, this._default_collider_offset.y + (float)this.COLLIDER_Y_OFFSET));
		}
	}

	/// <summary>
	/// Keeps stepping colours when the fade has more steps than the rise takes ticks.
	/// </summary>
	protected virtual void OnConvex()
	{
		this._chg_count = this.ChangeColor(this._chg_count);
	}

	/// <summary>
	/// On arrival this hides the side and shadow layers and restores the default collider offset.
	/// The colour step is skipped on that tick, and any remaining steps continue in OnConcave.
	/// </summary>
	protected virtual void OnPreConcave()
	{
		this.Run(Table.eTABLE_STATE.CONCAVE, (float)this._chg_shape_speed);
		if (this._table_state == Table.eTABLE_STATE.CONCAVE)
		{
			this._sprite[1].HideSetForce(this._sprite[1].IDGetParts("parts"), true, false);
			this._sprite[2].HideSetForce(this._sprite[2].IDGetParts("parts"), true, false);
			this.ColliderOffset(new Vector2(this._default_collider_offset.x, this._default_collider_offset.y));
		}
		else
		{
			this._chg_count = this.ChangeColor(this._chg_count);
		}
	}

	/// <summary>
	/// Turns a count of -1 into one step. Concave with a count of 0 or less sets each delta to the
	/// full distance and defers it, so the target colour lands in one jump on the first CONCAVE
	/// tick; after that the count is 0 and nothing more changes.
	/// </summary>
	protected virtual void OnConcave()
	{
		int count = (this._chg_count != -1) ? this._chg_count : 1;
		this._chg_count = this.ChangeColor(count);
	}

	/// <summary>
	/// After Exit(int) the count is -1, so every tick re-multiplies all three layers by the
	/// PigManager background colour. Exit(Color, int) fades over 10 steps instead. Once Run lands
	/// on NONE, _init hides the button.
	/// </summary>
	protected virtual void OnExit()
	{
		this.Run(Table.eTABLE_STATE.NONE, (float)this._chg_shape_speed);
		if (this._chg_count == -1)
		{
			this.SetColorBg();
		}
		else
		{
			this._chg_count = this.ChangeColor(this._chg_count);
		}
		if (this._table_state == Table.eTABLE_STATE.NONE)
		{
			this._init();
		}
	}

	protected virtual void OnLevelup()
	{
	}

	protected virtual void OnUnlockStart()
	{
	}

	protected virtual void OnUnlock()
	{
	}

	protected virtual void OnUnlockEnd()
	{
	}

	/// <summary>
	/// Moves the surface toward _target[0] and the shadow toward _target[2] by speed * deltaTime
	/// per tick, and the shadow x scale by a twentieth of that. Example: speed 300 at 0.02 s per
	/// tick gives 6 units of travel and 0.3 of scale per tick. The state changes only when y and
	/// scale exactly equal their targets, which MoveTowards reaches by landing on the target once
	/// within one step.
	/// </summary>
	protected virtual void Run(Table.eTABLE_STATE next_state, float speed)
	{
		this._sprite[0].transform.localPosition = Vector2.MoveTowards(this._sprite[0].transform.localPosition, this._target[0], speed * Time.deltaTime);
		Vector2 vector = Vector2.MoveTowards(this._sprite[2].transform.localPosition, this._target[2], speed * Time.deltaTime);
		// Shadow z is pinned to 2 on every tick.
		this._sprite[2].transform.localPosition = new Vector3(vector.x, vector.y, 2f);
		vector = Vector3.MoveTowards(this._sprite[2].transform.localScale, this._target_shadow_scale, speed * 0.05f * Time.deltaTime);
		// Only x scales; y stays at the default and z is fixed at 1.
		this._sprite[2].transform.localScale = new Vector3(vector.x, this._default_shadow_scale.y, 1f);
		// Only y positions are compared; x is still moved toward the default x that every target
		// uses.
		if (this._sprite[0].transform.localPosition.y == this._target[0].y)
		{
			if (this._sprite[2].transform.localPosition.y == this._target[2].y)
			{
				if (this._sprite[2].transform.localScale.x == this._target_shadow_scale.x)
				{
					this._table_state = next_state;
				}
			}
		}
	}

	/// <summary>
	/// Remaining vertical distance of the shadow layer (index 2) from its target; never negative,
	/// and 0 once the shadow has arrived.
	/// </summary>
	protected float DiffSurface()
	{
		return Mathf.Abs(this._sprite[2].transform.localPosition.y - this._target[2].y);
	}

	/// <summary>
	/// Writes the PigManager background colour into all three overwrites without updating the _now_
	/// colours, so a later ChangeColor starts from the old values.
	/// </summary>
	protected void SetColorBg()
	{
		Color bgColor = this._pm.GetBgColor();
		for (int i = 0; i < this._sprite.Length; i++)
		{
			this._cb[i].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref bgColor);
		}
	}

	/// <summary>
	/// Applies one step and returns count minus one when count is positive. For 0 or -1 it writes
	/// nothing and returns count unchanged, which is how the -1 marker survives the PRE_ phases.
	/// </summary>
	private int ChangeColor(int count)
	{
		if (count > 0)
		{
			this._now_color += this._chg_color;
			this._cb[0].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref this._now_color);
			this._now_side_color += this._chg_side_color;
			this._cb[1].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref this._now_side_color);
			this._now_shdw_color += this._chg_shdw_color;
			this._cb[2].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref this._now_shdw_color);
			count--;
		}
		return count;
	}

	/// <summary>
	/// Per-step RGB delta that reaches color from now_color in chg_count steps; the result's alpha
	/// stays 0. Example: r going from 0.5 to 1.0 over 10 steps gives 0.05 per step. The count must
	/// be above 0; Concave passes 1 when its own count is 0 or less.
	/// </summary>
	protected Color getChangeColor(Color color, Color now_color, int chg_count)
	{
		float d = 1f / (float)chg_count;
		return new Color
		{
			r = (color.r - now_color.r) * d,
			g = (color.g - now_color.g) * d,
			b = (color.b - now_color.b) * d
		};
	}

	/// <summary>
	/// Snaps all three layers to the given colours at once and clears the deltas, so no RGB fade
	/// carries on.
	/// </summary>
	protected void RestoreColor(Color color, Color side_color, Color shdw_color)
	{
		Color white = Color.white;
		this._cb[0].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref color);
		this._cb[1].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref side_color);
		this._cb[2].SetOverall(Library_SpriteStudio.KindColorOperation.MUL, ref shdw_color);
		this._now_color = color;
		this._chg_color = Color.black;
		this._now_side_color = side_color;
		this._chg_side_color = Color.black;
		this._now_shdw_color = shdw_color;
		this._chg_shdw_color = Color.black;
	}

	/// <summary>
	/// Picks animation indices from the surface's "run" animation: normal buttons use 0 for the
	/// surface, 2 for the shadow and a colour-dependent index for the side, while mini ones use 3,
	/// 4 and 5. Each call passes the same index in both of its index arguments.
	/// </summary>
	public void SetButtonAnimation(Table.eSIDE_COLOR side_color)
	{
		int no = Utils.AnimationNo(this._sprite[0], "run");
		if (!this._mini)
		{
			Utils.AnimationPlay(this._sprite[0], no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 0, "_start", 0);
			Utils.AnimationPlay(this._sprite[2], no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 2, "_start", 2);
			if (side_color == Table.eSIDE_COLOR.DARK_WHITE)
			{
				Utils.AnimationPlay(this._sprite[1], no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 1, "_start", 1);
				return;
			}
			if (side_color == Table.eSIDE_COLOR.RED)
			{
				Utils.AnimationPlay(this._sprite[1], no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 6, "_start", 6);
				return;
			}
			if (side_color == Table.eSIDE_COLOR.ORANGE)
			{
				Utils.AnimationPlay(this._sprite[1], no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 7, "_start", 7);
				return;
			}
		}
		else
		{
			Utils.AnimationPlay(this._sprite[0], no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 3, "_start", 3);
			Utils.AnimationPlay(this._sprite[1], no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 4, "_start", 4);
			Utils.AnimationPlay(this._sprite[2], no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 5, "_start", 5);
		}
	}

	/// <summary>
	/// Shows all three layers, sets their z to 0, 1 and 2 by slot, and enters PRE_CONVEX. The
	/// surface rises by offset while the shadow drops by offset and widens from 90% to 100%.
	/// Example: offset 10 with default y 0 for both gives targets 10 and -10.
	/// </summary>
	public void Convex(Color first_color, Color color, Color side_color, Color shdw_color, int chg_color_count, int offset, int speed)
	{
		int no = Utils.AnimationNo(this._sprite[0], "run");
		for (int i = 0; i < this._sprite.Length; i++)
		{
			this._sprite[i].HideSetForce(this._sprite[i].IDGetParts("parts"), false, false);
			this._sprite[i].transform.localPosition = new Vector3(this._sprite[i].transform.localPosition.x, this._sprite[i].transform.localPosition.y, (float)i);
		}
		// From idle, surface and side start at first_color: their deltas are zeroed before the
		// single ChangeColor(1) that writes them out.
		if (this._table_state == Table.eTABLE_STATE.NONE)
		{
			this._now_color = first_color;
			this._chg_color = Color.black;
			this._now_side_color = first_color;
			this._chg_side_color = Color.black;
			this.ChangeColor(1);
		}
		// Deltas are computed from the colours just set, so from idle the fade runs from
		// first_color.
		this._chg_shdw_color = this.getChangeColor(shdw_color, this._now_shdw_color, chg_color_count);
		this._chg_side_color = this.getChangeColor(side_color, this._now_side_color, chg_color_count);
		this._chg_color = this.getChangeColor(color, this._now_color, chg_color_count);
		this._chg_count = chg_color_count;
		this._chg_shape_speed = speed;
		this._target[0] = new Vector2(this._sprite_default_pos[0].x, this._sprite_default_pos[0].y + (float)offset);
		this._target[2] = new Vector2(this._sprite_default_pos[2].x, this._sprite_default_pos[2].y - (float)offset);
		// The shadow restarts at 90% of its default width on every call, even in mid-animation.
		this._sprite[2].transform.localScale = new Vector3(this._default_shadow_scale.x * 0.9f, this._default_shadow_scale.y, this._default_shadow_scale.z);
		this._target_shadow_scale = this._default_shadow_scale;
		this.ColliderSize(this._default_collider_size);
		this._table_state = Table.eTABLE_STATE.PRE_CONVEX;
	}

	/// <summary>
	/// Calls _concave first, which drops any rider and aims the layers at their default pose. From
	/// idle, only the surface colour is set to first_color before the deltas are computed.
	/// </summary>
	public virtual void Concave(Color first_color, Color color, Color side_color, Color shdw_color, int chg_color_count, int speed)
	{
		this._concave(speed);
		if (this._table_state == Table.eTABLE_STATE.NONE)
		{
			int no = Utils.AnimationNo(this._sprite[0], "run");
			for (int i = 0; i < this._sprite.Length; i++)
			{
				this._sprite[i].HideSetForce(this._sprite[i].IDGetParts("parts"), false, false);
				this._sprite[i].transform.localPosition = new Vector3(this._sprite[i].transform.localPosition.x, this._sprite[i].transform.localPosition.y, (float)i);
			}
			this._now_color = first_color;
			this._chg_color = Color.black;
			this.ChangeColor(1);
		}
		// A count of 0 or less means the colour snaps to its target once CONCAVE is reached (see
		// OnConcave).
		if (chg_color_count > 0)
		{
			this._chg_shdw_color = this.getChangeColor(shdw_color, this._now_shdw_color, chg_color_count);
			this._chg_side_color = this.getChangeColor(side_color, this._now_side_color, chg_color_count);
			this._chg_color = this.getChangeColor(color, this._now_color, chg_color_count);
			this._chg_count = chg_color_count;
		}
		else
		{
			this._chg_shdw_color = this.getChangeColor(shdw_color, this._now_shdw_color, 1);
			this._chg_side_color = this.getChangeColor(side_color, this._now_side_color, 1);
			this._chg_color = this.getChangeColor(color, this._now_color, 1);
			this._chg_count = -1;
		}
		this.ColliderSize(this._default_collider_size);
		this._table_state = Table.eTABLE_STATE.PRE_CONCAVE;
	}

	/// <summary>
	/// Lowers the button without a fade; the -1 count makes OnExit apply the background tint each
	/// tick. The collider is zeroed at once.
	/// </summary>
	public virtual void Exit(int speed)
	{
		this._concave(speed);
		this._chg_count = -1;
		this.ColliderSize(Vector2.zero);
		this._table_state = Table.eTABLE_STATE.EXIT;
	}

	/// <summary>
	/// Fades all three layers toward a single colour over 10 ticks while lowering.
	/// </summary>
	public virtual void Exit(Color color, int speed)
	{
		this._concave(speed);
		this._chg_shdw_color = this.getChangeColor(color, this._now_shdw_color, 10);
		this._chg_side_color = this.getChangeColor(color, this._now_side_color, 10);
		this._chg_color = this.getChangeColor(color, this._now_color, 10);
		this._chg_count = 10;
		this.ColliderSize(Vector2.zero);
		this._table_state = Table.eTABLE_STATE.EXIT;
	}

	/// <summary>
	/// Shared by Concave and both Exit overloads: drops any rider, then targets the default
	/// positions and a shadow at 90% x scale.
	/// </summary>
	private void _concave(int speed)
	{
		this.getOff();
		this._chg_shape_speed = speed;
		this._target[0] = this._sprite_default_pos[0];
		this._target[2] = this._sprite_default_pos[2];
		this._target_shadow_scale = new Vector3(this._default_shadow_scale.x * 0.9f, this._default_shadow_scale.y, this._default_shadow_scale.z);
	}

	/// <summary>
	/// Parents t to the surface sprite, so t moves with that layer as Run moves it.
	/// </summary>
	public void Puton(GameObject t)
	{
		t.transform.parent = this._sprite[0].transform;
	}

	/// <summary>
	/// Lays out digits least significant first: sprite[i] shows the i-th digit from the right, and
	/// zeros at or past the last digit are hidden. Example: 305 on four sprites shows 5, 0 and 3
	/// and hides slot 3. A value of 0 hides every slot, because slot 0 is already at the last
	/// digit.
	/// </summary>
	protected static void SetNumberAnimation(Script_SpriteStudio_Root[] sprite, int number)
	{
		int no = Utils.AnimationNo(sprite[0], "run");
		int num = number;
		int length = number.ToString().Length;
		for (int i = 0; i < sprite.Length; i++)
		{
			int num2 = num % 10;
			num /= 10;
			if (i >= length - 1 && num2 == 0)
			{
				sprite[i].HideSetForce(sprite[i].IDGetParts("parts"), true, false);
			}
			else
			{
				sprite[i].HideSetForce(sprite[i].IDGetParts("parts"), false, false);
				Utils.AnimationPlay(sprite[i], no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, num2, "_start", num2);
			}
		}
	}

	/// <summary>
	/// Only a value whose text is exactly two characters shows the tens digit on sprite_digit_2.
	/// Any other length, three digits included, hides it and shows only sec % 10. Example: 7 shows
	/// 7; 42 shows 4 and 2.
	/// </summary>
	protected static void SetSecAnimation(Script_SpriteStudio_Root sprite_digit_1, Script_SpriteStudio_Root sprite_digit_2, int sec)
	{
		int no = Utils.AnimationNo(sprite_digit_1, "run");
		if (sec.ToString().Length == 2)
		{
			sprite_digit_1.HideSetForce(sprite_digit_1.IDGetParts("root"), false, false);
			sprite_digit_2.HideSetForce(sprite_digit_2.IDGetParts("root"), false, false);
			Utils.AnimationPlay(sprite_digit_2, no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, sec / 10 % 10, "_start", sec / 10 % 10);
			Utils.AnimationPlay(sprite_digit_1, no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, sec % 10, "_start", sec % 10);
		}
		else
		{
			sprite_digit_1.HideSetForce(sprite_digit_1.IDGetParts("root"), false, false);
			sprite_digit_2.HideSetForce(sprite_digit_2.IDGetParts("root"), true, false);
			Utils.AnimationPlay(sprite_digit_1, no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, sec % 10, "_start", sec % 10);
		}
	}

	/// <summary>
	/// Like SetNumberAnimation, but every fourth slot (3, 7, …) shows index 10 as a separator and
	/// uses no digit; num3 counts separators and pushes the zero-hiding threshold back by one for
	/// each. Slot 0 still shows for 0. Example: 12345 on eight slots gives 5, 4, 3, separator, 2, 1
	/// and hides slots 6 and 7, while for 123 slot 3 is hidden rather than a separator.
	/// </summary>
	public static void SetDigitAnimation(Script_SpriteStudio_Root[] sprite, int number)
	{
		int no = Utils.AnimationNo(sprite[0], "run");
		int num = number;
		int length = number.ToString().Length;
		int num2 = 0;
		int num3 = 0;
		while (num2 < sprite.Length)
		{
			int num4 = num % 10;
			if (num2 == 0 && length == 1 && num4 == 0)
			{
				sprite[num2].HideSetForce(sprite[num2].IDGetParts("root"), false, false);
				Utils.AnimationPlay(sprite[num2], no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, num4, "_start", num4);
			}
			else if (num2 >= length + num3 - 1 && num4 == 0)
			{
				sprite[num2].HideSetForce(sprite[num2].IDGetParts("root"), true, false);
			}
			else if (num2 > 0 && (num2 + 1) % 4 == 0)
			{
				sprite[num2].HideSetForce(sprite[num2].IDGetParts("root"), false, false);
				Utils.AnimationPlay(sprite[num2], no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 10, "_start", 10);
				num3++;
			}
			else
			{
				sprite[num2].HideSetForce(sprite[num2].IDGetParts("root"), false, false);
				Utils.AnimationPlay(sprite[num2], no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, num4, "_start", num4);
				num /= 10;
			}
			num2++;
		}
	}

	/// <summary>
	/// Uses the 0–7 range; SetLockEndAnimation reuses it but passes 7 and -2f where this call
	/// passes 0 and 1f.
	/// </summary>
	protected static void SetLockAnimation(Script_SpriteStudio_Root sprite)
	{
		int no = Utils.AnimationNo(sprite, "run");
		Utils.AnimationPlay(sprite, no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 0, "_start", 7);
	}

	protected static void SetLockEndAnimation(Script_SpriteStudio_Root sprite)
	{
		int no = Utils.AnimationNo(sprite, "run");
		Utils.AnimationPlay(sprite, no, 1, 7, -2f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 0, "_start", 7);
	}

	/// <summary>
	/// Uses the 8–16 range, which follows the lock range.
	/// </summary>
	protected static void SetUnlockAnimation(Script_SpriteStudio_Root sprite)
	{
		int no = Utils.AnimationNo(sprite, "run");
		Utils.AnimationPlay(sprite, no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 8, "_start", 16);
	}

	/// <summary>
	/// Crown ranges are 17–24 for the first crown and 25–32 for the second; each End variant passes
	/// the range's last value with -10f instead of 0 and 1f.
	/// </summary>
	protected static void SetCrown1Animation(Script_SpriteStudio_Root sprite)
	{
		int no = Utils.AnimationNo(sprite, "run");
		Utils.AnimationPlay(sprite, no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 17, "_start", 24);
	}

	protected static void SetCrown1EndAnimation(Script_SpriteStudio_Root sprite)
	{
		int no = Utils.AnimationNo(sprite, "run");
		Utils.AnimationPlay(sprite, no, 1, 24, -10f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 17, "_start", 24);
	}

	protected static void SetCrown2Animation(Script_SpriteStudio_Root sprite)
	{
		int no = Utils.AnimationNo(sprite, "run");
		Utils.AnimationPlay(sprite, no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 25, "_start", 32);
	}

	protected static void SetCrown2EndAnimation(Script_SpriteStudio_Root sprite)
	{
		int no = Utils.AnimationNo(sprite, "run");
		Utils.AnimationPlay(sprite, no, 1, 32, -10f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 25, "_start", 32);
	}

	/// <summary>
	/// Chooses a per-language animation by name, then plays index text_id; for example, language
	/// index 1 gives "run_ja".
	/// </summary>
	public static void SetTextAnimation(Script_SpriteStudio_Root sprite, int text_id, Data.eLANG lang)
	{
		int no = Utils.AnimationNo(sprite, "run" + Table._gLANG[(int)lang]);
		Utils.AnimationPlay(sprite, no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, text_id, "_start", text_id);
	}

	/// <summary>
	/// The index is 11 + token, plus lang * 2 for SEC and TIMES, so each language owns one
	/// SEC/TIMES pair. Example: HEART is 11 and SLASH 12; SEC and TIMES are 13 and 14 at language
	/// 0, and 15 and 16 at language 1.
	/// </summary>
	public static void SetTokenAnimation(Script_SpriteStudio_Root sprite, Table.eNUMBER_TOKEN token, Data.eLANG lang)
	{
		int no = Utils.AnimationNo(sprite, "run");
		int num = 0;
		if (token == Table.eNUMBER_TOKEN.SEC || token == Table.eNUMBER_TOKEN.TIMES)
		{
			num = (int)lang * 2;
		}
		Utils.AnimationPlay(sprite, no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 11 + (int)token + num, "_start", 11 + (int)token + num);
	}

	/// <summary>
	/// The level-up helpers use ranges 0–24, 33–43 and 44–54, passing 2.5f or 1.5f where the other
	/// helpers pass 1f.
	/// </summary>
	protected static void SetLevelupAnimation(Script_SpriteStudio_Root sprite)
	{
		int no = Utils.AnimationNo(sprite, "run");
		Utils.AnimationPlay(sprite, no, 1, 0, 2.5f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 0, "_start", 24);
	}

	protected static void SetLevelupCrown1Animation(Script_SpriteStudio_Root sprite)
	{
		int no = Utils.AnimationNo(sprite, "run");
		Utils.AnimationPlay(sprite, no, 1, 0, 1.5f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 33, "_start", 43);
	}

	protected static void SetLevelupCrown2Animation(Script_SpriteStudio_Root sprite)
	{
		int no = Utils.AnimationNo(sprite, "run");
		Utils.AnimationPlay(sprite, no, 1, 0, 1.5f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 44, "_start", 54);
	}

	/// <summary>
	/// CIRCLE_SIZE_L gives index 4 and CIRCLE_SIZE_S index 5.
	/// </summary>
	public static void SetCircleAnimation(Script_SpriteStudio_Root sprite, int size)
	{
		int no = Utils.AnimationNo(sprite, "run");
		Utils.AnimationPlay(sprite, no, 1, 0, 1f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, 4 + size, "_start", 4 + size);
	}

	/// <summary>
	/// If something is riding this button, tells it, as a LittlePig, to get off before the rider
	/// state is reset; this runs at the start of every lowering or exit.
	/// </summary>
	private void getOff()
	{
        if (this._geton_obj != null)
        {
            LittlePig o = (LittlePig)(object)this._geton_obj;
            o.GetOffButton(this);
        }
		this.InitPlayfulObj();
	}

	/// <summary>
	/// Reports the surface sprite's position rather than this object's, so the result follows the
	/// raised pose.
	/// </summary>
	public override Vector3 LocalPosition()
	{
		return Utils.InverseToLocalPosition(this._sprite[0].transform.position);
	}

	/// <summary>
	/// Builds an edge point from the surface sprite's local position plus the LOOKIN_POS entry for
	/// dir, then converts it through this transform and Utils.InverseToLocalPosition. pos moves
	/// onto that edge only when it lies below it (upward), right of it (LEFT side), left of it
	/// (other side) or above it (downward). Vector2.zero means no adjustment, or a dir outside the
	/// listed groups.
	/// </summary>
	public Vector2 CanLookinPos(ExObject.eDIR dir, ExObject.eSIDE side, Vector2 pos)
	{
		Vector2 a = this.LOOKIN_POS[(int)dir];
		if (dir == ExObject.eDIR.UPWARD || dir == ExObject.eDIR.DIAGONAL_UPWARD)
		{
			Vector2 vector = new Vector2(this._sprite[0].transform.localPosition.x, this._sprite[0].transform.localPosition.y + a.y);
			vector = Utils.InverseToLocalPosition(base.transform.TransformPoint(vector));
			if (vector.y > pos.y)
			{
				return new Vector2(pos.x, vector.y);
			}
		}
		else if (dir == ExObject.eDIR.HORIZONTAL || dir == ExObject.eDIR.DIAGONAL_DOWNWARD || dir == ExObject.eDIR.HORIZONTAL_UPWARD)
		{
			if (side == ExObject.eSIDE.LEFT)
			{
				Vector2 vector2 = new Vector2(this._sprite[0].transform.localPosition.x - a.x, this._sprite[0].transform.localPosition.y);
				vector2 = Utils.InverseToLocalPosition(base.transform.TransformPoint(vector2));
				if (pos.x > vector2.x)
				{
					return new Vector2(vector2.x, pos.y);
				}
			}
			else
			{
				Vector2 vector3 = new Vector2(this._sprite[0].transform.localPosition.x + a.x, this._sprite[0].transform.localPosition.y);
				vector3 = Utils.InverseToLocalPosition(base.transform.TransformPoint(vector3));
				if (pos.x < vector3.x)
				{
					return new Vector2(vector3.x, pos.y);
				}
			}
		}
		else if (dir == ExObject.eDIR.DOWNWARD || dir == ExObject.eDIR.DOWNWARD_SIDE)
		{
			Vector2 vector4 = new Vector2(this._sprite[0].transform.localPosition.x, this._sprite[0].transform.localPosition.y + a.y);
			vector4 = Utils.InverseToLocalPosition(base.transform.TransformPoint(vector4));
			if (vector4.y < pos.y)
			{
				return new Vector2(pos.x, vector4.y);
			}
		}
		return Vector2.zero;
	}

	/// <summary>
	/// Does nothing when there is no BoxCollider2D; ColliderOffset behaves the same way.
	/// </summary>
	private void ColliderSize(Vector2 size)
	{
		if (this._box_collider != null)
		{
			this._box_collider.size = size;
		}
	}

	private void ColliderOffset(Vector2 offset)
	{
		if (this._box_collider != null)
		{
			this._box_collider.offset = offset;
		}
	}
}
