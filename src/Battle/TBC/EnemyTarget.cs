/*
 * Drives the enemy-target cursors in battle. Each frame it reads the current target, the active
 * character and the enemy list from battleScene, then either moves the single cursor onto the
 * chosen target or, in all-target mode, moves one cursor onto each living enemy.
 * PlaySkillSelectMode turns all-target mode on and locks target changes on both
 * enemyTargetSelector and the timeline. End collects the resulting targets and then calls
 * EndSkillSelectMode, which lifts those locks. SetTarget marks the selector and timeline as
 * selecting for a short cursor animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Battle;
using MelnoZa;
using NewUILayout.Battle;

namespace Battle.TBC
{
    public class EnemyTarget : MonoBehaviour
    {
        public EnemyTargetCursor targetImg;
        /// <summary>
        /// Update indexes this array by position in battleScene.GetEnemyList(), so it needs at
        /// least as many entries as the wave has enemies.
        /// </summary>
        public EnemyTargetCursor[] targetImgAll;
        public BattleScene battleScene;

        public Billboard billboard;

        public Transform weak;
        public Transform regist;

        public EnemyTargetSelector enemyTargetSelector;
		public TBCTimeline timeline;

        /// <summary>
        /// True only while WaitCursorAnimation is waiting.
        /// </summary>
        bool isSelecting = false;
        /// <summary>
        /// True while an all-target skill is being chosen; Update and End both branch on it.
        /// </summary>
        bool tempIsAll;

        public void PlaySkillSelectMode(bool isAll)
        {
            this.tempIsAll = isAll;
            // Passing isAll means clicks on enemies and timeline changes are ignored in all-target
            // mode, while single-target mode clears the lock.
            enemyTargetSelector.SetChangeLock(isAll);
			timeline.SetChangeLock(isAll);

            if (this.tempIsAll == true)
            {
                foreach (var data in targetImgAll)
                {
                    // Every cursor starts at the single cursor's spot, so when an enemy is within
                    // 10 units SetTargetCursor glides the cursor out from there instead of
                    // snapping it.
                    data.transform.position = this.targetImg.transform.position;
                }
            }
        }

        public List<CharaActor> End()
        {
            List<CharaActor> list = new List<CharaActor>();

            // In all-target mode the list holds each non-null enemy with HP above zero; otherwise
            // it holds exactly the current target, even if that is null.
            if(this.tempIsAll == true)
            {
                var waveEnemyList = battleScene.GetEnemyList();

                for(int i = 0 ; i < waveEnemyList.Count ; ++i)
                {
                    if (waveEnemyList[i] == null)
                        continue;

                    if (waveEnemyList[i].Chara.HP > 0)
                        list.Add(waveEnemyList[i]);
                }
            }
            else
            {
                list.Add(battleScene.GetTarget());
            }

            // End always resets the mode and the locks, so callers do not call EndSkillSelectMode
            // again.
            EndSkillSelectMode();

            return list;
        }

        public void EndSkillSelectMode()
        {
            this.tempIsAll = false;
            enemyTargetSelector.SetChangeLock(false);
			timeline.SetChangeLock(false);
        }

        // Use this for initialization
        void Start()
        {
            this.tempIsAll = false;
        }

        void Update()
        {
            // With no target every cursor is hidden and the rest of the frame is skipped.
            if(battleScene.GetTarget() == null)
            {
                this.targetImg.gameObject.SetActive(false);
                foreach (var data in targetImgAll)
                {
                    data.gameObject.SetActive(false);
                }
                return;
            }


            if (tempIsAll == true)
            {
                this.targetImg.gameObject.SetActive(false);

                var waveEnemyList = battleScene.GetEnemyList();

                for (int i = 0; i < waveEnemyList.Count; ++i)
                {
                    // Slots for null enemies are hidden here; a defeated enemy's cursor is hidden
                    // below, but only when there is an active character.
                    targetImgAll[i].gameObject.SetActive(waveEnemyList[i] != null);

                    BattleCharacter targetEnemyState = waveEnemyList[i] != null ? waveEnemyList[i].Chara : null;

                    if (targetEnemyState == null)
                        continue;

                    // Without an active character the cursors are neither moved nor re-tinted this
                    // frame.
                    if (battleScene.GetActiveChara() != null)
                    {
                        if (targetEnemyState.HP > 0)
                        {
                            var chara = battleScene.GetActiveChara().Chara;
                            this.SetTargetCursor(chara, targetEnemyState, targetImgAll[i]);
                        }
                        else
                        {
                            targetImgAll[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                foreach (var data in targetImgAll)
                {
                    data.gameObject.SetActive(false);
                }

                BattleCharacter targetEnemyState = battleScene.GetTarget().Chara;

                // The single cursor is switched on only while the scene is waiting; at other times
                // SetTargetCursor hides it.
                if (battleScene.IsWait() == true)
                {
                    targetImg.gameObject.SetActive(targetEnemyState != null);
                }

                if (targetEnemyState == null)
                    return;

                if (battleScene.GetActiveChara() != null)
                {
                    var chara = battleScene.GetActiveChara().Chara;
                    this.SetTargetCursor(chara, targetEnemyState, targetImg);
                }
            }
        }

        void SetTargetCursor(BattleCharacter chara, BattleCharacter target, EnemyTargetCursor enemyTargetCursor)
        {
            // Callers pass a non-null target, since target is dereferenced on the next lines.
            enemyTargetCursor.gameObject.SetActive(target != null);

            // The tint comes from how the active character's attribute compares with the target's
            // attribute.
            enemyTargetCursor.SetWeak(GameUtils.IsAttributeWeak(chara.AttributeID, target.AttributeID));

            var targetPosition = target.transform.position + new Vector3(0, 1, 0);

            // Example: a cursor 12 units from the target snaps to the target's position without
            // the 1-unit lift, while one 3 units away covers 20*deltaTime of the gap each frame,
            // about a third at 60 fps.
            if (Vector3.Distance(targetPosition, enemyTargetCursor.transform.position) > 10)
            {
                enemyTargetCursor.transform.position = target.transform.position;
            }
            else
            {
                enemyTargetCursor.transform.position = Vector3.Lerp(
                  enemyTargetCursor.transform.position,
                  targetPosition
                  , 1 * 20 * Time.deltaTime);
            }

            // Turns the sprite toward the active camera so it stays readable from any angle.
            enemyTargetCursor.transform.LookAt( battleScene.GetActiveCamera().camera.transform.position, Vector3.up);


            // The cursor is still positioned before it is hidden outside the wait phase, so it is
            // already near the target when waiting resumes.
            if (battleScene.IsWait() == false)
            {
                enemyTargetCursor.gameObject.SetActive(false);
            }
        }

        public void SetTarget()
        {
            // For 0.4 seconds enemyTargetSelector ignores clicks.
            StartCoroutine(WaitCursorAnimation(0.4f));
        }

        IEnumerator WaitCursorAnimation(float time)
        {
            isSelecting = true;
            enemyTargetSelector.SetSelecting(true);
            timeline.SetSelecting(true);
            yield return new WaitForSeconds(time);
            timeline.SetSelecting(false);
            enemyTargetSelector.SetSelecting(false);

            // The tutorial hears that a target command finished only if a tutorial instance
            // exists.
            if (Tutorial.Battle.TutorialStartup.Instance != null)
                Tutorial.Battle.TutorialStartup.Instance.ScriptAction(Tutorial.Battle.TutorialStartup.EndActionType.Command, Tutorial.Battle.TutorialScript.ActionId.Target);

            isSelecting = false;
        }
    }
}
