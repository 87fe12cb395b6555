/*
 * Runs an in-battle debug panel. Three toggles show or hide a log field, a menu field and the two
 * buttons that open them. Button handlers rewrite HP or SP for the current wave's enemies or for
 * the party. Each stat handler gets its list from exchangeManger's TBC manager and battle scene,
 * returns if the list is null, and skips null entries and characters whose HP is already zero or
 * below, so defeated characters stay defeated. Awake resolves the exchange manager, then starts
 * with the buttons visible and both fields closed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MelnoZa
{
	public class BattleDebugManager : MonoBehaviour
	{
		public TBCExchangeManager exchangeManger;

		public DebugLogField logField;

		public RectTransform menuField;

		public Button logButton;

		public Button menuButton;

		/// <summary>
		/// debugVisible controls whether the log and menu buttons are on screen; the two enable
		/// flags mirror the active state of the log and menu fields.
		/// </summary>
		private bool debugVisible;

		private bool debugLogEnable;

		private bool debugMenuEnable;

		/// <summary>
		/// Toggles from the stored flag rather than from the object's active state, so the flag
		/// must only be changed through ChangeLog to stay in step.
		/// </summary>
		public void OnDBLog()
		{
			ChangeLog(!debugLogEnable);
		}

		public void OnDBMenu()
		{
			ChangeMenu(!debugMenuEnable);
		}

		public void OnVisible()
		{
			ChangeVisible(!debugVisible);
		}

		private void ChangeLog(bool isDebugLogEnable)
		{
			debugLogEnable = isDebugLogEnable;
			logField.gameObject.SetActive(debugLogEnable);
		}

		private void ChangeMenu(bool isdebugMenuEnable)
		{
			debugMenuEnable = isdebugMenuEnable;
			menuField.gameObject.SetActive(debugMenuEnable);
		}

		/// <summary>
		/// Hiding closes both fields first, so turning visibility back on shows only the buttons
		/// and not a field that was open before. Showing leaves the fields as they were.
		/// </summary>
		private void ChangeVisible(bool isDebugVisible)
		{
			debugVisible = isDebugVisible;
			if (!debugVisible)
			{
				ChangeLog(debugVisible);
				ChangeMenu(debugVisible);
			}
			logButton.gameObject.SetActive(debugVisible);
			menuButton.gameObject.SetActive(debugVisible);
		}

		private void Awake()
		{
			// Falls back to a scene lookup by object name when the inspector field is empty; if no
			// object of that name exists, Find returns null and the chained GetComponent call
			// throws.
			if (exchangeManger == null)
			{
				exchangeManger = GameObject.Find("TBCExchangeManager").GetComponent<TBCExchangeManager>();
			}
			// Order matters: ChangeVisible(true) leaves the fields untouched, so the two calls
			// after it are what actually close them.
			ChangeVisible(isDebugVisible: true);
			ChangeLog(isDebugLogEnable: false);
			ChangeMenu(isdebugMenuEnable: false);
		}

		public void OnEnemyHP1()
		{
			List<CharaActor> waveEnemy = exchangeManger.GetTBCManager().battleScene.GetWaveEnemy();
			if (waveEnemy == null)
			{
				return;
			}
			foreach (CharaActor item in waveEnemy)
			{
				// The HP <= 0 filter keeps dead enemies dead; only living ones drop to 1.
				if (item == null || item.Chara == null || item.Chara.HP <= 0f)
				{
					continue;
				}
				item.Chara.HP = 1f;
			}
		}

		public void OnEnemyHP50P()
		{
			List<CharaActor> waveEnemy = exchangeManger.GetTBCManager().battleScene.GetWaveEnemy();
			if (waveEnemy == null)
			{
				return;
			}
			foreach (CharaActor item in waveEnemy)
			{
				if (item == null || item.Chara == null || item.Chara.HP <= 0f)
				{
					continue;
				}
				// Rounds half of MaxHP to the nearest whole value: MaxHP 101 gives 50.5 + 0.5 =
				// 51, truncated to 51; MaxHP 100 gives 50.
				item.Chara.HP = (int)(item.Chara.MaxHP * 0.5f + 0.5f);
			}
		}

		public void OnEnemyHP100P()
		{
			List<CharaActor> waveEnemy = exchangeManger.GetTBCManager().battleScene.GetWaveEnemy();
			if (waveEnemy == null)
			{
				return;
			}
			foreach (CharaActor item in waveEnemy)
			{
				if (item == null || item.Chara == null || item.Chara.HP <= 0f)
				{
					continue;
				}
				item.Chara.HP = item.Chara.MaxHP;
			}
		}

		public void OnEnemyHPA20()
		{
			List<CharaActor> waveEnemy = exchangeManger.GetTBCManager().battleScene.GetWaveEnemy();
			if (waveEnemy == null)
			{
				return;
			}
			foreach (CharaActor item in waveEnemy)
			{
				if (item == null || item.Chara == null || item.Chara.HP <= 0f)
				{
					continue;
				}
				// Adds a flat 20 rather than a fraction of MaxHP.
				item.Chara.HP += 20f;
			}
		}

		public void OnEnemySP0()
		{
			List<CharaActor> waveEnemy = exchangeManger.GetTBCManager().battleScene.GetWaveEnemy();
			if (waveEnemy == null)
			{
				return;
			}
			foreach (CharaActor item in waveEnemy)
			{
				if (item == null || item.Chara == null || item.Chara.HP <= 0f)
				{
					continue;
				}
				// Zeroing SP still skips characters at HP 0 or below, using the same filter as the
				// HP handlers.
				item.Chara.SP = 0f;
			}
		}

		public void OnEnemySPA10P()
		{
			List<CharaActor> waveEnemy = exchangeManger.GetTBCManager().battleScene.GetWaveEnemy();
			if (waveEnemy == null)
			{
				return;
			}
			foreach (CharaActor item in waveEnemy)
			{
				if (item == null || item.Chara == null || item.Chara.HP <= 0f)
				{
					continue;
				}
				// Adds a tenth of MaxSP, rounded to the nearest whole value: MaxSP 105 gives 10.5
				// + 0.5 = 11; MaxSP 100 gives 10. Multiplying by 1f leaves the value unchanged.
				item.Chara.SP += (int)((float)item.Chara.MaxSP / 10f * 1f + 0.5f);
			}
		}

		/// <summary>
		/// The party handlers mirror the enemy ones but read their list from GetParty.
		/// </summary>
		public void OnPartyHP1()
		{
			List<CharaActor> party = exchangeManger.GetTBCManager().battleScene.GetParty();
			if (party == null)
			{
				return;
			}
			foreach (CharaActor item in party)
			{
				if (item == null || item.Chara == null || item.Chara.HP <= 0f)
				{
					continue;
				}
				item.Chara.HP = 1f;
			}
		}

		public void OnPartyHP50P()
		{
			List<CharaActor> party = exchangeManger.GetTBCManager().battleScene.GetParty();
			if (party == null)
			{
				return;
			}
			foreach (CharaActor item in party)
			{
				if (item == null || item.Chara == null || item.Chara.HP <= 0f)
				{
					continue;
				}
				// Same rounding as the enemy version: MaxHP 75 gives 37.5 + 0.5 = 38.
				item.Chara.HP = (int)(item.Chara.MaxHP * 0.5f + 0.5f);
			}
		}

		public void OnPartyHP100P()
		{
			List<CharaActor> party = exchangeManger.GetTBCManager().battleScene.GetParty();
			if (party == null)
			{
				return;
			}
			foreach (CharaActor item in party)
			{
				if (item == null || item.Chara == null || item.Chara.HP <= 0f)
				{
					continue;
				}
				item.Chara.HP = item.Chara.MaxHP;
			}
		}

		public void OnPartyHPA20()
		{
			List<CharaActor> party = exchangeManger.GetTBCManager().battleScene.GetParty();
			if (party == null)
			{
				return;
			}
			foreach (CharaActor item in party)
			{
				if (item == null || item.Chara == null || item.Chara.HP <= 0f)
				{
					continue;
				}
				item.Chara.HP += 20f;
			}
		}

		public void OnPartySP0()
		{
			List<CharaActor> party = exchangeManger.GetTBCManager().battleScene.GetParty();
			if (party == null)
			{
				return;
			}
			foreach (CharaActor item in party)
			{
				if (item == null || item.Chara == null || item.Chara.HP <= 0f)
				{
					continue;
				}
				item.Chara.SP = 0f;
			}
		}

		public void OnPartySPA10P()
		{
			List<CharaActor> party = exchangeManger.GetTBCManager().battleScene.GetParty();
			if (party == null)
			{
				return;
			}
			foreach (CharaActor item in party)
			{
				if (item == null || item.Chara == null || item.Chara.HP <= 0f)
				{
					continue;
				}
				item.Chara.SP += (int)((float)item.Chara.MaxSP / 10f * 1f + 0.5f);
			}
		}

		private void Start()
		{
		}

		private void Update()
		{
		}
	}
}
