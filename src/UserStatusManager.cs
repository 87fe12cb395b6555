/*
 * Holds the player's status and stone models, keeps their displayed stamina in step with elapsed
 * game time and pushes both to the top and navigation bars. ApiRequest is a coroutine that fetches
 * status and profile from the server and initialises the two models. UpdateRefreshForAPI and
 * recoverCalculation turn stored recovery timestamps into current in-game stamina, time left until
 * full, and rescheduled local notifications. Two stamina kinds run side by side: the Ae one
 * recovers a point every 300 seconds and the battle one a point every 600 seconds. Battle spending
 * is written back through UpdateRecoverForBattle, based on the recovered in-game values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using AW_GameTimeManager;
using QuavoVio;

public class UserStatusManager
{
	// Singleton
	private static UserStatusManager instance = null;

	public static UserStatusManager Instance{
		get{
			if( instance == null ){
				instance = new UserStatusManager();
			}
			return instance;
		}
		// Assignments through this setter are discarded.
		protected set{}
	}

	//データから、値を取り出すために
	private UserStatusModel status_model = new UserStatusModel();

	public UserStatusModel UserStatusModel{
		get{return this.status_model;}
		// This setter is empty too, so the model instance can only be read, never replaced.
		protected set{}
	}

	private UserStoneModel	stone_model  = new UserStoneModel();

	public UserStoneModel UserStoneModel{
		get{return this.stone_model;}
		protected set{}
	}


	// アプリ内で使うパラメータ
	
	// プレゼント残数
	private int _present_count;
	public int PresentCount{
		set{
			_present_count = value;
		}
		get{
			return _present_count;
		}
	}
	
	// フレンド受取数の残数
	private int _friend_receive_count;
	public int FriendReceiveCount{
		set{
			_friend_receive_count = value;
		}
		get{
			return _friend_receive_count;
		}
	}

	//表示するビュー
	private TopBarView view;
	public TopBarView TopBarView {
		set {
			view = value;
		}
		get {
			return view;
		}
	}

	public NavigationBarView NavBarView {
		get;
		set;
	}

	//データのロード完了
	private bool load_flg;
	//ロード中にエラーが出てたら
	public int err;

	private enum loadApi
	{
		userprof,
	}
	private Dictionary<int, int> loadId = new Dictionary<int, int>();

	private UserStatusManager()
	{
	}
	

	//データのリフレッシュ
	public void RefreshDisplay()
	{
		// Each view is optional; a null view simply skips its redraw.
		if (view != null) {
			view.Display(this.status_model, this.stone_model);
		}

		if (this.NavBarView != null) {
			this.NavBarView.Display(this.status_model);
		}
	}


	//バトルの消費を加算・計算する
	public void UpdateRecoverForBattle(int use, bool flgAe = true)
	{
		if ( flgAe ) {
			// Subtracts from the recovered in-game value rather than the stored one, so points
			// regained since the last timestamp are counted before the cost is taken. With flgAe
			// false, the same is done for battle stamina.
			status_model.NowStamina = status_model.IngameNowStamina - use;
		} else {
			status_model.NowBattleStamina = status_model.IngameNowBattleStamina - use;
		}
	}

	// Writes back the recovered in-game values of both staminas without taking any cost.
	public void UpdateRecoverForBattle()
	{
		UpdateRecoverForBattle(0);
		UpdateRecoverForBattle(0, false);
	}

	public void UpdateRefreshForAPI(object data)
	{
		var json = (Dictionary<string,object>)data;
		if (json.ContainsKey("previous_recovery_time")) {
			// Server timestamps are Unix seconds; they are stored as date strings with the
			// game-clock shift and parsed back in recoverCalculation.
			Int64 recovery_time					 = Convert.ToInt32(json["previous_recovery_time"]);
			status_model.PreviousRecoveryTime = GameTimeManager.Instance.UnixToDateString(recovery_time);			
		}
		if (json.ContainsKey("previous_recovery_time_battle_stamina")) {
			Int64 recovery_time_battle_stamina	 = Convert.ToInt32(json["previous_recovery_time_battle_stamina"]);
			status_model.previous_recovery_time_battle_stamina = GameTimeManager.Instance.UnixToDateString(recovery_time_battle_stamina);			
		}
		// Recomputes immediately so the new timestamps take effect.
		recoverCalculation();
	}

	//DB処理
	public void UpdateRefreshDisplay()
	{
		// Works like RefreshDisplay but recomputes stamina before drawing.
		recoverCalculation();

		if (view != null) {
			view.Display(this.status_model, this.stone_model);
		}
		
		if (this.NavBarView != null) {
			this.NavBarView.Display(this.status_model);
		}
	}

	
	//回復処理。表示もここで操作する。
	//表示の更新はタイマー処理で行い、画面を推移させれば更新がかかるようにする
	//DBから持ってくるのは前回の時刻(previous_recovery_time)
	public void recoverCalculation()
	{
		// Returns before any timestamp is parsed when the Ae recovery time has not been set.
		if (status_model.PreviousRecoveryTime == null) {
			return;
		}
		
		//データの時刻とサーバーの時刻の差を出して、回復量と最大値から現在値を計算する
		//計算のタイミングで更新されたものも保存し、前回実施から5分経過してなくてもその時間は使われるようにする
		//回復間隔分の秒数を掛けて加算し、データとの差を出す
		
		System.DateTime previous = System.DateTime.Parse(status_model.PreviousRecoveryTime);
		System.DateTime previous_battle_stamina = System.DateTime.Parse (status_model.previous_recovery_time_battle_stamina); 
		System.DateTime now = GameTimeManager.Instance.Now;
		
		//回復した後の数字を出すために、回復前に保存
		//消費等回復以外で増減した分もここで保存する
		//そうしないと、回復時間を通過したにもかかわらず、回復後のサーバー時刻を渡して
		//また同じ時刻で表示する状態になってしまう

		System.TimeSpan betweenStamina = now - previous;
		System.TimeSpan betweenBattleStamina = now - previous_battle_stamina;

		int rows = Mathf.FloorToInt((float)betweenStamina.TotalSeconds);		//経過秒数の総数//1692/300=5
		// The integer division happens before the float cast, so a partly elapsed interval adds
		// nothing.
		int staminaRecoveryCount = Mathf.FloorToInt((float)(rows / 300)); //回復の回数

		int row2 = Mathf.FloorToInt((float)betweenBattleStamina.TotalSeconds);		//経過秒数の総数//1692/300=5
		int battleStaminaRecoveryCount = Mathf.FloorToInt((float)(row2 / 600)); //回復の回数
		
		//アエル
		if (status_model.NowStamina >= status_model.MaxStamina) {
			//すでに最大値を超えてる（見間違い防止)
			status_model.IngameNowStamina = status_model.NowStamina;
			// A stored value already at or above the maximum is shown as it is, with no time
			// remaining.
			status_model.RestStaminaTime  = 0;
		} else if (status_model.NowStamina + staminaRecoveryCount >= status_model.MaxStamina) {
			//回復を足せば最大になる（回復時間と見間違えないために、現在値をそのままにする）
			status_model.IngameNowStamina = status_model.MaxStamina;
			// When the recovered points would reach the maximum, the value is clamped to the
			// maximum.
			status_model.RestStaminaTime  = 0;
		} else {
			//加算できる
			status_model.IngameNowStamina = status_model.NowStamina + staminaRecoveryCount;
			int restCount = status_model.MaxStamina - status_model.IngameNowStamina;
			// Time until full is the remaining points times 300, less the seconds already spent in
			// the current interval. Example: 700 s elapsed, stored 10, max 20 gives 2 points
			// recovered, an in-game value of 12, and 8*300-100 = 2300 seconds.
			status_model.RestStaminaTime  = restCount * 300 - (rows % 300);
		}
		
		//BE
		if (status_model.NowBattleStamina >= status_model.MaxBattleStamina) {
			//すでに最大値を超えてる（見間違い防止)
			status_model.IngameNowBattleStamina = status_model.NowBattleStamina;
			status_model.RestBattleStaminaTime  = 0;
		} else if (status_model.NowBattleStamina + battleStaminaRecoveryCount >= status_model.MaxBattleStamina) {
			//回復を足せば最大になる（回復時間と見間違えないために、現在値をそのままにする）
			status_model.IngameNowBattleStamina = status_model.MaxBattleStamina;
			status_model.RestBattleStaminaTime  = 0;
		} else {
			//加算できる
			status_model.IngameNowBattleStamina = status_model.NowBattleStamina + battleStaminaRecoveryCount;
			int restCount = status_model.MaxBattleStamina - status_model.IngameNowBattleStamina;
			// Same rule with a 600-second interval. Example: 1300 s elapsed, stored 3, max 10
			// gives 2 points, an in-game value of 5, and 5*600-100 = 2900 seconds.
			status_model.RestBattleStaminaTime  = restCount * 600 - (row2 % 600);
		}

		if (status_model.now_stamina != status_model.before_ae) {
			// Runs only when the stored value differs from the last one acted on, so repeated
			// refreshes do not keep rescheduling. The old reminder is cancelled first; a new one
			// is set to fire when full only if time remains and the AeNotice setting is on.
			LocalNotificationManager.Cancel(LocalNotificationManager.NOTIFICATION_ID.RECOVER_AE);
			if ( 0 < status_model.RestStaminaTime ) {
				Debug.Log("Please Push AE:"+status_model.RestStaminaTime);
				if (SettingModelData.Is(UserLoginManager.Instance.setting.AeNotice)) {
					LocalNotificationManager.CreateScheduledNotification(status_model.RestStaminaTime, LocalNotificationManager.NOTIFICATION_ID.RECOVER_AE);
				}
			}
			// Remembered so the next call reschedules only after the value changes again.
			status_model.before_ae = status_model.now_stamina;
		}

		if (status_model.now_battle_stamina != status_model.before_be) {
			// The same cancel-then-reschedule rule for battle stamina, gated by BeNotice.
			LocalNotificationManager.Cancel(LocalNotificationManager.NOTIFICATION_ID.RECOVER_BE);
			if ( 0 < status_model.RestBattleStaminaTime ) {
				Debug.Log("Please Push BE:"+status_model.RestBattleStaminaTime);
				if (SettingModelData.Is(UserLoginManager.Instance.setting.BeNotice)) {
					LocalNotificationManager.CreateScheduledNotification(status_model.RestBattleStaminaTime, LocalNotificationManager.NOTIFICATION_ID.RECOVER_BE);
				}
			}
			status_model.before_be = status_model.now_battle_stamina;
		}
	}
	
	//API通信を行う(userstatusとuserprofを分けた理由は、他でも使うから。
	//ここに入れるとここでしか使えなくなる。
	//利用箇所：アイテム（フォロー状態）、フレンド選択(フレンドの数）
	public IEnumerator ApiRequest(Action callback = null)
	{
		load_flg = false;
		int id      = -1;
		int id_prof = -1;
		int user_id = UserLoginManager.Instance.UserId;
		var uuid = UserLoginManager.Instance.UUid;
		
		// Both requests are queued on the shared APIManager and then run together.
		APIManager.Instance.init(false);
		loadId.Clear();
		Dictionary<string, string> postData; 

		//ユーザーステータスの取得
		postData = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_STATUS, postData, null);
		
		//UserProfileの取得
		postData = AW_API_PostCreate.PostCreate.PostUserProfile(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid, (int)loadApi.userprof);
		id_prof = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_PROFILE, postData, null);
		
		APIManager.Instance.CallRun(null, true, true);
		
		//通信が終わるのを待つ
		while (!APIManager.Instance.isFinish())
		{
			// Yields one frame per loop until both calls have finished.
			yield return null;
		}
		
		// A non-zero code skips that model's init and is kept in err; if both calls fail, the
		// profile's code overwrites the status one.
		int api_err = APIManager.Instance.isErr(id);
		if (api_err == 0) {
			Dictionary<string,object> data = APIManager.Instance.getData(id);
			Dictionary<string,object> user_status = (Dictionary<string,object>)data["user_status"];
			status_model.init( user_status );
		} else {
			load_flg = true;
			err = api_err;
		}
		
		api_err = APIManager.Instance.isErr(id_prof);
		if (api_err == 0) {
			Dictionary<string,object> data = APIManager.Instance.getData(id_prof);
			Dictionary<string,object> user_stone = (Dictionary<string,object>)data["user_stone"];
			stone_model.init ( user_stone );
		} else {
			load_flg = true;
			err = api_err;
		}
		
		// The load is flagged complete and the callback runs whether or not either call failed, so
		// callers must check err.
		load_flg = true;
		//ロード完了
		if (callback != null) {
			callback ();
		}
	}
}
