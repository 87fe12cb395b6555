/*
 * Forwards each call to the assigned GashaManager. It also declares the enums and delegate types
 * through which the caller receives scene and audio notifications.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gasha
{
	public class GashaInterface : MonoBehaviour
	{
		public enum SceneParam
		{
			End3DScene,
			EndScene,
			// The production scenes resume their BGM on these two; GashaManager raises neither.
			Preload,
			Lighting
		}

		/// <summary>
		/// Values follow declaration order, so inserting or reordering names changes the number a
		/// callback receives for each sound.
		/// </summary>
		public enum AudioParam
		{
			SE_Gasha_001,
			SE_Gasha_002,
			SE_Gasha_003,
			Gasha_bgm00,
			SE_Gasha_004,
			SE_Gasha_008,
			SE_Gasha_005,
			SE_Gasha_007,
			VO_Gasha_Haru01,
			SE_Gasha_006,
			SE_Gasha_009,
			VO_Gasha_Haru02,
			VO_Gasha_HaruKuro,
			SE_Gasha_010,
			SE_Gasha_011,
			VO_Gasha_Kuro02,
			SE_SYS_059,
			SE_SYS_060,
			SE_SYS_061,
			SE_SYS_062,
			SE_SYS_063,
			VOICE,
			VO_Gasha_Haru03
		}

		public enum PlayParam
		{
			PlayOnce,
			PlayLoop,
			Stop,
		}

		public delegate void SceneCallback(SceneParam callParam);
		/// <summary>
		/// GashaManager and GashaArrow pass -1 as currentCardIdx.
		/// </summary>
		public delegate void AudioCallback(AudioParam audioParam, PlayParam playParam, int currentCardIdx);

		public GashaManager gashaManager;

		/// <summary>
		/// The manager calls the card scene's Remove and clears its own scene callback and both
		/// sub-scenes' audio callbacks. It keeps its own audio callback.
		/// </summary>
		public void RemoveReference()
		{
			gashaManager.RemoveReference();
		}

		public void AddQueCard(Sprite card, int rarity)
		{
			gashaManager.AddQueCard(card, rarity);
		}

		public void Play()
		{
			gashaManager.Play();
		}

		public void PlayDebug(GashaAnimSetting.DirectionData directionData)
		{
			gashaManager.PlayDebug(directionData);
		}

		public bool IsEnd()
		{
			return gashaManager.IsEnd();
		}

		public void SetSceneCallback(SceneCallback sceneCallback)
		{
			gashaManager.SetSceneCallback(sceneCallback);
		}

		public void SetAudioCallback(AudioCallback audioCallback)
		{
			gashaManager.SetAudioCallback(audioCallback);
		}

		public void UsePush()
		{
			gashaManager.UsePush();
		}

		public void SetAudioPlayEnd(AudioParam audioParam)
		{
		}
	}
}
