using System;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace Start
{
    /// <summary>
    /// What the player does before the game's first frame: the game server stand-in in this process unless
    /// GAME_SERVER names another server, the scene builders registered, the RuntimeInitializeOnLoadMethod
    /// methods run and the first scene ("main"), or the scene named, loaded. The tests boot the game the same way.
    /// </summary>
    public static class Boot
    {
        public const string FirstScene = "main";

        public static GameServer.Server Server { get; private set; }

        public static void Run(string scene = FirstScene)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
            {
                Server = new GameServer.Server();
                Server.Start(0);
                Environment.SetEnvironmentVariable("GAME_SERVER", Server.Url);
            }
            Scenes.Register(FirstScene, MainScene.Build);
            StageScene.Register();
            TutorialScene.Register();
            Samples.Register();
            Prefabs.Register("GashaScene", GashaScene.Build);
            EngineLoop.RunInitializeOnLoadMethods(typeof(UIScene).Assembly);
            SceneManager.LoadScene(scene);
            EngineLoop.Frame();
        }

        public static void Stop()
        {
            if (Server != null)
            {
                Server.Stop();
                Server = null;
                Environment.SetEnvironmentVariable("GAME_SERVER", null);
            }
        }
    }
}
