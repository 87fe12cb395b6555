/*
 * Runs the battle-win camera cutscene. Play stores the camera, scene and end callback, registers
 * with the CutsceneEventsReceiver, copies the camera pose into cameraTemp, triggers the animator
 * and plays the Win string direction. While in First, LateUpdate holds the camera at that
 * position, looking at the player look-at point. Animation event 0 triggers the active character's
 * victory and switches to Last, where the camera eases between two points around the character's
 * hit target while looking at it. When clip 1 ends, the end callback receives BattleWin and the
 * object is deactivated.
 */
using UnityEngine;
using ELMERIA.Util;

namespace MelnoZa
{
	public class CutsceneBattleWin : CutsceneBase
	{
		enum State
		{
			Wait,
			First,
			Last,
		}

		public Animator animator;
		public Transform cameraTemp;
		public newBattleUIManager uiManager;

		public float lastMoveTime;
		public Vector3 lastMoveStart;
		public Vector3 lastMoveEnd;
		public float lastRotateTime;

		public StringDirectionManager stringDirection;

		State state;
		Camera targetCamera;
        CutsceneEndCallback endCallback;
		BattleScene battleScene;
		CutsceneEventsReceiver eventsReceiver;
		
		Vector3 timerStartPos;
		Vector3 timerEndPos;
		Quaternion timerStartQuaternion;
		Quaternion timerEndQuaternion;

		ELMERIA.Util.Bezier.Timer positionLerpTimer = new ELMERIA.Util.Bezier.Timer();
		ELMERIA.Util.Bezier.Timer lookatLerpTimer = new ELMERIA.Util.Bezier.Timer();

		public override void OnAnimationEnd( int clipId )
		{
			// Only clip 1 ends this cutscene; other clip ids are ignored.
			if( clipId == 1 ) {
				// 勝つ
                endCallback(CutsceneManager.Type.BattleWin);
				gameObject.SetActive(false);
			}
		}

		public override void OnCharaEnable(int index)
		{
		}

		public override void OnTextAnimation()
		{
		}

		public override void OnCreateWave()
		{
		}

		public override void OnEvent(int eventId)
		{
			if( eventId == 0 ) {
				state = State.Last;
				
				CharaActor actor = GetActiveChara();
				actor.OnVictory();

				// The offsets are rotated by the hit target's rotation, so the path keeps its
				// place relative to the character's facing.
				timerStartPos = 
					actor.Chara.scriptTransform.HitTarget.position + actor.Chara.scriptTransform.HitTarget.rotation * lastMoveStart;
				timerEndPos = 
					actor.Chara.scriptTransform.HitTarget.position + actor.Chara.scriptTransform.HitTarget.rotation *lastMoveEnd;

				// Both timers run over 0 to 100 with ease-out; LateUpdate reads only the position
				// timer.
				positionLerpTimer.Set(0, 100, lastMoveTime, Bezier.EaseOut, true);
				lookatLerpTimer.Set(0, 100, lastRotateTime, Bezier.EaseOut, true);
			}
		}
		
		/**
		 *	最初
		 */
		public void Play ( Camera targetCamera, BattleScene battleScene, CutsceneEndCallback endCallback, bool isShort )
		{
			this.endCallback = endCallback;
			this.battleScene = battleScene;
			this.targetCamera = targetCamera;

			eventsReceiver = GetComponent<CutsceneEventsReceiver>();
			eventsReceiver.SetCutscene(this);
			
			targetCamera.transform.LookAt( battleScene.fieldFormat.GetLookatPlayer() );

			cameraTemp.rotation = targetCamera.transform.rotation;
			cameraTemp.position = targetCamera.transform.position;

			state = State.First;
			animator.SetTrigger("Play");

			stringDirection.Play( StringDirectionManager.StringType.Win, null );
		}

		void Start ()
		{

		}
		
		void Update ()
		{
			if( state == State.First ) {
				positionLerpTimer.Update( Time.deltaTime );
				lookatLerpTimer.Update( Time.deltaTime );
			}

			if( state == State.Last ) {
				positionLerpTimer.Update( Time.deltaTime );
				lookatLerpTimer.Update( Time.deltaTime );
			}
		}
		
		// アニメーションの後に実行すること
		void LateUpdate()
		{
			if( targetCamera != null ) {
				Vector3 position = cameraTemp.position;

				if( state == State.First ) {
					targetCamera.transform.position = position;
					targetCamera.transform.LookAt( battleScene.fieldFormat.GetLookatPlayer() );
				}

				if( state == State.Last ) {
					float positionLerpValue = positionLerpTimer.Get() / 100f;
					position = ELMERIA.Util.Utility.In3D.CreateMoveAtPositonInLerp( timerStartPos, timerEndPos, positionLerpValue );
					
					targetCamera.transform.position = position;
					// Looks at the hit target every frame, so the moving camera stays aimed at the
					// character.
					targetCamera.transform.LookAt( GetActiveChara().Chara.scriptTransform.HitTarget.position );
				}
			}
		}

		CharaActor GetActiveChara()
		{
			return battleScene.GetActiveChara();
		}
	}
}
