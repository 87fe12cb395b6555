// The game server stand-in's state, in memory: the switches that tests and the start flip (maintenance, ban,
// forced update, data transferred away), the versions, the master tables and the users, seeded from data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class State
    {
        // Every API answers res -4 (maintenance) with MaintenanceMessage.
        public bool Maintenance;
        public string MaintenanceMessage;
        // Every request of a known user answers res -7 (ban) with BanMessage; User.Banned does it for one user.
        public bool Ban;
        public string BanMessage;
        // SYS_CLIENT_VERSION answers this; above the client's own "1.0.8" the client asks for an update.
        public string ClientVersion;
        // SYS_GET_REVIEW_VERSION answers this; "9007.9.0" moves the client to its backup servers.
        public string ReviewVersion;
        // SYS_DATABASE_VERSION answers this ("time_major_minor"); a newer one makes the client refetch masters.
        public string DatabaseVersion;
        // The asset version the CDN serves (masterVersion.txt and the <ver>/ folder).
        public int AssetVersion;
        // USER_TAKEOVER_INFO answers another takeover id than the device keeps: the data was moved away.
        public bool TakeoverAway;
        // The stand-in's clock is Japan's time moved on by Day days (the switch day=N): every answer's server_time, the
        // login's day and the stamina recovery go by it.
        public int Day;

        public DateTime Now
        {
            get { return DateTime.UtcNow.AddHours(9).AddDays(Day); }
        }

        public long UnixNow
        {
            get { return DateTimeOffset.UtcNow.AddDays(Day).ToUnixTimeSeconds(); }
        }

        public readonly Dictionary<int, User> Users = new Dictionary<int, User>();
        // uuid to user, including the uuids a takeover left behind.
        public readonly Dictionary<string, User> ByUuid = new Dictionary<string, User>();
        public readonly HashSet<string> Nonces = new HashSet<string>();
        // Master tables by API name (MST_CARD, ...), as the client reads them.
        public readonly Dictionary<string, JObject> Masters = new Dictionary<string, JObject>();
        public readonly JObject NewUser;
        public readonly JObject Login;
        public readonly JObject Shop;
        // The battles: missions with their waves, mission tasks and enemies (data/battles.json).
        public readonly JObject Battles;
        // The present box's message masters (data/presents.json).
        public readonly JObject PresentMasters;
        // The events' terms (EV_LIST).
        public readonly JObject Schedule;
        // The quests of each kind with their groups and periods, and the scenario masters (data/quests.json).
        public readonly JObject Quests;
        // The drop and point events: descriptions, drops, points, rewards and the rivals' points (data/events.json).
        public readonly JObject Events;
        // The gachas, their step-up steps and recommended cards (data/gacha.json).
        public readonly JObject Gacha;
        // The raid event's masters and seeds (data/raid.json), its bosses and the users whose bosses are seeded.
        public readonly JObject Raid;
        public readonly JArray RaidBosses = new JArray();
        public readonly HashSet<int> RaidSeeded = new HashSet<int>();
        // The legion event's masters and legions (data/legion.json), the legion of each user who joined and each one's points.
        public readonly JObject Legion;
        public readonly Dictionary<int, int> LegionOf = new Dictionary<int, int>();
        public readonly Dictionary<int, int> LegionUserPoints = new Dictionary<int, int>();

        private int nextUserId = 1;
        private readonly Random random = new Random();

        public State(string dataDir)
        {
            JObject server = Read(dataDir, "server.json");
            ReviewVersion = (string)server["review_version"];
            ClientVersion = (string)server["client_version"];
            DatabaseVersion = (string)server["database_version"];
            AssetVersion = (int)server["asset_version"];
            MaintenanceMessage = (string)server["maintenance_message"];
            BanMessage = (string)server["ban_message"];
            foreach (string file in Directory.GetFiles(Path.Combine(dataDir, "masters"), "*.json"))
            {
                Masters[Path.GetFileNameWithoutExtension(file)] = JObject.Parse(File.ReadAllText(file));
            }
            NewUser = Read(dataDir, "new_user.json");
            Login = Read(dataDir, "login.json");
            Shop = Read(dataDir, "shop.json");
            Battles = Read(dataDir, "battles.json");
            PresentMasters = Read(dataDir, "presents.json");
            Schedule = Read(dataDir, "schedule.json");
            Quests = Read(dataDir, "quests.json");
            Events = Read(dataDir, "events.json");
            // Other players (data/helpers.json), among Users with their own ids but no device (no uuid): helpers, friends.
            foreach (JToken helper in Read(dataDir, "helpers.json")["helpers"])
            {
                User user = new User { Id = (int)helper["id"], Name = (string)helper["name"] };
                user.Status = (JObject)NewUser["status"].DeepClone();
                user.Status["exp"] = helper["exp"];
                user.Status["introduction_comment"] = helper["introduction_comment"];
                user.Status["friend_max_number"] = helper["friend_max_number"] ?? user.Status["friend_max_number"];
                user.Stone = (JObject)NewUser["stone"].DeepClone();
                user.Cards = (JArray)helper["cards"];
                user.Decks = (JArray)helper["decks"];
                user.EnhancedArmaments = (JArray)helper["enhanced_armaments"];
                user.LastLogin = Now.AddHours(-(int)helper["hours_since_login"]);
                Users[user.Id] = user;
                foreach (int friend in Ids(helper["friends"]))
                {
                    MakeFriends(user, Users[friend]);
                }
            }
            Gacha = Read(dataDir, "gacha.json");
            Raid = Read(dataDir, "raid.json");
            Legion = Read(dataDir, "legion.json");
        }

        private static JObject Read(string dataDir, string name)
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(dataDir, name)));
        }

        // A new player: a device's account, with the other players' friendships and requests its seed names.
        public User CreateUser(string name, string platformIdentifier)
        {
            User user = new User();
            user.Id = nextUserId++;
            user.Uuid = Guid.NewGuid().ToString();
            user.Name = name;
            user.PlatformIdentifier = platformIdentifier;
            user.TakeoverId = NewTakeoverId();
            user.LastLogin = Now;
            user.RegisterDatetime = user.LastLogin.ToString("yyyy-MM-dd HH:mm:ss");
            user.Status = (JObject)NewUser["status"].DeepClone();
            user.Stone = (JObject)NewUser["stone"].DeepClone();
            user.Cards = (JArray)NewUser["cards"].DeepClone();
            user.Items = (JArray)NewUser["items"].DeepClone();
            user.Decks = (JArray)NewUser["decks"].DeepClone();
            user.EnhancedArmaments = (JArray)NewUser["enhanced_armaments"].DeepClone();
            user.Missions = (JObject)NewUser["missions"].DeepClone();
            Users[user.Id] = user;
            ByUuid[user.Uuid] = user;
            foreach (int id in Ids(NewUser["friends"]))
            {
                MakeFriends(user, Users[id]);
            }
            foreach (JToken seed in NewUser["presents"])
            {
                JObject present = (JObject)seed.DeepClone();
                present["user_masters_id"] = user.Id;
                present["send_datetime"] = user.RegisterDatetime;
                present["receipt_flag"] = 0;
                user.Presents.Add(present);
            }
            user.FriendRequests.UnionWith(Ids(NewUser["friend_requests_sent"]));
            foreach (int id in Ids(NewUser["friend_requests_received"]))
            {
                Users[id].FriendRequests.Add(user.Id);
            }
            return user;
        }

        // The ids of existing users in a seed's list.
        private IEnumerable<int> Ids(JToken list)
        {
            return (list ?? new JArray()).Select(id => (int)id).Where(Users.ContainsKey).ToList();
        }

        public static void MakeFriends(User a, User b)
        {
            a.Friends.Add(b.Id);
            b.Friends.Add(a.Id);
            a.FriendRequests.Remove(b.Id);
            b.FriendRequests.Remove(a.Id);
        }

        public User FindByTakeoverId(string takeoverId)
        {
            return Users.Values.FirstOrDefault(u => u.TakeoverId == takeoverId);
        }

        // 8 characters, as the client's takeover screen expects.
        public string NewTakeoverId()
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            string id;
            do
            {
                char[] c = new char[8];
                for (int i = 0; i < c.Length; i++)
                {
                    c[i] = chars[random.Next(chars.Length)];
                }
                id = new string(c);
            }
            while (FindByTakeoverId(id) != null);
            return id;
        }

        public string NewNonce()
        {
            string nonce = Guid.NewGuid().ToString("N");
            Nonces.Add(nonce);
            return nonce;
        }

        // An interrupted battle that MISSION_GET_INTERRUPT reports until MISSION_CANCEL_INTERRPUT clears it.
        public void SetInterruptedMission(int userId, int missionMastersId, int waveNo = 1, string blob = "1")
        {
            JObject m = new JObject();
            m["mission_type_masters_id"] = 1;
            m["mission_masters_id"] = missionMastersId;
            m["current_wave_no"] = waveNo;
            m["return_information_blob"] = blob;
            m["mission_group_masters_id"] = 0;
            m["mission_term_masters_id"] = 0;
            Users[userId].InterruptedMission = m;
        }
    }

    public class User
    {
        public int Id;
        public string Uuid;
        public string Name;
        public string PlatformIdentifier;
        public string TakeoverId;
        public string TakeoverPassword = string.Empty;
        public bool Banned;
        public int TutorialStep;
        public string ClientVersion = string.Empty;
        public string AssetVersion = string.Empty;
        public string DatabaseVersion = string.Empty;
        public string RegisterDatetime;
        public JObject Status;
        public JObject Stone;
        public JArray Cards;
        public JArray Items;
        public JArray Decks;
        public JArray EnhancedArmaments;
        // Cleared missions: mission id to its three mission marks ([1, 0, 1]); a battle's clear adds one.
        public JObject Missions;
        // Scenarios seen (album): "<scenario type>_<scenario id>" to 1 while new, 0 once replayed from the album.
        public readonly JObject Album = new JObject();
        public readonly JArray Presents = new JArray();
        // The card album: each card master the user has had, and whether its details are still unseen (new).
        public readonly Dictionary<int, bool> AlbumCards = new Dictionary<int, bool>();
        // Each gacha's counts by gacha id, as user_gacha_restriction_managers holds them (and a box gacha's drawn prizes).
        public readonly Dictionary<int, JObject> GachaPlays = new Dictionary<int, JObject>();
        // How many of each exchange item (exchange_item_display_masters id) the user has taken.
        public readonly Dictionary<int, int> Exchanged = new Dictionary<int, int>();
        // What the user has paid for stones by month (yyyy-MM of the stand-in's clock).
        public readonly Dictionary<string, int> Purchased = new Dictionary<string, int>();
        // Login days: the count the login bonus reads, the last day (server date) and the streak.
        public int LoginCount;
        public int ContinuityCount;
        public string LastLoginDay = string.Empty;
        // The game day a comeback began (after an absence), whose comeback bonus runs on for its validity period.
        public string ComebackDay = string.Empty;
        public DateTime LastLogin;
        // Friends, and the players this one has asked to be friends (the asked see the request as received).
        public readonly HashSet<int> Friends = new HashSet<int>();
        public readonly HashSet<int> FriendRequests = new HashSet<int>();
        // The running battle (kept from its start to its result, so a battle cut off is offered again on login).
        public JObject InterruptedMission;
        // The points earned in each point event, by its id.
        public readonly Dictionary<int, int> EventPoints = new Dictionary<int, int>();
        public JObject RaidTemporary;
        public JObject LegionTemporary;

        // Stamina (AE) comes back one point every 300 seconds and battle stamina (BE) one every 600, up to their
        // maximums, counted from the status's previous_recovery_time(_battle_stamina) (Unix seconds), as the client's
        // UserStatusManager counts it; a full gauge keeps its time at now. Brings the stored values up to now.
        public void Recover(long now)
        {
            Recover("now_stamina", "max_stamina", "previous_recovery_time", 300, now);
            Recover("now_battle_stamina", "max_battle_stamina", "previous_recovery_time_battle_stamina", 600, now);
        }

        private void Recover(string nowKey, string maxKey, string timeKey, long interval, long now)
        {
            long since = Status[timeKey] != null ? (long)Status[timeKey] : now;
            int value = (int)Status[nowKey], max = (int)Status[maxKey];
            long count = Math.Max(0, (now - since) / interval);
            if (value + count >= max)
            {
                Status[nowKey] = Math.Max(value, max);
                Status[timeKey] = now;
                return;
            }
            Status[nowKey] = value + (int)count;
            Status[timeKey] = since + count * interval;
        }
    }
}
