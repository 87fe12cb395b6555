// Stand-in for Unity's UnityEngine.AnimationClip: a named clip with a length; nothing is animated.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; internal set; }
        public WrapMode wrapMode { get; set; }
    }
}
