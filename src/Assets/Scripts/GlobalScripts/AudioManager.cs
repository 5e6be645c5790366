/*
 * Plays sound effects by clip name and loops background music, on two AudioSources that the one
 * surviving instance adds to itself in Awake. All effects share one source, so each Play cuts off
 * the effect that is sounding now, while QueuePlay keeps names back for Update to start when that
 * source falls idle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.GlobalScripts
{
    /// <summary>
    /// The scene's sound player, kept across scenes. Sound effects are named clips; the background
    /// music loops. Both start muted or not as the stored settings say.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public List<AudioClip> Clips;
        public AudioClip BackgroundMusic;

        private AudioSource _effects;
        private AudioSource _music;
        private readonly Queue<string> _queuedSounds = new Queue<string>();

        private static AudioManager _instance;

        public static AudioManager Instance
        {
            get
            {
                // The instance is found by a scene search on first use and cached. If none is
                // active, this logs an error and gives null.
                if (!_instance)
                {
                    _instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                    if (!_instance)
                    {
                        Debug.LogError("There needs to be one active AudioManager script on a GameObject in your scene.");
                    }
                }
                return _instance;
            }
        }

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }

            // A later copy, such as one in a reloaded scene, destroys itself before adding
            // sources, so only the first instance keeps playing music.
            if (_instance != this)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
            _effects = gameObject.AddComponent<AudioSource>();
            _music = gameObject.AddComponent<AudioSource>();
            // A missing setting reads as 1, so sound and music start unmuted until a 0 has been
            // stored.
            _effects.mute = PlayerPrefs.GetInt("SoundEnabled", 1) == 0;
            _music.mute = PlayerPrefs.GetInt("MusicEnabled", 1) == 0;
            _music.clip = BackgroundMusic;
            _music.loop = true;
            _music.Play();
        }

        /// <summary>
        /// Plays the named clip at once, unless sound effects are muted.
        /// </summary>
        public void Play(string name, float volume = 1f)
        {
            // An unknown name gives null and is ignored quietly.
            AudioClip clip = Clips.FirstOrDefault(c => c.name == name);
            // A muted play is dropped, not deferred, and this also holds for names taken from the
            // queue.
            if (clip == null || _effects.mute)
            {
                return;
            }
            _effects.clip = clip;
            _effects.volume = volume;
            _effects.Play();
        }

        /// <summary>
        /// Plays the named clip once the sound playing now has ended.
        /// </summary>
        public void QueuePlay(string name)
        {
            if (_effects.isPlaying)
            {
                _queuedSounds.Enqueue(name);
            }
            else
            {
                Play(name);
            }
        }

        private void Update()
        {
            // Only one queued name starts per frame, and only while the source is idle. Queuing a,
            // then b, during an effect plays a after that effect ends and b after a ends.
            if (_queuedSounds.Count > 0 && !_effects.isPlaying)
            {
                Play(_queuedSounds.Dequeue());
            }
        }

        /// <summary>
        /// These change only the running sources; the stored SoundEnabled and MusicEnabled settings
        /// stay as they were.
        /// </summary>
        public void MuteSoundEffects()
        {
            _effects.mute = true;
        }

        public void UnmuteSoundEffects()
        {
            _effects.mute = false;
        }

        public void MuteBackgroundMusic()
        {
            _music.mute = true;
        }

        public void UnmuteBackgroundMusic()
        {
            _music.mute = false;
        }
    }
}
