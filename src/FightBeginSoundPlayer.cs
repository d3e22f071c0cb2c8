/*
 * Plays fight-intro sound cues by name through SoundManager.
 */
using UnityEngine;

using FenleLio.Audio;

public class FightBeginSoundPlayer : MonoBehaviour
{
	readonly string[] countDown = new [] {"CountDownGo", "CountDown1", "CountDown2", "CountDown2"};
	
	public void PlayCountDownSound(int countNumber)
	{
		// countNumber indexes countDown directly, so 0 plays the go cue and any value outside 0 to
		// 3 throws.
		SoundManager.PlaySingleFire(countDown[countNumber], 0);
	}
	public void PlayVSEntersSound()
	{
		SoundManager.PlaySingleFire("VSEnters", 0);
	}
	public void PlaySplitSound()
	{
		SoundManager.PlaySingleFire("VSSplit", 0);
	}
}
