/*
 * Plays the battle-entry cutscene. Play registers this object with the events receiver and starts
 * the animator. Animation events enable party members by index, and each LateUpdate copies the
 * animated cameraTemp pose onto the target camera. When clip 0 ends, it reports Entry and
 * deactivates itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelnoZa
{
	public class CutsceneEntry : CutsceneBase
	{
		public Animator animator;

		public Transform cameraTemp;

		private Camera targetCamera;

		private CutsceneEndCallback endCallback;

		private BattleScene battleScene;

		private CutsceneEventsReceiver eventsReceiver;

		public override void OnAnimationEnd(int clipId)
		{
			if (clipId == 0)
			{
				endCallback(CutsceneManager.Type.Entry);
				base.gameObject.SetActive(value: false);
			}
		}

		public override void OnCharaEnable(int index)
		{
			List<CharaActor> playerList = battleScene.GetPlayerList();
			// Indexes beyond the player list are ignored: an event for index 3 with three players
			// does nothing.
			if (playerList.Count > index)
			{
				playerList[index].OnEntry();
			}
		}

		public override void OnTextAnimation()
		{
		}

		public void Play(Camera targetCamera, BattleScene battleScene, CutsceneEndCallback endCallback)
		{
			this.endCallback = endCallback;
			this.battleScene = battleScene;
			this.targetCamera = targetCamera;
			eventsReceiver = GetComponent<CutsceneEventsReceiver>();
			eventsReceiver.SetCutscene(this);
			animator.SetTrigger("Play");
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		private void LateUpdate()
		{
			if (targetCamera != null)
			{
				targetCamera.transform.position = cameraTemp.position;
				targetCamera.transform.rotation = cameraTemp.rotation;
			}
		}
	}
}
