using UnityEngine;
using UnityEngine.UI;

// Base of the views that show one card or item picture: the picture, and what stands in its
// place when there is nothing to show.
public class ItemView : MonoBehaviour
{
    public Image Portrait;
    public Image Placeholder;

    // Shows the picture and hides the placeholder, or the other way round.
    protected void ShowPortrait(bool show)
    {
        if (Portrait != null)
        {
            Portrait.gameObject.SetActive(show);
        }
        if (Placeholder != null)
        {
            Placeholder.gameObject.SetActive(!show);
        }
    }
}
