// A component with no behaviour of its own: APIManager and Utils add it to hidden objects to run their coroutines on.
using UnityEngine;

namespace EmptyMonoBehaviour
{
    public class EmptyMono : MonoBehaviour
    {
    }
}
