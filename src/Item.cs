/*
 * Item is a GenericTarget that can be a cup or a hat. Start looks up scene objects, makes it a cup
 * and initialises its GenericTarget. Update pushes the item away from the parent pig while they
 * touch and sets its z from ZOrderManager. The trigger overrides keep the contact flags that
 * Update reads.
 */
using UnityEngine;
using System.Collections;

public class Item : GenericTarget {
  public enum eITEM_TYPE {
    NONE = -1,
    CUP,
    HAT,
  }

  public eITEM_TYPE _item_type = eITEM_TYPE.NONE;

  /// <summary>
  /// List handed to GenericTarget.Init along with the layer and the numeric settings.
  /// </summary>
  ArrayList _collider_gt_list = new ArrayList();

  ZOrderManager _zoder;
  Script_SpriteStudio_Root _sprite;

  AreaLimit _area_limit_l_top;
  AreaLimit _area_limit_r_btm;

  ParentPig _parent_pig;
  GenericTarget _gt;

  // Use this for initialization
  void Start () {
    _sprite = Utils.GetChildSpriteStudioRoot(gameObject, "item");
    // Puts the item sprite at a fixed local z of -450 within the item.
    _sprite.transform.localPosition = new Vector3(_sprite.transform.localPosition.x, _sprite.transform.localPosition.y, -450f);

    _zoder = GameObject.Find("Character").GetComponent<ZOrderManager>();

    _area_limit_l_top = GameObject.Find("Character/Camera/View/AREA_LIMIT_L_TOP").GetComponent<AreaLimit>();
    _area_limit_r_btm = GameObject.Find("Character/Camera/View/AREA_LIMIT_R_BOTTOM").GetComponent<AreaLimit>();
    GameObject go = GameObject.Find("Character/Camera/View/ParentPig");
    // The parent pig object may be absent, in which case _parent_pig stays null.
    if (go != null)
      _parent_pig = go.GetComponent<ParentPig>();
    SetItem(eITEM_TYPE.CUP);

    _gt = GetComponent<GenericTarget>();
    _gt.Init(LayerMask.NameToLayer("TARGET"), 80, _collider_gt_list, 67, 4);
  }

  public void SetItem(eITEM_TYPE type) {
    _item_type = type;
    // Requires a child named "collider" with both a GenericCollider and a CircleCollider2D.
    GameObject col = transform.Find ("collider").gameObject;
    GenericCollider gc = col.GetComponent <GenericCollider> ();
    gc.Init (this);
    CircleCollider2D cc = col.GetComponent <CircleCollider2D> ();
    switch (_item_type) {
    case eITEM_TYPE.CUP:
			cc.offset= new Vector2 (0f, 0f);
			cc.radius = 400f;
      break;
    case eITEM_TYPE.HAT:
      // HAT changes only the radius; the offset stays as it was.
      cc.radius = 40f;
      break;
    }
    // Setting any type also marks the item running, which turns on Update.
    running = true;
  }

  void Update () {
    if (running) {
      // 親豚とぶつかってたらずらす
      if (_parent_collision) {
        // Moves 0.5 units per frame directly away from the pig; a pig at (10,0) and an item at
        // (0,0) move the item to (-0.5,0).
        Vector2 diff = _parent_pig.transform.localPosition - transform.localPosition;
        transform.localPosition = new Vector3(transform.localPosition.x - diff.normalized.x * 0.5f, transform.localPosition.y - diff.normalized.y * 0.5f, transform.localPosition.z);
      }
      // z is taken from the ZOrderManager table at this item's number, every frame.
      transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _zoder._z_pos[no]);
    }
  }

  public override void OnGenericTriggerEnter2D(Collider2D other) {
    GameObject go = other.transform.parent.gameObject;
    Pig pig = go.GetComponent<Pig>();
    // Only a Pig numbered 10 sets the flags; the collider name picks the body, left or right flag.
    if (pig != null && pig.no == 10) {
      if (other.gameObject.name == "collider") {
        _parent_collision = true;
      }
      else if (other.gameObject.name == "collider_L") {
        _from_front = true;
      }
      else if (other.gameObject.name == "collider_R") {
        _from_back = true;
      }
    }
  }

  public override void OnGenericTriggerExit2D(Collider2D other) {
    GameObject go = other.transform.parent.gameObject;
    Pig pig = go.GetComponent<Pig>();
    // Flags are cleared for any Pig parent, whatever its number.
    if (pig != null) {
      if (other.gameObject.name == "collider") {
        _parent_collision = false;
      }
      else if (other.gameObject.name == "collider_L") {
        _from_front = false;
      }
      else if (other.gameObject.name == "collider_R") {
        _from_back = false;
      }
    }
  }
}
