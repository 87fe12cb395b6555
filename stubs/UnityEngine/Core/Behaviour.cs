// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool enabledFlag = true;
        internal bool awoken;
        bool activeAndEnabled; // as the engine's: from just before OnEnable until OnDisable

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                // With isDestroyed set, only the flag changes here, whereas Unity throws when a
                // destroyed component is touched.
                if (awoken && !isDestroyed && owner != null && owner.activeInHierarchy)
                {
                    activeAndEnabled = value;
                    if (value)
                    {
                        OnBehaviourEnabled();
                    }
                    else
                    {
                        OnBehaviourDisabled();
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return activeAndEnabled && !isDestroyed; }
        }

        internal override void OnBecameActive()
        {
            if (!awoken)
            {
                awoken = true;
                OnAwake();
            }
            if (enabledFlag && !isDestroyed && owner.activeInHierarchy)
            {
                activeAndEnabled = true;
                OnBehaviourEnabled();
            }
        }

        internal override void OnBecameInactive()
        {
            if (awoken && enabledFlag)
            {
                activeAndEnabled = false;
                OnBehaviourDisabled();
            }
        }

        internal virtual void OnAwake()
        {
        }

        internal virtual void OnBehaviourEnabled()
        {
        }

        internal virtual void OnBehaviourDisabled()
        {
        }
    }
}
