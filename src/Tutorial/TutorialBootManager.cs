/*
 * Holds the tutorial's state across its scenes: the local step, the last step the server
 * accepted, the fixed tutorial data and the user status and stones the tutorial screens show.
 * It lives on an object of the "Tutorial" scene and survives scene loads (the battles unload
 * that scene) until TutorialMainLoadController calls Destroy. Each time the "Tutorial" scene
 * comes up it starts the tutorial UI on the screen the step leads to. The local step starts at
 * the value LocalSaveTutorialStep stored, or -1 (nothing done: TutorialUISceneManager then sends
 * step 200 first).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using QuavoVio;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tutorial
{
    public class TutorialBootManager : MonoBehaviour
    {
        /// <summary>
        /// Local tutorial steps in their order. The screens also compare raw numbers with them
        /// (fusion 1_05 = 6 ... 1_10 = 11, mission 1_03 = 27, gasha 1_02 = 33, 1_05 = 36), so the
        /// numbers are fixed. Names that one screen sets and the next screen checks under another
        /// name stand for the same step.
        /// </summary>
        public enum TutorialStep
        {
            TS_ADV1 = 0,                    // first novel, then the first battle
            TS_TUTORIAL_1 = TS_ADV1,
            TS_TITLE_1 = TS_ADV1,
            TS_TUTORIAL_2 = 1,              // novel after the first battle
            TS_CARD_FUSION_1_01 = 2,
            TS_CARD_FUSION_1_02,
            TS_CARD_FUSION_1_03,
            TS_CARD_FUSION_1_04,
            TS_CARD_FUSION_1_05,
            TS_CARD_FUSION_1_06,
            TS_CARD_FUSION_1_07,
            TS_CARD_FUSION_1_08,
            TS_CARD_FUSION_1_09,
            TS_CARD_FUSION_1_10,
            TS_ADD_ARMOR_1_01 = 12,
            TS_ADD_ARMOR_1_02,
            TS_ADD_ARMOR_1_03,
            TS_ADD_ARMOR_1_04,
            TS_ADD_ARMOR_1_05,
            TS_ADD_ARMOR_1_06,
            TS_PARTY_FOMRMATION_1_01 = 18,
            TS_PARTY_FOMRMATION_1_02,
            TS_PARTY_FOMRMATION_1_03,
            TS_PARTY_FOMRMATION_1_04,
            TS_PARTY_FOMRMATION_1_05,
            TS_PARTY_FOMRMATION_1_06,
            TS_PARTY_FOMRMATION_1_07,
            TS_MISSION_SELECT_1_01 = 25,
            TS_MISSION_SELECT_1_02,
            TS_MISSION_SELECT_1_03,
            TS_MISSION_SELECT_1_04,
            TS_MISSION_SELECT_1_05,
            TS_MISSION_SELECT_1_06,
            TS_TUTORIAL_3 = 31,             // novel after the second battle
            TS_GASHA_1_01 = 32,
            TS_GASHA_1_02,
            TS_GASHA_1_03,
            TS_GASHA_1_04,
            TS_GASHA_1_05,
            TS_GASHA_1_06,
            TS_GASHA_1_07,
            TS_TUTORIAL_END_1_01 = 39,

            // Set by the screen before and checked by the screen after under these names.
            TS_ADD_ARMOR_MAKE_1_05 = TS_ADD_ARMOR_1_05,
            TS_ADD_ARMOR_MAKE_1_06 = TS_ADD_ARMOR_1_06,
            TS_PARTY_FOMRMATION_SELECT_1_04 = TS_PARTY_FOMRMATION_1_06,
            TS_BATTLE_2_03 = TS_MISSION_SELECT_1_06,
        }

        const string StepPrefsKey = "TutorialStep";

        public static TutorialBootManager Instance { get; private set; }

        public TutorialData tutorial_data;
        public UserStatusModel us_data = new UserStatusModel();
        public UserStoneModel s_data = new UserStoneModel();

        /// <summary>The local step (a TutorialStep value), -1 before the first.</summary>
        public int TutorialSteps = -1;

        /// <summary>The last step number the server accepted (200 ... 1000).</summary>
        public int ServerTutorialSetp = -1;

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                // The "Tutorial" scene came up again (after a battle): the kept manager starts it.
                Instance.StartCoroutine(Instance.Boot());
                Destroy(gameObject);
                return;
            }
            Instance = this;
            DontDestroyOnLoad(gameObject);
            TutorialSteps = PlayerPrefs.GetInt(StepPrefsKey, -1);
            // A serialized field is never null: an empty one (no script named) is read from the data file.
            if (tutorial_data == null || string.IsNullOrEmpty(tutorial_data.first_script))
            {
                TextAsset text = Resources.Load<TextAsset>("tutorial_data");
                if (text != null)
                {
                    tutorial_data = JsonUtility.FromJson<TutorialData>(text.text);
                }
            }
        }

        void Start()
        {
            StartCoroutine(Boot());
        }

        /// <summary>
        /// Starts the tutorial UI of the loaded "Tutorial" scene on the screen of the step: the
        /// novel before each battle and after it, the home screen otherwise.
        /// </summary>
        IEnumerator Boot()
        {
            yield return null;
            TutorialUISceneManager manager = TutorialUISceneManager.Instance;
            manager.OnAwake();
            switch (TutorialSteps)
            {
                case -1:
                case (int)TutorialStep.TS_TUTORIAL_1:
                case (int)TutorialStep.TS_TUTORIAL_2:
                case (int)TutorialStep.TS_TUTORIAL_3:
                    manager.OnStart(TutorialUIScene.Id.Scenario);
                    break;
                default:
                    manager.OnStart(TutorialUIScene.Id.Main);
                    break;
            }
        }

        public void SetTutorialStep(TutorialStep step)
        {
            TutorialSteps = (int)step;
        }

        /// <summary>Keeps the local step in the prefs, so a restart resumes there.</summary>
        public void LocalSaveTutorialStep()
        {
            PlayerPrefs.SetInt(StepPrefsKey, TutorialSteps);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The server step number of the part of the tutorial the local step is in, or -1: 200 the
        /// first novel and battle, 300 the novel after it, 400 fusion, 500 add armor, 600 party,
        /// 700 quest and second battle, 800 the novel after it, 900 gacha, 1000 the end.
        /// </summary>
        public int TutorialStepConnect()
        {
            int step = TutorialSteps;
            if (step < (int)TutorialStep.TS_ADV1) return -1;
            if (step < (int)TutorialStep.TS_TUTORIAL_2) return 200;
            if (step < (int)TutorialStep.TS_CARD_FUSION_1_01) return 300;
            if (step < (int)TutorialStep.TS_ADD_ARMOR_1_01) return 400;
            if (step < (int)TutorialStep.TS_PARTY_FOMRMATION_1_01) return 500;
            if (step < (int)TutorialStep.TS_MISSION_SELECT_1_01) return 600;
            if (step < (int)TutorialStep.TS_TUTORIAL_3) return 700;
            if (step < (int)TutorialStep.TS_GASHA_1_01) return 800;
            if (step < (int)TutorialStep.TS_TUTORIAL_END_1_01) return 900;
            return 1000;
        }

        /// <summary>
        /// Sends the server step (UPDATE_TUTORIAL_STEP), keeps it as ServerTutorialSetp when the
        /// server accepts it (and the local step in the prefs), and calls back with the API error (0 on success) and the scenes.
        /// </summary>
        public IEnumerator StepConnect(int step, TutorialUIScene scene, TutorialUIScene before_scene, bool doBeforeTransition,
            Action<int, TutorialUIScene, TutorialUIScene, bool> callback)
        {
            int user_id = UserLoginManager.Instance.UserId;
            string uuid = UserLoginManager.Instance.UUid;

            APIManager.Instance.init(false);
            Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUpdateTutorialStep(user_id, uuid, step);
            int id = APIManager.Instance.CallStack(APIDefine.API_IDS.UPDATE_TUTORIAL_STEP, postData, null);
            APIManager.Instance.CallRun(null, true, true);
            while (!APIManager.Instance.isFinish())
            {
                yield return null;
            }

            int err = APIManager.Instance.isErr(id);
            if (err == 0)
            {
                ServerTutorialSetp = step;
                // The step that opens the part the server accepted is kept: a restart resumes there.
                LocalSaveTutorialStep();
            }
            if (callback != null)
            {
                callback(err, scene, before_scene, doBeforeTransition);
            }
        }

        /// <summary>
        /// Called by the tutorial battle when it ends: moves on to the novel after that battle and
        /// loads the "Tutorial" scene again.
        /// </summary>
        public void CallBackBattle()
        {
            if (TutorialSteps == (int)TutorialStep.TS_TITLE_1)
            {
                SetTutorialStep(TutorialStep.TS_TUTORIAL_2);
            }
            else if (TutorialSteps == (int)TutorialStep.TS_BATTLE_2_03)
            {
                SetTutorialStep(TutorialStep.TS_TUTORIAL_3);
            }
            AssetBundleManager.Instance.LoadScene("Tutorial", "Tutorial", LoadSceneMode.Single);
        }

        /// <summary>Ends the tutorial's state: the saved step is dropped and the manager goes with its object.</summary>
        public void Destroy()
        {
            PlayerPrefs.DeleteKey(StepPrefsKey);
            if (Instance == this)
            {
                Instance = null;
            }
            Destroy(gameObject);
        }
    }
}
