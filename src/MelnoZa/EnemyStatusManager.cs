/*
 * Creates and maintains floating status panels over enemies. CreateEnemyStatus discards the old
 * panels through Clear, then clones enemyStatusBase under each enemy's character transform at its
 * Status anchor, binds its HP bar to that character, and records it. VisibleEnemyStatus shows or
 * hides one panel, found by the actor's timelineId. Update turns each billboard toward the current
 * camera every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Battle;
using Battle.TBC;
using NewUILayout.Battle;

namespace MelnoZa
{
    public class EnemyStatusManager : MonoBehaviour
    {
        public GameObject enemyStatusBase;
        public NewCameraManager cameraManager;
        
        List<StatusData> createStatus = new List <StatusData>();

        public class StatusData
        {
            public GameObject obj;
            public Billboard billBoard;
            public HPBar hpBar;
            public CharaActor actor;
        }
        
        public void Clear()
        {
            // References are dropped and objects destroyed before the list is cleared, so no entry
            // outlives its panel.
            foreach(var status in createStatus)
            {
                status.billBoard = null;
                status.hpBar = null;
                GameObject.Destroy(status.obj);
                status.obj = null;
            }
            createStatus.Clear();
        }

        public void CreateEnemyStatus(List<CharaActor> waveEnemyList)
        {
        	Clear();

            foreach(var actor in waveEnemyList)
            {
                var obj = (GameObject)Instantiate(enemyStatusBase);
                obj.SetActive(true);

                // SetParent with false keeps local values, which lets the next lines place the
                // panel relative to the character.
                obj.transform.SetParent(actor.Chara.transform, false);

                //Bust -> Status
                obj.transform.localPosition = actor.Chara.scriptTransform.Status.localPosition;
                obj.transform.localRotation = actor.Chara.scriptTransform.Status.localRotation;

                var statusData = new StatusData();
                statusData.obj = obj;
                statusData.billBoard = obj.GetComponentInChildren<Battle.Billboard>();
                statusData.hpBar = obj.GetComponentInChildren<Battle.HPBar>();
                // The template must contain an HPBar and a Billboard among its children, since
                // both are used without a check.
                statusData.hpBar.SetBattleCharacter(actor.Chara);
                statusData.actor = actor;
                createStatus.Add(statusData);

            }
        }

        public void VisibleEnemyStatus(CharaActor actor, bool isVisible)
        {
            // Panels are matched by timelineId rather than by reference; the first match wins, and
            // an actor without a panel is ignored.
            var data = createStatus.Find(statusData => statusData.actor.Chara.timelineId == actor.Chara.timelineId);
            if (data != null)
            {
                data.obj.SetActive(isVisible);
            }
        }

        void Start()
        {

        }

        void Update()
        {
        	// createStatus is initialised on declaration, so in practice this returns only when
        	// cameraManager is unassigned.
        	if (createStatus == null || this.cameraManager == null)
        		return;

        	foreach (var data in createStatus)
        	{
                // The current camera is fetched for each panel on every frame.
                data.billBoard.UpdateCamera(this.cameraManager.GetCurrentCamera().camera);
			} 
        }
    }
}
