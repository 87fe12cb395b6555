/*
 * Runs a sample menu that loads one demo scene additively on top of itself, hides its own menu
 * objects and shows a shared sample UI. OnBack unloads that scene and restores the menu. The
 * sample UI and a flag are published through the static SampleSystem so the loaded scenes can
 * reach them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Priratix
{
    public class SampleManager : MonoBehaviour
    {
        public enum SceneFlag
        {
            Gasha,
            Awakening,
            CharaExtend,
            Rebirth,
        }

        public GameObject sampleUI;
        public GameObject sampleManagerScene;

        private string activeSceneName = string.Empty;

        /// <summary>
        /// Indexed by the SceneFlag value, so the order here must match the enum order.
        /// </summary>
        private string[] sceneName = new string[] { "GashaSample", "AwakeningSample", "CharaExtendSample", "RebirthSample" };

        void Awake()
        {
            SampleSystem.useSampleManager = true;
            SampleSystem.sampleUI = sampleUI;
            SampleSystem.sampleUI.SetActive(false);
        }

        public void OnStartGasha()
        {
            StartScene(SceneFlag.Gasha);
        }

        public void OnStartAwakening()
        {
            StartScene(SceneFlag.Awakening);
        }

        public void OnStartCharaExtend()
        {
            StartScene(SceneFlag.CharaExtend);
        }

        public void OnStartRebirth()
        {
            StartScene(SceneFlag.Rebirth);
        }

        private void StartScene(SceneFlag scene)
        {
            int sceneNum = (int)scene;
            activeSceneName = sceneName[sceneNum];

            sampleManagerScene.SetActive(false);

            SampleSystem.sampleUI.SetActive(true);
            SceneManager.LoadScene(activeSceneName, LoadSceneMode.Additive);
        }

        public void OnBack()
        {
            // Unloads the scene recorded by the latest StartScene, so only one sample scene is
            // tracked at a time.
            SceneManager.UnloadScene(activeSceneName);

            sampleManagerScene.SetActive(true);
            SampleSystem.sampleUI.SetActive(false);
        }
    }

    public class SampleSystem
    {
        public static GameObject sampleUI;
        public static bool useSampleManager = false;
    }

}
