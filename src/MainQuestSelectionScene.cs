/*
 * Entry point of the quest selection scene. RequestScene creates a new model and runs its
 * ApiRequest coroutine on UISceneManager, with OnLoadComplete as the callback. Load then applies
 * the scene option string to the model, calls controller.Init and dispatches the model.
 */
using UnityEngine;

public class MainQuestSelectionScene : UIScene {
	public MainQuestSelectionController controller;

	public override void Load (IModel data)
	{
		if(this.option != string.Empty) {
			var str = this.option.Split (',');
			// Three or more parts set tab, event id and group id; for example "2,15,3" gives tab
			// 2, event 15 and group 3. Exactly two parts set nothing.
			if (str.Length > 2) {
				((MainQuestSelectionModel)this.model).start_tab_index = System.Convert.ToInt32(str[0]);
				((MainQuestSelectionModel)this.model).start_open_event_id = System.Convert.ToInt32(str[1]);
				((MainQuestSelectionModel)this.model).start_open_event_group_id = System.Convert.ToInt32(str[2]);
			} else if (str.Length == 1) {
				((MainQuestSelectionModel)this.model).start_tab_index = System.Convert.ToInt32(str[0]);
			}
		}
        // Init runs before Dispatch so that initFlag is cleared and the stored mission mode is
        // used instead of the reset to normal.
        controller.Init();
		controller.Dispatch((MainQuestSelectionModel)this.model);
	}

	public override void RequestScene (IModel data)
	{
		this.model = new MainQuestSelectionModel ();

		UISceneManager.Instance.StartCoroutine (this.model.ApiRequest (OnLoadComplete));

	}

}
