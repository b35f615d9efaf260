/*
 * Plays, fades and pauses the background and sleep tracks on this object's AudioSource, using the
 * Data component found on "Manager" in Start. PlayBGM1, PlayFadeinBGM1 and PlaySleepBGM require
 * d.volume to equal 1. The main track also needs an opening of START, or OFF together with
 * d.IsMaster(DataStatus.ID_PIG, 1, 0); the sleep track accepts only the OFF case.
 */
using UnityEngine;
using System.Collections;

public class Bgm : Module
{
	public AudioClip _clip_bgm_1;
	public AudioClip _clip_sleep;

	private AudioSource _audio;
	private Data d;

	void Start ()
	{
		d = GameObject.Find("Manager").GetComponent<Data>();

		_audio = GetComponent<AudioSource>();
		PlayBGM1 ();
	}

	public void PlayBGM1 ()
	{
		// SE音量が0の時はBGMも流さない
		if(d.volume == 1)
		{
			if(   d.opening == Data.eOPENING.START
			||(  (d.opening == Data.eOPENING.OFF)
			   &&d.IsMaster(DataStatus.ID_PIG, 1, 0)))
			{
				_audio.clip = _clip_bgm_1;
				_audio.Play ();
			}
		}
	}

	public void StopBGM1 ()
	{
		_audio.Pause ();
	}
	//--------
	// フェードイン
	public void PlayFadeinBGM1 ()
	{
		// SE音量が0の時はBGMも流さない
		if(d.volume == 1)
		{
			if(   d.opening == Data.eOPENING.START
			||(  (d.opening == Data.eOPENING.OFF)
			   &&d.IsMaster(DataStatus.ID_PIG, 1, 0)))
			{
				_audio.clip = _clip_bgm_1;
				// Cancels any running fade, such as a Fadeout still lowering the volume.
				StopAllCoroutines();
				StartCoroutine(Fadein(_audio));
			}
		}
	}

	public void StopFadeoutBGM1 ()
	{
		if(   d.opening == Data.eOPENING.START
		||(  (d.opening == Data.eOPENING.OFF)
		   &&d.IsMaster(DataStatus.ID_PIG, 1, 0)))
		{
			_audio.clip = _clip_bgm_1;
			StartCoroutine(Fadeout(_audio));
		}
	}
	//--------
	public void PlaySleepBGM ()
	{
		// SE音量が0の時はBGMも流さない
		if(d.volume == 1)
		{
			if((d.opening == Data.eOPENING.OFF)
			 &&d.IsMaster(DataStatus.ID_PIG, 1, 0))
			{
				_audio.clip = _clip_sleep;
				_audio.Play ();
			}
		}
	}

	public void StopSleepBGM ()
	{
		_audio.Pause ();
	}


	//-----
	public IEnumerator Fadein(AudioSource audio)
	{
		// 音量0から再生を始める
		audio.volume = 0;
		audio.Play();

		// 少しずつ音量を上げる
		while (audio.volume < 1.0f) {
			if (this._audio.volume >= 1.0f)			        break;
			// Steps of 0.02 every 0.1 seconds reach 1.0 after about 50 steps, roughly five
			// seconds.
			audio.volume += 0.02f;
			yield return new WaitForSeconds(0.1f);
		}
	}

	public IEnumerator Fadeout(AudioSource audio)
	{
		// 少しずつ音量を下げる
		while (audio.volume > 0) {
			audio.volume -= 0.02f;
			yield return new WaitForSeconds(0.1f);
		}
		// Volume is reset to 1 after stopping, so the next plain Play starts at full volume.
		audio.Stop ();
		// 音量を元に戻しておく
		audio.volume = 1.0f;
	}
	//-----

	public void PauseBGM()
	{
		_audio.Pause();
	}

	/// <summary>
	/// Resumes the current clip without the volume check that the play methods make.
	/// </summary>
	public void ReplayBGM()
	{
		if(   d.opening == Data.eOPENING.START
		||(  (d.opening == Data.eOPENING.OFF)
		   &&d.IsMaster(DataStatus.ID_PIG, 1, 0)))
		{
			_audio.Play();
		}
	}
}
