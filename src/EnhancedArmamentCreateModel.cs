/*
 * One row of data for creating an enhanced armament: an id, a group id, the id of the material
 * item master, and the quantity needed. All four values are plain ints with no checks. The copy
 * constructor copies them after the base Model fields, and a null origin leaves them at zero.
 */
using UnityEngine;

[System.Serializable]
public class EnhancedArmamentCreateModel : Model
{
    private int id;
    private int group_id;
    private int enhancedArmamentMaterialItemMastersId;
    private int quantity;

    public EnhancedArmamentCreateModel(EnhancedArmamentCreateModel origin) : base(origin)
    {
        if (origin == null) return;

        id = origin.id;
        group_id = origin.group_id;
        enhancedArmamentMaterialItemMastersId = origin.enhancedArmamentMaterialItemMastersId;
        quantity = origin.quantity;
    }

    public EnhancedArmamentCreateModel() : base()
    {
    }

    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    public int GroupId
    {
        get { return group_id; }
        set { group_id = value; }
    }

    public int EnhancedArmamentMaterialItemMastersId
    {
        get { return enhancedArmamentMaterialItemMastersId; }
        set { enhancedArmamentMaterialItemMastersId = value; }
    }

    public int Quantity
    {
        get { return quantity; }
        set { quantity = value; }
    }
}
