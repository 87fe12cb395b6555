using UnityEngine;

namespace Awakening
{
	public class AwakeningInterface : MonoBehaviour
	{
		/// <summary>
		/// 演出の再生関数に渡すパラメータです
		/// </summary>
		public enum PlayParam
		{
			PlayOnce,	//再生時にループをしないオーディオに渡します
			PlayLoop,	//再生時にループをするオーディオに渡します
			Stop,		//停止時に再生し続けるオーディオの再生を全て止めます
		}

		/// <summary>
		/// 何を鳴らすか判断する為の定数
		/// </summary>
		public enum AudioParam
		{
			SE_SYS_027,		//カードテクスチャ設定時
			SE_SYS_028,		//カード閉じ始め時
			SE_SYS_030,		//フラッシュ光の後
			SE_SYS_031,		//パーティクル噴出時
			SE_SYS_034,		//演出開始時
			SE_SYS_035,		//音量増加時
			VOICE,			//音量増加後（演出中で音が鳴るのはこれだけ(個人差）、SEをとめるコールバック処理を書いて下さい）
		}

		public enum SceneParam
		{
			EndDrawString = 0,
			EndScene,
		}

		[SerializeField]
		private AwakeningManager awakeningManager;

		/// <summary>
		/// 演出終了時に呼んで、参照を削除してください
		/// </summary>
		public void RemoveReference()
		{
			awakeningManager.RemoveReference();
		}

		/// <summary>
		/// 演出を再生します
		/// </summary>
		/// <param name="beforCard">孵化前のカードのテクスチャを登録</param>
		/// <param name="afterCard">孵化後のカードのテクスチャを登録</param>
		/// <param name="afterRarity">孵化後のレアリティを登録</param>
		public void Play(Texture2D beforCard, Texture2D afterCard, int afterRarity)
		{
			awakeningManager.Play(beforCard, afterCard, afterRarity);
		}

		/// <summary>
		/// 演出中に進む場面が来た時のコールバックです
		/// 引数のEnumのパラメータ名をスクリーン上に描画するなどに使用してください
		/// ※使用法は演出中のエフェクトの一時停止、再生時やAUTOモードとの管理や
		/// SEを切るタイミングなどが考えられます
		/// </summary>
		/// <param name="funcCallback">コールバック処理設定先</param>
		public void SetSceneCallback(SceneCallback funcCallback)
		{
			awakeningManager.SetSceneCallback(funcCallback);
		}

		public delegate void SceneCallback(SceneParam callParam);

		/// <summary>
		/// オーディオ処理を設定
		/// </summary>
		/// <param name="audioCallback">コールバック処理設定先</param>
		public void SetAudioCallback(AudioCallback audioCallback)
		{
			awakeningManager.SetAudioCallback(audioCallback);
		}

		public delegate void AudioCallback(AudioParam audioParam, PlayParam playParam);

		/// <summary>
		/// タッチ時に演出をジャンプ（強制的に次に進める）したい時に状態変化に利用
		/// </summary>
		public void UsePush()
		{
			awakeningManager.Skip();
		}

		/// <summary>
		/// 演出が終わっているか判断
		/// </summary>
		/// <returns>TRUE:終了</returns>
		public bool IsEnd()
		{
			return awakeningManager.IsEnd;
		}
	}
}
