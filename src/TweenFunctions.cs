/*
 * Scales the object back to 1 after delay, then invokes scaleAgain, so a grow tween ending in
 * TextScaleBack makes a repeating pulse.
 */
using UnityEngine;
using System;

public class TweenFunctions : MonoBehaviour {

	public float scaleTime = 0.5f;
	public float delay;
	
	public Action scaleAgain;
	public iTween.EaseType easeType = iTween.EaseType.easeInOutQuart;

	private void TextScaleBack()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time", scaleTime, "delay", delay, "oncomplete", "TextScaleAgain", "easeType", easeType));
	}

	private void TextScaleAgain()
	{
		if (scaleAgain != null) {
			scaleAgain();
			}
	}


}
