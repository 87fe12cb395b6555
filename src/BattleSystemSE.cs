/*
 * Shares one scene component that plays the seOk clip at full volume through SimpleAudioPlayer.
 */
using UnityEngine;
using Audio;
public class BattleSystemSE : MonoBehaviour {
  private static BattleSystemSE instance;

  public AudioClip seOk;


  public static BattleSystemSE Instance {
    get {
      // The scene search runs only while nothing is cached, or after the cached object was
      // destroyed.
      if (instance == null) {
        instance = FindObjectOfType<BattleSystemSE>();
      }
      return instance;
    }
  }

  public void PlayOneshotOK() {
	SimpleAudioPlayer.Instance.PlaySeOneShot(seOk, 1.0f);
  }
}
