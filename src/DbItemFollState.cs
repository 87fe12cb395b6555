/// <summary>
/// The kind of a dropped item, as its item_type_masters_id (GameDefine.itemType): a card (4) or an
/// enhanced armament (5), whose pictures lie in AddArmorRecipes/ (AssetBundles' ADDARMOR_PATH).
/// </summary>
public enum DbItemFollState
{
    CARD = 4,
    ADDARMORRECIPE = 5,
}
