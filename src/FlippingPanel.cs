/*
 * Flip fires the Animator's "Flip" trigger; SwapInfo calls Flip on the parent's CardStats
 * component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Timers;
using DG.Tweening;

public class FlippingPanel : MonoBehaviour
{
    RectTransform rt;
    
    public void Flip()
    {
        this.gameObject.GetComponent<Animator>().SetTrigger("Flip");
    }

    public void SwapInfo()
    {
        this.transform.parent.GetComponent<CardStats>().Flip();
    }

}
