using System;
using UnityEngine;

namespace Audio
{
    /// <summary>
    /// One playing sound of SimpleAudioPlayer: an AudioSource on its own object that tells its end to a
    /// callback, fades its volume and stops (rewinding or not) on request.
    /// </summary>
    public class SimpleAudioSource : MonoBehaviour
    {
        private AudioSource source;
        private AudioEndCallback endCallback;
        private float fadeFrom;
        private float fadeTo;
        private float fadeTime;
        private float fadeDuration;
        private Action fadeEnd;
        private bool playing;

        /// <summary>The volume the sound asked for, before the player's channel volume.</summary>
        public float Volume { get; private set; }
        public float ChannelVolume { get; private set; }

        public void Play(AudioClip clip, bool loop, float volume, float channelVolume, AudioEndCallback callback)
        {
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
            endCallback = callback;
            fadeEnd = null;
            fadeDuration = 0f;
            Volume = volume;
            ChannelVolume = channelVolume;
            source.clip = clip;
            source.loop = loop;
            source.volume = volume * channelVolume;
            source.Play();
            playing = true;
        }

        public void SetChannelVolume(float channelVolume)
        {
            ChannelVolume = channelVolume;
            if (source != null)
            {
                source.volume = Volume * channelVolume;
            }
        }

        public bool IsPlaying()
        {
            return playing && source != null && source.isPlaying;
        }

        /// <summary>Stops the sound; with rewind it starts from the top when played again. The end callback
        /// runs now, or at once on the next frame when immediate is false.</summary>
        public void Stop(bool rewind = false, bool immediate = false)
        {
            if (source == null)
            {
                return;
            }
            if (rewind)
            {
                source.Stop();
            }
            else
            {
                source.Pause();
            }
            if (immediate)
            {
                Finish();
            }
        }

        public void FadeVolume(float target, float duration, Action callback)
        {
            fadeFrom = Volume;
            fadeTo = target;
            fadeTime = 0f;
            fadeDuration = Mathf.Max(duration, 0.0001f);
            fadeEnd = callback;
        }

        private void Update()
        {
            if (fadeDuration > 0f)
            {
                fadeTime += Time.deltaTime;
                Volume = Mathf.Lerp(fadeFrom, fadeTo, fadeTime / fadeDuration);
                SetChannelVolume(ChannelVolume);
                if (fadeTime >= fadeDuration)
                {
                    fadeDuration = 0f;
                    Action end = fadeEnd;
                    fadeEnd = null;
                    if (end != null)
                    {
                        end();
                    }
                }
            }
            if (playing && (source == null || !source.isPlaying))
            {
                Finish();
            }
        }

        private void Finish()
        {
            if (!playing)
            {
                return;
            }
            playing = false;
            AudioEndCallback callback = endCallback;
            endCallback = null;
            if (callback != null)
            {
                callback(this);
            }
        }
    }
}
