/*
 * Turns cousin on and off along with this object.
 */
using UnityEngine;

public class CousinActivator : MonoBehaviour
{
    public GameObject cousin;

    void OnEnable()
    {
        cousin.SetActive(true);
    }

    void OnDisable()
    {
        cousin.SetActive(false);
    }
}
