/*
 * Plays the game's background music and sound effects from clips under Resources/Sounds. One-shot
 * effects go through PlaySource, which reuses an idle AudioSource from a queue or adds a new one,
 * caches each clip by name, and starts a coroutine that returns the source to the queue once it
 * stops playing. Init creates the queue and cache that PlaySource needs, and Start loads the
 * background clip and the saved effect volume. Player-move and stone sounds use their own lazily
 * added sources, and the background volume can be halved for three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using RalteRix.Singletons;
using UnityEngine;

namespace RalteRix.Managers
{
    public class AudioManager : SingletonTemplate<AudioManager>
		{
			private SaveManager m_SaveManager;
			/// <summary>
			/// Idle effect sources ready for reuse; a source leaves the queue while it plays and
			/// rejoins when it stops.
			/// </summary>
			Queue<AudioSource> m_AudioSources;

			Dictionary<string, AudioClip> m_SoundEffects;

			AudioSource m_BgAudioSource;
			AudioSource m_PlayerMove;
			AudioSource m_StoneSoundsB;
			/// <summary>
			/// Effect volume applied when a sound starts; changing it does not alter sounds already
			/// playing.
			/// </summary>
			float m_SourceEffectValue;
			/// <summary>
			/// Set by OpenBgMusic(true) so that OpenMusic does not restart music that is already
			/// on.
			/// </summary>
			bool m_isMusicOpen;
			/// <summary>
			/// Guards against a second halving while the first is still in its three-second wait.
			/// </summary>
			bool m_IsBgVolumeHalve;
			private void SetAudioSourceData()
			{
				m_BgAudioSource = GetComponent<AudioSource>();
				m_BgAudioSource.clip = Resources.Load<AudioClip>("Sounds/BgAudio");
			}
			/// <summary>
			/// The source is added on the first call and reused afterwards; its volume is refreshed
			/// from m_SourceEffectValue on every call.
			/// </summary>
			public void PlayPlayerMoveSounds(bool isPlay)
			{
				if (null == m_PlayerMove)
				{
					m_PlayerMove = gameObject.AddComponent<AudioSource>();
					m_PlayerMove.clip = Resources.Load<AudioClip>("Sounds/PlayerMove");
				}
				m_PlayerMove.volume = m_SourceEffectValue;
				if (isPlay)
				{
					m_PlayerMove.Play();
				}
				else
				{
					m_PlayerMove.Pause();
				}
			}
			public void PlayerMoveStone()
			{
				PlayPlayerMoveSounds(false);
				PlaySource("Strong");
			}
			/// <summary>
			/// Returns early while the clip is still playing, so rapid calls do not restart it.
			/// </summary>
			public void PlaySoundsStoneB()
			{
				if (null == m_StoneSoundsB)
				{
					m_StoneSoundsB = gameObject.AddComponent<AudioSource>();
					m_StoneSoundsB.playOnAwake = false;
					m_StoneSoundsB.volume = m_SourceEffectValue;
					m_StoneSoundsB.clip = Resources.Load<AudioClip>("Sounds/Stone_B");
				}
				if (m_StoneSoundsB.isPlaying)
				{
					return;
				}

				m_StoneSoundsB.volume = m_SourceEffectValue;

				m_StoneSoundsB.Play();

			}
			public override void Init()
			{
				base.Init();
				OnInit();
			}

			public override void Release()
			{
				base.Release();
			}
			private void OnInit()
			{
				m_SaveManager = SaveManager.GetInstance();
				m_AudioSources = new Queue<AudioSource>();
				m_SoundEffects = new Dictionary<string, AudioClip>();
			}
			void Start()
			{
				SetAudioSourceData();

				// m_SaveManager comes from OnInit, so Init must have run before this line.
				m_SourceEffectValue = m_SaveManager.GetSoundEffect();

			}
			public void OpenBgMusic(bool isOpen)
			{
				if (isOpen)
				{
					m_isMusicOpen = true;
					m_BgAudioSource.volume = m_SaveManager.GetVolume();
					m_BgAudioSource.Play();
				}
			}
			/// <summary>
			/// Does nothing once OpenBgMusic(true) has run, since nothing here clears the flag.
			/// </summary>
			public void OpenMusic()
			{
				if (m_isMusicOpen)
				{
					return;
				}
				m_BgAudioSource.volume = m_SaveManager.GetVolume();
				m_BgAudioSource.Play();
			}
			public void SetGameMusic(float f)
			{
				m_BgAudioSource.volume = (f);
			}
			public void SetGameSoundEffect(float f)
			{
				m_SourceEffectValue = f;
			}
			/// <summary>
			/// A clip that Resources.Load cannot find is still cached under its name as null.
			/// Example: two overlapping calls with an empty queue add two sources, and after both
			/// finish the queue holds two for later calls.
			/// </summary>
			public void PlaySource(string name)
			{
				if (m_AudioSources.Count > 0)
				{

					AudioSource tempAudio = m_AudioSources.Dequeue();
					tempAudio.volume = m_SourceEffectValue;
					if (m_SoundEffects.ContainsKey(name))
					{
						tempAudio.clip = m_SoundEffects[name];
					}
					else
					{
						AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);

						m_SoundEffects.Add(name, clip);

						tempAudio.clip = clip;

					}
					tempAudio.Play();

					// The coroutine is started by method name, so renaming AudioSourceEnqueue
					// would break this call.
					StartCoroutine("AudioSourceEnqueue", tempAudio);
				}
				else
				{

					AudioSource tempAudio = gameObject.AddComponent<AudioSource>();
					tempAudio.playOnAwake = false;
					tempAudio.volume = m_SourceEffectValue;

					if (m_SoundEffects.ContainsKey(name))
					{
						tempAudio.clip = m_SoundEffects[name];
					}
					else
					{
						AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);

						m_SoundEffects.Add(name, clip);
						tempAudio.clip = clip;
					}
					tempAudio.Play();
					StartCoroutine("AudioSourceEnqueue", tempAudio);
				}
			}
			/// <summary>
			/// Acts only on the first source whose clip matches. The name must already be cached by
			/// PlaySource, or the dictionary lookup throws.
			/// </summary>
			public void StopPlaySound(string name, bool isStop)
			{
				AudioSource[] tempAudios = GetComponents<AudioSource>();
				for (int i = 0; i < tempAudios.Length; i++)
				{
					if (tempAudios[i].clip == m_SoundEffects[name])
					{
						if (isStop)
						{
							tempAudios[i].Pause();
						}
						else
						{
							tempAudios[i].Play();
						}
						return;
					}
				}
			}

			/// <summary>
			/// Polls once per frame; a source paused by StopPlaySound also counts as stopped and
			/// rejoins the pool.
			/// </summary>
			IEnumerator AudioSourceEnqueue(AudioSource temp)
			{
				while (temp.isPlaying)
				{
					yield return null;
				}

				m_AudioSources.Enqueue(temp);
			}

			public void OnDestroy()
			{
				for (int i = 0; i < m_AudioSources.Count; i++)
				{
					Destroy(m_AudioSources.Dequeue());
				}
				m_AudioSources.Clear();
				m_SoundEffects.Clear();
			}

			/// <summary>
			/// Skips when the volume is already 0 or already halved; otherwise halves it for 3
			/// seconds, for example 0.8 becomes 0.4 and then returns to 0.8.
			/// </summary>
			public void SetBgSoundVolumeHalve()
			{
				if (m_BgAudioSource.volume == 0 || m_IsBgVolumeHalve)
				{
					return;
				}
				StartCoroutine("RegainBgSoundVolumehalve", (m_BgAudioSource.volume));
			}
			/// <summary>
			/// The flag is raised before halving so a second call cannot capture the halved value
			/// as the one to restore. Any volume set during the wait is replaced by the saved value
			/// at the end.
			/// </summary>
			IEnumerator RegainBgSoundVolumehalve(float volume)
			{
				m_IsBgVolumeHalve = true;
				m_BgAudioSource.volume = (volume) * 0.5f;
				yield return new WaitForSeconds(3f);
				m_BgAudioSource.volume = volume;
				m_IsBgVolumeHalve = false;
			}
		}
}
