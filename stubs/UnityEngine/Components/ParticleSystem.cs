// Stand-in for Unity's ParticleSystem: keeps its settings and whether it is playing; a system that does
// not loop stops by itself once its duration has run. No particle is simulated or drawn.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ParticleSystem : Component, IFrameTicked
    {
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }

        // What the system holds while it runs. A copy made by Instantiate starts afresh, as in Unity.
        private sealed class Runtime
        {
            internal ParticleSystem owner;
            internal bool playing;
            internal bool started;
            internal float time;
        }

        private Runtime runtime;
        private bool emissionEnabled = true;

        // Unity's defaults for a new system.
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public float startSize = 1f;
        public Color startColor = Color.white;
        public float playbackSpeed = 1f;

        public ParticleSystem()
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

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public bool isPlaying
        {
            get { return R.playing; }
        }

        public bool isStopped
        {
            get { return !R.playing; }
        }

        public void Play(bool withChildren = true)
        {
            ComponentTicker.Add(this);
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.R.started = true;
                if (!p.R.playing)
                {
                    p.R.time = 0f;
                    p.R.playing = true;
                }
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.R.started = true;
                p.R.playing = false;
                p.R.time = 0f;
            }
        }

        public void Clear(bool withChildren = true)
        {
        }

        /// <summary>
        /// Unity also counts a stopped system as alive while its particles still live; with no
        /// particles simulated, only a playing system counts here.
        /// </summary>
        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (p.R.playing)
                {
                    return true;
                }
            }
            return false;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        void IFrameTicked.Tick(float deltaTime, float unscaledDeltaTime)
        {
            // Unity starts a play-on-awake system as soon as its object is activated. Here
            // isPlaying stays false until this first tick. A Play or Stop called before it marks
            // the system started, so playOnAwake no longer applies.
            if (!R.started)
            {
                // First frame active: a system set to play on awake starts by itself.
                R.started = true;
                R.playing = playOnAwake;
            }
            if (!R.playing)
            {
                return;
            }
            R.time += deltaTime * playbackSpeed;
            if (!loop && R.time >= duration)
            {
                R.playing = false;
                R.time = 0f;
            }
        }
    }
}
