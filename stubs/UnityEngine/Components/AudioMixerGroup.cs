// Stand-in for Unity's UnityEngine.Audio.AudioMixerGroup: a mixer output that a source can be routed to;
// nothing is mixed.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
