// The network layer through the game's own code: APIManager and the loader queue against the game server
// stand-in on a free loopback port; sign-up of a new user and the card master read from the answers.
using System;
using System.Collections.Generic;
using AW_API_PostCreate;
using AW_MasterManager;
using QuavoVio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// In the shared collection, because these tests drive the same engine loop and environment
    /// variables as the others.
    /// </summary>
    [Collection("EngineLoop")]
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Each test instance runs its own server.
        /// </summary>
        private readonly GameServer.Server server = new GameServer.Server();

        public NetworkTests()
        {
            // Points the game's data at a directory unique to this instance, so saved data never
            // carries over between tests.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
            EngineLoop.Reset();
            // Port 0 lets the server pick a free port; Url is read only after Start, so it
            // includes that port.
            server.Start(0);
            Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
        }

        public void Dispose()
        {
            server.Stop();
            // Cleared so that later tests do not reach this stopped server.
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
        }

        [Fact]
        public void RegisterUserThenReadCardMaster()
        {
            UserLoginManager.Instance.RegisterUserReset();
            int result = 0;
            // RegisterUser is called every frame until it returns non-zero; 1 means registered.
            Assert.True(Frames.Until(() => (result = UserLoginManager.Instance.RegisterUser("Player")) != 0));
            Assert.Equal(1, result);
            // The new user's id is saved in PlayerPrefs, and the server must know that user.
            int userId = PlayerPrefs.GetInt("user_master_id");
            Assert.True(userId > 0);
            Assert.True(server.State.Users.ContainsKey(userId));

            APIManager.Instance.init();
            // CallStack only queues the request and returns its id; nothing is sent until CallRun.
            int id = APIManager.Instance.CallStack(APIDefine.API_IDS.MST_CARD, PostCreate.PostUserCommon(userId, UserLoginManager.Instance.UUid));
            APIManager.Instance.CallRun();
            Assert.True(Frames.Until(() => APIManager.Instance.isFinish()));
            // An error code of 0 for this request means it succeeded.
            Assert.Equal(0, APIManager.Instance.isErr(id));
            MasterManager.Instanse.initCardMasters(APIManager.Instance.getData(id));
            Assert.Equal("Vanguard", MasterManager.Instanse.CardMaster[1].name01);
        }
    }
}
