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
				return default(string);
			}
			set
			{
			}
		}

		public bool IsStop
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool passReceive
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public string GUID
		{
			get
			{
				return default(string);
			}
			set
			{
			}
		}

		public event nConnected NConnected
		{
			add
			{
			}
			remove
			{
			}
		}

		public AsyncTcpSession(string ip, int portNo)
		{
		}

		public void Connect()
		{
		}

		public void Send(byte[] data)
		{
		}

		private bool WaitForContinue()
		{
			return true;
		}

		/// <summary>
		/// Override of the SuperSocket.ClientEngine callback that the base session raises once its
		/// connection is established.
		/// </summary>
		protected override void OnConnected()
		{
		}

		protected override void OnClosed()
		{
		}

		protected override void OnError(Exception e)
		{
		}

		/// <summary>
		/// The received bytes are the slice of data starting at offset and running for length
		/// bytes, not the whole array.
		/// </summary>
		protected override void OnDataReceived(byte[] data, int offset, int length)
		{
		}

		/// <summary>
		/// The defaults apply when only enable is passed. Both timings are unsigned, so negative
		/// values cannot be given.
		/// </summary>
		public void SetSocketKeepAlive(bool enable, uint keepAliveTime = 30000u, uint keepAliveInterval = 1000u)
		{
		}

		private static bool CheckConnectionState(Socket socket)
		{
			return true;
		}

		public void Send()
		{
		}
	}
}
