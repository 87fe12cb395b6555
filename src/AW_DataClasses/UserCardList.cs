/*
 * Builds a dictionary of the user's owned cards, keyed by user_cards_id, from a parsed data map
 * whose "card_info_list" entry holds one string-keyed map per card. Attribute, rarity, group,
 * skill, ability and the four stats of each card are filled from the CardMaster table of
 * MasterManager.Instanse. The four stats come from CalculationStatus, which interpolates between
 * the master's initial and max values by level and scales that growth by friendship. Sort and
 * Recommend both read the same dictionary afterwards: Sort returns a copy ordered by one field
 * with card_masters_id as the tiebreaker, and Recommend filters by attribute, orders by a stat and
 * keeps one card per card group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AW_GameDefine;

namespace AW_DataClasses
{
	///------------------------------------------------------------------------------------------------
	///<summary>
	/// ユーザー保持カード情報
	///</summary>
	///=================================================================================================
	public class UserCardList
	{
		/// <summary>
		/// カードの詳細情報を格納するための構造体
		/// </summary>
		public struct CardList
		{
			/// <summary>
			/// The server entry supplies the ids, names, exp, level, friendship, skill exp and
			/// level, overlap_count, lock_flg and get_date; the other fields come from the card
			/// master or stay zero.
			/// </summary>
			public int user_cards_id;	// ユーザーのカードの固有ID
			public int card_masters_id;	// マスターのカード固有ID
			public int card_group;		// カードグループ
			public int avater_id;		// カードのアバターID
			public string name01;		// カードの進化前の名前
			public string name02;		// カードの進化後の名前
			public int	attribute;	// カードの属性
			public int	rarity;		// カードのレアリティ
			public int	hp;			// カードのHP
			public int	atk;		// カードの攻撃力
			public int	def;		// カードの防御力
			public int	spd;		// カードの素早さ
			public int	exp;		// カードの経験値
			public int	level;		// カードのレベル
			public int	skill_id;	// カードのスキルID
			public int	skill_exp;	// カードのスキルの経験値
			public int	skill_level;// カードのスキルのレベル
			public int	ability_id;	// カードのアビリティID
			public int	friendship; // カードの絆ポイント
			public int	overlap_count; // カードの限界突破カウント
			public bool lock_flg;	// カードのロック（変化して使えない）フラグ
			public string get_date; // 獲得日時
		}

		// ユーザーのカードリストを格納する辞書
		private Dictionary<int, CardList> _user_card_list;


		///------------------------------------------------------------------------------------------------
		///<summary>
		/// コンストラクタ
		///</summary>
		///=================================================================================================
		public UserCardList (Dictionary<string, object> data)
		{
			// ユーザー情報
			if (data.ContainsKey ("card_info_list")) {
				// The dictionary is created only when the key exists; otherwise _user_card_list
				// stays null.
				_user_card_list = new Dictionary<int, CardList> ();
				List<object> card_list_data = (List<object>)data ["card_info_list"];
				for (int i = 0; i < card_list_data.Count; i++) {
					Dictionary<string, object> _data = (Dictionary<string, object>)card_list_data [i];
					CardList _list = new CardList ();
					// Every entry must carry all of these keys: a missing key throws
					// KeyNotFoundException, and a non-numeric value makes Convert.ToInt32 throw.
					_list.user_cards_id = Convert.ToInt32 (_data ["user_cards_id"]);
					_list.card_masters_id = Convert.ToInt32 (_data ["card_masters_id"]);
					_list.name01 = _data ["name_01"].ToString ();
					_list.name02 = _data ["name_02"].ToString ();
					_list.exp = Convert.ToInt32 (_data ["exp"]);
					_list.level = Convert.ToInt32 (_data ["level"]);
					_list.friendship = Convert.ToInt32 (_data ["friendship_point"]);
					_list.skill_exp = Convert.ToInt32 (_data ["skill_exp"]);
					_list.skill_level = Convert.ToInt32 (_data ["skill_level"]);
					_list.overlap_count = Convert.ToInt32 (_data ["overlap_count"]);

					// 保護フラグは定義はネットと違うので変化させる
					int lock_flg = Convert.ToInt32(_data ["protection_flag"]);
					// Any nonzero protection_flag maps to locked, so a value of 2 also gives true.
					if (lock_flg == 0) {
						_list.lock_flg = false;
					} else {
						_list.lock_flg = true;
					}

					_list.get_date = _data ["get_datetime"].ToString ();

					// When the master table is not loaded or lacks this card_masters_id, every
					// master-derived field stays zero. Such cards sort as zero on every stat, and
					// because they share card_group 0, Recommend keeps at most one of them.
					if (AW_MasterManager.MasterManager.Instanse.CardMaster != null) {
						if (AW_MasterManager.MasterManager.Instanse.CardMaster.ContainsKey (_list.card_masters_id)) {
							// 進化後未開放時に進化後のマスターを参照するとバグるのでここで処理
							AW_MasterManager.CardMaster _master = AW_MasterManager.MasterManager.Instanse.CardMaster [_list.card_masters_id];
							_list.avater_id = _master.avater;
							_list.attribute = _master.attribute;
							_list.rarity = _master.rarity;
							// Level and friendship are assigned above, before these calls, because
							// the stats are derived from them.
							_list.hp = CalculationStatus (_master.initial_hp, _master.max_hp, _list.level, _master.max_level, _list.friendship);
							_list.atk = CalculationStatus (_master.initial_attack, _master.max_attack, _list.level, _master.max_level, _list.friendship);
							_list.def = CalculationStatus (_master.initial_defense, _master.max_defense, _list.level, _master.max_level, _list.friendship);
							_list.spd = CalculationStatus (_master.initial_agility, _master.max_agility, _list.level, _master.max_level, _list.friendship);
							_list.ability_id = _master.ability_id;
							_list.skill_id = _master.skill_id;
							_list.card_group = _master.card_group;
						} else {
							_list.attribute = 0;
							_list.rarity = 0;
							_list.hp = 0;
							_list.atk = 0;
							_list.def = 0;
							_list.spd = 0;
							_list.ability_id = 0;
							_list.skill_id = 0;
							_list.card_group = 0;
						}
					} else {
						_list.attribute = 0;
						_list.rarity = 0;
						_list.hp = 0;
						_list.atk = 0;
						_list.def = 0;
						_list.spd = 0;
						_list.ability_id = 0;
						_list.skill_id = 0;
						_list.card_group = 0;
					}
					// Add throws ArgumentException if two entries share a user_cards_id.
					_user_card_list.Add (_list.user_cards_id, _list);
				}
			}
		}

		/// <summary>
		/// カードリストを返す
		/// </summary>
		public Dictionary<int, CardList> List
		{
			// Returns the dictionary itself rather than a copy, so changes made through it show up
			// in later Sort and Recommend calls. It is null when the constructor found no
			// card_info_list.
			get { return _user_card_list; }
		}


		/// <summary>
		/// ソート定義に沿って並び変えたカードリストを返す
		/// </summary>
		public List<CardList> Sort(GameDefine.Card_Sort_Type type, bool isUpper)
		{
			// Null here means the constructor found no card_info_list.
			if(_user_card_list == null)
			{
				return null;
			}

			// Sorting works on a new list of the values, so reordering never touches the
			// dictionary.
			var _list = _user_card_list.Values.ToList ();

			switch (type) {
			// When isUpper is true the order is ascending; false reverses both the primary key and
			// the card_masters_id tiebreaker. get_date is ordered as a string, not parsed as a
			// date.
			case GameDefine.Card_Sort_Type.OBTAIN:
				// カード獲得日時 + IDでソート
				_list = isUpper ?
					_list.OrderBy (c => c.get_date).ThenBy (c => c.card_masters_id).ToList () :
					_list.OrderByDescending (c => c.get_date).ThenByDescending (c => c.card_masters_id).ToList ();
				break;
			case GameDefine.Card_Sort_Type.RARIY:
				// カードレアリティ + IDでソート
				_list = isUpper ?
					_list.OrderBy (c => c.rarity).ThenBy (c => c.card_masters_id).ToList () :
					_list.OrderByDescending (c => c.rarity).ThenByDescending (c => c.card_masters_id).ToList ();
				break;
			case GameDefine.Card_Sort_Type.LEVEL:
				// カードレベル + IDでソート
				_list = isUpper ?
					_list.OrderBy (c => c.level).ThenBy (c => c.card_masters_id).ToList () :
					_list.OrderByDescending (c => c.level).ThenByDescending (c => c.card_masters_id).ToList ();
				break;
			case GameDefine.Card_Sort_Type.HP:
				// カードHP + IDでソート
				_list = isUpper ?
					_list.OrderBy (c => c.hp).ThenBy (c => c.card_masters_id).ToList () :
					_list.OrderByDescending (c => c.hp).ThenByDescending (c => c.card_masters_id).ToList ();
				break;
			case GameDefine.Card_Sort_Type.ATTACK:
				// カード攻撃力 + IDでソート
				_list = isUpper ?
					_list.OrderBy (c => c.atk).ThenBy (c => c.card_masters_id).ToList () :
					_list.OrderByDescending (c => c.atk).ThenByDescending (c => c.card_masters_id).ToList ();
				break;
			case GameDefine.Card_Sort_Type.DEFENCE:
				// カード防御力 + IDでソート
				_list = isUpper ?
					_list.OrderBy (c => c.def).ThenBy (c => c.card_masters_id).ToList () :
					_list.OrderByDescending (c => c.def).ThenByDescending (c => c.card_masters_id).ToList ();
				break;
			case GameDefine.Card_Sort_Type.AGILITY:
				// カード素早さ + IDでソート
				_list = isUpper ?
					_list.OrderBy (c => c.spd).ThenBy (c => c.card_masters_id).ToList () :
					_list.OrderByDescending (c => c.spd).ThenByDescending (c => c.card_masters_id).ToList ();
				break;
			case GameDefine.Card_Sort_Type.FRIENDSHIP_POINT:
				// カード絆ポイント + IDでソート
				_list = isUpper ?
					_list.OrderBy (c => c.friendship).ThenBy (c => c.card_masters_id).ToList () :
					_list.OrderByDescending (c => c.friendship).ThenByDescending (c => c.card_masters_id).ToList ();
				break;
			// Any other sort type orders by card_masters_id alone, and cards with the same master
			// id keep their dictionary order.
			default:
				// カードマスターIDでソート
				_list = isUpper ? 
					_list.OrderBy (c => c.card_masters_id).ThenBy (c => c.card_masters_id).ToList () :
					_list.OrderByDescending (c => c.card_masters_id).ThenByDescending (c => c.card_masters_id).ToList ();
				break;
			}

			return _list;
		}


		/// <summary>
		/// デッキを並び替えて、おすすめのデッキに並び替えたデータを返す
		/// </summary>
		public List<CardList> Recommend(GameDefine.DeckRecommendType type, int attribute, List<int> ignoreCards = null)
		{
			// Cards whose card_group is 800000000 are never recommended.
			var _list = _user_card_list.Values.ToList ();
			_list = _list.Where (c => c.card_group != 800000000).ToList ();
			// Attributes 1 to 6 keep only cards of that attribute; any other value applies no
			// filter.
			switch (attribute) {
			case 1:
				// 炎属性の時のみ
				_list = _list.Where (c => c.attribute == 1).ToList ();
				break;
			case 2:
				// 氷属性の時のみ
				_list = _list.Where (c => c.attribute == 2).ToList ();
				break;
			case 3:
				// 嵐属性の時のみ
				_list = _list.Where (c => c.attribute == 3).ToList ();
				break;
			case 4:
				// 光属性の時のみ
				_list = _list.Where (c => c.attribute == 4).ToList ();
				break;
			case 5:
				// 闇属性の時のみ
				_list = _list.Where (c => c.attribute == 5).ToList ();
				break;
			case 6:
				// 無属性の時のみ
				_list = _list.Where (c => c.attribute == 6).ToList ();
				break;
			default:
				break;
			}
			// Every ordering is highest first, and LINQ's stable sort keeps dictionary order among
			// equal stats. Any other type leaves the list in dictionary order.
			switch (type) {
			case GameDefine.DeckRecommendType.Hp:
				// HPが高い順に並び変え
				_list = _list.OrderByDescending (c => c.hp).ToList ();
				break;
			case GameDefine.DeckRecommendType.Atk:
				// 攻撃力が高い順に並び変え
				_list = _list.OrderByDescending (c => c.atk).ToList ();
				break;
			case GameDefine.DeckRecommendType.Def:
				// 防御力が高い順に並び変え
				_list = _list.OrderByDescending (c => c.def).ToList ();
				break;
			case GameDefine.DeckRecommendType.Spd:
				// 素早さが高い順に並び変え
				_list = _list.OrderByDescending (c => c.spd).ToList ();
				break;
			default:
				break;
			}

			// 無視するカードIDに一致するものは除外する
			List<int> _card_group_list = new List<int> ();
			// Each id in ignoreCards must be a key of the dictionary, or the indexer throws
			// KeyNotFoundException. The whole card group of each ignored card is excluded, not
			// just that card.
			if (ignoreCards != null) {
				foreach (var _ignoreCardUid in ignoreCards) {
					var _ignoreCardGroup    = _user_card_list [_ignoreCardUid].card_group;
					_card_group_list.Add (_ignoreCardGroup);
				}
			}

			// While walking the sorted list, each kept card adds its group to the exclusion list,
			// so only the first, best-ranked card of each group survives. For example, with Atk
			// order A (group 10, atk 300), C (group 20, atk 250), B (group 10, atk 200), the
			// result is A then C.
			var _out_list = new List<CardList> ();
			foreach (var item in _list) {
				var _cardMasterId = item.card_masters_id;
				if (_card_group_list.Count > 0) {
					bool _isIgnoreCardGroup = false;
					foreach (var _cardGroup in _card_group_list) {
						if (item.card_group == _cardGroup) {
							_isIgnoreCardGroup = true;
							break;
						}
					}
					if (_isIgnoreCardGroup) {
						continue;
					}
				}
				_out_list.Add (item);
				_card_group_list.Add (item.card_group);
			}

			return _out_list;
		}

		/// <summary>
		/// 計算式に沿ってレベルボーナスを計算する
		/// 計算式：初期値 + (限界値 - 初期値) * ((現在のレベル - 1) / (限界値のレベル - 1)) * (1 + 絆ポイント / 200)
		/// </summary>
		public int CalculationStatus (int initial, int max, int level, int max_level, int frienship)
		{
			// 限界値のレベルが1以下のカードは計算せずに初期値を返す
			if (max_level <= 1) { return initial; }
			// Friendship scales only the growth above the initial value. Example: initial 100, max
			// 500, level 21, max_level 41 and friendship 100 give 100 + 400 * 0.5 * 1.5 = 400.
			// Level 1 always yields initial, while positive friendship at max level can exceed
			// max: level 41 gives 700.
			return Mathf.FloorToInt (initial + (((float)max - (float)initial) * (((float)level - 1f) / ((float)max_level - 1f)) * (1f + (frienship / 200f))));
		}
	}
}
