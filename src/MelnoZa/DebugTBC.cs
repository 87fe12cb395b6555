/*
 * Plays a stored battle in a test scene by driving the TBCExchangeManager found there. Awake
 * decides whether the run is active. Start starts the battle on a copy of the stored data,
 * optionally from a recovery point, and loads the experience master. The wave callbacks then feed
 * the next stored wave or request the result, with waveCount as the cursor into the stored wave
 * list. OnBattleEnd clears everything and calls Start again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ELMERIA.Util;
using Audio;
using AW_MasterManager;
using AW_API_PostCreate;
using AW_SaveLoadManager;
using QuavoVio;

namespace MelnoZa
{
	public class DebugTBC : MonoBehaviour 
	{
		[HideInInspector]
		public TBCExchangeManager tbcExchangeManager = null;

		[SerializeField]
		public BattleData debugBattleData = null;
		[SerializeField]
		public ExchangeDebugWaveData debugWaveData = null;
		[SerializeField]
		public SimpleAudioPlayer audioTemp = null;

		[SerializeField]
		public BattleExchangeResultData resultData = null;

		[SerializeField]
		public bool debugStart = true;

		[SerializeField]
		public bool isRecoverData = false;
		[SerializeField]
		public ExchangeRecoveryData recoverData = null;

		private DeltaTimer debugTimer = new DeltaTimer();

		BattleData playDebugData = null;
		int maxWaveCount = 0;
		int waveCount = 0;

		bool isDebugStart = false;

		void Awake()
		{
			if(debugStart)
			{
				// APIManager may switch debugStart off through the ref argument; the object then
				// destroys itself below.
				APIManager.Instance.NoDebugTBC(ref debugStart);
			}

			if(debugStart)
			{
				// The run only starts when no audio player exists yet; otherwise the object stays
				// but Start returns at once.
				if(SimpleAudioPlayer.Instance == null)
				{
					isDebugStart = true;
				}
				else
				{
					isDebugStart = false;
				}
			}
			else{
				Destroy(gameObject);
				return;
			}

			if(SimpleAudioPlayer.Instance == null)
			{
				SimpleAudioPlayer.Instance = Instantiate(audioTemp);
			}
		}

		// Use this for initialization
		void Start()
		{
			if(!isDebugStart)
			{
				return;
			}
			GameObject obj = GameObject.Find ( "TBCExchangeManager");
			if(obj != null)
			{
				maxWaveCount = debugBattleData.exchangeData.questData.maxWave;
				tbcExchangeManager = obj.GetComponent<TBCExchangeManager>();

				// The battle runs on a clone, which OnBattleEnd destroys, so the assigned asset is
				// not played directly.
				playDebugData = Instantiate(debugBattleData);
				bool result = false;
				if(isRecoverData)
				{
					// The stored wave count is used as one-based: a stored 3 starts with
					// battleWaveData[2], and waveCount becomes 3 for the following wave.
					waveCount = recoverData.stageRecovery.waveCount - 1;
					playDebugData.exchangeData.battleWave = debugWaveData.battleWaveData[waveCount];
					waveCount++;

					result = tbcExchangeManager.DoBattleStart(playDebugData.exchangeData,OnWaveEnd,OnBattleEnd,OnFriendRequest,recoverData);
				}
				else
				{
					result = tbcExchangeManager.DoBattleStart(playDebugData.exchangeData,OnWaveEnd,OnBattleEnd,OnFriendRequest,null);
				}

				if(!result)
				{
					return;
				}

				APIManager.Instance.init(false);
				Dictionary<string, string> param;
				int apiId = 0;
				// The experience master is requested from the server only when it is not cached
				// locally; apiId stays 0 when nothing was queued.
				if(!MasterManager.Instanse.loadLocal(SaveLoadManager.saveList.MST_EXPERIENCE))
				{
					param = PostCreate.PostUserCommon(233, string.Empty);
					apiId = APIManager.Instance.CallStack(APIDefine.API_IDS.MST_EXPERIENCE, param, null);
				}
				else
				{
					Debug.Log("ExpMaster: Load from Cache!");
				}

				if(APIManager.Instance.stackCount > 0)
				{
					APIManager.Instance.CallRun(null, true, true);
					// Spins until the queued call reports finished, so Start does not return
					// before the experience data is handled.
					while(!APIManager.Instance.isFinish())
					{
					}

					if(APIManager.Instance.isErr(apiId) == 0)
					{
						Dictionary<string, object> data = APIManager.Instance.getData(apiId);
						MasterManager.Instanse.initExp(data);
					}
				}
			}
		}
		
		// Update is called once per frame
		void Update()
		{
		}

		//ウェーブが終了する処理をコールバック
		public void OnWaveEnd(ExchangeCallData callData)
		{
			StartCoroutine(OnWaveEndWait(callData));
		}

		public IEnumerator OnWaveEndWait(ExchangeCallData callData)
		{
			yield return null;

			if(callData.calltype == ExchangeCallData.CallType.Wave)
			{
				// Replaced at every wave end, so a replay with isRecoverData set resumes from the
				// last recorded wave.
				recoverData = new ExchangeRecoveryData();
				recoverData.Load(callData.returnInfomationBlob);
				// Example with maxWave 3 from a fresh start: the first two wave ends send waves 0
				// and 1, and at the third, 3 <= 2+1 requests the result.
				if(maxWaveCount <= waveCount + 1)
				{
					tbcExchangeManager.DoResult(resultData);
				}
				else
				{
					if(debugWaveData.battleWaveData.Count > waveCount)
					{
						tbcExchangeManager.DoNextWave(debugWaveData.battleWaveData[waveCount]);
					}
					else
					{
						// When the stored list is shorter than the wave cursor, the next wave is
						// sent as null.
						tbcExchangeManager.DoNextWave(null);
					}

					waveCount++;
				}
			}
			else if(callData.calltype == ExchangeCallData.CallType.ResultWin)
			{
				tbcExchangeManager.DoResult(resultData);
			}
			else if(callData.calltype == ExchangeCallData.CallType.ResultLose)
			{
				tbcExchangeManager.DoResult(resultData);
			}
			else
			{
				tbcExchangeManager.DoContinue(false);
			}
		}

		public void OnFriendRequest()
		{
			BattleExchangeFriendResultData result = new BattleExchangeFriendResultData();
			result.errorType = BattleExchangeFriendResultData.ErrorType.Success;
			tbcExchangeManager.DoFriendResult(result);
		}

		public void OnBattleEnd()
		{
			Debug.Log ("Battle Finish!!!");
			// The manager is cleared and the clone destroyed before the cursor is rewound and
			// Start replays the battle.
			tbcExchangeManager.RemoveAll();
			Destroy(playDebugData.gameObject);
			waveCount = 0;
			Start();
		}
	}
}
