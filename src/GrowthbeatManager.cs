/*
 * A single persistent scene object that, on Awake, picks production or development credentials by
 * the environment chosen in the inspector. It then starts Growth Push and Growth Link with them,
 * registers intent handlers and asks for a device token. A second copy loaded later destroys
 * itself, so start-up runs once. SetTag is static and goes through GrowthPush.GetInstance, so it
 * does not need the manager instance.
 */
using UnityEngine;

public class GrowthbeatManager : MonoBehaviour
{
	public enum Tag
	{
		NotificationReceiveSetting,
	}

	static GrowthbeatManager instance;

	[Header ("Switch Target")]
	public GrowthPush.Environment environment;

	[Header ("Product Account")]
	public string product_applicationId = string.Empty;
	public string product_credentialId = string.Empty;
	public string product_senderId = string.Empty;

	[Header("Development Account")]
	public string development_applicationId = string.Empty;
	public string development_credentialId = string.Empty;
	public string development_senderId = string.Empty;

	void Awake ()
	{
		// 二重起動を防ぐ
		if (instance != null && instance.GetInstanceID () != GetInstanceID ()) {
			// Comparing instance IDs keeps the first object and removes any later duplicate before
			// it can initialise the services again.
			Destroy (gameObject);
			return;
		}
		instance = this;
		
		// Destroy を防ぐ
		DontDestroyOnLoad (gameObject);
		
		// 環境を選択
		string targetApplicationId = string.Empty;
		string targetCredentialId = string.Empty;
		string targetSenderId = string.Empty;
		// Any other environment value leaves all three IDs empty.
		if (environment == GrowthPush.Environment.Production) {
			targetApplicationId = product_applicationId;
			targetCredentialId = product_credentialId;
			targetSenderId = product_senderId;
		} else if (environment == GrowthPush.Environment.Development) {
			targetApplicationId = development_applicationId;
			targetCredentialId = development_credentialId;
			targetSenderId = development_senderId;
		}
		
		// GrowthPushの初期化
		GrowthPush.GetInstance ().Initialize (targetApplicationId, targetCredentialId, environment);
		IntentHandler.GetInstance ().AddNoopIntentHandler ();
		IntentHandler.GetInstance ().AddUrlIntentHandler ();
		IntentHandler.GetInstance ().AddCustomIntentHandler ("GrowthbeatComponent", "HandleCustomIntent");

		// GrowthLinkの初期化
		GrowthLink.GetInstance ().Initialize (targetApplicationId, targetCredentialId);
		
		// DeviceTokenの取得
		GrowthPush.GetInstance ().RequestDeviceToken (targetSenderId);

	}

	void Update ()
	{

	}

	/// <summary>
	/// 通知設定のタグを送信する
	/// </summary>
	public static void SetTag (Tag key, string value)
	{
		// The enum member name becomes the tag name, so renaming a member changes the tag sent.
		GrowthPush.GetInstance ().SetTag (key.ToString (), value);
	}

	void HandleCustomIntent (string extra)
	{

	}
}
