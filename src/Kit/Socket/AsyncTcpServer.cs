/*
 * Runs a TCP listener that accepts clients one after another. Each accepted TcpClient is kept with
 * its own receive buffer in a shared list and read in its own asynchronous loop. Accepts,
 * disconnects, received data and completed writes are not raised from the I/O callbacks. Instead
 * they are queued as SocketMessage objects in four lists, each guarded by its own lock. The
 * matching events fire only when the owner calls SyncEventHandler, on the caller's thread. The
 * Write overloads send to one end point, a set of end points, everyone except them, or all
 * clients, each through the same asynchronous send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Kit.Socket
{
    public class AsyncTcpServer
    {
        public enum Events
        {
            Accept,
            Disconnect,
            Boardcast,
            Recevied,
        }

        private TcpListener tcpListener;
        /// <summary>
        /// Clients are added on accept and removed on a zero-byte read, DisconnectClient or Stop.
        /// Those changes are made under a lock on the list itself.
        /// </summary>
        private List<Client> clients;

        public AsyncTcpServer(IPAddress _subnetmask, int _port, Encoding encoding = null) : this(new IPEndPoint(_subnetmask, _port), encoding)
        {
        }

        /// <summary>
        /// Queues filled by the callbacks and emptied by SyncEventHandler. Each one is locked on
        /// itself whenever it is touched.
        /// </summary>
        List<SocketMessage> DummyAccept = new List<SocketMessage>();
        List<SocketMessage> DummyDisconnect = new List<SocketMessage>();
        List<SocketMessage> DummyWritten = new List<SocketMessage>();
        List<SocketMessage> DummyReceived = new List<SocketMessage>();
        public AsyncTcpServer(IPEndPoint ep, Encoding encoding = null)
        {
            Encoding = encoding == null ? Encoding.UTF8 : encoding;
            this.tcpListener = new TcpListener(ep);
            this.clients = new List<Client>();
        }

        public event EventHandler<SocketMessage> Accept;
        public event EventHandler<SocketMessage> Disconnect;
        public event EventHandler<SocketMessage> Written;
        public event EventHandler<SocketMessage> Received;

        /// <summary>
        /// Reads the listener's local end point. subnetMask and port below are taken from it.
        /// </summary>
        public IPEndPoint selfEP
        {
            get
            {
                return tcpListener != null
                    && tcpListener.LocalEndpoint != null
                    ? tcpListener.LocalEndpoint as IPEndPoint : null;
            }
        }
        public IPAddress subnetMask { get { return selfEP.Address; } }
        public int port { get { return selfEP.Port; } }
        public Encoding Encoding { get; private set; }

        /// <summary>
        /// Lazily yields the TcpClient of each entry in the client list as the list stands when it
        /// is enumerated.
        /// </summary>
        public IEnumerable<TcpClient> TcpClients { get { foreach (var client in clients) yield return client.TcpClient; } }

        public void Start()
        {
            this.tcpListener.Start();
            this.tcpListener.BeginAcceptTcpClient(new AsyncCallback(AcceptTcpClientCallback), null);
        }

        public void Stop()
        {
            // The listener is stopped first, so the pending accept ends with
            // ObjectDisposedException and posts no further accept.
            this.tcpListener.Stop();

            lock (this.clients)
            {
                foreach (var client in this.TcpClients)
                {
                    client.Client.Disconnect(false);
                    client.Client.Close();
                    client.Close();
                }

                this.clients.Clear();
            }

        }

        /// <summary>
        /// Takes the new connection and gives it a buffer sized to its receive buffer. It then
        /// registers the client, queues an Accept message, starts the client's read loop and
        /// finally posts the next accept.
        /// </summary>
        private void AcceptTcpClientCallback(IAsyncResult result)
        {
            TcpClient tcpClient;
            try { tcpClient = this.tcpListener.EndAcceptTcpClient(result); }
            catch (ObjectDisposedException) { return; }    // the listener was stopped

            var buffer = new byte[tcpClient.ReceiveBufferSize];
            var client = new Client(tcpClient, buffer);
            lock (this.clients)
            {
                this.clients.Add(client);
            }

            // The Accept message carries the client's receive buffer, which nothing has been read
            // into yet.
            var socketMessage = new SocketMessage((IPEndPoint)client.TcpClient.Client.RemoteEndPoint
                , tcpClient
                , buffer
                , this.Encoding, Guid.NewGuid());

            lock (DummyAccept)
            {
                DummyAccept.Add(socketMessage);
            }
            client.NetworkStream.BeginRead(client.Buffer, 0, client.Buffer.Length, new AsyncCallback(ReadCallback), client);
            tcpListener.BeginAcceptTcpClient(new AsyncCallback(AcceptTcpClientCallback), null);
        }

        private void ReadCallback(IAsyncResult result)
        {
            var client = result.AsyncState as Client;
            if (client == null)
                return;

            NetworkStream networkStream;
            int bytesRead;
            try { networkStream = client.NetworkStream; bytesRead = networkStream.EndRead(result); }
            catch (ObjectDisposedException) { return; }    // the client was closed

            // Zero bytes means the peer closed. The client leaves the list, a Disconnect message
            // is queued, and no further read is posted for it.
            if (bytesRead == 0)
            {
                lock (this.clients)
                {
                    clients.Remove(client);
                    var socketMessage = new SocketMessage((IPEndPoint)client.TcpClient.Client.RemoteEndPoint
                        , client.TcpClient
                        , client.Buffer
                        , this.Encoding, Guid.NewGuid());

                    lock (DummyDisconnect)
                    {
                        DummyDisconnect.Add(socketMessage);
                    }
                    return;
                }
            }

            if (client.Buffer != null)
            {
                // Copies just the bytes read, so the queued message is not changed when the next
                // read refills the shared buffer. For example, 12 bytes read into an 8192-byte
                // buffer give a 12-byte array.
                var buffer = new byte[bytesRead];
                Buffer.BlockCopy(client.Buffer, 0, buffer, 0, bytesRead);
                var socketMessage = new SocketMessage(
                    client.TcpClient.Client.RemoteEndPoint as IPEndPoint
                    , client.TcpClient
                    , buffer
                   , this.Encoding, Guid.NewGuid());
                lock (DummyReceived)
                {
                    DummyReceived.Add(socketMessage);
                }
            }

            // Posts the next read into the same buffer straight away, while the queued message
            // waits for SyncEventHandler.
            networkStream.BeginRead(client.Buffer, 0, client.Buffer.Length, new AsyncCallback(ReadCallback), client);
        }

        /// <summary>
        /// Closes the client whose remote end point equals ep and removes it from the list,
        /// returning false if none matches. No Disconnect message is queued for it.
        /// </summary>
        public bool DisconnectClient(IPEndPoint ep)
        {
            var client = this.clients.Where(c => c.IPEndPoint.Equals(ep)).FirstOrDefault();
            if (client == null || !clients.Exists(c => c.Equals(client)))
                return false;

            lock (this.clients)
            {
                client.TcpClient.Client.Disconnect(false);
                client.TcpClient.Client.Close();
                client.TcpClient.Close();

                this.clients.Remove(client);

                return true;
            }
        }

        /// <summary>
        /// With _include true, sends only to the client whose remote end point equals _ep and
        /// returns false if there is none. With it false, sends to every other client and returns
        /// false only when there is no other client.
        /// </summary>
        public bool Write(IPEndPoint _ep, byte[] _bytes, bool _include = true)
        {
            if (_include)
            {
                var client = this.clients.Find(_obj => _ep.Equals((IPEndPoint)_obj.TcpClient.Client.RemoteEndPoint));
                if (client == null)
                    return false;
                Write(client.TcpClient, _bytes);
            }
            else if (!_include)
            {
                var notClients = this.clients.FindAll(c => !_ep.Equals((IPEndPoint)c.TcpClient.Client.RemoteEndPoint));
                
                if (notClients.Count == 0)
                    return false;

                notClients.ForEach(o => { this.Write(o.TcpClient, _bytes); });
            }
            return true;
        }

        public bool Write(IPEndPoint _ep, string data, bool _include = true)
        {
            return Write(_ep, this.Encoding.GetBytes(data), _include);
        }

        /// <summary>
        /// Splits the clients into those whose remote end point is in eps and the rest, then sends
        /// to one group chosen by include. It reports nothing when that group is empty.
        /// </summary>
        public void Write(IPEndPoint[] eps, byte[] bytes, bool include = true)
        {
            var targets = clients.FindAll(o => eps.Contains(o.IPEndPoint));
            var notTargets = clients.Except(targets).ToList();
            if (include)
            {
                foreach (var target in targets)
                {
                    Write(target.TcpClient, bytes);
                }
            }
            else
            {
                foreach (var notTarget in notTargets)
                {
                    if (clients.Contains(notTarget))
                    {
                        Write(notTarget.TcpClient, bytes);
                    }
                        
                }
            }
        }
        public void Write(IPEndPoint[] eps, string data, bool include = true)
        {
            Write(eps, this.Encoding.GetBytes(data), include);
        }
        public void Write(string data) { Write(this.Encoding.GetBytes(data)); }
        public void Write(byte[] bytes)
        {
            clients.ForEach(c => { Write(c.TcpClient, bytes); });
        }

        public void Write(TcpClient tcpClient, string data) { Write(tcpClient, this.Encoding.GetBytes(data)); }

        /// <summary>
        /// The message records the local end of the connection. It is queued for Written once the
        /// send completes.
        /// </summary>
        public void Write(TcpClient tcpClient, byte[] bytes)
        {
            var socketMessage = new SocketMessage((IPEndPoint)tcpClient.Client.LocalEndPoint, tcpClient, bytes, this.Encoding, Guid.NewGuid());
            tcpClient.GetStream().BeginWrite(bytes, 0, bytes.Length, new AsyncCallback(WriteCallback), socketMessage);
        }
        private void WriteCallback(IAsyncResult result)
        {
            var socketMessage = result.AsyncState as SocketMessage;
            socketMessage.tcpClient.GetStream().EndWrite(result);

            lock (DummyWritten)
            {
                DummyWritten.Add(socketMessage);
            }
        }

        public List<System.Net.IPEndPoint> GetClientsIP()
        {
            return clients.ConvertAll(o => o.IPEndPoint);
        }

        public bool IsClientIP(System.Net.IPEndPoint endPoint)
        {
            return clients.Exists(o => (o.IPEndPoint.Address.Equals(endPoint.Address) && o.IPEndPoint.Port.Equals(endPoint.Port)));
        }

        /// <summary>
        /// Delivers the queues in the fixed order Accept, Disconnect, Written, Received, clearing
        /// each afterwards. A handler's exception is swallowed so that later messages still go out.
        /// Each queue stays locked while its handlers run, so callbacks adding to that queue wait
        /// meanwhile.
        /// </summary>
        public void SyncEventHandler()
        {
            lock (DummyAccept)
            {
                foreach (var o in DummyAccept)
                {
                    try
                    {
                        if (Accept != null)
                            this.Accept(this, o);
                    }
                    catch
                    {

                    }
                
                }
                DummyAccept.Clear();
            }

            lock (DummyDisconnect)
            {
                foreach (var o in DummyDisconnect)
                {
                    try
                    {
                        if (Disconnect != null)
                            this.Disconnect(this, o);
                    }
                    catch
                    {

                    }
                
                }
                DummyDisconnect.Clear();
            }

            lock (DummyWritten)
            {
                foreach (var o in DummyWritten)
                {
                    try
                    {
                        if (Written != null)
                            this.Written(this, o);
                    }
                    catch
                    {

                    }
                
                }
                DummyWritten.Clear();
            }

            lock (DummyReceived)
            {
                foreach (var o in DummyReceived)
                {
                    try
                    {
                        if (Received != null)
                            this.Received(this, o);
                    }
                    catch
                    {

                    }
                
                }
                DummyReceived.Clear();
            }
        }


        /// <summary>
        /// Pairs an accepted TcpClient with the buffer its read loop reuses. The stream and the
        /// remote end point are read from the socket on every access.
        /// </summary>
        internal class Client
        {
            public Client(TcpClient tcpClient, byte[] buffer)
            {
                if (tcpClient == null)
                    throw new ArgumentNullException("tcpClient cannot be null.");

                if (buffer == null)
                    throw new ArgumentNullException("buffer cannot be null.");


                this.TcpClient = tcpClient;
                this.Buffer = buffer;
            }

            public TcpClient TcpClient { get; private set; }
            public byte[] Buffer { get; private set; }
            public NetworkStream NetworkStream { get { return this.TcpClient.GetStream(); } }
            public IPEndPoint IPEndPoint { get { return this.TcpClient.Client.RemoteEndPoint as IPEndPoint; } }
        }
    }
}
