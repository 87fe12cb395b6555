using System.Collections.Generic;
using AW_MasterManager;
using UnityEngine.UI;

/// <summary>
/// The abilities popup (PopupAbility) that a battle's confirmation opens with an AbilityModel: the ability of each
/// deck slot's main card (slots 1 to 3) and, with a helper, the helper card's, by name and description.
/// </summary>
public class PopupAbilityScene : UIScene
{
    public Text[] abilityNames = new Text[4];
    public Text[] abilityDescriptions = new Text[4];

    public override void Load(IModel data)
    {
        AbilityModel model = (AbilityModel)data;
        for (int slot = 1; slot <= 3; slot++)
        {
            int ability_id;
            Display(slot - 1, model.ability_ids.TryGetValue(slot, out ability_id) ? ability_id : 0);
        }
        abilityNames[3].gameObject.SetActive(model.friend_model != null);
        abilityDescriptions[3].gameObject.SetActive(model.friend_model != null);
        if (model.friend_model != null)
        {
            Display(3, model.friend_model.card_master_data.card_ability_masters_id);
        }
    }

    private void Display(int index, int ability_id)
    {
        Dictionary<int, AbilityMaster> masters = MasterManager.Instanse.AbilityMaster;
        if (ability_id > 0 && masters != null && masters.ContainsKey(ability_id))
        {
            abilityNames[index].text = masters[ability_id].name.Replace("＿", "\n");
            abilityDescriptions[index].text = masters[ability_id].description_text.Replace("＿", "\n");
        }
        else
        {
            abilityNames[index].text = "なし";
            abilityDescriptions[index].text = "アビリティがありません。";
        }
    }

    public void OnClickClose()
    {
        UISceneManager.Instance.Back(true);
    }
}
