using System;
using System.Collections.Generic;
using MelnoZa;
using UnityEngine;

namespace Tutorial.Battle
{
    /// <summary>
    /// Runs the tutorial battle that its scene holds, as DebugTBC runs a stored one, but against no
    /// server: PlayTutorial starts the scene's battle data on its TBCExchangeManager, each wave end
    /// is answered with the next stored wave, the battle's end with no result, and the battle's end calls the
    /// boot's callback. While it exists (Instance is not null) the battle runs in tutorial mode:
    /// the battle code hands it the scene, the party and each wave's enemies, and reports each
    /// command the player carried out and each wave's end through ScriptAction, which it keeps as
    /// the script's last step. A scene without battle data ends the tutorial battle at once.
    /// Its script frees the commands of each step on the battle's command buttons with their arrows:
    /// when each wave is set up, after a wave change and when the player carried out the step's command.
    /// </summary>
    public class TutorialStartup : MonoBehaviour
    {
        public enum EndActionType
        {
            Command,
            Wave,
        }

        public static TutorialStartup Instance { get; private set; }

        public TBCExchangeManager exchangeManager;
        public BattleData battleData;
        public ExchangeDebugWaveData waveData;
        public TutorialScript script = new TutorialScript();

        private Action onEnd;
        private int waveCount;

        private BattleScene battleScene;
        private List<CharaActor> party = new List<CharaActor>();
        private List<CharaActor> waveEnemy = new List<CharaActor>();

        public EndActionType LastEndAction { get; private set; }
        public TutorialScript.ActionId LastAction { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void PlayTutorial(Action onEnd)
        {
            this.onEnd = onEnd;
            waveCount = 0;
            if (exchangeManager == null)
            {
                exchangeManager = FindObjectOfType<TBCExchangeManager>();
            }
            if (exchangeManager == null || battleData == null
                || !exchangeManager.DoBattleStart(battleData.exchangeData, OnWaveEnd, OnBattleEnd, null))
            {
                OnBattleEnd();
            }
        }

        public void SetBattleScene(BattleScene battleScene)
        {
            this.battleScene = battleScene;
        }

        public void SetParty(List<CharaActor> party)
        {
            this.party = party;
        }

        public void SetWaveEnemy(List<CharaActor> waveEnemy)
        {
            this.waveEnemy = waveEnemy;
            Attach();
        }

        private void Attach()
        {
            if (battleScene != null)
            {
                battleScene.uiManager.TutorialAttachi(script.FreeCommands(), script.Arrows());
            }
        }

        public void ScriptAction(EndActionType endActionType, TutorialScript.ActionId actionId)
        {
            LastEndAction = endActionType;
            LastAction = actionId;
            if (endActionType == EndActionType.Wave || script.Done(actionId))
            {
                Attach();
            }
        }

        private void OnWaveEnd(ExchangeCallData callData)
        {
            if (callData.calltype == ExchangeCallData.CallType.WaveEnd)
            {
                waveCount++;
                if (waveData != null && waveCount < waveData.battleWaveData.Count)
                {
                    exchangeManager.DoNextWave(waveData.battleWaveData[waveCount]);
                    return;
                }
            }
            else if (callData.calltype == ExchangeCallData.CallType.Continue)
            {
                exchangeManager.DoContinue(false);
                return;
            }
            // The tutorial plays no result: it has no masters yet (they come with the main game's download).
            OnBattleEnd();
        }

        private void OnBattleEnd()
        {
            Action action = onEnd;
            onEnd = null;
            if (action != null)
            {
                action();
            }
        }
    }
}
