/*
 * Keeps the banners, information, news and campaigns from the login answer and hands the screens
 * only those open at the moment of each call. init fills all six lists from the answer through
 * Read, which builds one record per row with the Int, Str and Date readers, so a missing key gives
 * a zero or empty field rather than an error. Each getter filters against GameTimeManager's clock,
 * so a banner or campaign appears or disappears without reloading. Campaign getters fold every
 * matching campaign into one rate per CampaignType through Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AW_GameDefine;
using AW_GameTimeManager;
using L = AW_TableDefines.USER_LOGIN_DEFINE;

namespace AW_GameInfoManager
{
    /// <summary>
    /// Keeps the banners, information, news and campaigns that come with the login answer, and gives the
    /// ones open now (on the game clock) to the screens.
    /// The keys are those of AW_TableDefines.USER_LOGIN_DEFINE. A banner's display condition and a combine or
    /// gacha campaign's subject name the players it is for by level (type 0: everyone, 1: level of at least
    /// the value, 2: level of at most the value). A mission campaign names its mission kind in
    /// mission_set_type (GameDefine.CampaignMissionType) and, with a subject type other than 0, its mission
    /// group in subject_value.
    /// </summary>
    public class GameInfoManager
    {
        /// <summary>
        /// Created on the first read of Instance and kept for the process, so data set by init
        /// stays visible to every later caller.
        /// </summary>
        private static GameInfoManager instance = null;
        public static GameInfoManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameInfoManager();
                }
                return instance;
            }
        }

        private List<BannerData> banners = new List<BannerData>();
        private List<InformationData> informations = new List<InformationData>();
        private List<NewsData> news = new List<NewsData>();
        private List<CombineCampaign> combineCampaigns = new List<CombineCampaign>();
        private List<GachaCampaign> gachaCampaigns = new List<GachaCampaign>();
        private List<MissionCampaign> missionCampaigns = new List<MissionCampaign>();

        /// <summary>
        /// Replaces every list, so a second call drops what the first one loaded; a list key that
        /// is missing or not a list leaves that kind empty.
        /// </summary>
        public void init(Dictionary<string, object> login_data)
        {
            banners = Read(login_data, L.BANNER_MASTERS, d => new BannerData {
                id = Int(d, L.ID), name = Str(d, L.NAME), file_name = Str(d, L.REFERENCE_FILE_NAME), type = Int(d, L.REDIRECT_TYPE),
                target = Str(d, L.REDIRECT_URL), display_type = Int(d, L.DISPLAY_CONDITION_TYPE), display_value = Int(d, L.DISPLAY_CONDITION_VALUE),
                display_number = Int(d, L.DISPLAY_NUMBER), open = Date(d, L.OPEN_DATETIME), close = Date(d, L.CLOSE_DATETIME) });
            // Screens get banners in ascending display_number order because getBanner only filters
            // this sorted list.
            banners.Sort((a, b) => a.display_number.CompareTo(b.display_number));
            informations = Read(login_data, L.INFORMATION_MASTERS, Information);
            news = Read(login_data, L.NEWS_MASTERS, d => new NewsData {
                id = Int(d, L.ID), message = Str(d, L.DESCRIPTION_TEXT), display_number = Int(d, L.DISPLAY_NUMBER),
                open = Date(d, L.OPEN_DATETIME), close = Date(d, L.CLOSE_DATETIME) });
            // News is sorted the same way, so getNews returns messages in display_number order.
            news.Sort((a, b) => a.display_number.CompareTo(b.display_number));
            combineCampaigns = Read(login_data, L.COMBINE_CAMPAIGN_MASTERS, d => new CombineCampaign {
                id = Int(d, L.ID), target_type = Int(d, L.SUBJECT_TYPE), target_value = Int(d, L.SUBJECT_VALUE),
                percentage_card_exp = Int(d, L.PERCENTAGE_CARD_COMBINE_EXP), percentage_card_money = Int(d, L.PERCENTAGE_CARD_COMBINE_SPEND_MONEY),
                percentage_ea_exp = Int(d, L.PERCENTAGE_EA_COMBINE_EXP), percentage_ea_money = Int(d, L.PERCENTAGE_EA_COMBINE_SPEND_MONEY),
                open = Date(d, L.OPEN_DATETIME), close = Date(d, L.CLOSE_DATETIME) });
            gachaCampaigns = Read(login_data, L.GACHA_CAMPAIGN_MASTERS, d => new GachaCampaign {
                id = Int(d, L.ID), target_type = Int(d, L.SUBJECT_TYPE), target_value = Int(d, L.SUBJECT_VALUE),
                percentage_free_point = Int(d, L.PERCENTAGE_SPEND_GACHA_POINT), open = Date(d, L.OPEN_DATETIME), close = Date(d, L.CLOSE_DATETIME) });
            missionCampaigns = Read(login_data, L.MISSION_CAMPAIGN_MASTERS, d => new MissionCampaign {
                id = Int(d, L.ID), type = Int(d, L.MISSION_SET_TYPE), target_type = Int(d, L.SUBJECT_TYPE), target_value = Int(d, L.SUBJECT_VALUE),
                percentage_ae = Int(d, L.PERCENTAGE_SPEND_STAMINA), percentage_exp = Int(d, L.PERCENTAGE_GRANT_EXP),
                percentage_card_exp = Int(d, L.PERCENTAGE_GRANT_EXP_CARD), percentage_money = Int(d, L.PERCENTAGE_GRANT_MONEY),
                percentage_drop_rate = Int(d, L.PERCENTAGE_ITEM_DROP_RATE), open = Date(d, L.OPEN_DATETIME), close = Date(d, L.CLOSE_DATETIME) });
        }

        /// <summary>Takes the information entries of a news list answer in place of the ones held.</summary>
        public void setInformation(Dictionary<string, object> data)
        {
            // Only the information list changes; banners, news and campaigns keep what init
            // loaded.
            informations = Read(data, L.INFORMATION_MASTERS, Information);
        }

        public List<BannerData> getBanner(int level)
        {
            // A banner is returned only when it is open now and its display condition allows this
            // level.
            return banners.Where(b => IsOpen(b.open, b.close) && ForLevel(b.display_type, b.display_value, level)).ToList();
        }

        public string[] getNews()
        {
            return news.Where(n => IsOpen(n.open, n.close)).Select(n => n.message).ToArray();
        }

        public List<InformationData> getInformation()
        {
            return informations.Where(i => IsOpen(i.open, i.close)).ToList();
        }

        /// <summary>The open information entries whose ids are not among the ones the player opened.</summary>
        public int getInfomationNewCount()
        {
            // InfoOpenIds is a comma list of ids; null counts as nothing opened, and empty pieces
            // such as those from "3,,5" are dropped.
            string[] opened = (UserLoginManager.Instance.InfoOpenIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Ids are compared as text. For example, with open entries 3, 4 and 5 and opened
            // "3,5", the count is 1.
            return informations.Count(i => IsOpen(i.open, i.close) && !opened.Contains(i.id.ToString()));
        }

        public Dictionary<GameDefine.CampaignType, int> getCombineCampaign(int level)
        {
            var result = new Dictionary<GameDefine.CampaignType, int>();
            // Overlapping campaigns do not add up: each kind keeps the largest rate among them, as
            // Add decides.
            foreach (CombineCampaign c in combineCampaigns.Where(c => IsOpen(c.open, c.close) && ForLevel(c.target_type, c.target_value, level)))
            {
                Add(result, GameDefine.CampaignType.CombineCardEXP, c.percentage_card_exp);
                Add(result, GameDefine.CampaignType.CombineCardMoney, c.percentage_card_money);
                Add(result, GameDefine.CampaignType.CombineEAEXP, c.percentage_ea_exp);
                Add(result, GameDefine.CampaignType.CombineEAMoney, c.percentage_ea_money);
            }
            return result;
        }

        public Dictionary<GameDefine.CampaignType, int> getGachaCampaign(int level)
        {
            var result = new Dictionary<GameDefine.CampaignType, int>();
            foreach (GachaCampaign c in gachaCampaigns.Where(c => IsOpen(c.open, c.close) && ForLevel(c.target_type, c.target_value, level)))
            {
                Add(result, GameDefine.CampaignType.GachaFreePoint, c.percentage_free_point);
            }
            return result;
        }

        public Dictionary<GameDefine.CampaignType, int> getMissionCampaign(int level, GameDefine.CampaignMissionType type, int group_id = 0)
        {
            var result = new Dictionary<GameDefine.CampaignType, int>();
            // Unlike the other campaign getters, this one selects by mission kind rather than by
            // player level. A campaign with subject type 0 applies to every group, and any other
            // type needs subject_value to equal group_id. With the default group_id of 0, only
            // campaigns of type 0 or with subject_value 0 match.
            foreach (MissionCampaign c in missionCampaigns.Where(c => IsOpen(c.open, c.close) && c.type == (int)type
                                                                  && (c.target_type == 0 || c.target_value == group_id)))
            {
                Add(result, GameDefine.CampaignType.MissionAE, c.percentage_ae);
                Add(result, GameDefine.CampaignType.MissionEXP, c.percentage_exp);
                Add(result, GameDefine.CampaignType.MissionCardEXP, c.percentage_card_exp);
                Add(result, GameDefine.CampaignType.MissionMoney, c.percentage_money);
                Add(result, GameDefine.CampaignType.MissionDrop, c.percentage_drop_rate);
            }
            return result;
        }

        private static void Add(Dictionary<GameDefine.CampaignType, int> result, GameDefine.CampaignType type, int percentage)
        {
            // A rate of zero or below adds no key, so callers can treat an absent key as no
            // campaign.
            if (percentage <= 0)
            {
                return;
            }
            int now;
            // When the kind is not yet present, TryGetValue leaves now at 0, so the first positive
            // rate is stored as is. For example, rates of 50 then 100 leave 100.
            result.TryGetValue(type, out now);
            result[type] = Math.Max(now, percentage);
        }

        private static InformationData Information(Dictionary<string, object> d)
        {
            return new InformationData {
                id = Int(d, L.ID), type = Int(d, L.TYPE), title = Str(d, L.TITLE), target = Str(d, L.REFERENCE_URL),
                redirect = Str(d, L.REDIRECT_PAGE_INFORMATION), open = Date(d, L.OPEN_DATETIME), close = Date(d, L.CLOSE_DATETIME) };
        }

        private static bool ForLevel(int rule, int value, int level)
        {
            // Rule 1 means the level must be at least the value, and rule 2 means at most. Any
            // other rule, including 0, matches everyone. For example, rule 1 with value 10 accepts
            // level 12 and rejects level 9.
            return rule == 1 ? level >= value : rule == 2 ? level <= value : true;
        }

        private static bool IsOpen(string open, string close)
        {
            DateTime now = GameTimeManager.Instance.Now;
            DateTime from, to;
            // An open date that is empty or cannot be parsed counts as already started, and a
            // close date like that counts as never ending. The close time is exclusive: at exactly
            // the close time the entry is no longer open.
            return (!DateTime.TryParse(open, out from) || from <= now) && (!DateTime.TryParse(close, out to) || now < to);
        }

        private static List<T> Read<T>(Dictionary<string, object> data, string key, Func<Dictionary<string, object>, T> make)
        {
            var list = new List<T>();
            object rows;
            // The value for the key must be a List<object>; otherwise the result is an empty list.
            // Each row is cast directly, so a row that is not a dictionary throws.
            if (data != null && data.TryGetValue(key, out rows) && rows is List<object>)
            {
                foreach (object row in (List<object>)rows)
                {
                    list.Add(make((Dictionary<string, object>)row));
                }
            }
            return list;
        }

        private static int Int(Dictionary<string, object> d, string key)
        {
            object v;
            // A missing or null value gives 0. Convert.ToInt32 accepts boxed numbers and numeric
            // strings, but throws on text that is not a number.
            return d.TryGetValue(key, out v) && v != null ? Convert.ToInt32(v) : 0;
        }

        private static string Str(Dictionary<string, object> d, string key)
        {
            object v;
            // A missing or null value gives an empty string, never null.
            return d.TryGetValue(key, out v) && v != null ? v.ToString() : string.Empty;
        }

        /// <summary>Dates come as {"date": "..."} like the login bonus ones, or as plain text.</summary>
        private static string Date(Dictionary<string, object> d, string key)
        {
            object v;
            if (!d.TryGetValue(key, out v) || v == null)
            {
                return string.Empty;
            }
            var nested = v as Dictionary<string, object>;
            // A nested value yields its "date" entry, or an empty string when that entry is
            // missing. Any other value is taken as its text. Either result goes to IsOpen for
            // parsing.
            return nested != null ? Str(nested, "date") : v.ToString();
        }
    }
}
