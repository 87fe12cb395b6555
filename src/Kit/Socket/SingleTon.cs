// The socket kit's base of singleton components: Awake makes this the instance.
using UnityEngine;

namespace Kit.Socket
{
    public class SingleTon<T> : MonoBehaviour where T : SingleTon<T>
    {
        public static T Instance { get; private set; }

        public virtual void Awake()
        {
            Instance = (T)this;
        }
    }
}
