/*
 * Implements a duck on top of Chick, as the hen and her chicks are: it finds its own slot among
 * the scene objects Duck_1 to Duck_6, and Duck_1, the mother duck, leads the others. Init returns
 * the slot as chick_no, which SetSpriteStudio and InitGeneralTarget consume; no becomes NO_DUCK
 * plus the slot, so Chick's layer mask, play positions, food and collision code tell ducks from
 * chicks by no. The mother duck is drawn in two copies like the hen (body and legs, each hiding
 * the other's parts), has feelings, a food of her own and the duck voice; the ducklings have a
 * single body copy and the duckling voice. Chick's FixedUpdate runs it.
 */
using UnityEngine;

public class Duck : Chick
{
	/// <summary>
	/// Sizes _chicks and bounds the name search: Duck_1 through Duck_6.
	/// </summary>
	public const int DUCK_MAX = 6;

	protected override int Init()
	{
		_chicks = new Chick[DUCK_MAX];
		GameObject obj;
		// Every duck except Duck_1 follows Duck_1.
		if( this.gameObject.name != "Duck_1" )
		{
			obj = GameObject.Find("Character/Camera/View/Duck_1");
			if( obj != null )
			{
				_leader = obj.GetComponent<Chick>();
			}
		}

		int chick_no = 0;
		for( int i=0; i<DUCK_MAX; i++ )
		{
			obj = GameObject.Find("Character/Camera/View/Duck_" + (i+1));
			if( obj != null )
			{
				_chicks[i] = obj.GetComponent<Chick>();
				if( obj.name == this.gameObject.name )
				{
					chick_no = i;
					break;
				}
			}
		}

		_collider = transform.Find("collider").gameObject.GetComponent<CircleCollider2D>();
		_default_collider_radius = _collider.radius;

		return chick_no;
	}

	protected override void SetSpriteStudio(int chick_no)
	{
		_gSON_TYPE = Data.eSON.DUCK;
		if( chick_no == 0 )
		{
			// アヒル
			SetDataID(DataStatus.ID_DUCK, 2, 1, 3, -1, 5, 6);
			SLEEP_LV = 5;
			FOOD_LV = 6;
			SE_LV = 4;

			_body = Utils.GetChildSpriteStudioRoot(gameObject, "body/duck");
			_legs = Utils.GetChildSpriteStudioRoot(gameObject, "legs/duck");
			_shadow = Utils.GetChildSpriteStudioRoot(gameObject, "duck_shadow");
			_feelings = GetComponent<Feelings>();
			_feelings.Init(transform.Find("body/duck/body/neck/head/beak").gameObject, null);

			_clip_voice = (AudioClip)Resources.Load("se/duck");
			_need_avoid_behavior = true;
			HOLE_SIZE = 0.5f;
			_expect_food = Data.eFOOD_TYPE.NONE;
			if( d.stomach[(int)_gSON_TYPE] == 0 )
			{
				_expect_food = ExpectFood();
			}
		}
		else
		{
			// アヒルヒナ
			SetDataID(DataStatus.ID_DUCK_CHICK, 2, 1, 3, -1, 5, -1);
			SLEEP_LV = 5;
			SE_LV = 4;

			_body = Utils.GetChildSpriteStudioRoot(gameObject, "body/duck_chick");
			_shadow = Utils.GetChildSpriteStudioRoot(gameObject, "duck_shadow");
			_clip_voice = (AudioClip)Resources.Load("se/duck_chick");
			_need_avoid_behavior = false;
			HOLE_SIZE = 0.2f;
			_expect_food = Data.eFOOD_TYPE.NONE;
		}
		CreateFaceTable(eFACE_TABLE.STAY);
		CreateFaceTable(eFACE_TABLE.WALK);

		_shadow.transform.localPosition = new Vector3(_shadow.transform.localPosition.x, _shadow.transform.localPosition.y, 1000);
		_cb_shadow = _shadow.DataGetColorBlendOverwrite();

		ChangeTab(PigManager.eTAB.MODE_1);
		HideSetForce(true);
		if( chick_no == 0 )
		{
			PartsInActive();
		}
	}

	/// <summary>
	/// The mother duck's body copy hides her legs and her legs copy hides the rest, as the hen's
	/// do; Chick's FixedUpdate does the part hiding only for the hen, so it is done here.
	/// </summary>
	protected override void PartsInActive()
	{
		_body.transform.Find("body/duck_legs_L").gameObject.SetActive(false);
		_body.transform.Find("body/duck_legs_R").gameObject.SetActive(false);
		_legs.transform.Find("body/neck").gameObject.SetActive(false);

		_body.HideSetForce(_body.IDGetParts("duck_legs_L"), true, false);
		_body.HideSetForce(_body.IDGetParts("duck_legs_R"), true, false);
		_legs.HideSetForce(_legs.IDGetParts("body"), true, true);
		_legs.HideSetForce(_legs.IDGetParts("duck_legs_L"), false, false);
		_legs.HideSetForce(_legs.IDGetParts("duck_legs_R"), false, false);
	}

	protected override void InitGeneralTarget(int chick_no)
	{
		// Duck_1 gets 17 and Duck_6 gets 22.
		no = NO_DUCK + chick_no;
	}
}
