/*
 * Keeps every open TCP listener, connected TCP client and UDP listener in lists that are created
 * in Awake, so Awake must run before any Open, Get or Close call. Opening an endpoint subscribes
 * this manager's handlers to its events, and closing it or a failed connect detaches them again.
 * Every handler formats one line and adds it to one of four rolling logs, which are trimmed to the
 * newest mLogLength entries. Update polls the connected clients each frame and closes any that
 * have stopped being Alive. The IMGUI draw methods read text fields and call the same open, close,
 * send and broadcast methods as game code would.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Linq;

namespace Kit.Socket
{
    /// <summary>
    /// One component holds all connection lists and logs. It derives from
    /// SingleTon&lt;SocketManager&gt;, and its lists stay null until Awake runs.
    /// </summary>
    public class SocketManager : SingleTon<SocketManager>
    {
        #region 成员 / 构造函式
        /// <summary>
        /// Server
        /// </summary>
        private const float PANEL_HEIGHT = 250.0f;
        private const float PANEL_WIDTH = 300.0f;
        private const float LOG_HEIGHT = 100.0f;
        /// <summary>
        /// Scroll positions for the TCP panel: 0 is the listener list, 1 the listener log, 2 the
        /// connection list and 3 the connection log. debugTcpGUI indexes all four.
        /// </summary>
        private Vector2[] tcpScroll = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
        /// <summary>
        /// Listeners opened by OpenTcpListener, looked up by port in CloseTcpListener and
        /// GetTcpListener. Awake assigns it.
        /// </summary>
        private List<AsyncTcpServer> serverTcpPort;
        /// <summary>
        /// Raw text of the listener port field. The panel buttons turn it into a number with
        /// Int32.Parse only when they are pressed.
        /// </summary>
        private string tcpPort = "1127";
        private string tcpBoardcast = "Boardcast Message.";
        /// <summary>
        /// Rolling log for listener accept, disconnect, write and receive events. It is cut to the
        /// newest mLogLength lines and replaced with a new list in Awake.
        /// </summary>
        private List<string> tcpServerLog = new List<string>();

        /// <summary>
        /// Client
        /// </summary>
        private List<AsyncTcpClient> clientTcpPort;
        private string tcpHost = "127.0.0.1";
        private string tcpSentPort = "1127";
        private string tcpSentMsg = "Outgoing Message.";
        private List<string> tcpClientLog = new List<string>();


        /// <summary>
        /// UDP scroll positions. debugUdpGUI uses index 0 for the listener list, 1 for the listener
        /// log and 3 for the send log.
        /// </summary>
        private Vector2[] udpScroll = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
        private List<AsyncUdpServer> serverUdpPort;
        private string udpPort = "1126";
        private List<string> udpServerLog = new List<string>();

        private List<AsyncUdpServer> clientUdpPort;
        private string udpHost = "127.0.0.1";
        private string udpSentPort = "1126";
        private string udpSentMsg = "Outgoing Message.";
        private string udpBoardcast = "Boardcast Message.";
        private List<string> udpClientLog = new List<string>();

        /// <summary>
        /// OpenTcpListener / OpenUdpListener listener type
        /// </summary>
        public IPAddress mListType = IPAddress.Any;

        /// <summary>
        /// When true, each log line is also written to the Unity console as well as to its rolling
        /// log.
        /// </summary>
        public bool mDebugMode = false;

        /// <summary>
        /// Upper bound on each rolling log. With 3, adding a fourth line gives Count 4, and
        /// RemoveRange(0, 1) drops the oldest line. With 0, every new line is removed at once. It
        /// must not be negative, because RemoveRange would then be asked for more lines than the
        /// list holds.
        /// </summary>
        public int mLogLength = 3;

        /// <summary>
        /// Raised by HandleSelfConnected with the client as sender and an empty EventArgs. By then
        /// the client is already in clientTcpPort.
        /// </summary>
        public event EventHandler HandleTcpClientConnected;

        /// <summary>
        /// Raised by HandleClientConnectFail with the client as sender, after all of this manager's
        /// handlers have been detached from it.
        /// </summary>
        public event EventHandler HandleTcpClientConnectFail;

        /// <summary>
        /// Picks the form of payloads in listener and UDP log lines. When true, message.bytes goes
        /// through Exchange.Bytes.ToHex; otherwise message.data is used. Client read and write
        /// lines always use message.data.
        /// </summary>
        bool visableHex = false;

        /// <summary>
        /// Does nothing; all lists are set up in Awake.
        /// </summary>
        public SocketManager()
        {
        }
        #endregion
        #region Tcp
        #region TCP Server

        /// <summary>
        /// 開啟
        /// </summary>
        /// <param name="address">等候連線的IP</param>
        /// <param name="port">本機port</param>
        /// <param name="encoding">編碼格式</param>
        /// <returns></returns>
        public bool OpenTcpListener(IPAddress address, int port, Encoding encoding = null)
        {
            // The address check only logs. Every branch falls through, so the listener is still
            // opened whatever address is given.
            if (address.Equals(IPAddress.Broadcast))
            {
                Debug.LogWarning("SocketManager : you shouldn't use Broadcast on a port listener.");
            }
            else if (address.Equals(IPAddress.Loopback) || address.Equals(IPAddress.IPv6Loopback))
            {
            }
            else if (address.Equals(IPAddress.IPv6Any) || address.Equals(IPAddress.Any))
            {
            }
            else if (address.Equals(IPAddress.IPv6None) || address.Equals(IPAddress.None))
            {
                Debug.LogWarning("SocketManager : target on nobody.");
            }
            else
            {
                Debug.LogWarning("SocketManager : OpenTcpListener IPAddress type invaild");
            }

            // Checks the machine's whole active TCP listener table, not just this manager's list.
            // A port held by another process is therefore refused too, with the same "already
            // listening" warning.
            if (!IsAvailableTcpPort(port))
            {
                Debug.LogWarning("SocketManager : OpenTcpListener [" + port + "] Fail, already listening.");
                return false;
            }

            try
            {
                // A null encoding becomes UTF8 before it is handed to the server.
                encoding = encoding == null ? Encoding.UTF8 : encoding;
                AsyncTcpServer tcpServer = new AsyncTcpServer(address, port, encoding);
                // Handlers are subscribed before Start, so events the server raises once it is
                // running reach the logs.
                tcpServer.Accept += HandleAsyncTcpServerAccept;
                tcpServer.Disconnect += HandleAsyncTcpServerDisconnect;
                tcpServer.Written += HandleAsyncTcpServerBoardcast;
                tcpServer.Received += HandleAsyncTcpServerReceived;
                tcpServer.Start();
                // Added to the list only after Start returns without throwing, so a failed start
                // leaves nothing behind for CloseTcpListener to find.
                serverTcpPort.Add(tcpServer);
                Debug.Log("SocketManager : OpenTcpListener Listening on port " + address.ToString() + ":" + port);
            }
            catch (Exception e)
            {
                // Any exception from construction or Start is logged in full and turned into a
                // false result.
                Debug.LogWarning("SocketManager : OpenTcpListener [" + port + "] Fail, unexpected error.\n" + e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取得 Port 是否被使用
        /// </summary>
        /// <param name="port">端口</param>
        /// <returns> true(是) false(被使用)</returns>
        public bool IsAvailableTcpPort(int port)
        {
            // Counts listener entries on this port for any local address. Example: if this manager
            // listens on 1127, the count is 1 and the result is false.
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Count(con => con.Port == port) == 0;
        }

        /// <summary>
        /// 關閉 Port
        /// </summary>
        /// <param name="port">端口</param>
        public void CloseTcpListener(int port)
        {
            // Finds the first listener whose port matches. With no match, only a log line is
            // written.
            if (serverTcpPort.Exists(con => con.port == port))
            {
                var con = serverTcpPort.First(_con => _con.port == port);
                // Handlers come off before Stop, so nothing the server raises from here on reaches
                // tcpServerLog.
                con.Accept -= HandleAsyncTcpServerAccept;
                con.Disconnect -= HandleAsyncTcpServerDisconnect;
                con.Written -= HandleAsyncTcpServerBoardcast;
                con.Received -= HandleAsyncTcpServerReceived;
                con.Stop();
                Debug.Log("SocketManager : TCP Port [" + port + "] closing.");
                serverTcpPort.Remove(con);
            }
            else
            {
                Debug.Log("SocketManager : TCP Port [" + port + "] not in use");
            }
        }

        /// <summary>
        /// Returns the first listener on that port, or null when none is open.
        /// </summary>
        public AsyncTcpServer GetTcpListener(int _port)
        {
            return serverTcpPort.Where(con => con.port.Equals(_port)).FirstOrDefault();
        }

        /// <summary>
        /// The sender must be an AsyncTcpServer and e a SocketMessage. Otherwise the casts throw
        /// InvalidCastException.
        /// </summary>
        private void HandleAsyncTcpServerAccept(object sender, EventArgs e)
        {
            SocketMessage message = (SocketMessage)e;
            AsyncTcpServer connection = (AsyncTcpServer)sender;
            string debugstr = string.Format("SocketManager : [{0}] Tcp[{1}] accept new client [{2}:{3}].", DateTime.Now, connection.port, message.address, message.port);
            tcpServerLog.Add(debugstr);
            // Keeps only the newest mLogLength lines. The same trim follows every log add in this
            // class.
            if (tcpServerLog.Count > mLogLength)
            {
                tcpServerLog.RemoveRange(0, tcpServerLog.Count - mLogLength);
            }
            if (mDebugMode)
            {
                Debug.Log(debugstr);
            }
        }

        private void HandleAsyncTcpServerDisconnect(object sender, EventArgs e)
        {
            SocketMessage message = (SocketMessage)e;
            AsyncTcpServer connection = (AsyncTcpServer)sender;
            string debugstr = string.Format("SocketManager : [{0}] Tcp[{1}] client disconnect from [{2}:{3}].", DateTime.Now, connection.port, message.address, message.port);
            tcpServerLog.Add(debugstr);
            if (tcpServerLog.Count > mLogLength)
            {
                tcpServerLog.RemoveRange(0, tcpServerLog.Count - mLogLength);
            }
            if (mDebugMode)
            {
                Debug.Log(debugstr);
            }
        }

        /// <summary>
        /// Handles the listener's Written event, so every write, such as the panel broadcast, is
        /// logged as a broadcast line.
        /// </summary>
        private void HandleAsyncTcpServerBoardcast(object sender, EventArgs e)
        {
            SocketMessage message = (SocketMessage)e;
            AsyncTcpServer connection = (AsyncTcpServer)sender;
            string debugstr = string.Format("SocketManager : [{0}] Tcp[{1}] boardcast data to [{2}:{3}].\n{4}", DateTime.Now, connection.port, message.address, message.port, visableHex ? Exchange.Bytes.ToHex(message.bytes) : message.data);
            tcpServerLog.Add(debugstr);
            if (tcpServerLog.Count > mLogLength)
            {
                tcpServerLog.RemoveRange(0, tcpServerLog.Count - mLogLength);
            }
            if (mDebugMode)
            {
                Debug.Log(debugstr);
            }
        }

        /// <summary>
        /// Logs incoming data along with the remote address and port carried in the SocketMessage.
        /// </summary>
        private void HandleAsyncTcpServerReceived(object sender, EventArgs e)
        {
            SocketMessage message = (SocketMessage)e;
            AsyncTcpServer connection = (AsyncTcpServer)sender;
            string debugstr = string.Format("SocketManager : [{0}] Tcp[{1}] received data from [{2}:{3}].\n{4}", DateTime.Now, connection.port, message.address, message.port, visableHex ? Exchange.Bytes.ToHex(message.bytes) : message.data);
            tcpServerLog.Add(debugstr);
            if (tcpServerLog.Count > mLogLength)
            {
                tcpServerLog.RemoveRange(0, tcpServerLog.Count - mLogLength);
            }
            if (mDebugMode)
            {
                Debug.Log(debugstr);
            }
        }
        #endregion
        #region TCP Client
        /// <summary>
        /// 開啟 TcpClient
        /// </summary>
        /// <param name="_address">對方IP</param>
        /// <param name="_port">對方Port</param>
        /// <returns>true(開啟成功) false(開啟失敗)</returns>
        public bool OpenTcpConnection(IPAddress _address, int _port)
        {
            // Returns false when a connected client already targets this address and port. Since
            // only connected clients are listed, the check sees a target only after its connect
            // has completed.
            if (GetTcpConnection(_address, _port) != null)
            {
                return false;
            }
            AsyncTcpClient tcpclient = new AsyncTcpClient(_address, _port, null, 4096);
            // ConnectException gets its own handler, which detaches everything. The DNS, receive
            // and write exceptions all share HandleClientException, which only logs.
            tcpclient.Connected += HandleSelfConnected;
            tcpclient.Disconnected += HandleClientDisconnected;
            tcpclient.Received += HandleClientRead;
            tcpclient.Written += HandleClientWrite;
            tcpclient.ConnectException += HandleClientConnectFail;
            tcpclient.DnsGetHostAddressesException += HandleClientException;
            tcpclient.ReceivedException += HandleClientException;
            tcpclient.WrittenException += HandleClientException;
            // True means the connect was started, not that it succeeded. The outcome arrives
            // through HandleTcpClientConnected or HandleTcpClientConnectFail.
            tcpclient.Connect();
            return true;
        }

        /// <summary>
        /// 關閉 TcpClient
        /// </summary>
        /// <param name="tcpClient">TcpClient</param>
        public void CloseTcpConnection(AsyncTcpClient tcpClient)
        {
            // A null client, or one not in clientTcpPort, only logs "Port not exist". This is the
            // path taken when the address overload finds no match.
            if (tcpClient != null && tcpClient != null && clientTcpPort.Exists(o => o == tcpClient))
            {
                // Takes the same lock as HandleSelfConnected and HandleNonExistConnection, so list
                // changes from these methods do not interleave.
                lock (clientTcpPort)
                {
                    Debug.Log(string.Format("SocketManager : Connection to [{0}:{1}] closing.", tcpClient.targetEP.Address, tcpClient.targetEP.Port));
                    AsyncTcpClient item = clientTcpPort.First(o => o.Equals(tcpClient));
                    // Disconnect runs while the handlers are still attached, so a Disconnected
                    // event raised during this call is still logged.
                    item.Disconnect();
                    item.Connected -= HandleSelfConnected;
                    item.Disconnected -= HandleClientDisconnected;
                    item.Received -= HandleClientRead;
                    item.Written -= HandleClientWrite;
                    item.ConnectException -= HandleClientConnectFail;
                    item.DnsGetHostAddressesException -= HandleClientException;
                    item.ReceivedException -= HandleClientException;
                    item.WrittenException -= HandleClientException;
                    clientTcpPort.Remove(item);
                }
            }
            else
            {
                Debug.Log("SocketManager : Port not exist");
            }
        }

        /// <summary>
        /// 關閉 TcpClient
        /// </summary>
        /// <param name="_address">遠端IP</param>
        /// <param name="_port">遠端Port</param>
        public void CloseTcpConnection(IPAddress _address, int _port)
        {
            IPEndPoint remote = new IPEndPoint(_address, _port);
            CloseTcpConnection(clientTcpPort.Where(o => o.targetEP.Equals(remote)).FirstOrDefault());
        }

        /// <summary>
        /// [TCP]取得連線
        /// </summary>
        /// <param name="address">多個可能IP</param>
        /// <param name="port">遠端Port</param>
        /// <returns>AsyncTcpClient</returns>
        public AsyncTcpClient GetTcpConnection(IPAddress[] address, int port)
        {
            // Returns the first connected client on this port whose target address equals any of
            // the given addresses. An empty array never matches and gives null.
            return clientTcpPort.Where(
                                         o =>
                                         {
                                             if (o.targetEP.Port.Equals(port))
                                             {
                                                 foreach (var ip in address)
                                                 {
                                                     if (o.targetEP.Address.Equals(ip))
                                                     {
                                                         return true;
                                                     }
                                                 }
                                             }
                                             return false;
                                         }
                                       ).FirstOrDefault();
        }
        /// <summary>
        /// [TCP]取得連線
        /// </summary>
        /// <param name="address">遠端IP</param>
        /// <param name="port">遠端Port</param>
        /// <returns>AsyncTcpClient</returns>
        public AsyncTcpClient GetTcpConnection(IPAddress address, int port)
        {
            // Wraps the single address so that both overloads share one matching rule.
            return GetTcpConnection(new IPAddress[] { address }, port);
        }

        /// <summary>
        /// 連線 : 已連上遠端
        /// </summary>
        /// <param name="sender">AsyncTcpClient</param>
        /// <param name="e">null</param>
        private void HandleSelfConnected(object sender, EventArgs e)
        {
            // The client counts as live only from this point. Until now it was not in
            // clientTcpPort.
            AsyncTcpClient tcpAsync = (AsyncTcpClient)sender;
            // Uses HostName when it is set; otherwise it uses the text form of addresses.
            string hostname = tcpAsync.HostName == null ? tcpAsync.addresses.ToString() : tcpAsync.HostName;
            lock (clientTcpPort)
            {
                clientTcpPort.Add(tcpAsync);
            }

            // Game listeners are told before the log line is written, so they see the client
            // already in the list.
            if (HandleTcpClientConnected != null)
            {
                HandleTcpClientConnected(tcpAsync, new EventArgs());
            }

            string debugstr = "SocketManager : [" + DateTime.Now + "] Tcp[" + tcpAsync.selfEP.Port + "]->[" + hostname + ":" + tcpAsync.targetEP.Port + "] connected.";
            tcpClientLog.Add(debugstr);
            if (tcpClientLog.Count > mLogLength)
            {
                tcpClientLog.RemoveRange(0, tcpClientLog.Count - mLogLength);
            }
            if (mDebugMode)
            {
                Debug.Log(debugstr);
            }
        }

        /// <summary>
        /// 連線 : 連線 Fail
        /// </summary>
        /// <param name="sender">AsyncTcpClient</param>
        /// <param name="e">null</param>
        private void HandleClientConnectFail(object sender, EventArgs e)
        {
            // The client was never added to clientTcpPort, so CloseTcpConnection cannot find it.
            // This handler therefore detaches all eight handlers itself.
            AsyncTcpClient tcpAsync = (AsyncTcpClient)sender;
            string hostname = tcpAsync.HostName == null ? tcpAsync.addresses.ToString() : tcpAsync.HostName;
            tcpAsync.Connected -= HandleSelfConnected;
            tcpAsync.Disconnected -= HandleClientDisconnected;
            tcpAsync.Received -= HandleClientRead;
            tcpAsync.Written -= HandleClientWrite;
            tcpAsync.ConnectException -= HandleClientConnectFail;
            tcpAsync.DnsGetHostAddressesException -= HandleClientException;
            tcpAsync.ReceivedException -= HandleClientException;
            tcpAsync.WrittenException -= HandleClientException;

            if (HandleTcpClientConnectFail != null)
            {
                HandleTcpClientConnectFail(tcpAsync, new EventArgs());
            }
            string debugstr = "SocketManager : [" + DateTime.Now + "] Tcp[" + tcpAsync.selfEP.Port + "]->[" + hostname + ":" + tcpAsync.targetEP.Port + "] fail to connect.";
            tcpClientLog.Add(debugstr);
            if (tcpClientLog.Count > mLogLength)
            {
                tcpClientLog.RemoveRange(0, tcpClientLog.Count - mLogLength);
            }
            if (mDebugMode)
            {
                Debug.Log(debugstr);
            }
        }

        /// <summary>
        /// 連線 : 連線 Disconnected
        /// </summary>
        /// <param name="sender">AsyncTcpClient</param>
        /// <param name="e">null</param>
        private void HandleClientDisconnected(object sender, EventArgs e)
        {
            // Disconnects are only logged here. Removal from the list happens in
            // CloseTcpConnection or through the Alive check in Update.
            DebugClientLog(sender as AsyncTcpClient, "Disconnect");
        }

        /// <summary>
        /// 連線 : Received
        /// </summary>
        /// <param name="sender">AsyncTcpClient</param>
        /// <param name="e">null</param>
        private void HandleClientRead(object sender, SocketMessage e)
        {
            // Received payloads are always logged as decoded text, whatever visableHex says.
            DebugClientLog(sender as AsyncTcpClient, "Readed: \n" + e.data);
        }

        /// <summary>
        /// 連線 : 連線 Write
        /// </summary>
        /// <param name="sender">AsyncTcpClient</param>
        /// <param name="e">null</param>
        private void HandleClientWrite(object sender, SocketMessage e)
        {
            DebugClientLog(sender as AsyncTcpClient, "Write: \n" + e.data);
        }

        /// <summary>
        /// 連線 : 連線 ExceptionEventArgs
        /// </summary>
        /// <param name="sender">AsyncTcpClient</param>
        /// <param name="e">ExceptionEventArgs GetType();</param>
        private void HandleClientException(object sender, ExceptionEventArgs e)
        {
            // Logs the text form of the exception arguments for the DNS, receive and write
            // failures.
            DebugClientLog(sender as AsyncTcpClient, "Error: \n" + e.ToString());
        }

        /// <summary>
        /// Shared formatter for client events. It puts the time, local port, host name or address,
        /// remote port and the given text into one line of tcpClientLog.
        /// </summary>
        private void DebugClientLog(AsyncTcpClient _self, string str, params object[] args)
        {
            string hostname = _self.HostName == null ? _self.addresses.ToString() : _self.HostName;
            string debugstr = string.Format("SocketManager :[{0}] Tcp[{1}]->[{2}:{3}] {4}", DateTime.Now, _self.selfEP.Port, hostname, _self.targetEP.Port, str);
            tcpClientLog.Add(debugstr);
            if (tcpClientLog.Count > mLogLength)
            {
                tcpClientLog.RemoveRange(0, tcpClientLog.Count - mLogLength);
            }
            if (mDebugMode)
            {
                Debug.Log(debugstr);
            }
        }
        #endregion
        #region TCP GUI
        private void debugTcpGUI()
        {
            // Any exception thrown while drawing is swallowed here, such as Int32.Parse on a
            // non-numeric port field. The rest of that frame's TCP panel is then not drawn.
            try
            {
                // Upper block for listeners: controls and the open-port list side by side, with
                // the listener log below them.
                GUILayout.BeginVertical(GUILayout.Height(350f), GUILayout.ExpandHeight(false));
                {
                    GUILayout.Box("TCP Server Mode :");
                    GUILayout.Space(10);
                    GUILayout.BeginHorizontal(GUILayout.MaxHeight(PANEL_HEIGHT));
                    {
                        GUILayout.BeginVertical(GUILayout.Width(PANEL_WIDTH));
                        {
                            DrawTcpServerPanel();
                        }
                        GUILayout.EndVertical();
                        GUILayout.Space(30);
                        tcpScroll[0] = GUILayout.BeginScrollView(tcpScroll[0], GUILayout.Width(200));
                        {
                            DrawTcpServerClientList();
                        }
                        GUILayout.EndScrollView();
                    }
                    GUILayout.EndHorizontal();
                    tcpScroll[1] = GUILayout.BeginScrollView(tcpScroll[1], GUILayout.Height(LOG_HEIGHT));
                    {
                        DrawDebugLog(tcpServerLog);
                    }
                    GUILayout.EndScrollView();
                }
                GUILayout.EndVertical();

                /*************************************************/
                GUILayout.BeginVertical(GUILayout.Height(350f), GUILayout.ExpandHeight(false));
                {
                    GUILayout.Box("TCP Client Mode :");
                    GUILayout.Space(10);

                    GUILayout.BeginHorizontal(GUILayout.MaxHeight(PANEL_HEIGHT));
                    {
                        GUILayout.BeginVertical(GUILayout.Width(PANEL_WIDTH));
                        {
                            DrawTcpClientPanel();
                        }
                        GUILayout.EndVertical();
                        GUILayout.Space(30);
                        tcpScroll[2] = GUILayout.BeginScrollView(tcpScroll[2], GUILayout.Width(200));
                        {
                            DrawTcpClientServerList();
                        }
                        GUILayout.EndScrollView();
                    }
                    GUILayout.EndHorizontal();

                    tcpScroll[3] = GUILayout.BeginScrollView(tcpScroll[3], GUILayout.Height(LOG_HEIGHT));
                    {
                        DrawDebugLog(tcpClientLog);
                    }
                    GUILayout.EndScrollView();
                }
                GUILayout.EndVertical();
            }
            catch
            {
            }
        }
        /// <summary>
        /// 畫出運行Log
        /// </summary>
        /// <param name="source"></param>
        private void DrawDebugLog(List<string> source)
        {
            // Walks backwards so the newest line is drawn first. Example: ["a", "b", "c"] draws c,
            // then b, then a.
            var len = source.Count;
            while (len-- > 0)
            {
                GUILayout.TextArea(source[len]);
            }
        }

        /// <summary>
        /// 畫出連線列表
        /// </summary>
        private void DrawTcpClientServerList()
        {
            // Each button copies its connection's target into the host and port fields, so the
            // panel's close and send buttons then act on that connection.
            GUILayout.Label("Active Port :");

            foreach (var item in clientTcpPort)
            {
                if (GUILayout.Button("Port : " + item.targetEP.Port))
                {
                    tcpHost = item.targetEP.Address.ToString();
                    tcpSentPort = item.targetEP.Port.ToString();
                }
            }
        }

        private void DrawTcpClientPanel()
        {
            // Fields are redrawn every frame, and the edited text is stored back so it persists
            // between frames.
            GUILayout.Label("Out going Address : ", GUILayout.ExpandWidth(false));
            tcpHost = GUILayout.TextField(tcpHost);

            GUILayout.Label("Out going port : ", GUILayout.ExpandWidth(false));
            tcpSentPort = GUILayout.TextField(tcpSentPort);

            if (GUILayout.Button("Open connection to server [" + tcpHost + ":" + tcpSentPort + "]"))
            {
                IPAddress ip;
                // Only literal IP text is accepted. Host names fail TryParse and log a warning.
                if (IPAddress.TryParse(tcpHost, out ip))
                {
                    // Int32.Parse throws on a non-numeric port, and debugTcpGUI swallows the
                    // exception. The bool result of OpenTcpConnection is ignored.
                    OpenTcpConnection(ip, Int32.Parse(tcpSentPort));
                }
                else
                {
                    Debug.LogWarning("SocketManager : ip resolve fail.");
                }
            }

            if (GUILayout.Button("Close connection from server [" + tcpHost + ":" + tcpSentPort + "]"))
            {
                IPAddress ip;
                if (IPAddress.TryParse(tcpHost, out ip))
                {
                    CloseTcpConnection(ip, Int32.Parse(tcpSentPort));
                }
                else
                {
                    Debug.LogWarning("SocketManager : ip resolve fail.");
                }
            }
            tcpSentMsg = GUILayout.TextField(tcpSentMsg);

            if (GUILayout.Button("Sent Message to server [" + tcpHost + ":" + tcpSentPort + "]"))
            {
                IPAddress ip;
                if (IPAddress.TryParse(tcpHost, out ip))
                {
                    // Sends only through an already connected client. If no connection matches,
                    // the press does nothing.
                    var client = GetTcpConnection(ip, Int32.Parse(tcpSentPort));
                    if (client != null)
                    {
                        client.Write(tcpSentMsg);
                    }
                }
                else
                {
                    Debug.LogWarning("SocketManager : ip resolve fail.");
                }
            }
        }

        /// <summary>
        /// 畫出連線列表
        /// </summary>
        private void DrawTcpServerClientList()
        {
            // Lists each listener as a button that copies its port into the port field, followed
            // by the client IPs returned by GetClientsIP.
            GUILayout.Label("Listening Port :");

            foreach (var item in serverTcpPort)
            {
                if (GUILayout.Button("Port : " + item.port))
                {
                    tcpPort = item.port.ToString();
                }
                foreach (var client in item.GetClientsIP())
                {
                    GUILayout.Label("IP(" + client.ToString() + ")");
                }
            }
        }

        private void DrawTcpServerPanel()
        {
            GUILayout.Label("Listen on port : ");
            tcpPort = GUILayout.TextField(tcpPort);

            if (GUILayout.Button("Start listening on port " + mListType))
            {
                // Listens on the address held in mListType and the port typed in the field.
                OpenTcpListener(mListType, Int32.Parse(tcpPort));
            }

            if (GUILayout.Button("Stop listen on port"))
            {
                CloseTcpListener(Int32.Parse(tcpPort));
            }
            tcpBoardcast = GUILayout.TextField(tcpBoardcast);

            if (GUILayout.Button("Try boardcast something on port"))
            {
                // Broadcasts the text through the listener on the typed port. Its Written events
                // are logged by HandleAsyncTcpServerBoardcast.
                var server = GetTcpListener(Int32.Parse(tcpPort));
                if (server != null)
                {
                    server.Write(tcpBoardcast);
                }
            }
        }
        #endregion
        #endregion
        #region Udp
        #region Udp Server
        /// <summary>
        /// 開啟 Port
        /// </summary>
        /// <param name="address">支援的類型.. IPAddress.Any</param>
        /// <param name="port">Port</param>
        /// <returns></returns>
        public bool OpenUdpListener(IPAddress address, int port, Encoding encoding = null)
        {
            // As in the TCP version, these branches only log, and the listener opens with whatever
            // address is given.
            if (address.Equals(IPAddress.Broadcast))
            {
                Debug.LogWarning("SocketManager : you shouldn't use Broadcast on a port listener.");
            }
            else if (address.Equals(IPAddress.Loopback) || address.Equals(IPAddress.IPv6Loopback))
            {
                Debug.Log("SocketManager : target on 'localhost'");
            }
            else if (address.Equals(IPAddress.IPv6Any) || address.Equals(IPAddress.Any))
            {
                Debug.Log("SocketManager : target on " + address.ToString());
            }
            else if (address.Equals(IPAddress.IPv6None) || address.Equals(IPAddress.None))
            {
                Debug.LogWarning("SocketManager : target on nobody.");
            }
            else
            {
                Debug.LogWarning("SocketManager : OpenTcpListener IPAddress type invail");
            }


            // Unlike the TCP version, duplicates are checked only against this manager's own UDP
            // listeners. Any other failure in the constructor or Start lands in the catch below.
            if (serverUdpPort.Exists(con => con.port == port))
            {
                Debug.LogWarning("SocketManager : OpenUdpListener [" + port + "] Fail, already listening.");
                return false;
            }
            try
            {
                encoding = encoding == null ? Encoding.UTF8 : encoding;
                AsyncUdpServer server = new AsyncUdpServer(address, port, encoding);
                server.Received += HandleAsyncUdpReceived;
                server.Written += HandleAsyncUdpSent;
                server.Start();
                serverUdpPort.Add(server);
                Debug.Log("SocketManager : OpenUdpListener Listening on port " + port);
            }
            catch (Exception)
            {
                // The exception itself is dropped. Only the port and a false result come back.
                Debug.LogWarning("SocketManager : OpenUdpListener [" + port + "] Fail");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 關閉 Port
        /// </summary>
        /// <param name="port">Port</param>
        public void CloseUdpListener(int port)
        {
            // Stop runs before the handlers are detached, which is the reverse of
            // CloseTcpListener. Events raised while stopping are still logged.
            var con = GetUdpListener(port);
            if (con != null)
            {
                con.Stop();
                con.Received -= HandleAsyncUdpReceived;
                con.Written -= HandleAsyncUdpSent;
                Debug.Log("SocketManager : UDP Port [" + port + "] closing.");
                serverUdpPort.Remove(con);
            }
            else
            {
                Debug.Log("SocketManager : UDP Port [" + port + "] not in use");
            }
        }

        /// <summary>
        /// Returns the first UDP listener on that port, or null.
        /// </summary>
        public AsyncUdpServer GetUdpListener(int _port)
        {
            return serverUdpPort.Where(con => con.port.Equals(_port)).FirstOrDefault();
        }
        #endregion
        #region Free Port
        /// <summary>
        /// 隨機開啟 Udp Port
        /// </summary>
        /// <returns>AsyncUdpServer</returns>
        public AsyncUdpServer OpenUdpFree(Encoding encoding = null)
        {
            // No port is given. The AsyncUdpServer(encoding) constructor decides it, and callers
            // read it from the returned server's port. There is no duplicate check. Because the
            // server joins serverUdpPort, CloseUdpListener(server.port) can close it later.
            encoding = encoding == null ? Encoding.UTF8 : encoding;
            AsyncUdpServer server = new AsyncUdpServer(encoding);
            server.Received += HandleAsyncUdpReceived;
            server.Written += HandleAsyncUdpSent;
            server.Start();
            serverUdpPort.Add(server);
            return server;
        }
        #endregion
        #region UDP Event
        /// <summary>
        /// Incoming datagrams go to udpServerLog, which is the log shown under the listener
        /// controls.
        /// </summary>
        private void HandleAsyncUdpReceived(object sender, EventArgs e)
        {
            SocketMessage message = (SocketMessage)e;
            AsyncUdpServer ListenerPort = (AsyncUdpServer)sender;
            string debugstr = string.Format("SocketManager : [{0}] Udp[{1}] received data from [{2}:{3}]\n{4}", DateTime.Now, ListenerPort.port, message.address, message.port, visableHex ? Exchange.Bytes.ToHex(message.bytes) : message.data);
            udpServerLog.Add(debugstr);
            if (udpServerLog.Count > mLogLength)
            {
                udpServerLog.RemoveRange(0, udpServerLog.Count - mLogLength);
            }
            if (mDebugMode)
            {
                Debug.Log(debugstr);
            }
        }

        /// <summary>
        /// Writes from listeners go to udpClientLog, so they appear in the send log block and not
        /// the listener log.
        /// </summary>
        private void HandleAsyncUdpSent(object sender, EventArgs e)
        {
            SocketMessage message = (SocketMessage)e;
            AsyncUdpServer ListenerPort = (AsyncUdpServer)sender;
            string debugstr = string.Format("SocketManager : [{0}] Udp[{1}] sent data to [{2}:{3}]\n{4}", DateTime.Now, ListenerPort.port, message.address, message.port, visableHex ? Exchange.Bytes.ToHex(message.bytes) : message.data);
            udpClientLog.Add(debugstr);
            if (udpClientLog.Count > mLogLength)
            {
                udpClientLog.RemoveRange(0, udpClientLog.Count - mLogLength);
            }
            if (mDebugMode)
            {
                Debug.Log(debugstr);
            }
        }
        #endregion

        #region UDP GUI
        /// <summary>
        /// This method has no try/catch, unlike debugTcpGUI, so a parse exception from
        /// DrawUdpServerPanel passes to its caller.
        /// </summary>
        private void debugUdpGUI()
        {
            GUILayout.BeginVertical(GUILayout.Height(350f), GUILayout.ExpandHeight(false));
            {
                GUILayout.Box("UDP Listener Mode :");
                GUILayout.Space(10);
                GUILayout.BeginHorizontal(GUILayout.MaxHeight(PANEL_HEIGHT));
                {
                    GUILayout.BeginVertical(GUILayout.Width(PANEL_WIDTH));
                    {
                        DrawUdpServerPanel();
                    }
                    GUILayout.EndVertical();
                    GUILayout.Space(30);
                    udpScroll[0] = GUILayout.BeginScrollView(udpScroll[0], GUILayout.Width(200));
                    {
                        DrawUdpServerClientList();
                    }
                    GUILayout.EndScrollView();
                }
                GUILayout.EndHorizontal();
                udpScroll[1] = GUILayout.BeginScrollView(udpScroll[1], GUILayout.MaxHeight(LOG_HEIGHT));
                {
                    DrawDebugLog(udpServerLog);
                }
                GUILayout.EndScrollView();
            }
            GUILayout.EndVertical();
            // Lower block: send and broadcast controls with the send log below them. There is no
            // side list and no heading box.
            GUILayout.BeginVertical(GUILayout.Height(350f), GUILayout.ExpandHeight(false));
            {
                GUILayout.Space(10);
                GUILayout.BeginHorizontal(GUILayout.MaxHeight(PANEL_HEIGHT));
                {

                    GUILayout.BeginVertical(GUILayout.Width(PANEL_WIDTH));
                    {
                        DrawUdpClientPanel();
                    }
                    GUILayout.EndVertical();
                }
                GUILayout.EndHorizontal();
                udpScroll[3] = GUILayout.BeginScrollView(udpScroll[3], GUILayout.MaxHeight(LOG_HEIGHT));
                {
                    DrawDebugLog(udpClientLog);
                }
                GUILayout.EndScrollView();
            }
            GUILayout.EndVertical();
        }

        private void DrawUdpClientPanel()
        {
            GUILayout.Label("Out going Address : ", GUILayout.ExpandWidth(false));
            udpHost = GUILayout.TextField(udpHost);

            GUILayout.Label("Out going port : ", GUILayout.ExpandWidth(false));
            udpSentPort = GUILayout.TextField(udpSentPort);
            GUILayout.Space(10);

            udpSentMsg = GUILayout.TextField(udpSentMsg);
            if (GUILayout.Button(string.Format("Sent Message to server [{0}:{1}]", udpHost, udpSentPort)))
            {
                IPAddress ip;
                int port;
                // The port is parsed before the address. Failure of either logs the same "ip
                // resolve fail" warning.
                if (Int32.TryParse(udpSentPort, out port) && IPAddress.TryParse(udpHost, out ip))
                {
                    // Uses the static SocketWrite with an endpoint built from the fields, so no
                    // listener has to be open to send.
                    AsyncUdpServer.SocketWrite(new IPEndPoint(ip, port), udpSentMsg);
                }
                else
                {
                    Debug.LogWarning("SocketManager : ip resolve fail.");
                }
            }
            GUILayout.Space(10);

            udpBoardcast = GUILayout.TextField(udpBoardcast);
            if (GUILayout.Button("boardcast on port", GUILayout.ExpandWidth(false)))
            {
                int port;
                if (Int32.TryParse(udpSentPort, out port))
                {
                    // Broadcasts to the port in the send port field, not the listener port field.
                    AsyncUdpServer.SocketBoardcast(port, udpBoardcast);
                }
                else
                {
                    Debug.LogWarning("SocketManager : port must be an integer.");
                }
            }
        }

        /// <summary>
        /// Buttons copy a listener's port into the listener port field so that Stop acts on it.
        /// </summary>
        private void DrawUdpServerClientList()
        {
            GUILayout.Label("Listening Port :");

            foreach (var item in serverUdpPort)
            {
                if (GUILayout.Button("Port : " + item.port))
                {
                    udpPort = item.port.ToString();
                }
            }
        }

        private void DrawUdpServerPanel()
        {
            GUILayout.Label("Listen on port : ", GUILayout.ExpandWidth(false));
            udpPort = GUILayout.TextField(udpPort);
            if (GUILayout.Button("Start listening on port " + mListType))
            {
                // Passes UTF8 explicitly, which is also the default OpenUdpListener would pick for
                // null.
                OpenUdpListener(mListType, Int32.Parse(udpPort), Encoding.UTF8);
            }
            if (GUILayout.Button("Stop listen on port"))
            {
                CloseUdpListener(Int32.Parse(udpPort));
            }
        }
        #endregion
        #endregion

        #region Main
        /// <summary>
        /// Awake
        /// </summary>
        public override void Awake()
        {
            // base.Awake runs first. Setting runInBackground keeps Update, and with it the
            // dead-client scan, running while the app is out of focus.
            base.Awake();
            Application.runInBackground = true;
            // Every list used by the open, close and lookup methods is created here. Until then
            // those methods meet null lists.
            clientTcpPort = new List<AsyncTcpClient>();

            serverTcpPort = new List<AsyncTcpServer>();

            serverUdpPort = new List<AsyncUdpServer>();

            // Log lists are replaced, so any lines added before Awake are dropped.
            tcpServerLog = new List<string>();
            tcpClientLog = new List<string>();

            udpServerLog = new List<string>();
            udpClientLog = new List<string>();

        }

        void Update()
        {
            // Runs each frame: first the check for clients that are no longer Alive, then the two
            // sync steps.
            HandleNonExistConnection();
            HandleServerTcpSync();
            HandleServerUdpSync();
        }

        private void HandleServerUdpSync()
        {

        }

        private void HandleServerTcpSync()
        {
            // A listener keeps what its socket threads saw until it is handed on here, on the frame.
            serverTcpPort.ForEach(server => server.SyncEventHandler());
        }

        private void HandleNonExistConnection()
        {
            try
            {
                // Holds the list lock during the scan. CloseTcpConnection takes the same lock
                // again, which the same thread may do because C# lock is reentrant.
                lock (clientTcpPort)
                {
                    foreach (var item in clientTcpPort.ToList())
                    {
                        // Null entries are removed with only a warning. Clients that are no longer
                        // Alive go through CloseTcpConnection, which disconnects them, detaches
                        // the handlers and removes them.
                        if (item == null)
                        {
                            Debug.LogWarning("CloseTcpConnection : Fail, connection lose before it close.");
                            clientTcpPort.Remove(item);
                        }
                        else if (item != null && !item.Alive)
                        {
                            CloseTcpConnection(item);
                        }
                    }
                }
            }
            catch
            {
                // Any exception from the scan is caught and logged, and the scan runs again on the
                // next Update.
                Debug.LogWarning("Handle non-exist connection fail. retry");
            }
        }
        #endregion
    }
}
