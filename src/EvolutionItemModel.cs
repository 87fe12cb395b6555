/*
 * Item data for card evolution: its own id, a group id, the card master id it applies to, and the
 * evolution material group id.
 */
using UnityEngine;

[System.Serializable]
public class EvolutionItemModel : ItemModel
{
    private int id;
    private int groupId;
    private int cardMastersId;
    private int evolutionMaterialGroupMastersId;

    public EvolutionItemModel(EvolutionItemModel origin) : base(origin)
    {
        if (origin == null) return;

        id = origin.id;
        groupId = origin.groupId;
        cardMastersId = origin.cardMastersId;
        evolutionMaterialGroupMastersId = origin.evolutionMaterialGroupMastersId;
    }

    public EvolutionItemModel()
    {
    }

    /// <summary>
    /// This Id hides ItemModel.Id and reads the class's own id field. Code holding the object as
    /// ItemModel, including ItemMaster.GetById, sees alm instead.
    /// </summary>
    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    public int GroupId
    {
        get { return groupId; }
        set { groupId = value; }
    }
    public int CardMastersId
    {
        get { return cardMastersId; }
        set { cardMastersId = value; }
    }
    public int EvolutionMaterialGroupMastersId
    {
        get { return evolutionMaterialGroupMastersId; }
        set { evolutionMaterialGroupMastersId = value; }
    }
}
