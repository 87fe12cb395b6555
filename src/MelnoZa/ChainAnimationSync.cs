using UnityEngine;


namespace MelnoZa {
  /// <summary>
  /// 連携カットインのステートマシーン
  /// </summary>
  public class ChainAnimationSync : StateMachineBehaviour {

    /// <summary>
    /// ステート開始時
    /// </summary>
    /// <param name="animator"></param>
    /// <param name="stateInfo"></param>
    /// <param name="layerIndex"></param>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    }


    /// <summary>
    /// ステート終了時
    /// </summary>
    /// <param name="animator"></param>
    /// <param name="stateInfo"></param>
    /// <param name="layerIndex"></param> 
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
      var script = animator.transform.parent.parent.GetComponent<ChainAnimation>();
      script.OnEnd();
    }
  }
}
