/*
 * A consent view whose Display takes the shop model but changes nothing on screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupParentConsentConfView : MonoBehaviour, IView<ShopBuyItemModel>
{
    public virtual void Display(ShopBuyItemModel data) { }
}
