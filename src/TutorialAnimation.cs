/*
 * Inspector-set animation settings; TriggerAnimation plays animationsId looped or once, and does
 * nothing if the animator or the id is missing.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialAnimation
{
	public AnimationManager anim;
	public string animationsId;
	public bool loopAnim;
	
	public void TriggerAnimation()
	{
		if(anim == null || String.IsNullOrEmpty(animationsId))
		{
			return;
		}

		if(loopAnim)
		{
			anim.PlayAnimLoop(animationsId);
		}
		else
		{
			anim.PlayAnim(animationsId);
		}
	}
}
