/*
 * Declares plain value types with public fields and no behavior. One namespace holds banners,
 * campaigns, notices, news and return-campaign settings. A second namespace holds login-bonus
 * definitions, their rewards and comeback entries. BonusData reaches BonusReward through its
 * reward dictionary, which maps an int to a list of BonusReward. That dictionary is the only
 * collection in these types; every other field is a number, flag or string.
 */
using AW_DataClasses;
using System.Collections.Generic;



namespace AW_GameInfoManager
{
    public struct BannerData
    {
        public int id;
        public string name;
        public string file_name;
        public int type;
        public string target;
        public int display_type;
        public int display_value;
        public int display_number;
        /// <summary>
        /// The open and close values are kept as raw strings, and nothing in these types parses
        /// them into dates.
        /// </summary>
        public string open;
        public string close;
    }

    public struct CombineCampaign
    {
        public int id;
        public int target_type;
        public int target_value;
        public int percentage_card_exp;
        public int percentage_card_money;
        public int percentage_ea_exp;
        public int percentage_ea_money;
        public string open;
        public string close;
    }

    public struct GachaCampaign
    {
        public int id;
        public int target_type;
        public int target_value;
        public int percentage_free_point;
        public string open;
        public string close;
    }

    public struct InformationData
    {
        public int id;
        public int type; // 0：無し、1：タイトル、2：WEBサイト　3:ステアージ
        public string title;
        public string target; 
        public string redirect; 
        public string open;
        public string close;
    }

    public struct MissionCampaign
    {
        public int id;
        public int type; // 0：無し、1：AE獲得量UP、2：キャラEXP獲得量UP　3:ドロップ率UP 4：DPドロップ量UP
        public int master_id;
        public int target_type;
        public int target_value;
        public int percentage_ae;
        public int percentage_exp;
        public int percentage_card_exp;
        public int percentage_money;
        public int percentage_drop_rate;
        public string open;
        public string close;
    }

    public struct NewsData
    {
        public int id;
        public string message;
        public int display_number;
        public string open;
        public string close;
    }

    public struct RetCampaign
    {
        /// <summary>
        /// A default RetCampaign has active set to false and both numbers set to zero.
        /// </summary>
        public bool active;
        public int value;
        public int after_day;
    }

}

namespace AW_LoginBonusManager
{

    public struct BonusData
    {
        public int id;
        public string name;
        public int type; // 0：無し、1：続けて、2：期間限定
        public int reward_group_id;
        public int period_count;
        public bool loop_flg;
        public string open;
        public string close;
        public int login_count;
        /// <summary>
        /// A dictionary is a reference type, so copying a BonusData copies only the reference and
        /// both copies see the same rewards. The field is null until it is assigned.
        /// </summary>
        public Dictionary<int,List<BonusReward>> reward;
    }

    public struct BonusReward
    {
        public int id;
        public int group_id; // 0：ゲーム内通貨、1：AE、2：PDN
        public int item_type;
        public int masters_id;
        public int quantity;
        public int card_level;
        public int card_skill_level;
    }

    public struct CombackData
    {
        public int id;
        public int login_bonus_masters_id;
        public int validity_period_date_count;
        public string open;
        public string close;
    }

    /// <summary>
    /// The members take implicit values None = 0 through ACCUMULATION = 4. Casting the codes 0 to 2
    /// noted on BonusData.type gives None, Continue and ARRIVAL.
    /// </summary>
    public enum LoginBonusType
    {
        None,       // 無し
        Continue,   // 続けて
        ARRIVAL,    // 期間限定
        PERIOD,     // 対象期間
        ACCUMULATION,
    }
}
