/*
 * Runs the EXP and item result page. It animates the user EXP gauge and level with
 * CalculationUserExp, starts up to three ResultCharactorControl entries, plays a looping EXP sound
 * while any gain animates, and later shows a paged item grid. SetExp and the character setters
 * must run before PageShow; they record whether user or card EXP changes, and that decides whether
 * PageShow starts the sound timer. SetExp clears the card flag, so it has to come before the
 * character setters. The parameterless ItemPageChange acts in two steps: while the timer runs it
 * jumps everything to the end, and after that it switches to the item grid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ELMERIA.Util;

namespace melnoZa 
{
	public class ResultExpControl : MonoBehaviour, EffectBehavior 
	{
		private static readonly string EventPointString = " pt";
		private static readonly string EXPText = "取得経験値　";
		private static readonly string EXPBonusText = "経験値ボーナス　";
		private static readonly string NextText = "あと　";
		private static readonly Color OffColor = new Color(0, 0, 0, 1);
		private static readonly Color OnColor = new Color(1, 1, 1, 1);
		/// <summary>
		/// Duration in seconds shared by the user gauge, every character gauge and the sound timer,
		/// so they finish together.
		/// </summary>
		private const float EXP_TIME = 3;

		[SerializeField]
		private GameObject expPage = null;

		[SerializeField]
		private GameObject itemPage = null;

		[SerializeField, Header("Condition")]
		private Text infometion = null;

		[SerializeField, Header("EXP Data")]
		private RectTransform expTransform = null;
		private int exp;
		private bool isBonus;
		private int bonusExp;

		[SerializeField]
		private MelnoZa.BattleSeManager seManager = null;

		public enum EventCondition
		{
			Idle,
			ExpUp,
		}

		private EventCondition eventCondition;

		private DeltaTimer expGageTimer = new DeltaTimer();

		private int prevExpTable;
		private int nextExpTable;
		private int nowExp;

		[SerializeField]
		private float expSpeedRate = 0.05f;
		private int addExp;


		[SerializeField, Header("Uesr Parameter")]
		private Slider userExpGage = null;
		[SerializeField]
		private Text userExpText = null;
		[SerializeField]
		private Text userLevelText = null;
		[SerializeField]
		private Text userNeedText = null;
		[SerializeField]
		private Text expBonus = null;

		[SerializeField, Header("Character Data")]
		private ResultCharactorControl firstCharacter = null;
		[SerializeField]
		private ResultCharactorControl secondCharacter = null;
		[SerializeField]
		private ResultCharactorControl thirdCharacter = null;

		[SerializeField]
		private Text lcPoint = null;

		[SerializeField]
		private GameObject eventObject = null;

		[SerializeField]
		private Text eventPoint = null;

		[SerializeField, Header("Item Data")]
		List<MelnoZa.ItemObject> itemList = new List<MelnoZa.ItemObject>();

		[SerializeField]
		private Button upPage;
		[SerializeField]
		private Button downPage;
		[SerializeField]
		private Text pageText;

		private int currentPageIndex;


		class ItemData
		{
			public Sprite sprite;
			public int count;

			public ItemData() { }
			public ItemData(Sprite sprite, int count)
			{
				this.sprite = sprite;
				this.count = count;
			}
		}


		List<ItemData> getItemTexture = new List<ItemData>();

		private CalculationUserExp expManager = new CalculationUserExp();


		/// <summary>
		/// These flags are true when the user's EXP or any character's EXP changes. Only SetExp
		/// resets them.
		/// </summary>
		private bool userExpSe;
		private bool cardExpSe;
		/// <summary>
		/// While this timer is running, the loop sound is playing and ItemPageChange treats the
		/// animation as still in progress.
		/// </summary>
		private DeltaTimer expTimer = new DeltaTimer();

		public void Init()
		{
			// Only entries later given data are shown, and the activeInHierarchy checks below
			// start or finish only those.
			firstCharacter.gameObject.SetActive(false);
			secondCharacter.gameObject.SetActive(false);
			thirdCharacter.gameObject.SetActive(false);
		}

		private void Start()
		{
		}


		private void Update()
		{
			if (expManager.IsEnd() == false)
			{
				expManager.Update(Time.deltaTime);

				// Gauge fill is the calculator's integer progress over its maximum.
				float gageValue = (float)expManager.IntValue / (float)expManager.MaxValue;
			
				userExpGage.value = gageValue;

				SetNeedText();
			}


			if (expTimer.IsEnd() == false)
			{
				expTimer.Update(Time.deltaTime);
				// This is checked after the update so the loop sound stops on the frame the timer
				// ends.
				if (expTimer.IsEnd() == true)
				{
					seManager.StopSeLoop(MelnoZa.BattleSeManager.SeType.ExpUp);
				}
			}
		}

		public void EffectStart()
		{
		}

		public void EffectEnd()
		{
		}
	
		public void SetExp(int currentLevel, int exp, int endexp, bool bonus = false, int bonusExp = 0)
		{
			cardExpSe = false;
			userExpSe = false;

			// User EXP only counts as changing when the gain is nonzero.
			if (exp != endexp)
			{
				userExpSe = true;
			}

			this.exp = endexp;
			this.isBonus = bonus;
			this.bonusExp = bonusExp;

			// Shows the gain after the label. For example, exp 1000 and endexp 1250 show 250.
			string str_exp = EXPText + (endexp - exp).ToString();
			string str_next = NextText + "99999";
		
			userExpText.text = str_exp;
			expBonus.gameObject.SetActive(bonus);
			userLevelText.text = expManager.NowLevel.ToString();
			SetNeedText();
			// The level label ends up showing the currentLevel passed in.
			userLevelText.text = currentLevel.ToString();

			expManager.CallBack = OnUserLevelUp;
			expManager.Init(currentLevel, exp, endexp, EXP_TIME);
		
		}

		private void SetNeedText()
		{
			userNeedText.text = NextText + expManager.LastNeedValue;
		}

		public void OnUserLevelUp()
		{
			seManager.PlaySeOneshot(MelnoZa.BattleSeManager.SeType.LevelUp);
			userLevelText.text = this.expManager.NowLevel.ToString();
		}

		public void SetFirstCharacterData(ResultCharacterData data)
		{
			// Any character whose EXP changes turns on the card flag, which is enough to start the
			// sound in PageShow.
			if (data.currentExp != data.fixExp)
			{
				cardExpSe = true;
			}
			firstCharacter.SetData(data, EXP_TIME, seManager);
			firstCharacter.gameObject.SetActive(true);
		}

		public void SetSecondCharacterData(ResultCharacterData data)
		{
			if (data.currentExp != data.fixExp)
			{
				cardExpSe = true;
			}
			secondCharacter.SetData(data, EXP_TIME, seManager);
			secondCharacter.gameObject.SetActive(true);
		}

		public void SetThirdCharacterData(ResultCharacterData data)
		{
			if (data.currentExp != data.fixExp)
			{
				cardExpSe = true;
			}
			thirdCharacter.SetData(data, EXP_TIME, seManager);
			thirdCharacter.gameObject.SetActive(true);
		}

		public void ItemPageChange()
		{
			if (expTimer.IsEnd() == false)
			{

				// Only entries that were given data are active, so only those are moved to their
				// end state.
				if (firstCharacter.gameObject.activeInHierarchy)
				{
					firstCharacter.SetExpEnd();
				}
				if (secondCharacter.gameObject.activeInHierarchy)
				{
					secondCharacter.SetExpEnd();
				}
				if (thirdCharacter.gameObject.activeInHierarchy)
				{
					thirdCharacter.SetExpEnd();
				}

				if (userExpSe)
				{
					// Passing the full EXP_TIME as the frame time moves the user calculator to its
					// end state in one step.
					expManager.Update(EXP_TIME);

					float gageValue = (float)expManager.IntValue / (float)expManager.MaxValue;

					userExpGage.value = gageValue;

					SetNeedText();
				}

				seManager.StopSeLoop(MelnoZa.BattleSeManager.SeType.ExpUp);
				// Marking the timer ended makes the next call take the else branch and open the
				// item grid.
				expTimer.SetEnd();
			}
			else
			{
				seManager.StopSeLoop(MelnoZa.BattleSeManager.SeType.ExpUp);
				expPage.SetActive(false);
				itemPage.SetActive(true);
				// The item grid always opens on its first page.
				ItemPageChange(0);
			}
		}

		public void SetLC(int point)
		{
			lcPoint.text = point.ToString();
		}

		public void SetActiveEventPoint(bool active, int point = 0)
		{
			eventObject.SetActive(active);
			eventPoint.gameObject.SetActive(active);
			// For example, 120 shows as 120 pt.
			eventPoint.text = point.ToString() + EventPointString;
		}

		public void AddItemTexture(Sprite icon, int count)
		{
			getItemTexture.Add(new ItemData(icon, count));
		}

		public void ResetItemTexture()
		{
			getItemTexture.Clear();
		}

		public void SetStageInfomation(string stageName)
		{
			infometion.text = stageName;
		}


		public void PageShow()
		{
			expPage.SetActive(true);
			itemPage.SetActive(false);

			// The user calculator starts here, and only active character entries start their own
			// gauges.
			expManager.Start();

			if (firstCharacter.gameObject.activeInHierarchy) firstCharacter.ExpGageStart();
			if (secondCharacter.gameObject.activeInHierarchy) secondCharacter.ExpGageStart();
			if (thirdCharacter.gameObject.activeInHierarchy) thirdCharacter.ExpGageStart();

			// The timer and loop sound start only when user or card EXP actually changes.
			if (cardExpSe || userExpSe)
			{
				expTimer.Set(0, 100, EXP_TIME, true);
				seManager.PlaySeLoop(MelnoZa.BattleSeManager.SeType.ExpUp);
			}
		}

		public void AddPage(int v)
		{
			// Positive v moves forward one page, otherwise back one; ItemPageChange clamps the
			// index.
			if (v > 0) ItemPageChange(currentPageIndex + 1);
			else ItemPageChange(currentPageIndex - 1);
		}
		public void ItemPageChange(int page)
		{
			// Same paging rule as the pause menu: pages are entries divided by slots, rounded up.
			// For example, 5 entries with 4 slots make 2 pages, and the second page shows entry 4
			// followed by three cleared slots.
			int maxCount = Mathf.CeilToInt((float)getItemTexture.Count / (float)itemList.Count);

			if (maxCount == 0)
			{
				for (int i = 0; i < itemList.Count; ++i)
				{
					itemList[i].SetItem(null, 0);
				}

				CheckItemButton();

				pageText.text = string.Empty;

				return;
			}

			// Clamps the requested page into the range 0 to maxCount minus 1.
			int currentIndex = Mathf.Min(Mathf.Max(0, page), maxCount - 1);

			int oneMaxCount = itemList.Count;
			int startValue = oneMaxCount * currentIndex;

			for (int i = 0; i < oneMaxCount; ++i)
			{
				if (getItemTexture.Count <= startValue)
				{
					itemList[i].SetItem(null, 0);
				}
				else
				{
					itemList[i].SetItem(getItemTexture[startValue].sprite, getItemTexture[startValue].count);
				}
				++startValue;
			}

			currentPageIndex = currentIndex;

			CheckItemButton();

			// Shows a one-based label such as 2/2.
			pageText.text = string.Format("{0}/{1}", (currentIndex + 1), maxCount);
		}

		private void CheckItemButton()
		{
			int maxCount = Mathf.CeilToInt((float)getItemTexture.Count / (float)itemList.Count);

			// Down is hidden on the first page and up on the last.
			downPage.gameObject.SetActive(currentPageIndex > 0);
			upPage.gameObject.SetActive(currentPageIndex < maxCount - 1);
		}

		public void ExpGageStart()
		{
			// Adds nowExp into the stored addExp to form the target value, so each call grows it
			// further.
			addExp = nowExp + addExp;

			// When the target reaches nextExpTable, the timer runs only up to nextExpTable.
			// Otherwise it runs to the target. For example, nowExp 40, addExp 30 and nextExpTable
			// 100 give a target of 70, so the timer runs 40 to 70 over 30 × 0.05 = 1.5 s.
			if (0 <= addExp - nextExpTable)
			{
				//レベルアップします。
				expGageTimer.Set(nowExp, nextExpTable, (this.nextExpTable - nowExp) * expSpeedRate, true);
			}
			else
			{

				expGageTimer.Set(nowExp, addExp, (addExp - nowExp) * expSpeedRate, true);
			}

			eventCondition = EventCondition.ExpUp;
		}
	}
}
