/*
 * Holds the player's account and on-device preferences in one lazily created object that mirrors
 * Unity PlayerPrefs. The constructor loads every stored key into private fields. Most property
 * setters update the field and write the same key straight back, while a group of sort settings,
 * the mission mode and the clear flag skip the field and read or write PlayerPrefs on every
 * access. RegisterUser is a polled state machine that first fetches a nonce and then creates the
 * user with it, keeping the returned id and uuid; SetTakeOver fills the same fields from a
 * transferred account. SaveUserData, LoadUserData and FlushUserData write, read and wipe the whole
 * set.
 */
using AW_API_PostCreate;
using AW_GameTimeManager;
using QuavoVio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A plain class rather than a MonoBehaviour, so it has no scene lifetime: the single instance sits
/// in a static field and keeps its values until the process ends or FlushUserData clears them.
/// </summary>
public class UserLoginManager {
    /// <summary>
    /// These key strings are the stored identity of each value on the device, so renaming one
    /// leaves data already saved under the old string unread and makes the getter fall back to its
    /// default.
    /// </summary>
    private const string PREF_KEY_USER_ID = "user_master_id";
    private const string PREF_KEY_USER_NAME = "user_name";
    /// <summary>
    /// The same string is also the field name read from the user-create response in RegisterUser,
    /// so changing it changes both the stored key and which response entry is parsed.
    /// </summary>
    private const string PREF_KEY_USER_UUID = "uuid";
    private const string PREF_KEY_FIRST_START_UP = "first_start_up";
    /// <summary>
    /// Server time is stored as text, and GetServerTime converts it to a number only when asked.
    /// </summary>
    private const string PREF_KEY_SERVER_TIME = "server_time";
    private const string PREF_KEY_BIRTH_YEAR = "birth_year";
    private const string PREF_KEY_BIRTH_MONTH = "birth_month";
    private const string PREF_KEY_BIRTH_DAY = "birth_day";
    /// <summary>
    /// SaveUserData never writes this key; only the BirthFix setter does.
    /// </summary>
    private const string PREF_KEY_BIRTH_FIX = "birth_fix";
    private const string PREF_KEY_DECK_EA_SORT_TYPE = "deck_ea_sort_type";
    private const string PREF_KEY_DECK_EA_SORT_UPPER = "deck_ea_sort_upper";
    private const string PREF_KEY_DECK_CARD_SORT_TYPE = "deck_card_sort_type";
    private const string PREF_KEY_DECK_CARD_SORT_UPPER = "deck_card_sort_upper";
    private const string PREF_KEY_LOGIN_TIME = "login_time";
    private const string PREF_KEY_INFO_VIEW_TIME = "info_view_time";
    private const string PREF_KEY_FREE_GASHA_COUNT = "free_gasha_count";

    /// <summary>
    /// Tutorial progress is stored as ints. LoadUserData reads a missing key as 0, so an untouched
    /// tutorial and an explicit 0 cannot be told apart.
    /// </summary>
    private const string PREF_KEY_TUTORIAL_START = "tutorial_start";
    private const string PREF_KEY_TUTORIAL_END = "tutorial_end";
    private const string PREF_KEY_TUTORIAL_CHARACTER_UPGRADE = "tutorial_character_upgrade";
    private const string PREF_KEY_TUTORIAL_CHARACTER_PUSHLIMIT = "tutorial_character_pushlimit";
    private const string PREF_KEY_TUTORIAL_ADDARMOR_FUSION = "tutorial_addarmor_fusion";
    private const string PREF_KEY_TUTORIAL_ADDARMOR_UPGRADE = "tutorial_addarmor_upgrade";
    private const string PREF_KEY_TUTORIAL_CHARACTER_CUSTOMIZE = "tutorial_character_customize";
    private const string PREF_KEY_TUTORIAL_CHARACTER_SCENARIO = "tutorial_character_scenario";
    private const string PREF_KEY_TUTORIAL_MAIN = "tutorial_main";

    /// <summary>
    /// The sort keys from here through the party-sell group have no backing field. Their properties
    /// go to PlayerPrefs on every get and set, so FlushUserData's DeleteAll alone returns them to
    /// 0.
    /// </summary>
    private const string PREF_KEY_FUSION_BASE_SORT_TYPE = "fusion_base_sort_type";
    private const string PREF_KEY_FUSION_BASE_SORT_UPPPER = "fusion_base_sort_upper";
    private const string PREF_KEY_FUSION_MATERIAL_SORT_TYPE = "fusion_material_sort_type";
    private const string PREF_KEY_FUSION_MATERIAL_SORT_UPPPER = "fusion_material_sort_upper";

    private const string PREF_KEY_PUSHLIMITS_BASE_SORT_TYPE = "pushlimits_base_sort_type";
    private const string PREF_KEY_PUSHLIMITS_BASE_SORT_UPPPER = "pushlimits_base_sort_upper";
    private const string PREF_KEY_PUSHLIMITS_MATERIAL_SORT_TYPE = "pushlimits_material_sort_type";
    private const string PREF_KEY_PUSHLIMITS_MATERIAL_SORT_UPPPER = "pushlimits_material_sort_upper";

    private const string PREF_KEY_CARDUPGRADE_BASE_SORT_TYPE = "cardupgrade_base_sort_type";
    private const string PREF_KEY_CARDUPGRADE_BASE_SORT_UPPPER = "cardupgrade_base_sort_upper";

    private const string PREF_KEY_CARDOVERVIEW_SORT_TYPE = "cardoverview_sort_type";
    private const string PREF_KEY_CARDOVERVIEW_SORT_UPPPER = "cardoverview_sort_upper";

    private const string PREF_KEY_PARTYSELL_SORT_TYPE = "partysell_sort_type";
    private const string PREF_KEY_PARTYSELL_SORT_UPPPER = "partysell_sort_upper";

    /// <summary>
    /// The add-armor sort keys, unlike the group above, have backing fields that LoadUserData fills
    /// once and each setter keeps in step with the stored key.
    /// </summary>
    private const string PREF_KEY_ADD_ARMOR_FUSION_BASE_SORT_TYPE = "add_armor_fusion_base_sort_type";
    private const string PREF_KEY_ADD_ARMOR_FUSION_BASE_SORT_UPPPER = "add_armor_fusion_base_sort_upper";
    private const string PREF_KEY_ADD_ARMOR_FUSION_MATERIAL_SORT_TYPE = "add_armor_fusion_material_sort_type";
    private const string PREF_KEY_ADD_ARMOR_FUSION_MATERIAL_SORT_UPPPER = "add_armor_fusion_material_sort_upper";

    /// <summary>
    /// The constant names drop the word base, but the stored strings include it, so code that reads
    /// these values by string must use the strings as written here.
    /// </summary>
    private const string PREF_KEY_ADD_ARMOR_PUSHLIMITS_SORT_TYPE = "add_armor_pushlimits_base_sort_type";
    private const string PREF_KEY_ADD_ARMOR_PUSHLIMITS_SORT_UPPPER = "add_armor_pushlimits_base_sort_upper";

    private const string PREF_KEY_ADD_ARMOR_OVERVIEW_SORT_TYPE = "add_armor_overview_sort_type";
    private const string PREF_KEY_ADD_ARMOR_OVERVIEW_SORT_UPPPER = "add_armor_overview_sort_upper";

    private const string PREF_KEY_ADD_ARMOR_SELL_SORT_TYPE = "add_armor_sell_sort_type";
    private const string PREF_KEY_ADD_ARMOR_SELL_SORT_UPPPER = "add_armor_sell_sort_upper";

    /// <summary>
    /// Questモード記録のキー
    /// </summary>
    private const string PREF_KEY_MISSION_MODE = "mission_mode";
    /// <summary>
    /// Quest recovery values are read in LoadUserData, written by their setters and SaveUserData,
    /// and cleared by FlushUserData.
    /// </summary>
    private const string PREF_KEY_RECOV_QUEST_NAME = "recov_quest_name";
    private const string PREF_KEY_RECOV_SIX_QUEST = "six_quest";
    private const string PREF_KEY_RECOV_TAKEOVER_ID = "takeover_id";
    /// <summary>
    /// ミッションのクリアフラグのキー
    /// </summary>
    private const string PREF_KEY_MISSION_CLEAR_FLG = "mission_clear_flg";

    /// <summary>
    /// 開いたインフォメーションのIDを記録するキー
    /// </summary>
    private const string PREF_KEY_INFOMATION_OPEN_IDS = "infomation_open_ids";

    /// <summary>
    /// The only instance the Instance getter hands out; it stays null until first access.
    /// </summary>
    private static UserLoginManager instance = null;

    /// <summary>
    /// Tracks the step of RegisterUser: 0 sends the nonce request, 1 waits for it, 2 sends the
    /// create request, 3 waits for that, and 4 means done. RegisterUser is the only method that
    /// advances it, and RegisterUserReset is the only one that sets it back to 0.
    /// </summary>
    private int create_state = 0;
	/// <summary>
	/// The deck sort fields are loaded in LoadUserData and persisted by their setters, not by
	/// SaveUserData.
	/// </summary>
	private int deck_ea_sort_type = 0;
	private int deck_ea_sort_upper = 0;
	private int deck_card_sort_type = 0;
	private int deck_card_sort_upper = 0;
    /// <summary>
    /// Kept in memory only: no key exists for it, so after every launch it is default(DateTime),
    /// which is DateTime.MinValue, until EntryDateTime is assigned.
    /// </summary>
    private DateTime entry_datetime;

    // 追加アーマー前半・本体生成
    private int add_armor_fusion_base_sort_type = 0;
    private int add_armor_fusion_base_sort_upper = 0;
    private int add_armor_fusion_material_sort_type = 0;
    private int add_armor_fusion_material_sort_upper = 0;
    // 追加アーマー覚醒
    private int add_armor_pushlimits_sort_type = 0;
    private int add_armor_pushlimits_sort_upper = 0;
    // 追加アーマー一覧
    private int add_armor_overview_sort_type = 0;
    private int add_armor_overview_sort_upper = 0;
    // 追加アーマー売却
    private int add_armor_sell_sort_type = 0;
    private int add_armor_sell_sort_upper = 0;

    // チュートリアル
    private int tutorial_start = 0;         //チュートリアルスタートを通った経験を記録
    /// <summary>
    /// SetTakeOver sets this to 1 for a transferred account. Its setter is the only tutorial setter
    /// that also calls PlayerPrefs.Save.
    /// </summary>
    private int tutorial_end = 0;           //チュートリアルを見終わったか
    private int tutorial_character_upgrade = 0;     //カード強化    //キャラ強化のチュートリアル
    private int tutorial_character_pushlimit = 0;   //限界突破
    private int tutorial_addarmor_fusion = 0;       //追加アーマー生成
    private int tutorial_addarmor_upgrade = 0;      //追加アーマー強化
    private int tutorial_character_customize = 0;   //カード覚醒
    private int tutorial_character_scenario = 0;    //カードドラマ
    private int tutorial_main = 0;                  //通常チュートリアル
    /// <summary>
    /// Saved under the key six_quest and restored by LoadUserData along with the other quest
    /// recovery values.
    /// </summary>
    private int six_quest = 0;
    /// <summary>
    /// Held in memory only; none of the shown load, save or flush methods touch it.
    /// </summary>
    public bool Start_Up = false;


	/// <summary>
	/// Filled in step 1 of RegisterUser from the nonce response and sent with the create request in
	/// step 2; RegisterUserReset empties it.
	/// </summary>
	private string nonce = string.Empty;
	//ユーザーマスター
	private int id = -1;
	private string name = string.Empty;
	private string uuid = string.Empty;
	/// <summary>
	/// Stored as a string flag rather than a bool; an empty string is what both a fresh install and
	/// a flush leave behind.
	/// </summary>
	private string first_start_up = string.Empty;
    private string server_time = string.Empty;
    private string birth_year = string.Empty;
    private string birth_month = string.Empty;
    private string birth_day = string.Empty;
    private string birth_fix = string.Empty;
    /// <summary>
    /// SetTakeOver fills this from the game time manager and persists it at once; otherwise it
    /// changes only through LoginTime.
    /// </summary>
    private string login_time = string.Empty;
    /// <summary>
    /// Persisted only through the InfoViewTime setter, because SaveUserData does not write this
    /// key.
    /// </summary>
    private string info_view_time = string.Empty;
    private string recov_quest_name = string.Empty;
    private string takeover_id = string.Empty;

    /// <summary>
    /// 開いたインフォメーションのID（例 3_4）
    /// </summary>
    private string info_open_ids = string.Empty;

    /**
     * @brief セッティング情報
     */
    public SettingModelData setting = new SettingModelData();

    /// <summary>
    /// Each construction re-reads every stored value, then applies the saved graphics mode, so
    /// quality follows what was loaded rather than the SettingModelData defaults.
    /// </summary>
    public UserLoginManager()
    {
        Instance = this;
        // This must run before ChangeQuality, because setting.GraphicMode is only loaded from
        // storage (or reset on a failed load) inside LoadUserData.
        LoadUserData();
        QualitySettingController.ChangeQuality(setting.GraphicMode);
    }

    /// ========================
    /// インスタンスアクセス
    /// ========================
    public static UserLoginManager Instance
    {
        get
        {
            // The instance is created on the first access, so the constructor's PlayerPrefs reads
            // and the quality change happen at that moment rather than at app start.
            if( instance == null )
            {
                instance = new UserLoginManager();
            }
			
			return instance;
        }
        protected set { }
    }

    /// ========================
    /// ユーザネーム 設定取得
    /// ========================
    public string Name
    {
        get
        {
            // The getter returns the cached field. After LoadUserData on a device with no stored
            // name, this is an empty string.
            return this.name;
        }
        // Writes the key without calling PlayerPrefs.Save. The value reaches disk at the next
        // Save, from SaveUserData, SetTakeOver or the TutorialEnd setter, or when Unity saves on
        // quit.
        set
        {
            this.name = value;
            PlayerPrefs.SetString(PREF_KEY_USER_NAME, this.name);
        }
    }
	
	/// ========================
	/// ユーザID 取得
	/// ========================
	public int UserId
	{
		// Returns the same field as getUserID(). Outside code cannot change it; only registration,
		// takeover, UseFakeUser and the load and flush methods assign it.
		get {
			return this.id;
		}
		private set{}
	}
	
	/// ========================
	/// uuid 取得
	/// ========================
	public string UUid
	{
		// The uuid comes from the user-create response in RegisterUser, from SetTakeOver or from
		// SetUUid.
		get {
			return this.uuid;
		}
		private set{}
	}
    
    /// ========================
    /// 初回起動フラグ 設定取得
    /// ========================
    public string FirstStartUp
    {
        get
        {
            return this.first_start_up;
        }
        set
        {
            this.first_start_up = value;
            // Written as text, so callers compare strings rather than test a bool; a flush leaves
            // it empty.
            PlayerPrefs.SetString(PREF_KEY_FIRST_START_UP, this.first_start_up);
        }
    }
    
	/// ========================
	/// UUID 上書き
	/// ========================
	public void SetUUid( string new_id )
	{
		// Changes memory only and writes no key, so the new uuid is lost on restart unless
		// SaveUserData or SetTakeOver runs after it.
		this.uuid = new_id;
	}
    
	/// ========================
	/// 引き継ぎ時にユーザ情報設定
	/// ========================
	public void SetTakeOver(string uuid, int user_master_id, string name)
    {
        // Replaces the local identity with the transferred account's, and sets tutorial_end to 1
        // so the tutorial counts as finished for that account.
        this.uuid = uuid;
        this.id = user_master_id;
        this.name = name;
        this.tutorial_end = 1;
        this.login_time = GameTimeManager.Instance.Now.ToString();

        // Unlike the Name setter, each value is written here explicitly and then flushed by one
        // PlayerPrefs.Save. Other tutorial flags and cached values stay as they were.
        PlayerPrefs.SetString(PREF_KEY_USER_UUID, this.uuid);
        PlayerPrefs.SetInt(PREF_KEY_USER_ID, this.id);
        PlayerPrefs.SetString(PREF_KEY_USER_NAME, this.name);
        PlayerPrefs.SetInt(PREF_KEY_TUTORIAL_END, this.tutorial_end);
        PlayerPrefs.SetString(PREF_KEY_LOGIN_TIME, this.login_time);
        // Flushing here puts the transferred identity on disk even if the app is closed before the
        // next SaveUserData.
        PlayerPrefs.Save();
    }

    /// ========================
    /// Questモード設定取得
    /// ========================
    public int MissionMode
    {
        get
        {
            // There is no backing field: every get reads PlayerPrefs with a default of 0, so a
            // missing key reads as mode 0, and DeleteAll in FlushUserData returns it to 0.
            return PlayerPrefs.GetInt(PREF_KEY_MISSION_MODE, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_MISSION_MODE, value);
        }
    }

    /// ========================
    /// サーバー時刻 設定取得
    /// ========================
    public Int64 GetServerTime()
    {
        // Convert.ToInt64 parses the stored text, so "12345" returns 12345. The empty string left
        // by a fresh install or a flush throws FormatException, and text beyond the Int64 range
        // throws OverflowException.
        return Convert.ToInt64(this.server_time);
    }
    public string ServerTime
    {
        get
        {
            return this.server_time;
        }
        set
        {
            // The setter stores the value exactly as given, and GetServerTime parses it only when
            // it is called.
            this.server_time = value;
            PlayerPrefs.SetString(PREF_KEY_SERVER_TIME, this.server_time);
        }
    }

    /// ========================
    /// 誕生年 設定取得
    /// ========================
    public string BirthYear
    {
        get
        {
            return this.birth_year;
        }
        set
        {
            // The birth parts are stored as separate strings, and nothing here checks that
            // together they form a real date.
            this.birth_year = value;
            PlayerPrefs.SetString(PREF_KEY_BIRTH_YEAR, this.birth_year);
        }
    }

    /// ========================
    /// 誕生月 設定取得
    /// ========================
    public string BirthMonth
    {
        get
        {
            return this.birth_month;
        }
        set
        {
            this.birth_month = value;
            PlayerPrefs.SetString(PREF_KEY_BIRTH_MONTH, this.birth_month);
        }
    }

    /// ========================
    /// 誕生日 設定取得
    /// ========================
    public string BirthDay
    {
        get
        {
            return this.birth_day;
        }
        set
        {
            this.birth_day = value;
            PlayerPrefs.SetString(PREF_KEY_BIRTH_DAY, this.birth_day);
        }
    }

    /// ========================
    /// 誕生日確定 設定取得
    /// ========================
    public string BirthFix
    {
        get
        {
            return this.birth_fix;
        }
        set
        {
            // This setter is the only place the birth fix flag is persisted, because SaveUserData
            // writes year, month and day but not this key.
            this.birth_fix = value;
            PlayerPrefs.SetString(PREF_KEY_BIRTH_FIX, this.birth_fix);
        }
    }

	/// ========================
	/// エントリータイプ設定 取得
	/// ========================
	public int DeckEaSortType
	{
		get {
			return this.deck_ea_sort_type;
		}
		set {
			// The deck sort values follow the cached pattern: the field answers gets, and each set
			// also writes its key, which reaches disk at the next PlayerPrefs.Save.
			this.deck_ea_sort_type = value;
			PlayerPrefs.SetInt( PREF_KEY_DECK_EA_SORT_TYPE, this.deck_ea_sort_type );
		}
	}

	/// ========================
	/// エントリー昇順設定　 設定取得
	/// ========================
	public int DeckEaSortUpper
	{
		get {
			return this.deck_ea_sort_upper;
		}
		set {
			this.deck_ea_sort_upper = value;
			PlayerPrefs.SetInt( PREF_KEY_DECK_EA_SORT_UPPER, this.deck_ea_sort_upper );
		}
	}

	/// ========================
	/// エントリータイプ設定 取得
	/// ========================
	public int DeckCardSortType
	{
		get {
			return this.deck_card_sort_type;
		}
		set {
			this.deck_card_sort_type = value;
			PlayerPrefs.SetInt( PREF_KEY_DECK_CARD_SORT_TYPE, this.deck_card_sort_type );
		}
	}
	
	/// ========================
	/// エントリー昇順設定　 設定取得
	/// ========================
	public int DeckCardSortUpper
	{
		get {
			return this.deck_card_sort_upper;
		}
		set {
			this.deck_card_sort_upper = value;
			PlayerPrefs.SetInt( PREF_KEY_DECK_CARD_SORT_UPPER, this.deck_card_sort_upper );
		}
	}

    /// ========================
    /// 基本合成・ベース選択ソート方法 設定取得
    /// ========================
    public int FusionBaseSortType
    {
        get
        {
            // Read straight from PlayerPrefs with a default of 0, so a missing key and an explicit
            // 0 look the same to callers. Values set here never pass through SaveUserData or
            // LoadUserData.
            return PlayerPrefs.GetInt(PREF_KEY_FUSION_BASE_SORT_TYPE, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_FUSION_BASE_SORT_TYPE, value);
        }
    }

    /// ========================
    /// エントリー昇順設定　 設定取得
    /// ========================
    public int FusionBaseSortUpper
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_KEY_FUSION_BASE_SORT_UPPPER, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_FUSION_BASE_SORT_UPPPER, value);
        }
    }

    /// ========================
    /// 基本合成・素材選択ソート方法 設定取得
    /// ========================
    public int FusionMaterialSortType
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_KEY_FUSION_MATERIAL_SORT_TYPE, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_FUSION_MATERIAL_SORT_TYPE, value);
        }
    }
    
    /// ========================
    /// エントリー昇順設定　 設定取得
    /// ========================
    public int FusionMaterialSortUpper
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_KEY_FUSION_MATERIAL_SORT_UPPPER, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_FUSION_MATERIAL_SORT_UPPPER, value);
        }
    }

    /// ========================
    /// 限界突破・ベース選択ソート方法 設定取得
    /// ========================
    public int PushlimitsBaseSortType
    {
        get
        {
            // Same prefs-only pattern as the fusion sort settings: no field, default 0, and
            // cleared only by DeleteAll.
            return PlayerPrefs.GetInt(PREF_KEY_PUSHLIMITS_BASE_SORT_TYPE, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_PUSHLIMITS_BASE_SORT_TYPE, value);
        }
    }

    /// ========================
    /// エントリー昇順設定　 設定取得
    /// ========================
    public int PushlimitsBaseSortUpper
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_KEY_PUSHLIMITS_BASE_SORT_UPPPER, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_PUSHLIMITS_BASE_SORT_UPPPER, value);
        }
    }

    /// ========================
    /// 限界突破・素材選択ソート方法 設定取得
    /// ========================
    public int PushlimitsMaterialSortType
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_KEY_PUSHLIMITS_MATERIAL_SORT_TYPE, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_PUSHLIMITS_MATERIAL_SORT_TYPE, value);
        }
    }

    /// ========================
    /// エントリー昇順設定　 設定取得
    /// ========================
    public int PushlimitsMaterialSortUpper
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_KEY_PUSHLIMITS_MATERIAL_SORT_UPPPER, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_PUSHLIMITS_MATERIAL_SORT_UPPPER, value);
        }
    }

    
    /// ========================
    /// カード強化・ベース選択ソート方法 設定取得
    /// 基本合成・限界突破共通です
    /// ========================
    public int CardupgradeBaseSortType
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_KEY_CARDUPGRADE_BASE_SORT_TYPE, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_CARDUPGRADE_BASE_SORT_TYPE, value);
        }
    }
    /// ========================
    /// エントリー昇順設定　 設定取得
    /// ========================
    public int CardupgradeBaseSortUpper
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_KEY_CARDUPGRADE_BASE_SORT_UPPPER, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_CARDUPGRADE_BASE_SORT_UPPPER, value);
        }
    }

    /// ========================
    /// セットカード・カード一覧ソート方法 設定取得
    /// ========================
    public int CardoverviewSortType
    {
        get
        {
            // Same prefs-only pattern; every get reads from storage.
            return PlayerPrefs.GetInt(PREF_KEY_CARDOVERVIEW_SORT_TYPE, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_CARDOVERVIEW_SORT_TYPE, value);
        }
    }
    /// ========================
    /// エントリー昇順設定　 設定取得
    /// ========================
    public int CardoverviewSortUpper
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_KEY_CARDOVERVIEW_SORT_UPPPER, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_CARDOVERVIEW_SORT_UPPPER, value);
        }
    }

    /// ========================
    /// カード売却・ベース選択ソート方法 設定取得
    /// ========================
    public int PartysellSortType
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_KEY_PARTYSELL_SORT_TYPE, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_PARTYSELL_SORT_TYPE, value);
        }
    }

    /// ========================
    /// エントリー昇順設定　 設定取得
    /// ========================
    public int PartysellSortUpper
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_KEY_PARTYSELL_SORT_UPPPER, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_KEY_PARTYSELL_SORT_UPPPER, value);
        }
    }
    
    /// ========================
    /// 追加アーマー生成・本体選択ソート方法 設定取得
    /// ========================
    public int AddArmorFusionBaseSortType
    {
        get
        {
            // Returns the cached field loaded by LoadUserData, so a value written to this key by
            // other code is not seen until the next load.
            return add_armor_fusion_base_sort_type;
        }
        set
        {
            // The field is updated before the key, so the getter returns the new value even if the
            // later PlayerPrefs.Save never happens.
            add_armor_fusion_base_sort_type = value;
            PlayerPrefs.SetInt(PREF_KEY_ADD_ARMOR_FUSION_BASE_SORT_TYPE, value);
        }
    }

    /// ========================
    /// エントリー昇順設定　 設定取得
    /// ========================
    public int AddArmorFusionBaseSortUpper
    {
        get
        {
            return add_armor_fusion_base_sort_upper;
        }
        set
        {
            add_armor_fusion_base_sort_upper = value;
            PlayerPrefs.SetInt(PREF_KEY_ADD_ARMOR_FUSION_BASE_SORT_UPPPER, value);
        }
    }

    /// ========================
    /// 追加アーマー生成・素材選択ソート方法 設定取得
    /// ========================
    public int AddArmorFusionMaterialSortType
    {
        get
        {
            return add_armor_fusion_material_sort_type;
        }
        set
        {
            add_armor_fusion_material_sort_type = value;
            PlayerPrefs.SetInt(PREF_KEY_ADD_ARMOR_FUSION_MATERIAL_SORT_TYPE, value);
        }
    }

    /// ========================
    /// エントリー昇順設定　 設定取得
    /// ========================
    public int AddArmorFusionMaterialSortUpper
    {
        get
        {
            return add_armor_fusion_material_sort_upper;
        }
        set
        {
            add_armor_fusion_material_sort_upper = value;
            PlayerPrefs.SetInt(PREF_KEY_ADD_ARMOR_FUSION_MATERIAL_SORT_UPPPER, value);
        }
    }

    /// ========================
    /// 追加アーマー覚醒・ベース選択ソート方法 設定取得
    /// ========================
    public int AddArmorPushlimitsSortType
    {
        get
        {
            return add_armor_pushlimits_sort_type;
        }
        set
        {
            add_armor_pushlimits_sort_type = value;
            // The key string here is add_armor_pushlimits_base_sort_type, which includes base even
            // though the constant name does not.
            PlayerPrefs.SetInt(PREF_KEY_ADD_ARMOR_PUSHLIMITS_SORT_TYPE, value);
        }
    }

    /// ========================
    /// エントリー昇順設定　 設定取得
    /// ========================
    public int AddArmorPushlimitsSortUpper
    {
        get
        {
            return add_armor_pushlimits_sort_upper;
        }
        set
        {
            add_armor_pushlimits_sort_upper = value;
            PlayerPrefs.SetInt(PREF_KEY_ADD_ARMOR_PUSHLIMITS_SORT_UPPPER, value);
        }
    }
    
    /// ========================
    /// 追加アーマー一覧ソート方法 設定取得
    /// ========================
    public int AddArmorOverviewSortType
    {
        get
        {
            return add_armor_overview_sort_type;
        }
        set
        {
            add_armor_overview_sort_type = value;
            PlayerPrefs.SetInt(PREF_KEY_ADD_ARMOR_OVERVIEW_SORT_TYPE, value);
        }
    }
    
    /// ========================
    /// エントリー昇順設定　 設定取得
    /// ========================
    public int AddArmorOverviewSortUpper
    {
        get
        {
            return add_armor_overview_sort_upper;
        }
        set
        {
            add_armor_overview_sort_upper = value;
            PlayerPrefs.SetInt(PREF_KEY_ADD_ARMOR_OVERVIEW_SORT_UPPPER, value);
        }
    }
    
    /// ========================
    /// 追加アーマー売却・ベース選択ソート方法 設定取得
    /// ========================
    public int AddArmorSellSortType
    {
        get
        {
            return add_armor_sell_sort_type;
        }
        set
        {
            add_armor_sell_sort_type = value;
            PlayerPrefs.SetInt(PREF_KEY_ADD_ARMOR_SELL_SORT_TYPE, value);
        }
    }
    
    /// ========================
    /// エントリー昇順設定　 設定取得
    /// ========================
    public int AddArmorSellSortUpper
    {
        get
        {
            return add_armor_sell_sort_upper;
        }
        set
        {
            add_armor_sell_sort_upper = value;
            PlayerPrefs.SetInt(PREF_KEY_ADD_ARMOR_SELL_SORT_UPPPER, value);
        }
    }

    /// ========================
    /// チュートリアルスタート済み
    /// ========================
    public int TutorialStart
    {
        get
        {
            // Returns the cached flag. LoadUserData reads a missing key as 0, and SaveUserData
            // writes it back.
            return tutorial_start;
        }
        set
        {
            tutorial_start = value;
            PlayerPrefs.SetInt(PREF_KEY_TUTORIAL_START, tutorial_start);
        }
    }
    
    /// ========================
    /// チュートリアル完了
    /// ========================
    public int TutorialEnd
    {
        get
        {
            return tutorial_end;
        }
        set
        {
            tutorial_end = value;
            PlayerPrefs.SetInt(PREF_KEY_TUTORIAL_END, tutorial_end);
            // This is the only tutorial setter that flushes, so finishing the tutorial reaches
            // disk right away instead of waiting for the next save or quit.
            PlayerPrefs.Save();
        }
    }
    
    /// ========================
    /// カード強化のチュートリアル済み
    /// ========================
    public int TutorialCharacterUpgrade
    {
        get
        {
            return tutorial_character_upgrade;
        }
        set
        {
            tutorial_character_upgrade = value;
            PlayerPrefs.SetInt(PREF_KEY_TUTORIAL_CHARACTER_UPGRADE, tutorial_character_upgrade);
        }
    }
    
    /// ========================
    /// カード限界突破のチュートリアル済み
    /// ========================
    public int TutorialCharacterPushLimit
    {
        get
        {
            return tutorial_character_pushlimit;
        }
        set
        {
            tutorial_character_pushlimit = value;
            PlayerPrefs.SetInt(PREF_KEY_TUTORIAL_CHARACTER_PUSHLIMIT, tutorial_character_pushlimit);
        }
    }
    
    /// ========================
    /// 追加アーマー生成のチュートリアル済み
    /// ========================
    public int TutorialAddArmorFusion
    {
        get
        {
            // The same cached-flag pattern as the other tutorial properties: the field answers
            // gets, and the setter writes the key without flushing.
            return tutorial_addarmor_fusion;
        }
        set
        {
            tutorial_addarmor_fusion = value;
            PlayerPrefs.SetInt(PREF_KEY_TUTORIAL_ADDARMOR_FUSION, tutorial_addarmor_fusion);
        }
    }
    
    /// ========================
    /// 追加アーマー強化のチュートリアル済み
    /// ========================
    public int TutorialAddArmorUpgrade
    {
        get
        {
            return tutorial_addarmor_upgrade;
        }
        set
        {
            tutorial_addarmor_upgrade = value;
            PlayerPrefs.SetInt(PREF_KEY_TUTORIAL_ADDARMOR_UPGRADE, tutorial_addarmor_upgrade);
        }
    }
    
    /// ========================
    /// カード覚醒のチュートリアル済み
    /// ========================
    public int TutorialCharacterCustomize
    {
        get
        {
            return tutorial_character_customize;
        }
        set
        {
            tutorial_character_customize = value;
            PlayerPrefs.SetInt(PREF_KEY_TUTORIAL_CHARACTER_CUSTOMIZE, tutorial_character_customize);
        }
    }

    /// ========================
    /// カードドラマのチュートリアル済み
    /// ========================
    public int TutorialCharacterScenario
    {
        get
        {
            return tutorial_character_scenario;
        }
        set
        {
            tutorial_character_scenario = value;
            PlayerPrefs.SetInt(PREF_KEY_TUTORIAL_CHARACTER_SCENARIO, tutorial_character_scenario);
        }
    }

    /// ========================
    /// メインチュートリアル進行度
    /// ========================
    // TutorialMain's values: 0 until the home screen's first guide (news and camera buttons) is closed.
    public enum TutorialsMain { INFO = 1 }

    public int TutorialMain
    {
        get
        {
            return tutorial_main;
        }
        set
        {
            tutorial_main = value;
            // The stored number comes back unchanged through LoadUserData and is written again by
            // SaveUserData.
            PlayerPrefs.SetInt(PREF_KEY_TUTORIAL_MAIN, tutorial_main);
        }
    }

    /// ========================
    /// 時刻・ログイン日時
    /// ========================
    public string LoginTime
    {
        get
        {
            return this.login_time;
        }
        set
        {
            this.login_time = value;
            // SetTakeOver writes this key directly and then flushes; this setter only writes it.
            PlayerPrefs.SetString(PREF_KEY_LOGIN_TIME, this.login_time);
        }
    }
    
    /// ========================
    /// 時刻・エントリー日時
    /// ========================
    public DateTime EntryDateTime
    {
        get
        {
            // Memory only: no PlayerPrefs key backs it, so the value does not survive a restart.
            return this.entry_datetime;
        }
        set
        {
            this.entry_datetime = value;
        }
    }

	public string InfoViewTime
    {
        get
        {
            // The text is returned exactly as stored; nothing here parses it.
            return this.info_view_time;
        }
        set
        {
            this.info_view_time = value;
            PlayerPrefs.SetString(PREF_KEY_INFO_VIEW_TIME, this.info_view_time);
        }
    }
    /// ========================
    /// クエスト名記録
    /// ========================
    public string RecovQuestName
    {
        get
        {
            return this.recov_quest_name;
        }
        set
        {
            this.recov_quest_name = value;
            // Persisted both here and in SaveUserData, and cleared to empty by FlushUserData.
            PlayerPrefs.SetString(PREF_KEY_RECOV_QUEST_NAME, this.recov_quest_name);
        }
    }
    
    /// ========================
    /// シックスクエスト記録
    /// ========================
    public int SixQuest
    {
        get
        {
            return this.six_quest;
        }
        set
        {
            this.six_quest = value;
            // Stored under six_quest, without the recov prefix the other recovery keys use.
            PlayerPrefs.SetInt(PREF_KEY_RECOV_SIX_QUEST, this.six_quest);
        }
    }

    /// ========================
    /// 引き継ぎID
    /// ========================
    public string TakeoverID
    {
        get
        {
            return this.takeover_id;
        }
        set
        {
            this.takeover_id = value;
            // Persisted here and in SaveUserData; FlushUserData sets it back to empty.
            PlayerPrefs.SetString(PREF_KEY_RECOV_TAKEOVER_ID, this.takeover_id);
        }
    }

    /// ========================
    /// クリアフラグ記録
    /// (クリア時にフラグを立て、
    ///  サマリを受け取っていれば削除する)
    /// ========================
    
    /// <summary>
    /// ===============
    /// 取得
    /// </summary>
    public bool GetMissionClearFlg()
    {
        // True only when the stored int is exactly 1. A missing key gives the default 0, and any
        // other value also gives false.
        return PlayerPrefs.GetInt(PREF_KEY_MISSION_CLEAR_FLG, 0) == 1;
    }
    
    /// <summary>
    /// ===============
    /// 記録
    /// </summary>
    public void SetMissionClearFlg( bool isClear )
    {
        // The key is always written, so after SetMissionClearFlg(false) the key still exists and
        // DeleteMissionClearFlg has something to remove; GetMissionClearFlg returns false in both
        // cases.
        if(isClear)
        {
            PlayerPrefs.SetInt(PREF_KEY_MISSION_CLEAR_FLG, 1);
        }
        else
        {
            PlayerPrefs.SetInt(PREF_KEY_MISSION_CLEAR_FLG, 0);
        }
    }

    /// <summary>
    /// ===============
    /// クリアフラグを削除
    /// ===============
    /// </summary>
    public void DeleteMissionClearFlg()
    {
        // Removes the key entirely rather than storing 0. Neither this method nor
        // SetMissionClearFlg calls PlayerPrefs.Save.
        if( PlayerPrefs.HasKey(PREF_KEY_MISSION_CLEAR_FLG) )
        {
            PlayerPrefs.DeleteKey(PREF_KEY_MISSION_CLEAR_FLG);
        }
    }

    /// <summary>
    /// ===============
    /// 開いたインフォメーションのIDを記録
    /// </summary>
    public string InfoOpenIds
    {
        get
        {
            return this.info_open_ids;
        }
        set
        {
            // The id list is kept as one string and stored as is. SaveUserData writes it as well,
            // and LoadUserData reads it back.
            this.info_open_ids = value;
            PlayerPrefs.SetString(PREF_KEY_INFOMATION_OPEN_IDS, this.info_open_ids);
        }
    }
    /// ========================
    /// ユーザーIDを取得
    /// ========================
    public int getUserID()
	{
		// Same value as UserId: -1 before any load, 0 when the stored key is missing, and the
		// server id once registered.
		return this.id;
    }
    
    /// ========================
    /// 登録済みユーザーか
    /// ========================
	public bool IsUserRegistered()
	{
		// Any id above 0 counts as registered. The -1 default, the 0 that LoadUserData reads for a
		// missing key, and negative ids all mean not registered.
		return (this.id > 0);
	}

    /// ========================
    /// デバッグ用の偽ユーザ
    /// ========================
	public void UseFakeUser( int id )
	{
		// Only the id is overwritten; the current uuid, name and other values are kept and
		// persisted together by SaveUserData. Passing 0 or less leaves IsUserRegistered false.
		this.id = id;
		this.SaveUserData();
    }
    
	/// ========================
	/// デバッグ用の偽ユーザー
	/// ========================
	public void UseFakeUser( string id )
	{
		// int.Parse throws FormatException for non-numeric text and OverflowException for
		// out-of-range text. In either case id keeps its old value and nothing is saved.
		this.id = int.Parse( id );
        this.SaveUserData();
    }
    
    /// ========================
    /// 初回登録開始
    /// ========================
    public void RegisterUserReset()
    {
        // Call this before restarting RegisterUser after a failure or a finished run. Without it,
        // calls resume from the stored step, and once create_state is 4 they keep returning 1.
        this.create_state = 0;
        this.nonce = string.Empty;
    }

    /// ========================
    /// 初回登録
    /// ========================
    /// <param name="name">Name.</param>
    public int RegisterUser( string name, bool retry=false )
	{
        // Each call does at most one step. It returns 1 once create_state is 4, 0 while a request
        // is pending or a step has just advanced, -1 if the nonce request failed, -2 if the create
        // request failed, and 99 on a maintenance status. A typical poll: call 1 sends the nonce
        // request (0→1, returns 0), later calls wait until the API finishes, keep the nonce (→2),
        // send the create request (→3) and, on success, save the account (→4, returns 1).
        int stack_id_nonce = 0;
        int stack_id_create = 0;
        
        Dictionary<string, string> args = new Dictionary<string, string>();

        // The failure returns inside the switch leave create_state where it is, so only
        // RegisterUserReset moves it back to 0.
        switch ( this.create_state )
        {
        case 0:
            // NONCEの作成
            args = PostCreate.PostCommon();
            APIManager.Instance.init( false );
            // The returned id is the handle that isErr and getData take to read this request's
            // status and response.
            stack_id_nonce = APIManager.Instance.CallStack( APIDefine.API_IDS.SYS_NONCE, args );
            APIManager.Instance.CallRun();

            // The step advances right after sending, so the next call polls for the result instead
            // of sending a second request.
            this.create_state++;
            break;
        case 1:
            // While isFinish is false the step stays at 1, and the method drops through to return
            // 0.
            if( APIManager.Instance.isFinish() )
            {
                // 通信失敗チェック
                int status = APIManager.Instance.isErr(stack_id_nonce);
				
				// Status 0 means success, 99 is returned to the caller as maintenance, and any
				// other value becomes -1.
				if( status == 0 )
				{
                    // The response must contain a "nonce" entry; without it the dictionary lookup
                    // throws KeyNotFoundException out of RegisterUser.
                    Dictionary<string, System.Object> data_nonce = APIManager.Instance.getData(stack_id_nonce);
						
					// NONCEを保持
					this.nonce = data_nonce["nonce"].ToString();
					this.create_state++;
				}
                else if(status == 99)
                {
                    //メンテナンス
                    return (99);
                }
				else
				{
                    return -1;
				}
            }
            break;
        case 2:
            // デバイスIDの取得
            string device_id = SystemInfo.deviceUniqueIdentifier;
            
            // NONCEを使ってユーザ作成
            args = new Dictionary<string, string>();
            // The name sent is the argument of this call, so the name that gets registered is the
            // one passed when the step reaches 2. The device id comes from
            // SystemInfo.deviceUniqueIdentifier.
            args = PostCreate.PostUserCreate( name, this.nonce, device_id );
            APIManager.Instance.init( false );
            stack_id_create = APIManager.Instance.CallStack( APIDefine.API_IDS.SYS_USER_CREATE, args );
            APIManager.Instance.CallRun();

            // 結果取得
            this.create_state++;
            break;
        case 3:
            // As in step 1, nothing changes until the API reports it has finished, and the method
            // returns 0 meanwhile.
            if( APIManager.Instance.isFinish() )
            {
				// 通信失敗チェック
				int status = APIManager.Instance.isErr(stack_id_create);
				
				if( status == 0 )
				{
					// On success the name goes through the Name setter, which also writes its key,
					// while id and uuid are assigned directly and written by SaveUserData just
					// below.
					Dictionary<string, System.Object> data = APIManager.Instance.getData( stack_id_create );
						
					// ユーザ情報保存
					this.Name = name;
					// The id arrives as an object, so it is turned to text and parsed. A response
					// value that is not an integer throws here, before uuid and the save.
					this.id = int.Parse( data["user_masters_id"].ToString() );
					// The uuid is read from the response entry named by PREF_KEY_USER_UUID, the
					// same string used as its storage key.
					this.uuid = data[PREF_KEY_USER_UUID].ToString();
                    SaveUserData();

                    // 結果取得
                    this.create_state++;
                }
                else if(status == 99)
                {
                    //メンテナンス
                    return (99);
                }
                else
				{
                    // -2 lets the caller tell a failed create request apart from the nonce failure
                    // (-1).
                    return -2;
				}
            }
            break;
        }
        
        // 実行結果返却
        if ( this.create_state == 4 ) return 1;
        else return 0;
	}

    public void SaveUserData()
    {
        // Writes the identity, the birth year, month and day, the tutorial flags and the recovery
        // values, then settings, then flushes everything with one PlayerPrefs.Save. Keys not
        // listed here (birth fix, login and info times, sort choices, mission mode, clear flag)
        // are written only by their setters, but this Save also flushes any such pending writes.
        PlayerPrefs.SetInt(PREF_KEY_USER_ID, this.id);
        PlayerPrefs.SetString(PREF_KEY_USER_UUID, this.uuid);
        PlayerPrefs.SetString(PREF_KEY_USER_NAME, this.name);
        PlayerPrefs.SetString(PREF_KEY_FIRST_START_UP, this.first_start_up);
        PlayerPrefs.SetString(PREF_KEY_SERVER_TIME, this.server_time);
        PlayerPrefs.SetString(PREF_KEY_BIRTH_YEAR, this.birth_year);
        PlayerPrefs.SetString(PREF_KEY_BIRTH_MONTH, this.birth_month);
        PlayerPrefs.SetString(PREF_KEY_BIRTH_DAY, this.birth_day);
        PlayerPrefs.SetInt( PREF_KEY_TUTORIAL_CHARACTER_UPGRADE, this.tutorial_character_upgrade );
        PlayerPrefs.SetInt( PREF_KEY_TUTORIAL_CHARACTER_PUSHLIMIT, this.tutorial_character_pushlimit );
        PlayerPrefs.SetInt( PREF_KEY_TUTORIAL_ADDARMOR_FUSION, this.tutorial_addarmor_fusion );
        PlayerPrefs.SetInt( PREF_KEY_TUTORIAL_ADDARMOR_UPGRADE, this.tutorial_addarmor_upgrade );
        PlayerPrefs.SetInt( PREF_KEY_TUTORIAL_CHARACTER_CUSTOMIZE, this.tutorial_character_customize );
        PlayerPrefs.SetInt( PREF_KEY_TUTORIAL_CHARACTER_SCENARIO, this.tutorial_character_scenario );
        PlayerPrefs.SetInt( PREF_KEY_TUTORIAL_MAIN, this.tutorial_main );
        PlayerPrefs.SetInt( PREF_KEY_TUTORIAL_START, this.tutorial_start );
        PlayerPrefs.SetInt( PREF_KEY_TUTORIAL_END, this.tutorial_end );
        PlayerPrefs.SetString(PREF_KEY_RECOV_QUEST_NAME, this.recov_quest_name);
        PlayerPrefs.SetInt( PREF_KEY_RECOV_SIX_QUEST, this.six_quest );
        PlayerPrefs.SetString(PREF_KEY_RECOV_TAKEOVER_ID, this.takeover_id);
        PlayerPrefs.SetString(PREF_KEY_INFOMATION_OPEN_IDS, this.info_open_ids);

        // Runs before the flush, so anything it writes to PlayerPrefs goes to disk in the same
        // Save.
        this.setting.Save();
        PlayerPrefs.Save();
    }


	//ユーザーマスター情報 読込
	public void LoadUserData()
    {
        try
        {
            // GetInt and GetString return 0 and an empty string for missing keys, so on a fresh
            // install this try block succeeds. The catch defaults only apply if a read throws.
            Debug.Log("Loading user data");

            // A missing key gives 0 here, not the -1 the field starts with. Both count as not
            // registered in IsUserRegistered.
            id = PlayerPrefs.GetInt(PREF_KEY_USER_ID);
            uuid = PlayerPrefs.GetString(PREF_KEY_USER_UUID);
            name = PlayerPrefs.GetString(PREF_KEY_USER_NAME);
            first_start_up = PlayerPrefs.GetString( PREF_KEY_FIRST_START_UP );
            server_time = PlayerPrefs.GetString( PREF_KEY_SERVER_TIME );
            birth_year = PlayerPrefs.GetString( PREF_KEY_BIRTH_YEAR );
            birth_month = PlayerPrefs.GetString( PREF_KEY_BIRTH_MONTH );
            birth_day = PlayerPrefs.GetString( PREF_KEY_BIRTH_DAY );
            birth_fix = PlayerPrefs.GetString( PREF_KEY_BIRTH_FIX );
            deck_ea_sort_type = PlayerPrefs.GetInt( PREF_KEY_DECK_EA_SORT_TYPE );
            deck_ea_sort_upper = PlayerPrefs.GetInt( PREF_KEY_DECK_EA_SORT_UPPER );
            deck_card_sort_type = PlayerPrefs.GetInt( PREF_KEY_DECK_CARD_SORT_TYPE );
            deck_card_sort_upper = PlayerPrefs.GetInt( PREF_KEY_DECK_CARD_SORT_UPPER );
            login_time = PlayerPrefs.GetString( PREF_KEY_LOGIN_TIME );
            info_view_time = PlayerPrefs.GetString( PREF_KEY_INFO_VIEW_TIME );

            // 追加アーマー合成・本体選択
            add_armor_fusion_base_sort_type = PlayerPrefs.GetInt( PREF_KEY_ADD_ARMOR_FUSION_BASE_SORT_TYPE );
            add_armor_fusion_base_sort_upper = PlayerPrefs.GetInt( PREF_KEY_ADD_ARMOR_FUSION_BASE_SORT_UPPPER );
            add_armor_fusion_material_sort_type = PlayerPrefs.GetInt( PREF_KEY_ADD_ARMOR_FUSION_MATERIAL_SORT_TYPE );
            add_armor_fusion_material_sort_upper = PlayerPrefs.GetInt( PREF_KEY_ADD_ARMOR_FUSION_MATERIAL_SORT_UPPPER );
            // 追加アーマー覚醒
            add_armor_pushlimits_sort_type = PlayerPrefs.GetInt( PREF_KEY_ADD_ARMOR_PUSHLIMITS_SORT_TYPE );
            add_armor_pushlimits_sort_upper = PlayerPrefs.GetInt( PREF_KEY_ADD_ARMOR_PUSHLIMITS_SORT_UPPPER );
            // 追加アーマー一覧
            add_armor_overview_sort_type = PlayerPrefs.GetInt( PREF_KEY_ADD_ARMOR_OVERVIEW_SORT_TYPE );
            add_armor_overview_sort_upper = PlayerPrefs.GetInt( PREF_KEY_ADD_ARMOR_OVERVIEW_SORT_UPPPER );
            // 追加アーマー売却
            add_armor_sell_sort_type = PlayerPrefs.GetInt( PREF_KEY_ADD_ARMOR_SELL_SORT_TYPE );
            add_armor_sell_sort_upper = PlayerPrefs.GetInt( PREF_KEY_ADD_ARMOR_SELL_SORT_UPPPER );
            
            tutorial_character_upgrade = PlayerPrefs.GetInt( PREF_KEY_TUTORIAL_CHARACTER_UPGRADE );
            tutorial_character_pushlimit = PlayerPrefs.GetInt( PREF_KEY_TUTORIAL_CHARACTER_PUSHLIMIT );
            tutorial_addarmor_fusion = PlayerPrefs.GetInt( PREF_KEY_TUTORIAL_ADDARMOR_FUSION );
            tutorial_addarmor_upgrade = PlayerPrefs.GetInt( PREF_KEY_TUTORIAL_ADDARMOR_UPGRADE );
            tutorial_character_customize = PlayerPrefs.GetInt( PREF_KEY_TUTORIAL_CHARACTER_CUSTOMIZE );
            tutorial_character_scenario = PlayerPrefs.GetInt( PREF_KEY_TUTORIAL_CHARACTER_SCENARIO );
            tutorial_main = PlayerPrefs.GetInt( PREF_KEY_TUTORIAL_MAIN );
            tutorial_start = PlayerPrefs.GetInt( PREF_KEY_TUTORIAL_START );
            tutorial_end = PlayerPrefs.GetInt( PREF_KEY_TUTORIAL_END );
            recov_quest_name = PlayerPrefs.GetString(PREF_KEY_RECOV_QUEST_NAME);
            six_quest = PlayerPrefs.GetInt(PREF_KEY_RECOV_SIX_QUEST);
            takeover_id = PlayerPrefs.GetString(PREF_KEY_RECOV_TAKEOVER_ID);
            info_open_ids = PlayerPrefs.GetString(PREF_KEY_INFOMATION_OPEN_IDS);
            // Settings load last, so the constructor's quality change sees them whether or not the
            // user fields loaded.
            this.setting.Load();

        }
        catch (Exception)
        {
            // Restores the same defaults the fields are declared with, plus setting.Reset, so a
            // failed load leaves one consistent unregistered state. Nothing is written back to
            // PlayerPrefs here.
            Debug.LogWarning("Could not fetch user data. User is not registered.");
            id = -1;
            uuid = string.Empty;
            name = string.Empty;
            first_start_up = string.Empty;
            server_time = string.Empty;
            birth_year = string.Empty;
            birth_month = string.Empty;
            birth_day = string.Empty;
            birth_fix = string.Empty;
            deck_ea_sort_type = 0;
            deck_ea_sort_upper = 0;
            deck_card_sort_type = 0;
            deck_card_sort_upper = 0;
            login_time = string.Empty;
            info_view_time = string.Empty;

            add_armor_fusion_base_sort_type = 0;
            add_armor_fusion_base_sort_upper = 0;
            add_armor_fusion_material_sort_type = 0;
            add_armor_fusion_material_sort_upper = 0;

            add_armor_pushlimits_sort_type = 0;
            add_armor_pushlimits_sort_upper = 0;

            add_armor_overview_sort_type = 0;
            add_armor_overview_sort_upper = 0;
            
            add_armor_sell_sort_type = 0;
            add_armor_sell_sort_upper = 0;

            tutorial_character_upgrade = 0;
            tutorial_character_pushlimit = 0;
            tutorial_addarmor_fusion = 0;
            tutorial_addarmor_upgrade = 0;
            tutorial_character_customize = 0;
            tutorial_character_scenario = 0;
            tutorial_main = 0;
            tutorial_start = 0;
            tutorial_end = 0;
            recov_quest_name = string.Empty;
            six_quest = 0;
            takeover_id = string.Empty;
            info_open_ids = string.Empty;
            this.setting.Reset();
        }
    }

    /// ========================
    /// ユーザーデータの削除
    /// ========================
    public void FlushUserData()
    {
        // Flush data from memory;
        PlayerPrefs.DeleteAll();
        // DeleteAll has already removed every PlayerPrefs key on the device, including the
        // prefs-only sort settings, mission mode and clear flag. What is left is to reset the
        // cached fields to their declared defaults, with id at -1 so IsUserRegistered turns false.
        id = -1;
        uuid = string.Empty;
        name = string.Empty;
        first_start_up = string.Empty;
        server_time = string.Empty;
        birth_year = string.Empty;
        birth_month = string.Empty;
        birth_day = string.Empty;
        birth_fix = string.Empty;
        login_time = string.Empty;
        info_view_time = string.Empty;

        deck_ea_sort_type = 0;
        deck_ea_sort_upper = 0;
        deck_card_sort_type = 0;
        deck_card_sort_upper = 0;
        add_armor_fusion_base_sort_type = 0;
        add_armor_fusion_base_sort_upper = 0;
        add_armor_fusion_material_sort_type = 0;
        add_armor_fusion_material_sort_upper = 0;
        add_armor_pushlimits_sort_type = 0;
        add_armor_pushlimits_sort_upper = 0;
        add_armor_overview_sort_type = 0;
        add_armor_overview_sort_upper = 0;
        add_armor_sell_sort_type = 0;
        add_armor_sell_sort_upper = 0;

        tutorial_character_upgrade = 0;
        tutorial_character_pushlimit = 0;
        tutorial_addarmor_fusion = 0;
        tutorial_addarmor_upgrade = 0;
        tutorial_character_customize = 0;
        tutorial_character_scenario = 0;
        tutorial_main = 0;
        tutorial_start = 0;
        tutorial_end = 0;
        recov_quest_name = string.Empty;
        six_quest = 0;
        takeover_id = string.Empty;
        info_open_ids = string.Empty;
        // Settings are reset in memory as well, matching the failure path of LoadUserData.
        this.setting.Reset();
    }
}
