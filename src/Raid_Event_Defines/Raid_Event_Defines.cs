/*
 * Plain data classes for raid event term, boss and reward records. Those with Init copy values
 * from a parsed response dictionary: numbers go through Convert.ToInt32, names through a string
 * cast, and times through an exact "yyyy-MM-dd HH:mm:ss" parse. Keys are read with the indexer, so
 * a missing key throws KeyNotFoundException; the one exception is card_ability_masters_id, which
 * falls back to -1. TERM_MASTER and RAID_MASTER have no Init here and are filled elsewhere.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Raid_Event_Defines {
	public class TERM_MASTER {
		public int id;					// 自動採番されるid
		public int event_type_masters_id;	// イベント種類マスタのid
		public int masters_id;			// 対象イベントのマスタid
		public DateTime announce_open_date;	// 告知開始日時
		public DateTime announce_close_date;	// 告知終了日時
		public DateTime event_open_date;	// 開催開始日時
		public DateTime event_close_date;	// 開催終了日時
	}

	public class RAID_MASTER {
		public int id;							// 自動採番されるid
		public string name;						// 表示用のイベント名
		public int opening_scenario_masters_id;// 導入シナリオid
		public int ending_scenario_masters_id;	// 終了シナリオid
		public string description_text;			// 説明テキスト
	}

	/// <summary>
	/// Per-boss state; its discover and limit times drive the row timer, and now_hp together with
	/// withdrawal_flag decides success or failure in history rows.
	/// </summary>
	public class SUMMARY {
		public int id;						// 自動採番されるid
		public int event_raid_masters_id;		// レイドイベントのid
		public int event_raid_boss_masters_id;	// レイドイベントのイベントレイドボスマスタid
		public int user_masters_id;			// 最後にボスにアタックしたユーザーID
		public DateTime discover_datetime;	// ボス出現時間
		public DateTime limit_datetime;		// 出現後何時間生存しているか
		public int now_hp;		// ボスの現在HP
		public int withdrawal_flag;		// bossが生存しているかどうかのフラグ 0で生存し、1で撃破

		public void Init(Dictionary<string,object> data) {
			// Convert.ToInt32 accepts boxed numbers and numeric strings; a double is rounded to
			// the nearest even value, so 2.5 becomes 2 and 3.5 becomes 4.
			id = Convert.ToInt32(data["id"]);
			event_raid_masters_id = Convert.ToInt32(data["event_raid_masters_id"]);
			event_raid_boss_masters_id = Convert.ToInt32(data["event_raid_boss_masters_id"]);
			user_masters_id = Convert.ToInt32(data["user_masters_id"]);
			discover_datetime = SetupDateTime((string)data["discover_datetime"]);
			limit_datetime = SetupDateTime((string)data["limit_datetime"]);
			now_hp = Convert.ToInt32(data["now_hp"]);
			withdrawal_flag = Convert.ToInt32(data["withdrawal_flag"]);
		}
		/// <summary>
		/// With a null provider the current culture is used. Input that does not match the pattern
		/// exactly, such as a missing seconds field, throws FormatException. The result has
		/// DateTimeKind.Unspecified.
		/// </summary>
		private DateTime SetupDateTime(string date){
			DateTime setupDateTime = DateTime.ParseExact(date, "yyyy-MM-dd HH:mm:ss", null);

			return setupDateTime;
		}
	}

	/// <summary>
	/// Boss stats; the row view reads level for display and hp as the slider maximum.
	/// </summary>
	public class MASTER {
		public int id;							// 自動採番されるid
		public int group_id;					// レイドボスIDと同じ値
		public int level;						// 表示用のレベル
		public int hp;							// ボスのHP初期値
		public int attack;						// 攻撃力
		public int defense;						// 防御力
		public int agility;						// 素早さ
		public int attack_wait;					// 攻撃待ち時間
		public int normal_attack_add_wait;	// 通常攻撃により追加される攻撃待ち時間
		public int add_wait_correction_value;	// 追加されるいろんな攻撃待ち時間に入る補正値
		public int skill_store_turn_number;	// ターンスキル発動ゲージがMAXになるターンの数
		public int target_type_masters_id;		// ターゲットタイプマスタid
		public int skill_store_rate;			// スキル発動ゲージが進む確率
		public int defense_rate;				// 防御率
		public int card_skill_masters_id;		// カードスキルマスタid
		public int card_ability_masters_id;	// カードアビリティマスタid
		public int event_raid_join_reward_masters_group_id;		// 参加報酬id
		public int event_raid_discover_reward_masters_group_id;	// ボス出現確定後に受け取れる報酬
		public int event_raid_mvp_reward_masters_group_id;		// MVP報酬id

		public void Init(Dictionary<string,object> data) {
			id = Convert.ToInt32(data["id"]);
			group_id = Convert.ToInt32(data["group_id"]);
			level = Convert.ToInt32(data["level"]);
			hp = Convert.ToInt32(data["hp"]);
			attack = Convert.ToInt32(data["attack"]);
			defense = Convert.ToInt32(data["defense"]);
			agility = Convert.ToInt32(data["agility"]);
			attack_wait = Convert.ToInt32(data["attack_wait"]);
			normal_attack_add_wait = Convert.ToInt32(data["normal_attack_add_wait"]);
			add_wait_correction_value = Convert.ToInt32(data["add_wait_correction_value"]);
			skill_store_turn_number = Convert.ToInt32(data["skill_store_turn_number"]);
			target_type_masters_id = Convert.ToInt32(data["target_type_masters_id"]);
			skill_store_rate = Convert.ToInt32(data["skill_store_rate"]);
			defense_rate = Convert.ToInt32(data["defense_rate"]);
			card_skill_masters_id = Convert.ToInt32(data["card_skill_masters_id"]);
			// This key is optional, and -1 marks it as absent, so code reading the field should
			// treat -1 as no ability.
			if (data.ContainsKey("card_ability_masters_id")){
				card_ability_masters_id = Convert.ToInt32(data["card_ability_masters_id"]);
			} else {
				card_ability_masters_id = -1;
			}
			event_raid_join_reward_masters_group_id = Convert.ToInt32(data["event_raid_join_reward_masters_group_id"]);
			event_raid_discover_reward_masters_group_id = Convert.ToInt32(data["event_raid_discover_reward_masters_group_id"]);
			event_raid_mvp_reward_masters_group_id = Convert.ToInt32(data["event_raid_mvp_reward_masters_group_id"]);
		}
	}

	/// <summary>
	/// Boss group data; the row view shows name and builds the boss image name from id.
	/// </summary>
	public class RAID_BOSS_MASTER {
		public int id;					// 自動採番されるid
		public int group_id;			// リリースする度にこのグループIDに+10する（リリース毎にこのボスのグループは変わるという表現）
		public string name;				// ボス名
		public int avatar_type_masters_id;	// アバタータイプマスタid
		public int attribute_type_masters_id;		// 属性マスタid
		public int event_raid_stage_masters_group_id;	// レイドボスのいろんなステージターンを詠唱していく順番のグループid
		public int time_limit_seconds;	// ボスの出現 可能秒
		public int effective_seconds;	// ボスの生存 可能秒
		public int priority;			// 開催順

		public void Init(Dictionary<string,object> data) {
			id = Convert.ToInt32(data["id"]);
			group_id = Convert.ToInt32(data["group_id"]);
			// A string cast gives null for a null value and throws InvalidCastException for any
			// non-string value.
			name = (string)data["name"];
			avatar_type_masters_id = Convert.ToInt32(data["avatar_type_masters_id"]);
			attribute_type_masters_id = Convert.ToInt32(data["attribute_type_masters_id"]);
			event_raid_stage_masters_group_id = Convert.ToInt32(data["event_raid_stage_masters_group_id"]);
			time_limit_seconds = Convert.ToInt32(data["time_limit_seconds"]);
			effective_seconds = Convert.ToInt32(data["effective_seconds"]);
			priority = Convert.ToInt32(data["priority"]);
		}
	}

	/// <summary>
	/// Stage effect data, filled by Init in the same way as the other classes, with every key
	/// required.
	/// </summary>
	public class RAID_STAGE_MASTER {
		public int id;						// ボスステージマスタの自動採番
		public int group_id;				// ボスステージグループid
		public int stage_type_masters_id;	// ボスステージアクションの詠唱順番
		public string name;					// 自分に対するステージエフェクト名
		public int stage_effect_type_masters_id;	// ボスステージがどんな効果のステージとして扱われるかのタイプ
		public int attribute_type_masters_id;		// 対象の属性 (属性武器ステージ効果なら、その属性の武器を発動時間に選択して装備しなければならない)
		public int effect_value;			// ステージエフェクトによって攻撃力が半減するステージの場合は「50」として扱われる
		public string description_text;		// 補足説明テキスト
		public int random_flag;				// 1:そのターンは（次のレイド堕神の効果開始までスキップ火す）0:そのターンは登場する

		public void Init(Dictionary<string,object> data) {
			id = Convert.ToInt32(data["id"]);
			group_id = Convert.ToInt32(data["group_id"]);
			stage_type_masters_id = Convert.ToInt32(data["stage_type_masters_id"]);
			name = (string)data["name"];
			stage_effect_type_masters_id = Convert.ToInt32(data["stage_effect_type_masters_id"]);
			attribute_type_masters_id = Convert.ToInt32(data["attribute_type_masters_id"]);
			effect_value = Convert.ToInt32(data["effect_value"]);
			description_text = (string)data["description_text"];
			random_flag = Convert.ToInt32(data["random_flag"]);
		}
	}

	/// <summary>
	/// One reward entry; all five keys are required by Init, and a missing one throws.
	/// </summary>
	public class RAID_REWARD {
		public int item_type_masters_id;// アイテムの種類
		public int masters_id;			// 対応するマスターのid
		public int quantity;			// 量
		public int card_level;			// カードレベル
		public int card_skill_level;	// スキルレベル

		public void Init(Dictionary<string,object> data) {
			item_type_masters_id = Convert.ToInt32( data["item_type_masters_id"] );
			masters_id = Convert.ToInt32( data[ "masters_id"] );
			quantity = Convert.ToInt32( data[ "quantity"]);
			card_level = Convert.ToInt32( data[ "card_level"]);
			card_skill_level = Convert.ToInt32( data[ "card_skill_level"]);
		}
	}
}
