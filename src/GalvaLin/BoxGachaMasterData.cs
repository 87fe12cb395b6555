/*
 * Maps one box gacha master record, given as a string-keyed dictionary, onto public fields for the
 * costs, limits and free counts of single and continuous draws. It then links the user's owned
 * items that pay for each kind of draw. init fills every field and then calls
 * UpdateSpendValueCount, which can be called again later with a new item list to relink.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Gasha;

namespace GalvaLin
{
	/// <summary>
	/// ボックスガチャマスターデータ
	/// </summary>
	public class BoxGachaMasterData
	{
		public int			id;
		public string		name;
		public int			resource_spend__item_type_masters_id;
		public int			event_point_masters_id;
		public int 			spend_value;
		public int 			first_time_spend_value;
		public int 			item_spend__item_type_masters_id;
		public int 			item_spend__item_masters_id;
		public int 			item_spend_value;
		public int 			limit_count;
		public int 			continuity_spend_value;
		public int 			first_time_continuity_spend_value;
		public int 			continuity_item_spend__item_type_masters_id;
		public int 			continuity_item_spend__item_masters_id;
		public int 			continuity_item_spend_value;
		public int 			continuity_lottery_count;
		public int 			continuity_limit_count;
		public int 			free_count;
		public int 			continuity_free_count;

		// UI上、使用するユーザーデータ
		public UserEventPoint	ev_point;
		/// <summary>
		/// Set only when UpdateSpendValueCount finds an owned item matching
		/// item_spend__item_type_masters_id and item_spend__item_masters_id; otherwise it stays
		/// null or keeps an earlier match.
		/// </summary>
		public UserItemData single_user_item;
		/// <summary>
		/// Same as single_user_item, but matched on the continuity_item_spend ids.
		/// </summary>
		public UserItemData continue_user_item;

        public void init(Dictionary<string, object> data, List<UserEventPoint> evPoints = null, List<UserItemData> userItems = null)
        {
			// Every key must be present, or the indexer throws KeyNotFoundException;
			// Convert.ToInt32 throws on non-numeric text and turns null into 0.
			id = Convert.ToInt32(data["id"]);
			// The cast throws InvalidCastException unless the value is a string or null.
			name = (string)data["name"];
			resource_spend__item_type_masters_id = Convert.ToInt32(data["resource_spend__item_type_masters_id"]);
			event_point_masters_id = Convert.ToInt32(data["event_point_masters_id"]);
			spend_value = Convert.ToInt32(data["spend_value"]);
			first_time_spend_value = Convert.ToInt32(data["first_time_spend_value"]);
			item_spend__item_type_masters_id = Convert.ToInt32(data["item_spend__item_type_masters_id"]);
			item_spend__item_masters_id = Convert.ToInt32(data["item_spend__item_masters_id"]);
			item_spend_value = Convert.ToInt32(data["item_spend_value"]);
			limit_count = Convert.ToInt32(data["limit_count"]);
			continuity_spend_value = Convert.ToInt32(data["continuity_spend_value"]);
			first_time_continuity_spend_value = Convert.ToInt32(data["first_time_continuity_spend_value"]);
			continuity_item_spend__item_type_masters_id = Convert.ToInt32(data["continuity_item_spend__item_type_masters_id"]);
			continuity_item_spend__item_masters_id = Convert.ToInt32(data["continuity_item_spend__item_masters_id"]);
			continuity_item_spend_value = Convert.ToInt32(data["continuity_item_spend_value"]);
			continuity_lottery_count = Convert.ToInt32(data["continuity_lottery_count"]);
			continuity_limit_count = Convert.ToInt32(data["continuity_limit_count"]);
			free_count = Convert.ToInt32(data["free_count"]);
			continuity_free_count = Convert.ToInt32(data["continuity_free_count"]);

			// Runs after all fields are filled, because it compares against the item id fields.
			UpdateSpendValueCount(evPoints, userItems);
		}

		/// <summary>
		///  消費アイテム参照
		/// </summary>
		/// <param name="evPoints">Ev points.</param>
		/// <param name="userItems">アイテム参照</param>
		public void UpdateSpendValueCount(List<UserEventPoint> evPoints = null, List<UserItemData> userItems = null)		
		{
			// user has item usage
			if (item_spend__item_type_masters_id > 0 && userItems != null)
			{
				// Find returns the first item whose type and master id both match (e.g. type 3 and
				// master 10), or null; since UserItemData is a class, the field refers to the
				// list's own object.
				UserItemData userItem = userItems.Find(m => m.item_type_masters_id == item_spend__item_type_masters_id && m.masters_id == item_spend__item_masters_id);

				// On a miss, single_user_item is left unchanged, so a match from an earlier call
				// is kept.
				if (userItem != null)
				{
					single_user_item = userItem;
				}
			}

			// user has item usage
			if (continuity_item_spend__item_type_masters_id > 0 && userItems != null)
			{
				// Independent of the single-draw lookup; both fields can refer to the same item
				// when their ids coincide.
				UserItemData userItem = userItems.Find(m => m.item_type_masters_id == continuity_item_spend__item_type_masters_id && m.masters_id == continuity_item_spend__item_masters_id);

				if (userItem != null)
				{
					continue_user_item = userItem;
				}
			}
        }     
	}
}
