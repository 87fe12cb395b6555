/*
 * Item data carrying the card exp, card skill exp and disposal price that a combine item grants,
 * on top of the base item fields. The copy constructor copies the base fields through ItemModel,
 * then these three values; a null origin leaves them at zero.
 */
using UnityEngine;

[System.Serializable]
public class CombineItemModel : ItemModel
{
    private int grant_card_exp;
    private int grant_card_skill_exp;
    private int disposal_price;

    public CombineItemModel(CombineItemModel origin) : base(origin)
    {
        if (origin == null) return;

        grant_card_exp = origin.grant_card_exp;
        grant_card_skill_exp = origin.grant_card_skill_exp;
        disposal_price = origin.disposal_price;
    }

    public CombineItemModel()
    {
    }

    public int GrantCardExp
    {
        get { return grant_card_exp; }
        set { grant_card_exp = value; }
    }

    public int GrantCardSkillExp
    {
        get { return grant_card_skill_exp; }
        set { grant_card_skill_exp = value; }
    }

    public int DisposalPrice
    {
        get { return disposal_price; }
        set { disposal_price = value; }
    }
}
