/*
 * Holds flash settings and images for a rarity display. Each time the object is enabled, OnEnable
 * makes both images fully transparent through CreateAlpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Awakening
{
	public class AwakeningRarityObj : MonoBehaviour
	{
		#region インスペクター上での設定
		//色を扱うパラメータ設定
		[Header("Setting")]
		[Range(0f, 1f)]
		public float flashMinAlpha;			//フラッシュの光の最初のアルファ値
		[Range(0f, 1f)]
		public float flashMaxAlpha;			//フラッシュの光の到達する最終アルファ値
		[Range(0.1f, 5f)]
		public float flashOneTime;			//フラッシュ光がアルファ上に往復する時間

		[Header("Plaing Setting")]
		public Sprite raritySprite;			//レア度を形作るスプライト
		public Image rarityImage;				//レア度を描画するImage
		public Image rarityFlash;				//レア度フラッシュ部分に適応するImage
		#endregion

		//点滅フラッシュ再生用タイマー
		Priratix.DeltaTimer	flashTimer = new Priratix.DeltaTimer();

		void OnEnable()
		{
			// Both images start invisible whenever the object is enabled.
			rarityImage.color = CreateAlpha(rarityImage.color, 0f);
			rarityFlash.color = CreateAlpha(rarityFlash.color, 0f);
		}
		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
		}

		public void Play(Sprite rarityImage)
		{
		}

		/// <summary>
		/// Color is a struct, so this returns a changed copy and the caller must assign it back.
		/// </summary>
		public Color CreateAlpha(Color color, float alpha)
		{
			color.a = alpha;
			return color;
		}
	}
}
