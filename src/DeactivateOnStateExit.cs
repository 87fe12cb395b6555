/*
 * Deactivates the animated GameObject whenever a state using this behaviour exits.
 */
using UnityEngine;

public class DeactivateOnStateExit : StateMachineBehaviour {
	override public  void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ){
		animator.gameObject.SetActive( false );
	}
}
