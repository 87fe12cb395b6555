// The game's base of a screen's controller component: the scene manager tells it when a transition to its screen ends.
using UnityEngine;

public class Controllable : MonoBehaviour
{
    public virtual void OnTransition(bool isBack)
    {
    }
}
