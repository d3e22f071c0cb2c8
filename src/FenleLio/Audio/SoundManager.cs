/*
 * Plays game audio from named clips: one-shot and looping effects come from per-clip or shared
 * pools of AudioSourceController objects, and music and ambience tracks go to two
 * AudioDataBasicPlayer instances. Initialize must run before anything else, because it builds the
 * child transforms and pools, loads the all-scenes resources and takes a snapshot of them.
 * OnLoadedScene later restores that snapshot and appends the new scene's entries. Every effect
 * call finds its clip through GetASC, which takes a pooled source and passes it to a setup
 * callback. The music and sound mute flags are stored through PersistentData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenleLio.Data;
using FenleLio.Loading;
using FenleLio.Management;
using FenleLio.Singletons;
using FenleLio.UI;


namespace FenleLio.Audio
{
	public class SoundManager : SingletonCreate<SoundManager>
	{
		/// <summary>
		/// Pairs a clip description with its own pool, or with null when the clip's poolCount is
		/// not positive; GetASC then uses the shared generic pool.
		/// </summary>
		[Serializable]
		public class AudioDataPool
		{
			public AudioData data;
			public AudioPool pool;

			public AudioSource currentSource = null;

			public AudioDataPool(AudioData data, AudioPool pool=null)
			{
				this.data = data;
				this.pool = pool;
			}
		}

		[Serializable]
		public class AudioDataBasicPool
		{
			public AudioDataBasic data;
			public AudioPool pool;

			public AudioDataBasicPool(AudioDataBasic data, AudioPool pool = null)
			{
				this.data = data;
				this.pool = pool;
			}
		}

		/// <summary>
		/// Clips playable in the current scene, made of the all-scenes entries plus those of the
		/// last loaded scene; GetASC searches it by clip name and the first match wins.
		/// </summary>
		public List<AudioDataPool> audio;
		public List<AudioDataBasic> music;
		public List<AudioDataBasic> ambience;

		/// <summary>
		/// Controllers started through this class; StopSound scans this list by clip or by clip
		/// name.
		/// </summary>
		[NonSerialized]
		public List<AudioSourceController> playingSounds = new List<AudioSourceController>();

		/// <summary>
		/// Snapshot taken right after Initialize loads the all-scenes resources; OnLoadedScene
		/// rebuilds the live lists from these arrays.
		/// </summary>
		private AudioDataPool[] allScenes_audio;
		private AudioDataBasic[] allScenes_music;
		private AudioDataBasic[] allScenes_ambience;

		private AudioPool genericAudioPool;

		/// <summary>
		/// Pooled sources are parented under inactiveTransform, which Initialize disables, and the
		/// play calls pass activeTransform to SetTransform.
		/// </summary>
		private Transform activeTransform;
		private Transform inactiveTransform;

		private AudioDataBasicPlayer musicPlayer;
		private AudioDataBasicPlayer ambiencePlayer;

		/// <summary>
		/// Name of the track last requested, kept even while muted so that unmuting can restart it;
		/// an empty string means no track.
		/// </summary>
		private static string currentMusic = string.Empty;
		private static string currentAmbience = string.Empty;

		public static Action<bool> OnMusicMuteToggled;
		public static Action<bool> OnSoundMuteToggled;

		#region Muted
		/// <summary>
		/// Static but assigned in Awake, so MusicMuted and SoundMuted must not be read before the
		/// singleton's Awake has run.
		/// </summary>
		static PersistentData<bool> mutedMusic;
		static PersistentData<bool> mutedSound;

		public override void Awake()
		{
			base.Awake();

			mutedMusic = new PersistentData<bool>("SoundManager.MusicMuted", false);
			mutedSound = new PersistentData<bool>("SoundManager.SoundMuted", false);
		}

		public static bool MusicMuted
		{
			get
			{
				return mutedMusic.value;
			}
			set
			{
				// Stores the flag first, so that ToggleAllMusic reads the new value when it stops
				// or restarts the track and notifies listeners.
				mutedMusic.value = value;
				ToggleAllMusic();
			}
		}

		public static bool SoundMuted
		{
			get
			{
				return mutedSound.value;
			}
			set
			{
				mutedSound.value = value;
				ToggleAllSounds();
			}
		}
		#endregion

		#region Loading Util
		public void Initialize()
		{
			activeTransform = CreateTransform("Active");
			inactiveTransform = CreateTransform("Inactive");
			// Disabled so that pooled objects parented here stay inactive in the hierarchy.
			inactiveTransform.gameObject.SetActive(false);

			musicPlayer = new AudioDataBasicPlayer(inactiveTransform, CreateTransform("Music"));
			ambiencePlayer = new AudioDataBasicPlayer(inactiveTransform, CreateTransform("Ambience"));

			// Fallback pool for clips without one of their own; its arguments follow the same
			// order as the per-clip pools built in LoadAudio.
			genericAudioPool = new AudioPool(inactiveTransform, 10, -1, false);

			audio = new List<AudioDataPool>();
			music = new List<AudioDataBasic>();
			ambience = new List<AudioDataBasic>();

			// The lists are filled before they are copied to arrays, so the snapshot holds exactly
			// the all-scenes entries.
			LoadAudio(CanvasController.SceneResources_AllScenes);
			allScenes_audio = audio.ToArray();
			allScenes_music = music.ToArray();
			allScenes_ambience = ambience.ToArray();
		}

		private Transform CreateTransform(string transformName)
		{
			Transform trans = new GameObject(transformName).transform;
			// Passing false for worldPositionStays keeps the new object's local transform relative
			// to this manager.
			trans.SetParent(transform, false);
			return trans;
		}
		#endregion


		#region Main
		/// <summary>
		/// Walks the live audio list for the clip name, rejects a type mismatch, takes a controller
		/// from a pool, resets it, runs onPlay on it and returns it; it returns null with a logged
		/// error when the name is not found.
		/// </summary>
		protected AudioSourceController GetASC(string audioDataType, AudioType audioType, Action<AudioSourceController, AudioData> onPlay)
		{
			foreach (AudioDataPool adp in audio)
			{
				if (adp.data.clipName == audioDataType)
				{
					// A negative audioType disables this check; otherwise a clip registered as one
					// type cannot be played as another.
					if (audioType >= 0 && adp.data.audioType != audioType)
					{
						Debug.LogError("Cannot Play " + adp.data.audioType + " sound as " + audioType + ", ignoring: " + audioDataType);
                        return null;
					}

					AudioSourceController asc = adp.pool != null ? adp.pool.GetObject() : null;
					// Falls back to the generic pool both when the clip has no pool and when its
					// pool returns null.
					if (asc == null) 
					{
						asc = genericAudioPool.GetObject();
					}
					// Pooled controllers are reused, so without this reset a follow target or a 3D
					// blend from an earlier play would carry over.
					asc.followObj = null;
					asc.audioSrc.spatialBlend = 0;

					// The callback runs before the return, so the caller receives a controller
					// that is already configured.
					onPlay(asc, adp.data);
					return asc;
				}
			}

			Debug.LogError("Could not find sound in this scene: " + audioDataType);
			return null;
		}

		static void ToggleAllMusic()
		{
			// Muting stops the track with a fixed half-second fade; unmuting replays the
			// remembered track, if there is one, through PlayMusic.
			if (MusicMuted)
			{
				SoundManager.Instance.musicPlayer.Stop(0.5f);
			}
			else if (currentMusic.Length > 0)
			{
				PlayMusic(currentMusic, 0.5f);
			}

			if(OnMusicMuteToggled != null)
			{
				OnMusicMuteToggled(MusicMuted);
			}
		}

		static void ToggleAllSounds()
		{
			// Here the sound flag affects only the ambience player; effects already playing keep
			// playing, and new ones are blocked by the SoundMuted checks in the play methods.
			if (SoundMuted)
			{
				SoundManager.Instance.ambiencePlayer.Stop(0.5f);
			}
			else if (currentAmbience.Length > 0)
			{
				PlayAmbience(currentAmbience, 0.5f);
			}

			if (OnSoundMuteToggled != null)
			{
				OnSoundMuteToggled(SoundMuted);
			}
		}

		// Called on load screen load of new scene. Unloads old and loads scene resources of: sceneName
		public void OnLoadedScene(SceneName sceneName)
		{
			// Transitional scenes leave the current lists untouched.
			if (sceneName == SceneName.LoadingScene || sceneName == SceneName.DontDestroyOnLoadScene)
			{
				return;
			}

			// All-scenes entries are removed first, so the deletion loop below only reaches
			// scene-specific pools and the all-scenes pools survive the switch.
			foreach (AudioDataPool adp in allScenes_audio)
			{
				AudioDataPool original = audio.Get(item => item.data.clipName == adp.data.clipName);
				if (original != null) 
				{
					audio.Remove(original);
				}
			}

			foreach (AudioDataPool adp in audio)
			{
				if (adp.pool != null)
				{
					adp.pool.DeleteAllObjects();
				}
			}

			// New lists are built instead of clearing the old ones; the restored all-scenes
			// entries keep their existing pools.
			audio = new List<AudioDataPool>();
			music = new List<AudioDataBasic>();
			ambience = new List<AudioDataBasic>();

			audio.AddRange(allScenes_audio);
			music.AddRange(allScenes_music);
			ambience.AddRange(allScenes_ambience);

			// The scene's entries are appended after the all-scenes entries, so for a duplicate
			// name GetASC finds the all-scenes entry first.
			LoadAudio(SceneResources.Instance);
		}
		#endregion

		#region Loading
		public static void LoadAudioResource(string categoryName)
		{
			// When the asset does not exist, Load returns null and the method adds nothing.
			AudioCategory resource = Resources.Load<AudioCategory>("Audio/" + categoryName);

			if (resource != null)
			{
				foreach (AudioData data in resource.data)
				{
					//We can not check for duplicates from category name because category names will sometimes be the same
					//(especially UI, battle and all scene)
					if (!SoundManager.Instance.audio.Contains(item => item.data.clipName == data.clipName))
					{
						AudioPool pool = null;

						// Example: poolCount 4 with poolMax set passes 4 and 4 to AudioPool, and
						// with poolMax clear it passes 4 and -1; a poolCount of 0 creates no pool.
						if (data.poolCount > 0)
						{
							pool = new AudioPool(Instance.inactiveTransform, data.poolCount, (data.poolMax) ? data.poolCount : -1, data.poolForceReuse);
						}

						Instance.audio.Add(new AudioDataPool(data, pool));
					}
					else
					{
						Debug.LogError("Clip " + data.clipName + " already added");
					}
				}
			}
		}

		public static void LoadMusicResource(string musicName)
		{
			LoadResourcesBasic("Audio/Music/" + musicName, Instance.music, "Music");
		}

		public static void LoadAmbienceResource(string ambienceName)
		{
			LoadResourcesBasic("Audio/Ambience/" + ambienceName, Instance.ambience, "Ambience");
		}

		/// <summary>
		/// Shared by the music and ambience loaders; an entry whose clip name is already in the
		/// list is logged and skipped, and listName only labels the log message.
		/// </summary>
		static void LoadResourcesBasic(string path, List<AudioDataBasic> list, string listName)
		{
			AudioCategory resource = Resources.Load<AudioCategory>(path);

			if (resource != null)
			{
				foreach (AudioDataBasic data in resource.dataBasic)
				{
					if (!list.Contains(item => item.clipName == data.clipName))
					{
						list.Add(data);
					}
					else
					{
						Debug.LogError(listName + " " + data.clipName + " already added");
					}
				}
			}
		}

		/// <summary>
		/// Appends every clip, music entry and ambience entry from the given SceneResources,
		/// creating pools by the same rule as LoadAudioResource.
		/// </summary>
		private void LoadAudio(SceneResources sr)
		{
			foreach (AudioCategory category in sr.audio)
			{
				foreach (AudioData data in category.data)
				{
					AudioPool pool = null;

					if (data.poolCount > 0)
					{
						pool = new AudioPool(inactiveTransform, data.poolCount, (data.poolMax) ? data.poolCount : -1, data.poolForceReuse);
					}

					audio.Add(new AudioDataPool(data, pool));
				}
			}

			foreach (AudioCategory category in sr.music)
			{
				foreach (AudioDataBasic data in category.dataBasic)
				{
					music.Add(data);
				}
			}

			foreach (AudioCategory category in sr.ambience)
			{
				foreach (AudioDataBasic data in category.dataBasic)
				{
					ambience.Add(data);
				}
			}
		}
		#endregion

		#region Music and Ambience
		/// <summary>
		/// The name is recorded even while muted, so unmuting later starts this track.
		/// </summary>
		public static void PlayMusic(string musicName, float fadeDuration=0.5f)
		{
			if (!MusicMuted) 
			{
				Instance.musicPlayer.Play(Instance.music, musicName, fadeDuration);
			}
			currentMusic = musicName;
		}

		/// <summary>
		/// The body matches PlayMusic and makes the same player call.
		/// </summary>
		public static void PlayMusicOnce(string musicName, float fadeDuration=0.5f) {
			if (!MusicMuted) 
			{
				Instance.musicPlayer.Play(Instance.music, musicName, fadeDuration);
			}
			currentMusic = musicName;
		}

		public static void PlayAmbience(string ambienceName, float fadeDuration=0.5f)
		{
			if (!SoundMuted)
			{
				Instance.ambiencePlayer.Play(Instance.ambience, ambienceName, fadeDuration);
			}
			currentAmbience = ambienceName;
		}
		#endregion

		#region PlaySound
		public static void PlaySingleFire(string audioDataType, float normalizedVolume, float normalizedPitch, float delay = 0f)
		{
			if (!SoundMuted) 
			{
				Instance.GetASC(audioDataType, AudioType.SingleFire, (asc, data) =>
				{
					asc.SetTransform(Vector3.zero, Instance.activeTransform);
					asc.PlaySingleFire(data, normalizedVolume, normalizedPitch, delay);
					Instance.playingSounds.AddAbsent(asc);
				});
			}
		}

		/// <summary>
		/// Checked against the music flag, not the sound flag, although the clip comes from the
		/// effects list.
		/// </summary>
		public static void PlayMusicSingleFire(string audioDataType, float normalizedVolume, float normalizedPitch)
		{
			if (!MusicMuted)
			{
				Instance.GetASC(audioDataType, AudioType.SingleFire, (asc, data) =>
				{
					asc.SetTransform(Vector3.zero, Instance.activeTransform);
					asc.PlaySingleFire(data, normalizedVolume, normalizedPitch);
					Instance.playingSounds.AddAbsent(asc);
				});
			}
		}

		public static void PlaySingleFire(string audioDataType, Vector3 targetPosition, float delay = 0f)
		{
			PlaySingleFire(audioDataType, 1, 1, targetPosition, delay);
		}

		public static void PlaySingleFire(string audioDataType, float normalizedVolume, float normalizedPitch, Vector3 targetPosition, float delay = 0f)
		{
			if (!SoundMuted) 
			{
				Instance.GetASC(audioDataType, AudioType.SingleFire, (asc, data) =>
				{
					// Setting spatialBlend to 1 with linear rolloff makes the source fully
					// positional and replaces the 2D reset done in GetASC.
					asc.SetTransform(targetPosition, Instance.activeTransform);
					asc.PlaySingleFire(data, normalizedVolume, normalizedPitch, delay);
					asc.audioSrc.spatialBlend = 1;
					asc.audioSrc.rolloffMode = AudioRolloffMode.Linear;
					Instance.playingSounds.AddAbsent(asc);
				});
			}
		}

		//this is with parent, not good for mobile, set parent
		public static AudioSourceController PlaySingleFire(string audioDataType, float normalizedVolume, float normalizedPitch, Transform targetPosition, float delay = 0f)
		{
			if (!SoundMuted)
			{
				return Instance.GetASC(audioDataType, AudioType.SingleFire, (asc, data) =>
				{
					asc.SetTransform(targetPosition.position, Instance.activeTransform);
					asc.PlaySingleFire(data, normalizedVolume, normalizedPitch, delay);
					asc.audioSrc.spatialBlend = 1;
					asc.audioSrc.rolloffMode = AudioRolloffMode.Linear;
					asc.followObj = targetPosition;
					Instance.playingSounds.AddAbsent(asc);
				});
			}

			return null;
		}

		/// <summary>
		/// This overload passes no pitch to the controller.
		/// </summary>
		public static AudioSourceController PlaySingleFire(string audioDataType, float normalizedVolume, float delay = 0f)
		{
			if (!SoundMuted) 
			{
				return Instance.GetASC(audioDataType, AudioType.SingleFire, (asc, data) =>
				{
					asc.SetTransform(Vector3.zero, Instance.activeTransform);
					asc.PlaySingleFire(data, normalizedVolume, delay);
					Instance.playingSounds.AddAbsent(asc);
				});
			}

			return null;
		}

		/// <summary>
		/// A call with one float, such as PlaySingleFire("x", 0.5f), binds it to delay and not to
		/// volume, because C# prefers this overload, which needs no default argument.
		/// </summary>
		public static AudioSourceController PlaySingleFire(string audioDataType, float delay = 0f)
		{
			return PlaySingleFire(audioDataType, 1, delay);
		}

		public static AudioSourceController PlayLooping(string audioDataType)
		{
			if (!SoundMuted) 
			{
				return Instance.GetASC(audioDataType, AudioType.Looping, (asc, data) =>
				{
					asc.SetTransform(Vector3.zero, Instance.activeTransform);
					asc.PlayLooping(data);
					Instance.playingSounds.AddAbsent(asc);
				});
			}

			return null;
		}

		public static AudioSourceController PlayLooping(string audioDataType, Transform target)
		{
			if (!SoundMuted)
			{
				return Instance.GetASC(audioDataType, AudioType.Looping, (asc, data) =>
				{
					asc.SetTransform(Vector3.zero, Instance.activeTransform);
					asc.PlayLooping(data);
					// followObj is assigned after SetTransform has placed the source at the
					// origin.
					asc.followObj = target;
					Instance.playingSounds.AddAbsent(asc);
				});
			}

			return null;
		}

		/// <summary>
		/// Plays a 2D sound at the origin, whatever the mute flags say.
		/// </summary>
		public static void ForcePlaySingleFire(string audioDataType)
		{
			ForcePlaySingleFire(audioDataType, 1, 1, Vector3.zero, false);
		}

		/// <summary>
		/// Ignores SoundMuted; is3DSound chooses between a fully positional blend and a fully 2D
		/// blend.
		/// </summary>
		public static void ForcePlaySingleFire(string audioDataType, float normalizedVolume, float normalizedPitch, Vector3 targetPosition, bool is3DSound=true)
		{
			Instance.GetASC(audioDataType, AudioType.SingleFire, (asc, data) =>
			{
				asc.SetTransform(targetPosition, Instance.activeTransform);
				asc.PlaySingleFire(data, normalizedVolume, normalizedPitch);

				if (is3DSound)
				{
					asc.audioSrc.spatialBlend = 1;
					asc.audioSrc.rolloffMode = AudioRolloffMode.Linear;
				}
				else
				{
					asc.audioSrc.spatialBlend = 0;
					asc.audioSrc.rolloffMode = AudioRolloffMode.Linear;
				}

				Instance.playingSounds.AddAbsent(asc);
			});
		}
		#endregion

		#region StopSound
		public static void StopMusic(float fadeDuration=0.5f) {
			Instance.musicPlayer.Stop(fadeDuration);
			currentMusic = string.Empty;
		}

		public static void StopMusic(string musicName, float fadeDuration = 0.5f) {
			// Stops only when musicName is the remembered track, so an outdated request cannot
			// stop music that was started later.
			if (currentMusic != musicName) return;
			Instance.musicPlayer.Stop(fadeDuration);
			currentMusic = string.Empty;
		}

		public static void StopAmbience(float fadeDuration=0.5f)
		{
			Instance.ambiencePlayer.Stop(fadeDuration);
			currentAmbience = string.Empty;
		}

		/// <summary>
		/// Matches by clip, so every tracked controller playing the same clip is stopped, not only
		/// this one.
		/// </summary>
		public static void StopSound(AudioSourceController sound, float fadeDuration=-1)
		{
			if (sound != null && sound.audioSrc != null)
			{
				StopSound(sound.audioSrc.clip, fadeDuration);
			}
		}

		public static void StopSound(AudioClip sound, float fadeDuration = -1)
		{
			for (int i = 0; i < Instance.playingSounds.Count; i++)
			{
				if(Instance.playingSounds[i].audioSrc.clip == sound)
				{
					// A fadeDuration of zero or less, including the default of -1, stops the sound
					// at once.
					if (fadeDuration > 0)
					{
						Instance.playingSounds[i].FadeOut(fadeDuration);
					}
					else
					{
						Instance.playingSounds[i].audioSrc.Stop();
					}
				}
			}
		}

		public static void StopSound(string sound, float fadeDuration = -1)
		{
			for (int i = 0; i < Instance.playingSounds.Count; i++)
			{
				// Matches on the controller's stored clip name instead of the AudioClip reference.
				if (Instance.playingSounds[i].audioData.clipName == sound)
				{
					if (fadeDuration > 0)
					{
						Instance.playingSounds[i].FadeOut(fadeDuration);
					}
					else
					{
						Instance.playingSounds[i].audioSrc.Stop();
					}
				}
			}
		}
		#endregion

		public static AudioSourceController GetAudioSource(string audioDataType)
		{
			// Returns a controller set up through SetAudioData instead of a play call; it is added
			// to playingSounds so that StopSound can find it.
			return Instance.GetASC(audioDataType, AudioType.Resource, (asc, data) =>
			{
				asc.SetTransform(Vector3.zero, Instance.activeTransform);
				asc.SetAudioData(data);
				Instance.playingSounds.AddAbsent(asc);
			});
		}

		public static void SetMusicVolumeLow(bool aValue)
		{
			// Delegates to the music player and leaves ambience unaffected.
			Instance.musicPlayer.SetMusicVolumeLow(aValue);
		}
	}
}
