/*
 * Fills the main and character scenario lists from a ScenarioSelectionModel and refreshes their
 * new badges. Enabling it turns on only the first quest toggle and starts the my-page BGM.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioListController : Controller<ScenarioSelectionModel>
{
	ScenarioSelectionModel model_;
	public ScenarioListView MainQuestListView;
	public ScenarioListView CharQuestListView;
	public ScenarioListView EventQuestListView;

	[Header("Element 0が遷移してきた時に選択されています。")]
	public List<Toggle> questToggleList = new List<Toggle>();

	void OnEnable()
	{
		for (int i = 0; i < questToggleList.Count; i++)
		{
			if (0 == i)
				questToggleList[i].isOn = true;
			else
				questToggleList[i].isOn = false;
		}

		Audio.SystemBgmAudioHandler.Instance.PlayBgm(Audio.SystemBgmAudioHandler.Sfx.MYPAGE);
	}

	public override void Dispatch(ScenarioSelectionModel model)
	{
		model_ = model;

		// Old rows are removed first so repeated dispatches do not stack rows; type 0 selects main
		// groups, 1 character groups.
		MainQuestListView.Clear();
		CharQuestListView.Clear();

		MainQuestListView.Display(model, 0);
		CharQuestListView.Display(model, 1);
	}

	public void CheckNewFlag()
	{
		MainQuestListView.CheckNewFlag();
		CharQuestListView.CheckNewFlag();
	}
}
