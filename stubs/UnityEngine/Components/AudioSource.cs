// Stand-in for Unity's AudioSource: keeps its settings and plays nothing, but counts a clip's time as it
// would run, so that isPlaying stays true until the clip's length has passed (for ever when looping).
using UnityEngine.Audio;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AudioSource : Behaviour, IFrameTicked
    {
        // What the source holds while it plays. A copy made by Instantiate starts afresh, as in Unity.
        private sealed class Runtime
        {
            internal AudioSource owner;
            internal bool playing;
            internal bool paused;
            internal bool started;
            internal float oneShotLeft;
            internal float time;
        }

        private Runtime runtime;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;

        public AudioSource()
        {
            ComponentTicker.Add(this);
        }

        private Runtime R
        {
            get
            {
                if (runtime == null || !ReferenceEquals(runtime.owner, this))
                {
                    runtime = new Runtime { owner = this };
                    ComponentTicker.Add(this);
                }
                return runtime;
            }
        }

        // Playback position in seconds.
        public float time
        {
            get { return R.time; }
            set { R.time = value; }
        }

        public bool isPlaying
        {
            get { return (R.playing && !R.paused) || R.oneShotLeft > 0f; }
        }

        public void Play()
        {
            ComponentTicker.Add(this);
            R.started = true;
            R.paused = false;
            time = 0f;
            R.playing = clip != null;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            ComponentTicker.Add(this);
            if (clip != null && clip.length > R.oneShotLeft)
            {
                R.oneShotLeft = clip.length;
            }
        }

        public void Stop()
        {
            R.playing = false;
            R.paused = false;
            R.oneShotLeft = 0f;
            time = 0f;
        }

        public void Pause()
        {
            R.paused = R.playing;
        }

        public void UnPause()
        {
            R.paused = false;
        }

        // Unity makes a passing object that plays the clip once; nothing is heard here.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }

        void IFrameTicked.Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (!R.started)
            {
                R.started = true;
                if (playOnAwake && enabled && clip != null && !R.playing)
                {
                    Play();
                }
            }
            // Sound runs in real time, whatever Time.timeScale says.
            float step = unscaledDeltaTime * (pitch < 0f ? -pitch : pitch);
            if (R.oneShotLeft > 0f)
            {
                R.oneShotLeft -= step;
            }
            if (!R.playing || R.paused || !enabled)
            {
                return;
            }
            time += step;
            float length = clip != null ? clip.length : 0f;
            if (time >= length)
            {
                if (loop && length > 0f)
                {
                    time %= length;
                }
                else if (!loop)
                {
                    R.playing = false;
                    time = 0f;
                }
            }
        }
    }
}
