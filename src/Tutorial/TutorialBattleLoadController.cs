/*
 * Runs the loading screen before a tutorial battle. BattleStart loads the "Loading" scene
 * additively and starts LoadingProcess, which feeds progress to the slider and OnProcess until the
 * load is done. LoadingProcess then tears down the tutorial UI, unloads "Tutorial", clears caches
 * and tweens, and loads the battle scene for the current step. Process waits for that load, starts
 * the battle through TutorialStartup with the boot manager's callback and unloads "Loading".
 * load_once, reset in BattleStart, keeps that startup to a single run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameCore;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Battle;
using AssetBundles;
using Tutorial.Battle;

namespace Tutorial
{
    public class TutorialBattleLoadController : Controller<BattleLoadModel>
    {
        public Slider bar;
        private BattleLoadModel model;
        public bool load_once;

        [System.Serializable]
        public class OnProcessEvent : UnityEngine.Events.UnityEvent<float> { };

        public OnProcessEvent OnProcess;

        public UnityEngine.Events.UnityEvent OnNavigate;

        /// <summary>
        /// Does nothing; BattleStart is the entry point, called from
        /// TutorialUISceneBattleLoad.Load.
        /// </summary>
        public override void Dispatch(BattleLoadModel data)
        {

        }

        public void BattleStart(BattleLoadModel data)
        {
            model = data;
            bar.value = 0.0f;

            AssetBundleManager.Instance.LoadScene("Loading", "Loading", LoadSceneMode.Additive);
            load_once = false;
            TutorialUISceneManager.Instance.StartCoroutine(LoadingProcess());
        }

        IEnumerator LoadingProcess()
        {
            // ロード中 ロード画面表示する
            while (AssetBundleManager.Instance.SceneLoadDone == false)
            {
                bar.value = AssetBundleManager.Instance.SceneLoadProgress;
                OnProcess.Invoke(bar.value);
                // ロード率が100%になっても、スリープがかかって止まるのでハックで同期的につじつま合わせ
                if (bar.value > 0.89f)
                {
                    bar.value = 1.0f;
                }
                yield return new WaitForEndOfFrame();
            }

            // The tutorial UI and its scene are removed before UnloadUnusedAssets runs, so their
            // assets are no longer referenced when it runs.
            TutorialUISceneManager.Instance.Destroy();
            var result = SceneManager.UnloadScene("Tutorial");
            AssetBundleManager.Instance.CleanCache();
            DOTween.KillAll(true);
            Resources.UnloadUnusedAssets();
            // Only TS_TITLE_1 and TS_BATTLE_2_03 map to a battle scene here.
            if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_TITLE_1)
            {
                AssetBundleManager.Instance.LoadScene("901_Tutorial001", "901_Tutorial001", LoadSceneMode.Additive);
            }
            else if( TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_BATTLE_2_03)
            {
                AssetBundleManager.Instance.LoadScene("902_Tutorial002", "902_Tutorial002", LoadSceneMode.Additive);
            }
            AssetBundleManager.Instance.StartCoroutine(Process());
        }

        IEnumerator Process()
        {
            while (AssetBundleManager.Instance.SceneLoadDone == false)
            {
                yield return new WaitForEndOfFrame();
            }

            if (load_once == false)
            {
                load_once = true;

                // The "TutorialStartup" object must exist in the newly loaded battle scene; if
                // Find returns null, GetComponent throws.
                GameObject tutorialStartupObj = GameObject.Find("TutorialStartup");
                TutorialStartup start_up = tutorialStartupObj.GetComponent<TutorialStartup>();
                start_up.PlayTutorial(TutorialBootManager.Instance.CallBackBattle);

                AssetBundleManager.Instance.CleanCache();
                Resources.UnloadUnusedAssets();
                var result = SceneManager.UnloadScene("Loading");
            }
        }
    }
}
