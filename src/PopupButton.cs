/*
 * Forwards a click, tagged with this button's label, to the popup view.
 */
using UnityEngine;

public class PopupButton : MonoBehaviour
{
  public PopupModel.ComponentLabel label;
  public PopupView view;

  public void Click()
  {
      view.Click(this.label);
  }
}
