/*
 * Builds an in-memory deck detail from a parsed dictionary response. The outer init walks
 * "slot_list" and creates one SlotData per entry. Each SlotData builds its main card and card
 * master, its optional skill, ability and enhanced armament masters, its sub cards and a merged
 * map of state-abnormal masters from nested dictionaries and lists. Each nested master class
 * copies fixed keys into public fields with Convert.ToInt32 or a string cast. Every key is read
 * with the indexer, so a missing key throws KeyNotFoundException. Optional sections are told apart
 * by an `as` cast that yields null.
 */
using System;
using System.Collections.Generic;


public class DeckInfoDetailData
{

    /// <summary>
    /// Keyed by zero-based position in "slot_list", not by any id from the data, so the third entry
    /// is stored under key 2.
    /// </summary>
    public Dictionary<int, SlotData> slot_data;

	/// <summary>
	/// The init methods here never assign this rate or the next one, so both stay 0 unless other
	/// code sets them.
	/// </summary>
	public int parameter_takeover_rate_same_attribute;

	public int parameter_takeover_rate_different_attribute;

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="data"></param>
	public void init( Dictionary<string, object> data )
	{
		// A fresh dictionary is created on each call, so calling init again discards the earlier
		// slots instead of appending to them.
		slot_data = new Dictionary<int, SlotData>();
		// "slot_list" must exist and hold a List<object>, or this line throws. An empty list
		// leaves slot_data empty.
		List<object> temp = (List<object>)data["slot_list"];
		
		// The counter only grows, so Add can never meet a duplicate key, and a list [a, b, c]
		// becomes keys 0, 1, 2 in list order.
		int index = 0;
		foreach (object value in temp)
		{
			SlotData deck = new SlotData();
			
			// Each element must be a Dictionary<string, object>, or the cast throws
			// InvalidCastException.
			deck.init((Dictionary<string, object>)value);
			slot_data.Add(index,deck);
			index++;
		}


	}


    /// <summary>
    /// Flat copy of one card skill record. init reads all thirteen keys unconditionally, so each
    /// must be present. Convert.ToInt32 accepts any boxed numeric or numeric string value and turns
    /// a null value into 0, while a null string value stays null.
    /// </summary>
    public class MainCardSkillMasterData
    {
        public int id;
        public string name;
        public int card_skill_effect_type_masters_id;
        public int effect_x_value;
        public int effect_y_value;
        public int state_abnormal_masters_id;
        public int card_skill_range_type_masters_id;
        public int spend_gauge_value;
        public int max_level;
        public int effect_up_x_value;
        public int effect_up_y_value;
        public int card_skill_wait_time;
        public string description_text;

        /// <summary>
        /// 主力カードスキルマスターデータの初期化
        /// </summary>
        /// <param name="data">初期化データ</param>
        public void init(Dictionary<string, object> data)
        {
            //ID
            id = Convert.ToInt32(data["id"]);

            //名前
            name = (string)data["name"];

            //カードスキル効果種別マスターID
            card_skill_effect_type_masters_id = Convert.ToInt32(data["card_skill_effect_type_masters_id"]);

            //X効果値
            effect_x_value = Convert.ToInt32(data["effect_x_value"]);

            //Y効果値
            effect_y_value = Convert.ToInt32(data["effect_y_value"]);

            //状態異常マスターID
            state_abnormal_masters_id = Convert.ToInt32(data["state_abnormal_masters_id"]);

            //カードスキル範囲種別マスターID
            card_skill_range_type_masters_id = Convert.ToInt32(data["card_skill_range_type_masters_id"]);

            //消費ゲージ値
            spend_gauge_value = Convert.ToInt32(data["spend_gauge_value"]);

            //最大レベル
            max_level = Convert.ToInt32(data["max_level"]);

            //効果X値上昇値
            effect_up_x_value = Convert.ToInt32(data["effect_up_x_value"]);

            //効果Y値上昇値
            effect_up_y_value = Convert.ToInt32(data["effect_up_y_value"]);

            //カードスキル待機時間
            card_skill_wait_time = Convert.ToInt32(data["card_skill_wait_time"]);

            //説明文
            description_text = (string)data["description_text"];
        }

    }

    /// <summary>
    /// Flat copy of one card ability record. All ten keys are mandatory. The trigger fields and the
    /// effect fields are stored as raw ints, and nothing in this class interprets them.
    /// </summary>
    public class MainCardAbillityMasterData
    {
        public int id;
        public string name;
        public int card_ability_trigger_type_masters_id;
        public int trigger_value;
        public int effect_x_value;
        public int card_ability_effect_type_masters_id;
        public int effect_y_value;
        public int effect_target_type_masters_id;
        public int state_abnormal_masters_id;
        public string description_text;

        /// <summary>
        /// 主力カードアビリティデータの初期化
        /// </summary>
        /// <param name="data">初期化データ</param>
        public void init(Dictionary<string, object> data)
        {
            //ID
            id = Convert.ToInt32(data["id"]);

            //名前
            name = (string)data["name"];

            //カードアビリティ発動種別マスターID
            card_ability_trigger_type_masters_id = Convert.ToInt32(data["card_ability_trigger_type_masters_id"]);

            //発動値
            trigger_value = Convert.ToInt32(data["trigger_value"]);

            //効果X値
            effect_x_value = Convert.ToInt32(data["effect_x_value"]);

            //カードアビリティ効果種別マスター
            card_ability_effect_type_masters_id = Convert.ToInt32(data["card_ability_effect_type_masters_id"]);

            //効果Y値
            effect_y_value = Convert.ToInt32(data["effect_y_value"]);

            //効果対象種別マスター
            effect_target_type_masters_id = Convert.ToInt32(data["effect_target_type_masters_id"]);

            //状態異常種別マスター
            state_abnormal_masters_id = Convert.ToInt32(data["state_abnormal_masters_id"]);

            //説明文
            description_text = (string)data["description_text"];
        }
    }

    /// <summary>
    /// Copy of a user-owned enhanced armament with five sub-effect slots, each stored as a type id
    /// and value pair. The type-id keys contain a double underscore while the value keys use a
    /// single one, and each key must match exactly or init throws.
    /// </summary>
    public class UserEnhancedArmamentsData
    {
        public int id;
        public int user_masters_id;
        public int enhanced_armament_masters_id;
        public int exp;
        public int overlap_count;
        public int first__sub_effect_type_masters_id;
        public int first_sub_effect_value;
        public int second__sub_effect_type_masters_id;
        public int second_sub_effect_value;
        public int third__sub_effect_type_masters_id;
        public int third_sub_effect_value;
        public int fourth__sub_effect_type_masters_id;
        public int fourth_sub_effect_value;
        public int fifth__sub_effect_type_masters_id;
        public int fifth_sub_effect_value;
        /// <summary>
        /// Stored as a plain int; this class gives no meaning to its values.
        /// </summary>
        public int del_flag;

        /// <summary>
        /// ユーザー強化兵器情報の初期化
        /// </summary>
        /// <param name="data">初期化データ</param>
        public void init(Dictionary<string, object> data)
        {
            //ID
            id = Convert.ToInt32(data["id"]);

            //ユーザーマスターID
            user_masters_id = Convert.ToInt32(data["user_masters_id"]);

            //強化兵器マスターID
            enhanced_armament_masters_id = Convert.ToInt32(data["enhanced_armament_masters_id"]);

            //経験値
            exp = Convert.ToInt32(data["exp"]);

            //オーバーラップ回数
            overlap_count = Convert.ToInt32(data["overlap_count"]);

            //副効果1種別マスターID
            first__sub_effect_type_masters_id = Convert.ToInt32(data["first__sub_effect_type_masters_id"]);

            //副効果1値
            first_sub_effect_value = Convert.ToInt32(data["first_sub_effect_value"]);

            //副効果2種別マスターID
            second__sub_effect_type_masters_id = Convert.ToInt32(data["second__sub_effect_type_masters_id"]);

            //副効果2値
            second_sub_effect_value = Convert.ToInt32(data["second_sub_effect_value"]);

            //副効果3種別マスターID
            third__sub_effect_type_masters_id = Convert.ToInt32(data["third__sub_effect_type_masters_id"]);

            //副効果3値
            third_sub_effect_value = Convert.ToInt32(data["third_sub_effect_value"]);

            //副効果4種別マスターID
            fourth__sub_effect_type_masters_id = Convert.ToInt32(data["fourth__sub_effect_type_masters_id"]);

            //副効果4値
            fourth_sub_effect_value = Convert.ToInt32(data["fourth_sub_effect_value"]);

            //副効果5種別マスターID
            fifth__sub_effect_type_masters_id = Convert.ToInt32(data["fifth__sub_effect_type_masters_id"]);

            //副効果5値
            fifth_sub_effect_value = Convert.ToInt32(data["fifth_sub_effect_value"]);

            //削除フラグ
            del_flag = Convert.ToInt32(data["del_flag"]);
        }

    }

    /// <summary>
    /// Copy of an enhanced armament master record. The field state_abnormal_type_masters_id is
    /// filled from the key "state_abnormal_masters_id", so the key and the field name differ here.
    /// </summary>
    public class EnhancedArmamentMasterData
    {
        public int id;
        public string name;
        public int rarity_type_masters_id;
        public int enhanced_armament_type_masters_id;
        public int effect_target_type_masters_id;
        public int main_effect_type_masters_id;
        public int main_effect_x_value;
        public int main_effect_y_value;
        public int card_skill_gauge_spend_value;
        public int main_effect_x_variation_value;
        public int main_effect_y_variation_value;
        public int state_abnormal_type_masters_id;
        public int enhanced_armament_create_material_masters_group_id;
        public int combine_grant_card_exp;
        public string description_text;

        /// <summary>
        /// 強化兵器マスターデータの初期化
        /// </summary>
        /// <param name="data">初期化データ</param>
        public void init(Dictionary<string, object> data)
        {
            //ID
            id = Convert.ToInt32(data["id"]);

            //名前
            name = (string)data["name"];

            //レアリティ種別マスターID
            rarity_type_masters_id = Convert.ToInt32(data["rarity_type_masters_id"]);

            //強化兵器種別マスターID
            enhanced_armament_type_masters_id = Convert.ToInt32(data["enhanced_armament_type_masters_id"]);

            //効果対象種別マスターID
            effect_target_type_masters_id = Convert.ToInt32(data["effect_target_type_masters_id"]);

            //主効果種別マスターID
            main_effect_type_masters_id = Convert.ToInt32(data["main_effect_type_masters_id"]);

            //主効果X値
            main_effect_x_value = Convert.ToInt32(data["main_effect_x_value"]);

            //主効果Y値
            main_effect_y_value = Convert.ToInt32(data["main_effect_y_value"]);

            //カードスキルゲージ消費量
            card_skill_gauge_spend_value = Convert.ToInt32(data["card_skill_gauge_spend_value"]);

            //主効果X値変動量
            main_effect_x_variation_value = Convert.ToInt32(data["main_effect_x_variation_value"]);

            //主効果Y値変動量
            main_effect_y_variation_value = Convert.ToInt32(data["main_effect_y_variation_value"]);

            //状態異常種別マスターID
            state_abnormal_type_masters_id = Convert.ToInt32(data["state_abnormal_masters_id"]);

            //強化兵器作成素材マスターグループID
            enhanced_armament_create_material_masters_group_id = Convert.ToInt32(data["enhanced_armament_create_material_masters_group_id"]);

            //合成者カード獲得経験値
            combine_grant_card_exp = Convert.ToInt32(data["combine_grant_card_exp"]);

            //説明文
            description_text = (string)data["description_text"];
        }

    }

    /// <summary>
    /// Copy of a state-abnormal master record. Its id becomes the key under which SlotData stores
    /// it in abnormal_master_data.
    /// </summary>
    public class StateAbnormalMasterData
    {
        public int id;
        public string name;
        public int state_abnormal_type_masters_id;
        public int effect_x_value;
        public int effect_y_value;
        public int effect_time_millisecond;

        /// <summary>
        /// 状態異常マスターデータの初期化
        /// </summary>
        /// <param name="data">初期化データ</param>
        public void init(Dictionary<string, object> data)
        {
            //ID
            id = Convert.ToInt32(data["id"]);

            //名前
            name = (string)data["name"];

            //状態異常種別マスターID
            state_abnormal_type_masters_id = Convert.ToInt32(data["state_abnormal_type_masters_id"]);

            //効果X値
            effect_x_value = Convert.ToInt32(data["effect_x_value"]);

            //効果Y値
            effect_y_value = Convert.ToInt32(data["effect_y_value"]);

            //効果時間
            effect_time_millisecond = Convert.ToInt32(data["effect_time_millisecond"]);
        }
    }


    /// <summary>
    /// One deck slot. The main card and its card master are always filled by init. Every other
    /// field stays null when its section is absent or null in the data.
    /// </summary>
    public class SlotData
    {
        //メインカード
        public FriendSelectCardModel.UserCardData main_user_card;
        /// <summary>
        /// Required section, built before any of the optional ones.
        /// </summary>
        public FriendSelectCardModel.CardMasterData main_card_master;
        public DeckInfoDetailData.MainCardSkillMasterData main_card_skill_master;
        public DeckInfoDetailData.MainCardAbillityMasterData main_card_abillity_master_data;

        //サブカード
        public List<FriendSelectCardModel.UserCardData> sub_card_list;
        public List<FriendSelectCardModel.CardMasterData> sub_card_master_list;

        //ステータス異常
        public Dictionary<int, DeckInfoDetailData.StateAbnormalMasterData> abnormal_master_data;

        //強化兵器
        public DeckInfoDetailData.UserEnhancedArmamentsData enhanced_data;
        public DeckInfoDetailData.EnhancedArmamentMasterData enhanced_master;


        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="data"></param>
        public void init( Dictionary<string, object> data )
		{
            // Unlike the later sections, this cast and the next one are direct, so a missing or
            // non-dictionary "main_user_card" or "main_card_master" throws instead of leaving a
            // null.
            main_user_card = new FriendSelectCardModel.UserCardData();
            main_user_card.init((Dictionary<string, object>)data["main_user_card"]);

            main_card_master = new FriendSelectCardModel.CardMasterData();
            main_card_master.init((Dictionary<string, object>)data["main_card_master"]);

            //主力カードスキルマスター
            Dictionary<string, object> main_skill_data = data["main_card_skill_master"] as Dictionary<string, object>;
            // The key itself must still exist because the indexer is used. The `as` cast turns a
            // null value or a non-dictionary into null, which leaves main_card_skill_master null.
            if (main_skill_data != null)
            {
                main_card_skill_master = new DeckInfoDetailData.MainCardSkillMasterData();
                main_card_skill_master.init(main_skill_data);
            }

            // The key is spelled "ability" while the field uses "abillity"; only the key must
            // match the data.
            Dictionary<string, object> main_abillity_data = data["main_card_ability_master"] as Dictionary<string, object>;
            if (main_abillity_data != null)
            {
                main_card_abillity_master_data = new DeckInfoDetailData.MainCardAbillityMasterData();
                main_card_abillity_master_data.init(main_abillity_data);
            }


            //主力カードの状態異常マスターデータ
            List<object> abnormal_data_list = data["main_state_abnormal_masters"] as List<object>;
            // The main card's abnormal masters go into a dictionary keyed by their own id. Add
            // throws ArgumentException if two entries in this list share an id.
            if (abnormal_data_list != null)
            {
                abnormal_master_data = new Dictionary<int, DeckInfoDetailData.StateAbnormalMasterData>();
                foreach (object val in abnormal_data_list)
                {
                    DeckInfoDetailData.StateAbnormalMasterData temp = new StateAbnormalMasterData();

                    temp.init((Dictionary<string, object>)val);
                    abnormal_master_data.Add(temp.id, temp);
                }
            }


            //サブカード
            List<object> sub_card_list_data = data["sub_user_cards"] as List<object>;
            // Sub cards and their masters are read as two separate lists in their data order.
            // Nothing here pairs them by index or checks that they have the same length.
            if (sub_card_list_data != null)
            {
                sub_card_list = new List<FriendSelectCardModel.UserCardData>();
                foreach (object val in sub_card_list_data)
                {
                    FriendSelectCardModel.UserCardData temp = new FriendSelectCardModel.UserCardData();

                    temp.init((Dictionary<string, object>)val);
                    sub_card_list.Add(temp);
                }
            }

            // Each element of "sub_card_masters" must be a dictionary, as with the sub card list
            // above.
            List<object> sub_card_master_list_data = data["sub_card_masters"] as List<object>;
            if (sub_card_master_list_data != null)
            {
                sub_card_master_list = new List<FriendSelectCardModel.CardMasterData>();
                foreach (object val in sub_card_master_list_data)
                {
                    FriendSelectCardModel.CardMasterData temp = new FriendSelectCardModel.CardMasterData();

                    temp.init((Dictionary<string, object>)val);
                    sub_card_master_list.Add(temp);
                }
            }


            //強化兵器
            Dictionary<string, object> enhanced_data = data["user_enhanced_armament"] as Dictionary<string, object>;
            // The local variable shadows the field of the same name, so `this.` is needed to
            // assign the field rather than the local.
            if (enhanced_data != null)
            {             
                this.enhanced_data = new DeckInfoDetailData.UserEnhancedArmamentsData();

                this.enhanced_data.init(enhanced_data);
            }
            // Same shadowing as above; `this.enhanced_master` is the field and `enhanced_master`
            // is the parsed dictionary.
            Dictionary<string, object> enhanced_master = data["enhanced_armament_master"] as Dictionary<string, object>;
            if (enhanced_master != null)
            {
                this.enhanced_master = new DeckInfoDetailData.EnhancedArmamentMasterData();
                this.enhanced_master.init(enhanced_master);
            }

            //強化兵器の状態異常マスターデータ
            Dictionary<string, object> ea_abnormal_data = data["ea_state_abnormal_master"] as Dictionary<string, object>;
            // The armament's abnormal master is merged into the same map as the main card's. The
            // map is created here if the main list was absent.
            if (ea_abnormal_data != null)
            {
                if(abnormal_master_data == null)
                {
                    abnormal_master_data = new Dictionary<int, DeckInfoDetailData.StateAbnormalMasterData>();
                }
                DeckInfoDetailData.StateAbnormalMasterData temp = new StateAbnormalMasterData();

                temp.init(ea_abnormal_data);
                // The indexer overwrites an entry with the same id instead of throwing, so the
                // armament's record replaces a main-card record with that id. This step must come
                // after the main list is read, because that list uses Add, which would throw on
                // the id set here.
                abnormal_master_data[temp.id] = temp;
            }

        }



    }

}
