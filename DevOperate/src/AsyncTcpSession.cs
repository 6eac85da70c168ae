using System;
using System.Net.Sockets;
namespace DevOperate
{
	public partial class AsyncTcpSession : SuperSocket.ClientEngine.AsyncTcpSession
	{
		private string _ip;

		private int PortNo;

		private bool _isStop;

		private bool _passReceive;

		private int reconnecting;

		private string _guid;

		private int timeout;

		private System.Threading.AutoResetEvent conResetEvent;

		private System.Threading.AutoResetEvent recResetEvent;

		private nConnected _nConnectedHandler;

		public int sendTimes;

		public string IP
		{
			get
			{
				return _ip;
			}
			set
			{
				_ip = value;
			}
		}

		public bool IsStop
		{
			get
			{
				return _isStop;
			}
			set
			{
				_isStop = value;
			}
		}

		public bool passReceive
		{
			get
			{
				return _passReceive;
			}
			set
			{
				_passReceive = value;
			}
		}

		public string GUID
		{
			get
			{
				return _guid;
			}
			set
			{
				_guid = value;
			}
		}

		public event nConnected NConnected
		{
			add
			{
				_nConnectedHandler += value;
			}
			remove
			{
				_nConnectedHandler -= value;
			}
		}

		public AsyncTcpSession(string ip, int portNo)
		{
			_ip = ip;
			PortNo = portNo;
			_guid = ip + ":" + portNo;
			timeout = 3000;
			conResetEvent = new System.Threading.AutoResetEvent(false);
			recResetEvent = new System.Threading.AutoResetEvent(false);
		}

		/// <summary>
		/// Connects to ip:portNo and waits up to timeout for the connection.
		/// </summary>
		public void Connect()
		{
			_isStop = false;
			conResetEvent.Reset();
			// The base session's Connect leaves its socket held by nothing while it connects, so a
			// garbage collection can lose the connection; this session holds it until it is made.
			connectingSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			connectArgs = new SocketAsyncEventArgs { RemoteEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(_ip), PortNo) };
			connectArgs.Completed += ConnectCompleted;
			if (!connectingSocket.ConnectAsync(connectArgs))
				ConnectCompleted(connectingSocket, connectArgs);
			conResetEvent.WaitOne(timeout);
		}

		private Socket connectingSocket;

		private SocketAsyncEventArgs connectArgs;

		private readonly System.Collections.Generic.List<byte> pending = new System.Collections.Generic.List<byte>();

		private void ConnectCompleted(object sender, SocketAsyncEventArgs e)
		{
			e.Completed -= ConnectCompleted;
			ProcessConnect((Socket)sender, null, e, null);
		}

		/// <summary>
		/// Sends data; unless passReceive, waits for the answer (or timeout) before returning.
		/// </summary>
		public void Send(byte[] data)
		{
			if (!IsConnected)
				return;
			recResetEvent.Reset();
			sendTimes++;
			Send(data, 0, data.Length);
			if (!_passReceive)
				WaitForContinue();
		}

		private bool WaitForContinue()
		{
			return recResetEvent.WaitOne(timeout);
		}

		/// <summary>
		/// Override of the SuperSocket.ClientEngine callback that the base session raises once its
		/// connection is established.
		/// </summary>
		protected override void OnConnected()
		{
			base.OnConnected();
			pending.Clear();
			_nConnectedHandler?.Invoke(_guid);
			conResetEvent.Set();
		}

		protected override void OnClosed()
		{
			base.OnClosed();
			UdpSend.SetOfflineState(_guid);
			recResetEvent.Set();
		}

		protected override void OnError(Exception e)
		{
			base.OnError(e);
			conResetEvent.Set();
			recResetEvent.Set();
		}

		/// <summary>
		/// The received bytes are the slice of data starting at offset and running for length
		/// bytes, not the whole array.
		/// </summary>
		protected override void OnDataReceived(byte[] data, int offset, int length)
		{
			// a read may hold several frames, or part of one: they are cut from the stream
			pending.AddRange(UdpSend.GetByteData(data, offset, length));
			UdpSend.CutFrames(pending, _guid);
			base.OnDataReceived(data, offset, length);
			recResetEvent.Set();
		}

		/// <summary>
		/// The defaults apply when only enable is passed. Both timings are unsigned, so negative
		/// values cannot be given.
		/// </summary>
		public void SetSocketKeepAlive(bool enable, uint keepAliveTime = 30000u, uint keepAliveInterval = 1000u)
		{
			Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, enable);
			if (enable)
			{
				Client.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveTime, (int)Math.Max(1u, keepAliveTime / 1000u));
				Client.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveInterval, (int)Math.Max(1u, keepAliveInterval / 1000u));
			}
		}

		private static bool CheckConnectionState(Socket socket)
		{
			// a close by the peer ends the session's receive, which closes the socket
			return socket != null && socket.Connected;
		}

		/// <summary>
		/// Keeps the link alive: reconnects a broken connection (unless stopped), else sends the
		/// online test.
		/// </summary>
		public void Send()
		{
			if (!CheckConnectionState(Client))
			{
				// beside the caller (the level timer, on the window's thread), one at a time
				if (!_isStop && System.Threading.Interlocked.Exchange(ref reconnecting, 1) == 0)
					System.Threading.Tasks.Task.Run(() => { Connect(); reconnecting = 0; });
				return;
			}
			Send(new DataFrame(_guid, DataFrame.CmdOnlineTest).ToBytes());
		}
	}
}
