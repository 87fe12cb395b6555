/*
 * Serializable item type with no fields of its own; its copy constructor just passes the source
 * instance to ItemModel's constructor.
 */
using UnityEngine;

[System.Serializable]
public class EnhancedArmamentMaterialItemModel : ItemModel
{
    public EnhancedArmamentMaterialItemModel(EnhancedArmamentMaterialItemModel origin) : base(origin)
    {
        if (origin == null) return;
    }

    public EnhancedArmamentMaterialItemModel()
    {
    }
}
