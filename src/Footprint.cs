/*
 * Leaves winter footprints behind its ExObject, using a pool of child sprites named foot_print.
 * Every 30 Update calls, one print is taken from _unused, placed at the owner's position under the
 * owner's parent, and played for the owner's direction. Five calls into each cycle, prints whose
 * animation has ended go back to _unused under the owner. The sprites are hidden on the first
 * Update rather than in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Footprint : MonoBehaviour
{
    Data d;
    ExObject _self;
    Transform _view;
    int _animation_offset;
    Vector2 _default_scale;
    bool _init_sprite_studio;
    ArrayList _used = new ArrayList();
    ArrayList _unused = new ArrayList();
    int _count;
    // Use this for initialization
    void Start()
    {
        d = GameObject.Find("Manager").GetComponent<Data>();
        _self = GetComponent<ExObject>();
        _view = transform.parent;

        // GetComponentInChildren also searches the object itself, so this is the object's own
        // transform and the loop visits its direct children.
        Transform way_point = gameObject.GetComponentInChildren<Transform>();
        foreach (Transform child in way_point)
        {
            if (child.gameObject.name == "foot_print")
            {
                _default_scale = child.gameObject.transform.localScale;
                _unused.Add(Library_SpriteStudio.Utility.Parts.RootGetChild(child.gameObject));
            }
        }
    }

    void InitSpriteStudio()
    {
        // Sets the animation frame base: 35 when no is 10, 70 for penguins, otherwise 0.
        if(_self.no == 10)
        {
            _animation_offset = 35;
        }
        else if(_self.IsPenguin())
        {
            _animation_offset = 70;
        }

        _init_sprite_studio = true;
        for (int i = 0, num = _unused.Count; i < num; i++)
        {
            Script_SpriteStudio_Root sprite = (Script_SpriteStudio_Root)_unused[i];
            sprite.HideSetForce(0, true, true);
            sprite.gameObject.SetActive(false);
        }

    }
    // Update is called once per frame
    void Update()
    {
        if (_init_sprite_studio == false)
        {
            InitSpriteStudio();
            return;
        }

        // _count runs from 1 to 30: prints are erased at 5, and at 30 a print is stamped and the
        // count restarts.
        _count++;
        if (_count == 30)
        {
            SetFootPrint();
            _count = 0;
        }
        else if (_count == 5)
        {
            EraseFootPrint();
        }
    }

    void SetFootPrint()
    {
        if (_self.running == false) return;
        if (d.season != Data.eSEASON.WINTER) return;
        // Within winter, prints are left only while season_cycle is above 250 or negative.
        if (d.season_cycle <= 250 && d.season_cycle >= 0) return;
  
		if(_unused.Count == 0) return;
        if(_self._state == ExObject.eSTATE.SLEEP) return;
        if(_self.no == 10 && _self._state == ExObject.eSTATE.FEED) return;

        if(Pig.Tag(ExObject.eSTAY.TAG_LOOKIN, _self._stay_state)) return;

		Script_SpriteStudio_Root sprite = (Script_SpriteStudio_Root)_unused[0];
        if (sprite.gameObject.activeInHierarchy == false)
        {
            sprite.gameObject.SetActive(true);
        }

		sprite.transform.localScale = _default_scale;
        sprite.transform.parent = _view;
        sprite.transform.localPosition = new Vector3(_self.transform.localPosition.x, _self.transform.localPosition.y, 2000f);
        Utils.TurnTo(_self._side, sprite.transform);
        sprite.HideSetForce(0, false, true);
        SetFootPrintAnimation(sprite, _self._direction);
        _unused.Remove(sprite);
        _used.Add(sprite);
    }
    void EraseFootPrint()
    {
        if (_used.Count == 0) return;

        for(int i=_used.Count-1;i>=0;i--)
        {
            Script_SpriteStudio_Root sprite = (Script_SpriteStudio_Root)_used[i];
            if (sprite.AnimationCheckPlay() == false)
            {
                _used.Remove(sprite);
                _unused.Add(sprite);
                // A returned print goes back under the owner at its origin, hidden. Outside winter
                // it is deactivated as well.
                sprite.transform.parent = _self.transform;
                sprite.transform.localPosition = new Vector3(0, 0, 0);
                sprite.HideSetForce(0, true, true);
                if (d.season != Data.eSEASON.WINTER)
                {
                    sprite.gameObject.SetActive(false);
                }
            }
        }
    }


    void SetFootPrintAnimation(Script_SpriteStudio_Root sprite, ExObject.eDIR dir)
    {
        int anim = Utils.AnimationNo(sprite, "run");
        // Each direction has 5 frames after the base, so a penguin facing direction 2 plays frames
        // 80 to 84.
        int animsta_num = _animation_offset + 5 * (int)dir;
        int animend_num = animsta_num + 4;
        Utils.AnimationPlay(sprite, anim, 1, 0, 0.2f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE
            , null, animsta_num, "_start", animend_num);

    }
}
