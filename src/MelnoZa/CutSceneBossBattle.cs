/*
 * Drives the camera for the boss-entry cutscene. Play copies the live camera pose into cameraTemp,
 * points the events receiver back at this object and triggers either the full or the short
 * animator path. Animation events arriving through OnEvent switch the state and start eased timers
 * that run from 0 to 100. Update advances the timers, and LateUpdate turns them into a 0–1
 * fraction that moves and rotates the target camera, overriding cameraTemp. When the clip with id
 * 1 ends, the end callback reports BossBattle and the object deactivates itself.
 */
using static ELMERIA.Util.Bezier;
using static ELMERIA.Util.Utility;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MelnoZa
{
	public class CutsceneBossBattle : CutsceneBase
	{
		/// <summary>
		/// In Wait, LateUpdate copies cameraTemp onto the camera; First and Last switch it to the
		/// timer-driven interpolation.
		/// </summary>
		private enum State
		{
			Wait,
			First,
			Last
		}

		public Animator animator;

		public Transform cameraTemp;

		public newBattleUIManager uiManager;

		public UnityEvent onNextWave;

		public float firstMoveTime;

		public Vector3 firstMove;

		public float lastMoveTime;

		public Vector3 lastMoveStart;

		public Vector3 lastMoveEnd;

		public float lastRotateTime;

		public StringDirectionManager stringDirection;

		private NextWaveAction nextWaveAction;

		private State state;

		private Camera targetCamera;

		private CutsceneEndCallback endCallback;

		private BattleScene battleScene;

		private CutsceneEventsReceiver eventsReceiver;

		private Timer positionLerpTimer = new Timer();

		private Vector3 timerStartPos;

		private Vector3 timerEndPos;

		private Timer lookatLerpTimer = new Timer();

		private Quaternion timerStartQuaternion;

		private Quaternion timerEndQuaternion;

		public override void OnAnimationEnd(int clipId)
		{
			if (clipId == 1)
			{
				// Only clip 1 ends the cutscene; other clip ids have no effect.
				endCallback(CutsceneManager.Type.BossBattle);
				base.gameObject.SetActive(value: false);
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

		public void OnNextPlay()
		{
			// Sets the animator trigger "IsNext", which must match a parameter name in the
			// controller.
			animator.SetTrigger("IsNext");
		}

		public override void OnEvent(int eventId)
		{
			if (eventId == 0)
			{
				state = State.First;
				CharaActor activeChara = battleScene.GetActiveChara();
				// firstMove is an offset in the active character's local frame: rotating it by
				// that character's rotation makes the offset follow the character's facing, so
				// (0,0,1) moves the camera one unit along the character's forward.
				Vector3 vector = cameraTemp.position + activeChara.Chara.transform.rotation * firstMove;
				timerStartPos = cameraTemp.position;
				timerEndPos = vector;
				// The timer counts from 0 to 100 over firstMoveTime seconds, and LateUpdate
				// divides by 100. In First the rotation reuses this position fraction, so
				// lookatLerpTimer is not set here.
				positionLerpTimer.Set(0f, 100f, firstMoveTime, Timer.Ease.Out);
				timerStartQuaternion = cameraTemp.rotation;
				timerEndQuaternion = In3D.CreateRotationAtPosition(vector, battleScene.fieldFormat.GetLookatWaveEnemy());
			}
			if (eventId == 1)
			{
				uiManager.PlayBossAppeared();
				stringDirection.Play(StringDirectionManager.StringType.Boss, null);
				state = State.Last;
				// GetBoss returns the first enemy flagged IsBoss, or null if there is none.
				CharaActor boss = GetBoss();
				boss.OnBossEntry();
				// Both ends of the move are offsets in the boss's local frame. The start view
				// looks at the boss's root, and the end view looks at its camera target; the turn
				// runs on its own timer over lastRotateTime.
				timerStartPos = boss.Chara.transform.position + boss.Chara.transform.rotation * lastMoveStart;
				timerEndPos = boss.Chara.transform.position + boss.Chara.transform.rotation * lastMoveEnd;
				positionLerpTimer.Set(0f, 100f, lastMoveTime, Timer.Ease.Out);
				timerStartQuaternion = In3D.CreateRotationAtPosition(timerStartPos, boss.Chara.transform.position);
				timerEndQuaternion = In3D.CreateRotationAtPosition(timerEndPos, boss.Chara.scriptTransform.CameraBaseTarget.position);
				lookatLerpTimer.Set(0f, 100f, lastRotateTime, Timer.Ease.Out);
			}
		}

		public void Play(Camera targetCamera, BattleScene battleScene, CutsceneEndCallback endCallback, bool isShort)
		{
			this.endCallback = endCallback;
			this.battleScene = battleScene;
			this.targetCamera = targetCamera;
			eventsReceiver = GetComponent<CutsceneEventsReceiver>();
			eventsReceiver.SetCutscene(this);
			// Copying the camera pose first means the Wait state holds the camera where it already
			// was instead of jumping.
			cameraTemp.rotation = targetCamera.transform.rotation;
			cameraTemp.position = targetCamera.transform.position;
			state = State.Wait;
			// isShort goes straight to the last section through "PlayLast" and skips the opening
			// move.
			if (isShort)
			{
				animator.SetTrigger("PlayLast");
			}
			else
			{
				animator.SetTrigger("Play");
			}
		}

		private void Start()
		{
		}

		private void Update()
		{
			if (state == State.First)
			{
				positionLerpTimer.Update(Time.deltaTime);
				lookatLerpTimer.Update(Time.deltaTime);
			}
			if (state == State.Last)
			{
				positionLerpTimer.Update(Time.deltaTime);
				lookatLerpTimer.Update(Time.deltaTime);
			}
		}

		private void LateUpdate()
		{
			if (targetCamera != null)
			{
				Vector3 vector = cameraTemp.position;
				Quaternion quaternion = cameraTemp.rotation;
				if (state == State.First)
				{
					// A Get() of 25 gives t = 0.25, a quarter of the way from start to end in both
					// position and rotation.
					float t = ((float)positionLerpTimer.Get() / 100f);
					vector = In3D.CreateMoveAtPositonInLerp(timerStartPos, timerEndPos, t);
					quaternion = Quaternion.Lerp(timerStartQuaternion, timerEndQuaternion, t);
				}
				if (state == State.Last)
				{
					float t2 = ((float)positionLerpTimer.Get() / 100f);
					vector = In3D.CreateMoveAtPositonInLerp(timerStartPos, timerEndPos, t2);
					// In Last the rotation uses its own timer, so if lastRotateTime is shorter
					// than lastMoveTime the camera finishes turning before it stops moving.
					quaternion = Quaternion.Lerp(timerStartQuaternion, timerEndQuaternion, (float)lookatLerpTimer.Get() / 100f);
				}
				targetCamera.transform.position = vector;
				targetCamera.transform.rotation = quaternion;
			}
		}

		private CharaActor GetBoss()
		{
			// Returns the first match in list order.
			List<CharaActor> enemyList = battleScene.GetEnemyList();
			foreach (CharaActor current in enemyList)
			{
				if (current.Chara.IsBoss)
				{
					return current;
				}
			}
			return null;
		}
	}
}
