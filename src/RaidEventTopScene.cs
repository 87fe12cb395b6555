/*
 * Hosts the raid event top screen. RequestScene picks or creates the model, takes the event id
 * from a non-empty option, and starts ApiRequest. Load then dispatches the loaded model to the
 * controller and may queue a story scenario. The opening plays once per event, and the ending
 * plays once after the term closes, each tracked by a PlayerPrefs flag. The switch happens in
 * CallBackTaransition once the current transition ends.
 */
using System;
using UnityEngine;
using QuavoVio;
using AW_MasterManager;
using UnityEngine.UI;
using AW_API_PostCreate;
using AW_DataClasses;
using AssetBundles;
using AW_API;

public class RaidEventTopScene : UIScene
{
	public RaidEventTopController controller;
	string playScenario;

	public override void Load (IModel data)
	{
		// load stops the ending check when the opening is queued, so at most one scenario is
		// scheduled per Load.
		bool load = false;

		controller.Dispatch((RaidEventTopModel)model);

		if (((RaidEventTopModel)model).raid_master.opening_scenario_masters_id != 0)
		{
			// For raid_event_id 5 the opening key is "EVENT_3_5_0" and the ending key is
			// "EVENT_3_5_1". A missing key reads as 0, meaning not yet played.
			string s_name = string.Format("EVENT_3_{0}_0", (model as RaidEventTopModel).raid_event_id);

			int count = 0;
			try
			{
				count = PlayerPrefs.GetInt(s_name);
			}
			catch (Exception)
			{
				count = 0;
			}

			if (count == 0)
			{
				PlayerPrefs.SetInt(s_name, 1);

				load = true;
				playScenario = ((RaidEventTopModel)model).opening_scenario_masters_name;
				UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTaransition);
			}
		}

		if (((RaidEventTopModel)model).raid_master.ending_scenario_masters_id != 0 && !load)
		{
			var isEnd = false;
			var termM = EventTermManager.Instance.GetEventTerm(3, (model as RaidEventTopModel).raid_event_id);
			if(termM != null)
			{
				// Without a term entry for this event, isEnd stays false and the ending is not
				// scheduled.
				isEnd = AW_GameTimeManager.GameTimeManager.Instance.EventEndCheck(termM.event_close_datetime);
			}
			if (isEnd)
			{
				string s_name = string.Format("EVENT_3_{0}_1", (model as RaidEventTopModel).raid_event_id);

				int count = 0;
				try
				{
					count = PlayerPrefs.GetInt(s_name);
				}
				catch (Exception)
				{
					count = 0;
				}

				if (count == 0)
				{
					PlayerPrefs.SetInt(s_name, 1);

					playScenario = ((RaidEventTopModel)model).ending_scenario_masters_name;
					UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTaransition);
				}
			}
		}
	}

	public override void RequestScene(IModel data)
	{
		if (data != null)
		{
			this.model = (RaidEventTopModel)data;
		}
		else if (this.model == null)
		{
			this.model = new RaidEventTopModel();
		}

		// A non-empty option must be numeric, or Convert.ToInt32 throws; option "5" sets
		// raid_event_id to 5.
		if (this.option != string.Empty)
		{
			((RaidEventTopModel)this.model).raid_event_id = System.Convert.ToInt32(option);
		}

		UISceneManager.Instance.StartCoroutine(this.model.ApiRequest(OnLoadComplete));
	}

	public void CallBackTaransition(UIScene s)
	{
		// Removing the listener first makes the handler run for one transition only.
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackTaransition);

		BattleLoadModel battleLoadModel = new BattleLoadModel();
		battleLoadModel.select_deck_no = 0;
		battleLoadModel.quest_confirmation_model = null;

		ScenarioModel s_model = new ScenarioModel();
		ChildrenAssetLoader loader = new ChildrenAssetLoader();

		if (AssetBundleManager.LoadingDataResources)
		{
			// With data resources, playScenario "x" gives the path "adv/ADV_x"; otherwise the path
			// is "ADV_x".
			loader.parentName = "adv" + "/" + "ADV_" + playScenario;
		}
		else
		{
			loader.parentName = "ADV_" + playScenario;
		}
		loader.childrenName = playScenario;

		loader.LoadCompCallbackAsset = (asset) =>
		{
			s_model.source = (TextAsset)asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage(loader);

		battleLoadModel.scenario_model = s_model;
		battleLoadModel.is_battle_end_script = false;

		// After the scenario, control returns to this scene, with the raid event id passed as a
		// string param.
		battleLoadModel.transScene = UIScene.Id.RaidEventTop;
		battleLoadModel.param = (model as RaidEventTopModel).raid_event_id.ToString();

		UISceneManager.Instance.Transition(UIScene.Id.Scenario, battleLoadModel, true , string.Empty);
	}

}
