// What the socket kit hands to its event handlers: the far (or own) end point, the TCP or UDP client
// that carried it, the payload both as bytes and as text in the connection's encoding, and an id.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Kit.Socket
{
    public class SocketMessage : EventArgs
    {
        public readonly string address;
        public readonly int port;
        public readonly TcpClient tcpClient;
        public readonly UdpClient udpClient;
        public readonly byte[] bytes;
        public readonly string data;
        public readonly Encoding encoding;
        public readonly Guid guid;

        public SocketMessage(IPEndPoint endPoint, TcpClient tcpClient, byte[] bytes, Encoding encoding, Guid guid)
            : this(endPoint, bytes, encoding, guid)
        {
            this.tcpClient = tcpClient;
        }

        public SocketMessage(IPEndPoint endPoint, TcpClient tcpClient, string data, Encoding encoding, Guid guid)
            : this(endPoint, (encoding ?? Encoding.UTF8).GetBytes(data ?? string.Empty), encoding, guid)
        {
            this.tcpClient = tcpClient;
        }

        public SocketMessage(IPEndPoint endPoint, UdpClient udpClient, byte[] bytes, Encoding encoding, Guid guid)
            : this(endPoint, bytes, encoding, guid)
        {
            this.udpClient = udpClient;
        }

        private SocketMessage(IPEndPoint endPoint, byte[] bytes, Encoding encoding, Guid guid)
        {
            if (endPoint != null)
            {
                address = endPoint.Address.ToString();
                port = endPoint.Port;
            }
            else
            {
                address = string.Empty;
            }
            this.encoding = encoding ?? Encoding.UTF8;
            this.bytes = bytes ?? new byte[0];
            data = this.encoding.GetString(this.bytes);
            this.guid = guid;
        }
    }
}
