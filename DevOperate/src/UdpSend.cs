/*
 * Sends framed commands to UDP devices and collects their replies, with each device keyed by an
 * "ip:port" string. ConnectUDP(key) opens a socket for a device, creates its queues and starts a
 * receive loop that re-arms itself after each datagram. The Send thread takes one DataFrame per
 * device queue on each pass. When waiting is on, it blocks until a reply arrives or marks the
 * device offline. Incoming datagrams must pass IsFrameIntegrity before AddReceiveData queues them
 * and records the device as online, and CutFrames does the same for byte streams. The other
 * ConnectUDP overload probes a single device on a temporary socket, and the rest of the file
 * covers MAC lookups, AGC commands and a HidSharp-based HID device wrapper.
 */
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
        /// <summary>
        /// Outgoing frames per device key. Its lock also guards UdpSocketList in ConnectUDP and
        /// CloseUDP.
        /// </summary>
        public static Dictionary<string, Queue<DataFrame>> DevFrameList = new Dictionary<string, Queue<DataFrame>>();
        /// <summary>
        /// Last known state per key, true for online. Both SetOnlineState and SetOfflineState use
        /// it to raise their events only on a change.
        /// </summary>
        public static Dictionary<string, bool> OnlineTestList = new Dictionary<string, bool>();
        /// <summary>
        /// Checked incoming frames per key, filled by AddReceiveData. CloseUDP leaves a key's queue
        /// in place.
        /// </summary>
        public static Dictionary<string, Queue<byte[]>> ReceiveDataList = new Dictionary<string, Queue<byte[]>>();
        /// <summary>
        /// One socket per device key, created by ConnectUDP(key) and closed by CloseUDP.
        /// </summary>
        public static Dictionary<string, NetSocket> UdpSocketList = new Dictionary<string, NetSocket>();
        public static event OffLine DevOffLine;
        public static event Reconnect DevReconnect;

        /// <summary>
        /// Guards _resucc, which the receive callback writes on a pool thread while the probing
        /// thread reads it.
        /// </summary>
        static object lockObj_IsConnectSuccess=new object();
        /// <summary>
        /// Counts frames queued from UDP, incremented with Interlocked because receive callbacks
        /// run on pool threads.
        /// </summary>
        static long received_count = 0;

        /// <summary>
        /// Set through SetWait. When true, Send waits for a reply after each frame.
        /// </summary>
        static bool wait = false;
        /// <summary>
        /// While true, checked frames from the probe socket go to connectDone instead of being
        /// queued.
        /// </summary>
        static bool isTesting = false;    //标识是否在检测通讯端口是否可用

        /// <summary>
        /// 1000 ms is a one-second wait.
        /// </summary>
        private static int timeout = 1000;    //单位ms

        /// <summary>
        /// Set only by a checked answer on the probe socket, and cleared at the start of each
        /// probe.
        /// </summary>
        private static bool _resucc = false;
        /// <summary>
        /// The bytes of the frame currently being sent.
        /// </summary>
        static byte[] write = null;    //写入数据
        private static NetSocket udpNetSock = null;


        /// <summary>
        /// ManualResetEvent stays signaled until Reset is called, so it releases every waiter. All
        /// three start unsignaled, so WaitOne blocks until Set.
        /// </summary>
        private static ManualResetEvent connectDone = new ManualResetEvent(false);
        /// <summary>
        /// Idle wait for Send, which SendThreadClose sets to wake it early.
        /// </summary>
        private static ManualResetEvent sendSuspend = new ManualResetEvent(false);
        /// <summary>
        /// Set by any checked frame from a device socket, and reset by Send before each frame.
        /// </summary>
        private static ManualResetEvent receiveDone = new ManualResetEvent(false);
        private static bool waitOne = false;

        //程序运行状态，当程序结束时，设置该变量为false
        public static bool isAppRunning = true;
        /// <summary>
        /// The probed device or the configured host. ConnectUDP(ip, port), GetHostIP and HostKey
        /// all share it.
        /// </summary>
        static IPEndPoint serverIp = null;
        /// <summary>
        /// First local port tried for a probe socket.
        /// </summary>
        private static int newLocalPortNo = 13541;
        /// <summary>
        /// Runs until isAppRunning is false, checked once per pass over all keys. Keys are copied
        /// under the lock so ConnectUDP and CloseUDP can change the dictionary mid-pass, and a key
        /// closed mid-pass simply yields no frame or socket. Each pass sends at most one frame per
        /// device, so a long queue holds up the others by only one frame per pass.
        /// </summary>
        private static void Send()//发送线程
        {
            while (isAppRunning)
            {
                bool sent = false;
                string[] keys;
                lock (DevFrameList)
                    keys = new List<string>(DevFrameList.Keys).ToArray();
                foreach (string key in keys)
                {
                    DataFrame frame = null;
                    lock (DevFrameList)
                    {
                        if (DevFrameList.TryGetValue(key, out Queue<DataFrame> queue) && queue.Count > 0)
                            frame = queue.Dequeue();
                    }
                    // A dequeued frame whose device has no socket is dropped here, not put back.
                    if (frame == null || !UdpSocketList.TryGetValue(key, out NetSocket ns))
                        continue;
                    sent = true;
                    write = frame.ToBytes();
                    // Reset before sending, so a signal left from an earlier reply can't count as
                    // the answer to this frame.
                    receiveDone.Reset();
                    try
                    {
                        ns.Socket.BeginSendTo(write, 0, write.Length, SocketFlags.None, ns.Remote, new AsyncCallback(SendCallback), ns);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    // Each frame may block for up to timeout (1000 ms), and any checked frame from
                    // any device socket ends the wait. With no reply, only this key is marked
                    // offline. A pass over three silent devices therefore takes about three
                    // seconds, and SendThreadClose's Join can wait that long.
                    if (wait)
                    {
                        waitOne = receiveDone.WaitOne(timeout);
                        if (!waitOne)
                            SetOfflineState(key);
                    }
                }
                // Nothing was sent this pass, so the thread idles for up to 10 ms. SendThreadClose
                // sets sendSuspend to cut this short.
                if (!sent)
                    sendSuspend.WaitOne(10);
            }
        }

        /// <summary>
        /// Starts one asynchronous receive into the socket's own Buffer. EndReceiveFromCallback
        /// calls this again, so receiving continues until the socket is closed. A closed socket
        /// throws ObjectDisposedException, which ends the loop quietly.
        /// </summary>
        private static void BeginReceive(NetSocket ns)
        {
            EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                ns.Socket.BeginReceiveFrom(ns.Buffer, 0, ns.Buffer.Length, SocketFlags.None, ref remote, new AsyncCallback(EndReceiveFromCallback), ns);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private static void EndReceiveFromCallback(IAsyncResult iar)//异步处理
        {
            NetSocket ns = (NetSocket)iar.AsyncState;
            EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            int len;
            // ObjectDisposedException means CloseUDP or the probe closed the socket, so the loop
            // stops. A SocketException drops that datagram and re-arms.
            try
            {
                len = ns.Socket.EndReceiveFrom(iar, ref remote);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (SocketException)
            {
                BeginReceive(ns);
                return;
            }
            // The datagram is copied out of Buffer because the next receive reuses it. Each
            // datagram must be exactly one whole frame, since its length is checked against the
            // frame's own length field.
            byte[] frame = GetByteData(ns.Buffer, 0, len);
            if (IsFrameIntegrity(frame, (uint)len))
            {
                // During a probe, a checked frame on the probe socket only signals connectDone and
                // is not queued. Any checked frame counts as the answer.
                if (isTesting && ns == udpNetSock)
                {
                    lock (lockObj_IsConnectSuccess)
                        _resucc = true;
                    connectDone.Set();
                }
                else
                {
                    AddReceiveData(ns.Key, frame);
                    Interlocked.Increment(ref received_count);
                    receiveDone.Set();
                }
            }
            // Re-armed after an invalid frame too, so one bad datagram doesn't stop receiving.
            BeginReceive(ns);
        }

        //发送回调
        private static void SendCallback(IAsyncResult iar)
        {
            // Send errors are swallowed here. A device that never answers is detected only through
            // the wait in Send.
            try
            {
                ((NetSocket)iar.AsyncState).Socket.EndSendTo(iar);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Queues a checked frame that came from the device at key, on any link, and marks it online.
        /// </summary>
        public static void AddReceiveData(string key, byte[] frame)
        {
            // Online state is set first, so DevReconnect handlers run before the frame reaches
            // ReceiveDataList.
            SetOnlineState(key);
            lock (ReceiveDataList)
            {
                // A key removed by CloseUDP gets a queue again if a frame arrives for it.
                if (!ReceiveDataList.ContainsKey(key))
                    ReceiveDataList[key] = new Queue<byte[]>();
                ReceiveDataList[key].Enqueue(frame);
            }
        }

         /// <summary>
        /// 设置在线状态
        /// </summary>
         public static void SetOnlineState(string key)
         {
            // A key not yet in the list counts as offline. The event is raised after the lock is
            // released, so handlers don't hold up other threads using OnlineTestList.
            bool wasOffline;
            lock (OnlineTestList)
            {
                // a device is online from its first answer on
                wasOffline = !OnlineTestList.TryGetValue(key, out bool online) || !online;
                OnlineTestList[key] = true;
            }
            if (wasOffline)
                DevReconnect?.Invoke(key);
         }

        public static void SetOfflineState(string key)
        {
            // A key not yet in the list counts as online, so its first failure raises DevOffLine.
            // Later failures don't raise it again until SetOnlineState has run.
            bool wasOnline;
            lock (OnlineTestList)
            {
                wasOnline = !OnlineTestList.TryGetValue(key, out bool online) || online;
                OnlineTestList[key] = false;
            }
            if (wasOnline)
                DevOffLine?.Invoke(key);
        }

        /// <summary>Cuts each whole frame (DataFrame) off the front of a byte stream from the device at key and queues the checked ones; what is left waits for more.</summary>
        public static void CutFrames(List<byte> pending, string key)
        {
            // Frame layout as read here: byte 0 is Head, bytes 1–2 hold the whole frame length
            // (low byte first), and the last byte is the checksum. No header is read until
            // MinLength bytes are present.
            while (pending.Count >= DataFrame.MinLength)
            {
                // Example: bytes 0x0A, 0x00 give a length of 10, and 0x00, 0x01 give 256.
                int len = pending[1] | (pending[2] << 8);
                // A wrong head or an impossible length drops one byte and rescans, so the stream
                // resyncs on the next Head byte.
                if (pending[0] != DataFrame.Head || len < DataFrame.MinLength)
                {
                    pending.RemoveAt(0);
                    continue;
                }
                // The frame hasn't fully arrived, so its bytes stay in pending for the next call.
                if (pending.Count < len)
                    break;
                byte[] frame = pending.GetRange(0, len).ToArray();
                // Removed whether or not the checksum passes, so a bad frame is discarded whole
                // rather than rescanned byte by byte.
                pending.RemoveRange(0, len);
                if (IsFrameIntegrity(frame, (uint)len))
                    AddReceiveData(key, frame);
            }
        }

        /// <summary>
        /// 校验和
        /// </summary>
        public static Boolean IsFrameIntegrity(byte[] buffer, uint Datalen)
        {
           // Checks in order: a buffer of at least Datalen bytes, the head byte, a length field
           // equal to Datalen, then the checksum. Bytes past Datalen are ignored.
           if (buffer == null || Datalen < DataFrame.MinLength || buffer.Length < Datalen || buffer[0] != DataFrame.Head)
               return false;
           if ((buffer[1] | (buffer[2] << 8)) != Datalen)
               return false;
           return VerifyCheckSum(buffer, Datalen);
        }

        /// <summary>
        /// 截取byte
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public static byte[] GetByteData(byte[] frame, int starIndex, int len)
        {
            // Throws if starIndex + len runs past the end of frame. A len of 0 gives an empty
            // array.
            byte[] data = new byte[len];
            Array.Copy(frame, starIndex, data, 0, len);
            return data;
        }


        /// <summary>
        /// 效验和
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private static Boolean VerifyCheckSum(byte[] frame, uint size)
        {
          // The checksum covers every byte except the last. For size 10, CheckSum reads bytes 0–8
          // and its result is compared with byte 9.
          return DataFrame.CheckSum(frame, (int)size - 1) == frame[size - 1];
        }

        #region 连接设置
        //启动发送线程
        public static void SendThreadStart()
        {
            // isAppRunning is set first so a thread started after SendThreadClose doesn't exit at
            // once. A thread that has already run can't be restarted, so a new one is made unless
            // it is still Unstarted.
            isAppRunning = true;
            if (SendThd.IsAlive)
                return;
            if (SendThd.ThreadState != ThreadState.Unstarted)
                SendThd = new Thread(new ThreadStart(Send));
            // Marked as a background thread, so it doesn't keep the process alive.
            SendThd.IsBackground = true;
            SendThd.Start();
        }
        //关闭发送线程
        public static void SendThreadClose()
        {
            isAppRunning = false;
            // Wakes the 10 ms idle wait. It is reset afterwards so the next thread idles normally.
            sendSuspend.Set();
            if (SendThd.IsAlive)
                SendThd.Join();
            sendSuspend.Reset();
        }
        //Socket连接
        public static Boolean ConnectUDP(string key)
        {
            // An existing key returns true without touching its socket or queues. The key must be
            // "address:port", and a parse failure returns false before anything is registered.
            if (UdpSocketList.ContainsKey(key))
                return true;
            try
            {
                string[] parts = key.Split(':');
                NetSocket ns = new NetSocket(key, new IPEndPoint(IPAddress.Parse(parts[0]), int.Parse(parts[1])));
                // Changed under the DevFrameList lock, the same lock CloseUDP takes.
                lock (DevFrameList)
                {
                    UdpSocketList[key] = ns;
                    if (!DevFrameList.ContainsKey(key))
                        DevFrameList[key] = new Queue<DataFrame>();
                }
                lock (ReceiveDataList)
                {
                    if (!ReceiveDataList.ContainsKey(key))
                        ReceiveDataList[key] = new Queue<byte[]>();
                }
                // Receiving starts only after registration, so the key's queues exist before the
                // first reply.
                BeginReceive(ns);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Tests whether the device at ipAddress:portNo answers: sends it the online test from a
        /// socket of its own and waits for the answer.
        /// </summary>
        public static Boolean ConnectUDP(string ipAddress, int portNo)
        {
            // Overwrites serverIp, so HostKey afterwards names the last probed device.
            serverIp = new IPEndPoint(IPAddress.Parse(ipAddress), portNo);
            // Tries local ports upward from newLocalPortNo until one binds. The port that bound is
            // kept as the starting point for later probes.
            while (udpNetSock == null)
            {
                try
                {
                    udpNetSock = new NetSocket(ipAddress + ":" + portNo, serverIp, newLocalPortNo);
                }
                catch (SocketException)
                {
                    newLocalPortNo++;
                }
            }
            // Cleared before the probe so an answer left from an earlier probe can't count.
            lock (lockObj_IsConnectSuccess)
                _resucc = false;
            connectDone.Reset();
            isTesting = true;
            try
            {
                BeginReceive(udpNetSock);
                byte[] test = new DataFrame(udpNetSock.Key, DataFrame.CmdOnlineTest).ToBytes();
                udpNetSock.Socket.SendTo(test, serverIp);
                // Returns on an answer or after timeout (1000 ms). Either way, the result comes
                // from _resucc.
                connectDone.WaitOne(timeout);
            }
            catch (SocketException)
            {
            }
            finally
            {
                isTesting = false;
                // Closing ends the probe socket's pending receive through ObjectDisposedException.
                // Each probe makes a new socket.
                udpNetSock.Close();
                udpNetSock = null;
            }
            lock (lockObj_IsConnectSuccess)
                return _resucc;
        }

        //close
        public static void CloseUDP(string key)
        {
            // Closing the socket ends its receive loop. A key that isn't present changes nothing,
            // and its ReceiveDataList queue is kept.
            lock (DevFrameList)
            {
                if (UdpSocketList.TryGetValue(key, out NetSocket ns))
                {
                    UdpSocketList.Remove(key);
                    ns.Close();
                }
                DevFrameList.Remove(key);
            }
            // With the entry gone, the device's next answer raises DevReconnect again.
            lock (OnlineTestList)
                OnlineTestList.Remove(key);
        }


        /// <summary>
        /// DestIP and SrcIP take network-order IPv4 values as from inet_addr. PhyAddrLen is in/out:
        /// the buffer size going in, the MAC length (6 for Ethernet) coming out. The MAC bytes land
        /// in the low bytes of MacAddr.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Iphlpapi.dll")]
        private extern static int SendARP(Int32 DestIP, Int32 SrcIP, ref Int64 MacAddr, ref Int32 PhyAddrLen);

        /// <summary>
        /// Converts dotted IPv4 text into the network-order value that SendARP takes.
        /// </summary>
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
            string ip = System.Configuration.ConfigurationManager.AppSettings["DeviceIP"] ?? "127.0.0.1";
            string port = System.Configuration.ConfigurationManager.AppSettings["DevicePort"] ?? "5000";
            serverIp = new IPEndPoint(IPAddress.Parse(ip), int.Parse(port));
        }

        /// <summary>The device key ("ip:port") of the device named in the settings.</summary>
        public static string HostKey
        {
            get
            {
                // Read from settings only on first use, unless a probe has already set serverIp.
                if (serverIp == null)
                    GetHostIP();
                return serverIp.Address + ":" + serverIp.Port;
            }
        }

       


        /// <summary>
        /// Looks up a local adapter. Returns the MAC of the first interface holding ip as a unicast
        /// address, formatted like "00-1A-2B-3C-4D-5E", or null if none has it. The address text
        /// must match exactly.
        /// </summary>
        public static string GetHostMAC(string ip)
        {
            foreach (System.Net.NetworkInformation.NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (System.Net.NetworkInformation.UnicastIPAddressInformation addr in nic.GetIPProperties().UnicastAddresses)
                {
                    if (addr.Address.ToString() == ip)
                        return BitConverter.ToString(nic.GetPhysicalAddress().GetAddressBytes());
                }
            }
            return null;
        }

        /// <summary>
        /// <param name="RemoteIP">对方机器IP</param>
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress(string RemoteIP)
        {
            try
            {
                Int32 ldest = inet_addr(RemoteIP);
                Int64 macinfo = 0;
                Int32 len = 6;
                // A non-zero result from SendARP means no MAC was found, and the method returns
                // null.
                if (SendARP(ldest, 0, ref macinfo, ref len) != 0)
                    return null;
                // GetBytes uses machine byte order. On a little-endian machine the MAC sits in the
                // first len bytes, so len 6 gives text like "00-1A-2B-3C-4D-5E".
                byte[] mac = BitConverter.GetBytes(macinfo);
                return BitConverter.ToString(mac, 0, len);
            }
            catch (DllNotFoundException)
            {
                // If Iphlpapi.dll or Ws2_32.dll can't be loaded, the method returns null instead
                // of throwing.
                return null;
            }
        }
      
        // AGC page
        private static readonly UdpSend instance = new UdpSend();

        /// <summary>
        /// Every call returns the same instance, created along with the class.
        /// </summary>
        public static UdpSend GetInstance()
        {
            return instance;
        }

        /// <summary>Sends the current device its AGC curve (CmdAgc25).</summary>
        public void SendCommandSetDataAgc25()
        {
            SendAgc(DataFrame.CmdAgc25, AGC.CurvePacket);
        }

        /// <summary>Sends the current device its AGC attack thresholds (CmdAgc30).</summary>
        public void SendCommandSetDataAgc30()
        {
            SendAgc(DataFrame.CmdAgc30, AGC.HighPacket);
        }

        /// <summary>
        /// Nothing is sent when there is no current related device info. Otherwise AGC.Packet
        /// builds the payload from the device's DevMess and names, and rel.Send sends it with cmd.
        /// </summary>
        private static void SendAgc(byte cmd, string[] names)
        {
            DevRelatedInfo rel = WpfApp.Operation.DevDataOpr.Instance.CurRelatedInfo;
            if (rel != null)
                rel.Send(cmd, AGC.Packet(rel.DevMess, names));
        }



    }

    /// <summary>
    /// Thrown when a HID device fails. FindSpecifiedDevice catches it to skip a device that won't
    /// initialise.
    /// </summary>
    public class HIDDeviceException : System.ApplicationException
    {
        public HIDDeviceException(string strMessage) : base(strMessage)
        {
        }

        public static HIDDeviceException GenerateWithWinError(string strMessage)
        {
            // GetLastWin32Error holds the code from the last P/Invoke declared with SetLastError,
            // so this must be called right after the failing call. The code is shown as 8 hex
            // digits, so 5 appears as 00000005.
            return new HIDDeviceException(string.Format("Msg:{0} WinEr:{1:X8}", strMessage, System.Runtime.InteropServices.Marshal.GetLastWin32Error()));
        }

        public static HIDDeviceException GenerateError(string strMessage)
        {
            return new HIDDeviceException(string.Format("Msg:{0}", strMessage));
        }
    }

    public class DataRecievedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the array that was passed in, not a copy.
        /// </summary>
        public readonly byte[] data;

        public DataRecievedEventArgs(byte[] newData)
        {
            data = newData;
        }
    }

    /// <summary>
    /// Builds on HIDDevice; HandleDataReceived and Dispose override its members.
    /// </summary>
    public class SpecifiedDevice : HIDDevice
    {

        /// <summary>
        /// HandleDataReceived raises DataRecieved once per input report, and SendData raises
        /// DataSend once per call.
        /// </summary>
        public event DataRecievedEventHandler DataRecieved;
        public event DataSendEventHandler DataSend;
        private byte[] outputReportBuffer;


        /// <summary>
        /// Returns the first matching device that initialises, or null. Paths are lowercased and
        /// the interface is written in hex, so 1 matches "mi_01" and 10 matches "mi_0a".
        /// </summary>
        public static SpecifiedDevice FindSpecifiedDevice(int vendor_id, int product_id, int pref_interface)
        {
            foreach (HidSharp.HidDevice hid in HidSharp.DeviceList.Local.GetHidDevices(vendor_id, product_id))
            {
                // an interface is named in the device path as "mi_NN"; -1 takes any
                if (pref_interface >= 0 && !hid.DevicePath.ToLowerInvariant().Contains(string.Format("mi_{0:x2}", pref_interface)))
                    continue;
                SpecifiedDevice dev = new SpecifiedDevice();
                try
                {
                    dev.Initialise(hid);
                    return dev;
                }
                catch (HIDDeviceException)
                {
                }
            }
            return null;
        }

        protected override void HandleDataReceived(byte[] oInRep)
        {
            DataRecieved?.Invoke(this, new DataRecievedEventArgs(oInRep));
        }

        /// <summary>Sends data in output reports: report ID 0, then the data, as many reports as it takes.</summary>
        public void SendData(byte[] data)
        {
            // Byte 0 of each report is the report ID, leaving OutputReportLength - 1 bytes for
            // data. With a length of 65, 100 bytes go out as two reports of 64 and 36 data bytes,
            // and the rest of the second report is zero. Empty data sends no report but still
            // raises DataSend.
            int room = OutputReportLength - 1;
            for (int pos = 0; pos < data.Length; pos += room)
            {
                // A new buffer for each report keeps the padding of the last report at zero
                // instead of leftover bytes.
                outputReportBuffer = new byte[OutputReportLength];
                Array.Copy(data, pos, outputReportBuffer, 1, Math.Min(room, data.Length - pos));
                WriteData(outputReportBuffer);
            }
            DataSend?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Writes one whole output report, report ID first.</summary>
        public void WriteData(byte[] data)
        {
            Write(data);
        }

        public int ReadData(ref byte[] outdata)
        {
            // A null buffer is replaced with one of InputReportLength bytes, which the caller gets
            // back through ref.
            if (outdata == null)
                outdata = new byte[InputReportLength];
            return Read(outdata);
        }

        /// <summary>
        /// bDisposing is true when called from Dispose and false from a finalizer. Managed objects
        /// should be touched only when it is true.
        /// </summary>
        protected override void Dispose(bool bDisposing)
        {
            // Adds nothing to the base class's disposal.
            base.Dispose(bDisposing);
        }

    }
}
