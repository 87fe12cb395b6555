/*
 * Shows a drop event's top screen and plays its opening or ending ADV scenario at most once per
 * event. RequestScene creates a model and takes event_id from the incoming model or, when set,
 * from the option string. It then runs the model's ApiRequest on the scene manager. Load
 * dispatches the model and uses PlayerPrefs flags to choose a scenario, which is stored in
 * playScenario. CallBackTaransition starts it when the transition ends, by loading the scenario
 * asset and moving to the Scenario scene.
 */
using UnityEngine;
using AW_DataClasses;
using AW_MasterManager;
using System;

/// <summary>
/// Drop event top scene.
/// </summary>
public class DropEventTopScene : UIScene
{
	public DropEventTopController controller;

	/// <summary>
	/// Request the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public override void Load (IModel data)
	{
		bool playStart = false;
		controller.Dispatch((DropEventTopModel)model);

		//------------------------------------------
		//	ここはnullでなければイベント開始時のADVを再生する
		//------------------------------------------
		if(((DropEventTopModel)model).opening_scenario_masters_id != 0)
		{
			// Per-event flag key; for event_id 15 it is EVENT_2_15_0, while the _1 key below marks
			// the ending scenario.
			string key = string.Format("EVENT_2_{0}_0",((DropEventTopModel)model).event_id);
			int ret = 0;
			try
			{
				// GetInt yields 0 for an unset key, and an exception is treated the same way, so 0
				// means not yet played.
				ret = PlayerPrefs.GetInt(key);
			}
			catch(Exception)
			{
				ret = 0;
			}
			if(ret == 0)
			{
				// The flag is written when playback is scheduled, so the scenario is offered only
				// once.
				PlayerPrefs.SetInt(key,1);
				playStart = true;
				playScenario = ((DropEventTopModel)model).opening_scenario_masters_name;
				UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTaransition);
			}
		}
		//------------------------------------------
		//	ここはnullでなければ開催終了前日のADVを再生する
		//------------------------------------------
		if(((DropEventTopModel)model).ending_scenario_masters_id != 0 && playStart == false){
			bool EventClose = false;
			EventTermManager.EventTermData EvTerm = EventTermManager.Instance.GetEventTerm (2,((DropEventTopModel)model).event_id);
			// With no term data, EventClose stays false and the ending scenario is skipped.
			if (EvTerm != null) {
				EventClose = AW_GameTimeManager.GameTimeManager.Instance.EventEndCheck (EvTerm.event_close_datetime);
			}
			//開催終了していたら
			if ( EventClose == true ) {
				string key = string.Format("EVENT_2_{0}_1",((DropEventTopModel)model).event_id);
				int ret = 0;
				try
				{
					ret = PlayerPrefs.GetInt(key);
				}
				catch(Exception)
				{
					ret = 0;
				}
				if(ret == 0)
				{
					PlayerPrefs.SetInt(key,1);
					playScenario = ((DropEventTopModel)model).ending_scenario_masters_name;
					UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTaransition);
				}
			}

		}
	}

	public override void RequestScene(IModel data)
	{
		model = new DropEventTopModel();
		if (data is DropEventTopModel) ((DropEventTopModel)model).event_id = ((DropEventTopModel)data).event_id;	// id given in the model
		// A non-empty option string overrides the event id taken from the incoming model.
		if (this.option != string.Empty) {
			((DropEventTopModel)model).event_id = Convert.ToInt32 (this.option);
		}
		UISceneManager.Instance.StartCoroutine(model.ApiRequest(OnLoadComplete));
	}

	private string playScenario;
	/// <summary>
	/// Raises the transition end event.
	/// </summary>
	/// <param name="s">S.</param>
	public void CallBackTaransition(UIScene s)
	{
		// Detaches itself so the scenario is started only once.
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackTaransition);

		var new_model = new BattleLoadModel ();
		new_model.select_deck_no = 0;
		new_model.quest_confirmation_model = null;


		ScenarioModel s_model = new ScenarioModel ();
		//-----------------------------------------------------
		AssetBundles.ChildrenAssetLoader	loader = new AssetBundles.ChildrenAssetLoader();
		// For a scenario named X, the bundle is adv/ADV_X when LoadingDataResources is true,
		// otherwise ADV_X.
		if (AssetBundles.AssetBundleManager.LoadingDataResources == true)
		{
			loader.parentName = "adv/ADV_" + playScenario;
		}
		else
		{
			loader.parentName = "ADV_" + playScenario;
		}
		loader.childrenName = playScenario;
		// Fills s_model.source with the loaded text asset when the loader calls back.
		loader.LoadCompCallbackAsset = (UnityEngine.Object asset) =>
		{
			s_model.source = (UnityEngine.TextAsset)asset;
		};
		AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);

		new_model.scenario_model = s_model;
		new_model.is_battle_end_script = false;
		new_model.transScene = UIScene.Id.DropEventTop;
		new_model.param = ((DropEventTopModel)model).event_id.ToString();

		UISceneManager.Instance.Transition(UIScene.Id.Scenario, new_model, true, string.Empty);
	}
}
