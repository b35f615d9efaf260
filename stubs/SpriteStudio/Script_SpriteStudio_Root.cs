// Stand-in for the SpriteStudio player's root component (Script_SpriteStudio_Root): animations known by name play
// over a range of virtual frames (FRAMES a loop), a number of loops, at a rate in frames per tick; nothing is drawn.
// Parts are the root object's descendants (ids in depth-first order); HideSetForce keeps a hidden flag per part.
using System;
using System.Collections.Generic;
using UnityEngine;
using Library_SpriteStudio.Control;

public class Script_SpriteStudio_Root : MonoBehaviour
{
	public enum PlayStyle
	{
		NO_CHANGE = -1,
		NORMAL = 0,
		PINGPONG,
	}

	public const int FRAMES = 30;         // frames of every animation, a loop

	// every animation name gets a stable index at its first use
	static readonly List<string> _animation_names = new List<string>();

	bool _playing;
	int _animation_no = -1;
	int _frame_start;
	int _frame_end;
	int _times;                  // 0: until stopped
	int _loops;
	float _rate;
	PlayStyle _style = PlayStyle.NORMAL;
	float _cursor;               // frames from the start of a loop, in the playing direction
	int _frame_now;
	ColorBlendOverwrite _color_blend;
	List<Transform> _parts;
	readonly HashSet<int> _hidden = new HashSet<int>();

	// the animation last played ("" if none), for what the start prints
	internal string AnimationName { get { return (_animation_no < 0) ? "" : _animation_names[_animation_no]; } }
	internal bool Hidden(int id) { return _hidden.Contains(id); }

	public int FrameNoNow { get { return _frame_now; } }
	public int FrameNoStart { get { return _frame_start; } }

	public int IndexGetAnimation(string name)
	{
		int i = _animation_names.IndexOf(name);
		if (i >= 0) return i;
		_animation_names.Add(name);
		return _animation_names.Count - 1;
	}

	// labels "_start" and "_end" (null: the whole animation) plus offsets give the range
	public bool AnimationPlay(int no, int timesPlay, int frameInitial, float rateTime, PlayStyle style,
		string labelStart, int frameOffsetStart, string labelEnd, int frameOffsetEnd)
	{
		if (no < 0 || no >= _animation_names.Count) return false;
		_animation_no = no;
		_frame_start = Math.Max(0, Label(labelStart ?? "_start") + frameOffsetStart);
		_frame_end = Math.Max(_frame_start, Label(labelEnd ?? "_end") + frameOffsetEnd);
		_times = Math.Max(0, timesPlay);
		_loops = 0;
		_rate = rateTime;
		if (style != PlayStyle.NO_CHANGE) _style = style;
		int length = _frame_end - _frame_start + 1;
		int initial = Math.Max(0, Math.Min(frameInitial, length - 1));
		// backwards play starts at the end of the range unless an initial frame is given
		_cursor = (_rate >= 0) ? initial : (initial == 0 ? 0 : length - 1 - initial);
		_playing = true;
		_frame_now = FrameAt(_cursor);
		return true;
	}

	static int Label(string label) { return (label == "_end") ? FRAMES - 1 : 0; }

	public bool AnimationCheckPlay() { return _playing; }

	public void AnimationStop() { _playing = false; }

	// the frame shown at a cursor position: forwards (or backwards for a negative rate), and back again in PINGPONG
	int FrameAt(float cursor)
	{
		int length = _frame_end - _frame_start + 1;
		int step = Math.Min((int)cursor, 2 * length - 1);
		bool back = (_style == PlayStyle.PINGPONG && step >= length);
		if (back) step = 2 * length - 1 - step;
		step = Math.Min(step, length - 1);
		return (_rate >= 0) ? _frame_start + step : _frame_end - step;
	}

	void Update()
	{
		if (!_playing) return;
		int length = _frame_end - _frame_start + 1;
		int loop = (_style == PlayStyle.PINGPONG) ? 2 * length : length;
		_cursor += Math.Abs(_rate);
		while (_cursor >= loop && _playing)
		{
			_loops++;
			if (_times > 0 && _loops >= _times)
			{
				_playing = false;
				_cursor = loop - 1;
			}
			else
			{
				_cursor -= loop;
			}
		}
		_frame_now = FrameAt(_cursor);
	}

	// the parts: this object's descendants, depth first, fixed at first use
	List<Transform> Parts()
	{
		if (_parts != null) return _parts;
		_parts = new List<Transform>();
		AddParts(transform);
		return _parts;
	}

	void AddParts(Transform t)
	{
		foreach (Transform c in t)
		{
			_parts.Add(c);
			AddParts(c);
		}
	}

	public int IDGetParts(string name)
	{
		List<Transform> parts = Parts();
		for (int i = 0; i < parts.Count; i++)
		{
			if (parts[i].name == name) return i;
		}
		return -1;
	}

	// fc: hidden or not; fh: the part's descendants too
	public bool HideSetForce(int idParts, bool fc, bool fh = false)
	{
		List<Transform> parts = Parts();
		if (idParts < 0 || idParts >= parts.Count) return false;
		Hide(idParts, fc);
		if (fh)
		{
			for (int i = idParts + 1; i < parts.Count; i++)
			{
				if (IsBelow(parts[i], parts[idParts])) Hide(i, fc);
			}
		}
		return true;
	}

	void Hide(int id, bool hidden)
	{
		if (hidden) _hidden.Add(id);
		else _hidden.Remove(id);
	}

	static bool IsBelow(Transform t, Transform ancestor)
	{
		for (Transform p = t.parent; p != null; p = p.parent)
		{
			if (p == ancestor) return true;
		}
		return false;
	}

	public ColorBlendOverwrite DataGetColorBlendOverwrite()
	{
		if (_color_blend == null) _color_blend = new ColorBlendOverwrite();
		return _color_blend;
	}
}
