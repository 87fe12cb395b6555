/*
 * Plays the special-attack cut-in: Play fires the animator's "Play" trigger, and OnAnimationEnd,
 * called when the animation state exits, starts the skill on battleScene and hides the cut-in.
 */
namespace MelnoZa {
	using UnityEngine;
	using UnityEngine.UI;

	public class SpecialAttackCutin : MonoBehaviour {
		public BattleScene battleScene;
		public Animator animator;
		public Image spriteImage;

		public void SetCuinSprite(Sprite sprite) {
			spriteImage.sprite = sprite;
		}

		public void Play() {
			animator.SetTrigger("Play");
		}

		public void OnAnimationEnd() {
			battleScene.OnPlaySkill();
			gameObject.SetActive(false);
		}
	}
}
