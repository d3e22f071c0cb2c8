/*
 * Wraps one Unity AudioSource that a pool hands out and takes back. Initialize must run first,
 * since it adds the AudioSource and stores the pool's return callback. SetAudioData copies clip,
 * mixer group, volume and loop settings from the data. The play methods then start the sound now
 * or after a delay that Update counts down. The CheckIsPlaying coroutine calls ReturnToPool once
 * playback ends. ReturnToPool stops coroutines and audio, removes the controller from
 * SoundManager's playingSounds, and fires the pool callback and then the one-shot public callback.
 */
using System;
using System.Collections;
using FenleLio.Singletons;
using UnityEngine;

namespace FenleLio.Audio {
	public class AudioSourceController : MonoBehaviour {
		public AudioData audioData;
		public AudioDataBasic audioDataBasic;
		public AudioSource audioSrc;

		/// <summary>
		/// When set, Update copies this transform's placement from followObj every frame.
		/// </summary>
		public Transform followObj;

		/// <summary>
		/// Seconds left before a deferred Play. Update counts it down, and CheckIsPlaying waits
		/// while it is positive.
		/// </summary>
		private float delayToStart;

		/// <summary>
		/// One-shot callback, cleared before it is invoked.
		/// </summary>
		[NonSerialized] public Action onPublicReturnToPool;
		private Action<AudioSourceController> onReturnToPool;

		/// <summary>
		/// Handle to the running fade, so a new fade can stop it first.
		/// </summary>
		private IEnumerator fadeVolumeCoroutine;

		public void Initialize (Action<AudioSourceController> onReturnToPool = null) {
			this.onReturnToPool = onReturnToPool;

			audioSrc = gameObject.AddComponent<AudioSource> ();
			audioSrc.playOnAwake = false;
			audioSrc.Stop ();
		}

		private void Update () {
			if (followObj != null) {
				transform.SetSame (followObj);
			}

			// Example: with a delay of 0.05 and 0.02 s frames, the countdown goes 0.03, 0.01, then
			// -0.01, and Play fires on that third frame.
			if (delayToStart > 0) {
				delayToStart -= Time.deltaTime;
				if (delayToStart < 0) audioSrc.Play ();
			}

		}

		/// <summary>
		/// Coroutines are stopped first so CheckIsPlaying or a fade cannot call ReturnToPool a
		/// second time. The public callback is copied and cleared before it runs, so a handler that
		/// sets a new callback keeps it.
		/// </summary>
		public void ReturnToPool () {
			StopAllCoroutines ();
			audioSrc.Stop ();

			SoundManager.Instance.playingSounds.Remove (this);

			if (onReturnToPool != null) onReturnToPool (this);

			if (onPublicReturnToPool != null) {
				var temp = onPublicReturnToPool;
				onPublicReturnToPool = null;
				temp ();
			}
		}

		#region SETUP

		public void SetAudioData (AudioData audioData) {
			this.audioData = audioData;

			name = audioData.clipName;
			// pitch is reset below because a pooled source keeps the pitch of its previous use.
			audioSrc.clip = audioData.clip == null ? null : audioData.clip.GetRandom (ref audioData.lastPlayedId);
			audioSrc.outputAudioMixerGroup = audioData.mixerGroup;
			audioSrc.volume = audioData.volume;
			audioSrc.loop = audioData.audioType == AudioType.Looping;
			audioSrc.pitch = 1;
		}

		/// <summary>
		/// Sounds from AudioDataBasic always loop, whatever their data says.
		/// </summary>
		public void SetAudioData (AudioDataBasic audioDataBasic) {
			this.audioDataBasic = audioDataBasic;

			name = audioDataBasic.clipName;
			audioSrc.clip = audioDataBasic.clip == null ? null : audioDataBasic.clip.GetRandom (ref audioDataBasic.lastPlayedId);
			audioSrc.outputAudioMixerGroup = audioDataBasic.mixerGroup;
			audioSrc.volume = audioDataBasic.volume;
			audioSrc.loop = true;
			audioSrc.pitch = 1;
		}

		public void SetTransform (Vector3 pos, Transform parent) {
			transform.SetParent (parent);
			transform.localPosition = pos;
		}

		#endregion

		#region PLAY

		public void PlayLooping (AudioData audioData) {
			// A type mismatch is only logged, and the sound still plays.
			if (audioData.audioType != AudioType.Looping) Debug.LogError ("Playing singlefire sound as a looping sound!", this);
			SetAudioData (audioData);
			audioSrc.Play ();
		}

		public void StopLooping () {
			ReturnToPool ();
		}

		public void PlaySingleFire (AudioData audioData, float normalizedVolume, float normalizedPitch, float delay) {
			if (audioData.audioType != AudioType.SingleFire) Debug.LogError ("Playing looping sound as a singlefire sound!", this);
			SetAudioData (audioData);

			audioSrc.volume *= normalizedVolume;
			// Mathf.Lerp clamps normalizedPitch to 0..1. Example: pitchMin 0.9, pitchMax 1.1 and
			// normalizedPitch 0.5 give pitch 1.0.
			audioSrc.pitch = Mathf.Lerp (audioData.pitchMin, audioData.pitchMax, normalizedPitch);

			// With a positive delay, Play is left to Update.
			if (delay <= 0) audioSrc.Play ();

			delayToStart = delay;
			StartCoroutine (CheckIsPlaying ());
		}

		/// <summary>
		/// Pitch stays at the 1 that SetAudioData set.
		/// </summary>
		public void PlaySingleFire (AudioData audioData, float normalizedVolume, float delay) {
			if (audioData.audioType != AudioType.SingleFire) Debug.LogError ("Playing looping sound as a singlefire sound!", this);
			SetAudioData (audioData);

			audioSrc.volume *= normalizedVolume;

			if (delay <= 0) audioSrc.Play ();

			delayToStart = delay;
			StartCoroutine (CheckIsPlaying ());
		}

		/// <summary>
		/// Without returnToPoolOnFinish the controller stays out of the pool until someone calls
		/// ReturnToPool.
		/// </summary>
		public void Play (bool returnToPoolOnFinish = false) {
			audioSrc.Play ();
			if (returnToPoolOnFinish) StartCoroutine (CheckIsPlaying ());
		}

		#endregion

		#region OTHER

		public void FadeIn (float duration, float volume = 1f) {
			audioSrc.volume = 0;
			audioSrc.Play ();
			FadeToVolume (volume, duration);
		}

		/// <summary>
		/// Fades from the current volume and does not restart playback.
		/// </summary>
		public void FadeBackIn (float duration, float volume = 1f) {
			FadeToVolume (volume, duration);
		}

		public void FadeOut (float duration, bool stopAudioSrc = true, bool returnToPoolOnFinish = true, Action<AudioSourceController> onFinished = null) {
			FadeToVolume (0f, duration, () => {
				if (stopAudioSrc) audioSrc.Stop ();
				if (onFinished != null) onFinished (this);
				if (returnToPoolOnFinish) ReturnToPool ();
			});
		}

		#endregion

		#region COROUTINES

		/// <summary>
		/// Stopping the previous fade means its completion callback never runs. With data set,
		/// normalizedVolume scales the data's volume: volume 0.8 and normalizedVolume 0.5 give a
		/// target of 0.4.
		/// </summary>
		private void FadeToVolume (float normalizedVolume, float duration, Action onFadeComplete = null) {
			if (fadeVolumeCoroutine != null) {
				StopCoroutine (fadeVolumeCoroutine);
				fadeVolumeCoroutine = null;
			}

			float maxVol = normalizedVolume;
			if (audioData != null) maxVol = audioData.volume;
			if (audioDataBasic != null) maxVol = audioDataBasic.volume;

			fadeVolumeCoroutine = DoFadeToVolume (Mathf.Lerp (0, maxVol, normalizedVolume), duration, onFadeComplete);
			StartCoroutine (fadeVolumeCoroutine);
		}

		/// <summary>
		/// Example: start volume 1, target 0, duration 2, and 0.5 s in gives 0.75. A duration of
		/// zero or less skips the loop and sets the target at once.
		/// </summary>
		private IEnumerator DoFadeToVolume (float targetVolume, float duration, Action onFadeComplete = null) {
			float startTime = Time.time;
			float startVolume = audioSrc.volume;
			while (Time.time < startTime + duration) {
				float t = (Time.time - startTime) / duration;
				audioSrc.volume = Mathf.Lerp (startVolume, targetVolume, t);
				yield return null;
			}

			audioSrc.volume = targetVolume;
			if (onFadeComplete != null) onFadeComplete ();

			fadeVolumeCoroutine = null;
		}

		private IEnumerator CheckIsPlaying () {
			// && binds tighter than ||, so the coroutine keeps waiting while a delay is pending,
			// or while the source plays and has not reached the clip's end.
			while (audioSrc.isPlaying && audioSrc.time < audioSrc.clip.length || delayToStart > 0) {
				yield return null;
			}
			ReturnToPool ();
		}

		#endregion
	}

	#region EXTENSIONS

	/// <summary>
	/// Each helper applies transform and data first, then calls the matching instance method.
	/// </summary>
	public static class AudioSourceControllerExtensions {
		public static void Play (this AudioSourceController asc, Vector3 position, Transform parent = null, bool returnToPoolOnFinish = false) {
			asc.SetTransform (position, parent);
			asc.Play (returnToPoolOnFinish);
		}

		public static void Play (this AudioSourceController asc, AudioData audioData, bool returnToPoolOnFinish = false) {
			asc.SetAudioData (audioData);
			asc.Play (returnToPoolOnFinish);
		}

		public static void Play (this AudioSourceController asc, AudioData audioData, Vector3 position, Transform parent = null, bool returnToPoolOnFinish = false) {
			asc.SetTransform (position, parent);
			asc.Play (audioData, returnToPoolOnFinish);
		}

		public static void FadeIn (this AudioSourceController asc, AudioData audioData, float duration) {
			asc.SetAudioData (audioData);
			asc.FadeIn (duration, audioData.volume);
		}

		/// <summary>
		/// Plays at full data volume with no delay, using the overload that leaves pitch at 1.
		/// </summary>
		public static void PlaySingleFire (this AudioSourceController asc, AudioData audioData, Vector3 position, Transform parent = null) {
			asc.SetTransform (position, parent);
			asc.PlaySingleFire (audioData, 1, 0);
		}

		public static void PlayLooping (this AudioSourceController asc, AudioData audioData, Vector3 position, Transform parent = null) {
			asc.SetTransform (position, parent);
			asc.PlayLooping (audioData);
		}
	}

	#endregion

}
