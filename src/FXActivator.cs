/*
 * At Start, collects each direct child in hierarchy order so ActivateFX can address them by index;
 * -1 stops the particle systems under every child, and any other index plays those under that one
 * child.
 */
using UnityEngine;
using System.Collections.Generic;

// stops all child particle systems when game starts, plays one on request
public class FXActivator : MonoBehaviour
{
    private List<GameObject> fxToActivate = new List<GameObject>();
    void Start()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            // Only direct children are listed; deeper particle systems are reached through
            // GetComponentsInChildren.
            fxToActivate.Add(transform.GetChild(i).gameObject);
        }
        ActivateFX(-1);
    }
    public void ActivateFX(int i)
    {
        if (i != -1)
        {
            foreach (ParticleSystem system in fxToActivate[i].GetComponentsInChildren<ParticleSystem>())
            {
                system.Play();
            }
        }
        else
        {
            foreach (GameObject go in fxToActivate)
            {
                foreach (ParticleSystem system in go.GetComponentsInChildren<ParticleSystem>())
                {
                    system.Stop();
                }
            }
        }
    }
}
