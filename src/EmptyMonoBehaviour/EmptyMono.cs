// A component with no behaviour of its own: APIManager adds it to a hidden object to run its coroutines on.
using UnityEngine;

namespace EmptyMonoBehaviour
{
    public class EmptyMono : MonoBehaviour
    {
    }
}
