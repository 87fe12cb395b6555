/*
 * Plays a timed appear animation over a set of sprite objects. Each ObjectData entry waits for its
 * delayTime, then over lifeTime scales from beforeScale to afterScale while its sprites fade from
 * transparent to opaque. The outer component starts, resets or skips all entries together and
 * advances them each frame, either from Unity's Update or, after SetManualUpdate(true), from the
 * caller's Update(float). When every entry has ended, the end callback fires once and updates stop
 * until the next Play.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System;
using Priratix;

namespace Awakening
{
	public class TypesAwakeningEffect : MonoBehaviour
	{
		public delegate void FuncCallback();


		/// <summary>
		/// ObjectData is a struct, so its methods must be called through data[i]. Copying an
		/// element into a local and calling Play or Update on the copy would leave the array's
		/// state unchanged.
		/// </summary>
		[System.Serializable]
		public struct ObjectData
		{
			/// <summary>
			/// パーティクルを所空けしているオブジェクト
			/// </summary>
			public GameObject effObject;


			/// <summary>
			/// 待ち時間(この時間の後にeventがスタートする)
			/// </summary>
			public float delayTime;


			/// <summary>
			/// 開始時のスケール
			/// </summary>
			public Vector3 beforeScale;

			/// <summary>
			/// 終了時のスケール
			/// </summary>
			public Vector3 afterScale;


			/// <summary>
			/// 再生時間
			/// </summary>
			public float lifeTime;

			/// <summary>
			/// タイマー(再生時間、ディレイ更新用)
			/// </summary>
			private DeltaTimer		eventTimer;

			/// <summary>
			/// ディレイの処理中か
			/// </summary>
			private bool			delay;

			/// <summary>
			/// 終了しているか
			/// </summary>
			private bool			isEnd;

			/// <summary>
			/// このオブジェクトが所持してるSprite 
			/// </summary>
			private SpriteRenderer[] render;


			/// <summary>
			/// パーティクルを処理している最初に実行するイベント
			/// </summary>
			public UnityEvent StartEvent;


			/// <summary>
			/// 初期化
			/// </summary>
			public void Init()
			{
				// Init leaves the entry stopped. SetSprite, Reset and Play treat a null eventTimer
				// as a sign that Init never ran. render is collected from effObject's children
				// only once.
				this.isEnd = true;
				this.delay = false;

				// nullだったら
				if (this.eventTimer == null)
				{
					this.eventTimer = new DeltaTimer();
				}

				// nullだったら
				if (this.render == null)
				{
					this.render = this.effObject.GetComponentsInChildren<SpriteRenderer>();
				}
			}


			/// <summary>
			/// 動的にスプライト情報を変更
			/// </summary>
			public void SetSprite(Sprite sprite)
			{
				// nullだったら
				if (this.eventTimer == null)
				{
					this.Init();
				}

				foreach(var _render in this.render)
				{
					_render.sprite = sprite;
				}
			}

			/// <summary>
			/// リセット
			/// </summary>
			public void Reset()
			{
				// nullだったら
				if (this.eventTimer == null)
				{
					this.Init();
				}

				this.effObject.transform.localScale = this.beforeScale;

				if (this.render != null)
				{
					foreach (var _render in this.render)
					{
						_render.color = new Color(1, 1, 1, 0);
					}
				}
			}

			/// <summary>
			/// 再生
			/// </summary>
			public void Play()
			{
				// nullだったら
				if (this.eventTimer == null)
				{
					this.Init();
				}

				this.effObject.transform.localScale = this.beforeScale;

				if (this.render != null)
				{
					foreach (var _render in this.render)
					{
						_render.color = new Color(1, 1, 1, 0);
					}
				}

				// A delayTime of exactly 0 skips the delay phase and starts scaling and fading at
				// once. Otherwise the timer first runs for delayTime with delay set.
				if (this.delayTime == 0)
				{
					this.eventTimer.Set(0, 1, this.lifeTime, true);

					this.delay = false;
				}
				else
				{
					this.eventTimer.Set(0, 1, this.delayTime, true);

					this.delay = true;
				}

				this.isEnd = false;

				// StartEvent fires when Play is called, not when the delay ends.
				this.StartEvent.Invoke();
			}

			/// <summary>
			/// スキップ
			/// </summary>
			public void Skip()
			{
				this.isEnd = true;

				this.effObject.transform.localScale = this.afterScale;

				if (this.render != null)
				{
					foreach (var _render in this.render)
					{
						_render.color = new Color(1, 1, 1, 1);
					}
				}
			}

			/// <summary>
			/// 毎フレーム実行（時間を遡る再生にも対応）
			/// </summary>
			/// <param name="deltatime"> delta time </param>
			/// <returns> 終了したか </returns>
			public bool Update(float deltatime)
			{
				if (this.isEnd)
				{
					return false;
				}

				this.eventTimer.Update(deltatime);

				var rate = this.eventTimer.GetCurrentTimeRatio();

				// While delay is set, scale and color stay at beforeScale and alpha 0, as Play
				// left them. In the main phase, a rate of 0.5 gives alpha 0.5 and a scale halfway
				// between beforeScale and afterScale.
				if (this.delay == false)
				{
					this.effObject.transform.localScale = Vector3.Lerp(this.beforeScale, this.afterScale, rate);

					if (this.render != null)
					{
						foreach (var _render in this.render)
						{
							_render.color = new Color(1, 1, 1, rate);
						}
					}
				}

				if (this.eventTimer.IsEnd())
				{
					// When the delay timer ends, the timer restarts for lifeTime and the main
					// phase begins. Only the end of the main phase returns true, and only on that
					// one call.
					if (this.delay)
					{
						this.delay = false;

						this.eventTimer.Set(0, 1, this.lifeTime, true);
					}
					else
					{
						this.isEnd = true;

						return true;
					}
				}

				return false;
			}

			/// <summary>
			/// 終了しているか
			/// </summary>
			public bool IsEnd()
			{
				return this.isEnd;
			}
		}

		/// <summary>
		/// 配置したオブジェクトのデータ（リストで管理）
		/// </summary>
		public ObjectData[] data;

		/// <summary>
		/// 自動でUpdate処理を実行するか
		/// </summary>
		private bool manualUpdate;

		/// <summary>
		/// 終了したか
		/// </summary>
		private bool isEnd = true;

		/// <summary>
		/// 最後に呼ばれる終了コールバック
		/// </summary>
		private FuncCallback endCallback;


		/// <summary>
		/// 自動更新
		/// </summary>
		private void Update()
		{
			if (this.manualUpdate)
			{
				return;
			}

			this.Update(Time.deltaTime);
		}


		/// <summary>
		/// 再生
		/// </summary>
		public void Play()
		{
			for (int i = 0; i < this.data.Length; ++i)
			{
				this.data[i].Play();
			}

			this.isEnd = false;
		}

		/// <summary>
		/// リセット
		/// </summary>
		public void Reset()
		{
			for (int i = 0; i < this.data.Length; ++i)
			{
				this.data[i].Reset();
			}

			// Reset puts every entry at beforeScale and alpha 0 and stops updates without calling
			// the end callback.
			this.isEnd = true;
		}

		/// <summary>
		/// 終了ムービーをスキップする
		/// </summary>
		public void Skip(bool callBack = true)
		{
			// Skip snaps every entry to afterScale at full alpha and marks them ended. With
			// callBack true, the end callback fires here, because Update will no longer reach it.
			this.isEnd = true;

			for (int i = 0; i < this.data.Length; ++i)
			{
				this.data[i].Skip();
			}

			if (callBack)
			{
				if (this.endCallback != null)
				{
					this.endCallback();
				}
			}
		}

		/// <summary>
		/// 最後に呼ばれるFuncCallback delegateにセットする
		/// </summary>
		public void SetEndCallback(FuncCallback endCallback)
		{
			this.endCallback = () => { };
			this.endCallback = endCallback;
		}


		/// <summary>
		/// 自動できに　Update()処理を実行するか
		/// </summary>
		public void SetManualUpdate(bool useManual)
		{
			this.manualUpdate = useManual;
		}

		/// <summary>
		/// 動的にスプライト情報を変更
		/// </summary>
		public void SetSprite(int index, Sprite sprite)
		{
			this.data[index].SetSprite(sprite);
		}

		/// <summary>
		/// 終了時のスケールを変更
		/// </summary>
		public void SetAfterScale(int index, Vector3 afterScale)
		{
			// Indexes at or past the end are ignored. The new scale is read on the next Update, so
			// it also affects an entry that is already playing.
			if (this.data.Length <= index)
			{
				return;
			}

			this.data[index].afterScale = afterScale;
		}

		/// <summary>
		/// 開始時のスケールを変更
		/// </summary>
		public void SetBeforeScale(int index, Vector3 beforeScale)
		{
			if (this.data.Length <= index)
			{
				return;
			}

			this.data[index].beforeScale = beforeScale;
		}


		/// <summary>
		/// 毎フレーム実行（時間を遡る再生にも対応）
		/// </summary>
		/// <param name="deltatime"> delta time </param>
		public void Update(float deltatime)
		{
			// もう終わっていたら
			if (this.isEnd)
			{
				return;
			}

			// 全てのデータの更新を行う
			for (int i = 0; i < this.data.Length; ++i)
			{
				this.data[i].Update(deltatime);
			}

			// 終了しているかチェック
			for (int i = 0; i < this.data.Length; ++i)
			{
				// All entries are updated before any is checked. An empty data array therefore
				// ends the effect and fires the callback on the first Update after Play.
				if (this.data[i].IsEnd() == false)
				{
					// 終了していないのでreturn;
					return;
				}
			}

			// 終了通知を行う
			this.isEnd = true;

			if (this.endCallback != null)
			{
				this.endCallback();
			}
		}
	}
}
