/*
 * Lets an animation event on the animated object play the shared confirmation sound through
 * BattleSystemSE.Instance.
 */
using UnityEngine;

/// <summary>
/// この機能は、SPのアニメーションでSEを鳴らすために用います。
/// アニメーションをつけているオブジェクトに対して追加し、
/// リファレンスをアニメーションファイルに設定してください。
/// </summary>
public class BattleSystemSESupporter : MonoBehaviour {
  public void PlaySystemSeOneshotOk() {
    BattleSystemSE.Instance.PlayOneshotOK();
  }
}
