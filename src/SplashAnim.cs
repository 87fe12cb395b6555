/*
 * Runs the splash screen: Update fades the logo in along a curve, and DoTransition starts the
 * login chain. For a registered user, the chain fetches takeover info (CheckTakeOver), then logs
 * in (RunPurchaser). It then loads the shop item list (CompleteUserLogin) and fetches three kinds
 * of interrupted-play data (SuspendApiRequest). CallBackSuspendResult then offers to resume or
 * goes on to the download scene. An unregistered user is created through UserCreate and sent
 * toward the tutorial. The start_avtive guard, the Repair/TakeOver button state, err, loadId and
 * mission_temporary_data are shared across these steps, and each exit path re-enables the buttons
 * and clears the guard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Audio;
using AssetBundles;
using QuavoVio;
using AW_MasterManager;
using AW_LoginBonusManager;
using AW_GameInfoManager;

public class SplashAnim : Controllable
{
	/// <summary>
	/// Exclusive upper bound for Random.Range when picking a title voice, so indices 0 to 10 are
	/// drawn.
	/// </summary>
	private const int TITLE_CALL_CHAR_MAX = 11;
	/// <summary>
	/// ハマーン追加時の音声数
	/// </summary>
	private const int TITLE_CALL_EXTRA_CHAR_MAX = 20;
	/// <summary>
	/// Message shown by UserCreateError when registration returns an unexpected result.
	/// </summary>
	private const string USER_CREATE_ERROR = "ユーザー作成に失敗しました。\r\n再度お試しください";

	/// <summary>
	/// Sampled at normTime each frame to give the logo alpha until the fade completes.
	/// </summary>
	public AnimationCurve curve = null;

	/// <summary>
	/// Fade length in seconds; normTime grows by deltaTime/duration, so with duration 2 at 60 fps
	/// each frame adds about 0.0083 and the fade ends after about 120 frames.
	/// </summary>
	public float duration = 1f;

	/// <summary>
	/// Normalized fade progress; reaching 1 ends the fade.
	/// </summary>
	public float normTime = 0f;

	/// <summary>
	/// Working color whose alpha is overwritten before every assignment to logoImg.
	/// </summary>
	public Color col = Color.white;

	public Image logoImg = null;

	/// <summary>
	/// Set once the fade reaches full alpha, after which Update does nothing.
	/// </summary>
	private bool triggered = false;
	/// <summary>
	/// Re-entry guard for DoTransition, true while a login chain is in flight; every failure and
	/// completion path sets it back to false.
	/// </summary>
	private bool start_avtive = false;


	/// <summary>
	/// Request handle from CallStack, later passed to isErr and getData in CheckTakeOver.
	/// </summary>
	private int load_takeover = -1;
	/// <summary>
	/// Request handle for the login call, read back in RunPurchaser.
	/// </summary>
	private int load_userlogin = -1;
	private int load_check = -1;
	/// <summary>
	/// Index into clip chosen at random by LoadLogoVoice and PlayLogoVoice.
	/// </summary>
	private int select_charcter_index = 0;

	/// <summary>
	/// Login response kept here because it is consumed only after the separate shop request
	/// completes.
	/// </summary>
	private Dictionary<string, object> login_data;

	/// <summary>
	/// Filled by SuspendApiRequest and handed to the download scene, with is_resume_battle set by
	/// the resume popup.
	/// </summary>
	public UISplashScene.MissionTemporaryData mission_temporary_data = new UISplashScene.MissionTemporaryData();
	/// <summary>
	/// Takeover id returned by the server, compared with the locally stored one.
	/// </summary>
	public string takeover_id = string.Empty;

	private AssetBundles.ChildrenAssetLoader voiceLoader = new ChildrenAssetLoader();


	public Button Repair;
	public Button TakeOver;

	public BlackOverlay overlay;

	/// <summary>
	/// Optional callback invoked when the user agrees to delete local data after a completed
	/// takeover.
	/// </summary>
	public Action ClearUserId;

	/// <summary>
	/// Resets the guard, hides the logo by zeroing alpha and re-enables both buttons each time the
	/// component is enabled.
	/// </summary>
	private void OnEnable() {
		start_avtive = false;

		triggered = false;
		col.a = 0f;
		logoImg.color = col;

		if(Repair != null) {
			Repair.interactable = true;
		}

		if(TakeOver != null) {
			TakeOver.interactable = true;
		}
	}


	


	/// <summary>
	/// Maps loadApi values to request handles; cleared before each batch because Dictionary.Add
	/// throws on a duplicate key.
	/// </summary>
	private Dictionary<int, int> loadId = new Dictionary<int, int>(); 
	/// <summary>
	/// Keys for loadId, cast to int.
	/// </summary>
	private enum loadApi {
		cancel_mission_temporary,
		get_mission_temporary,
		get_raid_temporary,
		get_legion_temporary
	}

	

	/// <summary>
	/// このシーンのアクションの開始
	/// </summary>
	public void DoTransition() {
		// Ignores taps while a chain is already running.
		if(start_avtive) {
			return;
		}

		Debug.Log("Re Get Flg : " + DebugParam.Instance.RetryGetReceipt);

		// With no network, shows error popup code 7 and returns before any guard or button state
		// changes.
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			UISceneManager.Instance.Transition(
				UIScene.Id.PopupMessageClose,
				new PopupModel(
					PopupModel.TitleLabel.Err,
					"通信に失敗しました。\n\nエラーコード：7",
					" ",
					new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
						{
							PopupModel.ComponentLabel.CloseBt,
							(controller, payload) => {
								UISceneManager.Instance.Back();
							}
						}
					}
				),
				useLoading: true
			);
			return;
		}

		// Reset before the chain; CallBackSuspendResult and OnConnectComplete read isUpdatePopup
		// to decide whether to show the update prompt.
		UISceneManager.Instance.isErrorBack = false;
		MasterManager.Instanse.isUpdatePopup = false;

		// Buttons are disabled so Repair and TakeOver cannot be pressed while the chain runs.
		start_avtive = true;

		if(Repair != null) {
			Repair.interactable = false;
		}

		if(TakeOver != null) {
			TakeOver.interactable = false;
		}

		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotTitleBurst();

		// Registered users go through takeover and login; others are created under the fixed name
		// "Player".
		if(UserLoginManager.Instance.IsUserRegistered()) {
			// An unfinished tutorial goes straight to the tutorial download, without any login
			// call and with the guard left set.
			if(UserLoginManager.Instance.TutorialEnd == 0) {
				UISceneManager.Instance.LocalTransition(UIScene.Id.DownLoadTutorial);
				return;
			}

			int user_id = UserLoginManager.Instance.UserId;
			string uuid = UserLoginManager.Instance.UUid;

			APIManager.Instance.init(false);
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
			load_takeover = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_TAKEOVER_INFO, postData, null);
			// Runs the stacked request and calls CheckTakeOver when it completes.
			APIManager.Instance.CallRun(new Action(CheckTakeOver));
		} else {
			StartCoroutine(UserCreate("Player"));
		}
	}

	private void CheckTakeOver() {
		// A non-zero result is a failure; 99 and 1000 show the maintenance popup built from the
		// response, any other code the generic error.
		int take_result = APIManager.Instance.isErr(load_takeover);
		if(take_result != 0) {
			if(take_result == 99 || take_result == 1000) {

				start_avtive = false;

				if(Repair != null) {
					Repair.interactable = true;
				}

				if(TakeOver != null) {
					TakeOver.interactable = true;
				}

				Maintenance(APIManager.Instance.getData(load_takeover));
				return;
			} else {
				// 通信エラー
				start_avtive = false;

				if(Repair != null) {
					Repair.interactable = true;
				}

				if(TakeOver != null) {
					TakeOver.interactable = true;
				}

				GameUtils.Error(take_result);
				return;
			}
		}

		Dictionary<string, object> result = APIManager.Instance.getData(load_takeover);
		// A response without takeover_id is reported as error 1.
		if(result == null || !result.ContainsKey("takeover_id")) {
			if(Repair != null) {
				Repair.interactable = true;
			}

			if(TakeOver != null) {
				TakeOver.interactable = true;
			}

			start_avtive = false;
			GameUtils.Error(1);
			return;
		}
		takeover_id = result["takeover_id"].ToString();

		// A stored id that differs from the server's means the data was already moved; an empty
		// stored id skips this check.
		if(UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != takeover_id) {
			if(Repair != null) {
				Repair.interactable = true;
			}

			if(TakeOver != null) {
				TakeOver.interactable = true;
			}

			start_avtive = false;
			UISceneManager.Instance.Transition(
				UIScene.Id.PopupMessageQuestion,
				new PopupModel(
					PopupModel.TitleLabel.Notice,
					"このアプリのデータはすでに引継ぎが完了しています。\n引継ぎ先のアプリにてお楽しみください。\nこのアプリからデータを削除してもよろしいですか？\n※引継ぎ先のデータは削除されません。",
					" ",
					new Dictionary <PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
						{
							PopupModel.ComponentLabel.OkBt,
							(controller, payload) => {
								if(ClearUserId != null) {
									ClearUserId();
								}

								UserLoginManager.Instance.FlushUserData();
								UISceneManager.Instance.Back();
							}
						},
						{
							PopupModel.ComponentLabel.CancelBt,
							(controller, payload) => {
								UISceneManager.Instance.Back();
							}
						}
					}
				),
				useLoading: true
			);
			return;
		}


		// Takeover check passed; now stack the login call, continued by RunPurchaser.
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		APIManager.Instance.init(false);
		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		load_userlogin = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_LOGIN, postData, null);
		APIManager.Instance.CallRun(new Action(RunPurchaser));
	}



	/// <summary>
	/// ユーザー作成成功時
	/// </summary>
	private void CreateUserEnd() {
		// クライアントのチュートリアルステップを進める
		UISceneManager.Instance.StartCoroutine(TutorialStep());
		// The tutorial-step coroutine has only been started here, so this tracking event is sent
		// without waiting for it.
		AdjustManager.Track(AdjustManager.EVENT_TYPE.tutorial_step_0100);
	}

	/// <summary>
	/// 購入履歴を取得し課金マスターを初期化
	/// グローバル変数初期化
	/// ユーザデータ初期化参照
	/// </summary>
	private void RunPurchaser() {
		Debug.Log("RunPurchaser");
		// Same error split as CheckTakeOver: 99 or 1000 lead to maintenance, other non-zero codes
		// to the generic error.
		int user_result = APIManager.Instance.isErr(load_userlogin);

		if( user_result != 0 ) {
			if(user_result == 99 || user_result == 1000) {

				start_avtive = false;

				if(Repair != null) {
					Repair.interactable = true;
				}

				if(TakeOver != null) {
					TakeOver.interactable = true;
				}

				Maintenance(APIManager.Instance.getData(load_userlogin));
				return;
			} else {
				// 通信エラー
				start_avtive = false;

				if(Repair != null) {
					Repair.interactable = true;
				}

				if(TakeOver != null) {
					TakeOver.interactable = true;
				}

				GameUtils.Error(user_result);
				return;
			}
		}

		login_data = APIManager.Instance.getData(load_userlogin);

		// The shop list request runs on UISceneManager and calls CompleteUserLogin when done,
		// which then reads login_data.
		UISceneManager.Instance.StartCoroutine(new ShopBuyItemListModel().ApiRequest(CompleteUserLogin));
	}


	private void CompleteUserLogin() {
		// Both managers are initialized from the same login response.
		LoginBonusManager.Instance.init(login_data);
		GameInfoManager.Instance.init(login_data);

		// Sends "true" only when EventNotice is 1, and "false" for any other value.
		GrowthbeatManager.SetTag(
			GrowthbeatManager.Tag.NotificationReceiveSetting,
			(UserLoginManager.Instance.setting.EventNotice == 1 ? "true" : "false")
		);

		
		if(Repair != null) {
			Repair.interactable = true;
		}

		if(TakeOver != null) {
			TakeOver.interactable = true;
		}

		// The guard is cleared before the suspend lookup, so the buttons are live while the popup
		// is decided.
		start_avtive = false;
		// Paired with EndConnect at the start of CallBackSuspendResult.
		UISceneManager.Instance.StartConnect(0.5f);

		UISceneManager.Instance.StartCoroutine(SuspendApiRequest(() => {
			CallBackSuspendResult();
		}));

	}

	/// <summary>
	/// Sends the mission, raid and legion temporary requests as one batch, polls isFinish once per
	/// frame, then reads each result in turn. err keeps the last failure in that order, so if
	/// mission fails with 5 and legion with 99, err ends as 99. Successful non-null data is merged
	/// into mission_temporary_data. The callback runs while the connection indicator is still
	/// shown.
	/// </summary>
	public IEnumerator SuspendApiRequest(Action callback = null) {

		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		APIManager.Instance.init(false);
		loadId.Clear();
		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.MISSION_GET_INTERRUPT, postData, null);
		loadId.Add((int)loadApi.get_mission_temporary, id);

		postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_RAID_TEMPORARY, postData, null);
		loadId.Add((int)loadApi.get_raid_temporary, id);

		postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_LEGION_TEMPORARY, postData, null);
		loadId.Add((int)loadApi.get_legion_temporary, id);

		APIManager.Instance.CallRun(null, true, true);
		while(!APIManager.Instance.isFinish()) {
			yield return null;
		}

		// err is reset here so an earlier run's value does not leak into this one.
		err = 0;
		int api_result = APIManager.Instance.isErr(loadId[(int)loadApi.get_mission_temporary]);
		if(api_result == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.get_mission_temporary]);
			if(data != null) {
				mission_temporary_data.init(data);
			}
		} else {
			err = api_result;
		}

		api_result = APIManager.Instance.isErr(loadId[(int)loadApi.get_raid_temporary]);
		if(api_result == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.get_raid_temporary]);
			if(data != null) {
				mission_temporary_data.RaidInit(data);
			}
		} else {
			err = api_result;
		}

		api_result = APIManager.Instance.isErr(loadId[(int)loadApi.get_legion_temporary]);
		if(api_result == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.get_legion_temporary]);
			if(data != null) {
				mission_temporary_data.LegionInit(data);
			}
		} else {
			err = api_result;
		}

		if(callback != null) { // コールバックはコネクト解除前に呼ばれます
			callback();
		}

	}

	/// <summary>
	/// Closes the connection indicator, then checks in order: update prompt, no error (resume popup
	/// or download), error 99 (maintenance), otherwise the generic error.
	/// </summary>
	private void CallBackSuspendResult() {
		UISceneManager.Instance.EndConnect();

		if(MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup) {
			start_avtive = false;

			if(Repair != null) {
				Repair.interactable = true;
			}

			if(TakeOver != null) {
				TakeOver.interactable = true;
			}

			GameUtils.showUpdate();

		} else if(err == 0) {
			// 中断情報の存在
			if(mission_temporary_data.mission_masters_id != 0 || mission_temporary_data.event_raid_boss_summaries_id != 0 || mission_temporary_data.event_team_masters_id != 0 || mission_temporary_data.event_team_extra_legion_masters_id != 0) {
				// Reached when any of the four temporary ids is non-zero.
				UISceneManager.Instance.Transition(
					UIScene.Id.PopupMessageQuestion,
					new PopupModel(
						PopupModel.TitleLabel.Confirm,
						"ミッションの中断データがあります。\nミッションを再開しますか?",
						" ",
						new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
							{
								PopupModel.ComponentLabel.OkBt,
								(controller, payload) => {
									//ミッション再開
									mission_temporary_data.is_resume_battle = true;
									// Resume goes to download with the saved data and
									// is_resume_battle true.
									UISceneManager.Instance.Transition(UIScene.Id.Download, mission_temporary_data);
								}
							},
							{
								PopupModel.ComponentLabel.CancelBt,
								(controller, payload) => {
									//初期化してダウンロードへ
									mission_temporary_data.is_resume_battle = false;
									// Declining cancels the interrupted data via ApiRequest, and
									// OnConnectComplete then routes on the resulting err.
									UISceneManager.Instance.StartCoroutine(ApiRequest(() => {
										OnConnectComplete();
									}));
								}
							}
						}
					),
					useLoading: true
				);
			} else {
				// No interrupted data, so the stored recovery quest name is cleared before
				// downloading.
				UserLoginManager.Instance.RecovQuestName = string.Empty;
				//中断情報なしの為ダウンロードへ
				UISceneManager.Instance.Transition(UIScene.Id.Download, mission_temporary_data);
			}
		} else if(err == 99) {
			// Here only 99 leads to maintenance, and through GameUtils.Maintenance rather than the
			// response message; 1000 falls to the generic error.
			if(Repair != null) {
				Repair.interactable = true;
			}

			if(TakeOver != null) {
				TakeOver.interactable = true;
			}

			start_avtive = false;
			GameUtils.Maintenance();
		} else {
			// 通信エラー
			if(Repair != null) {
				Repair.interactable = true;
			}

			if(TakeOver != null) {
				TakeOver.interactable = true;
			}

			start_avtive = false;

			GameUtils.Error(err);
		}
	}

	/// <summary>
	/// Popup OK handler: creates a user with the typed name when CheckUserName_ accepts it,
	/// otherwise restores the UI and shows an error popup whose buttons both go back.
	/// </summary>
	private void OnOk_(PopupController controller, PopupModel.Payload payload){
		if(CheckUserName_(payload.userInput)){
			StartCoroutine(UserCreate(payload.userInput));
		}else{
			if(Repair != null) {
				Repair.interactable = true;
			}

			if(TakeOver != null) {
				TakeOver.interactable = true;
			}

			start_avtive = false;
			UISceneManager.Instance.SetCheckpoint();
			UISceneManager.Instance.LocalTransition(
				UIScene.Id.PopupMessage,
				new PopupModel(
					PopupModel.TitleLabel.Err,
					"エラーが検出されました。",
					string.Empty,
					new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
						{
							PopupModel.ComponentLabel.OkBt,
							(controller1, payload1) => {
								UISceneManager.Instance.Back();
							}
						},
						{
							PopupModel.ComponentLabel.CancelBt,
							(controller1, payload1) => {
								UISceneManager.Instance.Back();
							}
						}
					}
				)
			);
		}
	}

	/// <summary>
	/// ユーザー名をチェック
	/// </summary>
	/// <param name="userName">使用チェックするユーザー名のstring</param>
	private  bool CheckUserName_(string userName) {
		//ユーザーネーム形式チェック
		if(userName == string.Empty) {
			// Only an exact empty string is rejected; any other value, whitespace included,
			// passes.
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// チュートリアルステップ100へ送信
	/// </summary>
	/// <returns>The step.</returns>
	private IEnumerator TutorialStep() {
		// Sends tutorial step 100 and waits; on failure it shows the error and stops, on success
		// it continues to TutorialStepEnd.
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		APIManager.Instance.init(false);
		loadId.Clear();
		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUpdateTutorialStep(user_id, uuid, 100);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.UPDATE_TUTORIAL_STEP, postData, null);

		APIManager.Instance.CallRun(null, true, true);
		while(!APIManager.Instance.isFinish()) {
			yield return null;
		}

		err = 0;
		int api_result = APIManager.Instance.isErr(id);
		if(api_result == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData(id);
		} else {
			err = api_result;
			GameUtils.Error(err);
			yield break;
		}

		TutorialStepEnd();
	}

	/// <summary>
	/// チュートリアルステップ
	/// </summary>
	private void TutorialStepEnd() {
		// When TutorialStart is 0, the step is sent again through StepConnect, which also marks
		// the tutorial as started; otherwise it goes straight to the tutorial download.
		if(UserLoginManager.Instance.TutorialStart == 0) {
			StartCoroutine(StepConnect());
		} else {
			UISceneManager.Instance.LocalTransition(UIScene.Id.DownLoadTutorial);
		}
	}

	/// <summary>
	/// チュートリアルステップを送信してチュートリアルへ
	/// </summary>
	/// <returns>The connect.</returns>
	private IEnumerator StepConnect() {
		// Sends step 100 and records any failure in err, but continues either way.
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		APIManager.Instance.init(false);
		loadId.Clear();
		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUpdateTutorialStep(user_id, uuid, 100);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.UPDATE_TUTORIAL_STEP, postData, null);

		APIManager.Instance.CallRun(null, true, true);
		while(!APIManager.Instance.isFinish()) {
			yield return null;
		}

		err = 0;
		int api_result = APIManager.Instance.isErr(id);
		if(api_result == 0) {
			Dictionary<string, object> user = APIManager.Instance.getData(id);
		} else {
			err = api_result;
		}

		// Runs whatever api_result was, so the tutorial always starts from here.
		UserLoginManager.Instance.TutorialStart = 1;
		UISceneManager.Instance.LocalTransition(UIScene.Id.DownLoadTutorial);
	}

	/// <summary>
	/// ユーザー作成
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="name">Name.</param>
	private IEnumerator UserCreate(string name) {
		// Polls RegisterUser once per frame: 0 means still sending, 1 done, 99 maintenance, and
		// any other value resets registration and shows the create error.
		while(true) {
			int result = UserLoginManager.Instance.RegisterUser(name);

			if(result == 0) { //通信中
				yield return null;
			} else if(result == 1) { //完了
				break;
			} else if(result == 99) {
				// The maintenance message is read from the response at handle 0.
				Maintenance(APIManager.Instance.getData(0));
				yield break;
			} else { //エラー
				UserLoginManager.Instance.RegisterUserReset();
				UserCreateError();
				yield break;
			}
		}

		if(Repair != null) {
			Repair.interactable = true;
		}

		if(TakeOver != null) {
			TakeOver.interactable = true;
		}

		start_avtive = false;
		CreateUserEnd();
	}

	#region プライベート関数

	/// <summary>
	/// Alpha is sampled before normTime advances, and at the end it is forced to 1 so the final
	/// value does not depend on the curve's end point.
	/// </summary>
	private void Update() {
		if( triggered ) {
			return;
		}

		col.a = curve.Evaluate( normTime  );
		logoImg.color = col;

		normTime += Time.deltaTime / duration;
		if( normTime >= 1f && !triggered ) {
			col.a = 1f;
			logoImg.color = col;

			triggered = true;
		}
	}
	#endregion

	public AudioClip[] clip;

	/// <summary>
	/// Stops any playing character voice and draws a fresh index, from 0 to 19 when SixQuest is 1
	/// and from 0 to 10 otherwise, without playing a clip.
	/// </summary>
	public void LoadLogoVoice() {
		//キャラクター音声停止
		Audio.SimpleAudioPlayer.Instance.StopDefaultVOICE();
		//全キャラ開放されていたら、ランダム値をかえる。５キャラだったら、11乱数、全キャラ開放されていたら20乱数。
		//６キャラ目 (ハマーン・カーン) 解放フラグON  0:OFF 1:ON
		if(UserLoginManager.Instance.SixQuest == 1) {
			//ハマーンの分音声増えたので、乱数値を増やす
			select_charcter_index = UnityEngine.Random.Range(0, TITLE_CALL_EXTRA_CHAR_MAX);
		} else {
			select_charcter_index = UnityEngine.Random.Range(0, TITLE_CALL_CHAR_MAX);
		}

	}

	/// <summary>
	/// タッチ音声を再生する
	/// </summary>
	public void PlayLogoVoice() {
		//キャラクター音声停止
		Audio.SimpleAudioPlayer.Instance.StopDefaultVOICE();
		//全キャラ開放されていたら、ランダム値をかえる。５キャラだったら、11乱数、全キャラ開放されていたら20乱数。
		//６キャラ目 (ハマーン・カーン) 解放フラグON  0:OFF 1:ON
		if(UserLoginManager.Instance.SixQuest == 1) {
			//ハマーンの分音声増えたので、乱数値を増やす
			select_charcter_index = UnityEngine.Random.Range(0, TITLE_CALL_EXTRA_CHAR_MAX);
		} else {
			select_charcter_index = UnityEngine.Random.Range(0, TITLE_CALL_CHAR_MAX);
		}

		// clip needs at least 20 entries when SixQuest is 1, and 11 otherwise, or this index
		// throws.
		SimpleAudioPlayer.Instance.PlayVoiceOneShot(this.clip[select_charcter_index]);
	}

	/// <summary>
	/// Shared result code written by SuspendApiRequest, TutorialStep, StepConnect and ApiRequest,
	/// and read by CallBackSuspendResult, OnConnectComplete and OnTransitionEnd.
	/// </summary>
	private int err;

	/// <summary>
	/// 途中情報のキャンセル・もしくは消去
	/// </summary>
	/// <param name="callback"></param>
	/// <returns></returns>
	public IEnumerator ApiRequest(Action callback = null)
	{
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		APIManager.Instance.init(false);
		loadId.Clear();
		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		// Only one cancel request is sent, chosen by priority: mission first, then raid, then team
		// event.
		if(mission_temporary_data.mission_masters_id != 0) {
			id = APIManager.Instance.CallStack(APIDefine.API_IDS.MISSION_CANCEL_INTERRPUT, postData, null);
		} else if(mission_temporary_data.event_raid_boss_summaries_id != 0) {
			id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_RAID_CANCEL_TEMPORARY, postData, null);
		} else if(mission_temporary_data.event_team_masters_id != 0) {
			id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_LEGION_CANCEL_TEMPORARY, postData, null);
		}

		loadId.Add((int)loadApi.cancel_mission_temporary, id);

		APIManager.Instance.CallRun(null, true, true);
		while(!APIManager.Instance.isFinish()) {
			yield return null;
		}

		err = 0;
		int api_result = APIManager.Instance.isErr(loadId[(int)loadApi.cancel_mission_temporary]);
		if(api_result == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.cancel_mission_temporary]);
		} else {
			err = api_result;
		}

		// Runs whether or not the cancel request succeeded, before the callback.
		UserLoginManager.Instance.DeleteMissionClearFlg();

		if(callback != null) {
			callback();
		}
	}


	/// <summary>
	/// On error it first goes back, then reports the error from OnTransitionEnd once that
	/// transition finishes.
	/// </summary>
	public void OnConnectComplete() {
		if(MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup) {
			GameUtils.showUpdate();
		} else if(err == 0) {
			UserLoginManager.Instance.RecovQuestName = string.Empty;
			UISceneManager.Instance.Transition(UIScene.Id.Download, mission_temporary_data);
		} else {
			UISceneManager.Instance.OnTransitionEnd.AddListener(OnTransitionEnd);
			UISceneManager.Instance.Back();
		}
	}

	private void OnTransitionEnd(UIScene s) {
		// The listener removes itself first so it fires only once per Back.
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(OnTransitionEnd);

		if(err == 99) {
			GameUtils.Maintenance();
		} else {
			GameUtils.Error(err);
		}
	}

	//スキップだと、マスタデータが無いのでここで呼びます。
	public IEnumerator SkipTutorial() {
		// Sends tutorial step 9999, then one single gasha draw, as two sequential batches; either
		// failure stops through SkipTutorialFailed. Success sets TutorialEnd to 1 and calls
		// DoTransition again, which now passes the tutorial check and goes on to takeover and
		// login.
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		
		APIManager.Instance.init(false);

		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUpdateTutorialStep(user_id, uuid, 9999);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.UPDATE_TUTORIAL_STEP, postData, null);

		APIManager.Instance.CallRun(null, true, true);
		while(!APIManager.Instance.isFinish()) {
			yield return null;
		}

		if(SkipTutorialFailed(id)) {
			yield break;
		}

		APIManager.Instance.init(false);
		postData = AW_API_PostCreate.PostCreate.PostGashaExe(user_id, uuid, 1, 1, AW_API_PostCreate.PostCreate.GashPlayType.Single);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.GASHA_EXE, postData, null);

		APIManager.Instance.CallRun(null, true, true);
		while(!APIManager.Instance.isFinish()) {
			yield return null;
		}

		if(SkipTutorialFailed(id)) {
			yield break;
		}

		UserLoginManager.Instance.TutorialEnd = 1;

		if(Repair != null) {
			Repair.interactable = true;
		}

		if(TakeOver != null) {
			TakeOver.interactable = true;
		}

		// Must be false before DoTransition, or its guard returns immediately.
		start_avtive = false;
		DoTransition();
	}

	/// <summary>
	/// Returns false on success; on failure restores the buttons and guard, shows the error and
	/// returns true so the caller stops.
	/// </summary>
	private bool SkipTutorialFailed(int id) {
		int api_result = APIManager.Instance.isErr(id);
		if(api_result == 0) {
			return false;
		}

		if(Repair != null) {
			Repair.interactable = true;
		}

		if(TakeOver != null) {
			TakeOver.interactable = true;
		}

		start_avtive = false;
		GameUtils.Error(api_result);
		return true;
	}

	/// <summary>
	/// メンテナンス
	/// </summary>
	/// <param name="data"></param>
	private void Maintenance(Dictionary<string, object> data) {
		if(Repair != null) {
			Repair.interactable = true;
		}

		if(TakeOver != null) {
			TakeOver.interactable = true;
		}

		start_avtive = false;
		// Keeps the text before the first '[' of msg; for example "A＿B[x]" becomes "A\nB" on the
		// next line. data must contain "msg".
		string[] dev = data["msg"].ToString().Split('[');

		//メンテの復旧予定時刻に改行入っているからってことで
		string dev2 = dev[0].ToString().Replace("＿", "\n");

		APIManager.Instance.init(false);
		UISceneManager.Instance.LocalTransition(
			UIScene.Id.Maintenance,
			new MaintenancePopupModel(
				PopupModel.TitleLabel.Maintenance,
				dev2,
				new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
					{
						PopupModel.ComponentLabel.CloseBt,
						(controller, payload) => {
							UISceneManager.Instance.Back();
						}
					}
				}
			)
		);
	}

	/// <summary>
	/// ユーザー作成エラー
	/// </summary>
	private void UserCreateError() {
		// Restores the buttons and guard, then shows USER_CREATE_ERROR with an OK button that goes
		// back.
		if (Repair != null)
		{
			Repair.interactable = true;
		}

		if (TakeOver != null)
		{
			TakeOver.interactable = true;
		}

		start_avtive = false;
		APIManager.Instance.init(false);
		UISceneManager.Instance.LocalTransition(
			UIScene.Id.PopupMessage,
			new PopupModel(
				PopupModel.TitleLabel.Err,
				USER_CREATE_ERROR,
				string.Empty,
				new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
					{
						PopupModel.ComponentLabel.OkBt,
						(controller, payload) => {
							UISceneManager.Instance.Back();
						}
					}
				}
			)
		);
	}
}
