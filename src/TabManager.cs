/*
 * Base for tab screens: subclasses override the empty virtual hooks for appearing, exiting,
 * touches and scrolling. CompleteInit counts completion notices and hides the object once all the
 * expected ones have arrived, and the two button sounds play only when the shared Data volume is
 * 1.
 */
using UnityEngine;

public class TabManager : Module
{
    protected Data d;
    protected PigManager _pm;
    protected AudioSource _audio_b_concave;
    protected AudioSource _audio_b_convex;

    public enum eSCROLL_TYPE
    {
        NONE,
        ADJUST,
        LOW,
        HIGH,
    }

    protected int _gCOMPLETE_NOTIFY = 0;
    protected int _gCOMLETE_INIT_COUNT = 0;
    public void CompleteInit()
    {
        // A zero expected count means no batch is pending, so any notice that arrives is ignored
        // and not counted.
        if (_gCOMLETE_INIT_COUNT == 0)
        {
            return;
        }

        _gCOMPLETE_NOTIFY++;
        // Example: with an expected count of 3, the third call resets both counters and
        // deactivates the object.
        if (_gCOMPLETE_NOTIFY >= _gCOMLETE_INIT_COUNT)
        {
            _gCOMPLETE_NOTIFY = 0;
            _gCOMLETE_INIT_COUNT = 0;

            gameObject.SetActive(false);
        }
    }

    public virtual void Appear() { }
    public virtual void Exit() { }
    public virtual void TouchButton(ExObject ex, Vector2 position) { }
    public virtual void StopScroll() { }
    public virtual void ScrollToR(eSCROLL_TYPE scroll_type, StatusButton b, float distance) { }
    public virtual void ScrollToL(eSCROLL_TYPE scroll_type, StatusButton b, float distance) { }
    public virtual Vector2 InverseToLocal(Vector2 position) { return Vector2.zero; }

    protected void AudioButtonConcave()
    {
        if (d.volume == 1)
        {
            // Stopping first restarts the clip from its beginning on every press.
            _audio_b_concave.Stop();
            _audio_b_concave.Play();
        }
    }

    protected void AudioButtonConvex()
    {
        if (d.volume == 1)
        {
            _audio_b_convex.Stop();
            _audio_b_convex.Play();
        }
    }
}
