/*
 * Turns the server's login-bonus payload into per-bonus records plus a queue of bonus ids still to
 * be handed out. init must run first. For each bonus master it filters by the open window against
 * the game clock, sets the current login count from the user records (or, for type 3, from days
 * since opening), and gathers rewards keyed by login count. A bonus is queued only when some
 * reward sits at exactly its current count, it is not type 4 and it is not a comeback bonus.
 * Comeback bonuses come out through getCombackNextBonusId instead, and only when the payload's
 * is_comeback is 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

//----------------------------------------------
// LoginBonusManager
// funciton : ログインボーナス
//----------------------------------------------
namespace AW_LoginBonusManager{
	/// <summary>
	/// ログインボーナス
	/// </summary>
	public class LoginBonusManager
	{
		/**
		 * member
		 */
		private static LoginBonusManager _instance;
		/// <summary>
		/// Keyed by bonus master id; the Dictionary.Add in init throws if the payload repeats an
		/// id.
		/// </summary>
		private Dictionary<int, BonusData> _bonus_data;		// ボーナスデータ
		
		/// <summary>
		/// Holds ids in payload order; getNextBounusId takes them from the front.
		/// </summary>
		private List<int> _active;							// ログイン有効データのキュー
		
		private bool _is_comback;							// カムバックボーナスの有無
		
		/// <summary>
		/// Holds at most one entry, because the payload carries a single comeback master object.
		/// </summary>
		private List<CombackData> _comback_data;			// カムバックボーナス
		
		
		/**
		 * constructor
		 */
		public LoginBonusManager()
		{
		}
		/**
		 * method access
		 */
		public static LoginBonusManager Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new LoginBonusManager();
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// ログインボーナスへのアクセス
		/// </summary>
		/// <value>The bonus.</value>
		public Dictionary<int, BonusData> Bonus
		{
			get
			{
				// ログインボーナスの取得
				return _bonus_data;
			}
		}

		/// <summary>
		/// カムバックボーナスへのアクセス
		/// </summary>
		/// <value>The comeback bonus.</value>
		public List<CombackData> ComebackBonus
		{
			get
			{
				// カムバックボーナスの取得
				return _comback_data;
			}
		}

		/// <summary>
		/// カムバックボーナスの所持確認
		/// </summary>
		/// <value><c>true</c> if is comback; otherwise, <c>false</c>.</value>
		public bool isComback {
			get {
				return _is_comback;
			}
		}
		
		/**
		 * init
		 */
		public void init( Dictionary<string, object> data )
		{
			// A null payload leaves every field untouched, including earlier data and the comeback
			// flag.
			if(data == null) {
				return;
			}
			
			// These are created before the key check, so a payload missing any of the three lists
			// still ends with an empty dictionary and queue rather than null ones.
			this._bonus_data = new Dictionary<int, BonusData>();
			this._active = new List<int>();

			// 取得したデータを整理する
			// master_data
			// login_bonus_masters
			// user_period_login_managers
			// login_bonus_reward_masters_list

			// verify
			if(data.ContainsKey("login_bonus_masters") && data.ContainsKey("user_period_login_managers") && data.ContainsKey("login_bonus_reward_masters_list")) {
				List<object> data_bonus = (List<object>)data["login_bonus_masters"];
				List<object> data_user = (List<object>)data["user_period_login_managers"];
				List<object> data_masters = (List<object>)data["login_bonus_reward_masters_list"];
				
				// verify
				if(data_bonus == null) {
					// The early returns here also skip the is_comeback handling at the end of
					// init.
					return;
				}
				if(data_user == null) {
					return;
				}
				if(data_masters == null) {
					return;
				}
				
				// カムバックボーナスを脇に取って置く
				this._comback_data = new List<CombackData>();
				if (data.ContainsKey("comeback_bonus_master")) {
					Dictionary<string,object> data_comeback = (Dictionary<string,object>)data["comeback_bonus_master"];
					// An empty comeback object means there is no comeback bonus, and its fields
					// are read only when it has entries.
					if (data_comeback.Count > 0) {
						CombackData tmp_com = new CombackData();
						tmp_com.id						= Convert.ToInt32(data_comeback["id"]);
						tmp_com.login_bonus_masters_id	= Convert.ToInt32(data_comeback["login_bonus_masters_id"]);
						tmp_com.validity_period_date_count = Convert.ToInt32(data_comeback["validity_period_date_count"]);
						tmp_com.open					= data_comeback["open_datetime"].ToString();
						tmp_com.close					= data_comeback["close_datetime"].ToString();
						this._comback_data.Add(tmp_com);
					}
				}
				
				foreach( object obj in data_bonus ) {
					Dictionary<string,object> src = (Dictionary<string,object>)obj;
					// set data
					BonusData tmp_data = new BonusData();
					Dictionary<string,object> tmp_date;
					// Open and close times arrive as nested objects; their date field is the text
					// later given to DateTime.Parse.
					tmp_date = (Dictionary<string,object>)src["open_datetime"];
					tmp_data.open			= tmp_date["date"].ToString();
					tmp_date = (Dictionary<string,object>)src["close_datetime"];
					tmp_data.close			= tmp_date["date"].ToString();
					tmp_data.id				= Convert.ToInt32(src["id"]);
					
					bool comeback_flg = false;
					// A bonus counts as comeback when a comeback entry points at its id. Such
					// bonuses skip the open-window filter and the type 3 count override.
					foreach(CombackData com in this._comback_data) {
						if (tmp_data.id == com.login_bonus_masters_id) {
							comeback_flg = true;
							break;
						}
					}
					
					// 表示期限外のデータ(カムバック以外)は無視
					if (!comeback_flg && !__openCheck(DateTime.Parse(tmp_data.open), DateTime.Parse(tmp_data.close))) {
						// Bonuses that are not comeback and fall outside their open window are
						// dropped before any reward work.
						continue;
					}
					
					tmp_data.name			= src["name"].ToString();
					tmp_data.type			= Convert.ToInt32(src["login_bonus_type_masters_id"]);
					tmp_data.reward_group_id= Convert.ToInt32(src["login_bonus_reward_masters_group_id"]);
					tmp_data.period_count	= Convert.ToInt32(src["period_count"]);
					tmp_data.loop_flg		= Convert.ToInt32(src["loop_flag"]) > 0 ? true : false;
					// This default is used when no user record matches the bonus.
					tmp_data.login_count	= 1;			// 初回プレゼントポヨ
					
					// ログイン回数検索
					foreach( object user in data_user ) {
						Dictionary<string,object> source = (Dictionary<string,object>)user;
						if( tmp_data.id == Convert.ToInt32(source["login_bonus_masters_id"]) ) {
							// 見つけたら回数セット
							tmp_data.login_count = Convert.ToInt32(source["login_count"]);
							break;
						}
					}
					
					// イベントの場合は計算で求める
					if (tmp_data.type == 3 && !comeback_flg ) {
						// カムバック以外
						tmp_data.login_count = __ArrivalLoginCount(DateTime.Parse(tmp_data.open));
					}
					
					// Reached after the type 3 override has replaced the count with
					// __ArrivalLoginCount. A zero or negative count drops the bonus entirely, so
					// it is neither stored nor queued.
					if( tmp_data.login_count < 1 ) {
						continue;	// とれるものがなければ無視する
					}
					// 見つかったログインに紐ずく報酬をいれこむ
					tmp_data.reward = new Dictionary<int, List<BonusReward>>();
					
					// ログイン回数の達成確認
					bool checker = false;
					
					// 報酬
					foreach( object mas in data_masters ) {
						// Every reward list in the payload is scanned, and only entries whose
						// group_id equals this bonus's reward group are kept.
						Dictionary<string,object> source = (Dictionary<string,object>)mas;
						// 報酬リストがある
	 						List<object> list_masters = (List<object>)(source["login_bonus_reward_masters"]);
							// 1お知らせが持つ報酬分ループ
							foreach( object rel in list_masters ) {
								
								// get single reward
								Dictionary<string,object> reward_data = (Dictionary<string,object>)rel;
								int group = Convert.ToInt32(reward_data["group_id"]);
								if( group != tmp_data.reward_group_id ) {
									// 対象のグループではない :: 無視する
									continue;
								}
								
								BonusReward rescue_data;	// バグ対話用に加えたdata

								rescue_data.id				= Convert.ToInt32(reward_data["id"]);
								rescue_data.group_id		= group;
								rescue_data.item_type		= Convert.ToInt32(reward_data["item_type_masters_id"]);
								rescue_data.masters_id		= Convert.ToInt32(reward_data["masters_id"]);
								rescue_data.quantity		= Convert.ToInt32(reward_data["quantity"]);
								rescue_data.card_level		= Convert.ToInt32(reward_data["card_level"]);
								rescue_data.card_skill_level= Convert.ToInt32(reward_data["card_skill_level"]);
								
								// ロジンボーナスを積み上げる初期化処理
								int index		= Convert.ToInt32(reward_data["login_count"]);
								// Rewards are bucketed by the login count they belong to. An
								// existing bucket is removed and re-added with the new reward, so
								// several rewards can share one count; for example, two rewards
								// with login_count 3 end up as one list of two under key 3.
								List<BonusReward> sheared;							
								if( tmp_data.reward.ContainsKey(index)){
									// 登録済み
									sheared = tmp_data.reward[index];
									tmp_data.reward.Remove(index);
								}else{
									// 初回登録
									sheared = new List<BonusReward>();
								}
								// ここから本番
								sheared.Add(rescue_data);
								// After each add, checker turns true if this bucket's count equals
								// the bonus's current login count, and checker is what later
								// queues the bonus.
								tmp_data.reward.Add( index, sheared );

								
								// ログインボーナスの部分
								if( index == tmp_data.login_count ) {
									// 初回ボーナス
									checker = true;					// ボーナスと設置負荷
								}
							}
					}
					
					// イベント開催中は期間内のログインボーナス全部渡す
					if (tmp_data.type == 4) {
						// Type 4 bonuses are stored with all their rewards but are never queued.
						checker = false;
					}
					
					// The bonus is stored even when it is not queued, so Bonus lists every open
					// bonus with a positive count.
					this._bonus_data.Add(tmp_data.id, tmp_data);
					
					// ログイン管理に実装
					bool Counter = this._comback_data.Count(x => x.login_bonus_masters_id == tmp_data.id) > 0 ? true : false;
					// Comeback bonuses stay out of this queue even when a reward matches their
					// count.
					if( checker && !Counter) {
						this._active.Add( tmp_data.id );
					}
				}
			}
			
			// カムバック用のフラグ
			this._is_comback = false;
			// Reached on every non-null payload that gets past the list checks; a missing key or
			// any value other than 1 leaves the flag false.
			if (data.ContainsKey("is_comeback") && Convert.ToInt32(data["is_comeback"])==1) {
				this._is_comback = true;
			}

		}
		
		/// <summary>
		/// ログインボーナスデータのIDを引渡し、先頭には削除する
		/// </summary>
		public int getNextBounusId()
		{
			// The queue is null until init has run on a non-null payload; -1 means there is
			// nothing to hand out.
			if( this._active == null ) {
				return -1;
			}
			int result = -1;
			// Takes the first id and removes it. The break right after Remove ends the loop before
			// the list enumerator would notice the change and throw.
			foreach( int id in this._active ){
				result = id;
				this._active.Remove(id);
				break;
			}
			return result;
		}

		/// <summary>
		/// ログインボーナスの有無
		/// </summary>
		public bool isGetReward(){
			if( this._active == null ){
				return false;
			}
			// True while queued ids remain, so callers can keep calling getNextBounusId until this
			// turns false.
			if( this._active.Count > 0 ) {
				// 残っているのであれば、取得する必要があるものが残っている
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// カムバックのログインボーナスのIDを引渡し、先頭には削除する
		/// </summary>
		public int getCombackNextBonusId()
		{
			// Returns -1 unless the payload flagged a comeback, even when comeback data exists.
			if( !this._is_comback ) {
				return -1;
			}
			if( this._comback_data == null || this._comback_data.Count < 1) {
				return -1;
			}
			int result = -1;
			// Uses the same take-first pattern as getNextBounusId; because of the removal, a
			// second call returns -1.
			foreach( CombackData data in this._comback_data ){
				result = data.login_bonus_masters_id;
				this._comback_data.Remove(data);
				break;
			}
			return result;
		}
		
		/// <summary>
		/// メモリークリア
		/// ダウンロード後はここでデータを破壊してあげる
		/// </summary>
		public void Clear()
		{
			// Expects init to have created both collections.
			this._bonus_data.Clear();
			this._active.Clear();
			// メモリー破棄
			_instance = null;
		}
	
		/// <summary>
		/// 取得可能期間かのチェック
		/// </summary>
		/// <returns><c>true</c>, if check was opened, <c>false</c> otherwise.</returns>
		/// <param name="openDate">Open date.</param>
		/// <param name="closeDate">Close date.</param>
		private bool __openCheck(DateTime openDate, DateTime closeDate)
		{
			DateTime now = AW_GameTimeManager.GameTimeManager.Instance.Now;
			// The window's open end is inclusive and its close end exclusive: a bonus is live from
			// its open instant up to, but not at, its close instant.
			int start_result = now.CompareTo(openDate);
			int end_result = now.CompareTo(closeDate);
			if( start_result < 0 ) {
				//開始時刻を経過していない
				return false;
			}
			if( end_result >= 0 ) {
				//終了時刻を過ぎている
				return false;
			}

			return true;
		}

		/// <summary>
		/// ゲーム仕様から、現在のログイン回数（計算で求める）
		/// </summary>
		/// <returns>The arrival login count.</returns>
		/// <param name="openDate">Open date.</param>
		private int __ArrivalLoginCount(DateTime openDate)
		{
			int result = 0;
			// Example: opening at D 03:00 with now at D+2 10:00 gives Days 2, so the count is 3.
			// When now's time of day, counted from 04:00, is earlier than the opening's, one more is added, for 4.
			TimeSpan total = AW_GameTimeManager.GameTimeManager.Instance.Now - openDate;
			int count = total.Days + 1;

			// ゲーム設定
			TimeSpan limit = openDate.AddHours(-AW_GameTimeManager.GameTimeManager.CHANGE_HOUR).TimeOfDay;
			TimeSpan now = AW_GameTimeManager.GameTimeManager.Instance.Now.AddHours(-AW_GameTimeManager.GameTimeManager.CHANGE_HOUR).TimeOfDay;
			if (now < limit) {
				count += 1;
			}
			
			result = count;
			
			return result;
		}
		
	}
}
