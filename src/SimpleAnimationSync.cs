/*
 * When the animator leaves the state this behaviour is attached to, calls CallPlayEnd on the
 * SpecialAttackPlayButton on the animator's own object, which hides it.
 */
using MelnoZa;
using UnityEngine;

public class SimpleAnimationSync : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		SpecialAttackPlayButton button = animator.transform.GetComponent<SpecialAttackPlayButton>();
		button.CallPlayEnd();
	}
}
