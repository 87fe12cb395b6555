// The socket kit, which nothing in the game starts, used as README's example uses it: a SocketManager's TCP
// listener and connection on 127.0.0.1 send a message each way, and so do two of its UDP ends; a client made by host
// name reaches the listener too.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Kit.Socket;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// No engine boot is started here, so there is no Dispose; the test closes its own sockets at
    /// the end.
    /// </summary>
    [Collection("EngineLoop")]
    public class SocketTests
    {
        [Fact]
        public void MessagesGoEachWayOverTcpAndUdp()
        {
            EngineLoop.Reset();
            var heard = new List<string>();
            var sockets = new GameObject("Sockets").AddComponent<SocketManager>();
            int port = FreePort();
            Assert.True(sockets.OpenTcpListener(IPAddress.Loopback, port));
            // A second listener on a port already open is refused.
            Assert.False(sockets.OpenTcpListener(IPAddress.Loopback, port));
            AsyncTcpServer server = sockets.GetTcpListener(port);
            // Every handler and the wait take the lock on heard, so no two of them touch the list
            // at once; the server answers each message to the client that sent it.
            server.Received += (s, m) => { lock (heard) heard.Add("server: " + m.data); server.Write(m.tcpClient, "pong"); };
            // Fires for the connection opened by OpenTcpConnection, which sends ping once
            // connected.
            sockets.HandleTcpClientConnected += (s, e) =>
            {
                var client = (AsyncTcpClient)s;
                client.Received += (c, m) => { lock (heard) heard.Add("client: " + m.data); };
                client.Write("ping");
            };
            Assert.True(sockets.OpenTcpConnection(IPAddress.Loopback, port));
            // This client is made from a host name string rather than an IPAddress and only sends;
            // its message is heard by the server.
            var byName = new AsyncTcpClient("127.0.0.1", port);
            byName.Connected += (s, m) => byName.Write("by name");
            byName.Connect();

            int udpPort = FreePort();
            Assert.True(sockets.OpenUdpListener(IPAddress.Loopback, udpPort));
            Assert.False(sockets.OpenUdpListener(IPAddress.Loopback, udpPort));
            AsyncUdpServer listener = sockets.GetUdpListener(udpPort), end = sockets.OpenUdpFree();
            // The reply goes back to the sender's port on loopback, the free end opened by
            // OpenUdpFree.
            listener.Received += (s, m) => { lock (heard) heard.Add("listener: " + m.data); listener.Write(new IPEndPoint(IPAddress.Loopback, m.port), "pong"); };
            end.Received += (s, m) => { lock (heard) heard.Add("end: " + m.data); };
            end.Write(new IPEndPoint(IPAddress.Loopback, udpPort), "ping");

            // Five messages are expected: ping and pong over TCP, the by-name message, and ping
            // and pong over UDP.
            Assert.True(Frames.Until(() => { lock (heard) return heard.Count == 5; }, 10), string.Join(", ", heard));
            // Sorted before comparing because the messages arrive in no fixed order.
            Assert.Equal(new[] { "client: pong", "end: pong", "listener: ping", "server: by name", "server: ping" }, heard.ToArray().OrderBy(h => h));
            sockets.CloseTcpConnection(IPAddress.Loopback, port);
            sockets.CloseTcpListener(port);
            // Closing a listener removes it, so looking it up again gives null.
            Assert.Null(sockets.GetTcpListener(port));
            sockets.CloseUdpListener(udpPort);
            // The free end is closed by the port it was given.
            sockets.CloseUdpListener(end.port);
        }

        /// <summary>
        /// Binding to port 0 lets the system choose an unused port, which is read and then released
        /// for the test to open.
        /// </summary>
        private static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
