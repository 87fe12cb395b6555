/*
 * Holds one drawn card parsed from a response entry. The rarity is not in the entry but looked up
 * in the card master by card_masters_id.
 */
using System.Collections.Generic;

public class GachaResultModel : Model
{
    public int card_masters_id;
    public int card_rarity;
    public string card_name;
    public bool new_flag;
    public int user_cards_id;
    
    public GachaResultModel() { }

    public override void init(Dictionary<string, object> data)
    {
        card_masters_id = System.Convert.ToInt32(data["card_masters_id"]);

        card_name = (string)data["card_name"];

        // Only 1 counts as new; 0 or any other value gives false.
        new_flag = (System.Convert.ToInt32(data["new_flag"]) == 1) ? true : false;

        user_cards_id = System.Convert.ToInt32(data["user_cards_id"]);

        card_rarity = AW_MasterManager.MasterManager.Instanse.CardMaster[card_masters_id].rarity;
    }
}
