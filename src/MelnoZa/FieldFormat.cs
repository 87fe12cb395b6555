/*
 * Lays out battle slots for player and enemy characters. It clones a base object once per
 * character into a centred row under each side's parent. CheckFormat then gives each character its
 * slot and camera targets, pushes the enemy row back by the largest enemy distance offset, and
 * records the look-at points for both sides. Awake must run before CheckFormat, because the enemy
 * row is always placed relative to the local position cached there. SetWaveRotation turns this
 * object for each wave, and the GetLookat methods return the points saved by the last CheckFormat
 * or SetFixedPosition call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelnoZa
{
    public class FieldFormat : MonoBehaviour
    {
        [Header("- Field Parent")]
        public Transform playerPositionParent;
        [Header("- Character distance")]
        [Range(1, 5)] public float playerPositionDistance = 1.5f;
        public Transform enemyPositionParent;
        [Range(1, 5)] public float enemyPositionDistance = 1.7f;
        /// <summary>
        /// Base gap along local z between the enemy row's cached position and where CheckFormat
        /// places it, before the enemies' own offsets are added.
        /// </summary>
        [Range(3, 10)] public float baseEemyPlayerDistance = 5;
        [Range(-90, 90)] public float waveYRotate = 90;
        [Header("- Instance base objects")]
        public Transform instancePlayerBase;
        public Transform instanceEnemyBase;

        private Vector3 tempPlayerPositionParent;
        /// <summary>
        /// Cached in Awake so that CheckFormat offsets the enemy row from this fixed start every
        /// time, instead of adding to the previous call's shift.
        /// </summary>
        private Vector3 tempEnemyPositionParent;
        private Vector3 lookAtWaveEnemy;
        private Vector3 lookAtPlayer;
        /// <summary>
        /// Holds one cloned player slot and the camera target children found under it by name; any
        /// of them is null if the base object lacks that child.
        /// </summary>
        public class PlayerFieldData
        {
            public Transform createTarget;
            public Transform rightCameraTarget;
            public Transform leftCameraTarget;
            public Transform extensionCameraTarget;
            public PlayerFieldData() { }
            public PlayerFieldData(Transform createTarget)
            {
                Set(createTarget);
            }
            public void Set(Transform createTarget)
            {
                this.createTarget = createTarget;
                leftCameraTarget = this.createTarget.FindChild("CameraLeft");
                rightCameraTarget = this.createTarget.FindChild("CameraRight");
                extensionCameraTarget = this.createTarget.FindChild("CameraExtension");
            }
            /// <summary>
            /// Destroying the slot's GameObject also takes the camera target children under it.
            /// </summary>
            public void Remove()
            {
                rightCameraTarget = null;
                leftCameraTarget = null;
                Destroy(createTarget.gameObject);
                createTarget = null;
            }
        }

        public class EnemyFieldData
        {
            public Transform createTarget;
            public EnemyFieldData() { }
            public EnemyFieldData(Transform createTarget)
            {
                Set(createTarget);
            }
            public void Set(Transform createTarget)
            {
                this.createTarget = createTarget;
            }
            public void Remove()
            {
                Destroy(createTarget.gameObject);
                createTarget = null;
            }
        }

        /// <summary>
        /// Index-aligned with the character lists passed to CheckFormat: slot i belongs to
        /// character i.
        /// </summary>
        private List<PlayerFieldData> playerPositionList = new List<PlayerFieldData>();
        private List<EnemyFieldData> enemyPositionList = new List<EnemyFieldData>();

        public void Awake()
        {
            tempPlayerPositionParent = playerPositionParent.localPosition;
            tempEnemyPositionParent = enemyPositionParent.localPosition;
        }

        public void CreatePlayerField(int playerCount)
        {
            // The predicate always returns true, so this destroys every old slot and empties the
            // list before the new row is built.
            playerPositionList.RemoveAll(data => { data.Remove(); return true; });
            // Left-most offset that centres the row on the parent. For 3 players 1.5 apart it is
            // -1.5, giving -1.5, 0 and 1.5; for one player it is 0.
            float defaultPositionX = -playerPositionDistance * (playerCount - 1) * 0.5f;

            for (int i = 0; i < playerCount; ++i)
            {
                var instance = GameObject.Instantiate(instancePlayerBase.gameObject);
                // Passing false keeps the base object's local pose, so the row offset is added to
                // the prefab's own local x.
                instance.transform.SetParent(playerPositionParent, false);
                Vector3 pos = instance.transform.localPosition;
                pos.x = pos.x + defaultPositionX + (i * playerPositionDistance);
                instance.transform.localPosition = pos;

                playerPositionList.Add(new PlayerFieldData(instance.transform));
            }
        }

        public void CreateEnemyField(int enemyCount)
        {
            enemyPositionList.RemoveAll(data => { data.Remove(); return true; });
            // Same centring as the player row: 4 enemies 1.7 apart run from -2.55 to 2.55.
            float defaultPositionX = -enemyPositionDistance * (enemyCount - 1) * 0.5f;
            for (int i = 0; i < enemyCount; ++i)
            {
                var instance = GameObject.Instantiate(instanceEnemyBase.gameObject);
                instance.transform.SetParent(enemyPositionParent, false);
                Vector3 pos = instance.transform.localPosition;
                pos.x = pos.x + defaultPositionX + (i * enemyPositionDistance);
                instance.transform.localPosition = pos;

                enemyPositionList.Add(new EnemyFieldData(instance.transform));
            }
        }

        /// <summary>
        /// Slots are rebuilt only when a side's slot count differs from its character count, so
        /// unchanged counts reuse them. enemyData must hold at least one character, because its
        /// first entry is read for the look-at point.
        /// </summary>
        public void CheckFormat(List<CharaActor> playerData, List<CharaActor> enemyData)
        {
            if (playerPositionList.Count != playerData.Count)
                CreatePlayerField(playerData.Count);

            if (enemyPositionList.Count != enemyData.Count)
                CreateEnemyField(enemyData.Count);

            // Characters at index count/2 and above get the right camera target and the rest get
            // the left one. With 4 players, indexes 0 and 1 go left and 2 and 3 go right; with 3
            // players, only index 0 goes left.
            int temp = playerData.Count / 2;
            for (int i = 0; i < playerData.Count; ++i)
            {
                playerData[i].FieldAttachment = playerPositionList[i].createTarget;
                playerData[i].CameraAttachment = i >= temp ? playerPositionList[i].rightCameraTarget : playerPositionList[i].leftCameraTarget;
                playerData[i].Chara.scriptTransform.CameraExtension = playerPositionList[i].extensionCameraTarget;
                // The camera base target is the character's own base position shifted by the
                // chosen camera target's local offset within the slot.
                playerData[i].Chara.scriptTransform.CameraBaseTarget.localPosition = playerData[i].Chara.scriptTransform.CameraBaseTargetPosition + playerData[i].CameraAttachment.localPosition;
            }

            // Starts below any expected offset, so the loop keeps the largest
            // PlayerEnemyDistanceOffset of all the enemies.
            float offset = -100;
            for (int i = 0; i < enemyData.Count; ++i)
            {
                enemyData[i].FieldAttachment = enemyPositionList[i].createTarget;
                offset = Mathf.Max(offset, enemyData[i].PlayerEnemyDistanceOffset);
            }
            Vector3 pos = tempEnemyPositionParent;
            // With baseEemyPlayerDistance 5 and enemy offsets 0.5 and 1.2, the row sits 6.2 beyond
            // the cached z.
            pos.z += baseEemyPlayerDistance + offset;
            enemyPositionParent.transform.localPosition = pos;

            lookAtPlayer = playerPositionParent.position;
            // Vector3.Min works per component, so the loop yields the smallest x, y and z over all
            // CameraLookAt local positions rather than one enemy's point.
            Vector3 enemyMinPositionX = enemyData[0].Chara.scriptTransform.CameraLookAt.localPosition;
            Vector3 enemyMinPositionZ = enemyData[0].Chara.scriptTransform.CameraLookAt.localPosition;
            for (int i = 1; i < enemyData.Count; ++i)
            {
                enemyMinPositionX = Vector3.Min(enemyMinPositionX, enemyData[i].Chara.scriptTransform.CameraLookAt.localPosition);
                enemyMinPositionZ = Vector3.Min(enemyMinPositionZ, enemyData[i].Chara.scriptTransform.CameraLookAt.localPosition);
            }
            // Half the sum of the two minimum vectors is added to the enemy parent's world
            // position, which already includes the z shift set above.
            lookAtWaveEnemy = enemyPositionParent.position + ((enemyMinPositionX + enemyMinPositionZ) * 0.5f);
        }

        public void SetWaveRotation(int waveCount)
        {
            // Wave 1 gives no rotation, wave 2 one waveYRotate step (90 by default), and wave 3
            // two steps.
            transform.rotation = Quaternion.Euler(new Vector3(0, waveYRotate * (waveCount - 1), 0));
        }

        /// <summary>
        /// Recomputes only the look-at points, as the end of CheckFormat does, without rebuilding
        /// slots or moving the enemy row.
        /// </summary>
        public void SetFixedPosition(List<CharaActor> playerData, List<CharaActor> enemyData)
        {
            lookAtPlayer = playerPositionParent.position;
            Vector3 enemyMinPositionX = enemyData[0].Chara.scriptTransform.CameraLookAt.localPosition;
            Vector3 enemyMinPositionZ = enemyData[0].Chara.scriptTransform.CameraLookAt.localPosition;
            for (int i = 1; i < enemyData.Count; ++i)
            {
                enemyMinPositionX = Vector3.Min(enemyMinPositionX, enemyData[i].Chara.scriptTransform.CameraLookAt.localPosition);
                enemyMinPositionZ = Vector3.Min(enemyMinPositionZ, enemyData[i].Chara.scriptTransform.CameraLookAt.localPosition);
            }
            lookAtWaveEnemy = enemyPositionParent.position + ((enemyMinPositionX + enemyMinPositionZ) * 0.5f);
        }

        public Vector3 GetLookatWaveEnemy() { return lookAtWaveEnemy; }
        public Vector3 GetLookatWaveEnemyYZero()
        {
            Vector3 pos = lookAtWaveEnemy;
            pos.y = 0;
            return pos;
        }
        public Vector3 GetLookatPlayer() { return lookAtPlayer; }
        public Vector3 GetEnemyLookatPlayer(Vector3 pos)
        {
            // Adds one unit along the forward axis of the rotation that CreateRotationAtPosition
            // builds from the enemy and player look-at points. Height is then dropped, so the
            // result lies on y = 0.
            Vector3 returnPos = pos + (ELMERIA.Util.Utility.In3D.CreateRotationAtPosition(lookAtWaveEnemy, lookAtPlayer) * Vector3.forward);
            returnPos.y = 0;
            return returnPos;
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
