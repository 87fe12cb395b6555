/*
 * Popup showing a chapter's details as a scrolled list. Each line is a clone of one template view,
 * and the list ends with a stage line built from the stage master. The content is cleared and
 * scrolled to the top first. For Character chapters the mission tag and list are hidden. For other
 * chapter types they are shown, with three butterfly icons lit from the mission flags.
 */
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;
using AW_DataClasses;
using AW_API_PostCreate;
using AW_MasterManager;

public class UISceneChapterDetailsPopup : UIScene, IView<ChapterModel>
{
    public ChapterDetailsPopupView itemTemplate;
    public Transform content;
    public ScrollRect rect;
    public Text stage_name;
    public Text description;
    public Image clear;
	public GameObject mission_tag;
	public GameObject mission_list_back;
	public Image[] butterfies = new Image[3];


    public override void Load(IModel data)
    {
        Display(data as ChapterModel);
    }

    public void Display(ChapterModel data)
    {
        Utils.CleanChildren(this.content);
        this.rect.verticalNormalizedPosition = 1.0f;
        // Only the parts before the last '；' are shown. "a；b；" splits into three parts and gives
        // two lines, while "a；b" gives only "a".
        string[] details = data.description_detail.Split('；');

		if (details.Length > 0)
		{
			for (int i = 0; i < details.Length - 1; ++i)
			{
				ChapterDetailsPopupView item = Utils.Clone<ChapterDetailsPopupView>(this.itemTemplate, this.content);
				item.Display(details[i]);
			}
		}

		// The stage line is always added last, after the detail lines.
		var stage = MasterManager.Instanse.StageMaster[data.stage_masters_id];
		string s = string.Format("{0}：{1}", stage.name, stage.description_text);

		var view = Utils.Clone<ChapterDetailsPopupView>(this.itemTemplate, this.content);
		view.Display(s);

		switch (data.chapter_type)
		{
			case PostCreate.MissionType.Character:
				mission_tag.SetActive(false);
				mission_list_back.SetActive(false);
				break;

			default:

				mission_tag.SetActive(true);
				mission_list_back.SetActive(true);

				// Each icon is shown only when its flag equals 1. Without mission info all three
				// are hidden, and butterfies needs exactly three entries.
				if (data.mission_info != null)
				{
					butterfies[0].gameObject.SetActive(data.mission_info.mission_info_ssv1 == 1);
					butterfies[1].gameObject.SetActive(data.mission_info.mission_info_ssv2 == 1);
					butterfies[2].gameObject.SetActive(data.mission_info.mission_info_ssv3 == 1);
				}
				else
				{
					butterfies[0].gameObject.SetActive(false);
					butterfies[1].gameObject.SetActive(false);
					butterfies[2].gameObject.SetActive(false);
				}
				break;
		}
    }
   
}
