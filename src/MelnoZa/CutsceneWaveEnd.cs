/*
 * Plays the cutscene shown when a wave ends. Play copies the camera pose into cameraTemp, stores
 * the next-wave action and triggers the animator. Event 0 starts an eased camera move, offset from
 * the active character's facing, toward a view of the wave's enemies, and LateUpdate applies it.
 * When clip 0 ends, it reports WaveEnd and deactivates. The manager then saves cameraTemp's pose
 * for the next-wave cutscene.
 */
using static ELMERIA.Util.Bezier;
using static ELMERIA.Util.Utility;
using UnityEngine;

namespace MelnoZa
{
	public class CutsceneWaveEnd : CutsceneBase
	{
		private enum State
		{
			Wait,
			First,
			Last
		}

		public Animator animator;

		public Transform cameraTemp;

		public float firstMoveTime;

		public Vector3 firstMove;

		public float lastMoveTime;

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

		private bool isLastWave;

		public override void OnAnimationEnd(int clipId)
		{
			// Clip 0 ends this cutscene, whereas the boss and next-wave cutscenes end on clip 1.
			if (clipId == 0)
			{
				endCallback(CutsceneManager.Type.WaveEnd);
				base.gameObject.SetActive(value: false);
			}
		}

		public override void OnCharaEnable(int index)
		{
		}

		public override void OnTextAnimation()
		{
			if (isLastWave)
			{
				stringDirection.Play(StringDirectionManager.StringType.LastWave, null);
			}
			else
			{
				stringDirection.Play(StringDirectionManager.StringType.NextWave, null);
			}
		}

		public override void OnCreateWave()
		{
		}

		public void OnNextPlay()
		{
			animator.SetTrigger("IsNext");
		}

		public override void OnEvent(int eventId)
		{
			if (eventId == 0)
			{
				state = State.First;
				CharaActor activeChara = battleScene.GetActiveChara();
				// firstMove is expressed in the active character's local frame and added to
				// cameraTemp's position at the moment the event fires.
				Vector3 vector = cameraTemp.position + activeChara.Chara.transform.rotation * firstMove;
				timerStartPos = cameraTemp.position;
				timerEndPos = vector;
				positionLerpTimer.Set(0f, 100f, firstMoveTime, Timer.Ease.Out);
				timerStartQuaternion = cameraTemp.rotation;
				timerEndQuaternion = In3D.CreateRotationAtPosition(vector, battleScene.fieldFormat.GetLookatWaveEnemy());
			}
		}

		public void Play(Camera targetCamera, BattleScene battleScene, CutsceneEndCallback endCallback, NextWaveAction nextWaveAction)
		{
			this.endCallback = endCallback;
			this.battleScene = battleScene;
			this.targetCamera = targetCamera;
			eventsReceiver = GetComponent<CutsceneEventsReceiver>();
			eventsReceiver.SetCutscene(this);
			cameraTemp.rotation = targetCamera.transform.rotation;
			cameraTemp.position = targetCamera.transform.position;
			state = State.Wait;
			this.nextWaveAction = nextWaveAction;
			animator.SetTrigger("Play");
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
				// In Wait the camera simply copies cameraTemp's pose.
				Vector3 vector = cameraTemp.position;
				Quaternion quaternion = cameraTemp.rotation;
				if (state == State.First)
				{
					float t = ((float)positionLerpTimer.Get() / 100f);
					vector = In3D.CreateMoveAtPositonInLerp(timerStartPos, timerEndPos, t);
					// Rotation uses the position fraction t, so the turn and the move finish
					// together after firstMoveTime.
					quaternion = Quaternion.Lerp(timerStartQuaternion, timerEndQuaternion, t);
				}
				if (state == State.Last)
				{
					float t2 = ((float)positionLerpTimer.Get() / 100f);
					vector = In3D.CreateMoveAtPositonInLerp(timerStartPos, timerEndPos, t2);
					quaternion = Quaternion.Lerp(timerStartQuaternion, timerEndQuaternion, t2);
				}
				targetCamera.transform.position = vector;
				targetCamera.transform.rotation = quaternion;
			}
		}
	}
}
