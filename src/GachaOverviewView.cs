/*
 * Holds a row template and a parent transform; Display has an empty body.
 */
using UnityEngine;

public class GachaOverviewView : MonoBehaviour
{
    public GachaOverviewNameView text;
    public Transform itemOrigin;

    public void Display()
    {
    }
}
