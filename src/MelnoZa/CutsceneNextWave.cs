/*
 * Plays the cutscene that announces the next or last wave. Play copies the target camera pose into
 * cameraTemp and into both ends of the interpolation, so the camera holds still during Wait. An
 * animation event shows the wave banner, and event 0 starts an eased move to a point offset from
 * the player look-at position, turning to face the wave's enemies. Update advances the timers only
 * in Last, and LateUpdate writes the result to the camera. When clip 1 ends, it reports NextWave
 * and deactivates the object.
 */
using static ELMERIA.Util.Bezier;
using static ELMERIA.Util.Utility;
using UnityEngine;
using UnityEngine.Events;

namespace MelnoZa
{
	public class CutsceneNextWave : CutsceneBase
	{
		private enum State
		{
			Wait,
			First,
			Last
		}

		public Animator animator;

		public Transform cameraTemp;

		public UnityEvent onNextWave;

		public float firstMoveTime;

		public Vector3 firstMove;

		public float lastMoveTime;

		public float lastRotateTime;

		public StringDirectionManager stringDirection;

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
			if (clipId == 1)
			{
				endCallback(CutsceneManager.Type.NextWave);
				base.gameObject.SetActive(value: false);
			}
		}

		public override void OnCharaEnable(int index)
		{
		}

		public override void OnTextAnimation()
		{
			// isLastWave, set in Play, selects which banner the string direction shows.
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

		public override void OnEvent(int eventId)
		{
			if (eventId == 0)
			{
				state = State.Last;
				// The offset is rotated by the field's rotation rather than a character's, and the
				// height is then pinned to the camera's current height so the move stays level.
				// With the camera at y 5, the target keeps y 5 whatever firstMove.y is.
				Vector3 vector = battleScene.fieldFormat.GetLookatPlayer() + battleScene.fieldFormat.transform.rotation * firstMove;
				vector.y = cameraTemp.position.y;
				// Starting from the previous end pose, which Play seeds with the camera's pose,
				// keeps the move continuous from where the camera is.
				timerStartPos = timerEndPos;
				timerEndPos = vector;
				// Position eases in and out over lastMoveTime, while rotation follows its own
				// timer over lastRotateTime.
				positionLerpTimer.Set(0f, 100f, lastMoveTime, Timer.Ease.InOut);
				timerStartQuaternion = timerEndQuaternion;
				timerEndQuaternion = In3D.CreateRotationAtPosition(vector, battleScene.fieldFormat.GetLookatWaveEnemy());
				lookatLerpTimer.Set(0f, 100f, lastRotateTime, Timer.Ease.InOut);
			}
		}

		public void Play(Camera targetCamera, BattleScene battleScene, CutsceneEndCallback endCallback, bool isLastWave, Vector3 tempPos, Quaternion tempRotation)
		{
			this.endCallback = endCallback;
			this.battleScene = battleScene;
			this.targetCamera = targetCamera;
			eventsReceiver = GetComponent<CutsceneEventsReceiver>();
			eventsReceiver.SetCutscene(this);
			cameraTemp.rotation = targetCamera.transform.rotation;
			cameraTemp.position = targetCamera.transform.position;
			timerStartPos = cameraTemp.position;
			timerEndPos = cameraTemp.position;
			// Seeding both rotation ends with the current rotation means the Wait state and the
			// start of event 0's turn match the camera exactly.
			timerEndQuaternion = targetCamera.transform.rotation;
			timerStartQuaternion = targetCamera.transform.rotation;
			this.isLastWave = isLastWave;
			state = State.Wait;
			animator.SetTrigger("Play");
		}

		private void Start()
		{
		}

		private void Update()
		{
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
				if (state == State.Last)
				{
					float t = ((float)positionLerpTimer.Get() / 100f);
					vector = In3D.CreateMoveAtPositonInLerp(timerStartPos, timerEndPos, t);
					quaternion = Quaternion.Lerp(timerStartQuaternion, timerEndQuaternion, (float)lookatLerpTimer.Get() / 100f);
				}
				targetCamera.transform.position = vector;
				targetCamera.transform.rotation = quaternion;
			}
		}
	}
}
