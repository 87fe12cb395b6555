/*
 * Forwards calls to a serialized RebirthManager and declares the callback delegates and enums that
 * the sequence code reports through.
 */
using UnityEngine;

namespace Rebirth
{
    public class RebirthInterface : MonoBehaviour
    {
		[SerializeField]
		private RebirthManager rebirthManager;

        // ダブり防止
        public void RemoveReference()
        {
            rebirthManager.RemoveReference();
        }

		// カードの設定と開始
        public void Play(Sprite reberthCard, Sprite materialCard)
        {
            // The cards are set before Play starts the sequence.
            rebirthManager.SetCard(reberthCard, materialCard);
            rebirthManager.Play();
        }

		// 呼び出し側依存処理（プッシュで戻る、再生終了の確認）
		public void SetSceneCallback(SceneCallback sceneCallback)
		{
			rebirthManager.SetSceneCallback(sceneCallback);
		}

		// サウンド制御
		public void SetAudioCallback(AudioCallback audioCallback)
		{
			rebirthManager.SetAudioCallback(audioCallback);
		}

		// skip有効
		public void UsePush()
		{
			rebirthManager.Skip();
		}

		// 終了状態
		public bool IsEnd()
		{
			return rebirthManager.IsEnd;
		}


		/// <summary>
		/// RebirthCardEvent reports EndDrawString from LocalEnd and EndScene from Skip. CardDisp
		/// has EndDrawString's value, so the two compare equal.
		/// </summary>
		public enum SceneParam
		{
			EndDrawString,
			EndScene,
			CardDisp = EndDrawString, // the card and its text are shown: the screen shows its result panel
		}

		// エフェクトが来たらシーン側の処理を開始するようにコールバックを挟む
		public delegate void SceneCallback(SceneParam callParam);

		// サウンドパラメータ
		public enum AudioParam
		{
			SE_SYS_027,
			SE_SYS_030,
			SE_SYS_031,
			SE_SYS_032,
			SE_SYS_034,
			SE_SYS_035,
			SE_UP_SPHERE,
			VOICE,
		}

		// 再生パラメータ
		public enum PlayParam
		{
			PlayOnce,
			PlayLoop,
			Stop,
		}
		// 再生が来たら呼び出す
		public delegate void AudioCallback(AudioParam audioParam, PlayParam playParam);

    }
}
