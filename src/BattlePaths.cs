/*
 * Builds ChildrenAssetLoader locators for battle BGM, ability icons and text, result-screen drop
 * icons and enhanced-armor icons. Each method creates a new loader, sets a fixed parent folder,
 * and builds a child name from a prefix and an id. Most ids are zero-padded to a fixed width.
 * DropItem is the only method that chooses its folder and name format from its input. Nothing here
 * is shared between calls.
 */
using UnityEngine;
using AssetBundles;

public class BattlePaths {
    private const string BATTLE_BGM = "BattleBgm/";

    private const string ENHANCED_ICON = "EnhancedIcon/";
    private const string ENHANCED_TXT = "EnhancedTxt/";

    /// <summary>
    /// 戦闘結果画面のカードアイコンパス
    /// </summary>
    private const string CARD_ICONS = "Cards/";
    /// <summary>
    /// 戦闘結果画面の重装レシピアイコンパス
    /// </summary>
    private const string ADD_ARMOR_RECIPES = "AddArmorRecipes/";
    /// <summary>
    /// 戦闘結果画面のアイテムアイコンパス
    /// </summary>
    private const string DROP_ITEM = "Items/";
    /// <summary>
    /// バトル画面の強化重装アイコンパス
    /// </summary>
    private const string ENHANCED_ARMOR_ICON = "EnhancedArmor/";


    public static ChildrenAssetLoader GetNormalBgm(int bgmId)
    {
        var ret = new ChildrenAssetLoader();
        ret.parentName = BATTLE_BGM;
        // PadLeft only widens and never truncates: bgmId 7 gives "BGM_BAT_007", while 1234 stays
        // "BGM_BAT_1234". GetBossBgm uses the same folder and padding with the "BGM_BOS_" prefix.
        ret.childrenName = "BGM_BAT_" + bgmId.ToString().PadLeft(3, '0');

        return ret;
    }

    public static ChildrenAssetLoader GetBossBgm(int bgmId)
    {
        var ret = new ChildrenAssetLoader();
        ret.parentName = BATTLE_BGM;
        ret.childrenName = "BGM_BOS_" + bgmId.ToString().PadLeft(3, '0');

        return ret;
    }

    public static ChildrenAssetLoader GetEnhancedIconPath( int iconId )
    {
        var ret = new ChildrenAssetLoader();
        ret.parentName = ENHANCED_ICON;
        // iconId 3 gives "battle_ability_icon_03". GetEnhancedTxtPath pads to the same two-digit
        // width.
        ret.childrenName = "battle_ability_icon_" + iconId.ToString().PadLeft(2, '0');

        return ret;
    }

    public static ChildrenAssetLoader GetEnhancedTxtPath( int stringId )
    {
        var ret = new ChildrenAssetLoader();
        ret.parentName = ENHANCED_TXT;
        ret.childrenName = "battle_ability_txt_" + stringId.ToString().PadLeft(2, '0');

        return ret;
    }
    /// <summary>
    /// 戦闘結果画面のアイテムアイコンのパス
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public static ChildrenAssetLoader DropItem(int itemType, int itemId)
    {
        var ret = new ChildrenAssetLoader();
        // The int is cast to DbItemFollState. Any value that is neither CARD nor ADDARMORRECIPE,
        // including values outside the enum, goes to the generic item branch.
        if((DbItemFollState)itemType == DbItemFollState.CARD)
        {
            //カード
            ret.parentName = CARD_ICONS;
            // Cards and add-armor recipes build the same child name and differ only in their
            // folder. itemId 42 gives "ICO_SQCH_000000042".
            ret.childrenName = "ICO_SQCH_" + itemId.ToString().PadLeft(9, '0');
        }
        else if((DbItemFollState)itemType == DbItemFollState.ADDARMORRECIPE)
        {
            //重装レシピ
            ret.parentName = ADD_ARMOR_RECIPES;
            ret.childrenName = "ICO_SQCH_" + itemId.ToString().PadLeft(9, '0');
        }
        else
        {
            //その他のアイテム
            ret.parentName = DROP_ITEM;
            // Neither number is padded: itemType 3 and itemId 100003 give "ITM_3_100003".
            ret.childrenName = "ITM_" + itemType + "_" + itemId;
        }
        return ret;
    }
    /// <summary>
    /// バトル画面の強化重装アイコンのパス
    /// </summary>
    /// <param name="enhancedArmorId"></param>
    /// <param name="isOn"></param>
    /// <returns></returns>
    public static ChildrenAssetLoader BattleEnhancedArmorIcon(int enhancedArmorId, bool isOn)
    {
        var ret = new ChildrenAssetLoader();
        ret.parentName = ENHANCED_ARMOR_ICON;
        if (isOn == true)
        {
            // enhancedArmorId 12 gives "BAT_EA_0000012_ON", and the false branch ends in "_OFF".
            // The folder is the same for both states.
            ret.childrenName = "BAT_EA_" + enhancedArmorId.ToString().PadLeft(7, '0') + "_ON";
        }
        else
        {
            ret.childrenName = "BAT_EA_" + enhancedArmorId.ToString().PadLeft(7, '0') + "_OFF";
        }
        return ret;
    }

}
