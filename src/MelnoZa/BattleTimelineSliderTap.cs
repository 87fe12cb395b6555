/*
 * Connects a tap on a timeline indicator to a callback, passing the stored timeline number.
 * SetTapAction sets both the callback and the number. SetPlayerTapAction changes only the number
 * and keeps any callback set earlier. SetActiveStatus passes the same number to uiManager.
 */
using UnityEngine;

namespace MelnoZa {
  /// <summary>
  /// 味方プレイヤーのタイムラインインジケータータップ時の挙動
  /// </summary>
  public class BattleTimelineSliderTap : MonoBehaviour {
    public newBattleUIManager uiManager;
    // 対象キャラのタイムライン番号
    int timelineId = 0;

    private System.Action<int> tapSelect = null;

    /// <summary>
    /// プレイヤー用タップアクションの初期設定
    /// </summary>
    public void SetPlayerTapAction(int timelineId) {
      this.timelineId = timelineId;
    }

    /// <summary>
    /// タップアクションの設定
    /// </summary>
    /// <param name="action"></param>
    public void SetTapAction(System.Action<int> action, int timelineId) {
      tapSelect = action;
      this.timelineId = timelineId;
    }

    /// <summary>
    /// タップした時に呼び出される処理
    /// </summary>
    public void OnTap() {
      // With no callback set, a tap does nothing.
      if (tapSelect != null) {
        tapSelect(timelineId);
      }
    }

    public void SetActiveStatus() {
      uiManager.ActivePartyStatusFilter(timelineId);
    }

  }
}
