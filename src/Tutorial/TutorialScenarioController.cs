/*
 * Plays a tutorial story scene, then moves the tutorial on. Dispatch hides the top and navigation
 * bars, remembers them and creates a novel player from the prefab with the scenario text. When the
 * novel ends, the handler destroys the player and shows the bars again. It then clears caches and
 * tweens, and picks the next scene from the current tutorial step.
 */
using System.Collections.Generic;
using AssetBundles;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Tutorial
{
public class TutorialScenarioController : Controller<BattleLoadModel>
	{
		BattleLoadModel model;

		public DigitalNovelPlayer novelPlayerPrefab;
		DigitalNovelPlayer dnp;

		/// <summary>
		/// Bars hidden by Dispatch; null entries are skipped on restore in case the objects were
		/// destroyed meanwhile.
		/// </summary>
		HashSet<GameObject> toBeReactivated = new HashSet<GameObject>();
		
		public override void OnTransition(bool isOnBack){}
		
		public override void Dispatch(BattleLoadModel data)
		{
			model = data;

			// GameObject.Find only returns active objects, so a bar that is already hidden is
			// neither added nor restored later.
			GameObject _topbar = GameObject.Find("Tutorial Top bar");
			if (_topbar != null) {
				_topbar.SetActive(false);
				toBeReactivated.Add(_topbar);
			}

			// Looks up the object named "Navigation bar", not the "Tutorial Navigation bar" name
			// used by the other tutorial scenes.
			GameObject _navubar = GameObject.Find("Navigation bar");
			if (_navubar != null) {
				_navubar.SetActive(false);
				toBeReactivated.Add(_navubar);
			}

			model = data;
            dnp = novelPlayerPrefab.Clone<DigitalNovelPlayer>(transform, false, false);
            dnp.local = true;
            // The listener is removed again in the handler, before the player object is destroyed.
            dnp.NovelEnd.AddListener(NovelEndHandler);
            dnp.source = data.scenario_model.source;
		}

		/// <summary>
		/// Order matters: the player and bars are handled first, then cleanup runs, then the next
		/// scene is chosen.
		/// </summary>
		void NovelEndHandler()
		{
            dnp.NovelEnd.RemoveListener(NovelEndHandler);
            Destroy(dnp.gameObject);
            dnp = null;
			model = null;
			foreach (GameObject go in toBeReactivated) {
				if (go != null) go.SetActive(true);
			}
			// A fresh set, so the next Dispatch does not restore bars from this run.
			toBeReactivated = new HashSet<GameObject>();
			
			AssetBundleManager.Instance.CleanCache();
			// KillAll(true) finishes all running tweens before killing them.
			DOTween.KillAll(true);
			Resources.UnloadUnusedAssets();

			Debug.Log("NOVEL END");
			
			// TS_TUTORIAL_1 goes to battle loading with the step unchanged; steps 2 and 3 set the
			// next step before returning to Main; any other step does not transition at all.
			if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_TUTORIAL_1) {
				TutorialUISceneManager.Instance.LocalTransition (TutorialUIScene.Id.BattleLoad);
			} else if ( TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_TUTORIAL_2)
			{
				TutorialBootManager.Instance.SetTutorialStep( TutorialBootManager.TutorialStep.TS_CARD_FUSION_1_01 );
				TutorialUISceneManager.Instance.LocalTransition (TutorialUIScene.Id.Main);
			}else if ( TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_TUTORIAL_3)
			{
				TutorialBootManager.Instance.SetTutorialStep( TutorialBootManager.TutorialStep.TS_GASHA_1_01 );
				TutorialUISceneManager.Instance.LocalTransition (TutorialUIScene.Id.Main);
			}
		}
	}
}
