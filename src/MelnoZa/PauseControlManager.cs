/*
 * Runs a pause menu canvas that shows stage and quest text, an LC value and a paged grid of
 * collected item icons, and switches between a menu page and a retire page. Callers queue item
 * entries with AddItemTexture before PauseShow, which renders item page 0 and opens the menu page.
 * PauseHide clears those entries, so they must be queued again before each showing. Resume and
 * Retire hide the menu, invoke the inspector event, then call the delegate if one was set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace melnoZa
{
	public class PauseControlManager : MonoBehaviour
	{

		public delegate void PauseCallback();


		[SerializeField]
		private MelnoZa.BattleScene battleScene = null;

		[SerializeField]
		private GameObject menuCanvas = null;

		[SerializeField]
		private Text infomation = null;

		[SerializeField]
		private Text lcText = null;

		[SerializeField]
		private Image title = null;
		[SerializeField]
		private Sprite menuTexture = null;

		[SerializeField]
		private GameObject menuPage = null;
		[SerializeField]
		private Sprite retireTexture = null;

		[SerializeField]
		private GameObject retirePage = null;

		private PauseCallback resumeCallback;
		private PauseCallback retireCallback;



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

		/// <summary>
		/// Holds the queued item entries in order. Page n shows entries n times the slot count
		/// onward, one entry per ItemObject slot.
		/// </summary>
		List<ItemData> getItemTexture = new List<ItemData>();




		[SerializeField]
		private UnityEvent resumeEvent = new UnityEvent();

		[SerializeField]
		private UnityEvent retireEvent = new UnityEvent();

		private static readonly Color OnColor = new Color(1, 1, 1, 1);

		/// <summary>
		/// Each time the component is enabled, the retire page is hidden.
		/// </summary>
		private void OnEnable()
		{
			retirePage.SetActive(false);
		}



		public void AddItemTexture(Sprite icon, int count)
		{
			getItemTexture.Add(new ItemData(icon, count));
		}

		public void SetInfomation(string stageName, string questName)
		{
			infomation.text = stageName + "\n" + questName;

		}

		public void SetLC(int lc)
		{
			lcText.text = lc.ToString();
		}


		public void SetResumeCallback(PauseCallback callback)
		{
			this.resumeCallback = callback;
		}

		public void SetRetireCallback(PauseCallback callback)
		{
			this.retireCallback = callback;
		}

		public void ResetItemTexture()
		{
			getItemTexture.Clear();
		}

		public void PauseShow()
		{
			ItemPageChange(0);
			PageChangeMenu();
			menuCanvas.SetActive(true);
		}

		public void PauseHide()
		{
			menuCanvas.SetActive(false);

			ResetItemTexture();
		}

		public void Resume()
		{
			PauseHide();

			resumeEvent.Invoke();

			// The delegate runs after the inspector event and is skipped when unset.
			if (resumeCallback != null) resumeCallback();
		}


		public void Retire()
		{
			PauseHide();

			retireEvent.Invoke();

			if (retireCallback != null) retireCallback();
		}

		public void PageChangeMenu()
		{
			menuPage.SetActive(true);
			retirePage.SetActive(false);

			title.sprite = menuTexture;
		}

		public void PageChangeRetire()
		{
			menuPage.SetActive(false);
			retirePage.SetActive(true);

			title.sprite = retireTexture;
		}

		/// <summary>
		/// Any positive v moves forward one page, and zero or negative moves back one.
		/// ItemPageChange clamps the result, so pressing past either end keeps the same page.
		/// </summary>
		public void AddPage(int v)
		{
			if (v > 0) ItemPageChange(currentPageIndex + 1);
			else ItemPageChange(currentPageIndex - 1);
		}
		public void ItemPageChange(int page)
		{
			// The page count is the entries divided by the slots, rounded up. For example, 7
			// entries with 3 slots gives 3 pages, and no entries gives 0.
			int maxCount = Mathf.CeilToInt((float)getItemTexture.Count / (float)itemList.Count);

			// With no entries, every slot is cleared, the index returns to 0 and the page label is
			// blanked.
			if (maxCount == 0)
			{
				for (int i = 0; i < itemList.Count; ++i)
				{
					itemList[i].SetItem(null, 0);
				}

				currentPageIndex = 0;

				CheckItemButton();

				pageText.text = string.Empty;

				return;
			}

			// Clamps the requested page into the range 0 to maxCount minus 1.
			int currentIndex = Mathf.Min(Mathf.Max(0, page), maxCount - 1);

			int oneMaxCount = itemList.Count;
			// Traced: with 7 entries, 3 slots and page 2, startValue starts at 6, slot 0 gets
			// entry 6, and slots 1 and 2 are cleared because the index runs past the list.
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

			// The label is one-based, so page index 2 of 3 shows 3/3.
			pageText.text = string.Format("{0}/{1}", (currentIndex + 1), maxCount);
		}

		private void CheckItemButton()
		{
			int maxCount = Mathf.CeilToInt((float)getItemTexture.Count / (float)itemList.Count);

			// The page count is computed again here. The down button is hidden on the first page
			// and the up button on the last; with 0 pages, both are hidden because 0 < -1 is
			// false.
			downPage.gameObject.SetActive(currentPageIndex > 0);
			upPage.gameObject.SetActive(currentPageIndex < maxCount - 1);
		}


	}
}
