/*
 * Lets other code watch one animator state: attached to that state, it invokes whichever delegates
 * have been assigned, passing the state's AnimatorStateInfo on enter, on every update and on exit.
 * The other state-machine callbacks do nothing.
 */
using UnityEngine;

namespace Gasha {
	public class SyncAnimator : StateMachineBehaviour {

		/// <summary>
		/// One signature serves all three hooks, so subscribers receive only the state info, not
		/// the animator or the layer index.
		/// </summary>
		public delegate void StateEnter(AnimatorStateInfo stateInfo);
		public StateEnter stateEnter;
		public StateEnter stateExit;
		public StateEnter stateUpdate;

		// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// An unassigned delegate is skipped, so subscribers may attach to any subset of the
			// hooks; assigning with = replaces earlier subscribers while += chains them.
			if( stateEnter != null ) {
				stateEnter(stateInfo);
			}
		}

		// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if( stateExit != null ) {
				stateExit(stateInfo);
			}
		}

		// OnStateMachineEnter is called when entering a statemachine via its Entry Node
		override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
			
		}

		// OnStateMachineExit is called when exiting a statemachine via its Exit Node
		override public void OnStateMachineExit(Animator animator, int stateMachinePathHash) {
			
		}

		// OnStateMove is called right after Animator.OnAnimatorMove(). Code that processes and affects root motion should be implemented here
		override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			
		}

		// OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit
		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if( stateUpdate != null ) {
				stateUpdate(stateInfo);
			}
		}

		// OnStateIK is called right after Animator.OnAnimatorIK(). Code that sets up animation IK (inverse kinematics) should be implemented here.
		override public void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			
		}
	}
}
