/*
 * Keeps one relative path for each web service call and joins it with the current server root to
 * build full addresses. The constructor fills a string table whose positions match the API_IDS
 * numbers. It also points both the game service and the asset storage at the main servers.
 * switchEndPoint later moves both current roots together to the main or the backup pair, unless
 * switching is turned off. getEndPoint and getAwsEndPoint read those current roots on every call,
 * so a switch affects every address built after it. Review version lookups are the one exception
 * and always go to the main game server.
 */
using UnityEngine;

namespace QuavoVio
{
	/// <summary>
	/// Every field except the constants is per instance, so each APIDefine keeps its own current
	/// roots, and a switch on one instance does not change the addresses another instance builds.
	/// </summary>
	public class APIDefine
	{
		// Names some callers use for APIManager.errRes codes: success and maintenance.
		public const int API_ERR_NONE = (int)APIManager.errRes.None;
		public enum ERR { NONE = (int)APIManager.errRes.None, MANTENANCE = (int)APIManager.errRes.Mentenance }
		public enum API_ANSWER { NONE = (int)APIManager.errRes.None, MAINTENANCE = (int)APIManager.errRes.Mentenance }
		//---------------------------------------------------------------------------------------------------
		public const string BASE_ENDPOINT = "https://api.game.example/";			
		/// <summary>
		/// Main storage root, which getAwsEndPoint hands out while the primary side is selected;
		/// like the game root it ends in a slash so callers can append a path directly.
		/// </summary>
		public const string AWS_BASE_ENDPOINT = "https://cdn.game.example/pro/";
		/// <summary>
		/// Being a const, this value is never touched by switchEndPoint, so it keeps pointing under
		/// the main storage root even after a switch to the backup side.
		/// </summary>
		public const string ASSET_ENDPOINT = "https://cdn.game.example/pro/assets";
		/// <summary>
		/// Backup game service root; switchEndPoint(false) reaches it through SECONDARY_ENDPOINT
		/// rather than reading this constant directly.
		/// </summary>
		public const string RESERVE_ENDPOINT = "https://api-stg3.game.example/";
		/// <summary>
		/// Backup storage root, paired with RESERVE_ENDPOINT; switchEndPoint(false) reaches it
		/// through SECONDARY_AWS_ENDPOINT.
		/// </summary>
		public const string RESERVE_AWS_ENDPOINT = "https://cdn.game.example/stg3/";

		private int EnvNo;

		/// <summary>
		/// Each value is used directly as an index into api_endpoint, so the values must stay
		/// contiguous from 0 with no gaps and in the same order as the strings in the constructor.
		/// MAX_API has no explicit number, so it takes the next value, 134, and sizes the table.
		/// </summary>
		public enum API_IDS
		{
			SYS_NONCE					 	= 0,
			SYS_USER_CREATE					= 1,
			SYS_USER_TAKEOVER			 	= 2,	//データ引き継ぎ
			SYS_USER_TAKEOVER_CONF		 	= 3,	//データ引き継ぎ
			SYS_DATABASE_VERSION			= 4,	//マスタデータのバージョン取得
			SYS_CLIENT_VERSION				= 5,	//クライアントのバージョン情報取得
			SYS_ASSET_VERSION			 	= 6,	//アセットバンドルのバージョン情報取得
			SYS_GET_REVIEW_VERSION		 	= 7,	//レビューバージョン取得

			//マスタデータ取得
			MST_ITEM_LIST				 	= 8,	//アイテム情報取得
			MST_EVOLUTION_LIST				= 9,	//カード進化情報取得
			MST_EXPERIENCE				 	= 10,	//レベル計算情報取得
			MST_CONSTANT					= 11,	//定数情報取得
			MST_CARD						= 12,	//カード情報取得
			MST_STAGE					 	= 13,	//ステージ情報取得
			MST_ABNORMAL				 	= 14,	//状態異常情報取得

			//ユーザデータ取得(ログイン時呼ばない)
			USER_STATUS						= 15,	//ユーザステータス取得
			USER_LOGIN						= 16,	//ログイン
			USER_CARD_LIST					= 17,	//カード一覧取得
			USER_CARD_DETAIL				= 18,	//カード詳細取得
			USER_DECK						= 19,	//デッキ情報取得
			USER_DECK_DETAIL				= 20,	//対象プレイヤー編成報取得
			USER_EA_LIST					= 21,	//装備一覧取得
			USER_MISSION_LIST				= 22,	//ミッション情報取得
			USER_PRESENT_LIST				= 23,	//プレゼント情報取得
			USER_FRIEND_LIST				= 24,	//フレンド情報取得
			USER_FRIEND_REQUEST_LIST		= 25,	//フレンド申請リスト情報取得
			USER_FRIEND_RECEIVE_LIST		= 26,	//フレンド申請一覧情報取得(自分宛)
			USER_ITEM_LIST					= 27,	//ユーザー所持アイテム情報取得
			USER_ALBUM_CARD_LIST			= 28,	//アルバムカード情報取得
			USER_ALBUM_CARD_DETAIL			= 29,	//アルバムカード詳細情報取得
			USER_ALBUM_ADV_LIST				= 30,	//アルバムシナリオ一覧取得
			USER_ALBUM_ADV_NAME				= 31,	//アルバムシナリオ詳細取得
			USER_PROFILE					= 32,	//ユーザープロフィール情報取得
			USER_TAKEOVER_INFO				= 33,	//自分の引継ぎ情報取得
			USER_MONTHLY_PAYMENT			= 34,	//月間支払い金額を取得

			//編成更新系API
			DECK_SET_MAIN					= 35,	//メインパーティー変更
			DECK_SET						= 36,	//デッキ編成登録
			DECK_CHANGE_NAME				= 37,	//デッキ編成名を変更

			//編成更新系装備API
			EA_CREATE						= 38,	//装備強化
			EA_COMBINE						= 39,	//装備合成
			EA_OVERLAP						= 40,	//装備限界突破
			EA_SELL							= 41,	//装備売却

			//操作カード系API
			CARD_COMBINE					= 42,	//カード合成
			CARD_COMBINE_ITEM				= 43,	//アイテム合成
			CARD_EVOLUTION					= 44,	//カード進化
			CARD_OVERLAP					= 45,	//カード限界突破
			CARD_SELL						= 46,	//カード売却
			CARD_LOCK						= 47,	//売却ロック

			//ミッション系API
			MISSION_LIST					= 48,	//ミッション一覧情報取得
			MISSION_HELP_LIST				= 49,	//ヘルプミッション情報取得
			MISSION_HELP_INFO				= 50,	//ヘルプ助っ人情報取得
			MISSION_MAIN_START				= 51,	//メインミッション開始
			MISSION_WEEKDAY_START			= 52,	//週間クエスト開始
			MISSION_TIMELIMITED_START		= 53,	//期間限定クエスト開始
			MISSION_CHARACTER_START			= 54,	//キャラクター祭
			MISSION_MAIN_CHANGE_WAVE		= 55,	//メインミッションウェーブ切り替え
			MISSION_WEEKDAY_CHANGE_WAVE		= 56,	//週間クエスト切り替え
			MISSION_TIMELIMITED_CHANGE_WAVE	= 57,	//期間限定クエスト切り替え
			MISSION_CHARACTER_CHANGE_WAVE	= 58,	//キャラクター祭切り替え
			MISSION_MAIN_RESULT				= 59,	//メインミッションリザルト
			MISSION_WEEKDAY_RESULT			= 60,	//週間クエストリザルト
			MISSION_TIMELIMITED_RESULT		= 61,	//期間限定クエストリザルト
			MISSION_CHARACTER_RESULT		= 62,	//キャラクター祭リザルト
			MISSION_GET_INTERRUPT			= 63,	//戦闘中断情報取得
			MISSION_CANCEL_INTERRPUT		= 64,	//戦闘キャンセル
			BATTLE_CONTINUE					= 65,	//戦闘続行
			PRESENT_RECEIVE					= 66,	//プレゼント受け取り

			//フレンド系API
			SEARCH_USER						= 67,	//対象プレイヤー検索
			FRIEND_REQUEST					= 68,	//フレンド申請
			FRIEND_REQUEST_CANCEL			= 69,	//フレンド申請取り消し
			FRIEND_REQUEST_APPROVAL			= 70,	//フレンド申請承認
			FRIEND_REQUEST_REJECT			= 71,	//フレンド申請拒絶
			FRIEND_RELEASE					= 72,	//フレンド解除

			//ガチャ系API
			GASHA_LIST						= 73,	//ガチャ一覧情報取得
			GASHA_GET_CARS_LIST				= 74,	//ガチャ当選カード情報取得
			GASHA_HISTORY					= 75,	//ガチャ結果履歴取得
			GASHA_EXE						= 76,	//ガチャ実行
			//交換API
			EXCHANGE_LIST					= 77,	//交換一覧取得
			EXCHANGE_EXE					= 78,	//交換実行

			//ショップ系API
			SHOP_STONE_LIST					= 79,	//石ショップ情報取得
			SHOP_BUY_STONE					= 80,	//石購入
			SHOP_BUY_AE_RECOVER				= 81,	//AE回復薬利用
			SHOP_BUY_BE_RECOVER				= 82,	//BE回復薬利用
			SHOP_BUY_CARD_EXTEND			= 83,	//カード所持上限拡張
			SHOP_BUY_EA_EXTEND				= 84,	//装備所持上限拡張
			SHOP_LIST						= 85,	//ショップ情報取得
			SHOP_BUY_ITEM					= 86,	//ショップ購入

			//アイテム系API
			ITEM_USE						= 87,	//アイテム使用
			ITEM_SELL						= 88,	//アイテム売却

			//その他API
			NEWS_LIST						= 89,	//最新情報一覧取得
			PROFILE_CHANGE					= 90,	//プロフィール変更
			TAKEOVER_CHANGE_PASSWORD		= 91,	//引き継ぎパスワード変更
			UPDATE_DATABASE_VERSION			= 92,	//データベースバージョン更新
			UPDATE_CLIENT_VERSION			= 93,	//クライアントバージョン更新
			UPDATE_ACCET_VERSION			= 94,	//アセットバンドルバージョン更新
			UPDATE_TUTORIAL_STEP			= 95,	//チュートリアルステップ更新

			//---------------------------------------------------------------------------------------------------							
			//イベント関連
			EV_LIST							= 96,	//開催情報一覧

			//レギオンバトル
			EV_LEGION_DESCRIPTION			= 97,	//イベント内容表示情報
			EV_LEGION_SEL_LEGION_LIST		= 98,	//選択レギオン一覧情報
			EV_LEGION_SELECT				= 99,	//レギオン選択
			EV_LEGION_TOP_INFO				= 100,	//トップ画面情報
			EV_LEGION_BATTLE_LEGION_LIST	= 101,	//対象レギオン一覧
			EV_LEGION_BATTLE_USER_LIST		= 102,	//対象プレイヤー一覧
			EV_LEGION_BATTLE_EX_DECK_INFO	= 103,	//についての追加デッキ情報取得
			EV_LEGION_BATTLE_CONF_INFO		= 104,	//バトル準備情報
			EV_LEGION_BATTLE_EX_CONF_INFO	= 105,	//バトル準備情報（臨時戦闘）
			EV_LEGION_BATTLE_START			= 106,	//古戦場ミッションスタート
			EV_LEGION_BATTLE_EX_START		= 107,	//古戦場ミッションスタート（臨時戦闘）
			EV_LEGION_BATTLE_RESULT			= 108,	//戦闘リザルト
			EV_LEGION_BATTLE_EX_RESULT		= 109,	//戦闘リザルト（臨時戦闘）
			EV_LEGION_REWARD_LIST			= 110,	//報酬一覧取得
			EV_LEGION_TEMPORARY				= 111,	//中断情報取得
			EV_LEGION_CANCEL_TEMPORARY		= 112,	//戦闘中断キャンセル
			/// <summary>
			/// Maps to "legion/allot_legion.php", the last legion entry; the drop event block that
			/// follows must start at 114 to keep the table in step.
			/// </summary>
			EV_LEGION_AUTO_ENTRY			= 113,	//rev20.1 自動エントリー

			//ドロップイベント
			EV_DROP_DESCRIPTION				= 114,	//イベント説明情報
			EV_DROP_MISSION_START			= 115,	//ステージ開始
			EV_DROP_MISSION_CHANGE_WAVE		= 116,	//ウェーブ切替
			EV_DROP_MISSION_RESULT			= 117,	//リザルト

			//ストーリー型イベント
			EV_POINT_DESCRIPTION			= 118,	// ストーリー型イベント
			EV_POINT_ARRIVE_REWARD_LIST		= 119,	//ストーリー型イベント
			EV_POINT_RANKING_REWARD_LIST	= 120,	//ストーリー型イベント
			EV_POINT_MISSION_START			= 121,	//ストーリー型イベント
			EV_POINT_MISSION_CHANGE_WAVE	= 122,	//ストーリー型イベント
			EV_POINT_MISSION_RESULT			= 123,	//ストーリー型イベント

			//レイドバトル
			EV_RAID_DESCRIPTION				= 124,	//イベント説明情報
			EV_RAID_TOP_INFO				= 125,	//トップ画面情報
			EV_RAID_RELEASE					= 126,	//レイド破棄
			EV_RAID_CONF_INFO				= 127,	//バトル準備情報
			EV_RAID_HELP_REQUEST			= 128,	//救援要請
			EV_RAID_BATTLE_START			= 129,	//バトル開始
			EV_RAID_BATTLE_RESULT			= 130,	//戦闘リザルト
			EV_RAID_HISTORY					= 131,	//履歴取得
			EV_RAID_TEMPORARY				= 132,	//戦闘中断情報取得
			EV_RAID_CANCEL_TEMPORARY		= 133,	//戦闘中断キャンセル					

			//MAX
			MAX_API
		};


		//---------------------------------------------------------------------------------------------------
		string[] api_endpoint;
		//----------------------------------------------------------------------------------------
		public string PRIMARY_ENDPOINT = BASE_ENDPOINT;
		/// <summary>
		/// The four PRIMARY and SECONDARY fields are public and writable. switchEndPoint reads them
		/// at the moment it is called, so a caller that replaces one sees the change only on the
		/// next switch. The one exception is getEndPoint, which reads PRIMARY_ENDPOINT on every
		/// review version lookup.
		/// </summary>
		public string SECONDARY_ENDPOINT = RESERVE_ENDPOINT;
		/// <summary>
		/// Current game service root used by getEndPoint. The empty value never survives
		/// construction, because the constructor overwrites it before any method can run.
		/// </summary>
		public string CONNECT_ENDPOINT = string.Empty;

		public string PRIMARY_AWS_ENDPOINT = AWS_BASE_ENDPOINT;
		public string SECONDARY_AWS_ENDPOINT = RESERVE_AWS_ENDPOINT;
		/// <summary>
		/// Current storage root returned by getAwsEndPoint; it is always changed together with
		/// CONNECT_ENDPOINT so the two never point at different sides.
		/// </summary>
		public string CONNECT_AWS_ENDPOINT = string.Empty;

		//バックアップサーバー切り替え可能かどうか（一応制御出来るように）
		bool CAN_SWITCH = true;

		/// <summary>
		/// Read-only view of EnvNo; there is no setter, so the value can only be changed from
		/// inside this class.
		/// </summary>
		public int ENV_NO {
			get {
				return EnvNo;
			}
		}

		//----------------------------------------------------------------------------------------
		public APIDefine(){
			// Field initializers run before the constructor body, so the PRIMARY fields already
			// hold the constant roots here, and both current roots start on the main side.
			CONNECT_ENDPOINT = PRIMARY_ENDPOINT;
			CONNECT_AWS_ENDPOINT = PRIMARY_AWS_ENDPOINT;

			// The initializer must hold exactly MAX_API strings, or the compiler rejects it. Each
			// string's position is the API_IDS value that looks it up; e.g. index 16 is
			// "user/login.php" for USER_LOGIN. A new path must go in at the same position as its
			// new enum member. Otherwise every call numbered between the two positions gets the
			// path of its neighbour, even though the count still compiles.
			api_endpoint = new string[(int)API_IDS.MAX_API]
			{
				//ログイン前の準備
				"user/get_nonce.php",				//SYS_NONCE					= 0,	//Nonce情報取得
				"user/create.php",					//SYS_USER_CREATE			= 1,	//アカウント作成
				"user/takeover.php",				//SYS_USER_TAKEOVER			= 2,	//データ引き継ぎ
				"user/check_takeover.php",			//SYS_USER_TAKEOVER_CONF	= 3,	//データ引き継ぎ

				"info/get_database_version.php",						//SYS_DATABASE_VERSION		= 4,	//マスタデータのバージョン取得	
				"info/get_client_version.php",							//SYS_CLIENT_VERSION		= 5,	//クライアントのバージョン情報取得
				"info/get_asset_version.php",							//SYS_ASSET_VERSION			= 6,	//アセットバンドルのバージョン情報取得
				"info/get_review_version.php",							//SYS_GET_REVIEW_VERSION	= 7,	//レビューバージョン取得

				"masters/get_item_masters.php",							//MST_ITEM_LIST				= 8,	//マスターアイテム情報取得							
				"masters/get_evolution_masters.php",					//MST_EVOLUTION_LIST		= 9,	//カード進化情報取得
				"masters/get_level_calculate_masters.php",				//MST_EXPERIENCE			= 10,	//経験値必要計算情報取得					
				"masters/get_constant_masters.php",						//MST_CONSTANT				= 11,	//定数情報
				"masters/get_card_masters.php",							//MST_CARD					= 12,	//カード情報						
				"masters/get_stage_masters.php",						//MST_STAGE					= 13,	//ステージ情報
				"masters/get_state_abnormal_masters.php",				//MST_ABNORMAL				= 14,	//状態異常マスタ							

				//-------------------------------------------------------------------
				//ログイン後
				"user/get_user_status.php",			//USER_STATUS					= 15,	//ユーザステータス取得
				"user/login.php",					//USER_LOGIN					= 16,	//ログイン	
				"card/get_list.php",				//USER_CARD_LIST				= 17,	//カード情報
				"card/get_detail.php",				//USER_CARD_DETAIL				= 18,	//カード詳細
				"party/get_deck.php",				//USER_DECK						= 19,	//編成情報
				"party/get_user_deck.php",			//USER_DECK_DETAIL				= 20,	//編成詳細
				"equip/get_list.php",				//USER_EA_LIST					= 21,	//装備一覧
				"mission/get_user_mission.php",		//USER_MISSION_LIST				= 22,	//ミッション情報
				"present/get_list.php",				//USER_PRESENT_LIST				= 23,	//プレゼント一覧情報
				"friend/get_friend_list.php",		//USER_FRIEND_LIST				= 24,	//フレンド一覧
				"friend/get_request_list.php",		//USER_FRIEND_REQUEST_LIST		= 25,	//フレンド申請済み一覧
				"friend/get_receive_list.php",		//USER_FRIEND_RECEIVE_LIST		= 26,	//フレンド申請一覧（承認する要求側）
				"user/get_item_list.php",			//USER_ITEM_LIST				= 27,	//ユーザー所持アイテム情報取得
				"album/get_card_list.php",			//USER_ALBUM_CARD_LIST			= 28,	//アルバムカード情報
				"album/get_card_detail.php",		//USER_ALBUM_CARD_DETAIL		= 29,	//アルバムカード詳細
				"album/get_scenario_list.php",		//USER_ALBUM_ADV_LIST			= 30,	//アルバムシナリオ一覧
				"album/get_scenario.php",			//USER_ALBUM_ADV_NAME			= 31,	//アルバムシナリオ詳細情報取得
				"user/get_profile.php",				//USER_PROFILE					= 32,	//ユーザープロフィール情報取得
				"user/get_takeover.php",			//USER_TAKEOVER_INFO			= 33,	//自身の引継ぎ情報
				"user/get_user_monthly_purchase_amount.php",//USER_MONTHLY_PAYMENT			= 34,	//月間支払い金額を取得

				//編成更新系API
				"party/set_main.php",				//DECK_SET_MAIN					= 35,	//メインパーティー変更
				"party/set_deck.php",				//DECK_SET						= 36,	//デッキ編成登録
				"user/set_deck_name.php",			//DECK_CHANGE_NAME				= 37,	//編成名を変更

				//編成更新系装備API
				"equip/create.php",					//EA_CREATE						= 38,	//装備強化
				"equip/combine.php",				//EA_COMBINE					= 39,	//装備合成
				"equip/overlap.php",				//EA_OVERLAP					= 40,	//装備限界突破
				"equip/sell.php",					//EA_SELL						= 41,	//装備売却

				//操作カード系API
				"card/combine.php",					//CARD_COMBINE					= 42,	//カード合成
				"card/combine_item.php",			//CARD_COMBINE_ITEM				= 43,	//アイテム合成
				"card/evolution.php",				//CARD_EVOLUTION				= 44,	//カード進化
				"card/overlap.php",					//CARD_OVERLAP					= 45,	//カード限界突破
				"card/sell.php",					//CARD_SELL						= 46	//カード売却
				"card/lock.php",					//CARD_LOCK						= 47,	//売却ロック

				//ミッション系API
				"mission/get_list.php",				//MISSION_LIST					= 48,	//ミッション一覧情報取得							
				"mission/get_helper_list.php",		//MISSION_HELP_LIST				= 49,	//ヘルプミッション情報取得						
				"mission/get_helper_info.php",		//MISSION_HELP_INFO				= 50,	//ヘルプ助っ人情報取得							

				"mission/start.php",				//MISSION_MAIN_START			= 51,	//メインミッション開始             						
				"mission/start_weekday.php",		//MISSION_WEEKDAY_START			= 52,	//週間クエスト開始	          					
				"mission/start_time_limited.php",	//MISSION_TIMELIMITED_START		= 53,	//期間限定クエスト開始                      						
				"mission/start_character.php",		//MISSION_CHARACTER_START		= 54,	//キャラクター祭開始

				"mission/update_wave.php",			//MISSION_MAIN_CHANGE_WAVE		= 55,	//メインミッションウェーブ切り替え
				"mission/update_wave_weekday.php",	//MISSION_WEEKDAY_CHANGE_WAVE	= 56,	//週間クエストウェーブ切り替え           						
				"mission/update_wave_time_limited.php",//MISSION_TIMELIMITED_CHANGE_WAVE	= 57,	//期間限定クエストウェーブ切り替え
				"mission/update_wave_character.php",	//MISSION_CHARACTER_CHANGE_WAVE	= 58,	//キャラクター祭ウェーブ切り替え

				"mission/result.php",				//MISSION_MAIN_RESULT			= 59,	//メインミッションリザルト						
				"mission/result_weekday.php",		//MISSION_WEEKDAY_RESULT		= 60,	//週間クエストリザルト							
				"mission/result_time_limited.php",	//MISSION_TIMELIMITED_RESULT	= 61,	//期間限定クエストリザルト							
				"mission/result_character.php",		//MISSION_CHARACTER_RESULT		= 62,	//キャラクター祭リザルト							
				"mission/get_temporary.php",		//MISSION_GET_INTERRUPT         = 63,	//戦闘中断情報取得           						
				"mission/cancel_temporary.php",		//MISSION_CANCEL_INTERRPUT      = 64,	//戦闘中断取消     			
				"mission/battle_continue.php",		//BATTLE_CONTINUE      = 65,	//戦闘継続
				"present/receive.php",				//PRESENT_RECEIVE      = 66,	//プレゼント受取

				//フレンド系API
				"friend/search.php",			//SEARCH_USER					= 67,	//対象プレイヤー検索
				"friend/request.php",			//FRIEND_REQUEST				= 68,	//フレンド申請
				"friend/request_cancel.php",	//FRIEND_REQUEST_CANCEL			= 69,	//フレンド申請取り消し
				"friend/request_approval.php",	//FRIEND_REQUEST_APPROVAL		= 70,	//フレンド申請承認
				"friend/request_reject.php",	//FRIEND_REQUEST_REJECT			= 71,	//フレンド申請拒絶
				"friend/release.php",			//FRIEND_RELEASE				= 72,	//フレンド解除					

				//ガチャ系API
				"gacha/get_list.php",			//GASHA_LIST					= 73,	//ガチャ一覧情報取得		

				"gacha/get_detail.php",			//GASHA_GET_CARS_LIST			= 74,	//ガチャ当選カード情報取得		
				"gacha/get_history.php",		//GASHA_HISTORY					= 75,	//ガチャ結果履歴取得								
				"gacha/get_prize.php",			//GASHA_EXE						= 76,	//ガチャ実行
				//交換系API
				"shop/get_exchange_list.php",	//EXCHANGE_LIST					= 77,	//交換一覧取得
				"shop/exchange_item.php",		//EXCHANGE_EXE					= 78,	//交換実行

				//ショップ系API
				"shop/get_product_list.php",	//SHOP_STONE_LIST				= 79,	//石ショップ情報取得
				"shop/purchase.php",			//SHOP_BUY_STONE				= 80,	//石購入
				"shop/recover_stamina.php",		//SHOP_BUY_AE_RECOVER			= 81,	//AE回復薬利用
				"shop/recover_battle_stamina.php",//SHOP_BUY_BE_RECOVER			= 82,	//BE回復薬利用
				"shop/extend_card_max.php",		//SHOP_BUY_CARD_EXTEND			= 83,	//所持上限拡張
				"shop/extend_armament_max.php",	//SHOP_BUY_EA_EXTEND			= 84,	//装備所持上限拡張
				"shop/get_item_list.php",		//SHOP_LIST						= 85,	//ショップ情報取得
				"shop/buy_item.php",			//SHOP_BUY_ITEM					= 86,	//ショップ購入

				//アイテム系API
				"user/use_item.php",			//ITEM_USE						= 87,	//アイテム使用
				"user/sell_item.php",			//ITEM_SELL						= 88,	//アイテム売却
			
				//その他API
				"info/get_news_list.php",		//NEWS_LIST						= 89,	//最新情報取得
				"user/set_profile.php",			//PROFILE_CHANGE				= 90,	//プロフィール変更
				"user/set_takeover_password.php",//TAKEOVER_CHANGE_PASSWORD		= 91,	//引き継ぎパスワード変更
				"info/set_database_version.php",//UPDATE_DATABASE_VERSION		= 92,	//データベースバージョン更新
				"info/set_client_version.php",	//UPDATE_CLIENT_VERSION			= 93,	//クライアントバージョン更新
				"info/set_asset_version.php",	//UPDATE_ACCET_VERSION			= 94,	//アセットバンドルバージョン更新
				"user/set_tutorial_progress.php",	//UPDATE_TUTORIAL_STEP			= 95,	//チュートリアルステップ更新
			
				//---------------------------------------------------------------------------------------------------
				//イベント関連
				"mission/get_schedule_list.php",	//イベント一覧情報							
				"legion/get_event_description.php",	//イベント内容							
				"legion/get_select_legion_list.php",	//選択レギオン一覧							
				"legion/select_legion.php",			//レギオン選択
				"legion/get_legion_top.php",		//トップ画面
				"legion/get_battle_legion_list.php",//対戦相手一覧
				"legion/get_battle_user_list.php",	//対戦相手一覧
				"legion/get_battle_extra_deck_list.php",	//対戦相手追加デッキ一覧

				"legion/get_battle_ready.php",		//バトル準備
				"legion/get_extra_battle_ready.php",//バトル準備（臨時戦闘）
				"legion/battle_start.php",
				"legion/extra_battle_start.php",

				"legion/battle_result.php",//ミッションリザルト
				"legion/extra_battle_result.php",//ミッションリザルト（臨時戦闘）
				
				"legion/get_reward_list.php",//報酬一覧
				"legion/get_temporary.php",//中断情報取得
				"legion/cancel_temporary.php",//戦闘中断キャンセル
				//rev20.1 自動エントリー
				"legion/allot_legion.php",		//レギオンバトル割り当て

				//---------------------------------------------------------------------------------------------------
				//rev9 ドロップイベント
				"event/get_event_drop_description.php",		//enum EV_DROP_DESCRIPTION				= 114,
				"mission/start_event_drop.php",				//enum EV_DROP_MISSION_START			= 115,
				"mission/update_wave_event_drop.php",		//enum EV_DROP_MISSION_CHANGE_WAVE		= 116,
				"mission/result_event_drop.php",			//enum EV_DROP_MISSION_RESULT			= 117,

				//---------------------------------------------------------------------------------------------------
				//rev9 ポイントイベント
				"mission/get_event_point_description.php",		//enum EV_POINT_DESCRIPTION					= 118,
				"mission/get_event_point_point_rewards.php",	//enum EV_POINT_ARRIVE_REWARD_LIST			= 119,
				"mission/get_event_point_ranking_rewards.php",	//enum EV_POINT_RANKING_REWARD_LIST			= 120,
				"mission/start_event_point.php",				//enum EV_POINT_MISSION_START				= 121,
				"mission/update_wave_event_point.php",			//enum EV_POINT_MISSION_CHANGE_WAVE			= 122,
				"mission/result_event_point.php",				//enum EV_POINT_MISSION_RESULT				= 123,			

				//---------------------------------------------------------------------------------------------------
				//rev9 レイドバトル
				"raid/get_event_description.php",				//enum EV_RAID_DESCRIPTION					= 124,	
				"raid/get_raid_top.php",						//enum EV_RAID_TOP_INFO						= 125,	
				"raid/discard_raid.php",						//enum EV_RAID_RELEASE						= 126,	
				"raid/get_battle_ready.php",					//enum EV_RAID_CONF_INFO					= 127,	
				"raid/request_relief.php",						//enum EV_RAID_HELP_REQUEST					= 128,	
				"raid/battle_start.php",						//enum EV_RAID_BATTLE_START					= 129,	
				"raid/battle_result.php",						//enum EV_RAID_BATTLE_RESULT				= 130,	
				"raid/get_history.php",							//enum EV_RAID_HISTORY						= 131,	
				"raid/get_temporary.php",						//enum EV_RAID_TEMPORARY					= 132,	
				"raid/cancel_temporary.php",					//enum EV_RAID_CANCEL_TEMPORARY				= 133,
			};

		}

		//----------------------------------------------------------------------------------------
		//primary/secondaryに切り替え
		public void switchEndPoint( bool isPrimary ){
			// With switching disabled, the call returns at once and both current roots stay as
			// they are, whichever side was asked for. The caller gets no sign that the request was
			// ignored.
			if( !CAN_SWITCH ){ return; }
			// The game and storage roots are moved in the same branch. A caller therefore never
			// ends up with the game service on one side and getAwsEndPoint returning the other
			// side's storage.
			if( isPrimary )
			{
				// Written to the Unity console so a log shows which side later requests went to.
				Debug.Log("Connect Change Primary");
				CONNECT_ENDPOINT	= PRIMARY_ENDPOINT;
				CONNECT_AWS_ENDPOINT = PRIMARY_AWS_ENDPOINT;
			}
			else
			{
				Debug.Log("Connect Change Secondary");
				// Example: after switchEndPoint(false), getEndPoint(API_IDS.USER_LOGIN) gives
				// RESERVE_ENDPOINT + "user/login.php", and getAwsEndPoint gives
				// RESERVE_AWS_ENDPOINT. Calling switchEndPoint(true) restores both main roots.
				CONNECT_ENDPOINT	= SECONDARY_ENDPOINT;
				CONNECT_AWS_ENDPOINT = SECONDARY_AWS_ENDPOINT;
			}
		}

		//----------------------------------------------------------------------------------------
		//switchEndPoint可能かどうかの状態を受け取る
		public bool CanSwitch {
			// Lets callers check before asking for a switch. switchEndPoint silently does nothing
			// when this is false, so checking first is the only way to tell whether a switch
			// happened.
			get {
				return CAN_SWITCH;
			}
		}

		//----------------------------------------------------------------------------------------
		public string getEndPoint( API_IDS id)
		{
			// Review version lookups ignore the current side and always use PRIMARY_ENDPOINT, so
			// they still reach the main service after a switch to backup.
			if( id == API_IDS.SYS_GET_REVIEW_VERSION  )
			{
				// Example: with the backup side selected, this still gives BASE_ENDPOINT +
				// "info/get_review_version.php", unless a caller has reassigned PRIMARY_ENDPOINT.
				return PRIMARY_ENDPOINT + api_endpoint[(int)id];
			}
			// The id is cast and used as an index with no bounds check. Passing MAX_API, or any
			// value outside 0 to 133, throws IndexOutOfRangeException instead of returning an
			// address. Example: USER_CARD_LIST on the primary side gives BASE_ENDPOINT +
			// "card/get_list.php".
			return CONNECT_ENDPOINT + api_endpoint[(int)id];
		}

		//----------------------------------------------------------------------------------------
		public string getAwsEndPoint(){
			// Returns only the storage root with no file path; callers append their own path. The
			// value follows the most recent switchEndPoint call that was allowed to run, or the
			// main root if none has run.
			return CONNECT_AWS_ENDPOINT;
		}
	}
}
