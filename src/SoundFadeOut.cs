/*
 * Fades an AudioSourceController's volume along curve over a set time, then returns the controller
 * to its pool and removes this component. Init must be called first, and the volume it finds
 * becomes the peak.
 */
using FenleLio.Audio;
using UnityEngine;

public class SoundFadeOut : MonoBehaviour {
	public AnimationCurve curve = new AnimationCurve (new Keyframe (0f, 1f), new Keyframe (1f, 0f));
	private float maxDuration;
	private float currentDuration;

	private float maxVolume = 1f;

	private AudioSourceController target;

	void Start () {

	}

	// Update is called once per frame
	void Update () {
		currentDuration += Time.deltaTime;
		if (currentDuration > maxDuration) {
			target.ReturnToPool ();
			Destroy (this);
			return;
		}

		// Example: with the default curve at half time, the volume is half of maxVolume.
		target.audioSrc.volume = maxVolume * curve.Evaluate (currentDuration / maxDuration);
	}

	/// <summary>
	/// A missing source only removes this component. A fade time of zero or less returns the source
	/// at once.
	/// </summary>
	public void Init (AudioSourceController source, float fadeDur) {
		if (source == null || source.audioSrc == null) {
			Destroy (this);
			return;
		}
		if (fadeDur <= 0) {
			Destroy (this);
			source.ReturnToPool ();
			return;
		}
		target = source;
		maxDuration = fadeDur;
		maxVolume = source.audioSrc.volume;
		currentDuration = 0;
	}
}
