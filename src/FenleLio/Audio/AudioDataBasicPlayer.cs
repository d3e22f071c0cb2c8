/*
 * Plays one background track at a time from a named list and crossfades between tracks. The player
 * tracks the playing controller in current. Controllers that are fading out wait in fadingList
 * until their fade callback removes them, so asking again for a track that is still fading brings
 * it back instead of taking a new source from the pool. Sources come from a pool built on the
 * inactive transform and are placed under the active one.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Audio;

namespace FenleLio.Audio
{
	public class AudioDataBasicPlayer
	{
		private Transform					transform;

		private AudioSourceController		current;
		private List<AudioSourceController>	fadingList	= new List<AudioSourceController>();
		
		private AudioPool					pool;


		public AudioDataBasicPlayer(Transform inactive, Transform active)
		{
			this.transform	= active;

			pool			= new AudioPool(inactive, 5, -1, false);
		}
		public void SetMusicVolumeLow(bool aValue)
		{
			// Setting low halves the entry's stored volume (for example 0.8 becomes 0.4), and
			// clearing it restores the full value, so repeated calls never compound.
			if(null != current && null != current.audioSrc && null != current.audioDataBasic)
				current.audioSrc.volume	= aValue ? current.audioDataBasic.volume / 2f: current.audioDataBasic.volume;
		}
		public void Play(List<AudioDataBasic> data, string dataName, float fadeDuration = 1.5f)		{ current = PlayBasic(current, fadingList, data, pool, transform, dataName, fadeDuration);	}
		/// <summary>
		/// The stopped track goes to the fading list so a Play of the same name during the fade can
		/// fade it back in. Its callback removes it when the fade ends.
		/// </summary>
		public void Stop(float fadeDuration = 1.5f)				{ if(null != current) { fadingList.Add(current); current.FadeOut(fadeDuration, true, true, c => fadingList.Remove(c)); current	= null;}	}

		private static AudioSourceController	PlayBasic(AudioSourceController current, List<AudioSourceController> listFading, List<AudioDataBasic> listData, AudioPool pool, Transform trans, string basicName, float fadeDuration = 1.5f)
		{
			// The lookup compares against clipName, so dataName must equal a stored clipName
			// exactly.
			AudioDataBasic data	= listData.Get(a => a.clipName == basicName);

			if(null == data)	{ Debug.LogError("Music is not loaded in this scene?!?! " + basicName);		return current; }

			// Asking for the track that is already playing keeps it running without restarting it.
			if(null != current && current.audioDataBasic.clipName == basicName)	{ Debug.Log("Already playing: " + basicName);		return current; }
			
			// A track still fading out under this name is reused instead of starting a second
			// copy.
			AudioSourceController	fadingASC	= listFading.Get(a => a.audioDataBasic.clipName == basicName);
			
			if(null == fadingASC)
			{
				AudioSourceController asc = GetASCBasic(data, pool, trans, basicName);
				
				Debug.Log(data.clipName);
				// With nothing playing, the new track starts at once with no fade-in.
				if(null == current)	asc.Play(false);
				else
				{
					listFading.Add(current);
					current.FadeOut(fadeDuration, true, true, c => listFading.Remove(c));
					asc.FadeIn(fadeDuration, 1f);
				}

				current		= asc;
			}
			else
			{
				if(null != current)
				{
					listFading.Add(current);
					current.FadeOut(fadeDuration, true, true, c => listFading.Remove(c));
				}

				// Fades the recovered track back up to a level of 1.
				fadingASC.FadeBackIn(fadeDuration, 1f);
				current	= fadingASC;

				// Taken off the fading list so a later Play or Stop treats it as the playing
				// track, not a fading one.
				listFading.Remove(current);
			}

			return current;
		}
		
		private static AudioSourceController GetASCBasic(AudioDataBasic data, AudioPool pool, Transform trans, string dataName)
		{
			AudioSourceController asc = pool.GetObject(null);

			asc.SetAudioData(data);
			// The source is placed at the origin of the active transform.
			asc.SetTransform(Vector3.zero, trans);

			return asc;
		}
	}
}
