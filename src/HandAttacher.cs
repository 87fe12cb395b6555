/*
 * At Start, this object is re-parented under handTranform so it follows the hand.
 */
using UnityEngine;

public class HandAttacher : MonoBehaviour
{
    public Transform handTranform;

    void Start()
    {
        transform.parent = handTranform;
    }
}
