/*
 * Shows error popups for asset-bundle downloads and master-version checks by calling
 * UISceneManager.LocalTransition with a PopupModel whose button handlers sit in a dictionary keyed
 * by component label. In the two retry dialogs, OK first leaves the popup and checks reachability.
 * If the network is reachable, the handler restarts the failed AssetBundleManager call with the
 * same arguments; otherwise the dialog reopens itself. Cancel in those dialogs, and OK in the
 * message dialogs, goes to the Splash scene. MessageDialog takes its text from three parallel
 * tables indexed by one id and falls back to EEDialog when that id has no entry.
 */
namespace AssetBundles
{

	public class ErrorDialogCallbackList
	{
		/// <summary>
		/// eMessage, eCommand and eLog are parallel tables: index id picks the popup text, the code
		/// shown after "code : " and the log text. MessageDialog checks id only against
		/// eMessage.Length, so all three must keep the same length.
		/// </summary>
		private static readonly string[] eMessage = new string[]
		{
			"ダウンロード中にエラーが発生しました\nタイトルに戻ります",
			"リソース情報の取得に失敗しました\nタイトルに戻ります"
		};
		private static readonly string[] eCommand = new string[]
		{
			"E_00", 
			"E_01"
		};
		private static readonly string[] eLog = new string[]
		{
			"Download Data Aes Exception", 
			"Server Not Found Master Version Exception"
		};
		/// <summary>
		/// Gates the Debug.LogError in MessageDialog; nothing in this class changes it.
		/// </summary>
		private static bool errorLog = true;
		private static readonly string errorCode = "\ncode : ";


		/// <summary>
		/// loader, autoServer and serverVersion are held only so the OK handler can pass them
		/// unchanged to WWWVersionDownload on retry.
		/// </summary>
		public static void DownloadErrorDialog(StorageVersionLoader loader, bool autoServer, uint serverVersion)
		{
			var uiSceneManager = UISceneManager.Instance;
			int uiScene = 53; 
			int titleLabel = 37; 
			string title = "ダウンロードに失敗しました";
			string message = "通信状況をご確認ください\n再接続しますか？";
			System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> eventList 
 = new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>();
			
			eventList.Add(PopupModel.ComponentLabel.OkBt, (controller, payload) => 
			{
				// Back(true) runs before either branch, so the popup is left both when the
				// download restarts and when this dialog reopens.
				UISceneManager.Instance.Back(true);
				if(Utility.GetNetworkCondition())
				{
					AssetBundleManager.Instance.WWWVersionDownload(loader, autoServer, serverVersion);
				}
				else
				{
					// This call only builds and opens a new popup and then returns, so repeated
					// failures while offline do not nest calls; the loop ends only on a reachable
					// retry or on Cancel.
					DownloadErrorDialog(loader, autoServer, serverVersion);
				}

				return;
			}
			);
			eventList.Add(PopupModel.ComponentLabel.CancelBt, (controller, payload) => 
			{
				UISceneManager.Instance.LocalTransition(UIScene.Id.Splash, null, true, string.Empty);
				return;
			}
			);
			uiSceneManager.LocalTransition((UIScene.Id)uiScene, new PopupModel((PopupModel.TitleLabel)titleLabel, title, message, eventList), true, string.Empty);
			return;
		}

		/// <summary>
		/// The callback is not called here; the OK handler passes it unchanged to
		/// WWWMasterVersionCheck, or to the reopened dialog while the network stays unreachable.
		/// </summary>
		public static void VersionCheckConnectErrorDialog(System.Action<int> callback)
		{
			var uiSceneManager = UISceneManager.Instance;
			int uiScene = 53; 
			int titleLabel = 37; 
			string title = "通信に失敗しました";
			string message = "通信状況をご確認ください\n再接続しますか？";
			System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> eventList
 = new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>();

			eventList.Add(PopupModel.ComponentLabel.OkBt, (controller, payload) =>
			{
				UISceneManager.Instance.Back(true);
				if (Utility.GetNetworkCondition())
				{
					AssetBundleManager.Instance.WWWMasterVersionCheck(callback);
				}
				else
				{
					VersionCheckConnectErrorDialog(callback);
				}

				return;
			}
			);
			eventList.Add(PopupModel.ComponentLabel.CancelBt, (controller, payload) =>
			{
				UISceneManager.Instance.LocalTransition(UIScene.Id.Splash, null, true, string.Empty);
				return;
			}
			);
			
			uiSceneManager.LocalTransition((UIScene.Id)uiScene, new PopupModel((PopupModel.TitleLabel)titleLabel, title, message, eventList), true, string.Empty);
			return;
		}


		/// <summary>
		/// id is unsigned, so only the upper bound needs checking. Any id at or past
		/// eMessage.Length is passed to EEDialog instead.
		/// </summary>
		public static void MessageDialog(uint id, string etcMessage = "")
		{
			if (eMessage.Length <= id)
			{
				EEDialog(id);
				return;
			}

			if ((AssetBundles.ErrorDialogCallbackList.errorLog))
			{
				UnityEngine.Debug.LogError(("Error Exception id " + id + " " + AssetBundles.ErrorDialogCallbackList.eLog[id]));
			}
			var uiSceneManager = UISceneManager.Instance;
			int uiScene = 50; 
			int titleLabel = 37; 
			// For id 0 with the default etcMessage, the text is eMessage[0] + "\n" + "" + "\ncode
			// : E_00", which leaves an empty line where etcMessage would go.
			string message = AssetBundles.ErrorDialogCallbackList.eMessage[id] + "\n" + etcMessage + AssetBundles.ErrorDialogCallbackList.errorCode + AssetBundles.ErrorDialogCallbackList.eCommand[id];
			string title = string.Empty;
			System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> eventList = new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>();
			// OK is the only registered button, so this dialog offers no retry and always ends at
			// Splash.
			eventList.Add(PopupModel.ComponentLabel.OkBt, (controller, payload) =>
			{
				UISceneManager.Instance.LocalTransition(UIScene.Id.Splash, null, true, string.Empty);
				return;

			}
			);
			uiSceneManager.LocalTransition((UIScene.Id)uiScene, new PopupModel((PopupModel.TitleLabel)titleLabel, message, title, eventList), true, string.Empty);
			return;
		}

		/// <summary>
		/// Fallback for an id with no table entry. The raw id is appended after "E_NI", so id 5
		/// shows "code : E_NI5".
		/// </summary>
		private static void EEDialog(uint id)
		{
			var uiSceneManager = UISceneManager.Instance;
			int uiScene = 50; 
			int titleLabel = 37; 
			string message = "Dialog Error!!\nThere is a possibility \nthat the set id does not exist" + AssetBundles.ErrorDialogCallbackList.errorCode + "E_NI" + id;
			string title = string.Empty;
			System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> eventList = new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>();
			eventList.Add(PopupModel.ComponentLabel.OkBt, (controller, payload) =>
			{
				UISceneManager.Instance.LocalTransition(UIScene.Id.Splash, null, true, string.Empty);
				return;

			}
			);
			uiSceneManager.LocalTransition((UIScene.Id)uiScene, new PopupModel((PopupModel.TitleLabel)titleLabel, message, title, eventList), true, string.Empty);
			return;
		}
	}
}
