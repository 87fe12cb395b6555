using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UTNotifications;


/// <summary>
/// 概要　ローカル通知を可能にするクラス
/// </summary>
public class LocalNotificationManager
{
	// 通知のプロパティ
	const string notificationProfile = "st_icon";

	// 表示させたい通知
	public enum NOTIFICATION_ID : int
	{
		RECOVER_AE,
		RECOVER_BE,
	}
	// 通知の情報
	class NotificationInfo {
		public string title;
		public string text;
		
		public NotificationInfo (string title, string text)
		{
			this.title = title;
			this.text = text;
		}
	}
	static Dictionary<NOTIFICATION_ID, NotificationInfo> NInfo = new Dictionary<NOTIFICATION_ID, NotificationInfo> () {
		{NOTIFICATION_ID.RECOVER_AE, new NotificationInfo("アクセル・ワールド エンドオブバースト", "AEが満タンになりました。")},
		{NOTIFICATION_ID.RECOVER_BE, new NotificationInfo("アクセル・ワールド エンドオブバースト", "BEが満タンになりました。")}
	};
	
	// 通知の初期化を行ったか
	static bool initilized = false;

	/// <summary>
	/// 概要　通知を利用するための初期化
	/// </summary>
	static void Initilize()
	{
		if(initilized)
		{
			return;
		}
		initilized = true;

		// インスタンスを取る　初めて参照される時に実態となります。 
		Manager daddy = UTNotifications.Manager.Instance;
			
		// Handles registration id
		daddy.OnSendRegistrationId += OnSendRegistrationId;
			
		// Handles notification clicks
		daddy.OnNotificationClicked += OnNotificationClicked;
			
		// Handles notifications received.
		daddy.OnNotificationsReceived += OnNotificationsReceived;
			
		// 第一引数をtrueにすると、プッシュ通知も有効になる
		bool success = daddy.Initialize (true, 0, false);
			
		// バッジをリセットする
		daddy.SetBadge (0);
	}
	// OnSendRegistrationId event handler
	protected static void OnSendRegistrationId (string providerName, string registrationId)
	{
		Debug.Log ("OnSendRegistrationId");
		Debug.Log ("providerName : " + providerName + " registrationId : " + registrationId);
	}
		
	// OnNotificationClicked event handlerz
	protected static void OnNotificationClicked (ReceivedNotification notification)
	{
		Debug.Log ("click");
		Debug.Log (("id = " + notification.id + " title = " + notification.title +
		                " text = " + notification.text));
		
		// 通知をタップしたらすべての通知を消す
		HideAll();
	}
		
	// OnNotificationsReceived event handler
	protected static void OnNotificationsReceived (IList<ReceivedNotification> received)
	{
		Debug.Log ("received count=" + received.Count);
	}


	/// <summary>
	/// <para>通知のスケジュールを行う</para>
	/// </summary>
	/// <param name="triggerInSeconds">trigger in seconds　first arg</param>
	/// <param name="id">Identifier.</param>
	public static void CreateScheduledNotification (int triggerInSeconds, NOTIFICATION_ID id)
	{
		NotificationInfo nInfo = NInfo [id];
		CreateScheduledNotification (triggerInSeconds, nInfo.title, nInfo.text, id);
	}
	/// <summary>
	/// <para>通知のスケジュールを行う</para>
	/// </summary>
	/// <param name="triggerInSeconds">trigger in seconds　first arg</param>
	/// <param name="title">Title.</param>
	/// <param name="text">Text.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="badgeNumber">Badge number.</param>
	public static void CreateScheduledNotification (int triggerInSeconds, string title, string text, NOTIFICATION_ID id, int badgeNumber = -1)
	{
		// 初期化されていなかった場合は初期化を行う
		Initilize ();
			
		Debug.Log ("CreateScheduledNotifications : " + id);
		// 指定時間経過後に通知
		UTNotifications.Manager.Instance.ScheduleNotification (triggerInSeconds,
		                                                      title,
		                                                      text,
		                                                      (int)id,
		                                                      null,
		                                                      // 通知アイコンの設定を行う
		                                                      notificationProfile,
		                                                      badgeNumber);
	}


	/// <summary>
	/// 概要　通知の消去　※発行済のものも消える 
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static void Cancel (NOTIFICATION_ID id)
	{
		Initilize ();
			
		Debug.Log ("Cancel id=" + id);
			
		// 通知の消去
		UTNotifications.Manager.Instance.CancelNotification ((int)id);
	}
	/// <summary>
	/// 概要　通知の消去　※発行済のものも消える 
	/// </summary>
	public static void CancelAll ()
	{
		Initilize ();
			
		Debug.Log ("Cancel All");
		
		UTNotifications.Manager.Instance.CancelAllNotifications ();
	}
		
	/// <summary>
	/// 概要　特定の指定した通知を画面から消去する
	///     　iOSではうまく動作しない 
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static void Hide (NOTIFICATION_ID id)
	{
		Initilize ();
			
		Debug.Log ("Hide id=" + id);
		
		UTNotifications.Manager.Instance.HideNotification ((int)id);
	}
	/// <summary>
	/// 概要　通知を画面から消去する
	///     　iOSではうまく動作しない 
	/// </summary>
	public static void HideAll ()
	{
		Initilize ();
			
		Debug.Log ("Cancel All");
		
		UTNotifications.Manager.Instance.HideAllNotifications ();
	}
}
