/*
 * Confirm and cancel control for a special attack. OnEnable re-arms both buttons. OnPlay plays the
 * trigger sound, fires the animator's "End" trigger, hands over to battleScene's cut-in and locks
 * the buttons. OnCancel disables play and tells battleScene to cancel. CallPlayEnd, reached when
 * the end animation state exits, hides the object.
 */
namespace MelnoZa {
	using UnityEngine;
	using UnityEngine.UI;

	public class SpecialAttackPlayButton : MonoBehaviour {
		public BattleScene battleScene;
		public Animator animator;
		public Button playButton;
		public Button cancelButton;

		void Start() {
		}

		void Update() {
		}

		private void OnEnable() {
			playButton.interactable = true;
			cancelButton.gameObject.SetActive(true);
		}


		public void OnCancel() {
			Debug.Log("Special Attack Cancel");
			playButton.interactable = false;
			battleScene.OnSkillCancel();
		}

		public void OnPlay() {
			Debug.Log("Special Attack Play");
			battleScene.seManager.PlaySeOneshot(BattleSeManager.SeType.SpecialAttackTrigger);
			animator.SetTrigger("End");
			battleScene.OnSkillCutin();
			playButton.interactable = false;
			cancelButton.gameObject.SetActive(false);
		}

		public void CallPlayEnd() {
			Debug.Log("Call End");
			gameObject.SetActive(false);
		}
	}
}
