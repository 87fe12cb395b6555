using UnityEngine;
using UnityEngine.UI;

// The base armament of the fusion screen: its picture (a long tap opens its details), its name and
// its level now and after the fusion, out of its level cap (OverlapCount + 10); "???" while no
// base is chosen.
public class AddArmorFusionMainCardView : MonoBehaviour, IView<AddArmorFusionModel>
{
    public CardView mainCard;
    public Text cardName;
    public Text currentLevel;
    public Text nextLevel;

    public void Display(AddArmorFusionModel data)
    {
        UserEnhancedArmorModel armor = data == null ? null : data.MainEnhancedSelected;

        mainCard.OnLongTap.RemoveAllListeners();
        if (armor == null)
        {
            mainCard.Display(null, true);
            cardName.text = "???";
            currentLevel.text = "???";
            nextLevel.text = "???";
            return;
        }

        mainCard.Display(armor.EnhancedArmor, true);
        mainCard.OnLongTap.AddListener(() =>
        {
            CardUtils.GoToEnhancedDetails(armor);
        });

        int maxLevel = armor.OverlapCount + AddArmorPushLimitsController.AddArmorDefaultMaxLv;
        cardName.text = armor.Name;
        currentLevel.text = armor.Level + "/" + maxLevel;
        int afterLevel = data.afterLevel < armor.Level ? armor.Level : data.afterLevel;
        nextLevel.text = afterLevel + "/" + maxLevel;
    }
}
