/*
 * Runs on an animator state and, when the state exits, reports its inspector-set clipId to the
 * CutsceneBase on the animator's object.
 */
using UnityEngine;

namespace MelnoZa
{
	public class CutsceneStateBehaviour : StateMachineBehaviour
	{
		public int clipId;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			CutsceneBase component = animator.GetComponent<CutsceneBase>();
			component.OnAnimationEnd(clipId);
		}
	}
}
