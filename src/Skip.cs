/*
 * Shows a blinking skip button near the screen corner and tells PigManager when the button is
 * tapped. Instance builds the button from a prefab and places it, and StartSkip must be called
 * before Update does anything. StartSkip supplies the PigManager and caches the sprite.
 */
using UnityEngine;

public class Skip : Module
{
    bool running = false;
    PigManager _pm;
    SpriteRenderer _sprite;
    const float LIMIT_TIME = 1;
    float _elapsed_time = 0.0f;
    bool _touching = false;
    /// <summary>
    /// 1 while fading in and 0 while fading out.
    /// </summary>
    int _alpha = 1;

    public static Skip Instance()
    {
        Skip skip = (Instantiate(Resources.Load("prefab/Skip")) as GameObject).GetComponent<Skip>();
        Vector2 scale = skip.transform.localScale;
        Vector3 pos = skip.transform.localPosition;
        skip.transform.parent = Utils.ViewObj().transform;
        skip.transform.localScale = new Vector3(scale.x, scale.y, 1);
        // Screen point (width, 0) is the bottom-right corner. It is converted to the view's local
        // space and scaled to 70% of x and 90% of y, keeping the prefab's depth.
        Vector2 vec = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0));
        vec = Utils.InverseToLocalPosition(vec);
        skip.transform.localPosition = new Vector3(vec.x*0.7f, vec.y*0.9f, pos.z);
   
        return skip;
    }

    void Update()
    {
        if (running) {
            BlinkSkipText();
            Touch();
        }
    }

    void BlinkSkipText()
    {
        _elapsed_time += Time.deltaTime;
        if (_alpha > 0) {
            // With LIMIT_TIME at 1, the fade-in phase runs until a reaches 2.5, which takes 2.5
            // seconds. The fade-out then goes from 1 to 0 over one second.
            float a = _elapsed_time / LIMIT_TIME;
            _sprite.color = new Color(0.85f,0.85f,0.85f,a);
            if (a >= LIMIT_TIME*2.5f) {
                _elapsed_time = 0;
                _alpha = 0;
            }
        }
        else {
            float a = 1-_elapsed_time / LIMIT_TIME;
            _sprite.color = new Color(0.85f,0.85f,0.85f,a);
            if (a <= 0) {
                _elapsed_time = 0;
                _alpha = 1;
            }
        }
    }

    bool Touch() {
        if (Input.GetMouseButtonDown(0)) {  // Touch Detection.
            // A press arms the tap only when it lands on a Skip object on the UI layer. A release
            // calls Skipped only if it also ends on one, so a drag off the button cancels the tap.
            _touching = false;

            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GameObject obj = Utils.GetObject(pos, 1<<LayerMask.NameToLayer("UI"));
            if (obj!= null && obj.GetComponent<Skip>()!= null) {
                _touching = true;
            }
        }
        else if (Input.GetMouseButtonUp(0)) {
            if (_touching) {
                Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                GameObject obj = Utils.GetObject(pos, 1<<LayerMask.NameToLayer("UI"));
                if (obj != null && obj.GetComponent<Skip>() != null) {
                    _pm.Skipped();
                }
                _touching = false;
            }
		}
		return false;
	}

	public void StartSkip(PigManager pm)
    {
        _pm = pm;
        _sprite = GetComponent<SpriteRenderer>();
        running = true;
    }
}
