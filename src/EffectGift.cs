/*
 * The gift happies that fly from a present box to the happy counter (PresentBox._effect_prefab,
 * one clone per box, reused for every opening): the same bubbles as EffectMaster, flying the
 * other way. The box waits in WAIT_PARTICLE_END until IsPlaying() turns false, i.e. when the
 * last one arrived. It is not destroyed: the box keeps it.
 */
using UnityEngine;

public class EffectGift : EffectMaster
{
	public bool IsPlaying() {
		return _playing;
	}
}
