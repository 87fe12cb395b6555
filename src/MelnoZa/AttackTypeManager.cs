/*
 * Stores per-attack settings for a character and resolves an attack's offset into a position.
 * GetAttackPosition finds the first entry whose attackIndex matches, which is not a list position.
 * If none matches it logs an error and returns Vector3.zero; otherwise it returns the offset as
 * stored or converted to world space.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelnoZa
{
    public class AttackTypeManager : MonoBehaviour
    {
        [System.Serializable]
        public class AttackData
        {
            public int attackIndex;
            public Vector3 attackPoint;
            public bool isLongDistance;
            public Transform playBone;
            public GameObject playParticle;
        }

        public List<AttackData> attackDataList = new List<AttackData>();

        public Vector3 GetAttackPosition(int index, bool isWorld)
        {
            var attackData = GetAttackData(index);
            if (attackData == null)
            {
                // 攻撃タイプがないとき
                Debug.LogError(string.Format("AttackDataList[{0}] : out of range!!", index));
                return Vector3.zero;
            }

            if (isWorld)
            {
                var worldPoint = transform.position;
                // Scale is ignored: at the origin with a 90-degree yaw, attackPoint (0,0,1)
                // becomes (1,0,0).
                worldPoint += transform.rotation * attackData.attackPoint;
                return worldPoint;
            }
            return attackData.attackPoint;
        }

        private AttackData GetAttackData(int index)
        {
            return attackDataList.Find(data => data.attackIndex == index);
        }
    }
}
