/*
 * Chooses the tutorial script name for the current step, loads its text asset from an asset bundle
 * and passes it to TutorialScenarioController in a BattleLoadModel. The incoming data is ignored.
 */
using UnityEngine;
using Audio; 
using AssetBundles;
using System;

namespace Tutorial
{
	public class TutorialScenarioScene : TutorialUIScene
	{
		public override void Load(IModel data)
		{
			string scripts = String.Empty;

			// For a step other than the three tutorial steps, scripts stays empty and the bundle
			// name becomes just "ADV_" or "adv/ADV_".
			if( TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_TUTORIAL_1 )
			{
				scripts = TutorialBootManager.Instance.tutorial_data.first_script; 
			}else if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_TUTORIAL_2 )
			{
				scripts = TutorialBootManager.Instance.tutorial_data.second_script; 
			}else if ( TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_TUTORIAL_3 )
			{
				scripts = TutorialBootManager.Instance.tutorial_data.third_script; 
			}



			BattleLoadModel battleInModel = new BattleLoadModel();
			battleInModel.scenario_model = new ScenarioModel ();
            ChildrenAssetLoader children = new ChildrenAssetLoader();
			// When loading from data resources, the bundle path gets an "adv/" folder prefix, e.g.
			// script "x" gives "adv/ADV_x" instead of "ADV_x".
			if ( AssetBundleManager.LoadingDataResources )
			{
				children.parentName = "adv/ADV_" + scripts;
			}
			else
			{
            	children.parentName = "ADV_" + scripts;
			}
            children.childrenName = scripts;
            // Dispatch runs only in the load callback, so the novel player is created after the
            // text asset exists; a failed cast gives a null source.
            children.LoadCompCallbackAsset = (UnityEngine.Object asset) =>
            {
				battleInModel.scenario_model.source = asset as TextAsset;
				TutorialScenarioController scenarioControl = this.GetComponent<TutorialScenarioController>();

				scenarioControl.Dispatch (battleInModel);
            };
            AssetBundleManager.Instance.LoadAssetStorage(children);
		}
	}
}
