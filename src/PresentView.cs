// One row of the present box: the present's message, how many it holds and until when it can be
// taken, and its receive button, which is shut while taking it would go over what the player may hold.
using UnityEngine;
using UnityEngine.UI;

public class PresentView : MonoBehaviour, IView<PresentModel>
{
    public Text messageText;
    public Text quantityText;
    public Text limitText;
    public Button receiveBt;

    public void Display(PresentModel data)
    {
        if (messageText != null)
        {
            messageText.text = data.message;
        }
        if (quantityText != null)
        {
            quantityText.text = "×" + data.quantity;
        }
        if (limitText != null)
        {
            limitText.text = data.close_datetime;
        }
        if (receiveBt != null)
        {
            receiveBt.interactable = !data.count_limit;
        }
    }
}
