using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace DevOperate
{
    public partial class UdpSend
    {

        /// <summary>
        /// A Thread can be started only once; after it finishes, running Send again needs a new
        /// Thread object.
        /// </summary>
        public static Thread SendThd = new Thread(new ThreadStart(Send));
        public static Dictionary<string, Queue<DataFrame>> DevFrameList = new Dictionary<string, Queue<DataFrame>>();
        public static Dictionary<string, bool> OnlineTestList = new Dictionary<string, bool>();
        public static Dictionary<string, Queue<byte[]>> ReceiveDataList = new Dictionary<string, Queue<byte[]>>();
        public static Dictionary<string, NetSocket> UdpSocketList = new Dictionary<string, NetSocket>();
        public static event OffLine DevOffLine;
        public static event Reconnect DevReconnect;

        static object lockObj_IsConnectSuccess=new object();
        static long received_count = 0;

        static bool wait = false;
        static bool isTesting = false;    //标识是否在检测通讯端口是否可用

        /// <summary>
        /// 1000 ms is a one-second wait.
        /// </summary>
        private static int timeout = 1000;    //单位ms

        private static bool _resucc = false;
        static byte[] write = null;    //写入数据
        private static NetSocket udpNetSock = null;


        /// <summary>
        /// ManualResetEvent stays signaled until Reset is called, so it releases every waiter. All
        /// three start unsignaled, so WaitOne blocks until Set.
        /// </summary>
        private static ManualResetEvent connectDone = new ManualResetEvent(false);
        private static ManualResetEvent sendSuspend = new ManualResetEvent(false);
        private static ManualResetEvent receiveDone = new ManualResetEvent(false);
        private static bool waitOne = false;

        //程序运行状态，当程序结束时，设置该变量为false
        public static bool isAppRunning = true;
        static IPEndPoint serverIp = null;
        private static int newLocalPortNo = 13541;
        private static void Send()//发送线程
        {
             
        }
        private static void EndReceiveFromCallback(IAsyncResult iar)//异步处理
        {
             
        }

        //发送回调
        private static void SendCallback(IAsyncResult iar)
        {
          
        }

         /// <summary>
        /// 设置在线状态
        /// </summary>
         public static void SetOnlineState(string key)
         {
         }

        /// <summary>
        /// 校验和
        /// </summary>
        public static Boolean IsFrameIntegrity(byte[] buffer, uint Datalen)
        {
           return true;
        }

        /// <summary>
        /// 截取byte
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public static byte[] GetByteData(byte[] frame, int starIndex, int len)
        {
            return null;
        }


        /// <summary>
        /// 效验和
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private static Boolean VerifyCheckSum(byte[] frame, uint size)
        {
          return true;
        }

        #region 连接设置
        //启动发送线程
        public static void SendThreadStart()
        {
          

        }
        //关闭发送线程
        public static void SendThreadClose()
        {
            
        }
        //Socket连接
        public static Boolean ConnectUDP(string key)
        {
            return true;
        }


        public static Boolean ConnectUDP(string ipAddress, int portNo)
        {
            return true;
        }

        //close
        public static void CloseUDP(string key)
        {
             
        }


        /// <summary>
        /// DestIP and SrcIP take network-order IPv4 values as from inet_addr. PhyAddrLen is in/out:
        /// the buffer size going in, the MAC length (6 for Ethernet) coming out. The MAC bytes land
        /// in the low bytes of MacAddr.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Iphlpapi.dll")]
        private extern static int SendARP(Int32 DestIP, Int32 SrcIP, ref Int64 MacAddr, ref Int32 PhyAddrLen);

        [System.Runtime.InteropServices.DllImport("Ws2_32.dll")]
        private static extern Int32 inet_addr(string ip);

        /// <summary>
        /// 设置是否等待响应
        /// </summary>
        /// <param name="wait">true:等待响应,FALSE:不等待响应</param>
        public static void SetWait(bool wait)
        {
            // The parameter shadows the static field, so the class qualifier is required; without
            // it the assignment would only change the parameter.
            UdpSend.wait = wait;
        }
        #endregion

       

        //获取主机IP&PORT
        public static void GetHostIP()
        {
            
        }

       


        public static string GetHostMAC(string ip)
        {
            return null;
        }

        /// <summary>
        /// <param name="RemoteIP">对方机器IP</param>
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress(string RemoteIP)
        {
            return null;
        }
      



    }

    public class HIDDeviceException : System.ApplicationException
    {
        public static HIDDeviceException GenerateWithWinError(string strMessage)
        {
            return null;
        }

        public static HIDDeviceException GenerateError(string strMessage)
        {
            return null;
        }
    }

    public class DataRecievedEventArgs : EventArgs
    {
        public readonly byte[] data;

        public DataRecievedEventArgs(byte[] newData)
        {

        }
    }

    /// <summary>
    /// Builds on HIDDevice; HandleDataReceived and Dispose override its members.
    /// </summary>
    public class SpecifiedDevice : HIDDevice
    {

        public event DataRecievedEventHandler DataRecieved;
        public event DataSendEventHandler DataSend;
        private byte[] outputReportBuffer;


        public static SpecifiedDevice FindSpecifiedDevice(int vendor_id, int product_id, int pref_interface)
        {
            return null;
        }

        protected override void HandleDataReceived(byte[] oInRep)
        {
        }

        public void SendData(byte[] data)
        {
        }

        public void WriteData(byte[] data)
        {
        }

        public int ReadData(ref byte[] outdata)
        {
            return 0;
        }

        /// <summary>
        /// bDisposing is true when called from Dispose and false from a finalizer. Managed objects
        /// should be touched only when it is true.
        /// </summary>
        protected override void Dispose(bool bDisposing)
        {
        }

    }
}
