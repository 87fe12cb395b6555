/*
 * Wraps one TcpClient as an event-driven client. A constructor fixes the target end point,
 * resolving a host name in the background when it is given one. Connect starts an asynchronous
 * connect, and its completion either retries or raises Connected and starts a read loop. Each read
 * raises Received with a copy of the bytes and posts the next read into the same buffer, until a
 * zero-byte read or an error calls Disconnect. Every event is raised directly inside a completion
 * callback, and SyncEventHandler has an empty body.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Kit.Socket
{
	public class AsyncTcpClient
    {
		private const int DefaultClientReadBufferLength = 4096;

		private int clientReadBufferLength;
		private readonly TcpClient tcpClient;
		/// <summary>
		/// Created only by the host-name constructor. Connect blocks on it until the DNS lookup has
		/// finished, whether the lookup succeeded or failed.
		/// </summary>
		private readonly ManualResetEvent dnsGetHostAddressesResetEvent;
		/// <summary>
		/// Counts connect failures. With the default 3, the first attempt and two retries are made,
		/// and the third failure raises ConnectException.
		/// </summary>
		public int MaxRetriesLimit = 3;
		private int retries;
        /// <summary>
        /// Set once a connect completes. Until then Alive reports true.
        /// </summary>
        private bool inited = false;
		public event EventHandler<SocketMessage> Connected;
		public event EventHandler<SocketMessage> Disconnected;
		public event EventHandler<SocketMessage> Received;
		public event EventHandler<SocketMessage> Written;
		public event EventHandler<ExceptionEventArgs> ConnectException;
		public event EventHandler<ExceptionEventArgs> ReceivedException;
		public event EventHandler<ExceptionEventArgs> WrittenException;
		public event EventHandler<ExceptionEventArgs> DnsGetHostAddressesException;

		public string HostName { get; private set; }
		public IPAddress[] addresses { get; private set; }
		public IPEndPoint targetEP { get; private set; }
		public IPEndPoint selfEP { get; private set; }
		public Encoding encoding { get; private set; }


		public AsyncTcpClient(IPAddress address, int port, Encoding encoding = null, int clientReadBufferLength = DefaultClientReadBufferLength)
		{
			tcpClient = new TcpClient();
			HostName = address.ToString();
			addresses = new IPAddress[] { address };
			targetEP = new IPEndPoint(address, port);
			selfEP = new IPEndPoint(IPAddress.Loopback, 0);
			this.encoding = encoding == null ? Encoding.UTF8 : encoding;
			this.clientReadBufferLength = clientReadBufferLength;
		}

		public AsyncTcpClient(IPAddress[] addresses, int port, Encoding encoding = null, int clientReadBufferLength = DefaultClientReadBufferLength)
		{
			tcpClient = new TcpClient();
			HostName = string.Empty;
			this.addresses = addresses;
			// The first address becomes the connect target, and an empty array throws here. The
			// whole array is used only when a failed connect is retried.
			targetEP = new IPEndPoint(addresses[0], port);
			selfEP = new IPEndPoint(IPAddress.Loopback, 0);
			this.encoding = encoding == null ? Encoding.UTF8 : encoding;
			this.clientReadBufferLength = clientReadBufferLength;
		}

		public AsyncTcpClient(string hostNameOrAddress, int port, Encoding encoding = null, int clientReadBufferLength = DefaultClientReadBufferLength)
		{
			tcpClient = new TcpClient();
			HostName = hostNameOrAddress;
			// The port is kept, but the address stays Any until DnsGetHostAddressesCallback
			// replaces it with the first resolved address.
			targetEP = new IPEndPoint(IPAddress.Any, port);
			selfEP = new IPEndPoint(IPAddress.Loopback, 0);
			this.encoding = encoding == null ? Encoding.UTF8 : encoding;
			this.clientReadBufferLength = clientReadBufferLength;
			dnsGetHostAddressesResetEvent = new ManualResetEvent(false);
			Dns.BeginGetHostAddresses(hostNameOrAddress, new AsyncCallback(DnsGetHostAddressesCallback), null);
		}

		private void DnsGetHostAddressesCallback(IAsyncResult result)
		{
			try
			{
				addresses = Dns.EndGetHostAddresses(result);
				targetEP = new IPEndPoint(addresses[0], targetEP.Port);
			}
			catch (Exception ex)
			{
				if (DnsGetHostAddressesException != null)
					DnsGetHostAddressesException(this, new ExceptionEventArgs(ex));
			}
			finally
			{
				// Set in finally so that a failed lookup also releases a waiting Connect.
				dnsGetHostAddressesResetEvent.Set();
			}
		}

        /// <summary>
        /// Before any connect has completed this reports true. After that it uses Connected or,
        /// failing that, a 20-microsecond read poll; a socket that is readable with no bytes
        /// available means the peer closed.
        /// </summary>
        public bool Alive
        {
            get
            {
                if(inited == false)
                {
                    return true;
                }

                if (tcpClient == null)
                {
                    return false;
                }

                if (tcpClient.Connected)
                {
                    return true;
                }

                try
                {
                    if (tcpClient.Client.Poll(20, SelectMode.SelectRead) && (tcpClient.Client.Available == 0))
                    {
                        /* 连接断开 */
                        return false;
                    }
                }
                catch (SocketException err)
                {
                    //也许是个Bug？如果是这个错误继续
                    if (err.NativeErrorCode != 10035)
                    {
                        // Any socket error other than native code 10035 counts as disconnected.
                        // That one code falls through to the alive result.
                        return false;
                    }
                }
                catch
                {
                    /* 判断出现问题 连接断开 */
                    return false;
                }
                /* 正常连接 */
                return true;
            }
        }

        public void Connect()
		{
			if (!tcpClient.Connected)
			{
				if (dnsGetHostAddressesResetEvent != null)
					dnsGetHostAddressesResetEvent.WaitOne();

				retries = 0;
				tcpClient.BeginConnect(targetEP.Address, targetEP.Port, new AsyncCallback(ClientConnectCallback), null);
				// Under Mono the socket is bound only once the connect is made; until then the own end stays as it was.
				selfEP = this.tcpClient.Client.LocalEndPoint as IPEndPoint ?? selfEP;
            }
		}

		public void Disconnect()
		{
			if (tcpClient != null && tcpClient.Connected)
			{
				// Built before closing so that the remote end point is read while the socket is
				// still open. It carries no payload.
				var socketMessage = new SocketMessage(
				  this.tcpClient.Client.RemoteEndPoint as IPEndPoint
				  , this.tcpClient
				  , string.Empty
				  , encoding
				  , Guid.NewGuid());

                if (tcpClient != null)
                {
                    tcpClient.GetStream().Close();
                }
                tcpClient.Close();

				if (Disconnected != null)
					Disconnected(this, socketMessage);
			}
			else if (tcpClient != null)
			{
				tcpClient.Close();
			}
		}

		/// <summary>
		/// On success it records the bound local end point, marks the client initialised, raises
		/// Connected and posts the first read. On failure it retries or raises ConnectException,
		/// and starts no read.
		/// </summary>
		private void ClientConnectCallback(IAsyncResult asyncResult)
		{
			try
			{
				tcpClient.EndConnect(asyncResult);
				selfEP = this.tcpClient.Client.LocalEndPoint as IPEndPoint;
                inited = true;
				var socketMessage = new SocketMessage(
				  this.tcpClient.Client.RemoteEndPoint as IPEndPoint
				  , this.tcpClient
				  , string.Empty
				  , encoding
				  , Guid.NewGuid());

				if (Connected != null)
					Connected(this, socketMessage);
			}
			catch (Exception ex)
			{
				retries++;
                if (retries < MaxRetriesLimit)
                {
                    // Retries use the BeginConnect overload that takes the whole address array,
                    // not just targetEP's address.
                    tcpClient.BeginConnect(addresses, targetEP.Port, new AsyncCallback(ClientConnectCallback), null);
                }
                else
                {
					if (ConnectException != null)
						ConnectException(this, new ExceptionEventArgs(ex));
                }
				return;
			}

			try
			{
				// One buffer serves the whole connection. It is passed as state so that each
				// ClientReadCallback can copy from it and reuse it.
				var buffer = new byte[clientReadBufferLength];
				this.tcpClient.GetStream().BeginRead(buffer, 0, buffer.Length, new AsyncCallback(ClientReadCallback), buffer);
			}
			catch (Exception ex)
			{
				if (ReceivedException != null)
					ReceivedException(this, new ExceptionEventArgs(ex));
			}
		}

		public Guid Write(string data)
		{
			var buffer = encoding.GetBytes(data);
			return this.Write(buffer);
		}

		public Guid Write(byte[] buffer)
		{
			// The returned id equals the Guid on the SocketMessage later passed to Written, which
			// lets a caller pair sends with completions.
			var guid = Guid.NewGuid();
			var networkStream = this.tcpClient.GetStream();

			var socketMessage = new SocketMessage(this.tcpClient.Client.LocalEndPoint as IPEndPoint, this.tcpClient, buffer
				, this.encoding, guid);

			networkStream.BeginWrite(buffer, 0, buffer.Length, new AsyncCallback(ClientWriteCallback), socketMessage);
			return guid;
		}

		private void ClientWriteCallback(IAsyncResult result)
		{
			try
			{
				var networkStream = this.tcpClient.GetStream();
				networkStream.EndWrite(result);

				var socketMessage = result.AsyncState as SocketMessage;
				if (this.Written != null)
					Written(this, socketMessage);
			}
			catch (Exception ex)
			{
				if (this.WrittenException != null)
					WrittenException(this, new ExceptionEventArgs(ex));
			}
		}

		/// <summary>
		/// Zero bytes means the peer closed the stream, so the loop ends through Disconnect.
		/// Otherwise exactly the bytes read are copied out before Received is raised: a 4096-byte
		/// buffer with 10 bytes read gives a 10-byte array. Any failure raises ReceivedException
		/// and disconnects.
		/// </summary>
		private void ClientReadCallback(IAsyncResult asyncResult)
		{
			try
			{
				var bytesRead = this.tcpClient.GetStream().EndRead(asyncResult);
				if (bytesRead == 0)
				{
					this.Disconnect();
				}
				else
				{
					var buffer = asyncResult.AsyncState as byte[];
					if (buffer != null)
					{
						var bytes = new byte[bytesRead];
						Buffer.BlockCopy(buffer, 0, bytes, 0, bytesRead);

						if (asyncResult.IsCompleted)
						{
							var socketMessage = new SocketMessage(this.tcpClient.Client.RemoteEndPoint as IPEndPoint, this.tcpClient, bytes, this.encoding, Guid.NewGuid());
							var receivedHandler = this.Received;

							if (receivedHandler != null)
								receivedHandler(this, socketMessage);
						}
					}

					// The next read is posted only after the Received handler returns, so a slow
					// handler delays further reads.
					this.tcpClient.GetStream().BeginRead(buffer, 0, buffer.Length, new AsyncCallback(ClientReadCallback), buffer);
				}
			}
			catch (Exception ex)
			{
				if (this.ReceivedException != null)
					this.ReceivedException(this, new ExceptionEventArgs(ex));

				this.Disconnect();
			}
		}

		public void SyncEventHandler()
		{
		}
	}

	public class ExceptionEventArgs : EventArgs
	{
		public ExceptionEventArgs(Exception ex) { Exception = ex; }
		public Exception Exception { get; private set; }
	}
}
