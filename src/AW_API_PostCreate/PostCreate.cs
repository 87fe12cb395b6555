/*
 * Turns each client action into a flat string-to-string dictionary of form fields, one static
 * builder per server request. Every builder starts from PostCommon, which fills in country,
 * currency and platform. Most then go through PostUserCommon, which adds the uuid, before
 * appending their own keys. Numbers and enum values become decimal strings, id arrays become comma
 * lists through CreateCsv, and battle task results become semicolon-joined pairs. Sign-up also
 * adds a SHA-512 signature from createSignature. No per-request state is kept, so each call
 * returns a new dictionary that the caller owns and may send in any order.
 */
using System.Collections.Generic;

namespace AW_API_PostCreate
{
    /// <summary>
    /// All members are static, and the only shared state is the key constants plus NONCE_SECRET,
    /// which createSignature reads. Builders never keep the dictionaries they return. Every builder
    /// fills its dictionary with Dictionary.Add, so a caller that later adds a key already present,
    /// such as country_code or uuid, gets an ArgumentException instead of an overwrite.
    /// </summary>
    public static class PostCreate
    {
        //共通
        public enum OnOff
        {
            /// <summary>
            /// OnOff values reach the server as their integer text. PostCardLock sends lock_flag as
            /// "0" or "1", and the result builders send skill_finish_flag as "1" from On when
            /// skill_finish is true, otherwise as a literal 0.
            /// </summary>
            Off = 0,
            On = 1,
        }

        //ガチャ 回数
        public enum GashPlayType
        {
            /// <summary>
            /// PostGashaExe casts this enum straight into is_single_flag, so Continue goes out as
            /// "0" and Single as "1". Reordering or renumbering these members changes what the
            /// server receives for every gacha draw.
            /// </summary>
            Continue = 0,// 10連
            Single = 1,//単発
        }

        //----------------
        //共通項目

        //国コードJP
        private const string JAPAN_CUNTORY_CODE = "JP";

        //通貨コードJPY
        private const string JAPAN_CURRENCY_CODE = "JPY";

        //国コードのキー
        private const string COUNTRY_CODE = "country_code";

        //通貨コードのキー
        private const string CURRENCY_CODE = "currency_code";

        //カードマスタIDのキー
        private const string CARD_MASTERS_ID = "card_masters_id";

        //プラットフォームタイプのキー
        private const string PLATFORM_TYPE = "platform_type";

        //引継IDのキー
        private const string TAKEOVER_ID = "takeover_id";

        //引継パスワードのキー
        private const string TAKEOVER_PASSWORD = "takeover_password";

        //--------------
        //ミッション

        //ミッションマスタIDのキー
        private const string MISSION_MASTERS_ID = "mission_masters_id";

        //ミッションタイプのキー
        private const string MISSION_TYPE = "mission_type";

        //ミッションリストタイプのキー
        private const string MISSION_LIST_TYPE = "mission_list_type";

        //探索するユーザーのユーザーカードIDのキー
        private const string HELPER_USER_CARDS_ID = "helper_user_cards_id";

        //再開するWaveのキー
        private const string RESUME_WAVE_NO = "resume_wave_no";

        //---------------
        //ユーザー

        //攻略対象のユーザーマスタIDのキー
        private const string USER_MASTERS_ID = "user_masters_id";

        //ユーザーカードIDのキー
        private const string USER_CARDS_ID = "user_cards_id";

        //ユーザーカードIDのキー
        private const string USER_CARD_ID = "user_card_id";

        //ユーザーカードIDリスト(カンマ区切りCSV)のキー
        private const string USER_CARDS_ID_CSV = "user_cards_id_csv";

        //ユーザーカードIDリスト(カンマ区切りCSV)のキー
        private const string USER_CARD_ID_CSV = "user_card_id_csv";

        //強化アイテムID
        private const string USER_ENHANCED_ARMAMENTS_ID = "user_enhanced_armaments_id";

        //ユーザー装備ID
        private const string USER_EQUIP_ID_CSV = "user_equip_id_csv";

        //ターゲットユーザーのユーザーマスタIDのキー
        private const string TARGET_USER_MASTERS_ID = "target_user_masters_id";

        //コンティニュー回数のキー
        private const string CONTINUE_COUNT = "continue_count";

        //ベース装備IDのキー
        private const string BASE_USER_EQUIP_ID = "base_user_equip_id";

        //ベースカードIDのキー
        private const string BASE_USER_CARD_ID = "base_user_card_id";

        //素材装備IDのキー
        private const string MATERIAL_USER_EQUIP_ID_CSV = "material_user_equip_id_csv";

        //特訓する装備IDのキー
        private const string MATERIAL_USER_EQUIP_ID = "material_user_equip_id";

        //特訓するカードIDのキー
        private const string MATERIAL_USER_CARD_ID = "material_user_card_id";

        //素材カードIDのキー
        private const string MATERIAL_USER_CARD_ID_CSV = "material_user_card_id_csv";

        //素材アイテムIDのキー
        private const string MATERIAL_USER_ITEM_ID_CSV = "material_user_item_id_csv";

        //--------------
        //思い出

        //シナリオタイプマスタのキー
        private const string SCENARIO_TYPE_MASTERS_ID = "scenario_type_masters_id";

        //シナリオマスタIDのキー
        private const string SCENARIO_MASTERS_ID = "scenario_masters_id";

        //イベントページかどうかのキー
        private const string IS_EVENT_PAGE = "is_event_page";

        //オープニング/エンディングのキー
        private const string OPENING_FLAG = "opening_flag";

        //--------------
        //デッキ

        //デッキ番号
        private const string DECK_NUM = "deck_num";

        //デッキ番号
        private const string DECK_NO = "deck_no";

        //スロット番号
        private const string SLOT_NUM = "slot_num";

        //スロット番号
        private const string SLOT_NUMBER = "slot_number";

        //デッキ名
        private const string DECK_NAME = "deck_name";

        //--------------
        //装備作成

        //装備マスタID
        private const string EQUIP_MASTER_ID = "equip_master_id";

        //--------------
        //カード進化

        //進化先カードマスタID
        private const string EVOLUTION_ID = "evolution_id";

        //--------------
        //プレゼント受け取り

        //プレゼントID
        private const string USER_PRESENT_ID = "user_present_id";

        //リミテッドフラグ
        private const string LIMITED_FLAG = "limited_flag";

        //--------------
        //ガチャ

        //ガチャマスタID
        private const string GACHA_MASTERS_ID = "gacha_masters_id";

        //アイテムタイプマスタID
        private const string ITEM_TYPE_MASTERS_ID = "item_type_masters_id";

        //単発フラグ
        private const string IS_SINGLE_FLAG = "is_single_flag";

        //--------------
        //交換所

        //交換アイテムID
        private const string EXCHANGE_ITEM_DISPLAY_MASTERS_ID = "exchange_item_display_masters_id";

        //交換数
        private const string EXCHANGE_COUNT = "exchange_count";

        //--------------
        //所持石購入

        //レシート
        private const string RECEIPT = "receipt";

        //署名
        private const string SIGNATURE = "signature";

        //--------------
        //所持アイテム購入

        //ショップマスタID
        private const string SHOP_MASTERS_ID = "shop_masters_id";

        //--------------
        //所持アイテム
        //使用
        //売却

        //マスタID
        private const string MASTERS_ID = "masters_id";

        //売値
        private const string SELL_VALUE = "sell_value";

        //--------------
        //プロフィール変更

        //名前
        private const string NAME = "name";

        //紹介文
        private const string INTRODUCTION_COMMENT = "introduction_comment";

        //--------------
        //ユーザー登録

        //乱数
        private const string NONCE = "nonce";

        //署名用
        private static string NONCE_SECRET = "YOUR_NONCE_SECRET";

        //プラットフォーム識別子
        private const string PLATFORM_IDENTIFIER = "platform_identifier";

        //--------------
        //マスタデータ更新

        //データタイプ
        private const string DATA_TYPE = "data_type";

        //バージョン
        private const string VERSION = "version";

        //--------------
        //チュートリアルステータス更新

        //進行ステータス
        private const string PROGRESS_NO = "progress_no";

        //--------------
        //降臨

        //降臨マスタID
        private const string EVENT_TEAM_MASTERS_ID = "event_team_masters_id";

        //企画系軍団マスタID
        private const string EVENT_TEAM_LEGION_MASTERS_ID = "event_team_legion_masters_id";

        //企画系追加軍団マスタID
        private const string EVENT_TEAM_EXTRA_LEGION_MASTERS_ID = "event_team_extra_legion_masters_id";

        //追加デッキグループID
        private const string EVENT_TEAM_EXTRA_DECK_MASTERS_GROUP_ID = "event_team_extra_deck_masters_group_id";

        //運極ミッショングループマスタID
        private const string EVENT_DROP_MISSION_GROUP_MASTERS_ID = "event_drop_mission_group_masters_id";

        //ポイントミッショングループマスタID
        private const string EVENT_POINT_MISSION_GROUP_MASTERS_ID = "event_point_mission_group_masters_id";

        //降臨レイドグループマスタID
        private const string EVENT_RAID_MASTERS_ID = "event_raid_masters_id";

        //討伐対象ID
        private const string EVENT_RAID_BOSS_SUMMARIES_ID = "event_raid_boss_summaries_id";

        //リザルト(勝敗フラグ)
        private const string RESULT_FLAG = "result_flag";

        //ダメージ量
        private const string DAMAGE = "damage";

        //--------------
        //限定ミッション

        //UUID
        private const string UUID = "uuid";

        //限定ミッショングループマスタID
        private const string TIME_LIMITED_MISSION_GROUP_MASTERS_ID = "time_limited_mission_group_masters_id";

        //限定ミッション期間マスタID
        private const string TIME_LIMITED_MISSION_TERM_MASTERS_ID = "time_limited_mission_term_masters_id";

        //--------------
        //ロック

        //ロック フラグ
        private const string LOCK_FLAG = "lock_flag";

        //現在ウェーブキー
        private const string CURRENT_KEY = "current_key";

        //戻り値情報
        private const string RETURN_INFORMATION_BLOB = "return_information_blob";

        //--------------
        //リザルト

        //クリアフラグ
        private const string CLEAR_FLAG = "clear_flag";

        //タスクリザルト
        private const string TASK_RESULT_SSV = "task_result_ssv";

        //スキルフラグ
        private const string SKILL_FINISH_FLAG = "skill_finish_flag";

        //---------------------
        //プラットフォーム
        private enum Platform
        {
            /// <summary>
            /// Only PostCommon uses this enum. It converts the chosen member to platform_type text,
            /// "1", "2" or "3", so these numbers are the wire values.
            /// </summary>
            iOS = 1,
            Android = 2,
            Other = 3,
        }

        //---------------------
        //データベースタイプ
        public enum DatabaseType
        {
            /// <summary>
            /// PostUpdateDatabaseVersion sends the cast value as data_type; for example Master
            /// becomes "2".
            /// </summary>
            Daily = 1,
            Master = 2,
            Special = 3,
        }

        //---------------------
        //ミッションリストタイプ
        public enum MissionListType
        {
            /// <summary>
            /// PostMissionList sends this under mission_list_type. MissionType below is a separate
            /// numbering sent as mission_type. The two share the values 1 to 3, but MissionType
            /// continues with further kinds, so the enums are not interchangeable.
            /// </summary>
            Main = 1,//メイン
            Character = 2,//キャラクター
            Event = 3,//イベント
        }

        //---------------------
        //ミッションタイプ
        public enum MissionType
        {
            /// <summary>
            /// The mission start, wave and result builders hard-code one of these members rather
            /// than taking it as a parameter; for example PostEventPointMissionStart always sends
            /// mission_type "6". PostUserMissionList is the one builder that takes a MissionType
            /// from the caller.
            /// </summary>
            Main = 1,//メイン
            Character = 2,//キャラクター
            Weekday = 3,//曜日
            Period = 4,//期間
            DropType = 5,//運極イベント
            PointType = 6,//ポイントイベント
        }

        //---------------------
        //リザルト
        public enum ResultType
        {
            /// <summary>
            /// Result builders send the cast as clear_flag, so Lose is "0" and Win is "1".
            /// PostEventLegionBattleResult takes a plain int for result_flag instead and does not
            /// use this enum.
            /// </summary>
            Lose = 0,//敗北
            Win = 1,//勝利
            LOSE = Lose,
            WIN = Win,
        }

        //---------------------
        //プレゼント
        public enum PresentType
        {
            /// <summary>
            /// PostPresentReceive and PostPresentReceiveAll send this cast as limited_flag, "0" or
            /// "1", next to the present id.
            /// </summary>
            Unlimited = 0,//無制限
            Limited = 1,//限定
        }

        //---------------------
        //デッキ
        public enum DeckSlot
        {
            /// <summary>
            /// Slots start at 1, not 0. PostDeckSet takes slot_num as a plain int, so a DeckSlot
            /// value must be cast before it is passed in.
            /// </summary>
            Slot1 = 1, //スロット1
            Slot2 = 2, //スロット2
            Slot3 = 3, //スロット3
        }

        //---------------------
        //シナリオタイプ
        public enum ScenarioType
        {
            /// <summary>
            /// These numbers differ from MissionType for the event kinds: PointType is 3 here but 6
            /// there, and DropType is 4 here but 5 there. PostAlbumAdvName's
            /// scenario_type_masters_id must therefore come from ScenarioType, never from a mission
            /// type cast.
            /// </summary>
            Main = 1,//メイン
            Character = 2,//キャラクター
            PointType = 3,//ポイントイベント
            DropType = 4,//運極イベント
            RaidType = 5,//降臨イベント
            TeamType = 6,//チームイベント
        }

        //--------------------
        //シナリオフラグ
        public enum ScenarioFlg
        {
            /// <summary>
            /// PostAlbumAdvName sends this as opening_flag. Ending is 0, so a default-initialised
            /// ScenarioFlg means Ending.
            /// </summary>
            Ending = 0,//エンディング
            Opening = 1,//オープニング
        }

        //--------------
        //FlgType
        public enum EventFlg
        {
            /// <summary>
            /// PostAlbumAdvName casts this into is_event_page, sending "0" or "1".
            /// </summary>
            NotEvent = 0,//なし
            Event = 1,//イベント
        }
        /// <summary>
        /// Joins the ids with commas and no spaces, keeping array order and any duplicates: {3, 7,
        /// 12} gives "3,7,12" and {5} gives "5". The isFirst flag keeps a comma off the front. An
        /// empty array returns string.Empty. A null array throws NullReferenceException at the
        /// foreach, which is why PostGashaExe and PostExchangeExe test for null before calling.
        /// </summary>
        private static string CreateCsv(int[] colums)
        {
            string colum = string.Empty;
            bool isFirst = true;
            foreach(int cl in colums)
            {
                if(isFirst)
                {
                    colum = cl.ToString();
                    isFirst = false;
                }else
                {
                    colum += "," + cl.ToString();
                }
            }
            return colum;
        }

        /// <summary>
        /// Hashes the text "nonce=&lt;nonce&gt;&amp;secret=&lt;NONCE_SECRET&gt;" with SHA-512 and
        /// returns the digest as lowercase hex. SHA-512 yields 64 bytes and each byte becomes two
        /// hex digits, so the result is always 128 characters long. The server can only match it if
        /// it builds the same text with the same field order, separators and byte encoding;
        /// changing any of these changes every signature.
        /// </summary>
        private static string createSignature(string nonce)
        {
            var signature = "nonce=" + nonce + "&secret=" + NONCE_SECRET;
            byte[] bytes = System.Text.Encoding.Default.GetBytes(signature);
            byte[] cryptBytes = System.Security.Cryptography.SHA512.Create().ComputeHash(bytes);
            string dest = string.Empty;
            for (int i = 0; i < cryptBytes.Length; i++)
            {
                // X2 pads each byte to two digits, so 0x05 becomes "05" rather than "5". X2 itself
                // gives uppercase, and ToLower turns 0xAB into "ab". Dropping the padding would
                // shorten the string and break any comparison with the expected hash.
                dest+= cryptBytes[i].ToString("X2").ToLower() ;
            }
            return dest;
        }

        //--------------
        //共通
        public static Dictionary<string, string> PostCommon()
        {
            //プラットフォームごとの処理
            int plin = 0;

            // Android is tested before iOS, so if both checks were true the request would report
            // Android. Any platform that is neither falls through to Other. Every builder reaches
            // this call through PostCommon, so each request depends on APIManager.Instance
            // answering these platform checks.
            if (QuavoVio.APIManager.Instance.isAndroid())
            {
                plin = (int)Platform.Android;
            }
            else if (QuavoVio.APIManager.Instance.isiOs())
            {
                plin = (int)Platform.iOS;
            }
            else
            {
                plin = (int)Platform.Other;
            }

            // A new dictionary is created on every call, so builders that extend it never share
            // entries between requests.
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // Country and currency are always the JP and JPY constants; nothing here reads the
            // device region.
            parameters.Add(COUNTRY_CODE, JAPAN_CUNTORY_CODE);

            parameters.Add(CURRENCY_CODE, JAPAN_CURRENCY_CODE);

            // The platform goes out as its integer text; an Android device sends platform_type
            // "2".
            parameters.Add(PLATFORM_TYPE, plin.ToString());

            return parameters;
        }

        //ゲーム内ユーザーのUUID登録あり
        public static Dictionary<string, string> PostUserCommon(int user_masters_id, string uuid)
        {
            // Every signed-in builder starts here, so each of their requests carries four keys
            // (the three common fields plus uuid) before the builder adds its own. The uuid is
            // stored exactly as passed.
            Dictionary<string, string> parameters = PostCommon();

            parameters.Add(UUID, uuid);

            return parameters;
        }

        //--------------
        //ユーザー登録
        public static Dictionary<string, string> PostUserCreate(string name, string nonce, string platform_identifier)
        {
            // Sign-up starts from PostCommon, so its request has no uuid field. The nonce is sent
            // in the clear next to a signature derived from it, which means both values must come
            // from the same nonce string.
            Dictionary<string, string> parameters = PostCommon();

            parameters.Add(NAME, name);
            parameters.Add(NONCE, nonce);
            // The signature is computed from the exact nonce string that is also sent. Changing
            // the nonce after this point would make the two disagree.
            var signature = createSignature(nonce);
            parameters.Add(SIGNATURE, signature);
            parameters.Add(PLATFORM_IDENTIFIER, platform_identifier);

            return parameters;
        }

        //--------------
        //引継用IDによる認証
        public static Dictionary<string, string> PostTakeOverCheck(string takeover_id, string takeover_password)
        {
            // Like sign-up, this account-transfer check starts from PostCommon with no uuid. The
            // id and password are placed in the dictionary exactly as given, with no hashing in
            // this builder.
            Dictionary<string, string> parameters = PostCommon();

            parameters.Add(TAKEOVER_ID, takeover_id);
            parameters.Add(TAKEOVER_PASSWORD, takeover_password);

            return parameters;
        }

        public static Dictionary<string, string> PostTakeOver(string takeover_id, string takeover_password, string identifier)
        {
            // Sends the same two credentials as PostTakeOverCheck plus platform_identifier, the
            // same key sign-up uses. The two transfer requests therefore differ only by that one
            // field.
            Dictionary<string, string> parameters = PostCommon();

            parameters.Add(TAKEOVER_ID, takeover_id);
            parameters.Add(TAKEOVER_PASSWORD, takeover_password);
            parameters.Add(PLATFORM_IDENTIFIER, identifier);
            return parameters;
        }

        //--------------
        //ユーザーカード詳細

        public static Dictionary<string, string> PostUserCardDetail(int user_masters_id, string uuid, int user_cards_id)
        {
            // Sends the card under user_cards_id. PostCardEvolution uses the similar user_card_id
            // key instead, and the server sees them as different fields.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(USER_CARDS_ID, user_cards_id.ToString());

            return parameters;
        }


        //--------------
        //ミッションリスト

        public static Dictionary<string, string> PostUserMissionList(int user_masters_id, string uuid, PostCreate.MissionType mission_type)
        {
            // Unlike the mission start builders, the caller chooses the mission type here. It is
            // sent as its integer text; for example Weekday gives "3".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int type = (int)mission_type;

            parameters.Add(MISSION_TYPE, type.ToString());

            return parameters;
        }

        //--------------
        //カード詳細
        public static Dictionary<string, string> PostAlbumCardDetail(int user_masters_id, string uuid, int card_masters_id)
        {
            // The card is named by its master id under card_masters_id, not by an owned-card id
            // such as the one PostUserCardDetail sends.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(CARD_MASTERS_ID, card_masters_id.ToString());

            return parameters;
        }

        //--------------
        //思い出

        public static Dictionary<string, string> PostAlbumAdvName(int user_masters_id, string uuid, PostCreate.ScenarioType sceType, PostCreate.ScenarioFlg sceFlg, int scenario_masters_id, PostCreate.EventFlg is_event)
        {
            // All four fields go out as integer text. For example, ScenarioType.RaidType,
            // ScenarioFlg.Opening, scenario 12 and EventFlg.Event give "5", "1", "12" and "1".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);
            int scene = (int)sceType;
            int open = (int)sceFlg;
            parameters.Add(SCENARIO_TYPE_MASTERS_ID, scene.ToString());
            parameters.Add(OPENING_FLAG, open.ToString());
            parameters.Add(SCENARIO_MASTERS_ID, scenario_masters_id.ToString());
            parameters.Add(IS_EVENT_PAGE, ((int)is_event).ToString());
            return parameters;
        }

        //--------------
        //プロフィール
        public static Dictionary<string, string> PostUserProfile(int user_masters_id, string uuid, int target_user_masters_id = 0)
        {
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            // A target of 0, the default, falls back to the player's own id. User 42 with no
            // target sends target_user_masters_id "42", while target 99 sends "99". The key is
            // therefore always present, and 0 itself can never be sent as a target.
            if(target_user_masters_id!=0)
            {
                parameters.Add(TARGET_USER_MASTERS_ID, target_user_masters_id.ToString());
            }else
            {
                parameters.Add(TARGET_USER_MASTERS_ID, user_masters_id.ToString());
            }

            return parameters;
        }

        //--------------
        //歴戦の編成詳細
        public static Dictionary<string, string> PostDeckDetail(int user_masters_id, string uuid, int target_user_masters_id, int deck_num = 0)
        {
            // No fallback applies here, unlike PostUserProfile. target_user_masters_id and
            // deck_num are sent exactly as passed, so leaving deck_num at its default sends "0".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(TARGET_USER_MASTERS_ID, target_user_masters_id.ToString());

            parameters.Add(DECK_NUM, deck_num.ToString());

            return parameters;
        }
        
        //--------------
        //メイン編成設定
        public static Dictionary<string, string> PostDeckSetMain(int user_masters_id, string uuid, int deck_num)
        {
            // Only the deck number is added; it names which deck becomes the main one.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(DECK_NUM, deck_num.ToString());

            return parameters;
        }

        //--------------
        //編成設定
        public static Dictionary<string, string> PostDeckSet(int user_masters_id, string uuid, int deck_num, int slot_num, int main_user_cards_id, int[] sub_user_cards_ids, int user_enhanced_armaments_id)
        {
            // Deck and slot go under deck_num and slot_number. The slot key here is slot_number,
            // even though a slot_num constant also exists.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(DECK_NUM, deck_num.ToString());

            parameters.Add(SLOT_NUMBER, slot_num.ToString());

            // The main card always comes first, then the sub cards in array order: main 10 with
            // subs {11, 12} gives "10,11,12", and an empty sub array gives just "10". Building the
            // list by hand puts the main id first even when there are no subs. A null sub array
            // throws at the foreach.
            string csv = string.Empty;
            csv = main_user_cards_id.ToString();

            foreach (int id in sub_user_cards_ids)
            {
                csv += "," + id.ToString();
            }

            parameters.Add(USER_CARDS_ID_CSV, csv);

			// The armament id is sent only when it is positive. A value of 0 or below leaves
			// user_enhanced_armaments_id out of the request entirely.
			if(user_enhanced_armaments_id>0)
			{
            	parameters.Add(USER_ENHANCED_ARMAMENTS_ID, user_enhanced_armaments_id.ToString());
            }

            return parameters;
        }

        //--------------
        //編成名変更
        public static Dictionary<string, string> PostDeckChangeName(int user_masters_id, string uuid, int deck_num, string name)
        {
            // The deck name goes into the dictionary exactly as given; this builder does no
            // trimming or length check.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(DECK_NUM, deck_num.ToString());

            parameters.Add(DECK_NAME, name);

            return parameters;
        }


        //--------------
        //EA生成
        public static Dictionary<string, string> PostEACreate(int user_masters_id, string uuid, int equip_master_id)
        {
            // Only equip_master_id is added on top of the common and uuid fields.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EQUIP_MASTER_ID, equip_master_id.ToString());

            return parameters;
        }

        //EA強化
        public static Dictionary<string, string> PostEACombine(int user_masters_id, string uuid, int base_user_equip_id, int[] material_user_equip_ids)
        {
            // The base equipment is sent on its own, while all materials are joined by CreateCsv.
            // Base 4 with materials {8, 9} sends base_user_equip_id "4" and
            // material_user_equip_id_csv "8,9". An empty material array sends an empty csv value,
            // and a null one throws.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(BASE_USER_EQUIP_ID, base_user_equip_id.ToString());

            string csv = CreateCsv(material_user_equip_ids);

            parameters.Add(MATERIAL_USER_EQUIP_ID_CSV, csv);

            return parameters;
        }

        //EA特訓
        public static Dictionary<string, string> PostEAOverlap(int user_masters_id, string uuid, int base_user_equip_id, int material_user_equip_id)
        {
            // This request takes exactly one material, sent under the singular
            // material_user_equip_id key rather than the csv key PostEACombine uses.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(BASE_USER_EQUIP_ID, base_user_equip_id.ToString());

            parameters.Add(MATERIAL_USER_EQUIP_ID, material_user_equip_id.ToString());

            return parameters;
        }

        //EA売却
        public static Dictionary<string, string> PostEASell(int user_masters_id, string uuid, int[] sell_user_equip_ids)
        {
            // All sold equipment ids go into one comma list under user_equip_id_csv, so a single
            // request covers the whole selection; {2, 6, 6} is sent as "2,6,6" with the duplicate
            // kept.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            string csv = CreateCsv(sell_user_equip_ids);

            parameters.Add(USER_EQUIP_ID_CSV, csv);

            return parameters;
        }


        //--------------
        //カード進化・強化・売却

        //カード強化
        public static Dictionary<string, string> PostCardCombine(int user_masters_id, string uuid, int base_user_card_id, int[] material_user_card_ids)
        {
            // Same shape as PostEACombine but with card keys, base_user_card_id and
            // material_user_card_id_csv. Base 1 with materials {2, 3} sends "1" and "2,3".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(BASE_USER_CARD_ID, base_user_card_id.ToString());

            string csv = CreateCsv(material_user_card_ids);

            parameters.Add(MATERIAL_USER_CARD_ID_CSV, csv);

            return parameters;
        }
        //カード強化(アイテム)
        public static Dictionary<string, string> PostCardCombineItem(int user_masters_id, string uuid, int base_user_card_id, int[] material_user_item_ids)
        {
            // Uses the same base card key as PostCardCombine but sends item ids under
            // material_user_item_id_csv. Card materials and item materials are told apart only by
            // which key is present.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);
            
            parameters.Add(BASE_USER_CARD_ID, base_user_card_id.ToString());
            
            string csv = CreateCsv(material_user_item_ids);
            
            parameters.Add(MATERIAL_USER_ITEM_ID_CSV, csv);
            
            return parameters;
        }

        //キャラ進化
        public static Dictionary<string, string> PostCardEvolution(int user_masters_id, string uuid, int base_user_card_id, int evolution_id)
        {
            // The base card goes under user_card_id, not base_user_card_id as in the combine
            // builders, together with the target evolution_id.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(USER_CARD_ID, base_user_card_id.ToString());

            parameters.Add(EVOLUTION_ID, evolution_id.ToString());

            return parameters;
        }
        //カード特訓
        public static Dictionary<string, string> PostCardOverlap(int user_masters_id, string uuid, int base_user_card_id, int material_user_card_id)
        {
            // One material card goes under the singular material_user_card_id key, matching the
            // shape of PostEAOverlap.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(BASE_USER_CARD_ID, base_user_card_id.ToString());

            parameters.Add(MATERIAL_USER_CARD_ID, material_user_card_id.ToString());

            return parameters;
        }

        //キャラ売却
        public static Dictionary<string, string> PostCardSell(int user_masters_id, string uuid, int[] sell_user_card_ids)
        {
            // Sold cards go under user_card_id_csv, while the deck, gacha and exchange builders
            // use user_cards_id_csv. The two keys differ by one letter and are not
            // interchangeable.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            string csv = CreateCsv(sell_user_card_ids);

            parameters.Add(USER_CARD_ID_CSV, csv);

            return parameters;
        }

        //-------
        //カードロック
        public static Dictionary<string, string> PostCardLock(int user_masters_id, string uuid, int user_cards_id, OnOff flg)
        {
            // Locking and unlocking share this builder: OnOff.On sends lock_flag "1" and Off sends
            // "0", with the card under user_cards_id.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int _flg = (int)flg;

            parameters.Add(USER_CARDS_ID, user_cards_id.ToString());

            parameters.Add(LOCK_FLAG, _flg.ToString());

            return parameters;
        }


        //------------------------
        //ミッションリスト
        public static Dictionary<string, string> PostMissionList(int user_masters_id, string uuid, MissionListType missionListType)
        {
            // Sends a MissionListType under mission_list_type, which is a different key and enum
            // from the mission_type that PostUserMissionList sends.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int listType = (int)missionListType;
            parameters.Add(MISSION_LIST_TYPE, listType.ToString());

            return parameters;
        }

        //-------
        //協力者解放
        public static Dictionary<string, string> PostMissionHelpInfo(int user_masters_id, string uuid, int help_card_id)
        {
            // The helper card id goes under user_cards_id, the same key PostUserCardDetail uses,
            // so for the same id the dictionary alone cannot tell the two requests apart.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(USER_CARDS_ID, help_card_id.ToString());

            return parameters;
        }

        //-------
        //メインミッション開始
        public static Dictionary<string, string> PostMissionMainStart(int user_masters_id, string uuid, int mission_master_id, int deck_no, int helper_user_cards_id,
            int resume_wave_no = 1, string return_blob = "Nothing")
        {
            // All five start builders send this same field set and differ only in the mission_type
            // they hard-code; Main sends "1". With the defaults, resume_wave_no goes out as "1"
            // and return_information_blob as the literal text "Nothing", not as an empty value.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int type = (int)MissionType.Main;

            parameters.Add(MISSION_TYPE, type.ToString());

            parameters.Add(MISSION_MASTERS_ID, mission_master_id.ToString());

            parameters.Add(DECK_NO, deck_no.ToString());

            parameters.Add(HELPER_USER_CARDS_ID, helper_user_cards_id.ToString());

            parameters.Add(RESUME_WAVE_NO, resume_wave_no.ToString());

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //-------
        //曜日ミッション開始
        public static Dictionary<string, string> PostMissionWeekdayStart(int user_masters_id, string uuid, int mission_master_id, int deck_no, int helper_user_cards_id,
            int resume_wave_no = 1, string return_blob = "Nothing")
        {
            // Identical to PostMissionMainStart except that mission_type is fixed to Weekday, "3".
            // Mission 7, deck 2 and helper 55 send mission_masters_id "7", deck_no "2" and
            // helper_user_cards_id "55".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int type = (int)MissionType.Weekday;

            parameters.Add(MISSION_TYPE, type.ToString());

            parameters.Add(MISSION_MASTERS_ID, mission_master_id.ToString());

            parameters.Add(DECK_NO, deck_no.ToString());

            parameters.Add(HELPER_USER_CARDS_ID, helper_user_cards_id.ToString());

            parameters.Add(RESUME_WAVE_NO, resume_wave_no.ToString());

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //-------
        //限定ミッション開始
        public static Dictionary<string, string> PostMissionTimeLimitedStart(int user_masters_id, string uuid, int mission_master_id, int deck_no, int helper_user_cards_id,
            int time_limited_mission_group_masters_id,int time_limited_mission_term_masters_id,int resume_wave_no = 1, string return_blob = "Nothing")
        {
            // Adds the group and term master ids on top of the shared start fields, with
            // mission_type fixed to Period, "4". Both ids are required and come before the
            // optional resume values, so positional callers must pass them before any
            // resume_wave_no.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int type = (int)MissionType.Period;

            parameters.Add(MISSION_TYPE, type.ToString());

            parameters.Add(MISSION_MASTERS_ID, mission_master_id.ToString());

            parameters.Add(DECK_NO, deck_no.ToString());

            parameters.Add(HELPER_USER_CARDS_ID, helper_user_cards_id.ToString());

            parameters.Add(TIME_LIMITED_MISSION_GROUP_MASTERS_ID, time_limited_mission_group_masters_id.ToString());

            parameters.Add(TIME_LIMITED_MISSION_TERM_MASTERS_ID, time_limited_mission_term_masters_id.ToString());

            parameters.Add(RESUME_WAVE_NO, resume_wave_no.ToString());

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //-------
        //キャラミッション開始
        public static Dictionary<string, string> PostMissionCharacterStart(int user_masters_id, string uuid, int mission_master_id, int deck_no, int helper_user_cards_id,
            int resume_wave_no = 1, string return_blob = "Nothing")
        {
            // Same start fields with mission_type fixed to Character, "2".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int type = (int)MissionType.Character;
            parameters.Add(MISSION_TYPE, type.ToString());

            parameters.Add(MISSION_MASTERS_ID, mission_master_id.ToString());

            parameters.Add(DECK_NO, deck_no.ToString());

            parameters.Add(HELPER_USER_CARDS_ID, helper_user_cards_id.ToString());

            parameters.Add(RESUME_WAVE_NO, resume_wave_no.ToString());

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //-------
        //メインミッション次のウェーブ情報
        public static Dictionary<string, string> PostMissionMainChangeWave(int user_masters_id, string uuid, int mission_master_id, string current_key, string return_blob)
        {
            // Sends current_key and return_information_blob exactly as given. The main and
            // character wave builders also repeat mission_type and the mission id. The weekday,
            // time-limited and event wave builders send only the key and the blob.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int type = (int)MissionType.Main;

            parameters.Add(MISSION_TYPE, type.ToString());

            parameters.Add(MISSION_MASTERS_ID, mission_master_id.ToString());

            parameters.Add(CURRENT_KEY, current_key);

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //曜日ミッション次のウェーブ情報
        public static Dictionary<string, string> PostMissionWeekdayChangeWave(int user_masters_id, string uuid, string current_key, string return_blob)
        {
            // Carries no mission type or id, so for the same inputs its dictionary is identical to
            // the time-limited, drop and point wave builders.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(CURRENT_KEY, current_key);

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //限定ミッション次のウェーブ情報
        public static Dictionary<string, string> PostMissionTimeLimitedChangeWave(int user_masters_id, string uuid, string current_key, string return_blob)
        {
            // Only current_key and the blob are added on top of the common and uuid fields.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(CURRENT_KEY, current_key);

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //キャラミッション次のウェーブ情報
        public static Dictionary<string, string> PostMissionCharacterChangeWave(int user_masters_id, string uuid, int mission_master_id, string current_key, string return_blob)
        {
            // Same as PostMissionMainChangeWave but with mission_type fixed to Character, "2".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int type = (int)MissionType.Character;

            parameters.Add(MISSION_TYPE, type.ToString());

            parameters.Add(MISSION_MASTERS_ID, mission_master_id.ToString());

            parameters.Add(CURRENT_KEY, current_key);

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //-------
        //メインミッション終了
        public static Dictionary<string, string> PostMissionMainResult(int user_masters_id, string uuid, int mission_master_id, ResultType clear_flag,
            Dictionary<int, int> task_result, bool skill_finish, string current_key)
        {
            // The main result sends mission_type "1", the mission id, current_key and clear_flag
            // from ResultType. It then adds task_result_ssv and skill_finish_flag, built below.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int type = (int)MissionType.Main;

            int clear = (int)clear_flag;

            parameters.Add(MISSION_TYPE, type.ToString());

            parameters.Add(MISSION_MASTERS_ID, mission_master_id.ToString());

            parameters.Add(CURRENT_KEY, current_key);

            parameters.Add(CLEAR_FLAG, clear.ToString());



            // Each entry becomes "key,value", and entries are joined with ";": {1: 3, 2: 0}
            // becomes "1,3;2,0". Order follows the Dictionary's enumeration order, not sorted
            // keys. An empty dictionary sends an empty task_result_ssv, and a null one throws at
            // the foreach.
            string result = string.Empty;
            foreach (int key in task_result.Keys)
            {
                string taskData = string.Empty;
                taskData = key.ToString() + "," + task_result[key].ToString();

                // The separator is skipped while nothing has been written yet, which keeps a ";"
                // off the front of the first pair.
                if (result == string.Empty)
                {
                    result += taskData;
                }
                else
                {
                    result += ";" + taskData;
                }
            }

            parameters.Add(TASK_RESULT_SSV, result);

            // skill_finish_flag is "1" only when skill_finish is true; otherwise it is "0".
            int finish = 0;
            if (skill_finish)
            {
                finish = (int)OnOff.On;
            }

            parameters.Add(SKILL_FINISH_FLAG, finish.ToString());

            return parameters;
        }

        //-------
        //曜日ミッション終了
        public static Dictionary<string, string> PostMissionWeekdayResult(int user_masters_id, string uuid, ResultType clear_flag,
            Dictionary<int, int> task_result, bool skill_finish, string current_key)
        {
            // Same as the main result but without mission_type or mission id. The result is
            // located only by current_key.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int clear = (int)clear_flag;

            parameters.Add(CURRENT_KEY, current_key);

            parameters.Add(CLEAR_FLAG, clear.ToString());


            // Same pair format as PostMissionMainResult: {5: 1} gives "5,1", and three entries
            // give two semicolons.
            string result = string.Empty;
            foreach (int key in task_result.Keys)
            {
                string taskData = string.Empty;
                taskData = key.ToString() + "," + task_result[key].ToString();

                if (result == string.Empty)
                {
                    result += taskData;
                }
                else
                {
                    result += ";" + taskData;
                }
            }

            parameters.Add(TASK_RESULT_SSV, result);

            int finish = 0;
            if (skill_finish)
            {
                finish = (int)OnOff.On;
            }

            parameters.Add(SKILL_FINISH_FLAG, finish.ToString());

            return parameters;
        }

        //-------
        //限定ミッション終了
        public static Dictionary<string, string> PostMissionTimeLimitedResult(int user_masters_id, string uuid, ResultType clear_flag,
            Dictionary<int, int> task_result, bool skill_finish, string current_key)
        {
            // Same fields as the weekday result. Nothing in the dictionary marks it as
            // time-limited.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int clear = (int)clear_flag;

            parameters.Add(CURRENT_KEY, current_key);

            parameters.Add(CLEAR_FLAG, clear.ToString());


            // Pairs are joined as "key,value;key,value"; for example {2: 4, 9: 1} gives "2,4;9,1"
            // when enumerated in that order.
            string result = string.Empty;
            foreach (int key in task_result.Keys)
            {
                string taskData = string.Empty;
                taskData = key.ToString() + "," + task_result[key].ToString();

                if (result == string.Empty)
                {
                    result += taskData;
                }
                else
                {
                    result += ";" + taskData;
                }
            }

            parameters.Add(TASK_RESULT_SSV, result);

            int finish = 0;
            if (skill_finish)
            {
                finish = (int)OnOff.On;
            }

            parameters.Add(SKILL_FINISH_FLAG, finish.ToString());

            return parameters;
        }

        //-------
        //キャラミッション終了
        public static Dictionary<string, string> PostMissionCharacterResult(int user_masters_id, string uuid, int mission_master_id, ResultType clear_flag,
            bool skill_finish, string current_key)
        {
            // Takes no task_result parameter and always adds task_result_ssv with an empty value,
            // so the key is present even though no pairs are sent. mission_type is fixed to
            // Character, "2".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int type = (int)MissionType.Character;

            int clear = (int)clear_flag;

            parameters.Add(MISSION_TYPE, type.ToString());

            parameters.Add(MISSION_MASTERS_ID, mission_master_id.ToString());

            parameters.Add(CURRENT_KEY, current_key);

            parameters.Add(CLEAR_FLAG, clear.ToString());

            parameters.Add(TASK_RESULT_SSV, string.Empty);

            int finish = 0;
            if (skill_finish)
            {
                finish = (int)OnOff.On;
            }

            parameters.Add(SKILL_FINISH_FLAG, finish.ToString());

            return parameters;
        }

        //---------------------
        //コンテニュー
        public static Dictionary<string, string> PostBattleContinue(int user_masters_id, string uuid, int continue_count, string return_blob)
        {
            // Sends the continue count and the blob exactly as given. There is no mission type or
            // id, so the same dictionary shape comes out whatever kind of battle is being
            // continued.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(CONTINUE_COUNT, continue_count.ToString());

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //-------------
        // プレゼント
        //-------------
        //プレゼント受け取り
        public static Dictionary<string, string> PostPresentReceive(int user_masters_id, string uuid, int user_present_id, PresentType presentType)
        {
            // A single present is named by user_present_id, and limited_flag comes from
            // PresentType: Limited sends "1" and Unlimited "0".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);
            int type = (int)presentType;
            parameters.Add(USER_PRESENT_ID, user_present_id.ToString());

            parameters.Add(LIMITED_FLAG, type.ToString());

            return parameters;
        }

        //プレゼント一括受け取り
        public static Dictionary<string, string> PostPresentReceiveAll(int user_masters_id, string uuid, PresentType presentType)
        {
            // Claiming everything reuses PostPresentReceive with user_present_id 0. The request
            // differs from a single claim only by sending "0" as the id.
            int user_present_id = 0;
            return PostPresentReceive(user_masters_id, uuid, user_present_id,presentType);
        }

        //--------------
        //ガチャ

        //ターゲットユーザー
        public static Dictionary<string, string> PostTargetUser(int user_masters_id, string uuid, int target_user_masters_id)
        {
            // Adds only target_user_masters_id, sent exactly as passed. Unlike PostUserProfile,
            // there is no fallback to the player's own id.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);
            parameters.Add(TARGET_USER_MASTERS_ID, target_user_masters_id.ToString());
            return parameters;
        }

        //ガチャ一覧
        public static Dictionary<string, string> PostGashaGetCardList(int user_masters_id, string uuid, int gacha_masters_id)
        {
            // Only the gacha master id is added.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(GACHA_MASTERS_ID, gacha_masters_id.ToString());

            return parameters;
        }

        //ガチャ実行
        public static Dictionary<string, string> PostGashaExe(int user_masters_id, string uuid, int gacha_masters_id, int item_type_masters_id, GashPlayType gashaPlayType, int[] user_cards_csv = null)
        {
            // is_single_flag comes straight from GashPlayType, so Single sends "1" and Continue
            // "0". The card id list is optional: null leaves user_cards_id_csv out, while an empty
            // array still adds the key with an empty value.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int type = (int)gashaPlayType;

            parameters.Add(GACHA_MASTERS_ID, gacha_masters_id.ToString());

            parameters.Add(ITEM_TYPE_MASTERS_ID, item_type_masters_id.ToString());

            parameters.Add(IS_SINGLE_FLAG, type.ToString());

            if (user_cards_csv != null)
            {
                string csv = CreateCsv(user_cards_csv);

                parameters.Add(USER_CARDS_ID_CSV, csv);
            }

            return parameters;
        }

        //--------------
        //交換所

        //交換所
        public static Dictionary<string, string> PostExchangeExe(int user_masters_id, string uuid, int exchange_item_display_masters_id, int exchange_count, int[] user_cards_csv = null)
        {
            // Follows the same optional-list rule as PostGashaExe: user_cards_id_csv is added only
            // for a non-null array, for example {21, 22} gives "21,22".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EXCHANGE_ITEM_DISPLAY_MASTERS_ID, exchange_item_display_masters_id.ToString());

            parameters.Add(EXCHANGE_COUNT, exchange_count.ToString());

            if (user_cards_csv != null)
            {
                string csv = CreateCsv(user_cards_csv);

                parameters.Add(USER_CARDS_ID_CSV, csv);
            }

            return parameters;
        }

        //--------------
        //所持石購入
        public static Dictionary<string, string> PostShopBuyStone(int user_masters_id, string uuid, string receipt, string signature = null)
        {
            // The receipt is always sent, and signature is added only when it is non-null, so a
            // call with just a receipt produces a request without the signature key. This
            // signature is the caller's own value. It shares its key with, but does not come from,
            // the one createSignature computes for sign-up.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(RECEIPT, receipt);

            if (signature != null)
            {
                parameters.Add(SIGNATURE, signature);
            }

            return parameters;
        }

        //--------------
        //所持アイテム購入
        public static Dictionary<string, string> PostShopBuyItem(int user_masters_id, string uuid, int shop_masters_id)
        {
            // Only shop_masters_id is added.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(SHOP_MASTERS_ID, shop_masters_id.ToString());

            return parameters;
        }

        //-------
        //所持アイテム使用
        public static Dictionary<string, string> PostItemUse(int user_masters_id, string uuid, int masters_id, int item_type_masters_id = 6)
        {
            // item_type_masters_id defaults to 6 when the caller leaves it out. A call with only
            // masters_id 30 sends masters_id "30" and item_type_masters_id "6".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(MASTERS_ID, masters_id.ToString());
            parameters.Add(ITEM_TYPE_MASTERS_ID, item_type_masters_id.ToString());//既定6

            return parameters;
        }

        //所持アイテム売却
        public static Dictionary<string, string> PostItemSell(int user_masters_id, string uuid, int masters_id, int sell_value, int item_type_masters_id = 7)
        {
            // The default item type here is 7, not the 6 PostItemUse uses. sell_value is sent as
            // given, so 500 becomes "500".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(MASTERS_ID, masters_id.ToString());
            parameters.Add(SELL_VALUE, sell_value.ToString());
            parameters.Add(ITEM_TYPE_MASTERS_ID, item_type_masters_id.ToString());//既定7

            return parameters;
        }

        //--------------
        //プロフィール変更
        public static Dictionary<string, string> PostProfileChange(int user_masters_id, string uuid, string name, string introduction_comment)
        {
            // Both fields are sent as given. introduction_comment is read through ToString(), so
            // it must not be null, while a null name just becomes a null value in the dictionary.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(NAME, name);

            parameters.Add(INTRODUCTION_COMMENT, introduction_comment.ToString());

            return parameters;
        }

        //--------------
        //引継用IDパスワード変更
        public static Dictionary<string, string> PostTakeOverChangePassword(int user_masters_id, string uuid, string takeover_password)
        {
            // Only the new takeover_password is added; the old password is not part of this
            // request.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(TAKEOVER_PASSWORD, takeover_password);

            return parameters;
        }

        //--------------
        //マスタデータ更新
        public static Dictionary<string, string> PostUpdateDatabaseVersion(int user_masters_id, string uuid, DatabaseType databaseType, string version)
        {
            // Sends data_type from DatabaseType together with version. Because version is read
            // through ToString(), a null version throws here.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int data_type = (int)databaseType;

            parameters.Add(DATA_TYPE, data_type.ToString());

            parameters.Add(VERSION, version.ToString());

            return parameters;
        }

        //--------------
        //ゲームバージョン登録
        public static Dictionary<string, string> PostVersion(int user_masters_id, string uuid,string version)
        {
            // Uses the same version key as PostUpdateDatabaseVersion but has no data_type. The
            // string is passed directly, so a null version is stored as a null value instead of
            // throwing.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(VERSION, version);

            return parameters;
        }

        //--------------
        //チュートリアルステータス更新

        public static Dictionary<string, string> PostUpdateTutorialStep(int user_masters_id, string uuid, int progress_no)
        {
            // progress_no goes out as given; this builder does not check that it only moves
            // forward.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(PROGRESS_NO, progress_no.ToString());

            return parameters;
        }

        //--------------
        //降臨

        //降臨イベントマスタ
        public static Dictionary<string, string> PostEventTeamMasters(int user_masters_id, string uuid, int event_team_masters_id)
        {
            // Only event_team_masters_id is added; the legion builders below repeat the same id
            // alongside their own.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EVENT_TEAM_MASTERS_ID, event_team_masters_id.ToString());

            return parameters;
        }

        //軍団選択
        public static Dictionary<string, string> PostEventLegionSelect(int user_masters_id, string uuid, int event_team_masters_id, int event_team_legion_masters_id)
        {
            // Sends the event id together with the chosen legion id, both as decimal text.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EVENT_TEAM_MASTERS_ID, event_team_masters_id.ToString());

            parameters.Add(EVENT_TEAM_LEGION_MASTERS_ID, event_team_legion_masters_id.ToString());

            return parameters;
        }

        //追加軍団デッキ情報
        public static Dictionary<string, string> PostEventLegionExDeckInfo(int user_masters_id, string uuid, int event_team_masters_id, int event_team_extra_legion_masters_id)
        {
            // Sends the event id together with the extra legion id, using the same extra-legion
            // key as PostEventLegionExTarget.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EVENT_TEAM_MASTERS_ID, event_team_masters_id.ToString());

            parameters.Add(EVENT_TEAM_EXTRA_LEGION_MASTERS_ID, event_team_extra_legion_masters_id.ToString());

            return parameters;
        }

        //同軍団バトルターゲット選択
        public static Dictionary<string, string> PostEventLegionTargetUser(int user_masters_id, string uuid, int event_team_masters_id, int target_user_masters_id, string blob = "")
        {
            // The blob key is always added, and it holds the caller's blob, or an empty value when
            // blob is left out. Mission starts default to "Nothing" instead.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EVENT_TEAM_MASTERS_ID, event_team_masters_id.ToString());

            parameters.Add(TARGET_USER_MASTERS_ID, target_user_masters_id.ToString());

            parameters.Add(RETURN_INFORMATION_BLOB, blob);

            return parameters;
        }

        //追加軍団バトルターゲット選択
        public static Dictionary<string, string> PostEventLegionExTarget(int user_masters_id, string uuid, int event_team_masters_id, int event_team_extra_deck_masters_group_id,
            int event_team_extra_legion_masters_id, string blob = "")
        {
            // Adds three event ids plus the blob. The group id and the extra legion id are both
            // ints, so swapping them at a call site still compiles but sends the values under the
            // wrong keys.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EVENT_TEAM_MASTERS_ID, event_team_masters_id.ToString());

            parameters.Add(EVENT_TEAM_EXTRA_DECK_MASTERS_GROUP_ID, event_team_extra_deck_masters_group_id.ToString());

            parameters.Add(EVENT_TEAM_EXTRA_LEGION_MASTERS_ID, event_team_extra_legion_masters_id.ToString());

            parameters.Add(RETURN_INFORMATION_BLOB, blob);

            return parameters;
        }

        //同軍団バトルリザルト
        public static Dictionary<string, string> PostEventLegionBattleResult(int user_masters_id, string uuid,
            int event_team_masters_id, int target_user_masters_id, int result)
        {
            // result is a raw int put straight into result_flag. Casting ResultType.Win gives the
            // same "1" that the mission result builders send as clear_flag.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EVENT_TEAM_MASTERS_ID, event_team_masters_id.ToString());

            parameters.Add(TARGET_USER_MASTERS_ID, target_user_masters_id.ToString());

            parameters.Add(RESULT_FLAG, result.ToString());
            return parameters;
        }

        //------------運極------------
        
        //カテゴリー選択・運極イベント
        public static Dictionary<string, string> PostEventDropMasters(int user_masters_id, string uuid, int event_drop_mission_group_masters_id)
        {
            // Only the drop mission group id is added.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EVENT_DROP_MISSION_GROUP_MASTERS_ID, event_drop_mission_group_masters_id.ToString());

            return parameters;
        }

        //ミッション開始
        public static Dictionary<string, string> PostEventDropMissionStart(int user_masters_id, string uuid, int mission_master_id, int deck_no, int helper_user_cards_id,
            int resume_wave_no = 1, string return_blob = "Nothing")
        {
            // Same start fields as the other mission starts, with mission_type fixed to DropType,
            // "5", and the same "1" and "Nothing" defaults.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int type = (int)MissionType.DropType;

            parameters.Add(MISSION_TYPE, type.ToString());

            parameters.Add(MISSION_MASTERS_ID, mission_master_id.ToString());

            parameters.Add(DECK_NO, deck_no.ToString());

            parameters.Add(HELPER_USER_CARDS_ID, helper_user_cards_id.ToString());

            parameters.Add(RESUME_WAVE_NO, resume_wave_no.ToString());

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //次ウェーブ情報
        public static Dictionary<string, string> PostEventDropMissionChangeWave(int user_masters_id, string uuid, string current_key, string return_blob)
        {
            // Only current_key and the blob are sent, with nothing marking the request as a drop
            // event.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(CURRENT_KEY, current_key);

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //リザルト
        public static Dictionary<string, string> PostEventDropMissionResult(int user_masters_id, string uuid, ResultType clear_flag,
            Dictionary<int, int> task_result, bool skill_finish, string current_key)
        {
            // Same fields and task-pair format as the weekday result, with no mission type.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int clear = (int)clear_flag;

            parameters.Add(CURRENT_KEY, current_key);

            parameters.Add(CLEAR_FLAG, clear.ToString());


            // Pairs are joined as "key,value;key,value"; {3: 2} alone gives "3,2" with no
            // separator.
            string result = string.Empty;
            foreach (int key in task_result.Keys)
            {
                string taskData = string.Empty;
                taskData = key.ToString() + "," + task_result[key].ToString();

                if (result == string.Empty)
                {
                    result += taskData;
                }
                else
                {
                    result += ";" + taskData;
                }
            }

            parameters.Add(TASK_RESULT_SSV, result);

            int finish = 0;
            if (skill_finish)
            {
                finish = (int)OnOff.On;
            }

            parameters.Add(SKILL_FINISH_FLAG, finish.ToString());

            return parameters;
        }

        //-------------
        //ポイントイベント

        //カテゴリー選択・ポイントイベント
        public static Dictionary<string, string> PostEventPointMasters(int user_masters_id, string uuid, int event_point_mission_group_masters_id)
        {
            // Only the point mission group id is added.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EVENT_POINT_MISSION_GROUP_MASTERS_ID, event_point_mission_group_masters_id.ToString());

            return parameters;
        }

        //ミッション開始
        public static Dictionary<string, string> PostEventPointMissionStart(int user_masters_id, string uuid, int mission_master_id, int deck_no, int helper_user_cards_id,
            int resume_wave_no = 1, string return_blob = "Nothing")
        {
            // Same start fields with mission_type fixed to PointType, "6". Resume defaults are "1"
            // and "Nothing".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int type = (int)MissionType.PointType;

            parameters.Add(MISSION_TYPE, type.ToString());

            parameters.Add(MISSION_MASTERS_ID, mission_master_id.ToString());

            parameters.Add(DECK_NO, deck_no.ToString());

            parameters.Add(HELPER_USER_CARDS_ID, helper_user_cards_id.ToString());

            parameters.Add(RESUME_WAVE_NO, resume_wave_no.ToString());

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //次ウェーブ情報
        public static Dictionary<string, string> PostEventPointMissionChangeWave(int user_masters_id, string uuid, string current_key, string return_blob)
        {
            // Only current_key and the blob are sent, so this dictionary matches the drop wave
            // builder for the same inputs.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(CURRENT_KEY, current_key);

            parameters.Add(RETURN_INFORMATION_BLOB, return_blob);

            return parameters;
        }

        //リザルト
        public static Dictionary<string, string> PostEventPointMissionResult(int user_masters_id, string uuid, ResultType clear_flag,
            Dictionary<int, int> task_result, bool skill_finish, string current_key)
        {
            // Same fields and task-pair format as the other event results.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            int clear = (int)clear_flag;

            parameters.Add(CURRENT_KEY, current_key);

            parameters.Add(CLEAR_FLAG, clear.ToString());


            // An empty task dictionary leaves result empty, so task_result_ssv is still added,
            // with an empty value.
            string result = string.Empty;
            foreach (int key in task_result.Keys)
            {
                string taskData = string.Empty;
                taskData = key.ToString() + "," + task_result[key].ToString();

                if (result == string.Empty)
                {
                    result += taskData;
                }
                else
                {
                    result += ";" + taskData;
                }
            }

            parameters.Add(TASK_RESULT_SSV, result);

            int finish = 0;
            if (skill_finish)
            {
                finish = (int)OnOff.On;
            }

            parameters.Add(SKILL_FINISH_FLAG, finish.ToString());

            return parameters;
        }

        //------------------------
        //降臨イベント

        //降臨レイドマスタ
        public static Dictionary<string, string> PostEventRaidMasters(int user_masters_id, string uuid, int event_raid_masters_id)
        {
            // Only event_raid_masters_id is added.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EVENT_RAID_MASTERS_ID, event_raid_masters_id.ToString());

            return parameters;
        }

        //対象選択
        public static Dictionary<string, string> PostEventRaidTarget(int user_masters_id, string uuid, int event_raid_boss_summaries_id, string blob = "")
        {
            // The boss summary id and the blob are always added. Leaving blob out sends an empty
            // value rather than "Nothing".
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EVENT_RAID_BOSS_SUMMARIES_ID, event_raid_boss_summaries_id.ToString());
            parameters.Add(RETURN_INFORMATION_BLOB, blob);
            return parameters;
        }

        //バトルリザルト
        public static Dictionary<string, string> PostEventRaidBattleResult(int user_masters_id, string uuid, int event_raid_boss_summaries_id, int damage)
        {
            // damage goes out as its decimal text, for example 123456 becomes "123456", with no
            // clamping or range check in this builder.
            Dictionary<string, string> parameters = PostUserCommon(user_masters_id, uuid);

            parameters.Add(EVENT_RAID_BOSS_SUMMARIES_ID, event_raid_boss_summaries_id.ToString());

            parameters.Add(DAMAGE, damage.ToString());

            return parameters;
        }

    }
}
