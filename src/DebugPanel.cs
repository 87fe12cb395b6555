/*
 * Backs a hidden debug overlay whose button handlers open and close the Content panel and its
 * sub-panels, read state from UserLoginManager, MasterManager, APIManager and Purchaser, and write
 * account ids into PlayerPrefs. Update refreshes the memory readout each frame, but only while
 * memoryShow is set; OnButtonMemory flips that flag. The SetParam toggles mirror
 * DebugParam.Instance in both directions. OnCopyPendingReceipt copies the receipts that
 * OnShowPurchaseInfo gathers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using AW_MasterManager;
using QuavoVio;
using AW_SaveLoadManager;

public class DebugPanel : MonoBehaviour
{
	public RectTransform Content;
	public Text memory = null;
	public Text prefTxt;
	public GameObject Pref;
	public GameObject SetUser;
	public GameObject SetParam;
	public InputField UserId;
	public InputField UUId;
	public Text purchaseInfo;
	public GameObject PurcaseInfo;

	private bool memoryShow = false;

	// エラーハンドリング
	public Toggle PurchaseFaild;
	public Toggle PurchasePending;
	public Toggle RetryGetReceipt;



	void Awake()
	{
		DebugUtils.Init();
	}

	public void Toggle()
	{
		// Flips the root panel, so the same button both opens and closes it.
		Content.gameObject.SetActive(!Content.gameObject.activeSelf);
	}

	public void OpenNovel()
	{
		SceneManager.LoadScene("Novel");
	}

	public void SetUserMasterId(string id)
	{
		// int.Parse throws FormatException on empty or non-numeric input, so nothing reaches
		// UseFakeUser in that case.
		UserLoginManager.Instance.UseFakeUser(int.Parse(id));
	}

	public void DeleteLocalCache()
	{
		UserLoginManager.Instance.FlushUserData();
		SaveLoadManager.DeleteAll();
		// Reloads the current scene by build index after the user data is flushed and the saves
		// are deleted, so the scene restarts after the clearing.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	public void DeleteMaster()
	{
		SaveLoadManager.DeleteAll();
		Content.gameObject.SetActive(!Content.gameObject.activeSelf);
	}

    public void OnButtonMemory()
    {
        if (memory != null)
        {
            memory.gameObject.SetActive(!memoryShow);
            memoryShow = !memoryShow;
        }
    }

	public void OnButtonPrefShow()
	{
		// Hides the root panel, then fills Pref. Placeholders 0 to 20 match the argument order
		// below, so a new field needs an argument at its matching index.
		Content.gameObject.SetActive(false);
		string msg = string.Format(
			"UserId : {0}\nUUID : {1}\nName : {2}"
			+ "\nFirstStartUp : {3}\nServerTime : {4}"
			+ "\nBirth : {5}/{6}/{7}\nLoginTime : {8}\nInfoViewTime : {9}"
			+ "\n\n\n【Tutorial】\nCharacterUpgrade : {10}"
			+ "\nCharacterPushLimit : {11}\nAddArmorFusion : {12}"
			+ "\nAddArmorUpgrade : {13}\nCharacterCustomize : {14}"
			+ "\nCharacterScenario : {15}\nStart : {16}\nEnd : {17}"
			+ "\n\nDB Version : {18}\nConnect : {19}\nInfo Open ID : {20}",
			UserLoginManager.Instance.UserId,
			UserLoginManager.Instance.UUid,
			UserLoginManager.Instance.Name,
			UserLoginManager.Instance.FirstStartUp,
			UserLoginManager.Instance.ServerTime,
			UserLoginManager.Instance.BirthYear,
			UserLoginManager.Instance.BirthMonth,
			UserLoginManager.Instance.BirthDay,
			UserLoginManager.Instance.LoginTime,
			UserLoginManager.Instance.InfoViewTime,
			UserLoginManager.Instance.TutorialCharacterUpgrade,
			UserLoginManager.Instance.TutorialCharacterPushLimit,
			UserLoginManager.Instance.TutorialAddArmorFusion,
			UserLoginManager.Instance.TutorialAddArmorUpgrade,
			UserLoginManager.Instance.TutorialCharacterCustomize,
			UserLoginManager.Instance.TutorialCharacterScenario,
			UserLoginManager.Instance.TutorialStart,
			UserLoginManager.Instance.TutorialEnd,
			MasterManager.Instanse.Version,
			APIManager.Instance.getConnectEndPoint(),
			UserLoginManager.Instance.InfoOpenIds
		);

		prefTxt.text = msg;
		Pref.SetActive(true);
	}

	public void OnButtonPrefCopy()
	{
		GUIUtility.systemCopyBuffer = prefTxt.text;
	}

	public void OnButtonPrefHide()
	{
		Pref.SetActive(false);
	}

	public void OnButtonSetUser()
	{
		Content.gameObject.SetActive(false);
		SetUser.gameObject.SetActive(true);
	}

	public void OnSetUserClose()
	{
		SetUser.gameObject.SetActive(false);
	}

	public void OnSetUser()
	{
		// Convert.ToInt32 throws FormatException on empty or non-numeric text, which stops before
		// either pref is written.
		PlayerPrefs.SetInt("user_master_id", System.Convert.ToInt32(UserId.text));
		PlayerPrefs.SetString("uuid", UUId.text);
		// The ids are stored before LoadUserData and the Splash transition run, so anything they
		// read from PlayerPrefs sees the new account.
		UserLoginManager.Instance.LoadUserData();
		UISceneManager.Instance.Transition(UIScene.Id.Splash, null, true, string.Empty);
		OnSetUserClose();
	}

    public void Update()
    {
		if (memory != null && memoryShow)
		{
			uint monoUsedSize = Profiler.GetMonoUsedSize();
			uint monoHeapSize = Profiler.GetMonoHeapSize();
			uint total_memory = Profiler.GetTotalAllocatedMemory();
			uint total_reserved = Profiler.GetTotalReservedMemory();

			// Sizes are shown in kilobytes by integer division. For example, 5,000,000 bytes used
			// of 8,000,000 gives 4882/7812 kb(62.5%). The percentages use double arithmetic, so a
			// zero denominator prints Infinity or NaN instead of throwing.
			string msg = string.Format(
				"mono : {0}/{1} kb({2:f1}%)\ntotal : {3}/{4} kb({5:f1}%)\n",
					monoUsedSize / 1024,
					monoHeapSize / 1024,
					100.0 * monoUsedSize / monoHeapSize,
					total_memory / 1024,
					total_reserved / 1024,
					100.0 * total_memory / total_reserved
				);
			memory.text = msg;
        }
    }

	public void OnSetParamShow()
	{
		PurchaseFaild.isOn = DebugParam.Instance.PurchaseFaild;
		PurchasePending.isOn = DebugParam.Instance.PurchasePending;
		RetryGetReceipt.isOn = DebugParam.Instance.RetryGetReceipt;

		SetParam.SetActive(true);
	}

	public void OnSetParamHide()
	{
		SetParam.SetActive(false);
	}

	/** エラーハンドリングチェンジ */
	public void ChangeSetParam() {
		// Writes all three toggle states, so calling it after any single change keeps DebugParam
		// equal to the whole panel.
		DebugParam.Instance.setPurchaseFaild( PurchaseFaild.isOn );
		DebugParam.Instance.setPurchasePending( PurchasePending.isOn );
		DebugParam.Instance.setRetryGetReceipt( RetryGetReceipt.isOn );
    }

	/** Purchaserの情報を表示 */
	public void OnShowPurchaseInfo() {

		// Flips the info panel and rebuilds the text only when it has just become visible; closing
		// it leaves the text untouched.
		PurcaseInfo.SetActive( !PurcaseInfo.activeSelf );
		if( PurcaseInfo.activeSelf ) {
			bool isInitialized = false;
			// A null Latest is treated like an uninitialized purchaser, so both cases show the
			// same message and stop before any receipt lookup.
			if( Purchaser.Latest != null ) {
				isInitialized = Purchaser.Latest.IsInitialized();
            }
			if ( !isInitialized ) {
				purchaseInfo.text = "Purchase Not Initialized";
				return;
            }

			var receipts = Purchaser.Latest.DebugGethasReceipt();
			string initial_receipts = string.Empty;
			foreach( var id in receipts.Keys ) {
				initial_receipts += string.Format("{0} : {1}\n",id,receipts[id]);
            }

			string pending_products = string.Empty;
			_pendingReceipt = "";
			var products = Purchaser.Latest.GetPendingProducts();
			if ( products != null && products.Length > 0 ) {
				foreach (var p in products) {
					pending_products += string.Format("{0} : {1}\n", p.definition.storeSpecificId, p.transactionID);
					// Alongside the short id : transaction line shown on screen, stores
					// id[transaction]:receipt text for OnCopyPendingReceipt.
					_pendingReceipt += string.Format("{0}[{1}]:{2}\n", p.definition.storeSpecificId, p.transactionID, p.receipt);
                }
            }

			purchaseInfo.text = string.Format("---InitialHasReceipt---\n{0}\n---pendingProduct---\n{1}",initial_receipts,pending_products);
        }

    }

	string _pendingReceipt = "";
	public void OnCopyPendingReceipt() {
		GUIUtility.systemCopyBuffer = _pendingReceipt;
    }

}
