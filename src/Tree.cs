/*
 * Seasonal tree that shows and hides a tree by playing part of its "run" animation forward and
 * then backward. Start records the home position, hides the sprite and deactivates the object.
 * StartLeaf and StartTree activate it, place it, turn it to face a side and play the season's
 * frames; StartLeaf keeps the "tree" part hidden and StartTree shows it. EndTree plays the same
 * frames backward. When that playback ends, Update hides the object, deactivates it and puts it
 * back at its home position.
 */
using UnityEngine;
using Library_SpriteStudio.Utility;

public class Tree : ExObject
{
    public enum eTREE_STATE
    {
        NONE = -1,
        START = 0,
        NORMAL = 1,
        END = 2,
    }

    public const int TREE_MAX = 6;

    private ZOrderManager _zoder;
    private Script_SpriteStudio_Root _sprite_front;
    public eTREE_STATE _tree_state = eTREE_STATE.NONE;
    private Data.eSEASON _season;

    void Start()
    {
        // The ExObject number and the home position are set here, and the home position is
        // restored at the end of the END state.
        no = 71;
        _default_pos = transform.localPosition;

        _sprite_front = Utils.GetChildSpriteStudioRoot(gameObject, "front/tree");

        //表示を消しておく
        _sprite_front.HideSetForce(_sprite_front.IDGetParts("root"), true, true);

        gameObject.SetActive(false);
    }

    public void StartLeaf(Data.eSEASON season, Vector3 pos, eSIDE side)
    {
        // A tree that is still starting ignores the call, so its position and season stay
        // unchanged until it reaches NORMAL.
        if (_tree_state == eTREE_STATE.START)
        {
            return;
        }

        gameObject.SetActive(true);

        _tree_state = eTREE_STATE.START;

        _season = season;

        transform.localPosition = pos;

        Utils.TurnTo(side, transform);

        //表示する
        _sprite_front.HideSetForce(_sprite_front.IDGetParts("root"), false, true);

        //木は非表示
        _sprite_front.HideSetForce(_sprite_front.IDGetParts("tree"), true, false);

        SetupAnimation(_sprite_front, season, 1.0f);

        running = true;
    }

    public void StartTree(Data.eSEASON season, Vector3 pos, eSIDE side)
    {
        if (_tree_state == eTREE_STATE.START)
        {
            return;
        }

        gameObject.SetActive(true);

        _tree_state = eTREE_STATE.START;

        _season = season;

        transform.localPosition = pos;

        Utils.TurnTo(side, transform);

        //表示する
        _sprite_front.HideSetForce(_sprite_front.IDGetParts("root"), false, true);

        _sprite_front.HideSetForce(_sprite_front.IDGetParts("tree"), false, false);

        SetupAnimation(_sprite_front, season, 1.0f);

        running = true;
    }

    public void EndTree()
    {
        // A second EndTree call does not restart the reverse playback. The season stored at start
        // chooses the frames.
        if (_tree_state != eTREE_STATE.END)
        {
            _tree_state = eTREE_STATE.END;

            SetupAnimation(_sprite_front, _season, -1.0f);
        }
    }

    void Update()
    {
        if (!running)
        {
            return;
        }

        if (_tree_state == eTREE_STATE.START)
        {
            if (!_sprite_front.AnimationCheckPlay())
            {
                _tree_state = eTREE_STATE.NORMAL;
            }
        }
        else if(_tree_state == eTREE_STATE.END)
        {
            if (!_sprite_front.AnimationCheckPlay())
            {
                // The reset happens only after the reverse animation has stopped. After that,
                // running is false and Update returns early until the next start call.
                _tree_state = eTREE_STATE.NONE;

                transform.localPosition = _default_pos;

                _sprite_front.HideSetForce(_sprite_front.IDGetParts("root"), true, true);

                running = false;

                gameObject.SetActive(false);
            }
        }
    }

    private void SetupAnimation(Script_SpriteStudio_Root sprite, Data.eSEASON season, float speed)
    {
        int no = Utils.AnimationNo(sprite, "run");

        // Example: autumn plays frames 13 to 21, and any other season plays frames 0 to 8. The
        // sign of the speed sets the direction.
        int start_frame = 0;
        if(season == Data.eSEASON.AUTUMN)
        {
            start_frame = 13;
        }
        int end_frame = start_frame + 8;
        Utils.AnimationPlay(sprite, no, 1, 0, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", end_frame);
    }

    private void SetFrontAnimation(Script_SpriteStudio_Root sprite, Data.eSEASON season)
    {
        int no = Utils.AnimationNo(sprite, "run");

        // Start and end frames are equal, so the sprite holds one frame: 9, or 21 in autumn.
        int start_frame = 9;
        if (season == Data.eSEASON.AUTUMN)
        {
            start_frame = 21;
        }
        Utils.AnimationPlay(sprite, no, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", start_frame);
    }

    private void SetBackAnimation(Script_SpriteStudio_Root sprite, Data.eSEASON season)
    {
        int no = Utils.AnimationNo(sprite, "run");

        // This also holds a single frame: 11, or 23 in autumn.
        int start_frame = 11;
        if (season == Data.eSEASON.AUTUMN)
        {
            start_frame = 23;
        }
        Utils.AnimationPlay(sprite, no, 1, 0, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, start_frame, "_start", start_frame);
    }
}
