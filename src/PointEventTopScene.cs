/*
 * Opens the point event top screen and plays its opening or ending scenario at most once per
 * event, tracked in PlayerPrefs. RequestScene builds a fresh model, picks the event id and starts
 * the model's load. Load then hands the loaded model to the controller and decides whether a
 * scenario is due, marking it played and subscribing CallBackTaransition. When the transition
 * ends, that callback loads the scenario text asset and moves to the scenario scene.
 */
using UnityEngine;
using System;
using QuavoVio;
using AW_GameTimeManager;
using AssetBundles;
using AW_EventMissionDefine;

public class PointEventTopScene : UIScene
{
    public PointEventTopController controller;
    private string playScenario;

    #region override methods

    public override void Load(IModel data)
    {
        // Set when the opening is scheduled so the ending check below is skipped; at most one
        // scenario is queued per Load.
        var scenarioEnd = false;

        controller.Dispatch((PointEventTopModel)model);

        if( ((PointEventTopModel)model).opening_scenario_masters_id != 0 )
        {
            // For event_id 12 the key is EVENT_1_12_0; the ending check uses the same pattern
            // ending in _1.
            var trg_key = string.Format("EVENT_1_{0}_0", ((PointEventTopModel)model).event_id);

            int played = 0;
            try
            {
                // GetInt returns 0 for an absent key, so a first visit counts as unplayed; any
                // exception is treated the same way.
                played = PlayerPrefs.GetInt(trg_key);
            }
            catch (Exception)
            {
                played = 0;
            }
            if ( played == 0 )
            {
                // The flag is written before the scenario plays, so leaving mid-scenario still
                // counts it as played.
                PlayerPrefs.SetInt(trg_key, 1);
                scenarioEnd = true;
                playScenario = ((PointEventTopModel)model).opening_scenario_masters_name;
                UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTaransition);
            }
        }
        if( ((PointEventTopModel)model).ending_scenario_masters_id != 0 &&
           scenarioEnd == false )
        {
            var standby = false;
            var eventData = EventTermManager.Instance.GetEventTerm(1, ((PointEventTopModel)model).event_id);
            if( eventData != null )
            {
                // The ending is offered only when an event term exists and EventEndCheck returns
                // true for its close time; with no term, standby stays false.
                standby = GameTimeManager.Instance.EventEndCheck(eventData.event_close_datetime);
            }
            if( standby == true )
            {
                var trg_key = string.Format("EVENT_1_{0}_1", ((PointEventTopModel)model).event_id);

                int played = 0;
                try
                {
                    played = PlayerPrefs.GetInt(trg_key);
                }
                catch (Exception)
                {
                    played = 0;
                }
                if ( played == 0 )
                {
                    PlayerPrefs.SetInt(trg_key, 1);

                    playScenario = ((PointEventTopModel)model).ending_scenario_masters_name;
                    UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTaransition);
                }
            }
        }
    }

    public override void RequestScene( IModel data )
    {
        model = new PointEventTopModel();
        if (data is PointEventTopModel) ((PointEventTopModel)model).event_id = ((PointEventTopModel)data).event_id;   // id given in the model
        
        // 対象切り替えの判定
        if (option != string.Empty)
        {
            ((PointEventTopModel)model).event_id = Convert.ToInt32(option);
        }
        
        // The coroutine runs on UISceneManager rather than on this scene, and the model calls
        // OnLoadComplete when it finishes.
        UISceneManager.Instance.StartCoroutine(model.ApiRequest( OnLoadComplete ));
    }

    #endregion

    public void CallBackTaransition( UIScene s )
    {
        // Removed first so the callback runs once and not again when the scenario transition ends.
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackTaransition);

        var ScenarioData = new BattleLoadModel ();
        ScenarioData.select_deck_no = 0;
        ScenarioData.quest_confirmation_model = null;

        ScenarioModel s_model = new ScenarioModel();

        ChildrenAssetLoader loader = new ChildrenAssetLoader();
        // For scenario name op01 the bundle is adv/ADV_op01 when LoadingDataResources is true,
        // otherwise ADV_op01; the child asset is named op01 either way.
        if( AssetBundleManager.LoadingDataResources == true )
        {
            loader.parentName = "adv/ADV_" + playScenario;
        }
        else
        {
            loader.parentName = "ADV_" + playScenario;
        }
        loader.childrenName = playScenario;
        
        // The loaded asset is cast to TextAsset and stored in s_model, the same object placed into
        // ScenarioData below.
        loader.LoadCompCallbackAsset = (( UnityEngine.Object asset ) =>
        {
            var sds = (UnityEngine.TextAsset)asset;
            s_model.source = sds;
        });
        AssetBundleManager.Instance.LoadAssetStorage(loader);

        ScenarioData.scenario_model = s_model;
        ScenarioData.is_battle_end_script = false;
        // transScene names this screen and param carries the event id as a decimal string.
        ScenarioData.transScene = UIScene.Id.PointEventTop;
        ScenarioData.param = ((PointEventTopModel)model).event_id.ToString();

        UISceneManager.Instance.Transition(UIScene.Id.Scenario, ScenarioData, true, "");
    }
}
