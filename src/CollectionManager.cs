/*
 * Runs a collection screen of ten pedestals, each carrying its own present box. Start finds the
 * children Pedestal_1 to Pedestal_10 and the PresentBox under each, and the first FixedUpdate runs
 * Init to seat every box on its pedestal. Appear raises all pedestals and boxes, and Exit sends
 * Exit to each and runs Init again. A touch on a pedestal or its box flips that pedestal between
 * concave and convex, but only when Data.present_box holds 1 at that pedestal's index.
 * ValidPedestalPos picks the nearest usable box or pedestal for a pig.
 */
using UnityEngine;

public class CollectionManager : TabManager
{
    /// <summary>
    /// Set true by Appear and false by Exit; FixedUpdate checks it after the one-time Init.
    /// </summary>
    bool running;

    void Start()
    {
        d = GameObject.Find("Manager").GetComponent<Data>();
        _pm = GameObject.Find("Character").GetComponent<PigManager>();

        // 台座とプレゼントボックス
        for (int no = 0; no < _pedestal.Length; no++)
        {
            // Child names count from 1, so index no maps to Pedestal_(no+1), while _serial keeps
            // the zero-based index that TouchButton uses to read present_box.
            _pedestal[no] = transform.Find("Pedestal_" + (no+1)).gameObject.GetComponent<TableMini>();
            _pedestal[no]._serial = no;
            _pedestal[no].SetNotification(this);
            _pedestal[no].RequestFoundation();  // 足場だけは最初から指定し、他はEnter(spawn)かTouchButton（プレゼントボックスタッチ）で登場する
            _box[no] = _pedestal[no].transform.Find("PresentBox").gameObject.GetComponent<PresentBox>();
            _box[no].SetNotification(this);
        }

        // アニメーション
        _sprite_text = Utils.GetChildSpriteStudioRoot(this.gameObject, "collection_text");
        _sprite_text.transform.localPosition = new Vector3(_sprite_text.transform.localPosition.x, _sprite_text.transform.localPosition.y, 4000f);
        
        // SE
        AudioSource[] audios = GetComponents<AudioSource>();
        // At least two AudioSource components are needed on this object, in this order: the first
        // is kept as the concave sound and the second as the convex one. With fewer than two, this
        // throws IndexOutOfRangeException.
        _audio_b_concave = audios[0];
        _audio_b_convex = audios[1];

        _gCOMPLETE_NOTIFY = 0;
        // Seeded with every pedestal plus every box, 10 + 10 = 20. Appear resets it to 0 and Exit
        // sets it back to 20.
        _gCOMLETE_INIT_COUNT = _pedestal.Length + _box.Length;
    }

    // 強制初期化
    void Init()
    {
        // アニメーション
        SetText();
        _sprite_text.AnimationStop();
        // Hides the "parts" part; Appear passes false to show it again.
        _sprite_text.HideSetForce(_sprite_text.IDGetParts("parts"), true, false);

        for (int no = 0; no < _pedestal.Length; no++)
        {
            // Puts each box back on the pedestal with the same index, so the two arrays stay
            // paired.
            _pedestal[no].Puton(_box[no].gameObject);
            // Integer division groups the pedestals by five: indexes 0–4 get 76 and indexes 5–9
            // get 77. The box then copies its pedestal's value.
            _pedestal[no].no = 76 + no / 5;
            _pedestal[no]._type = Table.eBUTTON.COLLECTION;
            _box[no].no = _pedestal[no].no;
        }
    }

    void SetText()
    {
        // d.lang is passed as an int, so the text needs Data's language to be set before Init or
        // Appear runs.
        int n = Utils.AnimationNo(_sprite_text, "run");
        Utils.AnimationPlay(_sprite_text, n, 1, 0
            , 1f
            , Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, null, (int)d.lang, "_start", (int)d.lang);
    }

    void FixedUpdate()
    {
        // Init runs only once, on the first FixedUpdate, after Start has filled _pedestal and
        // _box.
        if (_initial == false)
        {
            Init();
            _initial = true;
        }

        if (!running) return;
    }

    // Call from PigManager.Appear()
    public override void Appear()
    {
        gameObject.SetActive(true);

        _gCOMLETE_INIT_COUNT = 0;
        _gCOMPLETE_NOTIFY = 0;
        for (int i = 0; i < _pedestal.Length; i++) // まずは無条件ですべての台座を表示する
        {
            _pedestal[i].Convex(_pm.GetBgColor(), Table.COLOR_COLLECTION_PEDESTAL, Table.COLOR_COLLECTION_PEDESTAL_SIDE, Table.COLOR_COLLECTION_SHADOW, 20, 8, 10);
            _pedestal[i].SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);
            _pedestal[i].running = true;
            _box[i].SetPedestal(_pedestal[i]);
            // The loop index also serves as the eBOX value, so pedestal i carries box T(i+1),
            // matching the present_box index that TouchButton checks through _serial.
            _box[i].Appear((Data.eBOX)i, new Vector2(-1, 3), 0);
        }

        _sprite_text.HideSetForce(_sprite_text.IDGetParts("parts"), false, false);
        SetText();

        running = true;
    }

    // 全体終了の'開始'をコールするまで
    public override void Exit()
    {
        _gCOMLETE_INIT_COUNT = _pedestal.Length + _box.Length;
        for (int i = 0; i < _pedestal.Length; i++)
        {
            _pedestal[i].Exit(100);
            _box[i].Exit();
        }

        // Re-seats every box and stops the text animation, so the next Appear starts from the same
        // layout.
        Init();
        running = false;
    }

    // ボタンのタッチ
    public override void TouchButton(ExObject ex, Vector2 position)
    {
        // Precondition: ex carries either a TableMini or a PresentBox. A box is redirected to the
        // pedestal it reports through _pedestal.
        TableMini t = ex.GetComponent<TableMini>();
        if( t == null) // プレゼントボックスが返ってきた場合はその親であるpedastalに切り替える
        {
            PresentBox b = ex.GetComponent<PresentBox>();
            t = b._pedestal;
        }

        // The pedestal's _serial doubles as the box index, and 1 equals Data.ON.
        if (d.present_box[t._serial] != 1) return; // プレゼントボックスが閉まっていたら無視する 

        // CONVEX or NONE goes down to concave, and CONCAVE or PRE_CONCAVE comes back up to convex.
        // Any other state leaves the pedestal unchanged and plays no sound.
        if (t._table_state == Table.eTABLE_STATE.CONVEX || t._table_state == Table.eTABLE_STATE.NONE) // プレゼントボックスを開ける
        {
            t.Concave(Table.COLOR_COLLECTION_PEDESTAL, Table.COLOR_COLLECTION_PEDESTAL, Table.COLOR_COLLECTION_PEDESTAL_SIDE, Table.COLOR_COLLECTION_SHADOW, 0, 20);
            t.SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);
            AudioButtonConcave();
        }
        else
        if (t._table_state == Table.eTABLE_STATE.CONCAVE || t._table_state == Table.eTABLE_STATE.PRE_CONCAVE) // プレゼントボックスを閉じる
        {
            t.Convex(Table.COLOR_COLLECTION_PEDESTAL, Table.COLOR_COLLECTION_PEDESTAL, Table.COLOR_COLLECTION_PEDESTAL_SIDE, Table.COLOR_COLLECTION_SHADOW, 20, 8, 10);
            t.SetButtonAnimation(Table.eSIDE_COLOR.DARK_WHITE);
            AudioButtonConvex();
        }
    }

    // 指定の番号のpedestalの座標を返す
    public Vector2 PedestalPos(int no)
    {
        // no must be 0–9. The result is in the same converted space that ValidPedestalPos measures
        // against.
        return Utils.InverseToLocalPosition(_pedestal[no].transform.position);
    }

    // 指定のpig位置から近い空いているpedestalを返す
    public Vector2 ValidPedestalPos(LittlePig pig)
    {
        // Runs in two passes. The first finds the nearest box in NORMAL state whose pedestal is
        // CONCAVE. Only if that finds nothing does the second find the nearest CONVEX pedestal.
        // Distance uses the pig's localPosition reduced to x and y.
        float min = float.MaxValue;
        Vector2 temp = Vector2.zero;

        // すでに開いているプレゼント箱を検索
        for(int serial=0; serial<_box.Length; serial++)
        {
            if(_box[serial]._box_state == PresentBox.eBOX_STATE.NORMAL && _pedestal[serial]._table_state == Table.eTABLE_STATE.CONCAVE)
            {
                Vector2 box_pos = Utils.InverseToLocalPosition(_box[serial].transform.position);
                float distance = Vector2.Distance(pig.transform.localPosition, box_pos);
                if(distance<min)
                {
                    min = distance;
                    temp = box_pos;
                }
            }
        }

        // すでに開いているプレゼント箱が無い場合は空いている土台を検索
        if(temp==Vector2.zero)
        {
            // Vector2.zero serves as the "nothing found" marker here, so the result is zero when
            // neither pass qualifies. The first pass's min is discarded before the second pass
            // starts.
            min = float.MaxValue;
            for(int serial=0;serial<_pedestal.Length; serial++)
            {
                if(_pedestal[serial]._table_state == Table.eTABLE_STATE.CONVEX)
                {
                    Vector2 pedestal_pos = Utils.InverseToLocalPosition(_pedestal[serial].transform.position);
                    float distance = Vector2.Distance(pig.transform.localPosition, pedestal_pos);
                    if (distance < min)
                    {
                        min = distance;
                        temp = pedestal_pos;
                    }
                }
            }
        }

        return temp;
    }

    private Script_SpriteStudio_Root _sprite_text;

    bool _initial;
    /// <summary>
    /// Index i holds Pedestal_(i+1), and _box[i] is that pedestal's own child, so both arrays must
    /// keep the same length.
    /// </summary>
    TableMini[] _pedestal = new TableMini[10];
    PresentBox[] _box = new PresentBox[10];
}
