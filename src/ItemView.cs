using UnityEngine;
using UnityEngine.UI;

// Base of the views that show one card or item picture: the picture, and what stands in its
// place when there is nothing to show.
public class ItemView : MonoBehaviour
{
    public Image Portrait;
    public Image Placeholder;

    // Shows the picture and hides the placeholder, or the other way round (a picture on the
    // view's own object is left showing, so that the view itself stays active).
    protected void ShowPortrait(bool show)
    {
        SetShown(Portrait, show);
        SetShown(Placeholder, !show);
    }

    private void SetShown(Image image, bool show)
    {
        if (image != null && image.gameObject != gameObject)
        {
            image.gameObject.SetActive(show);
        }
    }
}
