/*
 * Asset holding the audio setup: folder paths, the music, ambience and category lists, and a
 * parallel set of Resources lists. It also defines the sound-entry classes. AudioDataBasic holds a
 * name, candidate clips, mixer group and volume. AudioData adds a pitch range and pooling
 * settings. AudioCategoryData groups AudioData entries under a category name.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Audio;


namespace FenleLio.Audio
{
	public class AudioEditor : ScriptableObject
	{
		public string						audioDataTypePath		= "FenleLio/Scripts/Audio";
		public string						audioPrefabPath			= "FenleLio/Prefabs/Audio";
		public string						audioResourcesPath		= "FenleLio/Resources/Audio";

		
		public List<AudioDataBasic>			music					= new List<AudioDataBasic>();
		public List<AudioDataBasic>			ambience				= new List<AudioDataBasic>();
		public List<AudioCategoryData>		categories				= new List<AudioCategoryData>();

		
		public List<AudioDataBasic>			musicResources			= new List<AudioDataBasic>();
		public List<AudioDataBasic>			ambienceResources		= new List<AudioDataBasic>();
		public List<AudioCategoryData>		categoriesResources		= new List<AudioCategoryData>();

		/// <summary>
		/// Moves one entry by dir places, for example idx 2 with dir -1 ends at index 1. Because
		/// the entry is removed before it is inserted, idx + dir must stay between 0 and Count - 1,
		/// or Insert throws.
		/// </summary>
		public void MoveCategory(int idx, int dir) { var tmp = categories[idx]; categories.RemoveAt(idx); categories.Insert(idx + dir, tmp);          }
	}

	[System.Serializable]
	public class AudioCategoryData
	{
		public string				category;
		public List<AudioData>		data;
	}

	[System.Serializable]
	public class AudioDataBasic
	{
		public string					clipName;
		public List<AudioClip>			clip;
		[System.NonSerialized]
		public int						lastPlayedId	= -1;

		public AudioMixerGroup			mixerGroup;

		/// <summary>
		/// The slider range keeps the stored volume between 0 and 1, and SetMusicVolumeLow halves
		/// this value.
		/// </summary>
		[Range(0f, 1f)]
		public float					volume			= 1f;
	}

	[System.Serializable]
	public class AudioData : AudioDataBasic
	{
		public AudioType				audioType	= AudioType.SingleFire;
		public float					pitchMin	= 1f;
		public float					pitchMax	= 1f;

		public int						poolCount	= 1;
		public bool						poolMax		= false;
		public bool						poolForceReuse;

		/// <summary>
		/// Mathf.Lerp clamps normalizedPitch to 0–1; with pitchMin 0.9 and pitchMax 1.1, an input
		/// of 0.5 gives 1.0.
		/// </summary>
		public float GetPitch(float normalizedPitch) { return Mathf.Lerp(pitchMin, pitchMax, normalizedPitch);   }
		/// <summary>
		/// Gives 5 when poolCount is zero or less, otherwise 6.
		/// </summary>
		public int GetLineHeight() { return poolCount <= 0 ? 5 : 5 + 1; }
	}
}
