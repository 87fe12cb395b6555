// The game server stand-in's API: a dispatcher from the paths of the client's QuavoVio/APIDefine.cs to handlers.
// Each answer is the envelope that APIManager.isErr reads: res (0 ok, -1/-2 input, -3 data, -4 maintenance,
// -7 ban, 1001.. sign-up and takeover codes), msg, server_time (Unix seconds), and the data keys beside them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ApiError : Exception
    {
        public readonly int Res;

        public ApiError(int res, string msg) : base(msg)
        {
            Res = res;
        }
    }

    public class Call
    {
        public State State;
        public Dictionary<string, string> Form;
        public User User;

        public string Get(string key)
        {
            string value;
            return Form.TryGetValue(key, out value) ? value : string.Empty;
        }

        public int GetInt(string key)
        {
            int value;
            return int.TryParse(Get(key), out value) ? value : 0;
        }
    }

    public static partial class Api
    {
        // The sign-up secret of the client's AW_API_PostCreate/PostCreate.cs (NONCE_SECRET, a placeholder there);
        // that file is the source of truth.
        public const string NonceSecret = "YOUR_NONCE_SECRET";

        private class Route
        {
            public bool NeedsUser;
            public Func<Call, JObject> Handler;
        }

        private static readonly Dictionary<string, Route> Routes = new Dictionary<string, Route>();

        private static void Add(string path, bool needsUser, Func<Call, JObject> handler)
        {
            Routes[path] = new Route { NeedsUser = needsUser, Handler = handler };
        }

        static Api()
        {
            // Before login.
            Add("user/get_nonce.php", false, Nonce);                                 // SYS_NONCE
            Add("user/create.php", false, UserCreate);                               // SYS_USER_CREATE
            Add("user/takeover.php", false, Takeover);                               // SYS_USER_TAKEOVER
            Add("user/check_takeover.php", false, TakeoverCheck);                    // SYS_USER_TAKEOVER_CONF
            Add("info/get_database_version.php", false, DatabaseVersion);            // SYS_DATABASE_VERSION
            Add("info/get_client_version.php", false, ClientVersion);                // SYS_CLIENT_VERSION
            Add("info/get_asset_version.php", false, AssetVersion);                  // SYS_ASSET_VERSION
            Add("info/get_review_version.php", false, c => Data("review_version", c.State.ReviewVersion)); // SYS_GET_REVIEW_VERSION

            // Master tables, served as data/masters/<API name>.json holds them.
            Master("masters/get_item_masters.php", "MST_ITEM_LIST");
            Master("masters/get_evolution_masters.php", "MST_EVOLUTION_LIST");
            Master("masters/get_level_calculate_masters.php", "MST_EXPERIENCE");
            Master("masters/get_constant_masters.php", "MST_CONSTANT");
            Master("masters/get_card_masters.php", "MST_CARD");
            Master("masters/get_stage_masters.php", "MST_STAGE");
            Master("masters/get_state_abnormal_masters.php", "MST_ABNORMAL");

            // After login.
            Add("user/get_user_status.php", true, c => Data("user_status", UserStatus(c.State, c.User)));   // USER_STATUS
            Add("user/login.php", true, Login);                                      // USER_LOGIN
            Add("user/get_profile.php", true, Profile);                              // USER_PROFILE
            Add("user/get_takeover.php", true, TakeoverInfo);                        // USER_TAKEOVER_INFO
            Add("user/get_user_monthly_purchase_amount.php", true, c => Data("amount", MonthlyPurchase(c.State, c.User))); // USER_MONTHLY_PAYMENT
            Add("shop/get_product_list.php", true, c => Data("stone_sale_list", c.State.Shop["stone_sale_list"].DeepClone())); // SHOP_STONE_LIST
            Add("user/set_takeover_password.php", true, TakeoverPassword);           // TAKEOVER_CHANGE_PASSWORD
            Add("info/set_database_version.php", true, c => { c.User.DatabaseVersion = c.Get("version"); return new JObject(); }); // UPDATE_DATABASE_VERSION
            Add("info/set_client_version.php", true, c => { c.User.ClientVersion = c.Get("version"); return new JObject(); });     // UPDATE_CLIENT_VERSION
            Add("info/set_asset_version.php", true, c => { c.User.AssetVersion = c.Get("version"); return new JObject(); });       // UPDATE_ACCET_VERSION
            Add("user/set_tutorial_progress.php", true, TutorialStep);               // UPDATE_TUTORIAL_STEP

            // Interrupted battles (MISSION_GET_INTERRUPT / MISSION_CANCEL_INTERRPUT, EV_RAID_*, EV_LEGION_*).
            Add("mission/get_temporary.php", true, c => c.User.InterruptedMission != null ? (JObject)c.User.InterruptedMission.DeepClone() : NoMission());
            Add("mission/cancel_temporary.php", true, c => { c.User.InterruptedMission = null; return new JObject(); });
            Add("raid/get_temporary.php", true, c => c.User.RaidTemporary != null ? (JObject)c.User.RaidTemporary.DeepClone() : Data("event_raid_boss_summaries_id", 0));
            Add("raid/cancel_temporary.php", true, c => { c.User.RaidTemporary = null; return new JObject(); });
            Add("legion/get_temporary.php", true, c => c.User.LegionTemporary != null ? (JObject)c.User.LegionTemporary.DeepClone() : Data("event_team_masters_id", 0));
            Add("legion/cancel_temporary.php", true, c => { c.User.LegionTemporary = null; return new JObject(); });

            // Home.
            Add("party/get_deck.php", true, Deck);                                    // USER_DECK
            Add("card/get_detail.php", true, c => CardDetail(c.State, c.User, c.GetInt("user_cards_id"))); // USER_CARD_DETAIL
            Add("present/get_list.php", true, Presents);                              // USER_PRESENT_LIST
            Add("mission/get_schedule_list.php", true, Schedule);                     // EV_LIST
            Add("info/get_news_list.php", true, NewsList);                            // NEWS_LIST
            Add("user/set_profile.php", true, SetProfile);                            // PROFILE_CHANGE

            // Armaments, fusion, album
            Add("equip/get_list.php", true, c => Data("equip_list", new JArray(c.User.EnhancedArmaments.Select(a => Armament(c.State, a))))); // USER_EA_LIST
            Add("equip/create.php", true, ArmamentCreate);                           // EA_CREATE
            Add("equip/combine.php", true, ArmamentCombine);                         // EA_COMBINE
            Add("equip/overlap.php", true, ArmamentOverlap);                         // EA_OVERLAP
            Add("equip/sell.php", true, ArmamentSell);                               // EA_SELL
            Add("card/combine.php", true, CardCombine);                              // CARD_COMBINE
            Add("card/combine_item.php", true, CardCombineItem);                     // CARD_COMBINE_ITEM
            Add("card/overlap.php", true, CardOverlap);                              // CARD_OVERLAP
            Add("card/sell.php", true, CardSell);                                    // CARD_SELL
            Add("album/get_card_list.php", true, AlbumCards);                        // USER_ALBUM_CARD_LIST
            Add("album/get_card_detail.php", true, AlbumCardDetail);                 // USER_ALBUM_CARD_DETAIL

            // Cards
            Add("card/get_list.php", true, CardList);                                 // USER_CARD_LIST
            Add("user/get_item_list.php", true, ItemList);                            // USER_ITEM_LIST
            Add("party/set_main.php", true, DeckSetMain);                             // DECK_SET_MAIN
            Add("user/set_deck_name.php", true, DeckName);                            // DECK_CHANGE_NAME
            Add("party/set_deck.php", true, DeckSet);                                 // DECK_SET
            Add("card/lock.php", true, CardLock);                                     // CARD_LOCK
            Add("card/evolution.php", true, CardEvolution);                           // CARD_EVOLUTION

            // Quests (Api.Quests.cs): lists, progress, helpers, scenarios and their album.
            Add("mission/get_list.php", true, MissionList);                          // MISSION_LIST
            Add("mission/get_user_mission.php", true, UserMissions);                 // USER_MISSION_LIST
            Add("mission/get_helper_list.php", true, HelperList);                    // MISSION_HELP_LIST
            Add("album/get_scenario.php", true, ScenarioFile);                       // USER_ALBUM_ADV_NAME
            Add("album/get_scenario_list.php", true, ScenarioList);                  // USER_ALBUM_ADV_LIST
            Add("party/get_user_deck.php", true, DeckDetail);                        // USER_DECK_DETAIL

            // Friends, presents, bonuses, items.
            Add("friend/get_friend_list.php", true, c => FriendList(c, c.User.Friends));                // USER_FRIEND_LIST
            Add("friend/get_request_list.php", true, c => FriendList(c, c.User.FriendRequests));        // USER_FRIEND_REQUEST_LIST
            Add("friend/get_receive_list.php", true, c => FriendList(c, FriendRequestsTo(c.State, c.User))); // USER_FRIEND_RECEIVE_LIST
            Add("friend/search.php", true, FriendSearch);                             // SEARCH_USER
            Add("friend/request.php", true, FriendRequest);                           // FRIEND_REQUEST
            Add("friend/request_cancel.php", true, FriendRequestCancel);              // FRIEND_REQUEST_CANCEL
            Add("friend/request_approval.php", true, FriendApproval);                 // FRIEND_REQUEST_APPROVAL
            Add("friend/request_reject.php", true, FriendReject);                     // FRIEND_REQUEST_REJECT
            Add("friend/release.php", true, FriendRelease);                           // FRIEND_RELEASE
            Add("present/receive.php", true, PresentReceive);                        // PRESENT_RECEIVE
            Add("shop/recover_stamina.php", true, c => RecoverWithStones(c, "now_stamina", "max_stamina", "stone_spend_value_stamina_recovery")); // SHOP_BUY_AE_RECOVER
            Add("shop/recover_battle_stamina.php", true, c => RecoverWithStones(c, "now_battle_stamina", "max_battle_stamina", "stone_spend_value_battle_stamina_recovery")); // SHOP_BUY_BE_RECOVER
            Add("shop/extend_card_max.php", true, c => ExtendWithStones(c, "card_max_number", "max_card_box"));        // SHOP_BUY_CARD_EXTEND
            Add("shop/extend_armament_max.php", true, c => ExtendWithStones(c, "enhanced_armament_max_number", "max_ea_box")); // SHOP_BUY_EA_EXTEND
            Add("user/use_item.php", true, ItemUse);                                  // ITEM_USE
            Add("user/sell_item.php", true, ItemSell);                                // ITEM_SELL

            // Gacha, market, shop.
            Add("gacha/get_list.php", true, GachaList);                               // GASHA_LIST
            Add("gacha/get_detail.php", true, GachaDetail);                           // GASHA_GET_CARS_LIST
            Add("gacha/get_prize.php", true, GachaDraw);                              // GASHA_EXE
            Add("shop/get_exchange_list.php", true, ExchangeList);                    // EXCHANGE_LIST
            Add("shop/exchange_item.php", true, ExchangeItem);                        // EXCHANGE_EXE
            Add("shop/purchase.php", true, Purchase);                                 // SHOP_BUY_STONE

            // Battles.
            foreach (string kind in new[] { "", "_weekday", "_time_limited", "_character", "_event_drop", "_event_point" })
            {
                Add("mission/start" + kind + ".php", true, MissionStart);              // MISSION_*_START, EV_*_MISSION_START
                Add("mission/update_wave" + kind + ".php", true, UpdateWave);          // MISSION_*_CHANGE_WAVE, EV_*_MISSION_CHANGE_WAVE
                Add("mission/result" + kind + ".php", true, MissionResult);            // MISSION_*_RESULT, EV_*_MISSION_RESULT
            }
            Add("mission/battle_continue.php", true, BattleContinue);                 // BATTLE_CONTINUE

            // events: raid (Api.Raid.cs)
            Add("raid/get_event_description.php", true, RaidDescription);           // EV_RAID_DESCRIPTION
            Add("raid/get_raid_top.php", true, RaidTop);                             // EV_RAID_TOP_INFO
            Add("raid/discard_raid.php", true, RaidDiscard);                         // EV_RAID_RELEASE
            Add("raid/request_relief.php", true, RaidRelief);                        // EV_RAID_HELP_REQUEST
            Add("raid/get_battle_ready.php", true, RaidReady);                       // EV_RAID_CONF_INFO
            Add("raid/battle_start.php", true, RaidStart);                           // EV_RAID_BATTLE_START
            Add("raid/battle_result.php", true, RaidResult);                         // EV_RAID_BATTLE_RESULT
            Add("raid/get_history.php", true, RaidHistory);                          // EV_RAID_HISTORY

            // events: legion (Api.Legion.cs)
            Add("legion/get_event_description.php", true, LegionDescription);       // EV_LEGION_DESCRIPTION
            Add("legion/get_select_legion_list.php", true, LegionList);             // EV_LEGION_SEL_LEGION_LIST
            Add("legion/select_legion.php", true, LegionSelect);                    // EV_LEGION_SELECT
            Add("legion/allot_legion.php", true, LegionAllot);                      // EV_LEGION_AUTO_ENTRY
            Add("legion/get_legion_top.php", true, LegionTop);                      // EV_LEGION_TOP_INFO
            Add("legion/get_reward_list.php", true, LegionRewards);                 // EV_LEGION_REWARD_LIST
            Add("legion/get_battle_legion_list.php", true, LegionOpponents);        // EV_LEGION_BATTLE_LEGION_LIST
            Add("legion/get_battle_user_list.php", true, LegionPlayers);            // EV_LEGION_BATTLE_USER_LIST
            Add("legion/get_battle_extra_deck_list.php", true, LegionExtraDecks);   // EV_LEGION_BATTLE_EX_DECK_INFO
            Add("legion/get_battle_ready.php", true, LegionReady);                  // EV_LEGION_BATTLE_CONF_INFO
            Add("legion/get_extra_battle_ready.php", true, LegionExtraReady);       // EV_LEGION_BATTLE_EX_CONF_INFO
            Add("legion/battle_start.php", true, c => LegionStart(c, false));       // EV_LEGION_BATTLE_START
            Add("legion/extra_battle_start.php", true, c => LegionStart(c, true));  // EV_LEGION_BATTLE_EX_START
            Add("legion/battle_result.php", true, c => LegionResult(c, false));     // EV_LEGION_BATTLE_RESULT
            Add("legion/extra_battle_result.php", true, c => LegionResult(c, true)); // EV_LEGION_BATTLE_EX_RESULT
            // events: drop, point (Api.Events.cs).
            Add("event/get_event_drop_description.php", true, c => EventDescription(c, "drop"));       // EV_DROP_DESCRIPTION
            Add("mission/get_event_point_description.php", true, c => EventDescription(c, "point"));  // EV_POINT_DESCRIPTION
            Add("mission/get_event_point_point_rewards.php", true, PointRewards);                      // EV_POINT_ARRIVE_REWARD_LIST
            Add("mission/get_event_point_ranking_rewards.php", true, RankingRewards);                  // EV_POINT_RANKING_REWARD_LIST
        }

        private static void Master(string path, string name)
        {
            Add(path, false, c => (JObject)c.State.Masters[name].DeepClone());
        }

        // Answers one POST: the gates of State first (maintenance, then ban), then the handler.
        public static JObject Call(State state, string path, Dictionary<string, string> form)
        {
            Route route;
            if (!Routes.TryGetValue(path, out route))
            {
                Console.WriteLine("[server] unknown API POST /" + path);
                return Envelope(state, -3, "unknown API: /" + path, null);
            }
            if (state.Maintenance)
            {
                return Envelope(state, -4, state.MaintenanceMessage, null);
            }
            Call call = new Call { State = state, Form = form };
            string uuid;
            if (form.TryGetValue("uuid", out uuid))
            {
                state.ByUuid.TryGetValue(uuid, out call.User);
            }
            if (call.User == null && route.NeedsUser)
            {
                return Envelope(state, -3, "unknown user", null);
            }
            if (call.User != null && (state.Ban || call.User.Banned))
            {
                return Envelope(state, -7, state.BanMessage, null);
            }
            try
            {
                return Envelope(state, 0, string.Empty, route.Handler(call));
            }
            catch (ApiError e)
            {
                Console.WriteLine("[server] /" + path + " answers " + e.Res + ": " + e.Message);
                return Envelope(state, e.Res, e.Message, null);
            }
        }

        private static JObject Envelope(State state, int res, string msg, JObject data)
        {
            JObject answer = new JObject();
            answer["res"] = res;
            answer["msg"] = msg;
            answer["server_time"] = state.UnixNow;
            if (data != null)
            {
                foreach (KeyValuePair<string, JToken> pair in data)
                {
                    answer[pair.Key] = pair.Value;
                }
            }
            return answer;
        }

        private static JObject Data(string key, JToken value)
        {
            JObject data = new JObject();
            data[key] = value;
            return data;
        }

        // The same algorithm as the client's PostCreate.createSignature: SHA-512 of "nonce=<nonce>&secret=<secret>",
        // lowercase hex (the text is ASCII, so UTF-8 gives the client's bytes).
        public static string Signature(string nonce)
        {
            byte[] hash = SHA512.Create().ComputeHash(Encoding.UTF8.GetBytes("nonce=" + nonce + "&secret=" + NonceSecret));
            StringBuilder hex = new StringBuilder();
            foreach (byte b in hash)
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }

        private static JObject Nonce(Call c)
        {
            return Data("nonce", c.State.NewNonce());
        }

        private static JObject UserCreate(Call c)
        {
            string nonce = c.Get("nonce");
            if (!c.State.Nonces.Remove(nonce))
            {
                throw new ApiError(1003, "nonce mismatch");
            }
            if (c.Get("signature") != Signature(nonce))
            {
                throw new ApiError(1002, "signature check failed");
            }
            string name = c.Get("name");
            if (name.Trim().Length == 0)
            {
                throw new ApiError(1005, "name not allowed");
            }
            if (name.Length > 12)
            {
                throw new ApiError(1004, "name too long");
            }
            User user = c.State.CreateUser(name, c.Get("platform_identifier"));
            Console.WriteLine("[server] user " + user.Id + " created (" + name + ")");
            JObject data = new JObject();
            data["user_masters_id"] = user.Id;
            data["uuid"] = user.Uuid;
            return data;
        }

        private static JObject ClientVersion(Call c)
        {
            JObject master = new JObject();
            master["id"] = 1;
            master["platform_type"] = c.GetInt("platform_type");
            master["version"] = c.State.ClientVersion;
            master["url"] = string.Empty;
            master["message"] = string.Empty;
            master["primary_flag"] = 1;
            master["description"] = string.Empty;
            return Data("client_version_master", master);
        }

        private static JObject DatabaseVersion(Call c)
        {
            JObject row = new JObject();
            row["id"] = 1;
            row["data_type"] = 2;
            row["version"] = c.State.DatabaseVersion;
            return Data("database_version_masters", new JArray(row));
        }

        private static JObject AssetVersion(Call c)
        {
            JObject row = new JObject();
            row["id"] = 1;
            row["version"] = c.State.AssetVersion.ToString();
            return Data("asset_version_masters", new JArray(row));
        }

        private static JObject TutorialStep(Call c)
        {
            c.User.TutorialStep = c.GetInt("progress_no");
            return Data("tutorial_progress_no", c.User.TutorialStep);
        }

        // ---- takeover ----

        private static JObject TakeoverInfo(Call c)
        {
            JObject data = new JObject();
            data["takeover_id"] = c.State.TakeoverAway ? "MOVEDOUT" : c.User.TakeoverId;
            data["takeover_password"] = c.User.TakeoverPassword;
            return data;
        }

        private static JObject TakeoverPassword(Call c)
        {
            string password = c.Get("takeover_password");
            if (password.Length < 8 || password.Length > 16)
            {
                throw new ApiError(-1, "takeover password must be 8 to 16 characters");
            }
            c.User.TakeoverPassword = password;
            JObject data = new JObject();
            data["takeover_id"] = c.User.TakeoverId;
            data["takeover_password"] = password;
            return data;
        }

        private static User CheckTakeover(Call c)
        {
            User user = c.State.FindByTakeoverId(c.Get("takeover_id"));
            if (user == null)
            {
                throw new ApiError(1008, "takeover id not found");
            }
            if (user.Banned || c.State.Ban)
            {
                throw new ApiError(1013, "banned user");
            }
            if (user.TakeoverPassword.Length == 0 || user.TakeoverPassword != c.Get("takeover_password"))
            {
                throw new ApiError(1009, "wrong takeover password");
            }
            return user;
        }

        private static JObject TakeoverCheck(Call c)
        {
            User user = CheckTakeover(c);
            return Data("name", user.Name);
        }

        // Moves the account to the asking device: a new uuid, a new takeover id (the old one is spent) and no
        // password. The old uuid still finds the account, so the old device learns that its data moved away.
        private static JObject Takeover(Call c)
        {
            User user = CheckTakeover(c);
            user.Uuid = Guid.NewGuid().ToString();
            c.State.ByUuid[user.Uuid] = user;
            user.PlatformIdentifier = c.Get("platform_identifier");
            user.TakeoverId = c.State.NewTakeoverId();
            user.TakeoverPassword = string.Empty;
            Console.WriteLine("[server] user " + user.Id + " taken over to a new device");
            JObject data = new JObject();
            data["uuid"] = user.Uuid;
            data["user_masters_id"] = user.Id;
            return data;
        }

        // ---- login ----

        // The game day turns at 04:00, as the client's GameTimeManager.CHANGE_HOUR has it.
        private const int GameDayHour = 4;

        // The login: on a game day's first login the counts move on and the day's rewards of each login bonus go to the
        // present box (present message 1, a looping bonus starting over after its period); a player back after the
        // comeback master's absence_date_count days away gets the comeback bonus (message 3) for its
        // validity_period_date_count days, which the answer offers only then.
        private static JObject Login(Call c)
        {
            User user = c.User;
            DateTime now = c.State.Now;
            DateTime day = now.AddHours(-GameDayHour).Date;
            string today = day.ToString("yyyy-MM-dd");
            JObject data = (JObject)c.State.Login.DeepClone();
            JObject comeback = (JObject)data["comeback_bonus_master"];
            bool firstToday = user.LastLoginDay != today;
            if (firstToday)
            {
                DateTime last;
                bool before = DateTime.TryParse(user.LastLoginDay, out last);
                user.ContinuityCount = before && (day - last).Days == 1 ? user.ContinuityCount + 1 : 1;
                if (before && (day - last).Days >= (int)comeback["absence_date_count"])
                {
                    user.ComebackDay = today;
                }
                user.LoginCount++;
                user.LastLoginDay = today;
                user.LastLogin = now;
            }
            DateTime since;
            int comebackCount = DateTime.TryParse(user.ComebackDay, out since) ? (day - since).Days + 1 : 0;
            bool comingBack = comebackCount >= 1 && comebackCount <= (int)comeback["validity_period_date_count"];
            JArray periods = new JArray();
            foreach (JToken bonus in data["login_bonus_masters"].ToList())
            {
                bool isComeback = (int)bonus["id"] == (int)comeback["login_bonus_masters_id"];
                if (isComeback && !comingBack)
                {
                    bonus.Remove();
                    continue;
                }
                int count = isComeback ? comebackCount : (int)bonus["loop_flag"] == 1 ? (user.LoginCount - 1) % (int)bonus["period_count"] + 1 : user.LoginCount;
                foreach (JToken reward in data["login_bonus_reward_masters_list"].SelectMany(l => l["login_bonus_reward_masters"])
                                              .Where(r => firstToday && (int)r["group_id"] == (int)bonus["login_bonus_reward_masters_group_id"] && (int)r["login_count"] == count))
                {
                    AddPresent(user, (int)reward["item_type_masters_id"], (int)reward["masters_id"], (int)reward["quantity"], isComeback ? 3 : 1);
                }
                JObject period = new JObject();
                period["login_bonus_masters_id"] = bonus["id"];
                period["login_count"] = count;
                period["login_datetime"] = now.ToString("yyyy-MM-dd HH:mm:ss");
                periods.Add(period);
            }
            data["is_comeback"] = comingBack ? 1 : 0;
            if (!comingBack)
            {
                data["comeback_bonus_master"] = new JObject();
            }
            data["user_period_login_managers"] = periods;
            data["received_login_bonus_reward_masters_group_ids"] = new JArray();
            data["exist_suspend_mission"] = user.InterruptedMission != null ? 1 : 0;
            JObject manager = new JObject();
            manager["last_login_datetime"] = now.ToString("yyyy-MM-dd HH:mm:ss");
            manager["continuity_count"] = user.ContinuityCount;
            manager["total_count"] = user.LoginCount;
            data["user_login_manager"] = manager;
            return data;
        }

        private static JObject NoMission()
        {
            JObject data = new JObject();
            data["mission_type_masters_id"] = 0;
            data["mission_masters_id"] = 0;
            data["current_wave_no"] = 0;
            data["return_information_blob"] = string.Empty;
            return data;
        }

        // ---- user data ----

        private static int Level(State state, int exp, out int needExp)
        {
            return Level(state, "player_level_calculate_masters", exp, out needExp);
        }

        // The level that an amount of exp reaches in a table of MST_EXPERIENCE, and the exp the next level needs.
        private static int Level(State state, string table, int exp, out int needExp)
        {
            int level = 1;
            needExp = 0;
            foreach (JToken row in state.Masters["MST_EXPERIENCE"][table])
            {
                if ((int)row["need_exp"] <= exp)
                {
                    level = (int)row["level"];
                }
                else
                {
                    needExp = (int)row["need_exp"];
                    break;
                }
            }
            return level;
        }

        public static JObject UserStatus(State state, User user)
        {
            user.Recover(state.UnixNow);
            JObject status = (JObject)user.Status.DeepClone();
            int needExp;
            status["level"] = Level(state, (int)status["exp"], out needExp);
            status["user_masters_id"] = user.Id;
            status["name"] = user.Name;
            status["last_action_datetime"] = state.Now.ToString("yyyy-MM-dd HH:mm:ss");
            status["asset_bundle_version_masters_id"] = user.AssetVersion;
            status["client_version_masters_id"] = user.ClientVersion;
            status["database_version_masters_id"] = user.DatabaseVersion;
            status["tutorial_progress_no"] = user.TutorialStep;
            return status;
        }

        private static JObject Row(State state, string table, string list, int id)
        {
            JToken row = state.Masters[table][list].FirstOrDefault(r => (int)r["id"] == id);
            return row == null ? null : (JObject)row.DeepClone();
        }

        private static JObject Profile(Call c)
        {
            User user = c.User;
            User target;
            if (c.State.Users.TryGetValue(c.GetInt("target_user_masters_id"), out target))
            {
                user = target;
            }
            user.Recover(c.State.UnixNow);
            JObject status = user.Status;
            JObject data = new JObject();

            JObject master = new JObject();
            master["id"] = user.Id;
            master["name"] = user.Name;
            master["group_type"] = 0;
            master["register_datetime"] = user.RegisterDatetime;
            data["user_master"] = master;
            data["user_stone"] = user.Stone.DeepClone();

            JObject detail = new JObject();
            int needExp;
            detail["name"] = user.Name;
            detail["level"] = Level(c.State, (int)status["exp"], out needExp);
            detail["exp"] = status["exp"];
            detail["need_exp"] = needExp;
            foreach (string key in new[] { "money", "gacha_point", "now_stamina", "max_stamina", "now_battle_stamina", "max_battle_stamina", "introduction_comment" })
            {
                detail[key] = status[key];
            }
            detail["friend_limit"] = status["friend_max_number"];
            detail["friend_count"] = user.Friends.Count;
            data["user_detail_info"] = detail;

            data["user_card_detail_info"] = CardDetail(c.State, user, Leader(user));
            return data;
        }

        // The leader's user card id: the main card of slot 1 of the selected deck.
        private static int Leader(User user)
        {
            JToken deck = user.Decks.FirstOrDefault(d => (int)d["deck_no"] == (int)user.Status["select_deck_no"]) ?? user.Decks.First();
            return (int)deck["cards"].First(s => (int)s["slot_number"] == 1 && ((int?)s["slot_index"] ?? 0) == 0)["user_cards_id"];
        }

        // The leader's user card.
        private static JToken LeaderCard(User user)
        {
            return user.Cards.First(card => (int)card["user_cards_id"] == Leader(user));
        }

        // One of the user's cards with its master rows (USER_CARD_DETAIL, and the profile's leader).
        private static JObject CardDetail(State state, User user, int userCardId)
        {
            JToken owned = user.Cards.FirstOrDefault(x => (int)x["user_cards_id"] == userCardId);
            if (owned == null)
            {
                throw new ApiError(-3, "no such card: " + userCardId);
            }
            JObject card = (JObject)owned.DeepClone();
            card["id"] = card["user_cards_id"];
            card["card_skill_exp"] = card["skill_exp"];
            card["lock_flag"] = card["protection_flag"];
            JObject cardMaster = Row(state, "MST_CARD", "card_masters", (int)card["card_masters_id"]);
            JObject detail = new JObject();
            detail["user_card"] = card;
            detail["card_master"] = cardMaster;
            // The profile reads the skill under "card_kill_master", the card's details under "card_skill_master".
            detail["card_kill_master"] = Row(state, "MST_CARD", "card_skill_masters", (int)cardMaster["card_skill_masters_id"]);
            detail["card_skill_master"] = detail["card_kill_master"].DeepClone();
            detail["card_ability_master"] = Row(state, "MST_CARD", "card_ability_masters", (int)cardMaster["card_ability_masters_id"]);
            detail["card_level"] = card["level"];
            detail["skill_level"] = card["skill_level"];
            return detail;
        }

        // The user's decks as UserDeck reads them: names, cards by deck, slot and index, armaments by deck and slot.
        private static JObject Deck(Call c)
        {
            JArray decks = new JArray(), cards = new JArray(), armaments = new JArray();
            foreach (JToken deck in c.User.Decks)
            {
                decks.Add(new JObject { ["deck_no"] = deck["deck_no"], ["name"] = deck["name"] });
                foreach (JToken card in deck["cards"])
                {
                    cards.Add(new JObject { ["deck_no"] = deck["deck_no"], ["slot_number"] = card["slot_number"],
                                            ["slot_index"] = card["slot_index"], ["user_cards_id"] = card["user_cards_id"] });
                }
                foreach (JToken armament in deck["armaments"])
                {
                    armaments.Add(new JObject { ["deck_no"] = deck["deck_no"], ["slot_number"] = armament["slot_number"],
                                                ["user_enhanced_armaments_id"] = armament["user_enhanced_armaments_id"] });
                }
            }
            return new JObject { ["user_decks"] = decks, ["user_deck_cards"] = cards, ["user_deck_enhanced_armaments"] = armaments };
        }

        // The present box: the presents not yet received, those with a closing time (not passed) in the limited box.
        private static JObject Presents(Call c)
        {
            return new JObject { ["user_limited_present_list"] = new JArray(PresentBox(c.State, c.User, true)),
                                 ["user_unlimited_present_list"] = new JArray(PresentBox(c.State, c.User, false)),
                                 ["present_message_masters"] = c.State.PresentMasters["present_message_masters"].DeepClone() };
        }
    }
}
