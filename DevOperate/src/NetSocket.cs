using System.Net;
using System.Net.Sockets;

namespace DevOperate
{
    /// <summary>A device's UDP socket: the local socket, the device's address and a receive buffer.</summary>
    public class NetSocket
    {
        public string Key;
        public Socket Socket;
        public IPEndPoint Remote;
        public byte[] Buffer = new byte[4096];

        public NetSocket(string key, IPEndPoint remote, int localPort = 0)
        {
            Key = key;
            Remote = remote;
            Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            Socket.Bind(new IPEndPoint(IPAddress.Any, localPort));
        }

        public void Close()
        {
            Socket.Close();
        }
    }
}
