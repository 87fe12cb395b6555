// The quantity dropdown of the item sell popup: offers every number from a lowest to a highest, with
// the one given as chosen; the popup reads the choice back from the dropdown's caption.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupSelectItemDropDownManager : MonoBehaviour
{
    public Dropdown drop;

    public void Display(int min, int max, int selected)
    {
        var options = new List<Dropdown.OptionData>();
        for (int i = min; i <= max; i++)
        {
            options.Add(new Dropdown.OptionData(i.ToString()));
        }
        drop.ClearOptions();
        drop.options = options;
        drop.value = Mathf.Clamp(selected, min, max) - min;
        drop.RefreshShownValue();
    }
}
