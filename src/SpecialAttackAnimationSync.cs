/*
 * On exit from its animator state, calls OnAnimationEnd on the SpecialAttackCutin of the
 * animator's parent object, which starts the skill and hides the cut-in.
 */
using MelnoZa;
using UnityEngine;

public class SpecialAttackAnimationSync : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		SpecialAttackCutin cutin = animator.transform.parent.GetComponent<SpecialAttackCutin>();

		cutin.OnAnimationEnd();
	}
}
