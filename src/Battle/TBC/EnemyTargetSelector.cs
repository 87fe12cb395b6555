/*
 * Turns a mouse click in the battle view into a new enemy target. OnMouseDown ignores the click
 * while EnemyTarget has locked changes, while its selection animation runs, or when the scene is
 * not waiting. Otherwise it casts a ray from the active camera and retargets to a living enemy
 * that the ray hits.
 */
using UnityEngine;
using Battle;
using MelnoZa;
using NewUILayout.Battle;

namespace Battle.TBC
{
    public class EnemyTargetSelector : MonoBehaviour
    {
        public LayerMask pointerLayerMask;

        public BattleScene battleScene;
        public Battle.TBC.EnemyTarget enemyTarget;

        bool isChangeLock = false;
        bool isSelecting = false;

        public void SetChangeLock(bool isChangeLock)
        {
            this.isChangeLock = isChangeLock;
        }

        public void SetSelecting(bool isSelecting)
        {
            this.isSelecting = isSelecting;
        }

        public void OnMouseDown()
        {
            if (this.isChangeLock == true)
            {
                return;
            }

            if (this.isSelecting == true)
            {
                return;
            }

            if (!battleScene.IsWait())
            {
                return;
            }


            var screenPos = new Vector3();
            screenPos.x = Input.mousePosition.x;
            screenPos.y = Input.mousePosition.y;
            screenPos.z = 0;

            Ray ray = battleScene.GetActiveCamera().camera.ScreenPointToRay(screenPos);
            Debug.DrawRay(ray.origin, ray.direction * 100, Color.green, 100.0f);

            // The ray is 100 units long and filtered by pointerLayerMask, and RaycastAll returns
            // its hits unsorted.
            var hits = Physics.RaycastAll(ray, 100, pointerLayerMask);
            foreach (var hit in hits)
            {
                // The hit collider sits two levels below the object that carries the
                // BattleCharacter.
                var state = hit.collider.transform.parent.parent.GetComponent<BattleCharacter>();

                if (state.HP > 0 && state.enemy)
                {
                    var tmpTarget = battleScene.GetTarget();
                    // A hit whose timelineId matches the current target is skipped, so clicking
                    // the same enemy again does not restart the animation.
                    if (tmpTarget != null && tmpTarget.Chara.timelineId == state.timelineId )
                    {
                        continue;
                    }

                    // Every qualifying hit retargets, so when the ray crosses several enemies the
                    // last one processed wins.
                    this.enemyTarget.SetTarget();

                    battleScene.SetTarget(state.GetParentActor());
                }
            }
        }
    }
}
