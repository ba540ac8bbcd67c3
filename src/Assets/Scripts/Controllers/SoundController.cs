/*
 * Keeps named audio clips in a lookup and plays short effects through one shared AudioSource,
 * while background music loops on a second AudioSource that this object adds. Both sources take
 * their mute state from the save held by Main. ManualAwake must run before Play or the update
 * methods: it fills the lookup, creates both sources and starts the music.
 */
using UnityEngine;
using System.Collections.Generic;
using Gamelogic;


namespace Assets.Scripts.Controllers
{
    public class SoundController : Singleton<SoundController>
    {
        public AudioClip[] clips;
        Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
        AudioSource audioSrc;

        public AudioSource LotteryBgMusic { get; private set; }

        public AudioSource GameBgMusic { get; private set; }

        public void ManualAwake()
        {
            foreach (var clip in clips)
            {
                // Dictionary.Add throws on a repeated key, so every clip in the array needs a
                // distinct name.
                sounds.Add(clip.name, clip);
            }
            // Setup must run before UpdateSoundState, which sets mute on audioSrc.
            Setup();

            // A separate source lets music and effects be muted independently, because each mute
            // flag goes to its own source.
            GameBgMusic = gameObject.AddComponent<AudioSource>();
            Set(GameBgMusic, "Danoiz_mono", 0.7f);
            // Mute is applied before Play, so music that is switched off in the save never plays
            // aloud.
            UpdateMusicState();
            UpdateSoundState();
            GameBgMusic.Play();
        }

        void Setup()
        {
            // An AudioSource already on the object is reused before a new one is added.
            if (audioSrc == null)
            {
                audioSrc = gameObject.GetComponent<AudioSource>();
            }
            if (audioSrc == null)
            {
                audioSrc = gameObject.AddComponent<AudioSource>();
                audioSrc.playOnAwake = false;
            }
        }

        public void Play(string clipName, float volume = 1, float delay = 0)
        {
            // The dictionary indexer throws KeyNotFoundException for a name not in clips.
            var clip = sounds[clipName];
            if (delay > 0)
            {
                
            }
            else
            {
                // The global listener volume scales the output on top of this, so 0.5 with a
                // listener volume of 0.8 plays at 0.4.
                audioSrc.PlayOneShot(clip, volume);
            }
            
        }

        public void UpdateSoundState()
        {
            audioSrc.mute = Main.Instance.save.isSoundOff;
        }

        public void UpdateMusicState()
        {
            GameBgMusic.mute = Main.Instance.save.isMusicOff;
        }

        public void StopBgMusic()
        {
            GameBgMusic.Stop();   
        }

        /// <summary>
        /// Sets up the music source to loop the named clip at the given volume.
        /// </summary>
        void Set(AudioSource gameBgMusic, string clipName, float volume)
        {
            gameBgMusic.clip = sounds[clipName];
            gameBgMusic.loop = true;
            gameBgMusic.volume = volume;
            gameBgMusic.playOnAwake = true;
        }
    }
}
