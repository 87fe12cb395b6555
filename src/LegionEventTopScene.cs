/*
 * Loads the top model, shows it through the controller, and may queue a scenario that plays once.
 * RequestScene picks or creates the model, applies the scene option as the event id, and runs
 * ApiRequest. Load then dispatches the model and checks PlayerPrefs flags, so the opening scenario
 * plays on the first visit and the ending scenario plays after the event closes. The chosen
 * scenario starts from CallBackTaransition when the scene transition ends.
 */
using UnityEngine;
using AssetBundles;

public class LegionEventTopScene : UIScene
{
	public LegionEventTopController controller;

	/// <summary>
	/// Scenario file name chosen in Load and read by CallBackTaransition.
	/// </summary>
	private string playScenario;

	// モデルロード用のシーン
	public override void Load(IModel data)
	{
		bool isPlay = false;
		controller.Dispatch(model as LegionEventTopModel);
		if((model as LegionEventTopModel).opening_scenario_masters_id != 0)
		{
			// One key per event and scenario kind; for example, event id 12 gives EVENT_4_12_0 for
			// the opening and EVENT_4_12_1 for the ending.
			string legionName = string.Format("EVENT_{0}_{1}_{2}", 4, (model as LegionEventTopModel).legion_event_id, 0);
			int last_check = 0;
			try
			{
				// GetInt returns 0 for a missing key, so 0 means the scenario has not been played
				// yet.
				last_check = PlayerPrefs.GetInt(legionName);
			}catch(System.Exception)
			{
				last_check = 0;
			}
			if(last_check == 0)
			{
				// The flag is written before playing, so the scenario is queued only once even if
				// the user leaves early.
				PlayerPrefs.SetInt(legionName, 1);
				isPlay = true;
				playScenario = (model as LegionEventTopModel).opening_scenario_masters_name;
				UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTaransition);
			}
		}
		// isPlay allows at most one scenario per visit, so the ending waits until the opening has
		// already been flagged.
		if((model as LegionEventTopModel).ending_scenario_masters_id != 0 && !isPlay)
		{
			bool isPlayEnding = false;
			EventTermManager.EventTermData evData = EventTermManager.Instance.GetEventTerm(4, (model as LegionEventTopModel).legion_event_id);
			if(evData != null)
			{
				isPlayEnding = AW_GameTimeManager.GameTimeManager.Instance.EventEndCheck(evData.event_close_datetime);
			}
			if(isPlayEnding)
			{
				string legionName = string.Format("EVENT_{0}_{1}_{2}", 4, (model as LegionEventTopModel).legion_event_id, 1);
				int last_check = 0;
				try
				{
					last_check = PlayerPrefs.GetInt(legionName);
				}catch(System.Exception)
				{
					last_check = 0;
				}
				if(last_check == 0)
				{
					PlayerPrefs.SetInt(legionName, 1);
					playScenario = (model as LegionEventTopModel).ending_scenario_masters_name;
					UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTaransition);
				}
			}
		}
	}

	/// <summary>
	/// アセットをロードする
	/// </summary>
	public override void RequestScene(IModel data)
	{
		// A null data keeps the existing model; a new one is created only when there is none.
		if (data != null)
		{
			model = data as LegionEventTopModel;
		}
		else if (model == null)
		{
			model = new LegionEventTopModel();
		}

		// A non-empty option string replaces the event id, and it must hold an integer for
		// Convert.ToInt32.
		if (option != string.Empty)
		{
			(model as LegionEventTopModel).legion_event_id = System.Convert.ToInt32(option);
		}

		UISceneManager.Instance.StartCoroutine(
			model.ApiRequest(delegate() { OnLoadComplete(); }));
	}

	/// <summary>
	/// シナリオ表示後に自動で画面遷移する
	/// </summary>
	/// <param name="s">unused</param>
	public void CallBackTaransition(UIScene s)
	{
		// The listener removes itself first, so it fires once for each time it was added.
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackTaransition);
		BattleLoadModel playModel = new BattleLoadModel();
		playModel.select_deck_no = 0;
		playModel.quest_confirmation_model = null;
		ScenarioModel s_model = new ScenarioModel();
		ChildrenAssetLoader loader = new ChildrenAssetLoader();
		if (AssetBundleManager.LoadingDataResources)
		{
			loader.parentName = "adv/ADV_" + playScenario;
		}
		else
		{
			loader.parentName = "ADV_" + playScenario;
		}
		loader.childrenName = playScenario;
		loader.LoadCompCallbackAsset = delegate(Object asset) {
			s_model.source = asset as TextAsset;
		};
		AssetBundleManager.Instance.LoadAssetStorage(loader);
		playModel.scenario_model = s_model;
		playModel.is_battle_end_script = false;
		playModel.transScene = UIScene.Id.LegionEventTop;
		// The event id goes into param as a string, the same form that RequestScene parses from
		// its option, along with transScene set to LegionEventTop.
		playModel.param = (model as LegionEventTopModel).legion_event_id.ToString();
		UISceneManager.Instance.Transition(UIScene.Id.Scenario, playModel);
	}
}
