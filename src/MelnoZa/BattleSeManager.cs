/*
 * Plays battle sound effects by looking up the clip that seList assigns to each SeType and passing
 * it to SimpleAudioPlayer. One-shot clips are fire and forget. Looping clips keep their
 * SimpleAudioSource in tempLoopSe, keyed by type, until StopSeLoop stops and removes it. The mute
 * flag only blocks new playback, so loops already running keep playing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Audio;

namespace MelnoZa {
  /// <summary>
  /// SEマネージャ
  /// </summary>
  public class BattleSeManager : MonoBehaviour {

    /// <summary>
    /// 再生するSE
    /// </summary>
    public enum SeType {
      TextAnimation,
      CommandButton,
      SpecialAttackTrigger,
      ChangeTarget,
      OpenMenu,
      ContiguousCutin,
      GuardMotion,
      OnDeath,
      DropItem,

      OnPartyEntry,
      OnNormalHit,
      OnWeakHit,
      OnRegistHit,
      EnableSpecialAttack,
      PlayEnhanced,
      PlayJam,

      OnBossEntry,
      NockbackTimeline,
      ContinueMenu,
      OnGuardHit,
      SpecialAttackCutin,
      ExpUp,
      LevelUp,
    }

    /// <summary>
    /// SE再生に必要なデータ
    /// </summary>
    [System.Serializable]
    public class SeData {
      public SeType type;
      public AudioClip clip;

      [Range(0.1f, 1f)]
      public float volumeScale = 1f;
    }

    /// <summary>
    /// SEタイプとクリップの紐付けリスト
    /// </summary>
    public List<SeData> seList = new List<SeData>();

    /// <summary>
    /// ミュート状況
    /// </summary>
    bool isMute = false;

    /// <summary>
    /// Holds at most one running loop per SeType. The presence of a key is what stops PlaySeLoop
    /// from starting a second loop of the same type.
    /// </summary>
    Dictionary<SeType, SimpleAudioSource> tempLoopSe = new Dictionary<SeType, SimpleAudioSource>();


    public void SetMute(bool trigger) {
      isMute = trigger;
    }

    public AudioClip GetSe(SeType seType) {
      // Find returns the first matching entry, so a duplicated type uses its earliest entry. A
      // type with no entry returns null without logging here.
      SeData data = seList.Find((_data) => _data.type == seType);
      if (data == null) {
        return null;
      }
      if (data.clip == null) {
        Debug.LogError("Play se clip is null: " + seType);
      }
      return data.clip;
    }

    void PlaySeOneshot(AudioClip clip) {
      // clip.name needs a non-null clip; the public overload checks this before calling.
      Debug.Log("Play se : " + clip.name);
      SimpleAudioPlayer.instance.PlaySeOneShot(clip);
    }

    /// <summary>
    /// 一度だけのSE再生
    /// </summary>
    public void PlaySeOneshot(SeType type) {
      if (isMute) {
        return;
      }
      AudioClip clip = GetSe(type);
      if (clip == null) {
        Debug.LogWarning("Play se is null: " + type);
        return;
      }

      PlaySeOneshot(clip);
    }

    /// <summary>
    /// SEのループ再生
    /// </summary>
    public void PlaySeLoop(SeType type) {
      if (isMute) {
        return;
      }
      AudioClip clip = GetSe(type);
      if (clip == null) {
        Debug.LogWarning("Play se is null: " + type);
        return;
      }

      // Calling again for a type that is already looping does nothing, so repeated calls do not
      // stack sources.
      if (!tempLoopSe.ContainsKey(type)) {
        SimpleAudioSource source = SimpleAudioPlayer.instance.PlaySeLoop(clip);
        tempLoopSe.Add(type, source);
      }
    }

    /// <summary>
    /// SEのループ停止
    /// </summary>
    public void StopSeLoop(SeType type) {
      if (tempLoopSe.ContainsKey(type) && tempLoopSe[type] != null) {
        // Any exception from Stop is swallowed, so the entry is still cleared and removed and the
        // type is free to loop again.
        try {
          tempLoopSe[type].Stop(true);
        } catch (System.Exception e) {
        }
        tempLoopSe[type] = null;
        tempLoopSe.Remove(type);
      }
    }
  }
}
