/*
 * Loads the card master and the asset bundle version data before the tutorial starts, then moves
 * to the TutorialLoading scene. On enable, StartFunc queues a card-master request only when the
 * local cache cannot be loaded. If a request was queued, it runs and DownloadComplete continues;
 * otherwise the bundle stage starts at once. DownloadComplete either stores the card master or
 * shows a connection-error popup, then starts the bundle download, whose completion callback
 * triggers the transition. Update drives the bar and counter from whichever stage is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using AW_MasterManager;
using AssetBundles;
using AW_DataClasses;
using AW_SaveLoadManager;
using QuavoVio;


public class DownloadTutorialScene : UIScene
{
	public Slider bar;
	/// <summary>
	/// Stays -1 until LoadStart sets it to 0; Update reads the version loader's progress only once
	/// it is 0 and dlStart is set.
	/// </summary>
	int assetDownload = -1;

    [Serializable]
    public class OnProcessEvent : UnityEngine.Events.UnityEvent<float> { }

	public OnProcessEvent OnProcess;

	//Tips
	private string[] tips;
	public TextAsset Tips;
	public Text TipsText;

	private int load_count = 0;
	private bool dl_flg = false;

	private bool dlStart = false;
	public bool load_once = false;

	public Text listCountText;

	/// <summary>
	/// True only while OnEnable runs StartFunc; DowanloadComp reads it to tell whether the bundle
	/// download finished inside that same call.
	/// </summary>
	private bool isOnEnable = false;

	/// <summary>
	/// Request the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public override void Load(IModel data)
	{

	}

	/// <summary>
	/// Request id returned by CallStack for the card master; it stays -1 when the cache was used,
	/// so DownloadComplete then skips the result check.
	/// </summary>
	int load_card_master_id = -1;
	/// <summary>
	/// Shared by LoadStart, Update and DowanloadComp: it carries the completion callback and
	/// exposes the progress and counts shown in the UI.
	/// </summary>
	AssetBundles.StorageVersionLoader	versionLoader = new AssetBundles.StorageVersionLoader();

	private void StartFunc()
	{
		dl_flg = false;
		QuavoVio.APIManager.Instance.init(false);
		//===============================================================
		if (AW_MasterManager.MasterManager.Instanse.loadLocal(SaveLoadManager.saveList.MST_CARD) == false)
		{
			var api_post = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
			load_card_master_id = QuavoVio.APIManager.Instance.CallStack(APIDefine.API_IDS.MST_CARD, api_post);
		}
		else
		{
			Debug.Log ("CardMaster: Load from Cache!");
		}
		//===============================================================

		load_count = APIManager.Instance.stackCount;
		//===============================================================
		if (load_count > 0)
		{
			// DownloadComplete runs once the stacked calls finish; the bar restarts at 0 and
			// Update tracks API progress meanwhile.
			APIManager.Instance.CallRun(DownloadComplete, true);
			bar.value = 0f;
		}
		else
		{
			bar.value = 1f;
			BundleDownload();
		}
	}

	void OnEnable()
	{
		isOnEnable = true;
		StartFunc();

		FirstDownloadTip();

		isOnEnable = false;
		listCountText.enabled = true;
	}


	void Update()
	{
		if (dlStart == true && assetDownload == 0)
		{
			bar.value = versionLoader.downloadProgress;
			if (versionLoader.condition == StorageVersionLoader.Condition.Download)
			{
				listCountText.text = versionLoader.downloadNow+"/"+versionLoader.dowaloadMax;
			}
		}
		else
		{
			if (load_count > 0)
			{
				var progress = QuavoVio.APIManager.Instance.Progress;
				bar.value = progress;
				// The int cast truncates, so with load_count 1 and progress 0.75 the counter reads
				// 0/1 until progress reaches 1.
				listCountText.text = (int)(progress * load_count) + "/" + load_count;
			}
		}
	}

	void DownloadComplete()
	{
		if (load_card_master_id > -1)
		{
			// 0 means success; any other code is kept in model.err, which CallBackError uses to
			// pick the message.
			int api_err = QuavoVio.APIManager.Instance.isErr(load_card_master_id);
			if (api_err == 0)
			{
				var data = QuavoVio.APIManager.Instance.getData(load_card_master_id);
				MasterManager.Instanse.initCardMasters(data);
			}
			else
			{
				// A fresh Model carries the error code because CallBackError reads it from the
				// model field; returning here means the bundle download never starts.
				model = new Model();
				model.err = api_err;
				CallBackError();
				return;
			}
		}
		APIManager.Instance.init(false);
		bar.value = 1f;
		listCountText.text = load_count + "/" + load_count;

		BundleDownload();
	}


	void BundleDownload()
	{
		// dlStart is set once and never cleared in this class, so the version download starts at
		// most once per instance.
		if (dlStart == true)
		{
			return;
		}

		dlStart = true;
		LoadStart();
	}
	
	void LoadStart()
	{
		assetDownload = 0;
		versionLoader.LoadCompCallback = DowanloadComp;
		AssetBundleManager.Instance.WWWVersionDownload(versionLoader);
	}

	void DowanloadComp()
	{
		versionLoader.LoadCompCallback = null;
		// If completion arrives while OnEnable is still running, the transition waits for the
		// scene manager's next OnTransitionEnd; otherwise it starts immediately.
		if (isOnEnable == true)
		{
			UISceneManager.Instance.OnTransitionEnd.AddListener(FuncTransition);
		}
		else
		{
			FuncTransition(null);
		}
	}

	private void FuncTransition(UIScene s)
	{
		// Removes itself first so the transition runs once for that event.
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(FuncTransition);

		var model = new TutorialLoadModel();
		UISceneManager.Instance.LocalTransition(UIScene.Id.TutorialLoading, model, true, string.Empty);
	}



	//=== Tips ===
	void FirstDownloadTip()
	{
		// Fixed Japanese notice about expected first-download time by connection type; the
		// rich-text size tag shrinks the closing caveat.
		TipsText.text = "" +
			"初回ダウンロードには\n" +
			"Wi-FiまたはLTE回線をご利用の方は３分程度、\n"+
			"3G回線をご利用の方は１５分程度かかります。\n\n"+
			"<size=20>※お客様の通信環境により、想定された時間よりも\n"+
			"ダウンロードに時間がかかることがあります。\n"+
			"通信環境のよい場所でダウンロードを行ってください。</size>";
	}

	public void CallBackError()
	{
		var uim = UISceneManager.Instance;
		var c = (int)UIScene.Id.PopupMessage;
		var d = (int)PopupModel.TitleLabel.ConnectionFailed;
		// The error code both indexes CONNECT_ERROR_STRING and is passed as the format argument.
		var text_str = string.Format(AW_GameDefine.GameDefine.CONNECT_ERROR_STRING[model.err], model.err);
		var deta_str = string.Empty;
		var payloadCallbacks = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>()
		{
			{ PopupModel.ComponentLabel.OkBt, (controller, payload) =>
				{
					// The OK button resets the game scene, fades in from black over 0.5 seconds
					// and returns to Splash.
					GameSceneManager.Instance.CheckAndApplyScene();
					GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f, null);
					UISceneManager.Instance.LocalTransition(UIScene.Id.Splash, null, true,string.Empty);
				}
			},
		};
		uim.LocalTransition((UIScene.Id)c, new PopupModel((PopupModel.TitleLabel)d, text_str, deta_str, payloadCallbacks), true, string.Empty);
	}
}
