/*
 * Key strings for mission helper data, grouped by node: takeover rates, friend and guest helper
 * lists, each helper's user status, user card and card master fields, the deck list with slot,
 * skill and ability nodes, enhanced armament fields with five sub effects, state abnormal nodes
 * and sub card lists. Strings such as user_status, name and id also appear in other classes, so
 * the field a key reads depends on the node it is applied to.
 */
namespace AW_TableDefines {
	//　引き継ぎ先キャラ
	public static class MISSION_HELP_LIST_DEFINE {
		/// <summary>
		/// The different-attribute and same-attribute cases use two separate keys, so each rate is
		/// read on its own.
		/// </summary>
		public const string PARAMETER_TAKEOVER_RATE_DIFFERENT_ATTRIBUTE = "parameter_takeover_rate_different_attribute";		//パラメータ引き継ぎ率（異属性）
		public const string PARAMETER_TAKEOVER_RATE_SAME_ATTRIBUTE = "parameter_takeover_rate_same_attribute";		//パラメータ引き継ぎ率（同属性）
		/// <summary>
		/// Friend and guest helpers are read from two separate list keys.
		/// </summary>
		public const string FRIEND_HELPERS = "friend_helpers";			//フレンド 
		public const string GUEST_HELPERS = "guest_helpers";			//ゲスト   
		public const string USER_MASTERS_ID = "user_masters_id";		//ユーザーID
		public const string PLAYER_LEVEL = "player_level";				//プレイヤーレベル
		public const string CARD_LEVEL = "card_level";					//カードレベル
		/// <summary>
		/// user_status is the same string as the USER_STATUS keys in the item, exchange, gacha and
		/// mission result classes.
		/// </summary>
		public const string USER_STATUS = "user_status";				//ユーザーステータス情報ノード
		public const string NAME = "name";								//ユーザーネーム
		public const string EXP = "exp";								//経験値
		public const string INTRODUCTION_COMMENT = "introduction_comment";//紹介コメント
		public const string SELECT_DECK_NO = "select_deck_no";			//選択デッキ番号
		/// <summary>
		/// user_card is singular and is a different string from the user_cards key used in other
		/// classes.
		/// </summary>
		public const string USER_CARD = "user_card";
		/// <summary>
		/// This is the generic id key that other records also use, so what it identifies depends on
		/// the node it is read from.
		/// </summary>
		public const string ID = "id";									//カードユニークID
		public const string CARD_MASTERS_ID = "card_masters_id";        //キャラマスターID        
        public const string FRIENDSHIP_POINT = "friendship_point";		//友情値                  
        public const string OVERLAP_COUNT = "overlap_count";			//霊格覚醒数(重ね凸数)    
        public const string CARD_SKILL_EXP = "card_skill_exp";			//カードスキル経験値      
        public const string LOCK_FLAG = "lock_flag";					//ロックフラグ            
        public const string DEL_FLAG = "del_flag";						//削除フラグ              
		/// <summary>
		/// card_master names the card master node; MAIN_CARD_MASTER below is a separate
		/// main_card_master key.
		/// </summary>
		public const string CARD_MASTER = "card_master";
		/// <summary>
		/// The card master fields run from here to DESCRIPTION_TEXT: type IDs, names with readings,
		/// level and stat limits, skill and ability IDs, and disposal and combine values.
		/// </summary>
		public const string AVATAR_TYPE_MASTERS_ID = "avatar_type_masters_id";	//アバター情報            
        public const string CHARACTER_TYPE_MASTERS_ID = "character_type_masters_id";// キャラタイプマスターID
		public const string CARD_GROUP_ID = "card_group_id";					// カードグループID
		public const string NAME_01 = "name_01";								// 名称(型名)
		public const string NAME_PHONETIC_01 = "name_phonetic_01";				// 名称(型名)のよみ
		public const string NAME_02 = "name_02";								// 名称(名前)
		public const string NAME_PHONETIC_02 = "name_phonetic_02";				// 名称(名前)のよみ
 		public const string RARITY_TYPE_MASTERS_ID = "rarity_type_masters_id";
        public const string ATTRIBUTE_TYPE_MASTERS_ID = "attribute_type_masters_id";    // 属性タイプマスターID
		public const string MAX_CARD_LEVEL = "max_card_level";							// カード最大レベル
		public const string MAX_FRIENDSHIP_POINT = "max_friendship_point";				// 友情値上限
		/// <summary>
		/// Each of HP, attack, defense and agility has a paired INITIAL_ and MAX_ key.
		/// </summary>
		public const string INITIAL_HP = "initial_hp";									// キャラ初期ＨＰ
		public const string INITIAL_ATTACK = "initial_attack";							// キャラ初期攻撃力
		public const string INITIAL_DEFENSE = "initial_defense";						// キャラ初期防御力
		public const string INITIAL_AGILITY = "initial_agility";						// キャラ初期素早さ
		public const string MAX_HP = "max_hp";											// キャラ最大ＨＰ
		public const string MAX_ATTACK = "max_attack";									// キャラ最大攻撃力
		public const string MAX_DEFENSE = "max_defense";								// キャラ最大防御力
		public const string MAX_AGILITY = "max_agility";								// キャラ最大素早さ
		public const string MAX_OVERLAP_COUNT = "max_overlap_count";					// 霊格覚醒数(重ね凸数) 上限
		public const string CARD_SKILL_MASTERS_ID = "card_skill_masters_id";            //カードスキルマスターID        
		public const string CARD_ABILITY_MASTERS_ID = "card_ability_masters_id";        //カードアビリティマスターID    
		public const string NORMAL_ATTACK_ADD_WAIT = "normal_attack_add_wait";      	//沸点
		public const string DISPOSAL_VALUE = "disposal_value";							// 売却値段
		public const string COMBINE_GRANT_CARD_EXP = "combine_grant_card_exp";			// カード合成付与カード経験値
		public const string COMBINE_GRANT_CARD_SKILL_EXP = "combine_grant_card_skill_exp";	// カード合成付与カードスキル経験値
		public const string EVOLUTION_MASTERS_GROUP_ID = "evolution_masters_group_id";	// 進化先グループID
		public const string CHARACTER_MISSION_GROUP_MASTERS_GROUP_ID = "character_mission_group_masters_group_id";	// キャラミッショングループID
		public const string DESCRIPTION_TEXT = "description_text";		// 解説テキスト
		/*-------------------------------------------------*/
		public const string DECK_LIST = "deck_list";                    //デッキ情報              
        public const string MAIN_USER_CARD = "main_user_card";          //user_cardsノードと同じ  
		/// <summary>
		/// main_card_master is a different key from card_master above.
		/// </summary>
		public const string MAIN_CARD_MASTER = "main_card_master";
        public const string SLOT_LIST = "slot_list";					// スロット情報            
		//スロットノード
		public const string CARD_SKILL_MASTER = "card_skill_master";    //キャラのスキルマスター情報              
        /// <summary>
        /// card_skill_master and main_card_skill_master are two different strings, so each node is
        /// read under its own key.
        /// </summary>
        public const string MAIN_CARD_SKILL_MASTER = "main_card_skill_master";      //スキルマスター情報      
		public const string CARD_SKILL_EFFECT_TYPE_MASTERS_ID = "card_skill_effect_type_masters_id";        // カードスキル効果種別マスターID
		public const string EFFECT_X_VALUE = "effect_x_value";        			// 効果Ｘ値
		public const string EFFECT_Y_VALUE = "effect_y_value";        			// 効果Ｙ値
		public const string STATE_ABNORMAL_MASTERS_ID = "state_abnormal_masters_id";        // 状態異常マスターID
		public const string CARD_SKILL_RANGE_TYPE_MASTERS_ID = "card_skill_range_type_masters_id";        // カードスキル範囲種別マスターID
		/// <summary>
		/// spend_gauge_value differs from card_skill_gauge_spend_value further down, and each names
		/// its own gauge spend field.
		/// </summary>
		public const string SPEND_GAUGE_VALUE = "spend_gauge_value";        			// 消費ゲージ値
		public const string EFFECT_UP_X_VALUE = "effect_up_x_value";        			// 効果upX値
		public const string EFFECT_UP_Y_VALUE = "effect_up_y_value";        			// 効果upY値
        public const string CARD_SKILL_WAIT_TIME = "card_skill_wait_time";              //スキルを撃つまでの時間 
		public const string MAIN_CARD_ABILITY_MASTER = "main_card_ability_master";      //アビリティマスター情報  
		public const string CARD_ABILITY_TRIGGER_TYPE_MASTERS_ID = "card_ability_trigger_type_masters_id";        // カードアビリティトリガー種別マスターID
		public const string TRIGGER_VALUE = "trigger_value";        			// トリガー値
		public const string CARD_ABILITY_EFFECT_TYPE_MASTERS_ID = "card_ability_effect_type_masters_id";        // カードアビリティ効果種別マスターID
		public const string EFFECT_TARGET_TYPE_MASTERS_ID = "effect_target_type_masters_id";        // 効果対象種別マスターID
		//エンハンスドアーマメントノード
		public const string MAX_LEVEL = "max_level";									// エンハンスドアーマメント最大Lv
		/// <summary>
		/// Node key for the user's enhanced armament; the armament field keys follow it.
		/// </summary>
		public const string USER_ENHANCED_ARMAMENT = "user_enhanced_armament";
		public const string ENHANCED_ARMAMENT_MASTERS_ID = "enhanced_armament_masters_id";			    // エンハンスドアーマメントマスターID
		/// <summary>
		/// Each of the five sub effects has a type key with a double underscore, such as
		/// first__sub_effect_type_masters_id, and a value key with a single one, such as
		/// first_sub_effect_value. The underscores are part of the key and must match exactly.
		/// </summary>
		public const string FIRST__SUB_EFFECT_TYPE_MASTERS_ID = "first__sub_effect_type_masters_id";	// 第1付与済追加ステータス上昇値(種別ID)
		public const string FIRST_SUB_EFFECT_VALUE = "first_sub_effect_value";			// 第1付与済追加ステータス上昇値
		public const string SECOND__SUB_EFFECT_TYPE_MASTERS_ID = "second__sub_effect_type_masters_id";		// 第2付与済追加ステータス上昇値(種別ID)
		public const string SECOND_SUB_EFFECT_VALUE = "second_sub_effect_value";		// 第2付与済追加ステータス上昇値
		public const string THIRD__SUB_EFFECT_TYPE_MASTERS_ID = "third__sub_effect_type_masters_id";		// 第3付与済追加ステータス上昇値(種別ID)
		public const string THIRD_SUB_EFFECT_VALUE = "third_sub_effect_value";			// 第3付与済追加ステータス上昇値
		public const string FOURTH__SUB_EFFECT_TYPE_MASTERS_ID = "fourth__sub_effect_type_masters_id";		// 第4付与済追加ステータス上昇値(種別ID)
		public const string FOURTH_SUB_EFFECT_VALUE = "fourth_sub_effect_value";		// 第4付与済追加ステータス上昇値
		public const string FIFTH__SUB_EFFECT_TYPE_MASTERS_ID = "fifth__sub_effect_type_masters_id";	// 第5付与済追加ステータス上昇値(種別ID)
		public const string FIFTH_SUB_EFFECT_VALUE = "fifth_sub_effect_value";			// 第5付与済追加ステータス上昇値                          
		/// <summary>
		/// enhanced_armament_master is the armament master node, a different key from
		/// ENHANCED_ARMAMENT_MASTERS_ID above.
		/// </summary>
		public const string ENHANCED_ARMAMENT_MASTER = "enhanced_armament_master";
		//治療予約・補助キャラ
		public const string USER_CARDS_ID = "user_cards_id";							// カードユニークＩＤ

		public const string ENHANCED_ARMAMENT_TYPE_MASTERS_ID = "enhanced_armament_type_masters_id";		// エンハンスドアーマメント種別マスターの「ID」
		//フレンド上級 以下５つ　　エンハンスドアーマメントと同じ  ↑
		/*-------------------------------------------------*/
		public const string MAIN_EFFECT_TYPE_MASTERS_ID = "main_effect_type_masters_id";
		public const string MAIN_EFFECT_X_VALUE = "main_effect_x_value";
		public const string MAIN_EFFECT_Y_VALUE = "main_effect_y_value";
		public const string CARD_SKILL_GAUGE_SPEND_VALUE = "card_skill_gauge_spend_value";			// カードスキルゲージの消費量
        public const string MAIN_EFFECT_X_VARIATION_VALUE = "main_effect_x_variation_value";        // 効果X変動値
        public const string MAIN_EFFECT_Y_VARIATION_VALUE = "main_effect_y_variation_value";        // 効果Y変動値
		/// <summary>
		/// state_abnormal_type_masters_id is a different key from state_abnormal_masters_id in the
		/// skill fields above.
		/// </summary>
		public const string STATE_ABNORMAL_TYPE_MASTERS_ID = "state_abnormal_type_masters_id";		// 状態異常種別マスターの「ID」
		public const string ENHANCED_ARMAMENT_CREATE_MATERIAL_MASTERS_GROUP_ID = "enhanced_armament_create_material_masters_group_id";		// エンハンスドアーマメント作成素材マスターグループの「ID」
		/// <summary>
		/// There are three state abnormal node keys: main_state_abnormal_masters and
		/// state_abnormal_masters are plural, and ea_state_abnormal_master is singular.
		/// </summary>
		public const string MAIN_STATE_ABNORMAL_MASTERS = "main_state_abnormal_masters";
		public const string EA_STATE_ABNORMAL_MASTER = "ea_state_abnormal_master";
		public const string STATE_ABNORMAL_MASTERS = "state_abnormal_masters";
		/// <summary>
		/// The value is in milliseconds, so a value of 1500 means 1.5 seconds.
		/// </summary>
		public const string EFFECT_TIME_MILLISECOND = "effect_time_millisecond";			// 効果時間（mm秒）
		/*-------------------------------------------------*/

		public const string SUB_USER_CARDS = "sub_user_cards";
		public const string SUB_CARD_MASTERS = "sub_card_masters";
	}
}
