/*
 * Lists the states a piglet passes through while feeding, entering a box and rolling. The two
 * multi-step rolling sequences each carry their own tag bit above their step bits.
 */
using UnityEngine;

public partial class LittlePig : Pig
{
    public enum eFEED_STATE
    {
        NONE,       //食事中ではない.
        GOTO_BOOBS, //食事へ(オッパイへ向かって行く)
        START_FEED, //食事
        FEEDING,    //食事中(オッパイ吸って飲んでる状態)
        PUSHED,     //食事中止(押された)
        MAX
    }

    public enum eENTER_STATE
    {
        NONE,       //箱に入っていない
        ENTER,      //箱に入る
        EXIT,       //箱から出る
    }

    public enum eROLLING_STATE
    {
        NONE = 0,

        ROLLING        = 0x00000001,
        CLOUCHY_START = (TAG_CLOUCHY    | 0x00000001),
        CLOUCHY_END   = (TAG_CLOUCHY    | 0x00000002),

        ROLLING_LONGER_START = (TAG_ROLLING_LONGER | 0x00000001),
        ROLLING_LONGER = (TAG_ROLLING_LONGER | 0x00000002),
        ROLLING_LONGER_END = (TAG_ROLLING_LONGER | 0x00000004),

        /// <summary>
        /// Tag bits sit above the step bits, so CLOUCHY_END is 0x1000 | 0x2 = 0x1002. Plain ROLLING
        /// (0x1) carries no tag.
        /// </summary>
        TAG_CLOUCHY = 0x00001000,
        TAG_ROLLING_LONGER = 0x00002000,
    };
}
