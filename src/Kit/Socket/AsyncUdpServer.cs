/*
 * Wraps a bound UdpClient as a datagram end point. Start posts a receive, and each completion
 * raises Received with the sender and the bytes, then posts the next receive. Write and Boardcast
 * send asynchronously and raise Written from the completion. Broadcast is switched on just for a
 * broadcast send and off again when any send completes. Events fire on the callback thread. The
 * static helpers send one datagram each from a new UdpClient, and SeekIP resolves a host name and
 * hands the addresses to a callback.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Kit.Socket
{
    public class AsyncUdpServer
    {
		private UdpClient udpClient;
		/// <summary>
		/// Recreated on each SeekIP call and set once a successful lookup's callback has run.
		/// </summary>
		private ManualResetEvent dnsGetHostAddressesResetEvent;

		public AsyncUdpServer(IPAddress ipMask, int port, Encoding encoding = null) : this(new IPEndPoint(ipMask, port), encoding)
		{
		}
		/// <summary>
		/// Any address with port 0. It is the starting value for a receive's sender and the end
		/// point recorded on broadcast messages.
		/// </summary>
		private IPEndPoint unknownEP = new IPEndPoint(IPAddress.Any, 0);
		public AsyncUdpServer(IPEndPoint localEP, Encoding encoding = null)
		{
			this.udpClient = new UdpClient(localEP);
			this.Encoding = encoding == null ? Encoding.UTF8 : encoding;
		}

		public AsyncUdpServer(Encoding encoding = null)
		{
			// Port 0 lets the system choose a free local port, which port reads back.
			this.udpClient = new UdpClient(0);
			this.Encoding = encoding == null ? Encoding.UTF8 : encoding;
		}

        public event EventHandler<SocketMessage> Received;
		public event EventHandler<SocketMessage> Written;
		public event EventHandler<ExceptionEventArgs> DnsGetHostAddressesException;

		public IPEndPoint selfEP { get
            {
                return udpClient == null ? null : udpClient.Client.LocalEndPoint as IPEndPoint;
            }
        }
        public int port { get
            {
                return selfEP == null ? -1 : selfEP.Port;
            }
        }
        public Encoding Encoding { get; private set; }

        // 寻找主机国际协议地址
        public void SeekIP(string hostName, Action<IPAddress[]> callback)
        {
            dnsGetHostAddressesResetEvent = new ManualResetEvent(false);
            // The callback travels as the async state and is called with the resolved addresses on
            // the DNS completion thread.
            Dns.BeginGetHostAddresses(hostName, new AsyncCallback(DnsGetHostAddressesCallback), callback);
        }

        private void DnsGetHostAddressesCallback(IAsyncResult asyncResult)
        {
            try
            {
                var addresses = Dns.EndGetHostAddresses(asyncResult);
                if (asyncResult.AsyncState != null)
                {
                    var callback = asyncResult.AsyncState as Action<IPAddress[]>;
                    if (callback != null) callback(addresses);
                }

                dnsGetHostAddressesResetEvent.Set();
            }
            catch (Exception ex)
            {
				// A failed lookup raises DnsGetHostAddressesException and leaves the reset event
				// unset.
				if (DnsGetHostAddressesException != null)
					DnsGetHostAddressesException(this, new ExceptionEventArgs(ex));
			}
        }

        public void Start()
        {
            udpClient.BeginReceive(new AsyncCallback(ReadCallback), udpClient);
        }

        public void Stop()
        {
            udpClient.Close();
        }

        private void ReadCallback(IAsyncResult result)
        {
            var localUdpClient = (UdpClient)result.AsyncState;
            // EndReceive replaces this with the datagram's actual sender through its ref
            // parameter. unknownEP itself is left unchanged.
            var epSender = this.unknownEP;

            byte[] bytes;
            try { bytes = udpClient.EndReceive(result, ref epSender); }
            catch (ObjectDisposedException) { return; }    // the end was closed,
            catch (SocketException e) when (e.SocketErrorCode == SocketError.Interrupted) { return; }    // or closed as it read

            var socketMessage = new SocketMessage(epSender, localUdpClient, bytes, this.Encoding, Guid.NewGuid());

			// Received runs before the next receive is posted, so datagrams wait in the socket
			// while a handler runs.
			if (this.Received != null)
				this.Received(this, socketMessage);

			udpClient.BeginReceive(new AsyncCallback(ReadCallback), localUdpClient);
        }

		public void Write(IPEndPoint ipEndPoint, string data) { this.Write(ipEndPoint, this.Encoding.GetBytes(data)); }
		public void Write(IPEndPoint ipEndPoint, byte[] bytes)
		{
			var socketMessage = new SocketMessage(this.selfEP, udpClient, bytes, this.Encoding, Guid.NewGuid());
			udpClient.BeginSend(bytes, bytes.Length, ipEndPoint, new AsyncCallback(WriteCallback), socketMessage);
		}

		public void Boardcast(int port, string data) { this.Boardcast(port, this.Encoding.GetBytes(data)); }
		public void Boardcast(int port, byte[] bytes)
		{
			var socketMessage = new SocketMessage(unknownEP, udpClient, bytes, this.Encoding, Guid.NewGuid());

			// The socket must allow broadcast before it sends to the broadcast address.
			// WriteCallback switches it off again.
			udpClient.EnableBroadcast = true;
			udpClient.BeginSend(bytes, bytes.Length, new IPEndPoint(IPAddress.Broadcast /* send to all because it's UDP broadcaster */, port), new AsyncCallback(WriteCallback), socketMessage);
		}

		private void WriteCallback(IAsyncResult result)
        {
			// Written is raised first; then the send is ended and broadcast switched off, for
			// every kind of send.
			var eventHandler = this.Written;
			if (eventHandler != null)
				eventHandler(this, result.AsyncState as SocketMessage);

            udpClient.EndSend(result);
            udpClient.EnableBroadcast = false;
        }

		public void SyncEventHandler()
		{
		}


        public static void SocketWrite(IPEndPoint ipEndPoint, string data, Encoding encoding = null)
        {
            var _encoding = encoding == null ? Encoding.UTF8 : encoding;
            SocketWrite(ipEndPoint, _encoding.GetBytes(data), _encoding);
        }
        public static void SocketWrite(IPEndPoint ipEndPoint, byte[] bytes, Encoding encoding = null)
        {
            // Each call sends from a new UdpClient, which the system binds to a free local port
            // for the send.
            var client = new UdpClient();
            client.BeginSend(bytes, bytes.Length, ipEndPoint, new AsyncCallback(result =>
            {
                client.EndSend(result);
            }), null);
        }
        public static void SocketBoardcast(int port, string data, Encoding encoding = null)
        {
            var _encoding = encoding == null ? Encoding.UTF8 : encoding;
            SocketBoardcast(port, _encoding.GetBytes(data), _encoding);
        }
        public static void SocketBoardcast(int port, byte[] bytes, Encoding encoding = null)
        {
            var client = new UdpClient();
            client.EnableBroadcast = true;
            client.BeginSend(bytes, bytes.Length, new IPEndPoint(IPAddress.Broadcast, port), new AsyncCallback(result =>
            {
                client.EndSend(result);
            }), null);
        }
    }
}
