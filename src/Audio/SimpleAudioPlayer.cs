/*
 * Plays each sound on its own child object of one player object that persists across scenes; Play
 * creates that child and its end callback destroys it. Each child's name starts with its channel,
 * and SetVolume uses that prefix to find which playing sources to update. New sources get the
 * channel's volume when they start. Sounds flagged as default are listed in defaults until they
 * end, and StopDefaultSE/VOICE work through that list. The BGM is held separately in bgm, so a new
 * BGM stops the old one first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Audio
{
    /// <summary>
    /// The game's sound player, made on first use and kept across scenes: one BGM at a time, sound effects
    /// (one-shot or looping), system sounds and voices, each channel with its volume from the settings.
    /// "Default" sounds are the ones played without a callback of their own; StopDefaultSE/VOICE stop those.
    /// </summary>
    public class SimpleAudioPlayer : MonoBehaviour
    {
        public static SimpleAudioPlayer instance;

        /// <summary>
        /// Creates the player on first use, on a new object kept across scene loads; AddComponent
        /// runs Awake, which already sets instance to the same component.
        /// </summary>
        public static SimpleAudioPlayer Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("SimpleAudioPlayer");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<SimpleAudioPlayer>();
                }
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        private enum Channel { Bgm, Se, Voice }

        private readonly Dictionary<Channel, float> volumes = new Dictionary<Channel, float> {
            { Channel.Bgm, 1f }, { Channel.Se, 1f }, { Channel.Voice, 1f } };
        private readonly List<KeyValuePair<Channel, SimpleAudioSource>> defaults = new List<KeyValuePair<Channel, SimpleAudioSource>>();
        private SimpleAudioSource bgm;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>Takes the volumes and mutes from the player's settings.</summary>
        public void ConfigVolume()
        {
            SettingModelData setting = UserLoginManager.Instance.setting;
            // Settings store volumes from 0 to 100, so 80 becomes 0.8; a mute flag forces 0
            // whatever the stored value.
            SetBgmVolume(SettingModelData.Is(setting.IsBgmMute) ? 0f : setting.BgmVolume / 100f);
            SetSeVolume(SettingModelData.Is(setting.IsSeMute) ? 0f : setting.SeVolume / 100f);
            SetVoiceVolume(SettingModelData.Is(setting.IsVoiceMute) ? 0f : setting.VoiceVolume / 100f);
        }

        public void SetBgmVolume(float volume) { SetVolume(Channel.Bgm, volume); }
        public void SetSeVolume(float volume) { SetVolume(Channel.Se, volume); }
        public void SetVoiceVolume(float volume) { SetVolume(Channel.Voice, volume); }

        public SimpleAudioSource PlayBgm(AudioClip clip, float volume = 1f)
        {
            // The immediate stop runs the old BGM's end callback now, which destroys its object
            // before the new one starts.
            StopBgm();
            // The BGM loops and is not a default sound, so StopDefaultSE/VOICE never stop it.
            bgm = Play(Channel.Bgm, clip, true, volume, null, false);
            return bgm;
        }

        public void StopBgm()
        {
            if (bgm != null)
            {
                bgm.Stop(true, true);
                bgm = null;
            }
        }

        public SimpleAudioSource PlaySeOneShot(AudioClip clip, float volume = 1f)
        {
            return Play(Channel.Se, clip, false, volume, null, true);
        }

        public SimpleAudioSource PlaySeLoop(AudioClip clip, float volume = 1f)
        {
            return Play(Channel.Se, clip, true, volume, null, true);
        }

        public SimpleAudioSource PlaySe(AudioClip clip, AudioEndCallback callback, float volume = 1f)
        {
            return Play(Channel.Se, clip, false, volume, callback, false);
        }

        public SimpleAudioSource PlaySystemSeOneShot(AudioClip clip, float volume = 1f)
        {
            // Unlike PlaySeOneShot, this sound is not added to defaults, so StopDefaultSE leaves
            // system sounds playing.
            return Play(Channel.Se, clip, false, volume, null, false);
        }

        public SimpleAudioSource PlayVoiceOneShot(AudioClip clip, float volume = 1f)
        {
            return Play(Channel.Voice, clip, false, volume, null, true);
        }

        public SimpleAudioSource PlayVoice(AudioClip clip, AudioEndCallback callback, float volume = 1f)
        {
            return Play(Channel.Voice, clip, false, volume, callback, false);
        }

        public void StopDefaultSE() { StopDefaults(Channel.Se); }
        public void StopDefaultVOICE() { StopDefaults(Channel.Voice); }

        /// <summary>Stops every sound and makes the sources anew (a battle scene starts from silence).</summary>
        public void Remake()
        {
            StopBgm();
            // Each immediate Stop runs the source's end callback, which removes it from defaults
            // and destroys its object.
            foreach (SimpleAudioSource source in GetComponentsInChildren<SimpleAudioSource>(true))
            {
                source.Stop(true, true);
                Destroy(source.gameObject);
            }
            defaults.Clear();
        }

        private SimpleAudioSource Play(Channel channel, AudioClip clip, bool loop, float volume, AudioEndCallback callback, bool isDefault)
        {
            // The name must begin with the channel name, as in "Se:hit", because SetVolume matches
            // sources by that prefix; a renamed object would stop receiving volume changes.
            var go = new GameObject(channel + (clip != null ? ":" + clip.name : string.Empty));
            go.transform.SetParent(transform, false);
            SimpleAudioSource source = go.AddComponent<SimpleAudioSource>();
            KeyValuePair<Channel, SimpleAudioSource> entry = new KeyValuePair<Channel, SimpleAudioSource>(channel, source);
            if (isDefault)
            {
                defaults.Add(entry);
            }
            // The end callback runs once, when the sound ends or is stopped immediately. It
            // removes the default entry, calls the caller's callback, then destroys the object, so
            // a returned source is gone after it ends.
            source.Play(clip, loop, volume, volumes[channel], s => {
                defaults.Remove(entry);
                if (callback != null)
                {
                    callback(s);
                }
                if (s != null)
                {
                    Destroy(s.gameObject);
                }
            });
            return source;
        }

        private void StopDefaults(Channel channel)
        {
            // Loops over a copy because each immediate Stop runs the end callback, which removes
            // entries from defaults during the loop.
            foreach (var entry in defaults.ToArray())
            {
                if (entry.Key == channel && entry.Value != null)
                {
                    entry.Value.Stop(true, true);
                }
            }
        }

        private void SetVolume(Channel channel, float volume)
        {
            // Stored first so that sources started later use it. Each source keeps its own volume:
            // a sound at 0.5 on a channel set to 0.8 plays at 0.4.
            volumes[channel] = volume;
            foreach (SimpleAudioSource source in GetComponentsInChildren<SimpleAudioSource>(true))
            {
                if (source.name.StartsWith(channel.ToString()))
                {
                    source.SetChannelVolume(volume);
                }
            }
        }
    }
}
