/*
 * Drives a sample scene for the awakening effect. A select screen picks one of three sample cards;
 * the manager then passes that card's two textures and a number to the AwakeningInterface and
 * handles its scene and audio callbacks. Start hides the parameter object, collects the
 * AudioSource components and shows the select screen. OnPlay switches to play, and the EndScene
 * callback returns to select. During play, each new first touch is forwarded to the interface.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Awakening
{
	public class AwakeningSampleManager : MonoBehaviour
	{
		[System.Serializable]
		public class SeData
		{
			public AwakeningInterface.AudioParam audioParam;
			public AudioClip clip;
		}

        [System.Serializable]
        public class CardData
        {
            public Texture2D baseCard;
            public Texture2D awakeningCard;
        }


		[Header("AudioData")]
		public List<SeData> seDataList = new List<SeData>();


        [Header("SampleData")]
        public CardData rCard;
        public CardData srCard;
        public CardData ssrCard;


		public Transform selectScene;
		public AwakeningInterface mainSceneInterface;
        public GameObject paramater;

        /// <summary>
        /// Filled in Start from this GameObject's AudioSource components. AudioCallback indexes it
        /// by the AudioParam value, so there must be one source for each AudioParam, in enum order.
        /// </summary>
        AudioSource[] sources;


		private const int TYPE_R = 0;
		private const int TYPE_SR = 1;
		private const int TYPE_SSR = 2;


		enum Scene
		{
			Select = 0,
			Play,
		}
		Scene currentScene;


		void Start ()
		{
            paramater.SetActive(false);
            
			sources = GetComponents<AudioSource>();
			
			SetScene(Scene.Select);
		}

		void Update()
		{
			if (this.currentScene == Scene.Select)
			{
				return;
			}

			// Only TouchPhase.Began counts, so holding a finger down calls UsePush once rather
			// than every frame.
			if (Input.touchCount > 0)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					this.mainSceneInterface.UsePush();
				}
			}
		}

		/// <summary>
		/// Values other than TYPE_R, TYPE_SR and TYPE_SSR fall through the switch and do nothing.
		/// The three cases pass 4, 6 and 8 as afterRarity.
		/// </summary>
		public void OnPlay(int type)
		{
			switch (type)
			{
				case TYPE_R: {
					Play(4, rCard);
				} break;
				case TYPE_SR: {
					Play(6, srCard);
				} break;
				case TYPE_SSR: {
					Play(8, ssrCard);
				} break;
			}
		}


		private void SetScene(Scene scene)
		{
			this.currentScene = scene;

			if (scene == Scene.Select)
			{
				this.selectScene.gameObject.SetActive(true);
				this.mainSceneInterface.gameObject.SetActive(false);
			}
			else
			{
				this.selectScene.gameObject.SetActive(false);
				this.mainSceneInterface.gameObject.SetActive(true);
			}
		}

		private void Play(int afterRarity, CardData cardData)
		{
			// The interface object is activated before the callbacks and the Play call reach it.
			SetScene(Scene.Play);
			this.mainSceneInterface.SetSceneCallback(this.SceneCallback);
			this.mainSceneInterface.SetAudioCallback(this.AudioCallback);
			this.mainSceneInterface.Play(cardData.baseCard, cardData.awakeningCard, afterRarity);
		}

		private void SceneCallback(AwakeningInterface.SceneParam sceneParam)
		{
			switch (sceneParam)
			{
				case AwakeningInterface.SceneParam.EndDrawString: {
					this.paramater.SetActive(true);
				} break;

				case AwakeningInterface.SceneParam.EndScene: {
                    SetScene(Scene.Select);
                    this.paramater.SetActive(false);
				} break;
			}
		}

		private void AudioCallback(AwakeningInterface.AudioParam audioParam, AwakeningInterface.PlayParam playParam)
		{
			// Find returns the first entry whose audioParam matches, so later duplicates in
			// seDataList are ignored. With no match, the request is only logged.
			var data = this.seDataList.Find((SeData item) => {
				return item.audioParam == audioParam;
			});

			if (data != null)
			{
				this.sources[(int)audioParam].clip = data.clip;

				if (playParam == AwakeningInterface.PlayParam.PlayLoop)
				{
					Debug.Log(string.Format("Audio call [PlayLoop]: {0}", audioParam));

					this.sources[(int)audioParam].loop = true;
					this.sources[(int)audioParam].Play();
				}
				else if (playParam == AwakeningInterface.PlayParam.PlayOnce)
				{
					Debug.Log(string.Format("Audio call [PlayOnce]: {0}", audioParam));

					this.sources[(int)audioParam].loop = false;
					this.sources[(int)audioParam].Play();
				}
				else if (playParam == AwakeningInterface.PlayParam.Stop)
				{
					this.sources[(int)audioParam].Stop();
					Debug.Log(string.Format("Audio call [Stop]: {0}", audioParam));
				}
			}
			else
			{
				Debug.Log(string.Format("Audio call [None data]: {0}", audioParam));
			}
		}
	}
}
