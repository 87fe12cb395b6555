// Stand-in for the SmartBeat crash-report SDK's SmartBeatBehaviour: a component that does nothing here
// (no crash reports are sent).
using UnityEngine;

namespace SmartBeat
{
    public class SmartBeatBehaviour : MonoBehaviour
    {
    }
}
