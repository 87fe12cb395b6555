/*
 * Starts each battle cutscene and routes its completion back to the battle scene. Awake
 * deactivates all six cutscene objects. Each Play method records the type, activates one cutscene
 * and passes it the camera, the battle scene and OnCutsceneEnd. OnCutsceneEnd branches on the type
 * that finished: wave end saves the camera pose and invokes the battle scene's next-wave action,
 * win and lose call their own handlers, and every other type resumes battle actions.
 */
using System;
using UnityEngine;

namespace MelnoZa
{
	public class CutsceneManager : MonoBehaviour
	{
		public enum Type
		{
			Entry,
			NextWave,
			BossBattle,
			BattleWin,
			BattleLose,
			WaveEnd
		}

		[Header("- setting inspecter")]
		public BattleScene battleScene;

		public newBattleUIManager uiManager;

		[Header("- cut scene")]
		public CutsceneEntry entryScene;

		public CutsceneNextWave nextWaveScene;

		public CutsceneBossBattle bossBattleScene;

		public CutsceneBattleWin bossBattleWin;

		public CutsceneBattleLose bossBattleLose;

		public CutsceneWaveEnd waveEndScene;

		/// <summary>
		/// Camera pose captured when the wave-end cutscene finishes and passed to the next-wave
		/// cutscene. It is set only in OnCutsceneEnd, so until a wave end occurs it holds default
		/// values (zero vector, all-zero quaternion).
		/// </summary>
		private Vector3 tempWaveEndPos;

		private Quaternion tempWaveEndRotation;

		/// <summary>
		/// Set by each Play method; OnCutsceneEnd branches on the type the cutscene passes back
		/// instead.
		/// </summary>
		private Type playType;

		private void Awake()
		{
			entryScene.gameObject.SetActive(value: false);
			nextWaveScene.gameObject.SetActive(value: false);
			bossBattleScene.gameObject.SetActive(value: false);
			bossBattleWin.gameObject.SetActive(value: false);
			bossBattleLose.gameObject.SetActive(value: false);
			waveEndScene.gameObject.SetActive(value: false);
		}

		public void PlayEntry(Camera targetCamera, Type type)
		{
			playType = type;
			entryScene.gameObject.SetActive(value: true);
			// Activating the object before Play means its animator is running when the trigger is
			// set.
			entryScene.Play(targetCamera, battleScene, OnCutsceneEnd);
		}

		public void PlayNextWave(Camera targetCamera, Type type, bool isLastWave)
		{
			playType = type;
			nextWaveScene.gameObject.SetActive(value: true);
			nextWaveScene.Play(targetCamera, battleScene, OnCutsceneEnd, isLastWave, tempWaveEndPos, tempWaveEndRotation);
		}

		public void PlayBossBattle(Camera targetCamera, Type type, bool isShort)
		{
			playType = type;
			bossBattleScene.gameObject.SetActive(value: true);
			bossBattleScene.Play(targetCamera, battleScene, OnCutsceneEnd, isShort);
		}

		public void PlayBattleWin(Camera targetCamera, Type type, bool isShort)
		{
			playType = type;
			bossBattleWin.gameObject.SetActive(value: true);
			bossBattleWin.Play(targetCamera, battleScene, OnCutsceneEnd, isShort);
		}

		public void PlayBattleLose(Camera targetCamera, Type type, bool isShort)
		{
			playType = type;
			bossBattleLose.gameObject.SetActive(value: true);
			bossBattleLose.Play(targetCamera, battleScene, OnCutsceneEnd, isShort);
		}

		public void PlayWaveEnd(Camera targetCamera, Type type, NextWaveAction nextWaveAction)
		{
			playType = type;
			waveEndScene.gameObject.SetActive(value: true);
			waveEndScene.Play(targetCamera, battleScene, OnCutsceneEnd, nextWaveAction);
		}

		public void OnCutsceneEnd(Type type)
		{
			if (type == Type.WaveEnd)
			{
				// The pose is stored before nextWaveAction runs, so a next-wave cutscene started
				// from inside that action already sees it.
				tempWaveEndPos = waveEndScene.cameraTemp.position;
				tempWaveEndRotation = waveEndScene.cameraTemp.rotation;
				battleScene.nextWaveAction(null);
			}
			else if (type == Type.BattleWin)
			{
				battleScene.OnWinCutsceneEnd();
			}
			else if (type == Type.BattleLose)
			{
				battleScene.OnLoseCutsceneEnd();
			}
			else
			{
				// Entry, NextWave and BossBattle all reach this branch; only BossBattle also stops
				// the boss-appeared display.
				if (type == Type.BossBattle)
				{
					uiManager.StopBossAppeared();
				}
				battleScene.ActionStart(BattleScene.ActionType.Battle, null);
			}
		}
	}
}
