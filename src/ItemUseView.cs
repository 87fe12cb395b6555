/*
 * Copies the three text fields of an ItemUseModel into the matching UI Text components.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemUseView : MonoBehaviour, IView<ItemUseModel>
{

    public Text item_name;

    public Text item_discription;

    public Text item_value_text;

    public void Display(ItemUseModel data)
    {
        item_name.text = data.item_name;
        item_discription.text = data.item_discription;
        item_value_text.text = data.item_value_text;
    }
}
