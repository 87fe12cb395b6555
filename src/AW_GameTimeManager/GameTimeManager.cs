/*
 * Keeps a shared game clock. Setting SaverTime stores the server's Unix seconds, converts them to
 * a DateTime shifted by a fixed nine hours and records Time.realtimeSinceStartup; Now then adds
 * the real seconds that have passed since that moment. isLogin and the event checks all compare
 * against Now, so SaverTime must be set before their answers mean anything; until then Now counts
 * from the Unix epoch. For login, the day boundary is CHANGE_HOUR o'clock rather than midnight.
 */
using UnityEngine;
using System;

namespace AW_GameTimeManager{
	/// <summary>
	/// ゲームの管理時刻
	/// </summary>
	public class GameTimeManager{
		/// <summary>
		/// ゲーム内で時刻が変わるタイミングを定義
		/// </summary>
		public const int CHANGE_HOUR = 4;
		
		// サーバーの時刻
		private Int64 _sarver_time;
		// サーバーの時刻(DateTime)
		private DateTime _sarver_date_time;
		// Timeクラスの値を保存しておく（差分計算用）
		private float _check_time;
		
		// インスタンス
		private static GameTimeManager instance = null;
		/// <summary>
		/// Created on first access and then shared by every caller.
		/// </summary>
		public static GameTimeManager Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new GameTimeManager();
				}
				return instance;
			}
		}
		
		/// <summary>
		/// サーバー時刻取得、保持用メソッド
		/// </summary>
		public Int64 SaverTime {
			get {
				return _sarver_time;
			}
			set {
				_sarver_time = value;
				// 取得したサーバー時刻(Unixタイム)をもとに、現在のDateTimeオブジェクトを作成しておく
				_sarver_date_time = this.__getUnixToDateTime(_sarver_time).AddHours(9);

				// 現在のTimeクラスのタイマーを記録（これを保存したコストを引いて、現在の"Now"を計算する)
				_check_time = Time.realtimeSinceStartup;
			}
		}
		
		// 現在時刻
		private static System.DateTime UNIX = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		public System.DateTime Now{
			get{
				// Timeクラスの現在時刻から、サーバー時刻 + 差分を取った値が、現在日時として判定する
				float now_time = Time.realtimeSinceStartup;
				// realtimeSinceStartup ignores Time.timeScale, so pausing or slowing the game does
				// not slow this clock.
				return _sarver_date_time.AddSeconds( now_time - _check_time );
			}
		}
		
		/// <summary>
		/// 現在日時を示す文字列を取得する
		/// </summary>
		/// <returns>文字列で表した時刻</returns>
		public string UnixToDateString(Int64 time)
		{
			string date = string.Empty;
			// Uses the same nine-hour shift as SaverTime, so strings made here parse back onto the
			// same scale as Now.
			System.DateTime now = __getUnixToDateTime(time).AddHours(9);
			date = now.ToString();
			return date;
		}
		
		/// <summary>
		/// ログインが必要かどうかを確認
		/// </summary>
		public bool isLogin()
		{
			bool is_login = false;
			// An empty stored login time always counts as a login being due.
			if ( UserLoginManager.Instance.LoginTime == string.Empty ) {
				return true;
			}					
			
			// ログインする時刻
			System.DateTime login = System.DateTime.Parse(UserLoginManager.Instance.LoginTime);
			
			// 取得した時間
			System.DateTime now = this.Now;
			
			// ゲーム仕様の限界ＤＡＴＥＴＩＭＥ
			System.TimeSpan limit_time = login.TimeOfDay;
			System.TimeSpan pattern2   = new System.TimeSpan(CHANGE_HOUR,0,0);
			// 取得した時刻に対して、ゲーム仕様（AC）をあてこんで、次どこまでデータを残すかを計算する
			DateTime changed_date = login.Date;	// 同じ日時のデータを作る
			// Trace: a login at 10:00 on day D passes this test, so the deadline becomes D+1
			// 04:00; a login at 02:00 does not, so the deadline is 04:00 on D itself.
			if( limit_time > pattern2 ) {
				changed_date = changed_date.AddDays(1);	// 更新がまたぐのであれば、次の日を設定
			}
			// 次データを残す時刻
			DateTime keeping_time = changed_date.AddHours(CHANGE_HOUR);
			
			int result3 = now.CompareTo(keeping_time);
			// A login is due once Now reaches the deadline, including the exact instant of the
			// deadline.
			if( result3 >= 0 ) {
				// ログインが必要である
				is_login = true;
			}
			
			return is_login;
		}
	
		/// <summary>
		/// サーバから取得したUnixタイムをDateTimeへ変換する
		/// </summary>
		/// <returns>The to date time.</returns>
		/// <param name="time">OpenTime</param>
		private DateTime __getUnixToDateTime(Int64 time)
		{
			return UNIX.AddSeconds(time);
		}

		/// <summary>
		/// イベントが終了しているかどうかのチェック
		/// </summary>
		/// <param name="end">End.</param>	
		public bool EventEndCheck(DateTime end)
		{
			bool flg = false;
			
			DateTime now = Now;
			int result = now.CompareTo(end);
			// Inclusive: this returns true from the end instant onward.
			if( result >= 0 ) {
				// 終了時刻を過ぎている
				flg = true;
			}

			return flg;				
		}
		
		/// <summary>
		/// イベント開催中かどうかのチェック
		/// </summary>
		/// <param name="start">Start.</param>
		public bool EventStartCheck(DateTime start)
		{
			bool flg = false;
			
			DateTime now = Now;
			int result = now.CompareTo(start);
			// Inclusive in the same way: this returns true from the start instant onward.
			if( result >= 0 ) {
				// 開始時刻を過ぎている
				flg = true;
			}
			
			return flg;			
	
		}
	}
}
