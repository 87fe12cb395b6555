// Stand-in for Unity's UnityEngine.AudioClip: a named clip with a length; nothing is played.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }
}
