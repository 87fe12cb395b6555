/*
 * Game-wide helpers and tuning values. The GameObject extensions set layers across a hierarchy and
 * search it by name. GameUtils signs nonces with SHA-512, sorts lists, joins ids into
 * comma-separated text and decides attribute advantage on a ring of five attributes. Its popup
 * methods each build a one-button popup model and show it as an overlay, and most of those buttons
 * return the player to the Splash screen.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using AW_NetworkDefine;
using AW_TB;
using AW_GameDefine;
using AW_MasterManager;
using MelnoZa;

public static class GOExtensions {
	/// <summary>
	/// Sets parent first, then every descendant, including inactive ones, unless it already sits on
	/// the layer named by ignoreLayer. An undefined layer name maps to -1, which no object has, so
	/// then nothing is skipped.
	/// </summary>
	public static void SetLayer (this GameObject parent, int layer,bool includeChildren = true, string ignoreLayer = "") {
		parent.layer = layer;
		if (includeChildren) {
			foreach (Transform trans in parent.transform.GetComponentsInChildren<Transform>(true)) {

				if(trans.gameObject.layer != LayerMask.NameToLayer(ignoreLayer)){

					trans.gameObject.layer = layer;
				}
			}
		}
	}
    /// <summary>
    /// Checks the direct children first (Find also accepts a slash path), then recurses into each
    /// child in order, so a direct child always wins over a deeper match. Returns null when nothing
    /// matches.
    /// </summary>
    public static Transform FindDeepChild(this Transform aParent, string aName) {
        Transform result = aParent.Find(aName);
        if (result != null)
            return result;
        foreach (Transform child in aParent)
        {
            result = child.FindDeepChild(aName);
            if (result != null)
                return result;
        }
        return null;
    }
}
public static class GameUtils {
    
    public const float Modifier = 3000f;
    
	private static string NONCE_SECRET = "NONCE_SECRET_PLACEHOLDER";
    /// <summary>
    /// {0} takes the nonce, so nonce abc becomes nonce=abc&amp;secret= followed by NONCE_SECRET.
    /// </summary>
    private static string SIGNATURE_FORMAT = "nonce={0}&secret=" + NONCE_SECRET;
    
	/// <summary>
	/// The values are explicit, Balance 1 through Jamming 6, and the attribute methods below take
	/// these same numbers as plain ints.
	/// </summary>
	public enum AttributeType {
		None = 0,
		Balance,
		Attack,
		Defence,
		Technical,
		Support,
		Jamming
	}
	public static int START_WP_SUBTRACT = 200;
	internal static float CONTIGUOUS_ADDITIVE = 0.1f;
	public static float DISPERSION_COEFF_MIN = 0.99f;
	public static float DISPERSION_COEFF_MAX = 1.01f;
    
    /// <summary>
    /// Keys run from 1 to 9, and each value begins with its key as three digits.
    /// </summary>
    public static Dictionary<int,string> LevelStages = new Dictionary<int, string>() {
        { 1 , "001.End of the days" },
        { 2 , "002.Sunset B" },
        { 3 , "003.Ice" },
        { 4 , "004.Rainbow" },
        { 5 , "005.Castle Ruins" },
        { 6 , "006.Moonlight" },
        { 7 , "007.Graveyard pkg" },
        { 8 , "008.Thunderbolt" },
        { 9 , "009.Canyon pkg" }
    };
    
	/// <summary>
	/// カード合成におけるconst(Determine of value)
	/// /// 
	/// </summary>
	public static float COMBINE_BASE_SKILL_EXP = 20.0f;
	public static float COMBINE_LEVEL_CORRECTION_VALUE = 0.1f;
	public static float COMBINE_SKILL_LEVEL_CORRECTION_VALUE = 0.1f;
	public static float COMBINE_SPEND_MONEY_BASE = 100.0f;
	public static float COMBINE_SPEND_MONEY_MATERIAL = 200.0f;
    
    public static int	STAMINA_ATTACK_REGEN = 3;
	public static int	STAMINA_ATTACKED_REGEN = 1;
	public static int	STAMINA_ATTACKED_GUARD_REGEN = 5;
	public static int	STAMINA_ENEMY_DEATH_REGEN = 5;
	public static int	STAMINA_CONTINUE_REGEN = 100;

    public static int	WP_PLAYER_NORMAL_ATTACK = 200;
	public static int	WP_PLAYER_DEFENCE       = 100;
	public static int	WP_ENEMY_DEFENCE        = 100;
	public static int	WP_CHARGE               = 150;
	
	/// <summary>
	/// Hashes the formatted string with SHA-512 and returns the 64-byte digest as 128 lowercase hex
	/// characters. Encoding.Default depends on the platform, so only plain ASCII nonces are sure to
	/// give the same bytes everywhere.
	/// </summary>
	public static string GenerateSignature(string nonce) {
        byte[] bNonce = System.Text.Encoding.Default.GetBytes(string.Format(SIGNATURE_FORMAT, nonce));
		SHA512 sha512 = SHA512.Create();
        byte[] hashValue = sha512.ComputeHash(bNonce);
		
        return ByteToString (hashValue);
	}
        
    /// <summary>
    /// Writes two lowercase hex digits per byte, so 0x0F becomes 0f and 0xAB becomes ab.
    /// </summary>
    static string ByteToString(byte[] buff) {
		string sbinary="";

	   	for (int i = 0; i < buff.Length; i++)
			sbinary += buff[i].ToString("X2").ToLower(); // hex format

	   	return (sbinary);
	}
    
	// wk最終順ソート
    public static List<T> Quicksort<T>(List<T> elements) where T : IComparable<T> {
        // Builds a new list by recursing around a random pivot: smaller items go left, equal or
        // larger ones go right. Lists of fewer than two items come back as the same instance.
        // Example: [3,1,3] with pivot index 0 gives less [1] and greater [3], so the result is
        // [1,3,3].
        if (elements.Count() < 2)
            return elements;
        
        var pivotIndex =  UnityEngine.Random.Range(0, elements.Count());
        var pivot = elements[pivotIndex];

        var less = new List<T>();
        var greater = new List<T>();

        for (int i = 0; i < elements.Count(); i++)
        {
            if (i != pivotIndex)
            {
                if (elements[i].CompareTo(pivot) < 0)
                {
                    less.Add(elements[i]);
                }
                else
                {
                    greater.Add(elements[i]);
                }
            }
        }
        
        List<T> output = Quicksort(less);
        output.Add(pivot);
        output.AddRange(Quicksort(greater));
        return output;
        
    }
    
	/// <summary>
	/// Joins UserCardId values with commas and no trailing comma, so ids 5, 9 and 12 give 5,9,12.
	/// An empty array yields no text.
	/// </summary>
	public static string CardArrayToCSV(UserCardModel[] input) {
		string toReturn = string.Empty;
		for( int i = 0; i < input.Length; i++) {
			UserCardModel element = input[i];
			toReturn += element.UserCardId.ToString() + ( i == input.Length - 1 ? string.Empty : ",");
		}
		return toReturn;
	}
	
    public static string EnhancedArrayToCSV(UserEnhancedArmorModel[] input) {
		string toReturn = string.Empty;
		for( int i = 0; i < input.Length; i++) {
			UserEnhancedArmorModel element = input[i];
			toReturn += element.EnhancedArmorId.ToString() + ( i == input.Length - 1 ? string.Empty : ",");
		}
		return toReturn;
	}
    
    /// <summary>
    /// Generic form of the two joins above, so cards.ToCSV(c =&gt; c.UserCardId) gives the same
    /// text as CardArrayToCSV(cards).
    /// </summary>
    public static string ToCSV<T,V>(this T[] self, Func<T,V> getter) {
        string toReturn = string.Empty;
		for( int i = 0; i < self.Length; i++) {
			string element = getter(self[i]).ToString();
			toReturn += element + ( i == self.Length - 1 ? string.Empty : ",");
		}
		return toReturn;
    }
    
    /// <summary>
    /// Turns each full-width underscore into a line break.
    /// </summary>
    public static string NormalizeCarriageReturns(this string s) {
        return s.Replace('＿', '\n');
    }
    
    /// <summary>
    /// Returns the attribute this one is weak against, following the ring Attack, Technical,
    /// Defence, Support, Jamming and back to Attack. For example, 2 gives 4 because
    /// IsAttributeWeak(2, 4) is Weak. Balance, None and unknown values give -1.
    /// </summary>
    public static int GetAttributeWeak (int attribute) {
		if (attribute == 1)
			return -1;
				
		if (attribute == 2)
			return 4;
		if (attribute == 4)
			return 3;
		
		if (attribute == 3)
			return 5;
		if (attribute == 5)
			return 6;
		
		if (attribute == 6)
			return 2;
			
		return -1;
	}
	
	/// <summary>
	/// Gives Normal for equal attributes, for any pair involving Balance, and for pairs not
	/// adjacent on the ring, such as (2, 3). For an adjacent pair, the attribute pointing to the
	/// other on the ring is Weak and the reverse order is Strong, so (2, 4) is Weak and (4, 2) is
	/// Strong.
	/// </summary>
	public static WeakType IsAttributeWeak (int attribute1, int attribute2) {
		if (attribute1 == attribute2 || attribute1 == 1 || attribute2 == 1)
			return WeakType.Normal;
		
		if (attribute1 == 2 && attribute2 == 4)
			return WeakType.Weak;
		if (attribute1 == 4 && attribute2 == 2)
			return WeakType.Strong;
		
		if (attribute1 == 4 && attribute2 == 3)
			return WeakType.Weak;
		if (attribute1 == 3 && attribute2 == 4)
			return WeakType.Strong;

		if (attribute1 == 3 && attribute2 == 5)
			return WeakType.Weak;
		if (attribute1 == 5 && attribute2 == 3)
			return WeakType.Strong;

		if (attribute1 == 5 && attribute2 == 6)
			return WeakType.Weak;
		if (attribute1 == 6 && attribute2 == 5)
			return WeakType.Strong;

		if (attribute1 == 6 && attribute2 == 2)
			return WeakType.Weak;
		if (attribute1 == 2 && attribute2 == 6)
			return WeakType.Strong;

		return WeakType.Normal;
	}
	
	/// <summary>
	/// Grows linearly from level 1, so initial 100, up 5 and level 3 give 110. The arithmetic is
	/// integer, so the floor leaves the value unchanged.
	/// </summary>
	public static int CalculationSkillValue(int initial, int up, int level) {
		return Mathf.FloorToInt(initial + up * (level - 1));
	}
	
	public static int CalculationEnhancedArmamentValue(int initial, int up, int level) {
		return Mathf.FloorToInt(initial + up * (level - 1));
	}
	
	/// <summary>
	/// Friend error codes start at 80, so err 80 reads FRIEND_ERROR_STRING[0]; an err outside the
	/// array's range throws. The OK button only backs out of the overlay.
	/// </summary>
	public static void FriendError(int err)
	{
		int greatTitle = 50;
		int smallTitle = 37;
		
		int stateErr = err - 80; //フレンドエラーのステートは80から

		string title = string.Format(GameDefine.FRIEND_ERROR_STRING[stateErr]); //フレンドエラーテキストの取得
		string desc  = "";
        
        Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> buttons = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> {
            {PopupModel.ComponentLabel.OkBt, (controller, payload) => {UISceneManager.Instance.Back(overlayOnly: true);}}
        };
        
        UISceneManager.Instance.LocalTransition(
            (UIScene.Id)greatTitle,
            new PopupModel(
                (PopupModel.TitleLabel)smallTitle,
                title,
                desc,
                buttons
            ),
            overlayOnly: true
        );
    }
	
	public static void Error(int err)
    {
		//サーバーからのエラー
		//エラーコードをいれて、該当するメッセージを表示
		
        int greatTitle = 50;
        int smallTitle = 37;
        
        // err indexes CONNECT_ERROR_STRING directly and is also inserted at {0}. An err outside
        // the array throws.
        string title = string.Format(GameDefine.CONNECT_ERROR_STRING[err], err);
        string desc = string.Empty;
        Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> buttons = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> {
            {PopupModel.ComponentLabel.OkBt, (controller, payload) => {
                GameSceneManager.Instance.CheckAndApplyScene();
                GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f, null);
                UISceneManager.Instance.ClearCheckpoint();
                UISceneManager.Instance.Transition(UIScene.Id.Splash, null, true, string.Empty);
            }}
        };
        
        UISceneManager.Instance.LocalTransition(
            (UIScene.Id)greatTitle,
            new PopupModel(
                (PopupModel.TitleLabel)smallTitle,
                title,
                desc,
                buttons
            ),
            overlayOnly: true
        );
		
    }
    
    public static void Maintenance()
    {
		//サーバーからのメンテナンスメッセージ
        int greatTitle = 46;
        int smallTitle = 38;
        
        // The text comes from the API manager's stored maintenance message.
        string desc = QuavoVio.APIManager.Instance.MaintenanceMsg;
        
        Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> buttons = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> {
            {PopupModel.ComponentLabel.CloseBt, (controller, payload) => {
                GameSceneManager.Instance.CheckAndApplyScene();
                GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f, null);
                UISceneManager.Instance.ClearCheckpoint();
                UISceneManager.Instance.LocalTransition(UIScene.Id.Splash, null, true, string.Empty);
            }}
        };
        
        UISceneManager.Instance.LocalTransition(
            (UIScene.Id)greatTitle,
            new MaintenancePopupModel(
                (PopupModel.TitleLabel)smallTitle,
                desc,
                buttons
            ),
            overlayOnly: true
        );
	}

	/// <summary>
	/// Shown once this app's data has gone to another device. The message says the transfer is done
	/// and the game returns to the title. OK clears needUpdate before running the same Splash reset
	/// as Error.
	/// </summary>
	public static void TakeOverUpdate()
	{
        int greatTitle = 50;
        int smallTitle = 51;
		//データ引き継ぎで他のデバイスにデータを引き渡した場合
        
		string desc = "このアプリのデータはすでに引継ぎが完了しています。\n" +
					"引継ぎ先のアプリにてお楽しみください。\n" +
					"タイトルへ戻ります";
        
		string nextDesc = string.Empty;
        
        Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> buttons = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> {
            {PopupModel.ComponentLabel.OkBt, (controller, payload) => {
                GameSceneManager.Instance.CheckAndApplyScene();
                GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f, null);
                MasterManager.Instanse.needUpdate = false;
                UISceneManager.Instance.ClearCheckpoint();
                UISceneManager.Instance.Transition(UIScene.Id.Splash, null, true, string.Empty);
            }}
        };
        
        UISceneManager.Instance.LocalTransition(
            (UIScene.Id)greatTitle,
            new PopupModel(
                (PopupModel.TitleLabel)smallTitle,
                desc,
                nextDesc,
                buttons
            ),
            overlayOnly: true
        );
	}
	
	/// <summary>
	/// Uses the same flow as TakeOverUpdate, with a message saying master data was updated.
	/// </summary>
	public static void showUpdate()
	{
        int greatTitle = 50;
        int smallTitle = 51;
		//マスターデータの更新があった場合に表示
        
		string desc = "データの更新があります。";
        
        string nextDesc = "タイトルへ戻ります";
        
        Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> buttons = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> {
            {PopupModel.ComponentLabel.OkBt, (controller, payload) => {
                GameSceneManager.Instance.CheckAndApplyScene();
                GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f, null);
                MasterManager.Instanse.needUpdate = false;
                UISceneManager.Instance.ClearCheckpoint();
                UISceneManager.Instance.Transition(UIScene.Id.Splash, null, true, string.Empty);
            }}
        };
        
        UISceneManager.Instance.LocalTransition(
            (UIScene.Id)greatTitle,
            new PopupModel(
                (PopupModel.TitleLabel)smallTitle,
                desc,
                nextDesc,
                buttons
            ),
            overlayOnly: true
        );
	}
}
