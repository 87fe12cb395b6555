/*
 * Fills a scroll list with one DropDown prefab per quest group. Display picks the normal or hard
 * list and finds the user's progress record for each group. It writes the title, clear/total
 * subtitle, badges and campaign text through SetDetail, then hands the chapters to the group's
 * ChapterListView. DisplayCharacter does the same for character groups after dropping chapters
 * already cleared. cnt counts dropdowns since Clear, and GetScrollSize must run before
 * ScrollPositionSet, which scrolls toward the last entry taller than the first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using AW_GameDefine;
using AW_GameInfoManager;

public class QuestListView : MonoBehaviour, IView<QuestListModel>
{
    public Transform origin;
    public RectTransform mask_rect;
    public GameObject prefab;

    public Image questBg;
    public Sprite bgNormal;
    public Sprite bgHard;

    /// <summary>
    /// Number of dropdowns made since the last Clear; it is not reset between Display calls, so
    /// only the very first dropdown after Clear can take the cnt &lt;= 0 expansion.
    /// </summary>
    int cnt = 0;
    float scroll_size = 0;
    /// <summary>
    /// Height of the first dropdown, measured by GetScrollSize; ScrollPositionSet compares larger
    /// entries against it as the reference height.
    /// </summary>
    float view_rect;

    /// <summary>
    /// Does nothing; rendering needs the user progress and mode given to the other overload.
    /// </summary>
    public void Display(QuestListModel data) {
    }

    public void Display(QuestListModel data, UserMissionListModel mission_model, bool is_normal, int start_event_id = -1, int start_group_id = -1)
    {
        if (questBg != null)
        {
            questBg.sprite = is_normal ? bgNormal : bgHard;

        }
        // Normal mode shows quest_models and hard mode shows hard_quest_models; as init builds
        // them, only the main category fills the hard list, so other categories show nothing in
        // hard mode.
        List<QuestModel> models = is_normal ? data.quest_models : data.hard_quest_models;
        if (models == null)
        {
            return;
        }
        foreach (QuestModel model in models)
        {
            GameObject dropDown = Instantiate(prefab);
            dropDown.transform.SetParent(origin, false);
            DropDown dropDown_2 = dropDown.GetComponent<DropDown>();
            dropDown_2.SetBG(is_normal);
            if (model.type_id == QuestModel.type.MAIN)
            {
                MainQuestModel main_model = (MainQuestModel)model;
                Utils.FindChild(dropDown, "Title").GetComponentInChildren<Text>().text = main_model.title;
                // Campaign effects for main groups are looked up by player level and this group's
                // id; weekday and time-limited groups below pass 0 instead of an id.
                Dictionary<GameDefine.CampaignType, int> cam = GameInfoManager.Instance.getMissionCampaign(
                                                                    UserStatusManager.Instance.UserStatusModel.Level,
                                                                    GameDefine.CampaignMissionType.Main,
                                                                    main_model.chapterListModel.main_mission_group_masters_id);
                UserMissionModel user_model = null;
                // The first progress record whose main_mission_group_masters_id equals this
                // group's id is used; with no match user_model stays null and SetDetail counts 0
                // cleared.
                foreach(UserMissionModel missionModel in mission_model.models)
                {
                    if (missionModel.main_mission_group_masters_id == main_model.chapterListModel.main_mission_group_masters_id)
                    {
                        user_model = missionModel;
                        break;
                    }
                }

                this.SetDetail(dropDown, main_model.chapterListModel.chapterModels, user_model, cam);
                ChapterListView cllv = dropDown.GetComponentInChildren<ChapterListView>();
                cllv.Display(model.type_id, main_model.chapterListModel, user_model, is_normal, cam);
                // Main groups expand on enable only when they are the first dropdown since Clear.
                if (cnt <= 0) { cllv.OnEnableToExpansion = true; }
            }
            else if (model.type_id == QuestModel.type.WEEKDAY)
            {
                WeekdayQuestModel weekday_model = (WeekdayQuestModel)model;
                Utils.FindChild(dropDown, "Title").GetComponentInChildren<Text>().text = weekday_model.group_name;
                Dictionary<GameDefine.CampaignType, int> cam = GameInfoManager.Instance.getMissionCampaign(
                    UserStatusManager.Instance.UserStatusModel.Level,
                    GameDefine.CampaignMissionType.Weekly,
                    0);
                UserMissionModel user_model = null;
                foreach (UserMissionModel missionModel in mission_model.models)
                {
                    // Weekday, time-limited and event groups are matched by comparing the progress
                    // record's main_mission_group_masters_id against their own group id field.
                    if (missionModel.main_mission_group_masters_id == weekday_model.chapterListModel.weekday_mission_group_masters_id)
                    {
                        user_model = missionModel;
                        break;
                    }
                }
                this.SetDetail(dropDown, weekday_model.chapterListModel.chapterModels, user_model, cam);
                ChapterListView cllv = dropDown.GetComponentInChildren<ChapterListView>();
                cllv.Display(model.type_id, weekday_model.chapterListModel, user_model, is_normal, cam);
                // These groups expand only when the requested event id equals the group type as an
                // int and the requested group id matches; the default of -1 never equals a type,
                // since the enum runs from 0 to 5.
                if (start_event_id == (int)model.type_id && start_group_id == weekday_model.chapterListModel.weekday_mission_group_masters_id) { cllv.OnEnableToExpansion = true; }
            }
            else if (model.type_id == QuestModel.type.TERM)
            {
                TermQuestModel term_model = (TermQuestModel)model;
                Utils.FindChild(dropDown, "Title").GetComponentInChildren<Text>().text = term_model.group_name;
                Dictionary<GameDefine.CampaignType, int> cam = GameInfoManager.Instance.getMissionCampaign(
                    UserStatusManager.Instance.UserStatusModel.Level,
                    GameDefine.CampaignMissionType.TimeLimited,
                    0);
                UserMissionModel user_model = null;
                foreach (UserMissionModel missionModel in mission_model.models)
                {
                    if (missionModel.main_mission_group_masters_id == term_model.chapterListModel.time_limited_mission_group_masters_id)
                    {
                        user_model = missionModel;
                        break;
                    }
                }
                this.SetDetail(dropDown, term_model.chapterListModel.chapterModels, user_model, cam);
                ChapterListView cllv = dropDown.GetComponentInChildren<ChapterListView>();
                cllv.Display(model.type_id, term_model.chapterListModel, user_model, is_normal, cam);
                if (start_event_id == (int)model.type_id && start_group_id == term_model.chapterListModel.time_limited_mission_group_masters_id) { cllv.OnEnableToExpansion = true; }
            }
            else if (model.type_id == QuestModel.type.EVENT_DROP)
            {
                EventDropQuestModel ev_drop_model = (EventDropQuestModel)model;
                Utils.FindChild(dropDown, "Title").GetComponentInChildren<Text>().text = ev_drop_model.group_name;
                Dictionary<GameDefine.CampaignType, int> cam = GameInfoManager.Instance.getMissionCampaign(
                    UserStatusManager.Instance.UserStatusModel.Level,
                    GameDefine.CampaignMissionType.EvDrop,
                    ev_drop_model.chapterListModel.event_drop_mission_group_masters_id);
                UserMissionModel user_model = null;
                foreach (UserMissionModel missionModel in mission_model.models)
                {
                    if (missionModel.main_mission_group_masters_id == ev_drop_model.chapterListModel.event_drop_mission_group_masters_id)
                    {
                        user_model = missionModel;
                        break;
                    }
                }
                this.SetDetail(dropDown, ev_drop_model.chapterListModel.chapterModels, user_model, cam);
                ChapterListView cllv = dropDown.GetComponentInChildren<ChapterListView>();
                cllv.Display(model.type_id, ev_drop_model.chapterListModel, user_model, is_normal, cam);
                if (start_event_id == (int)model.type_id && start_group_id == ev_drop_model.chapterListModel.event_drop_mission_group_masters_id) { cllv.OnEnableToExpansion = true; }
            }
            else if (model.type_id == QuestModel.type.EVENT_POINT)
            {
                EventPointQuestModel ev_point_model = (EventPointQuestModel)model;
                Utils.FindChild(dropDown, "Title").GetComponentInChildren<Text>().text = ev_point_model.group_name;
                Dictionary<GameDefine.CampaignType, int> cam = GameInfoManager.Instance.getMissionCampaign(
                    UserStatusManager.Instance.UserStatusModel.Level,
                    GameDefine.CampaignMissionType.EvPoint,
                    ev_point_model.chapterListModel.event_point_mission_group_masters_id);
                UserMissionModel user_model = null;
                foreach (UserMissionModel missionModel in mission_model.models)
                {
                    if (missionModel.main_mission_group_masters_id == ev_point_model.chapterListModel.event_point_mission_group_masters_id)
                    {
                        user_model = missionModel;
                        break;
                    }
                }
                this.SetDetail(dropDown, ev_point_model.chapterListModel.chapterModels, user_model, cam);

                ChapterListView cllv = dropDown.GetComponentInChildren<ChapterListView>();
                cllv.Display(model.type_id, ev_point_model.chapterListModel, user_model, is_normal, cam);
                if (start_event_id == (int)model.type_id && start_group_id == ev_point_model.chapterListModel.event_point_mission_group_masters_id) { cllv.OnEnableToExpansion = true; }
            }
            // Counted for every model, including types with no branch here such as CHARACTER,
            // which still get a dropdown with only its background set.
            cnt += 1;
        }
    }

    public void GetScrollSize()
    {
            // With no children, view_rect keeps its previous value, which is 0 if it was never
            // measured.
            if (origin.childCount > 0)
            {
                view_rect = origin.GetChild(0).gameObject.GetComponent<DropDown>().GetComponent<RectTransform>().rect.height;
            }
    }

    public void ScrollPositionSet()
    {
            float spacingStandard = ((HorizontalOrVerticalLayoutGroup)origin.GetComponent<VerticalLayoutGroup>()).spacing;
            float topStandard = origin.GetComponent<VerticalLayoutGroup>().padding.top;
            int h = 1;
            float max = topStandard;
            // max sums the top padding and each child's height plus spacing; h ends as the index
            // of the last child taller than view_rect, and stays 1 if none is.
            for (int i = 0; i < origin.childCount; i++)
            {
                RectTransform rt = origin.GetChild(i).gameObject.GetComponent<DropDown>().GetComponent<RectTransform>();
                max += rt.rect.height + spacingStandard;
                if (rt.rect.height > view_rect)
                {
                    h = i;
                }

            }
            // The offset of child h is estimated as if every earlier child were view_rect tall.
            // For example, top 10, spacing 5, view_rect 100 and heights 100, 300, 100 give max 525
            // and h 1; with a 200-high mask the rate is 115/325, about 0.35.
            float rate = (topStandard + (view_rect + spacingStandard) * h) / (max - mask_rect.rect.height);
            // The rate is clamped to 0..1 because the estimate can exceed the scrollable range; it
            // is then inverted because verticalNormalizedPosition 1 is the top, so 0.35 becomes
            // about 0.65.
            rate = Mathf.Min(1, Mathf.Max(0, rate));

            GetComponent<ScrollRect>().verticalNormalizedPosition = 1 - rate;
    }

    public void DisplayCharacter(QuestListModel data, List<int> clearId, bool is_normal)
    {
        if (questBg != null)
        {
            questBg.sprite = is_normal ? bgNormal : bgHard;

        }
        // Character quests have no hard mode, so hard mode only swaps the background and shows no
        // entries.
        if (!is_normal)
        {
            return;
        }
        List<QuestModel> models = data.quest_models;
        if (models == null)
        {
            return;
        }
        foreach (var quest in data.quest_models)
        {
                // Every entry of quest_models is cast to CharacterQuestModel, so this method
                // expects data built for the character category.
                CharacterQuestModel char_model = (CharacterQuestModel)quest;
                Dictionary<GameDefine.CampaignType, int> cam = GameInfoManager.Instance.getMissionCampaign(
                    UserStatusManager.Instance.UserStatusModel.Level,
                    GameDefine.CampaignMissionType.Character,
                    0);

            if (char_model.chapterListModel.chapterModels == null)
            {
                continue;
            }

            foreach (int cid in clearId)
            {
                // RemoveAll edits the model's own chapter list, so cleared chapters stay removed
                // from data for any later display. For example, clearId [3, 5] on chapters 3, 4
                // and 5 leaves only chapter 4.
                char_model.chapterListModel.chapterModels.RemoveAll(tmp_data => tmp_data.id == cid);
            }
            // Groups with every chapter cleared get no dropdown and do not advance cnt.
            if (char_model.chapterListModel.chapterModels.Count < 1)
            {
                continue;
            }

            GameObject dropDown = Instantiate(prefab);
            dropDown.transform.SetParent(origin, false);
            DropDown dropDown_2 = dropDown.GetComponent<DropDown>();
            dropDown_2.SetBG(true);
            this.SetDetailCharacter(dropDown, char_model.chapterListModel.chapterModels, cam);
            CharacterListView cllv = dropDown.GetComponentInChildren<CharacterListView>();
            cllv.Display(char_model.chapterListModel, cam);
            if (cnt <= 0) { cllv.OnEnableToExpansion = true; }
            cnt += 1;
        }
    }

    public void Clear()
    {
        for (int i = 0; i < origin.childCount; i++)
        {
            Destroy(origin.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame, so DetachChildren makes childCount 0
        // straight away and the scroll methods do not see the dying entries.
        origin.DetachChildren();
        cnt = 0;
    }

    /// <summary>
    /// Writes the cleared/total subtitle, shows either the clear or the new badge by setting its
    /// alpha, and fills the Camp label. The cleared count is the length of the record's
    /// mission_information_ssv, or 0 without a record; for example, 3 entries against 5 chapters
    /// give 3/5 and the new badge.
    /// </summary>
    private void SetDetail(GameObject go, List<ChapterModel> models, UserMissionModel user_mission_model, Dictionary<GameDefine.CampaignType, int> campaign = null) 
    {
        int model_count = models.Count;
        int user_clear_count = 0;
        if (user_mission_model != null && user_mission_model.mission_information_ssv != null)
        {
            user_clear_count = user_mission_model.mission_information_ssv.Length;
        }
        string sub_title = String.Format("{0}/{1}", user_clear_count, model_count);
        // Equal counts, including 0/0 for an empty chapter list, show the clear badge and hide the
        // new badge; any other count does the reverse.
        if (user_clear_count == model_count)
        {
            Utils.FindChild(go, "clear").GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 1f);
            Utils.FindChild(go, "new").GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 0f);
        }
        else
        {
            Utils.FindChild(go, "clear").GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 0f);
            Utils.FindChild(go, "new").GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 1f);
        }

        for (int i = 0; i < models.Count; ++i)
        {
            if (i < user_clear_count)
            {
                models[i].is_clear = false;
            }
        }
        // A non-null campaign shows Camp with its text, even when that text is empty.
        if (campaign != null)
        {
            string campaign_text = this.CampaignText(campaign);
            if (Utils.FindChild(go, "Camp") != null)
            {
                Utils.FindChild(go, "Camp").GetComponentInChildren<Text>().text = campaign_text;
                Utils.FindChild(go, "Camp").gameObject.SetActive(true);
            }
        }
        else
        {
            Utils.FindChild(go, "Camp").gameObject.SetActive(false);
        }
        Utils.FindChild(go, "Subtitle").GetComponentInChildren<Text>().text = sub_title;
    }

    /// <summary>
    /// Character version of SetDetail: the cleared count is fixed at 0, so the subtitle is always
    /// 0/N and the new badge is always the one shown.
    /// </summary>
    private void SetDetailCharacter(GameObject go, List<ChapterModel> models, Dictionary<GameDefine.CampaignType, int> campaign = null)
    {
        int model_count = models.Count;

        int user_clear_count = 0;
        string sub_title = String.Format("{0}/{1}", user_clear_count, model_count);
        Utils.FindChild(go, "clear").GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 0f);
        Utils.FindChild(go, "new").GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 1f);
        Utils.FindChild(go, "Subtitle").GetComponentInChildren<Text>().text = sub_title;
        if (campaign != null)
        {
            string campaign_text = this.CampaignText(campaign);
            Utils.FindChild(go, "Camp").GetComponentInChildren<Text>().text = campaign_text;
            Utils.FindChild(go, "Camp").gameObject.SetActive(true);
        }
        else
        {
            Utils.FindChild(go, "Camp").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds one message per campaign type present, in the fixed order AE cost, player EXP, card
    /// EXP, money, drop, joined with a full-width ampersand; an empty or unmatched dictionary gives
    /// an empty string.
    /// </summary>
    private string CampaignText(Dictionary<GameDefine.CampaignType, int> campaign)
    {
        string returnText = string.Empty;
        List<string> campaignBalueText = new List<string>();
        
        if (campaign.ContainsKey(GameDefine.CampaignType.MissionAE))
        {
            int cost_present = campaign[GameDefine.CampaignType.MissionAE];
            // AE values are percentages of normal cost. Above 100 reports the increase, so 150
            // gives 50, and exactly 50 uses the halved message. Any other value reports 100 minus
            // the value, so 80 gives 20.
            if(cost_present > 100)
            {
                campaignBalueText.Add(String.Format("ＡＥ消費{0}％増量中", cost_present - 100));
            }
            else if(cost_present == 50)
            {
                campaignBalueText.Add("ＡＥ消費半減中");
            }
            else
            {
                campaignBalueText.Add(String.Format("ＡＥ消費{0}％減少中", 100 - cost_present));
            }
        }
        if (campaign.ContainsKey(GameDefine.CampaignType.MissionEXP))
        {
            int exp_present = campaign[GameDefine.CampaignType.MissionEXP];
            // The other four types only report up or down: above 100 is up, and any other value,
            // 100 included, is down.
            if (exp_present > 100)
            {
                campaignBalueText.Add("プレイヤー経験値アップ中");
            }
            else
            {
                campaignBalueText.Add("プレイヤー経験値ダウン中");
            }
        }

        if (campaign.ContainsKey(GameDefine.CampaignType.MissionCardEXP))
        {
            int exp_present = campaign[GameDefine.CampaignType.MissionCardEXP];
            if (exp_present > 100)
            {
                campaignBalueText.Add("カード経験値アップ中");
            }
            else
            {
                campaignBalueText.Add("カード経験値ダウン中");
            }
        }

        if (campaign.ContainsKey(GameDefine.CampaignType.MissionMoney))
        {
            int exp_present = campaign[GameDefine.CampaignType.MissionMoney];
            if (exp_present > 100)
            {
                campaignBalueText.Add("獲得リンクコインアップ中");
            }
            else
            {
                campaignBalueText.Add("獲得リンクコインダウン中");
            }
        }

        if (campaign.ContainsKey(GameDefine.CampaignType.MissionDrop))
        {
            int exp_present = campaign[GameDefine.CampaignType.MissionDrop];
            if (exp_present > 100)
            {
                campaignBalueText.Add("ドロップ率アップ中");
            }
            else
            {
                campaignBalueText.Add("ドロップ率ダウン中");
            }
        }

        if (campaignBalueText != null)
        {
            // campFirst becomes true after the first item, so the separator goes only between
            // items.
            bool campFirst = false;
            foreach(var item in campaignBalueText )
            {
                if (campFirst)
                {
                    returnText += "＆";
                }
                returnText += item;
                campFirst = true;
            }
        }
        return returnText;
    }

}
