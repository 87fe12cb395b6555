/*
 * Test harness for the rebirth effect. It switches between a selection view and the
 * RebirthInterface view, starts the effect with two sample sprites, and answers its scene and
 * audio callbacks. Scene events show the parameter panel or return to selection. Audio events pick
 * a clip from seDataList and play it on one of this object's AudioSources. While the effect plays,
 * the first touch of each press is passed on as a push.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Rebirth
{
    public class RebirthSampleManager : MonoBehaviour
    {
        public Transform selectScene;
        public RebirthInterface mainSceneInterface;
        public GameObject paramater;

        [Header("SampleData")]
        public Sprite reberthTexture;
        public Sprite materialTexture;

        private AudioSource[] sources;

        private enum Scene
        {
            Select,
            Play,
        }
        private Scene currentScene;

        [Header("AudioData")]
        public List<SeData> seDataList = new List<SeData>();
        
        // Use this for initialization
        void Start()
        {
            paramater.SetActive(false);

            // AudioCallback indexes these components by the AudioParam value, so there must be at
            // least one per value, in enum order.
            sources = this.GetComponents<AudioSource>();
            SetScene(Scene.Select);
        }

        // Update is called once per frame
        void Update()
        {
            if (currentScene == Scene.Select)
            {
                return;
            }

            // Only the first touch counts, and only in the frame it begins, so a held finger sends
            // a single push.
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    mainSceneInterface.UsePush();
                }
            }
        }

        private void SetScene(Scene scene)
        {
            currentScene = scene;
            if(scene == Scene.Select)
            {
                selectScene.gameObject.SetActive(true);
                mainSceneInterface.gameObject.SetActive(false);
            }
            else
            {
                selectScene.gameObject.SetActive(false);
                mainSceneInterface.gameObject.SetActive(true);
            }
        }

        public void OnPlay()
        {
            Play();
        }

        private void Play()
        {
            SetScene(Scene.Play);

            mainSceneInterface.SetSceneCallback(SceneCallback);
            mainSceneInterface.SetAudioCallback(AudioCallback);
            mainSceneInterface.Play(reberthTexture, materialTexture);
        }

        private void SceneCallback(RebirthInterface.SceneParam sceneParam)
        {
            switch (sceneParam)
            {
                case RebirthInterface.SceneParam.EndDrawString:
                    paramater.SetActive(true);
                    break;
                // Returns to the selection view and hides the panel again, ready for another
                // OnPlay.
                case RebirthInterface.SceneParam.EndScene:
                    {
                        SetScene(Scene.Select);
                        paramater.SetActive(false);
                    }
                    break;
            }
        }

        private void AudioCallback(RebirthInterface.AudioParam audioParam, RebirthInterface.PlayParam playParam)
        {
            // Find returns the first entry with a matching AudioParam, or null when none is
            // listed; in that case the call only logs.
            var seData = seDataList.Find(data => data.audioParam == audioParam);
            if (seData != null)
            {
                // The clip is assigned before the play mode is checked, so even a Stop call leaves
                // the found clip on that source.
                sources[(int)audioParam].clip = seData.clip;
                if (playParam == RebirthInterface.PlayParam.PlayLoop)
                {
                    Debug.Log(string.Format("Audio call [PlayLoop]: {0}", audioParam));
                    sources[(int)audioParam].loop = true;
                    sources[(int)audioParam].Play();
                }
                else if (playParam == RebirthInterface.PlayParam.PlayOnce)
                {
                    Debug.Log(string.Format("Audio call [PlayOnce]: {0}", audioParam));
                    sources[(int)audioParam].loop = false;
                    sources[(int)audioParam].Play();
                }
                else if (playParam == RebirthInterface.PlayParam.Stop)
                {
                    sources[(int)audioParam].Stop();
                    Debug.Log(string.Format("Audio call [Stop]: {0}", audioParam));
                }
            }
            else
            {
                Debug.Log(string.Format("Audio call [None data]: {0}", audioParam));
            }
        }

        [Serializable]
        public class SeData
        {
            public RebirthInterface.AudioParam audioParam;
            public AudioClip clip;
        }
    }
}
