/*
 * Holds a step-up gacha master and its per-step group rows. init keeps only the group rows whose
 * group_id equals the master's group id, indexes them by gacha_count and records the highest step
 * as max_count. colcCount and getGachaGroupData turn the number of draws already made into the
 * next step using after_final_step_type. The first returns the step number and the second the
 * matching row. A matching event point is attached when the master pays with type 12.
 */
using System.Collections.Generic;
using Gasha;

namespace GalvaLin
{
    public class StepUpGachaMasterData
    {
        /// <summary>
        /// ステップアップガチャID
        /// </summary>
        public int id;

        /// <summary>
        /// 名称
        /// </summary>
        public string name;

        /// <summary>
        /// 支払うリソースのマスターID
        /// </summary>
        public int resource_spend__item_type_masters_id;

        /// <summary>
        /// 消費EventTypeガチャなら消費するイベントマスターID
        /// </summary>
        public int event_point_masters_id;

        /// <summary>
        /// 支払うリソースの消費量
        /// </summary>
        public int spend_value;

        /// <summary>
        /// 使用するガチャグループマスタのグループID
        /// </summary>
        public int step_up_gacha_group_masters_group_id;

        /// <summary>
        /// 引ききった後の挙動
        ///1 : 終了
        ///2 : 最後のステップ固定
        ///3 : 最初のステップに戻る
        /// </summary>
        public int after_final_step_type;

        /// <summary>
        /// 最大回数
        /// </summary>
        public int max_count;

        public UserEventPoint ev_point;

        /// <summary>
        /// Keyed by step number (gacha_count); stays null when init gets no group list.
        /// </summary>
        private Dictionary<int, StepUpGachaGroupMasterData> _group_data;

        public StepUpGachaMasterData()
        {

        }

        public Dictionary<int, StepUpGachaGroupMasterData> GroupData
        {
            get
            {
                return _group_data;
            }
        }

        /// <summary>
        /// groupData may hold rows for every group; the filtering to this master's group happens
        /// here.
        /// </summary>
        public void init(Dictionary<string, object> data, List<object> groupData, List<UserEventPoint> evPoints = null)
        {
            id = System.Convert.ToInt32(data["id"]);
            name = (string)data["name"];
            resource_spend__item_type_masters_id = System.Convert.ToInt32(data["resource_spend__item_type_masters_id"]);
            event_point_masters_id = System.Convert.ToInt32(data["event_point_masters_id"]);
            spend_value = System.Convert.ToInt32(data["spend_value"]);
            step_up_gacha_group_masters_group_id = System.Convert.ToInt32(data["step_up_gacha_group_masters_group_id"]);
            after_final_step_type = System.Convert.ToInt32(data["after_final_step_type"]);

            // Reset before the loop so max_count is 0 when no rows match.
            max_count = 0;
            if(groupData!=null)
            {
                _group_data = new Dictionary<int, StepUpGachaGroupMasterData>();
                foreach (object group in groupData)
                {
                    Dictionary<string, object> tmp_gd = (Dictionary<string, object>)group;
                    StepUpGachaGroupMasterData gd = new StepUpGachaGroupMasterData();
                    gd.init(tmp_gd);
                    if(gd.group_id != step_up_gacha_group_masters_group_id)
                    {
                        continue;
                    }
                    // A second matching row with the same gacha_count makes Dictionary.Add throw
                    // ArgumentException.
                    _group_data.Add(gd.gacha_count, gd);
                    if (max_count < gd.gacha_count)
                    {
                        max_count = gd.gacha_count;
                    }
                }
            }
            if(resource_spend__item_type_masters_id == 12 && evPoints!=null)
            {
                UserEventPoint eventPoint = evPoints.Find(m => m.event_point_masters_id == event_point_masters_id);
                if (eventPoint != null)
                {
                    ev_point = eventPoint;
                }
            }
        }

        /// <summary>
        /// count is the number of draws already made. The result is the 1-based next step, or 0
        /// when the gacha is over or after_final_step_type is outside 1 to 3.
        /// </summary>
        public int colcCount(int count)
        {
            var tmpCount = count + 1;
            int result = 0;
            switch (after_final_step_type)
            {
                // 1 : 終了
                case 1:
                    // With max_count 5, count 4 gives step 5 and count 5 gives 0.
                    if (tmpCount <= max_count)
                    {
                        result = tmpCount;
                    }
                    break;
                // 2 : 最後のステップ固定
                case 2:
                    // With max_count 5, count 7 gives 8, held at 5.
                    if (tmpCount > max_count)
                    {
                        tmpCount = max_count;
                    }
                    result = tmpCount;
                    break;
                //3 : 最初のステップに戻る
                case 3:
                    if (tmpCount > max_count)
                    {
                        // With max_count 5, count 5 gives 6 % 5 = 1, and count 9 gives 10 % 5 = 0,
                        // mapped back to 5. A tmpCount equal to max_count skips the modulo and
                        // stays as it is.
                        tmpCount = tmpCount % max_count;
                    }
                    if (tmpCount == 0)
                    {
                        tmpCount = max_count;
                    }
                    result = tmpCount;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Uses the same step rules as colcCount but returns the row for the step, or null when
        /// finished or the type is unknown. Every step from 1 to max_count needs a row, because the
        /// indexer throws KeyNotFoundException on a missing step.
        /// </summary>
        public StepUpGachaGroupMasterData getGachaGroupData(int count)
        {
            var tmpCount = count + 1;
            StepUpGachaGroupMasterData result = null;
            switch (after_final_step_type)
            {
                // 1 : 終了
                case 1:
                    if (tmpCount <= max_count)
                    {
                        result = _group_data[tmpCount];
                    }
                    break;
                // 2 : 最後のステップ固定
                case 2:
                    if (tmpCount > max_count)
                    {
                        tmpCount = max_count;
                    }
                    result = _group_data[tmpCount];
                    break;
                //3 : 最初のステップに戻る
                case 3:
                    if (tmpCount > max_count)
                    {
                        tmpCount = tmpCount % max_count;
                    }
                    if(tmpCount == 0)
                    {
                        tmpCount = max_count;
                    }
                    result = _group_data[tmpCount];
                    break;
            }
            return result;
        }
    }
    /// <summary>
    /// One step row: gacha_count is the step number it applies to, with that step's cost, draw
    /// count and description.
    /// </summary>
    public class StepUpGachaGroupMasterData
    {
        /// <summary>
        /// ガチャグループID
        /// </summary>
        public int id;

        /// <summary>
        /// ガチャの回した累積数量
        /// </summary>
        public int gacha_count; 

        /// <summary>
        /// /グループID
        /// </summary>
        public int group_id;

        public int spend_value;

        public int continuity_lottery_count;

        public string description_text;

        public StepUpGachaGroupMasterData()
        {

        }

        public void init(Dictionary<string, object> data)
        {
            id = System.Convert.ToInt32(data["id"]);
            gacha_count = System.Convert.ToInt32(data["gacha_count"]);
            group_id = System.Convert.ToInt32(data["group_id"]);
            spend_value = System.Convert.ToInt32(data["spend_value"]);
            continuity_lottery_count = System.Convert.ToInt32(data["continuity_lottery_count"]);
            // Uses ToString rather than a cast, so a non-string value is turned into text; a null
            // value throws.
            description_text = data["description_text"].ToString();
        }
    }
}
