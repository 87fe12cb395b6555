/*
 * Holds one normal gacha master row and the player-specific values derived from it. init parses
 * every field from the response dictionary. UpdateSpendValueCount then recomputes the continuous
 * draw count and cost from the player's balance of the paying resource, and attaches the matching
 * event point and spend items. GachaResultListModel also replaces the attached item and event
 * point references after each draw. It and GachaResultView read single_user_item to decide whether
 * an item pays instead of the resource.
 */
using System.Collections.Generic;
using Gasha;

namespace GalvaLin
{
    public class GachaMasterData
    {
        public int id;
        public string name;
        /// <summary>
        /// Item type id of the paying resource. UpdateSpendValueCount acts on 1, 3 and 12; other
        /// values keep the parsed continuous values.
        /// </summary>
        public int resource_spend__item_type_masters_id;
        public int event_point_masters_id;
        public int spend_value;
        public int first_time_spend_value;
        public int item_spend__item_type_masters_id;
        public int item_spend__item_masters_id;
        public int item_spend_value;
        public int limit_count;
        public int continuity_spend_value;
        public int first_time_continuity_spend_value;
        public int continuity_item_spend__item_type_masters_id;
        public int continuity_item_spend__item_masters_id;
        public int continuity_item_spend_value;
        /// <summary>
        /// Parsed from the master, then overwritten for resource types 1, 3 and 12 with a count
        /// kept within 2 to 10.
        /// </summary>
        public int continuity_lottery_count;
        public int continuity_limit_count;
        public int continuity_change_count;
        public int continuity_change__gacha_group_priority_masters_group_id;
        public int free_count;
        public int continuity_free_count;

        /// <summary>
        /// These three stay null until a matching entry is found, and a later lookup that finds
        /// nothing keeps the previous reference.
        /// </summary>
        public UserEventPoint ev_point;
        public UserItemData single_user_item;
        public UserItemData continue_user_item;

        public GachaMasterData()
        {
        }
        public void init(Dictionary<string, object> data, List<UserEventPoint> evPoints = null, List<UserItemData> userItems = null)
        {
            // Every key must be present, since the dictionary indexer throws on a missing one;
            // Convert.ToInt32 throws on values it cannot convert.
            id = System.Convert.ToInt32(data["id"]);
            name = (string)data["name"];
            resource_spend__item_type_masters_id = System.Convert.ToInt32(data["resource_spend__item_type_masters_id"]);
            event_point_masters_id = System.Convert.ToInt32(data["event_point_masters_id"]);
            spend_value = System.Convert.ToInt32(data["spend_value"]);
            first_time_spend_value = System.Convert.ToInt32(data["first_time_spend_value"]);
            item_spend__item_type_masters_id = System.Convert.ToInt32(data["item_spend__item_type_masters_id"]);
            item_spend__item_masters_id = System.Convert.ToInt32(data["item_spend__item_masters_id"]);
            item_spend_value = System.Convert.ToInt32(data["item_spend_value"]);
            limit_count = System.Convert.ToInt32(data["limit_count"]);
            continuity_spend_value = System.Convert.ToInt32(data["continuity_spend_value"]);
            first_time_continuity_spend_value = System.Convert.ToInt32(data["first_time_continuity_spend_value"]);
            continuity_item_spend__item_type_masters_id = System.Convert.ToInt32(data["continuity_item_spend__item_type_masters_id"]);
            continuity_item_spend__item_masters_id = System.Convert.ToInt32(data["continuity_item_spend__item_masters_id"]);
            continuity_item_spend_value = System.Convert.ToInt32(data["continuity_item_spend_value"]);
            continuity_lottery_count = System.Convert.ToInt32(data["continuity_lottery_count"]);
            continuity_limit_count = System.Convert.ToInt32(data["continuity_limit_count"]);
            continuity_change_count = System.Convert.ToInt32(data["continuity_change_count"]);
            continuity_change__gacha_group_priority_masters_group_id = System.Convert.ToInt32(data["continuity_change__gacha_group_priority_masters_group_id"]);
            free_count = System.Convert.ToInt32(data["free_count"]);
            continuity_free_count = System.Convert.ToInt32(data["continuity_free_count"]);

            // Runs last so the derived values replace the parsed continuity_lottery_count and
            // continuity_spend_value.
            UpdateSpendValueCount(evPoints, userItems);
        }

        public void UpdateSpendValueCount(List<UserEventPoint> evPoints = null, List<UserItemData> userItems = null)
        {
            // 該当するリソースによって異なる
            if (resource_spend__item_type_masters_id == 3) // ガチャポイント
            {
                // 2300 points at spend 200 gives 11, clamped to 10, so the continuous draw is
                // shown as costing 2000.
                continuity_lottery_count = __CalcCount(UserStatusManager.Instance.UserStatusModel.GachaPoint, spend_value);
                continuity_spend_value = continuity_lottery_count * spend_value;
            }
            if (resource_spend__item_type_masters_id == 1) // ゲーム内通貨
            {
                continuity_lottery_count = __CalcCount(UserStatusManager.Instance.UserStatusModel.Money, spend_value);
                continuity_spend_value = continuity_lottery_count * spend_value;
            }
            // This type needs the evPoints list. With none given or no matching point, the parsed
            // continuous values stay.
            if (resource_spend__item_type_masters_id == 12  && evPoints!=null) // イベントポイント
            {
                UserEventPoint eventPoint = evPoints.Find(m => m.event_point_masters_id == event_point_masters_id);
                if (eventPoint != null)
                {
                    ev_point = eventPoint;
                    continuity_lottery_count = __CalcCount(eventPoint.now_point, spend_value);
                    continuity_spend_value = continuity_lottery_count * spend_value;
                }
            }
            
            // Items match on both item type and item masters id; a type id of 0 or less means no
            // item spend is looked up.
            if (item_spend__item_type_masters_id > 0 && userItems!=null)
            {
                UserItemData item1 = userItems.Find(m => m.item_type_masters_id == item_spend__item_type_masters_id &&
                                                        m.masters_id == item_spend__item_masters_id);
                if (item1 != null)
                {
                    single_user_item = item1;
                }
            }
            if (continuity_item_spend__item_type_masters_id > 0 && userItems != null)
            {
                UserItemData item2 = userItems.Find(m => m.item_type_masters_id == continuity_item_spend__item_type_masters_id &&
                                                        m.masters_id == continuity_item_spend__item_masters_id);
                if (item2 != null)
                {
                    continue_user_item = item2;
                }
            }
        }
        /// <summary>
        /// Integer division gives how many draws the balance covers, held within 2 to 10. 35 at
        /// spend 5 gives 7, and 3 at spend 5 gives 0, raised to 2.
        /// </summary>
        private int __CalcCount(int value,int spend)
        {
            int max = value / spend;
            if (max > 10)
            {
                max = 10;
            }
            if (max < 2)
            {
                max = 2;
            }
            return max;
        }
    }
}
