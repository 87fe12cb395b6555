// The rules that the login and download jobs rest on, through the game's own code: the sign-up signature
// the server checks, the master cache kept until the server's database version moves on, and an event login
// bonus's day count (the client version comparison is in ClientVersionTests).
using System;
using System.Collections.Generic;
using System.IO;
using AW_MasterManager;
using AW_SaveLoadManager;
using SG.Util;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class LoginRulesTests
    {
        [Fact]
        public void SignUpSignatureIsTheOneTheServerChecks()
        {
            Dictionary<string, string> form = AW_API_PostCreate.PostCreate.PostUserCreate("Player", "0123abcd", "dev");
            Assert.Equal(GameServer.Api.Signature("0123abcd"), form["signature"]);
            Assert.NotEqual(GameServer.Api.Signature("0123abcd"), AW_API_PostCreate.PostCreate.PostUserCreate("Player", "0123abce", "dev")["signature"]);
        }

        private static Dictionary<string, object> DbVersion(string version)
        {
            return (Dictionary<string, object>)MiniJSON.Deserialize("{\"database_version_masters\":[{\"id\":1,\"data_type\":2,\"version\":\"" + version + "\"}]}");
        }

        [Fact]
        public void MasterCacheIsReadUntilTheServersDatabaseVersionIsNewer()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
            EngineLoop.Reset();
            MasterManager master = MasterManager.Instanse;
            master.isDbCheck = true;
            master.initVersion(DbVersion("20261201_1_0"));
            string cards = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameServerData", "masters", "MST_CARD.json"));
            SaveLoadManager.Save((Dictionary<string, object>)MiniJSON.Deserialize(cards), SaveLoadManager.saveList.MST_CARD);

            Assert.True(master.loadLocal(SaveLoadManager.saveList.MST_DBVERSION));
            master.checkDBVersion(DbVersion("20261201_1_0"));
            Assert.True(master.loadLocal(SaveLoadManager.saveList.MST_CARD));
            Assert.NotEmpty(master.CardMaster);

            master.checkDBVersion(DbVersion("20261201_1_1"));
            Assert.False(master.loadLocal(SaveLoadManager.saveList.MST_CARD));
            master.initVersion(DbVersion("20261201_1_1"));
        }

        [Fact]
        public void AnEventLoginBonusCountsTheGameDaysSinceItOpened()
        {
            // The game clock reads the server's Unix seconds nine hours on; the game day changes at 04:00.
            Action<DateTime> now = t => AW_GameTimeManager.GameTimeManager.Instance.SaverTime = (long)(t.AddHours(-9) - new DateTime(1970, 1, 1)).TotalSeconds;
            System.Reflection.MethodInfo count = typeof(AW_LoginBonusManager.LoginBonusManager).GetMethod("__ArrivalLoginCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            DateTime open = new DateTime(2026, 12, 1, 12, 0, 0);

            now(new DateTime(2026, 12, 2, 3, 0, 0));
            Assert.Equal(1, (int)count.Invoke(AW_LoginBonusManager.LoginBonusManager.Instance, new object[] { open }));
            // The next morning after 04:00, before the opening's noon, is the second day.
            now(new DateTime(2026, 12, 2, 8, 0, 0));
            Assert.Equal(2, (int)count.Invoke(AW_LoginBonusManager.LoginBonusManager.Instance, new object[] { open }));
        }
    }
}
