/*
 * Runs the battle-loss camera cutscene. Play stores the camera, scene and end callback, registers
 * with the CutsceneEventsReceiver, aims the camera and triggers the animator. Animation event 0
 * switches to the final move, whose ends are offsets from the last character's position.
 * LateUpdate then eases the camera along that path while slowly turning it. When clip 0 ends, the
 * end callback receives BattleLose and the object is deactivated.
 */
using UnityEngine;
using ELMERIA.Util;

namespace MelnoZa
{
	public class CutsceneBattleLose : CutsceneBase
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

		public float rotationSpeed;
		public StringDirectionManager stringDirection;

		/// <summary>
		/// Stays Wait until Play; LateUpdate moves the camera only in Last.
		/// </summary>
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
			// Only clip 0 ends the cutscene; other clip ids are ignored.
			if( clipId == 0 ) {
				// 負け
                endCallback(CutsceneManager.Type.BattleLose);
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
				// 最後の移動
				state = State.Last;
				
				CharaActor actor = GetActiveChara();
				// The offsets are added in world space and are not rotated by the character.
				timerStartPos = actor.Chara.transform.position + lastMoveStart;
				timerEndPos = actor.Chara.transform.position + lastMoveEnd;

				// The timer runs over 0 to 100 and is read back divided by 100 as a lerp fraction,
				// easing out over lastMoveTime.
				positionLerpTimer.Set(0, 100, lastMoveTime, Bezier.EaseOut, true);

				timerStartQuaternion = Utility.In3D.CreateRotationAtPosition(timerStartPos, actor.Chara.transform.position);
				timerEndQuaternion = Utility.In3D.CreateRotationAtPosition(timerEndPos, actor.Chara.scriptTransform.CameraBaseTarget.position);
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

			cameraTemp.position = targetCamera.transform.position;
			// cameraTemp keeps the camera's starting position, which LateUpdate uses as its base
			// position.
			cameraTemp.rotation = Quaternion.LookRotation( GetActiveChara().Chara.transform.position - cameraTemp.position );

			// Replaces the rotation set by LookAt above with the field's rotation pitched 90
			// degrees about X.
			targetCamera.transform.rotation = battleScene.fieldFormat.transform.rotation * Quaternion.Euler (90, 0, 0);

			state = State.First;
			animator.SetTrigger("Play");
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
				Quaternion rotation = cameraTemp.rotation;
				Quaternion corretion = Quaternion.Euler (90, 0, 0);

				if( state == State.Last ) {
					float positionLerpValue = positionLerpTimer.Get() / 100f;
					position = ELMERIA.Util.Utility.In3D.CreateMoveAtPositonInLerp( timerStartPos, timerEndPos, positionLerpValue );
					
					targetCamera.transform.position = position;

					// Adds 0.1 degrees of yaw each frame, so the turn speed follows the frame
					// rate.
					targetCamera.transform.eulerAngles += new Vector3 (0, 0.1f, 0);


					cameraTemp.position = position;
				}
			}
		}

		/// <summary>
		/// Reads the battleScene stored by Play, so it must not run before Play.
		/// </summary>
		CharaActor GetActiveChara()
		{
			return battleScene.GetLastChara();
		}
	}
}
