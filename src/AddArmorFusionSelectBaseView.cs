using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The armament fusion material picker: the grid of owned armaments (the base and those in a deck
// greyed out), a frame on each picked one, and a footer with the number of picks, the exp they
// give and what they cost. A tap on a card goes to the controller, a long tap to its details.
public class AddArmorFusionSelectBaseView : MonoBehaviour, IView<AddArmorFusionModel>
{
    public AddArmorSelectGridView grid;
    public AddArmorFusionSelectMaterialController controller;
    public Text textSelectedCards;
    public Text textExp;
    public Text textSpendValue;

    public void Display(AddArmorFusionModel data)
    {
        int[] inDeck = data.GetInDeckUserEnhancedArmorIds();
        UserEnhancedArmorModel[] gray = data.addarmors.Where(x =>
            (data.MainEnhancedSelected != null && x.Id == data.MainEnhancedSelected.Id)
            || inDeck.Contains(x.Id)).ToArray();

        grid.OnCardTap.RemoveAllListeners();
        grid.OnCardLongTap.RemoveAllListeners();
        grid.Display(new GridModelBase<UserEnhancedArmorModel>(data.addarmors, null, gray));
        grid.OnCardTap.AddListener(controller.TapCardAction);
        grid.OnCardLongTap.AddListener(CardUtils.GoToEnhancedDetails);

        foreach (UserEnhancedArmorModel selected in data.EnhancedsSelected)
        {
            if (selected != null)
            {
                SetSelectionFrame(selected, true);
            }
        }
        updateFooter(data);
    }

    // Shows or hides the frame of the card of this armament (matched by its user id).
    public void SetSelectionFrame(UserEnhancedArmorModel card, bool state)
    {
        foreach (GridCardBase<UserEnhancedArmorModel> c in grid.GetCards().Values)
        {
            UserEnhancedArmorModel m = c.GetModel();
            if (m != null && m.Id == card.Id && c.SelectFrame != null)
            {
                c.SelectFrame.gameObject.SetActive(state);
            }
        }
    }

    public void updateFooter(AddArmorFusionModel data)
    {
        int count = data.EnhancedsSelected.Count(x => x != null);
        textSelectedCards.text = count + "/" + AddArmorFusionModel.MAX_SELECTED_CARDS;
        textExp.text = data.baseExp.ToString();
        textSpendValue.text = data.spendValue.ToString();
    }
}
