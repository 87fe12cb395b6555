/*
 * Fills one chapter row of a quest list from a ChapterModel. It picks a background sprite, turns
 * on the difficulty badge and attribute icon that match the data, shows mission-clear marks and
 * the clear or new icon, and prints the wave count and stamina cost. Display and ReDisplay compute
 * the stamina cost the same way: a campaign percentage scales it, and a minimum of 1 applies after
 * the tutorial. ReDisplay reruns only that part, so the list view can refresh costs every frame
 * without rebuilding rows. Navigate and ToChapterDetails hand the stored model to scene
 * transitions, so model must be set before they run.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

using AW_GameDefine;
using Scenario;
using AW_API_PostCreate;

public class ChapterElement : MonoBehaviour, IView<ChapterModel>
{
    public string questID { get; set; }
    public int chapterID { get; set; }
    public ChapterModel model;

    /// <summary>
    /// Campaign percentages from the last Display or ReDisplay call; null when none was passed.
    /// </summary>
    public Dictionary<GameDefine.CampaignType, int> Campaign;

    public Text quest_name;
    public Text waves_txt;
    public Text stamina_txt;

    public Image more_easy;
    public Image easy;
    public Image normal;
    public Image hard;
    public Image very_hard;
    public Image extream;

    public Image att_all;
    public Image att_atk;
    public Image att_bar;
    public Image att_def;
    public Image att_jam;
    public Image att_sup;
    public Image att_tec;

    public Image mission_clear_1;
    public Image mission_clear_2;
    public Image mission_clear_3;

    public GameObject mission_back_Ground;

    public Image clear_icon;
    public Image new_icon;

    public Image bg;
    public Sprite normal_sprite;
    public Sprite hard_sprite;

    /// <summary>
    /// Colour of the stamina text taken on the first Display, before any red tint, so ReDisplay can
    /// restore it once stamina suffices again.
    /// </summary>
    private Color? stamina_default_color;

    /// <summary>
    /// Scenario models open the scenario scene locally; every other model goes to friend selection.
    /// The exact type comparison sends a subclass of ScenarioModel down the friend-selection path.
    /// </summary>
    public void Navigate()
    {
        if (model.GetType() == typeof(ScenarioModel))
        {
            UISceneManager.Instance.LocalTransition(UIScene.Id.Scenario, model, true, string.Empty);
        }
        else
        {
            UISceneManager.Instance.Transition(UIScene.Id.FriendSelect, model, true, string.Empty);
        }
    }

    /// <summary>
    /// Interface overload with an empty body; rows are filled through the overload that also takes
    /// mission info and campaign data.
    /// </summary>
    public void Display(ChapterModel data)
    {

    }
    public void Display(ChapterModel data, UserMissionModel.MissionInfo mission_info, bool is_normal, Dictionary<GameDefine.CampaignType, int> campaign = null)
    {
        model = data;
        // The mission info is stored on the model itself, so it travels with the model into later
        // transitions.
        model.mission_info = mission_info;

        Campaign = campaign;

        // Taken once only, so a later call made after the text turned red does not record red as
        // the default.
        if (!stamina_default_color.HasValue)
        {
            stamina_default_color = stamina_txt.color;
        }

        if (is_normal)
        {
            bg.sprite = normal_sprite;
        }
        else
        {
            bg.sprite = hard_sprite;
        }

        quest_name.text = data.name;
        // Bands use strict greater-than: 101 and up is extream, 81–100 very_hard, 61–80 hard,
        // 41–60 normal, 21–40 easy, and 20 or less, including zero and negatives, more_easy. For
        // example, 80 lands in hard. Each band writes the number into its badge's child named
        // "Text".
        if (data.difficulty > 100)
        {
            extream.gameObject.SetActive(true);
            Utils.FindChild(extream.gameObject, "Text").GetComponent<Text>().text = data.difficulty.ToString();
        }
        else if (data.difficulty > 80)
        {
            very_hard.gameObject.SetActive(true);
            Utils.FindChild(very_hard.gameObject, "Text").GetComponent<Text>().text = data.difficulty.ToString();
        }
        else if (data.difficulty > 60)
        {
            hard.gameObject.SetActive(true);
            Utils.FindChild(hard.gameObject, "Text").GetComponent<Text>().text = data.difficulty.ToString();
        }
        else if (data.difficulty > 40)
        {
            normal.gameObject.SetActive(true);
            Utils.FindChild(normal.gameObject, "Text").GetComponent<Text>().text = data.difficulty.ToString();
        }
        else if (data.difficulty > 20)
        {
            easy.gameObject.SetActive(true);
            Utils.FindChild(easy.gameObject, "Text").GetComponent<Text>().text = data.difficulty.ToString();
        }
        else
        {
            more_easy.gameObject.SetActive(true);
            Utils.FindChild(more_easy.gameObject, "Text").GetComponent<Text>().text = data.difficulty.ToString();
        }

        // The attribute id is cast to the enum; an id that matches no case shows no attribute
        // icon.
        switch ((GameDefine.Attribute)data.attribute_masters_id)
        {
            case GameDefine.Attribute.All:
                att_all.gameObject.SetActive(true);
                break;
            case GameDefine.Attribute.Balance:
                att_bar.gameObject.SetActive(true);
                break;
                case GameDefine.Attribute.Attack:
                att_atk.gameObject.SetActive(true);
                break;
            case GameDefine.Attribute.Defence:
                att_def.gameObject.SetActive(true);
                break;
            case GameDefine.Attribute.Technical:
                att_tec.gameObject.SetActive(true);
                break;
            case GameDefine.Attribute.Support:
                att_sup.gameObject.SetActive(true);
                break;
            case GameDefine.Attribute.Jamming:
                att_jam.gameObject.SetActive(true);
                break;
        }

        // Character missions hide the mission background and skip the clear marks entirely; other
        // types show the background. Only mission_back_Ground is null-checked, not the three mark
        // images.
        if (model.chapter_type == PostCreate.MissionType.Character)
        {
            if (mission_back_Ground != null)
            {
                mission_back_Ground.SetActive(false);
            }
        }
        else
        {
            if (mission_back_Ground != null)
            {
                mission_back_Ground.SetActive(true);
            }
            if (mission_info != null)
            {
                // Each of the three mission flags shows its mark only when it equals 1.
                if (mission_info.mission_info_ssv1 == 1)
                {
                    mission_clear_1.gameObject.SetActive(true);
                }
                if (mission_info.mission_info_ssv2 == 1)
                {
                    mission_clear_2.gameObject.SetActive(true);
                }
                if (mission_info.mission_info_ssv3 == 1)
                {
                    mission_clear_3.gameObject.SetActive(true);
                }
            }
            else
            {
                // With no mission info, all three marks are hidden.
                mission_clear_1.gameObject.SetActive(false);
                mission_clear_2.gameObject.SetActive(false);
                mission_clear_3.gameObject.SetActive(false);
            }
        }

        // A cleared chapter shows the clear icon and hides the new icon; an uncleared one does the
        // reverse.
        if (data.is_clear)
        {
            clear_icon.gameObject.SetActive(true);
            new_icon.gameObject.SetActive(false);
        }
        else
        {
            clear_icon.gameObject.SetActive(false);
            new_icon.gameObject.SetActive(true);
        }

        waves_txt.text = "ＷＡＶＥ数" + data.wave_total_number.ToString();
        int spend_stamina = data.spend_stamina;
        if (campaign != null
            && campaign.ContainsKey(GameDefine.CampaignType.MissionAE))
        {
            // The campaign value is a percentage, rounded half up. For example, cost 15 at 70
            // gives 1050 / 100 = 10.5, plus 0.5, truncated to 11.
            spend_stamina = (int)(spend_stamina * campaign[GameDefine.CampaignType.MissionAE] / 100.0f + 0.5f);
        }
        // Once the tutorial flag equals 1, a cost the campaign rounds down to 0 is shown as 1;
        // before that, a zero cost stays.
        if (UserLoginManager.Instance.TutorialEnd == 1
            && spend_stamina < 1)
        {
            spend_stamina = 1;
        }
        stamina_txt.text = string.Format("消費ＡＥ{0}", spend_stamina);
        // Only the shortfall case is handled here. ReDisplay is what restores the default colour.
        if (UserStatusManager.Instance.UserStatusModel.IngameNowStamina < spend_stamina)
        {
            stamina_txt.color = Color.red;
        }
    }

    /// <summary>
    /// Opens the detail popup with the stored model.
    /// </summary>
    public void ToChapterDetails()
    {
        UISceneManager.Instance.LocalTransition(UIScene.Id.ChapterDetailsPopup, model, true, string.Empty);
    }

    /// <summary>
    /// Recomputes only the stamina cost and its colour for the given campaign, with the same
    /// rounding and minimum as Display. It reads model.spend_stamina, so the model must be set
    /// first; the rest of the row stays as Display left it.
    /// </summary>
    public void ReDisplay(Dictionary<GameDefine.CampaignType, int> campaign = null)
    {
        Campaign = campaign;
        int spend_stamina = model.spend_stamina;
        if (campaign != null && campaign.ContainsKey(GameDefine.CampaignType.MissionAE))
        {
            spend_stamina = (int)(spend_stamina * campaign[GameDefine.CampaignType.MissionAE] / 100.0f + 0.5f);
        }
        if (UserLoginManager.Instance.TutorialEnd == 1
            && spend_stamina < 1)
        {
            spend_stamina = 1;
        }
        stamina_txt.text = string.Format("消費ＡＥ{0}", spend_stamina);
        if (UserStatusManager.Instance.UserStatusModel.IngameNowStamina < spend_stamina)
        {
            stamina_txt.color = Color.red;
        }
        else if (stamina_default_color.HasValue)
        {
            stamina_txt.color = stamina_default_color.Value;
        }
    }
}
