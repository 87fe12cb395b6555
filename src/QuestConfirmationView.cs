/*
 * Fills the quest confirmation panel from a QuestConfirmationModel: title, stamina cost after any
 * campaign, wave count, attribute icon, and the stage's name and description. It also creates a
 * separate GameObject named data_cookie that carries the chosen chapter and helper card;
 * UISceneQuestConfirmation's OnEnable later finds it by that name and destroys it. Character
 * chapters hide the mission image and its markers, while other chapters show them.
 */
using UnityEngine;
using AW_MasterManager;
using UnityEngine.UI;
using AssetBundles;
using AW_GameDefine;
using System.Collections.Generic;
using AW_API_PostCreate;
using DG.Tweening;

public class QuestConfirmationView : MonoBehaviour, IView<QuestConfirmationModel>
{
    public NavigateToScene navigateScript;
    public Button startBattleButton;
    public Image[] buttafly_images;
    public Image[] chapter_attribute_icons;
    public Text quest_title;
    public Text quest_stamina;
    public Text quest_wave;
    public Text stage_title;
    public Text stage_info;
    public GameObject mission_image;
    public GameObject buttafly_base;

    public void Display(QuestConfirmationModel data)
    {

    }

    public void Display(QuestConfirmationModel data,Dictionary<GameDefine.CampaignType,int> Campaign)
    {
        // The level string is handed to the navigation script for the scene change.
        navigateScript.levelData = data.level;

        GameObject valueContainer = new GameObject();
        valueContainer.name = "data_cookie";
        QuestCookie cookie = valueContainer.AddComponent<QuestCookie>();
        cookie.chapter = data.selectedChapterModel;
        cookie.helperModel = data.friendCardModel;
        startBattleButton.interactable = true;


        quest_title.text = data.selectedChapterModel.name;

        if (data.selectedChapterModel.chapter_type == PostCreate.MissionType.Character)
        {
            if (mission_image != null)
            {
                mission_image.SetActive(false);
            }

            if (buttafly_base != null)
            {
                buttafly_base.SetActive(false);
            }
        }
        else
        {
            if (mission_image != null)
            {
                mission_image.SetActive(true);
            }

            if (buttafly_base != null)
            {
                buttafly_base.SetActive(true);
            }

            if (data.selectedChapterModel.mission_info != null)
            {
                // Markers are only switched on, never off, so any already active from an earlier
                // call stay active.
                if (data.selectedChapterModel.mission_info.mission_info_ssv1 == 1)
                {
                    buttafly_images[0].gameObject.SetActive(true);
                }
                if (data.selectedChapterModel.mission_info.mission_info_ssv2 == 1)
                {
                    buttafly_images[1].gameObject.SetActive(true);
                }
                if (data.selectedChapterModel.mission_info.mission_info_ssv3 == 1)
                {
                    buttafly_images[2].gameObject.SetActive(true);
                }
            }
        }

        int stamina = data.selectedChapterModel.spend_stamina;

        if (Campaign != null && Campaign.ContainsKey(GameDefine.CampaignType.MissionAE))
        {
            // The campaign value is a percentage and the result is rounded half up: 15 stamina at
            // 50 gives 15*50/100 = 7.5, plus 0.5 is 8.0, truncated to 8.
            stamina = (int)(stamina * Campaign[GameDefine.CampaignType.MissionAE] / 100f + 0.5f);
        }

        // The cost never shows below 1; for example, 1 stamina at 30 gives 0.3 + 0.5 = 0.8,
        // truncated to 0, then raised to 1.
        if (stamina < 1)
        {
            stamina = 1;
        }

        quest_stamina.text = stamina.ToString();

        quest_wave.text = data.selectedChapterModel.wave_total_number.ToString();

        setAttribute(data);

        StageMaster stage_mst = MasterManager.Instanse.StageMaster[data.selectedChapterModel.stage_masters_id];
        stage_title.text = stage_mst.name;
        stage_info.text = stage_mst.description_text;
    }

    private void setAttribute(QuestConfirmationModel data)
    {
        foreach (Image a in chapter_attribute_icons)
        {
            a.gameObject.SetActive(false);
        }

        // attribute_masters_id is used directly as the array index, so the icons must be ordered
        // by attribute id.
        chapter_attribute_icons[data.selectedChapterModel.attribute_masters_id].gameObject.SetActive(true);
    }
}
