using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The stats panel of one deck slot: level, HP, attack, defence and speed of the slot's card with
// what its sub cards add; "???" where a value is missing.
public class CardStats : MonoBehaviour
{
    public Text hp;
    public Text atk;
    public Text def;
    public Text agi;
    public Text lv;
    public Button flipButton;
    private static string dunnoText = "???";

    // A slot's cards (index 0 the main card, then the sub cards, by user card id).
    public void Display(Dictionary<int, int> slotCards, AW_DataClasses.UserCardList userCards)
    {
        Display(CardUtils.CalculateAvaterParam(slotCards, userCards));
    }

    // Values by key: 1 HP, 2 attack, 3 defence, 4 speed, 5 level; null shows none.
    public void Display(Dictionary<int, int> param)
    {
        if (param == null)
        {
            Display(0, 0, 0, 0, 0);
            return;
        }
        Display(Get(param, 5), Get(param, 1), Get(param, 2), Get(param, 3), Get(param, 4));
    }

    public void Display(int lv, int hp, int atk, int def, int agi)
    {
        SetText(this.lv, lv);
        SetText(this.hp, hp);
        SetText(this.atk, atk);
        SetText(this.def, def);
        SetText(this.agi, agi);
    }

    // Called half-way through the panel's flip animation; the panel has one face of values, so
    // there is nothing to swap.
    public void Flip()
    {
    }

    private static int Get(Dictionary<int, int> param, int key)
    {
        int value;
        return param.TryGetValue(key, out value) ? value : 0;
    }

    private static void SetText(Text text, int value)
    {
        if (text != null)
        {
            text.text = value > 0 ? value.ToString() : dunnoText;
        }
    }
}
