/*
 * Drives the card awakening sequence as a state machine (Wait, Direction, EndWait, End) together
 * with a list of timed stages. Play resets both cards and picks the rarity sprite and particle
 * group, then SetNext moves to Direction. On that move, StartDirection arms each DirectionData
 * stage with its play, update and end handlers, looking each one up by its DirectionObject index.
 * While the state is Direction, Update advances every stage by the frame delta, and each stage
 * waits timeStart before running for timeRange. The EndCall stage or a first Skip moves the state
 * to EndWait, and a second Skip ends it. Play and several handlers call the audio callback without
 * a null check, so SetAudioCallback must come before Play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Awakening
{
	public class AwakeningManager : MonoBehaviour
	{
		//カード
		public EffectSource.CircleSpeedChanger circleSource;			//孵化成功時のエフェクト生成用レフ
		/// <summary>
		/// Shown at full height by Play, then shrunk by the close sweep in CardAndParticles; it is
		/// hidden through alpha when CardEffect starts.
		/// </summary>
		public AwakeningMaskCard awakeningBeforCard;		//孵化前カードの参照
		/// <summary>
		/// Gets its texture in Play while kept transparent, and is revealed by CardEffectPlay,
		/// CardEffectEnd or EndDirection.
		/// </summary>
		public AwakeningMaskCard awakeningAfterCard;		//孵化後カードの参照
		public CardAndParticles cardAndParticles;			//カード遷移時のパーティクルの参照

		//エフェクト関係
		public Transform popEffect;							//孵化成功時のエフェクト生成用レフ
		/// <summary>
		/// Its alpha is raised by ScreenFlashInUpdate, lowered by ScreenFlashOutUpdate and forced
		/// to 0 by EndDirection.
		/// </summary>
		public RawImage flashImage;							//孵化成功時のフラッシュ生成用レフ
		public TypesAwakeningEffect typesObject;					//孵化成功時のタイプ生成用レフ
		/// <summary>
		/// Play gives it the chosen rarity sprite in slot 0 and a width scale in slot 1.
		/// </summary>
		public TypesAwakeningEffect rarityObject;					//孵化成功時のレアオブジェクト生成用レフ

		/// <summary>
		/// Chosen by the afterRarity passed to Play: 3 R, 4 R+, 5 SR, 6 SR+, 7 SSR, 8 SSR+.
		/// </summary>
		[Header("Type Rarity Sprite")]
		public Sprite RType;									//Rタイプ
		public Sprite RPlusType;								//R＋タイプ
		public Sprite SRType;									//SRタイプ
		public Sprite SRPlusType;								//SR＋タイプ
		public Sprite SSRType;									//SSRタイプ
		public Sprite SSRPlusType;								//SSR＋タイプ

		/// <summary>
		/// Particle groups chosen by rarity: 3 and 4 use the R group, 5 and 6 the SR group, 7 and 8
		/// the SSR group. The chosen group is kept in targetParticle.
		/// </summary>
		[Header("Any Effect")]
		public Transform RTypeEffect1_11;						//R系エフェクト
		public Transform SRTypeEffect1_11;						//SR系エフェクト
		public Transform SSRTypeEffect1_11;						//SSR系エフェクト

		//演出段階の遷移タイミングを設定
		[Header("Direction Time")]
		public List<DirectionData> directionData;			//再生の管理を受け持つ為のデータ

		/// <summary>
		/// One timed stage of the sequence. StartDirection indexes the inspector list by
		/// DirectionObject value, so the list must hold entries in enum order for at least
		/// CardClose through EndCall, which is indexes 0 to 7.
		/// </summary>
		[Serializable]
		public class DirectionData
		{
			//アウトゲーム側で演出に使うエフェクトを設定する
			public DirectionObject directionObject;	//割当をするオブジェクト

			//アウトゲーム側で演出時間を設定する
			public float timeStart;				//演出開始時間
			/// <summary>
			/// Also passed to PlayClose as the sweep duration, so the card close lasts exactly as
			/// long as its stage.
			/// </summary>
			public float timeRange;				//演出再生時間

			//演出中は以下の処理は行わない
			[HideInInspector] private FuncPlayDirection PlayDirection;		//再生された時に実行する処理
			/// <summary>
			/// Called every frame after the stage starts, with the stage and its play timer's
			/// current ratio.
			/// </summary>
			[HideInInspector] private FuncUpdateDirection UpdateDirection;	//信心値を管理した処理
			[HideInInspector] private FuncPlayDirection EndDirection;		//再生が終わった時に実行させる処理

			/// <summary>
			/// Counts down the delay before the stage begins; playTimer only starts once this one
			/// ends.
			/// </summary>
			[HideInInspector] public Priratix.DeltaTimer startWait = new Priratix.DeltaTimer();	//開始時間管理タイマ
			[HideInInspector] public Priratix.DeltaTimer playTimer = new Priratix.DeltaTimer();	//再生時間管理タイマ

			/// <summary>
			/// Set when the play timer ends or when SetEnd forces it; once set, Update does nothing
			/// until Play arms the stage again.
			/// </summary>
			public bool IsEnd { get; private set; }							//再生終了フラグ

			/// <summary>
			/// 再生関数
			/// 状態変化1
			/// </summary>
			/// <param name="playFunc">再生された瞬間に呼び出されるデリゲート</param>
			/// <param name="updateFunc">再生時間から割合を出力するデリゲート</param>
			/// <param name="endFunc">終了時に呼ばれるデリゲート</param>
			public void Play(FuncPlayDirection playFunc, FuncUpdateDirection updateFunc, FuncPlayDirection endFunc)
			{
				//再生に必要な情報の保存
				PlayDirection = playFunc;
				UpdateDirection = updateFunc;
				EndDirection = endFunc;
				// Clearing the flag lets the same stage run again on a later Play.
				IsEnd = false;

				//開始時間用のタイマー
				startWait.Set(0f, 100f, timeStart, true);

				//再生割合用のタイマー
				playTimer.Set(0f, 100f, timeRange, false);
			}

			/// <summary>
			/// マネージャーで管理されているUpdate関数と組にして状態を変化させる
			/// 状態変化2
			/// </summary>
			/// <param name="deltaTime">前回の更新時間</param>
			public void Update(float deltaTime)
			{
				// A stage forced to end through SetEnd never reaches its end handler, because this
				// check returns first.
				if(IsEnd)
					return;

				// The stage's running phase: advance playTimer, report the ratio, and finish when
				// the timer ends.
				if(startWait.IsEnd())
				{
					//再生時間管理
					playTimer.Update(deltaTime);

					//処理があるなら実行
					if(UpdateDirection != null)
						UpdateDirection(this, playTimer.GetCurrentTimeRatio());

					//単発処理ならタイマーが終わったら演出を終了する
					if(playTimer.IsEnd())
					{
						// The end handler runs once, just before IsEnd is set, on the frame the
						// play timer finishes.
						if(EndDirection != null)
							EndDirection(this);

						IsEnd = true;
					}
				}
				else
				{
					//タイマー音箇所が0になる時のチェック用変数記録
					float currentTime = startWait.GetCurrentTime();

					//開始時間タイマー更新
					startWait.Update(deltaTime);

					//0以下になったら
					if(startWait.IsEnd())
					{
						//0以下分に加算した分を再生時間タイマーへ加算
						//ここでオーバーした時間だけズレを防ぐ
						float overTime = Mathf.Max(0f, currentTime + deltaTime - startWait.GetEndTime());

						//再生時間タイマーを作動
						playTimer.StartOnce();
						// Carries the part of this frame that lies past the start into the play
						// timer, so stages stay aligned to elapsed time. For example, with
						// currentTime 0.9, deltaTime 0.25 and end time 1.0, overTime is 0.15. On
						// the start frame, the play handler runs first and the update handler then
						// gets the already advanced ratio.
						playTimer.Update(overTime);

						//決めた処理を始める為のコールバック呼び出し
						if(PlayDirection != null)
							PlayDirection(this);

						//決めた処理の管理を行うコールバック呼び出し
						if(UpdateDirection != null)
							UpdateDirection(this, playTimer.GetCurrentTimeRatio());
					}
				}
			}

			/// <summary>
			/// 強制終了用処理
			/// 次に遷移する状態から見て終了状態に強制移動する
			/// </summary>
			public void SetEnd()
			{
				// Unlike a natural finish, this does not call the end handler. EndDirection relies
				// on that and applies the final state itself.
				IsEnd = true;
			}
		}

		/// <summary>
		/// 各再生物に設定されるインスペクターのタイミングに用いる挿入物
		/// 再生物とは
		/// ○エフェクトで使われているエフェクトのリスト
		/// や未作成スクリプトなら省ける
		/// エフェクトのリストに対して番号を振っていく
		/// </summary>
		public enum DirectionObject
		{
			/// <summary>
			/// These values serve as list indexes in StartDirection, so adding or reordering
			/// entries also requires reordering the directionData list.
			/// </summary>
			CardClose,			//孵化前カードが閉じていく処理
			LightToGether,		//キラッたエフェクト
			ScreenFlashIn,		//フラッシュがスクリーンを多い尽くし次画面へ遷移
			ScreenFlashOut,		//フラッシュが表示された画面から消える
			CardOpen,			//孵化後カードが開く所
			CardEffect,			//カード遷移時のパーティクル開放処理
			RarityString,		//レアリティ描画
			EndCall,			//スキップボタンから最終状態に遷移するように
			/// <summary>
			/// StartDirection starts no stage for this value.
			/// </summary>
			End,
		}

		/// <summary>
		/// Handler shapes: the play and end handlers get only the stage, while the update handler
		/// also gets the stage's play ratio.
		/// </summary>
		public delegate void FuncPlayDirection(DirectionData directionData);
		public delegate void FuncUpdateDirection(DirectionData directionData, float ratio);

		//演出の進行状態
		private enum DirectionStatus
		{
			/// <summary>
			/// Held only between the reset in Play and the SetNext call that ends Play.
			/// </summary>
			Wait,		//待機中
			Direction,	//演出
			/// <summary>
			/// Set by EndCallPlay, Skip or SetNext. Update stops advancing stages here, so any
			/// stage still running freezes.
			/// </summary>
			EndWait,	//結果待ち
			End,		//終了
		}

		/// <summary>
		/// Both are given through AwakeningInterface and cleared by RemoveReference.
		/// </summary>
		private AwakeningInterface.SceneCallback		sceneCallback;
		private AwakeningInterface.AudioCallback		audioCallback;

		//演出終了フラグ
		public bool IsEnd { get; private set; }

		private int targetRarity;
		/// <summary>
		/// For an afterRarity outside 3 to 8, the switch in Play sets neither this nor the rarity
		/// sprite, so the previous value stays (null before any match).
		/// </summary>
		private Transform targetParticle;

		public void SetSceneCallback(AwakeningInterface.SceneCallback sceneCallback)
		{
			this.sceneCallback = sceneCallback;
		}

		public void SetAudioCallback(AwakeningInterface.AudioCallback audioCallback)
		{
			this.audioCallback = audioCallback;
		}

		//スキップボタンを押した場合
		public void Skip()
		{
			// Any state other than EndWait, including Wait, Direction and End, takes this branch
			// and jumps straight to the final layout.
			if(status != DirectionStatus.EndWait)
			{
				status = DirectionStatus.EndWait;
				// This ends every stage without running its end handler, so the effects of
				// LightToGetherEnd and EndCallPlay are repeated here by hand.
				EndDirection();

				if(sceneCallback != null)
					sceneCallback(AwakeningInterface.SceneParam.EndDrawString);

				// Plays the voice that EndCallPlay would have played.
				audioCallback(AwakeningInterface.AudioParam.VOICE, AwakeningInterface.PlayParam.PlayOnce);
				// Stops the SE_SYS_035 loop, because LightToGetherEnd, which would normally stop
				// it, no longer runs.
				audioCallback(AwakeningInterface.AudioParam.SE_SYS_035, AwakeningInterface.PlayParam.Stop);
			}
			else if(status == DirectionStatus.EndWait)
			{
				if(sceneCallback != null)
					sceneCallback(AwakeningInterface.SceneParam.EndScene);

				// This is the flag AwakeningInterface.IsEnd reports. The status stays EndWait
				// here, whereas SetNext would move it to End.
				IsEnd = true;
				audioCallback(AwakeningInterface.AudioParam.SE_SYS_035, AwakeningInterface.PlayParam.Stop);
			}
		}

		/// <summary>
		/// Clears both card textures and both callbacks, so the callbacks must be set again before
		/// the next Play.
		/// </summary>
		public void RemoveReference()
		{
			awakeningBeforCard.Remove();
			awakeningAfterCard.Remove();


			sceneCallback = null;
			audioCallback = null;
		}

		public void Play(Texture2D beforCard, Texture2D afterCard, int afterRarity)
		{
			// Resetting to Wait makes the SetNext at the end of Play always take the Wait to
			// Direction path, whatever the previous run left.
			status = DirectionStatus.Wait;
			IsEnd = false;

			targetRarity = afterRarity;

			//孵化前カードの初期化
			awakeningBeforCard.SetEnable(true);
			// Height 1 is the full height recorded in Awake; the close sweep then shrinks it
			// toward 0.
			awakeningBeforCard.SetHeight(1f);
			// SetEnable(false) only sets alpha to 0, so the after card stays active and can take
			// its texture now.
			awakeningAfterCard.SetEnable(false);
			awakeningBeforCard.SetTexture(beforCard);
			awakeningAfterCard.SetTexture(afterCard);

			//孵化前カード用パーティクルの設定
			cardAndParticles.SetAwakeningCard(awakeningBeforCard);

			// Both effect objects are reset before the rarity sprite and scale are assigned for
			// this run.
			typesObject.Reset();
			rarityObject.Reset();
			audioCallback(AwakeningInterface.AudioParam.SE_SYS_034, AwakeningInterface.PlayParam.PlayOnce);
			audioCallback(AwakeningInterface.AudioParam.SE_SYS_027, AwakeningInterface.PlayParam.PlayOnce);

			// Picks the particle group and rarity sprite for rarity values 3 to 8.
			switch(afterRarity)
			{
				case 3:
					targetParticle = RTypeEffect1_11;
					rarityObject.SetSprite(0, RType);
					// The x scale is the sprite texture's aspect ratio; for example, a 256 by 64
					// texture gives 4.
					rarityObject.SetAfterScale(1, new Vector3(SpriteNpotWidth(RType), 1f, 1f));
					break;
				case 4:
					targetParticle = RTypeEffect1_11;
					rarityObject.SetSprite(0, RPlusType);
					rarityObject.SetAfterScale(1, new Vector3(SpriteNpotWidth(RPlusType), 1f, 1f));
					break;
				case 5:
					targetParticle = SRTypeEffect1_11;
					rarityObject.SetSprite(0, SRType);
					rarityObject.SetAfterScale(1, new Vector3(SpriteNpotWidth(SRType), 1f, 1f));
					break;
				case 6:
					targetParticle = SRTypeEffect1_11;
					rarityObject.SetSprite(0, SRPlusType);
					rarityObject.SetAfterScale(1, new Vector3(SpriteNpotWidth(SRPlusType), 1f, 1f));
					break;
				case 7:
					targetParticle = SSRTypeEffect1_11;
					rarityObject.SetSprite(0, SSRType);
					rarityObject.SetAfterScale(1, new Vector3(SpriteNpotWidth(SSRType), 1f, 1f));
					break;
				case 8:
					targetParticle = SSRTypeEffect1_11;
					rarityObject.SetSprite(0, SSRPlusType);
					rarityObject.SetAfterScale(1, new Vector3(SpriteNpotWidth(SSRPlusType), 1f, 1f));
					break;
			}

			// Moves from Wait to Direction, which arms every stage through StartDirection.
			SetNext();
		}
		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
			// The delta is read once so that every stage advances by the same amount in this
			// frame.
			float deltaTime = Time.deltaTime;

			//演出中かどうか確認
			if(status == DirectionStatus.Direction)
			{
				//宣言した処理タイミング描画リストを更新
				foreach(DirectionData data in directionData)
					data.Update(deltaTime);
			}
		}

		/// <summary>
		/// 強制的に次の状態へ変更する
		/// </summary>
		public void SetNext()
		{
			// End has no case, so calling SetNext in End leaves the state unchanged.
			switch(status)
			{
				case DirectionStatus.Wait:
					status = DirectionStatus.Direction;
					StartDirection();
					break;

				case DirectionStatus.Direction:
					// Reaches the same final layout as Skip but makes no scene or audio callback.
					status = DirectionStatus.EndWait;
					EndDirection();
					break;

				case DirectionStatus.EndWait:
					status = DirectionStatus.End;
					IsEnd = true;
					break;
			}
		}

		/// <summary>
		/// 演出の開始処理
		/// </summary>
		public void StartDirection()
		{
			//孵化前カードが閉じる処理
			directionData[(int)DirectionObject.CardClose].Play(
				CardClosePlay, 
				CardCloseUpdate, 
				CardCloseEnd);

			//キラッたエフェクト
			directionData[(int)DirectionObject.LightToGether].Play(
				LightToGetherPlay, 
				LightToGetherUpdate, 
				LightToGetherEnd);

			//スクリーンの上からフラッシュが被さる
			directionData[(int)DirectionObject.ScreenFlashIn].Play(
				ScreenFlashInPlay, 
				ScreenFlashInUpdate, 
				ScreenFlashInEnd);

			//スクリーンに被さったフラッシュが上にフェードアウトする
			directionData[(int)DirectionObject.ScreenFlashOut].Play(
				ScreenFlashOutPlay, 
				ScreenFlashOutUpdate, 
				ScreenFlashOutEnd);

			//孵化後カード表示
			directionData[(int)DirectionObject.CardOpen].Play(
				CardOpenPlay, 
				CardOpenUpdate, 
				CardOpenEnd);

			//カード遷移時のパーティクル開放処理
			directionData[(int)DirectionObject.CardEffect].Play(
				CardEffectPlay, 
				CardEffectUpdate, 
				CardEffectEnd);

			//レアリティ描画
			directionData[(int)DirectionObject.RarityString].Play(
				RarityStringPlay, 
				RarityStringUpdate, 
				RarityStringEnd);

			//終了し、UIに対してコールバック処理を送る
			directionData[(int)DirectionObject.EndCall].Play(
				EndCallPlay, 
				EndCallUpdate, 
				EndCallEnd);
		}

		/// <summary>
		/// スキップ時の強制的な演出の終了処理
		/// </summary>
		public void EndDirection()
		{
			//結果演出用の強制処理群
			cardAndParticles.SetEndFixed();

			// Stops the pop effect particles and also clears those already alive, so none stay on
			// screen after skipping.
			ParticleSystem[] p = popEffect.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem p2 in p)
			{
				ParticleSystem.EmissionModule module = p2.emission;
				module.enabled = false;
				p2.Clear();
				p2.Stop(true);
			}
			// Same circle settings as ScreenFlashInEnd, since that handler is bypassed on a skip.
			circleSource.AlphaAllOffFixed();
			circleSource.SpeedChange(2);

			// Swaps to the after card just as CardEffectPlay does.
			awakeningBeforCard.SetEnable(false);
			awakeningAfterCard.SetEnable(true);

			typesObject.Play();
			// Each effect is started and then skipped at once so it shows its final state.
			typesObject.Skip(true);

			rarityObject.Play();
			rarityObject.Skip(true);

			// Removes any flash left on screen by an interrupted flash stage.
			Color color = flashImage.color;
			color.a = 0f;
			flashImage.color = color;

			// Marks every stage ended so Update ignores them, and none of their end handlers run.
			foreach(DirectionData data in directionData)
				data.SetEnd();

			// Stops and clears the rarity particle group started by CardEffectPlay.
			ParticleSystem[] p2s = targetParticle.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem p2 in p2s)
			{
				ParticleSystem.EmissionModule module = p2.emission;
				module.enabled = false;
				p2.Clear();
				p2.Stop(true);
			}
		}

		//手動で決めた状態タイミングの管理
		private DirectionStatus status;
		private Priratix.DeltaTimer statusTimer = new Priratix.DeltaTimer();
		/// <summary>
		/// Returns the sprite texture's width divided by its height.
		/// </summary>
		float SpriteNpotWidth(Sprite sprite)
		{
			Texture2D texture = sprite.texture;
			return (float)texture.width / (float)texture.height;
		}

		#region 各演出再生時処理
		/// <summary>
		/// 孵化前カードが閉じる再生が始まってから最初のフレームで呼び出される
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void CardClosePlay(DirectionData directionData)
		{
			Debug.Log("Play CardClose");

			// Sweeps the particle emitter and the before card's height from full to zero over this
			// stage's timeRange.
			cardAndParticles.PlayClose(awakeningBeforCard, directionData.timeRange);
			audioCallback(AwakeningInterface.AudioParam.SE_SYS_028, AwakeningInterface.PlayParam.PlayOnce);
		}

		/// <summary>
		/// キラッたエフェクトが開始時呼び出し
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void LightToGetherPlay(DirectionData directionData)
		{
			Debug.Log("Play LightToGether");

			// Starts emission on every particle system under popEffect, which LightToGetherEnd or
			// EndDirection later stops.
			ParticleSystem[] p = popEffect.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem p2 in p)
			{
				ParticleSystem.EmissionModule module = p2.emission;
				module.enabled = true;
				p2.Play(true);
			}

			circleSource.AlphaAllOn();
			circleSource.SpeedChange(0);
			// This loop keeps running until LightToGetherEnd or Skip sends Stop for SE_SYS_035.
			audioCallback(AwakeningInterface.AudioParam.SE_SYS_035, AwakeningInterface.PlayParam.PlayLoop);
		}

		/// <summary>
		/// フラッシュを被せる遷移開始時
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void ScreenFlashInPlay(DirectionData directionData)
		{
		}

		/// <summary>
		/// フラッシュが被さる状態遷移が始まってから最初のフレーム
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void ScreenFlashOutPlay(DirectionData directionData)
		{
			// The type effect starts as the flash begins to fade.
			typesObject.Play();
			audioCallback(AwakeningInterface.AudioParam.SE_SYS_030, AwakeningInterface.PlayParam.PlayOnce);
		}

		/// <summary>
		/// 孵化後カードが開く状態遷移開始時
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void CardOpenPlay(DirectionData directionData)
		{
		}

		/// <summary>
		/// カード遷移後のパーティクル開放処理の開始時
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void CardEffectPlay(DirectionData directionData)
		{
			// The before card is hidden and the after card shown at the moment the rarity
			// particles burst.
			awakeningBeforCard.SetEnable(false);
			awakeningAfterCard.SetEnable(true);

			// Uses the group chosen by rarity in Play.
			ParticleSystem[] p = targetParticle.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem p2 in p)
			{
				ParticleSystem.EmissionModule module = p2.emission;
				module.enabled = true;
				p2.Play(true);
			}
			// Sound for the particle burst.
			audioCallback(AwakeningInterface.AudioParam.SE_SYS_031, AwakeningInterface.PlayParam.PlayOnce);
		}

		/// <summary>
		/// レアリティの描画開始
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void RarityStringPlay(DirectionData directionData)
		{
			// Starts the rarity effect whose sprite and scale were set in Play.
			rarityObject.Play();
		}

		/// <summary>
		/// 完全に演出が終了した後のタッチ受付開始時
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void EndCallPlay(DirectionData directionData)
		{
			// The UI is told the result can be drawn, matching the first Skip.
			if(sceneCallback != null)
				sceneCallback(AwakeningInterface.SceneParam.EndDrawString);

			// Leaving Direction stops Update, so this stage's update and end handlers never run
			// after this point.
			status = DirectionStatus.EndWait;
			// The voice plays once the sequence finishes naturally.
			audioCallback(AwakeningInterface.AudioParam.VOICE, AwakeningInterface.PlayParam.PlayOnce);
		}
		#endregion

		#region 各演出更新処理
		/// <summary>
		/// 孵化前カードが閉じる更新
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		/// <param name="raito">処理が達成されている割合</param>
		void CardCloseUpdate(DirectionData directionData, float raito)
		{
		}

		/// <summary>
		/// キラッたエフェクトが継続時
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		/// <param name="raito">処理が達成されている割合</param>
		void LightToGetherUpdate(DirectionData directionData, float raito)
		{
		}

		/// <summary>
		/// フラッシュを被せる描画の更新
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		/// <param name="raito">処理が達成されている割合</param>
		void ScreenFlashInUpdate(DirectionData directionData, float raito)
		{
			// The flash fades in, its alpha following the stage ratio.
			Color color = flashImage.color;
			color.a = raito;
			flashImage.color = color;
		}

		/// <summary>
		/// フラッシュを被せている光を上にフェードアウトさせる更新
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		/// <param name="raito">処理が達成されている割合</param>
		void ScreenFlashOutUpdate(DirectionData directionData, float raito)
		{
			Color color = flashImage.color;
			// Mirror of ScreenFlashInUpdate, so the flash fades back out across its stage.
			color.a = 1f - raito;
			flashImage.color = color;
		}

		/// <summary>
		/// フラッシュを被せる遷移更新
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		/// <param name="raito">処理が達成されている割合</param>
		void CardOpenUpdate(DirectionData directionData, float raito)
		{
		}

		/// <summary>
		/// カード遷移時のパーティクル開放処理の更新時
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		/// <param name="raito">処理が達成されている割合</param>
		void CardEffectUpdate(DirectionData directionData, float raito)
		{
		}

		/// <summary>
		/// レアリティ描画更新
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		/// <param name="raito">処理が達成されている割合</param>
		void RarityStringUpdate(DirectionData directionData, float raito)
		{
		}

		/// <summary>
		/// 演出が完了した後のタッチ受付中更新
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		/// <param name="raito">処理が達成されている割合</param>
		void EndCallUpdate(DirectionData directionData, float raito)
		{
		}
		#endregion

		#region 各演出終了時処理
		/// <summary>
		/// 孵化前カードを閉じる演出の終了時
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void CardCloseEnd(DirectionData directionData)
		{
			Debug.Log("End CardClose");
			// Snaps the sweep to its end position and stops its particles.
			cardAndParticles.SetEnd();
		}

		/// <summary>
		/// キラッたエフェクトが終了時
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void LightToGetherEnd(DirectionData directionData)
		{
			Debug.Log("End LightToGether");

			// Stop without Clear halts emission but lets live particles play out, unlike
			// EndDirection, which clears them.
			ParticleSystem[] p = popEffect.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem p2 in p)
			{
				ParticleSystem.EmissionModule module = p2.emission;
				module.enabled = false;
				p2.Stop(true);
			}
			// Ends the SE_SYS_035 loop started in LightToGetherPlay.
			audioCallback(AwakeningInterface.AudioParam.SE_SYS_035, AwakeningInterface.PlayParam.Stop);
		}

		/// <summary>
		/// フラッシュを被せる演出の終了時
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void ScreenFlashInEnd(DirectionData directionData)
		{
			// Circle effect alpha is turned off and the speed set to 2 once the flash has covered
			// the screen.
			circleSource.AlphaAllOffFixed();
			circleSource.SpeedChange(2);

		}

		/// <summary>
		/// フラッシュが被さった後のフラッシュを上に演出する演出の終了時に呼び出され
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void ScreenFlashOutEnd(DirectionData directionData)
		{
		}

		/// <summary>
		/// 孵化後カードが開く演出の終了時に呼び出され
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void CardOpenEnd(DirectionData directionData)
		{
		}

		/// <summary>
		/// カード遷移パーティクル演出の終了時
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void CardEffectEnd(DirectionData directionData)
		{
			// Repeats the card swap from CardEffectPlay at the end of the stage.
			awakeningBeforCard.SetEnable(false);
			awakeningAfterCard.SetEnable(true);
		}

		/// <summary>
		/// レアリティ演出の終了時
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void RarityStringEnd(DirectionData directionData)
		{
		}

		/// <summary>
		/// キー入力コールバックを送る直前（演出完了後使用出来るようになる直前）の終了時
		/// </summary>
		/// <param name="directionData">再生情報の参照</param>
		void EndCallEnd(DirectionData directionData)
		{
		}
		#endregion
	}
}
