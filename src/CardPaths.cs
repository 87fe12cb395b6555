/*
 * Produces asset name strings for card art, portraits, frames, type and area icons, armor,
 * materials, banners and character-mission images. Each method joins a fixed prefix with its ids,
 * mostly zero-padded to a fixed width. The returned names hold no folder, except that the armor
 * and material names are prefixed with one of two private static strings, and both start empty. No
 * method changes state apart from reading those two fields.
 */
using UnityEngine;

/// <summary>
/// UI向け各種図鑑ID＆カード系資材IDとパスの割り当て
/// </summary>
public class CardPaths
{
    //-------------------------------------------------------------------
    // 各カードリソースのPathリスト.
    private const string CARD_PATH = "Cards/";
    private const string PORTRAIT_PATH = "Cards/Character Portrait/";
    private const string BATTLE_CARD_PATH = "Cards/Battle/";
    private const string BACKGROUND_PATH = "Backgrounds/";
    private const string FRAME_PATH = "Frames/";
    private const string TYPE_PATH = "Types/";
    private const string COMBAT_BKG_PATH = "BigCards/";
    private const string AREA_PATH = "Areas/";
    private const string BIG_PORTRAIT_PATH = "Main Portrait/";
    private const string MAIN_ICON_PATH = "MainIcons/";
    private const string BIG_CARDS = "BigCards/";
    private const string ITEM_PATH = "Items/";
    private const string CUTINS = "Cutins/";
    private const string SMALLCUTINS = "SmallCutins/";
    private const string TIMELINE = "Timeline/";
    private const string ENHANCED_ARMOR_PATH = "EnhancedArmor/";
    private const string BATTLE_SP_ICONS_PATH = "BattleSp/";
    private const string GASHA_BUNNER_PATH = "GachaBunner/";
    private const string SKILL_NAME_PATH = "SkillName/"; // スキル名テキストのパス
    private const string CHARACTER_MISSION_PATH = "CharacterMission/";// キャラミッションUIのパス

    // キャラクターカード.wholecardset
    public static string BigCard(int cardNumber) {
        // cardNumber 1234 gives "car_ch_000001234".
        string wPath = "car_ch_" + cardNumber.ToString().PadLeft(9, '0') + "";
        return wPath;
    }
    // 全身サムネ.wholecardset
    public static string WholeCard(int cardNumber) {
        // Uses the same "ico_sqch_" prefix as Portrait, but with a single nine-digit id instead of
        // three padded parts.
        string wPath = "ico_sqch_" + cardNumber.ToString().PadLeft(9, '0') ;
        return wPath;
    }

    // キャラクターカード枠.portraitset
    public static string Portrait(int character, int rarity, int cardNumber) {
        // character 12, rarity 3 and cardNumber 45 give "ico_sqch_0012_03_0045".
        string wPath = "ico_sqch_" + character.ToString().PadLeft(4, '0') + "_" +
            rarity.ToString().PadLeft(2, '0') + "_" + 
            cardNumber.ToString().PadLeft(4, '0') + "";
        return wPath;
    }

    // 背景フレーム.frameset
    public static string Background(int rare) {
        // rare 5 gives "ico_sqbg_05". Frame uses the same two-digit width with "ico_sqfr_".
        string wPath = "ico_sqbg_" + rare.ToString().PadLeft(2, '0') + "";
        return wPath;
    }

    // フレーム.frameset
    public static string Frame(int rare) {
        string wPath = "ico_sqfr_" + rare.ToString().PadLeft(2, '0') + "";
        return wPath;
    }

    // 職種アイコン.typeset
    public static string Type(int type) {
        // type 1 gives "ico_sqty_01".
        string wPath = "ico_sqty_" + type.ToString().PadLeft(2, '0') + "";
        return wPath;
    }

    // 地域アイコン.areaset
    public static string Area(int area) {
        // area 8 gives "ico_sqsp_08".
        string wPath = "ico_sqsp_" + area.ToString().PadLeft(2, '0') + "";
        return wPath;
    }

    public static string CardNotFound() {
        // Fixed placeholder names that share the card thumbnail prefix but carry no id.
        string wPath = "ico_sqch_notfound";
        return wPath;
    }

    public static string CardEmpty() {
        string wPath = "ico_sqch_empty";
        return wPath;
    }

    public static string BigPortrait(int cardId) {
        // BigPortrait and SmallIcon both pad to nine digits and differ only in "myp_ma_" versus
        // "myp_su_".
        string wPath = "myp_ma_" + cardId.ToString().PadLeft(9, '0') ;
        return wPath;
    }

    public static string SmallIcon(int cardId) {
        string wPath = "myp_su_" + cardId.ToString().PadLeft(9, '0') ;
        return wPath;
    }

    /// <summary>
    /// This field is static and not readonly, and AddArmor and AddArmorEmpty both prepend it.
    /// Assigning it inside this class would change both names at once.
    /// </summary>
    private static string ADDARMOR_PATH = string.Empty;

    /// <summary>
    /// [PATH]重装
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static string AddArmor(int id) {
        // The id is not padded: id 7 gives "ico_sqea_7".
        string wPath = ADDARMOR_PATH + "ico_sqea_" + id.ToString();
        return wPath;
    }

    /// <summary>
    /// [PATH]重装(なし)
    /// </summary>
    /// <returns></returns>
    public static string AddArmorEmpty() {
        string wPath = ADDARMOR_PATH + "ico_sqea_empty";
        return wPath;
    }

    /// <summary>
    /// CardFusionMaterial and AddArmorMaterial both prepend this field, just as the armor names use
    /// ADDARMOR_PATH.
    /// </summary>
    private static string ADDARMOR_MATERIAL_PATH = string.Empty;
    /// <summary>
    /// [PATH]カード合成資材
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static string CardFusionMaterial(int id)
    {
        // The type digit is fixed and the name is lowercase: id 5 gives "itm_7_5", whereas
        // ItemMaterial builds uppercase "ITM_" names.
        string wPath = ADDARMOR_MATERIAL_PATH + "itm_7_" + id.ToString();
        return wPath;
    }

    /// <summary>
    /// [PATH]重装合成資材
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static string AddArmorMaterial(int id) {
        // id 5 gives "itm_9_5".
        string wPath = ADDARMOR_MATERIAL_PATH + "itm_9_" + id.ToString();
        return wPath;
    }

    /// <summary>
    /// EnhancedArmor
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    internal static string EnhancedArmor(int cardId, bool on = true) {
        // on defaults to true. cardId 12 gives "bat_ea_0000012_on" and, with on false,
        // "bat_ea_0000012_off".
        if (on)
            return "bat_ea_" + cardId.ToString().PadLeft(7, '0') + "_on";
        else
            return "bat_ea_" + cardId.ToString().PadLeft(7, '0') + "_off";

    }

    public static string EnhancedArmorEmpty() { 
        // EnhancedArmorEmpty and EnhancedArmorNo return two distinct fixed names.
        string wPath = "menu_btn_not";
        return wPath;
    }

    public static string EnhancedArmorNo() {
        string wPath = "menu_btn_not_2";
        return wPath;
    }

    public static string GachaBunner(int type_id, int id)
    {
        // type_id 2 and id 15 give "bnr_gsa_2_15", with neither number padded.
        string wPath = "bnr_gsa_"+ type_id.ToString() + "_" + id.ToString();
        return wPath;
    }

    public static string ItemMaterial(int type, int id)
    {
        //ITM_3_100003

        ItemModel.ItemType itemType = (ItemModel.ItemType)type;

        // type 9 and id 42 give "ITM_9_42". The enum cast above plays no part in the name.
        string wPath = "ITM_" + type.ToString() + "_" + id.ToString();
        return wPath;
    }

    /// <summary>
    /// キャラミッションキャラクター
    /// </summary>
	public static string CharacterMissionFace(int char_id)
	{
		// char_id 7 gives "quest_chara_0007". CharacterMissionName gives "quest_chara_logo_0007"
		// for the same id.
		string path = "quest_chara_" + char_id.ToString().PadLeft( 4, '0' );
		return path;
	}

	public static string CharacterMissionName(int char_id)
	{
		string path = "quest_chara_logo_" + char_id.ToString().PadLeft( 4, '0' );
		return path;
	}

    /// <summary>
    /// マーケットバナー
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static string MarketBanner(int id)
    {
        // The id is not padded: 3 gives "BNR_MKT_3".
        string path = "BNR_MKT_" + id;
        return path;
    }
}
