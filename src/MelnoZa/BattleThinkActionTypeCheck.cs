/*
 * Picks which opposing actor a character attacks next. Candidates are first narrowed to the actors
 * whose hate value equals the highest hate among living actors. The character's action type then
 * picks among the living candidates by lowest or highest HP or SP, by attribute, by the attribute
 * returned for its own attribute, or at random. When that rule yields nothing, the choice falls
 * back to a random living candidate. Null comes back only when no living candidate exists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelnoZa {
  /// <summary>
  /// 　行動種別の次に狙う対象を解決する
  /// </summary>
  public class BattleThinkActionTypeCheck {
    public enum ThinkId {
      None,
      AllRandom,
      HPMin,
      HPMax,
      AttBalance,
      AttAttack,
      AttDefence,
      AttTechnical,
      AttSupport,
      AttJamming,
      WeakTarget,
      SPMax,
      SPMin,
    }

    /// <summary>
    /// 次に殴りにいく相手を決定する
    /// デフォルト行動種別で考慮していないものは、ランダム
    /// </summary>
    public static CharaActor GetTarget(CharaActor self, List<CharaActor> myEnemyList) {
      // Negative action type settings are clamped to 0, which is None and means random. A value
      // past the last ThinkId matches no case in the switch, so it also ends in the random
      // fallback.
      ThinkId actionTypeId = (ThinkId)Mathf.Max(0, self.Chara.ActionTypeSet);
      return GetTarget(actionTypeId, self, myEnemyList);
    }

    /// <summary>
    /// 次に殴りにいく相手を決定する
    /// </summary>
    public static CharaActor GetTarget(ThinkId actionTypeId, CharaActor self, List<CharaActor> myEnemyList) {
      CharaActor targetActor = null;
      // Dead actors are skipped here, so only living actors can set the maximum, which starts at
      // 0.
      int maxHate = 0;
      foreach (var at in myEnemyList) {
        if (at.Chara.HP <= 0.0f) {
          continue;
        }
        maxHate = Mathf.Max(maxHate, at.Chara.HateValue);
      }
      List<CharaActor> hateTargetList = new List<CharaActor>();
      // This list is not filtered by HP, so a dead actor whose hate equals the maximum is
      // included; every selector below skips dead actors itself. Example: living hates 2, 5 and 5
      // give a maxHate of 5 and a two-actor list.
      foreach (var at in myEnemyList) {
        if (at.Chara.HateValue == maxHate) {
          hateTargetList.Add(at);
        }
      }


      // The loop runs at most twice. A failed rule sets AllRandom, and that case returns directly,
      // even when RandomTarget finds nobody.
      while (true) {
        // ヘイト値を参照しない行動種別のときは、常にフルランダム
        switch (actionTypeId) {
          case ThinkId.None:
          case ThinkId.AllRandom: {
              return RandomTarget(hateTargetList);
            }
          case ThinkId.HPMin: {
              targetActor = MinHpTarget(hateTargetList);
              break;
            }
          case ThinkId.HPMax: {
              targetActor = MaxHpTarget(hateTargetList);
              break;
            }
          case ThinkId.AttBalance: {
              targetActor = AttributeTarget(GameUtils.AttributeType.Balance, hateTargetList);
              break;
            }
          case ThinkId.AttAttack: {
              targetActor = AttributeTarget(GameUtils.AttributeType.Attack, hateTargetList);
              break;
            }
          case ThinkId.AttDefence: {
              targetActor = AttributeTarget(GameUtils.AttributeType.Defence, hateTargetList);
              break;
            }
          case ThinkId.AttTechnical: {
              targetActor = AttributeTarget(GameUtils.AttributeType.Technical, hateTargetList);
              break;
            }
          case ThinkId.AttSupport: {
              targetActor = AttributeTarget(GameUtils.AttributeType.Support, hateTargetList);
              break;
            }
          case ThinkId.AttJamming: {
              targetActor = AttributeTarget(GameUtils.AttributeType.Jamming, hateTargetList);
              break;
            }
          case ThinkId.WeakTarget: {
              // A weak attribute id of 0 or less leaves targetActor null, which sends the choice
              // to the random fallback.
              int attributeId = GameUtils.GetAttributeWeak(self.Chara.AttributeID);
              if (attributeId > 0) {
                targetActor = AttributeTarget((GameUtils.AttributeType)attributeId, hateTargetList);
              }
              break;
            }
          case ThinkId.SPMax: {
              targetActor = MaxSpTarget(hateTargetList);
              break;
            }
          case ThinkId.SPMin: {
              targetActor = MinSpTarget(hateTargetList);
              break;
            }
        }

        // ターゲットが見つかったらそいつを返す
        if (targetActor != null) {
          break;
        }

        // 見つからない場合はランダムで次に続く
        actionTypeId = ThinkId.AllRandom;
      }
      return targetActor;
    }


    /// <summary>
    /// ランダムターゲット
    /// </summary>
    /// <param name="myEnemyList"></param>
    static CharaActor RandomTarget(List<CharaActor> myEnemyList) {
      // Picks uniformly among living actors by drawing an index among them and walking the list to
      // the living actor at that index. Example: with three living actors, Random.Range(0, 3)
      // returns 1, so the first living actor is skipped and the second is returned.
      int aliveNum = 0;
      foreach (var at in myEnemyList) {
        if (at.Chara.HP > 0.0f) {
          aliveNum++;
        }
      }

      // The integer Range excludes its upper bound, so idx stays within the living count. With no
      // living actors idx is 0, the walk finds nothing, and null is returned.
      int idx = UnityEngine.Random.Range(0, aliveNum);
      foreach (var at in myEnemyList) {
        if (at.Chara.HP > 0.0f) {
          if (idx <= 0) {
            return at;
          }
          idx--;
        }
      }
      return null;
    }


    /// <summary>
    /// HPが最大の者
    /// </summary>
    static CharaActor MaxHpTarget(List<CharaActor> myEnemyList) {
      CharaActor target = null;
      foreach (var at in myEnemyList) {
        if (at.Chara.HP <= 0.0f) {
          continue;
        }
        // Ties replace the current pick on a coin flip, so tied actors are not equally likely.
        // With three actors tied at the top, the third wins half the time and the first two win a
        // quarter each.
        if (target == null) {
          target = at;
        } else if (target.Chara.HP < at.Chara.HP) {
          target = at;
        } else if (target.Chara.HP == at.Chara.HP && UnityEngine.Random.Range(0, 2) == 0) {
          target = at;
        }
      }
      return target;
    }


    /// <summary>
    /// HPが最小の者
    /// </summary>
    static CharaActor MinHpTarget(List<CharaActor> myEnemyList) {
      CharaActor target = null;
      foreach (var at in myEnemyList) {
        if (at.Chara.HP <= 0.0f) {
          continue;
        }
        // Same walk as MaxHpTarget with the comparison reversed, including the coin flip on ties.
        if (target == null) {
          target = at;
        } else if (target.Chara.HP > at.Chara.HP) {
          target = at;
        } else if (target.Chara.HP == at.Chara.HP && UnityEngine.Random.Range(0, 2) == 0) {
          target = at;
        }
      }
      return target;
    }

    /// <summary>
    /// 属性指定ターゲット
    /// </summary>
    /// <param name="attType"></param>
    static CharaActor AttributeTarget(GameUtils.AttributeType attType, List<CharaActor> myEnemyList) {
      // Counts living actors of the requested attribute, then picks one of them uniformly in the
      // same way as RandomTarget. When none match it returns null, so the caller falls back to
      // random.
      int aliveNum = 0;
      foreach (var at in myEnemyList) {
        if (at.Chara.HP > 0.0f && at.Chara.AttributeID == (int)attType) {
          aliveNum++;
        }
      }
      if (aliveNum == 0) {
        return null;
      }

      int idx = UnityEngine.Random.Range(0, aliveNum);
      foreach (var at in myEnemyList) {
        if (at.Chara.HP > 0.0f && at.Chara.AttributeID == (int)attType) {
          if (idx <= 0) {
            return at;
          }
          idx--;
        }
      }
      return null;
    }


    /// <summary>
    /// SPが最大の者
    /// </summary>
    static CharaActor MaxSpTarget(List<CharaActor> myEnemyList) {
      CharaActor target = null;
      foreach (var at in myEnemyList) {
        // Dead actors are skipped by HP even though the ranking is by SP. Ties use the same coin
        // flip as the HP selectors.
        if (at.Chara.HP <= 0.0f) {
          continue;
        }
        if (target == null) {
          target = at;
        } else if (target.Chara.SP < at.Chara.SP) {
          target = at;
        } else if (target.Chara.SP == at.Chara.SP && UnityEngine.Random.Range(0, 2) == 0) {
          target = at;
        }
      }
      return target;
    }


    /// <summary>
    /// SPが最小の者
    /// </summary>
    static CharaActor MinSpTarget(List<CharaActor> myEnemyList) {
      // Mirror of MaxSpTarget, keeping the living actor with the lowest SP.
      CharaActor target = null;
      foreach (var at in myEnemyList) {
        if (at.Chara.HP <= 0.0f) {
          continue;
        }
        if (target == null) {
          target = at;
        } else if (target.Chara.SP > at.Chara.SP) {
          target = at;
        } else if (target.Chara.SP == at.Chara.SP && UnityEngine.Random.Range(0, 2) == 0) {
          target = at;
        }
      }
      return target;
    }
  }
}
