// The game server stand-in as a console program: listens on 127.0.0.1 at the port of its first argument, else of
// GAME_SERVER_PORT, else 5080, until Enter (with no input at all, until it is killed).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port = 5080;
            if (!string.IsNullOrEmpty(portText) && !int.TryParse(portText, out port))
            {
                Console.Error.WriteLine("usage: GameServer [port]");
                return 2;
            }
            Server server = new Server();
            server.Start(port);
            Console.WriteLine("[server] press Enter to stop");
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            server.Stop();
            return 0;
        }
    }
}
