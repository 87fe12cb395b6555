/*
 * Drives the menu for continuing a battle with stones or retiring from it. Message patterns are
 * read from the Text components once in Awake and filled on each show. ContinueShow,
 * SelectContinue and ShowPurchaseScene each read the continue cost and the user's balance, and
 * fall back to fixed numbers when that lookup throws. Too few stones leads to the purchase page,
 * whose end callback rebuilds the continue page. A paged row of ItemObject slots shows the items
 * registered with AddItemTexture.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using QuavoVio;
using AW_MasterManager;

namespace MelnoZa
{
	public class ContinueControlManager : MonoBehaviour
	{
		static readonly Color OffColor = new Color(0f, 0f, 0f, 1f);
		static readonly Color OnColor = new Color(1f, 1f, 1f, 1f);
		static readonly string WaveText = "WAVE ";

		[SerializeField]
		private GameObject MenuCanvas = null;
		[SerializeField]
		private RectTransform mainText = null;
		[SerializeField]
		private RectTransform continueScene = null;

		[SerializeField]
		private Image title = null;
		[SerializeField]
		private Text mainMessage = null;
		[SerializeField]
		private Text subMessage = null;
		[SerializeField]
		private Text  infomation = null;

		[SerializeField]
		private Sprite continueTexture = null;
		[SerializeField]
		private GameObject continueObject = null;
		[SerializeField]
		private Sprite retireTexture = null;
		[SerializeField]
		private GameObject retireObject = null;
		[SerializeField]
		private GameObject mainObjectText = null;

		[SerializeField]
		private RectTransform purchaseScene = null;
		[SerializeField]
		private PurchaseScene purchaseMain = null;
		[SerializeField]
		private Text purchaseText = null;
		[SerializeField]
		private Text purchaseSubText = null;

		[SerializeField]
		private GameObject menuOkDialog = null;
		[SerializeField]
		private Text dialogText = null;

		[SerializeField]
		private Button upPage = null;
		[SerializeField]
		private Button downPage = null;
		[SerializeField]
		private Text pageText = null;

		public enum PageCondition
		{
			Continue,
			Retire
		};
		PageCondition pageCondition = PageCondition.Continue;

		int currentPageIndex = 0;

		public delegate void ContinueCallback();
		[SerializeField]
		public UnityEngine.Events.UnityEvent continueSuccessCallbackEvent = null;
		[SerializeField]
		public UnityEngine.Events.UnityEvent retireCallbackEvent = null;

		/// <summary>
		/// Set from code; EndContenueScene and SelectRetire invoke them before hiding the canvas.
		/// </summary>
		private System.Action continueSuccessCallback = null;
		private System.Action retireCallback = null;

		/// <summary>
		/// These hold the Text contents as authored, used as string.Format patterns. They must be
		/// captured in Awake before any method overwrites those Text components.
		/// </summary>
		string mainMessageTextFormat = string.Empty;
		string subMessageTextFormat = string.Empty;
		string purchaseTextFormat = string.Empty;
		string purchaseSubTextFormat = string.Empty;
		string dialogTextFormat = string.Empty;

		[SerializeField, Header("Item Data")]
		List<ItemObject> itemList = new List<ItemObject>();

		class ItemData
		{
			public Sprite sprite = null;
			public int count = 0;

			public ItemData() {}
			public ItemData(Sprite sprite,int count)
			{
				this.sprite = sprite;
				this.count = count;
			}
		}

		/// <summary>
		/// Items in display order; each page shows itemList.Count of them.
		/// </summary>
		List<ItemData> getItemTexture = new List<ItemData>();

		void Awake()
		{
			dialogTextFormat = dialogText.text;
			menuOkDialog.SetActive(false);
			mainMessageTextFormat = mainMessage.text;
			subMessageTextFormat = subMessage.text;
			purchaseTextFormat = purchaseText.text;
			purchaseSubTextFormat = purchaseSubText.text;
		}

		public void SetContinueSuccessCallback(System.Action callback)
		{
			this.continueSuccessCallback = callback;
		}

		public void SetRetireCallback(System.Action callback)
		{
			this.retireCallback = callback;
		}

		/// <summary>
		/// 表示用データをセットします.
		/// </summary>
		public void SetInfomationData(string stageName, string questName, int nowWave, int maxWave)
		{
			// Example: ("A", "B", 2, 3) gives three lines, the last being WAVE 2/3.
			this.infomation.text = stageName + "\n" + questName + "\n" + WaveText + nowWave + "/" + maxWave;
		}

		/// <summary>
		/// 戦闘続行画面を開きます.
		/// </summary>
		public void ContinueShow()
		{
			MenuCanvas.SetActive(true);

			menuOkDialog.SetActive(false);

			// Every show starts from item page 0.
			ItemPageChange(0);

			// Fallback values if the master or user status lookup throws: balance 10 and cost 5,
			// so the screen still shows numbers.
			int stoneValue = 10;
			int stoneNeed = 5;
			try
			{
				Constant constant = MasterManager.Instanse.Constant;
				stoneNeed = constant.Stone.battle_continue;
				stoneValue = UserStatusManager.Instance.UserStoneModel.GetStoneValue();
			}
			catch (System.Exception)
			{
				stoneValue = 10;
				stoneNeed = 5;
			}
			mainMessage.text = string.Format(mainMessageTextFormat, stoneNeed);
			// With balance 12 and cost 5, the sub text shows 12 and the remaining 7; with balance
			// 3, a fixed shortage prompt is shown instead.
			if (stoneValue - stoneNeed >= 0)
			{
				subMessage.text = string.Format(subMessageTextFormat, stoneValue, stoneValue - stoneNeed);
			}
			else
			{
				subMessage.text = "星屑石が足りません。\n購入しますか?";
			}

			PageChangeContinue();
		}

		/// <summary>
		/// 戦闘続行画面を非表示にします.
		/// </summary>
		public void ContinueHide()
		{
			MenuCanvas.SetActive(false);
		}

		/// <summary>
		/// MENUページを開いている状態で継続を選択した際の
		/// 表示物を再描画します.
		/// </summary>
		public void PageChangeContinue()
		{
			continueObject.SetActive (true);
			mainObjectText.SetActive(true);
			retireObject.SetActive(false);
			mainObjectText.SetActive(true);
			mainText.gameObject.SetActive(true);
			continueScene.gameObject.SetActive(true);
			purchaseScene.gameObject.SetActive(false);
			purchaseMain.gameObject.SetActive(false);
			title.sprite = continueTexture;
		}

		/// <summary>
		/// MENUページを開いている状態で撤退を選択した際の
		/// 表示物を再描画します.
		/// </summary>
		public void PageChangeRetire()
		{
			// The question and the continue buttons make way for the retire page; the purchase
			// panel keeps its current state.
			continueObject.SetActive(false);
			mainObjectText.SetActive(false);
			retireObject.SetActive(true);
			title.sprite = retireTexture;
		}

		/// <summary>
		/// 撤退時間チェック時画像を登録します.
		/// </summary>
		public void AddItemTexture(Sprite icon,int count)
		{
			// Items add up until ResetItemTexture and appear on the next ItemPageChange, for
			// example from ContinueShow.
			getItemTexture.Add( new ItemData(icon, count) );
		}


		public void ResetItemTexture()
		{
			getItemTexture.Clear();
		}

		/// <summary>
		/// 継続を押したときに大丈夫かどうか確認を促します
		/// </summary>
		public void SelectContinue()
		{
			int stoneValue = 10;
			int stoneNeed = 5;
			try
			{
				Constant constant = MasterManager.Instanse.Constant;
				stoneNeed = constant.Stone.battle_continue;
				stoneValue = UserStatusManager.Instance.UserStoneModel.GetStoneValue();
			}
			catch (System.Exception)
			{
				// The fallback balance here is 0, unlike ContinueShow's 10, so a failed lookup
				// goes to the purchase page because 0 < 5.
				stoneValue = 0;
				stoneNeed = 5;
			}

			if (stoneValue >= stoneNeed)
			{
				menuOkDialog.SetActive(true);
				// Example: balance 12 and cost 5 fill the dialog with 12 and 7.
				dialogText.text = string.Format(dialogTextFormat, stoneValue, stoneValue - stoneNeed);
			}
			else
			{
				ShowPurchaseScene();
			}
		}

		/// <summary>
		/// 作品トップ購入ページへ進む
		/// </summary>
		public void ShowPurchaseScene()
		{
			mainText.gameObject.SetActive(false);
			continueScene.gameObject.SetActive(false);
			purchaseScene.gameObject.SetActive(true);
			purchaseMain.gameObject.SetActive(true);

			int stoneValue = 10;
			int stoneNeed = 5;
			try
			{
				Constant constant = MasterManager.Instanse.Constant;
				stoneNeed = constant.Stone.battle_continue;
				stoneValue = UserStatusManager.Instance.UserStoneModel.GetStoneValue();
			}
			catch (System.Exception)
			{
				stoneValue = 0;
				stoneNeed = 5;
			}
			purchaseText.text = string.Format(purchaseTextFormat, stoneNeed);
			// When the balance is below the cost, the absolute difference is the shortfall:
			// balance 2 and cost 5 show 3.
			purchaseSubText.text = string.Format(purchaseSubTextFormat, Mathf.Abs(stoneValue - stoneNeed));

			// The shop model is filled by its own coroutine request, and the item list is built
			// only in its completion callback.
			ShopBuyItemListModel shopModel = new ShopBuyItemListModel();
			// 購入時に何が起きるかを登録
			purchaseMain.EndCallBack = PurchaseEnd;
			// 情報を取得したらコールバックで表示
			StartCoroutine(shopModel.ApiRequest(() =>
			{
				purchaseMain.CreateItemList(shopModel);
			}));
		}

		/// <summary>
		/// 購入から帰ってきた時の処理
		/// </summary>
		/// <param name="isBuy">購入したかしていないか フラグ</param>
		public void PurchaseEnd(bool isBuy)
		{
			// isBuy is not read; whether or not something was bought, the continue page is rebuilt
			// with a freshly read balance.
			ContinueShow();
		}

		/// <summary>
		/// 継続シーンを終了します.
		/// </summary>
		public void EndContenueScene()
		{
			// The callback runs before the canvas is hidden.
			if(continueSuccessCallback != null)
			{
				continueSuccessCallback();
			}
			ContinueHide();
		}

		/// <summary>
		/// 撤退シーンを終了します.
		/// </summary>
		public void SelectRetire()
		{
			if(retireCallback != null)
			{
				retireCallback();
			}
			ContinueHide();
		}

		/// <summary>
		/// リザルトときのPageボタンをクリックしたら呼ばれる
		/// </summary>
		public void AddPage(int v)
		{
			// Any positive v moves one page forward, and zero or a negative v moves one page back;
			// ItemPageChange clamps the result.
			if (v > 0)
			{
				ItemPageChange(currentPageIndex + 1);
			}
			else
			{
				ItemPageChange(currentPageIndex - 1);
			}
		}

		/// <summary>
		/// アイテム表示ページを遷移させる
		/// </summary>
		/// <param name="page">ページ番号</param>
		public void ItemPageChange(int page)
		{
			// 何ページあるか
			int pageMax = Mathf.CeilToInt((float)getItemTexture.Count / itemList.Count);
			// No items gives pageMax 0: all slots are cleared and the page label is emptied.
			if (pageMax == 0)
			{
				for (int i = 0; i < itemList.Count; i++)
				{
					itemList[i].SetItem(null, 0);
				}
				currentPageIndex = 0;
				CheckItemButton();
				pageText.text = string.Empty;
				return;
			}
			// The requested page is clamped to 0..pageMax-1. Example: 7 items over 3 slots gives
			// pageMax 3, and page 5 becomes 2. That page starts at item 6, so it shows item 6
			// followed by two empty slots.
			int pageCount = Mathf.Min(Mathf.Max(0, page), pageMax - 1);
			int getCount = itemList.Count;
			int getPage = getCount * pageCount;
			// アイテム表示
			for (int i = 0; i < getCount; i++)
			{
				if (getItemTexture.Count <= getPage)
				{
					itemList[i].SetItem(null, 0);
				}
				else
				{
					itemList[i].SetItem(getItemTexture[getPage].sprite, getItemTexture[getPage].count);
				}
				getPage++;
			}
			currentPageIndex = pageCount;
			CheckItemButton();
			// The label is one-based: index 2 of 3 pages shows 3/3.
			pageText.text = string.Format("{0}/{1}", pageCount + 1, pageMax);
		}

		/// <summary>
		/// アイテム移動ボタンの表示判定を行う
		/// </summary>
		private void CheckItemButton()
		{
			int pageMax = Mathf.CeilToInt((float)getItemTexture.Count / itemList.Count);
			// Down shows past the first page and up shows before the last; with one page both are
			// hidden.
			downPage.gameObject.SetActive(currentPageIndex > 0);
			upPage.gameObject.SetActive(currentPageIndex < pageMax - 1);
		}

	}
}
