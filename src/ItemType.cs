/*
 * Defines the item master, the base item model with its type enum, and helpers that turn item
 * types into display labels or short codes. ItemMaster keeps separate lists for combine items,
 * enhanced armor, armor materials, armor create rows and plain items. Its copy constructor
 * rebuilds each list with the element types' copy constructors, and lookup by id searches only the
 * plain item list. ItemModel stores the id, name, description and type shared by every item
 * subclass. ItemTypeExt maps each ItemType to a code by its numeric value.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class ItemMaster : SystemModel, IMasterModel<ItemModel>
{
    private List<CombineItemModel> combine_item_list = new List<CombineItemModel>();
    private List<EnhancedArmamentItemModel> enhanced_armor_list = new List<EnhancedArmamentItemModel>();
    private List<EnhancedArmamentMaterialItemModel> enhanced_material_list=new List<EnhancedArmamentMaterialItemModel>();
    private List<EnhancedArmamentCreateModel> enhanced_create_list=new List<EnhancedArmamentCreateModel>();
    private List<ItemModel> item_list = new List<ItemModel>();

    public ItemMaster(ItemMaster origin) : base(origin)
    {
        if (origin == null) return;
        // Each list is rebuilt element by element, so the copy's lists and items are separate
        // objects from the origin's.
        combine_item_list = origin.combine_item_list.Select(x => new CombineItemModel(x)).ToList();
        enhanced_armor_list = origin.enhanced_armor_list.Select(x => new EnhancedArmamentItemModel(x)).ToList();
        enhanced_material_list = origin.enhanced_material_list.Select(x => new EnhancedArmamentMaterialItemModel(x)).ToList();
        enhanced_create_list = origin.enhanced_create_list.Select(x => new EnhancedArmamentCreateModel(x)).ToList();
        // Elements of item_list are copied as plain ItemModel, so a subclass instance in the
        // origin's list becomes a base ItemModel in the copy and loses its extra fields.
        item_list = origin.item_list.Select(x => new ItemModel(x)).ToList();
    }

    public ItemMaster() : base()
    {
    }

    /// <summary>
    /// Each call returns a new array, but its elements are the stored models, so changes made to
    /// them show in the master.
    /// </summary>
    public EnhancedArmamentItemModel[] EnhancedArmorList
    {
        get
        {
            return enhanced_armor_list.ToArray();
        }
    }

    public EnhancedArmamentMaterialItemModel[] EnhancedMaterialList
    {
        get
        {
            return enhanced_material_list.ToArray();
        }
    }
    public EnhancedArmamentCreateModel[] EnhancedCreateList
    {
        get
        {
            return enhanced_create_list.ToArray();
        }
    }
    /// <summary>
    /// Returns the first item in item_list whose Id matches, or null when none does; the enhanced
    /// armor, material and create lists are not searched.
    /// </summary>
    public ItemModel GetById(int id)
    {
        return item_list.FirstOrDefault(m => m.Id == id);
    }
}

[System.Serializable]
public class ItemModel : Model
{
    /// <summary>
    /// alm backs both Id and masterId, so writing either one changes the other.
    /// </summary>
    protected int alm;
    protected string name;
    protected string description;
    protected ItemType type;

    public ItemModel(ItemModel origin) : base(origin)
    {
        if (origin == null) return;

        alm = origin.alm;
        name = origin.name;
        description = origin.description;
        type = origin.type;
    }

    public ItemModel()
    {
    }

    public int Id
    {
        get { return alm; }
        set { alm = value; }
    }

    // The item's master id: the number Id gives.
    protected int masterId
    {
        get { return alm; }
        set { alm = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string Description
    {
        get { return description; }
        set { description = value; }
    }

    public ItemType Type
    {
        get { return type; }
        set { type = value; }
    }

    /// <summary>
    ///   <para>Converts item type to a string that can be shown in UI.</para>
    /// </summary>
    public static string ItemType2String(ItemType t)
    {
        // NONE has no case, so NONE and any value outside the enum reach default and throw. For
        // example, an item whose type was never set is NONE and cannot be labeled here.
        switch (t)
        {
            case ItemType.CURRENCY:
                return "リンクコイン";
            case ItemType.VIRTUAL_CURRENCY:
                return "星屑石";
            case ItemType.FREE_GACHA_POINTS:
                return "フレンドポイント";
            case ItemType.CARD:
                return "カード";
            case ItemType.ADDARMOR_CARD:
                return "強化外装";
            case ItemType.DEFAULT:
                return "通常アイテム";
            case ItemType.FUSION:
                return "強化・売却アイテム";
            case ItemType.CARD_UPGRADE:
                return "カード覚醒アイテム";
            case ItemType.ADDARMOR_FUSION:
                return "強化外装素材アイテム";
            case ItemType.EXCHANGE:
                return "交換用アイテム";
            case ItemType.EVENT:
                return "イベントアイテム";
            case ItemType.EVENT_POINTS:
                return "イベントポイント";
            case ItemType.SINGLE_GACHA_TICKET:
                return "単発ガシャチケット";
            case ItemType.MULTIPLE_GACHA_TIKET:
                return "連続ガシャチケット";
            case ItemType.UPGRADE:
                return "強化素材";
            default:
                throw new System.Exception("Unknown item type");
        }
    }
    /// <summary>
    /// Ids 1 to 5 pick a specific single-ticket label. Any other id, including 0 or a negative
    /// number, gets the generic label, which is the same string ItemType2String gives for
    /// SINGLE_GACHA_TICKET.
    /// </summary>
    public static string SingleGasyaString(int id)
    {
        switch (id)
        {
            case 1:
                return "ガシャチケット";
            case 2:
                return "チュートリアル突破ガシャチケット";
            case 3:
                return "SR以上確定ガシャチケット";
            case 4:
                return "SR確定ガシャチケット";
            case 5:
                return "SSR確定ガシャチケット";
            default:
                return "単発ガシャチケット";
        }
    }
    /// <summary>
    /// Every id, including 1, gets the same label.
    /// </summary>
    public static string MultiGasyaString(int id)
    {
        switch (id)
        {
            case 1:
                return "１０連ガシャチケット";
            default:
                return "１０連ガシャチケット";
        }
    }

    // << Enums >>

    public enum ItemType
    {
        /// <summary>
        /// Values run from NONE = 0 to UPGRADE = 15 in declaration order. ItemTypeExt.strs is
        /// indexed by these numbers, so inserting or reordering members shifts every code after
        /// that point.
        /// </summary>
        NONE = 0,
        CURRENCY, // リンクコイン
        VIRTUAL_CURRENCY, // ジェム
        FREE_GACHA_POINTS, // フリーガチャポインツ
        CARD, // カード
        ADDARMOR_CARD,// 強化外装カード
        DEFAULT, // 通常アイテム（サーバに照会し、type2を参照）
        FUSION, //強化/売却
        CARD_UPGRADE, // カード覚醒
        ADDARMOR_FUSION, // 強化外装の強化素材
        EXCHANGE, // 交換用アイテム
        EVENT, // イベントアイテム
        EVENT_POINTS, // イベントポイント
        SINGLE_GACHA_TICKET, // 単発ガシャチケット
        MULTIPLE_GACHA_TIKET, // 連続ガシャチケット
        UPGRADE, // 強化素材



    }
}

public static class ItemTypeExt
{
    /// <summary>
    /// Indexed by ItemType's numeric value, so entry order must match the enum: 16 entries for
    /// values 0 to 15.
    /// </summary>
    static string[] strs = new string[]
     {
        "NONE"
        ,"CURRENCY" // リンクコイン
        ,"VIRTUAL_CURRENCY" // ジェム
        ,"FREE_GACHA_POINTS" // フリーガチャポインツ
        ,"CARD" // カード
        ,"IEA"// 強化外装カード
        ,"DEFAULT" // 通常アイテム（サーバに照会し、type2を参照）
        ,"FUSION" //強化/売却
        ,"ICA" // カード覚醒
        ,"IEA" // 強化外装の強化素材
        ,"IEC" // 交換用アイテム
        ,"IEV" // イベントアイテム
        ,"EVENT_POINTS" // イベントポイント
        ,"IGS" // 単発ガシャチケット
        ,"IGC" // 連続ガシャチケット
        ,"ISS" // 強化素材
     };
    public static string GetItemTypeString(this ItemModel.ItemType itemType)
    {
        // Casts to int and indexes strs directly: CARD (4) yields the fifth entry. A value outside
        // 0 to 15 throws IndexOutOfRangeException rather than returning a default.
        return strs[(int)itemType];
    }
    /// <summary>
    /// Checks an int against the enum's declared values: 0 to 15 pass, while 16 or -1 fail. It can
    /// guard an int before it is cast to ItemType and passed to GetItemTypeString.
    /// </summary>
    public static bool IsDefined(int n)
    {
        return System.Enum.IsDefined(typeof(ItemModel.ItemType), n);
    }
}
