/*
 * Drives DevOperate's UDP and TCP links against a DeviceStub on loopback, and DevRelatedInfo
 * connections through the StandInTest base. LinkTests gives each test its own stub and starts
 * UdpSend's send thread in the constructor, stopping it in Dispose. Frames go out through
 * UdpSend's per-key queues, and replies are polled from UdpSend.ReceiveDataList by WaitForReply.
 * UdpSend's lists are static and shared across tests, and the assembly attribute runs the tests
 * one at a time.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DevOperate;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WpfApp.Tests
{
    /// <summary>The device links of DevOperate against the device stand-in on loopback.</summary>
    public class LinkTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh stub with its own
        /// ports.
        /// </summary>
        private readonly DeviceStub.DeviceStub device = new DeviceStub.DeviceStub();
        private readonly string key;

        public LinkTests()
        {
            key = "127.0.0.1:" + device.UdpPort;
            UdpSend.SendThreadStart();
        }

        /// <summary>
        /// Closes this key's socket first, then stops the send thread, and only then disposes the
        /// stub it was talking to.
        /// </summary>
        public void Dispose()
        {
            UdpSend.CloseUDP(key);
            UdpSend.SendThreadClose();
            device.Dispose();
        }

        /// <summary>
        /// Polls every 10 ms until the deadline and dequeues one reply for the key, holding the
        /// list's lock while it does. It returns null on timeout, which callers use to assert that
        /// nothing arrived.
        /// </summary>
        internal static byte[] WaitForReply(string key, int ms = 3000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                lock (UdpSend.ReceiveDataList)
                {
                    if (UdpSend.ReceiveDataList.TryGetValue(key, out Queue<byte[]> q) && q.Count > 0)
                        return q.Dequeue();
                }
                Thread.Sleep(10);
            }
            return null;
        }

        /// <summary>
        /// The frame's command is 0x42 and its data is 1, 2, 3. The device answers with an
        /// acknowledgement whose data is that single command byte.
        /// </summary>
        [Fact]
        public void QueuedFrameReachesDeviceAndAnswerMarksItOnline()
        {
            Assert.True(UdpSend.ConnectUDP(key));
            lock (UdpSend.DevFrameList)
                UdpSend.DevFrameList[key].Enqueue(new DataFrame(key, 0x42, 1, 2, 3));

            byte[] reply = WaitForReply(key);

            Assert.NotNull(reply);
            DataFrame answer = DataFrame.Parse(key, reply);
            Assert.Equal(DataFrame.CmdAck, answer.Cmd);
            Assert.Equal(new byte[] { 0x42 }, answer.Data);
            Assert.True(UdpSend.OnlineTestList[key]);
        }

        [Fact]
        public void FrameWithBadChecksumIsRefused()
        {
            Assert.True(UdpSend.ConnectUDP(key));
            byte[] frame = new DataFrame(key, DataFrame.CmdOnlineTest, 9).ToBytes();
            Assert.True(UdpSend.IsFrameIntegrity(frame, (uint)frame.Length));
            // The untouched frame passed the check just above, so the failure here comes from the
            // changed last byte alone.
            frame[frame.Length - 1]++;
            Assert.False(UdpSend.IsFrameIntegrity(frame, (uint)frame.Length));

            // sent to the client's socket as if from the device: not queued
            int localPort = ((IPEndPoint)UdpSend.UdpSocketList[key].Socket.LocalEndPoint).Port;
            using (UdpClient fake = new UdpClient())
                fake.Send(frame, frame.Length, new IPEndPoint(IPAddress.Loopback, localPort));
            // A short 300 ms wait that returns null shows the bad frame was never queued as a
            // reply.
            Assert.Null(WaitForReply(key, 300));
            // and the device ignores it too
            Assert.Null(device.Answer(frame));
        }

        [Fact]
        public void ConnectTestAnswersWhetherTheDeviceIsThere()
        {
            // This overload performs a connect test, so the same port answers true while the stub
            // replies and false once it is silent.
            Assert.True(UdpSend.ConnectUDP("127.0.0.1", device.UdpPort));
            device.Silent = true;
            Assert.False(UdpSend.ConnectUDP("127.0.0.1", device.UdpPort));
        }

        [Fact]
        public void TcpSessionConnectsSendsAndReceivesTheSlice()
        {
            // By the time Connect returns, NConnected has been raised with the session's GUID, as
            // the assert right after it requires.
            var session = new DevOperate.AsyncTcpSession("127.0.0.1", device.TcpPort);
            string connected = null;
            session.NConnected += g => connected = g;
            session.Connect();
            try
            {
                Assert.Equal(session.GUID, connected);
                session.Send(new DataFrame(session.GUID, DataFrame.CmdOnlineTest, 7, 8).ToBytes());
                byte[] reply = WaitForReply(session.GUID);
                // The stub sends the online-test frame back byte for byte, and the reply is queued
                // under the session's GUID.
                Assert.Equal(new DataFrame(session.GUID, DataFrame.CmdOnlineTest, 7, 8).ToBytes(), reply);
            }
            finally
            {
                // IsStop is set before Close.
                session.IsStop = true;
                session.Close();
            }
        }

        [Fact]
        public void FindSpecifiedDeviceWithNoSuchDeviceReturnsNull()
        {
            // There is no matching device here, so the search returns null rather than throwing.
            Assert.Null(SpecifiedDevice.FindSpecifiedDevice(0x1234, 0x5678, -1));
        }
    }

    /// <summary>A device's online state and its TCP frames, through DevRelatedInfo.Connect as MainWindow connects.</summary>
    public class DeviceLinkTests : StandInTest
    {
        /// <summary>
        /// Uses the base class's rel and stub. The online state is only re-judged when a frame goes
        /// out, so each phase sends one.
        /// </summary>
        [Fact]
        public void DeviceIsOnlineFromItsFirstAnswerGoesOfflineWhenSilentAndComesBackAndThePagesHearOfBoth()
        {
            WaitFor(() => rel.MyDevice.OnLine);
            List<bool> seen = new List<bool>();
            // The handler runs on another thread while WaitFor reads the list, so both sides take
            // its lock.
            Action<string, DevRelatedInfo, DevMess> onChange = (guid, r, m) => { lock (seen) seen.Add(r.MyDevice.OnLine); };
            WpfApp.Operation.DevDataOpr.Instance.CurDeviceChanged += onChange;
            try
            {
                stub.Silent = true;
                rel.Send(DataFrame.CmdLevels, new byte[0]);
                WaitFor(() => { lock (seen) return !rel.MyDevice.OnLine && seen.Contains(false); });

                stub.Silent = false;
                rel.Send(DataFrame.CmdLevels, new byte[0]);
                // The last recorded state must be true, so the pages heard the return as well as
                // the drop.
                WaitFor(() => { lock (seen) return rel.MyDevice.OnLine && seen[seen.Count - 1]; });
            }
            finally
            {
                WpfApp.Operation.DevDataOpr.Instance.CurDeviceChanged -= onChange;
            }
        }

        [Fact]
        public void DeviceThatAnswersOnlyAfterConnectingGetsItsNameAndChannelList()
        {
            // Starting silent makes the first online test fail, so the name and channels can only
            // come from a later answer.
            using (DeviceStub.DeviceStub late = new DeviceStub.DeviceStub { Silent = true, DeviceName = "Hall B" })
            {
                string key = "127.0.0.1:" + late.UdpPort;
                DevRelatedInfo dev = WpfApp.Operation.DevDataOpr.Instance.AddDevice(key);
                try
                {
                    Assert.True(dev.Connect());
                    // Waits until the online test has recorded this key as offline before the stub
                    // starts answering.
                    WaitFor(() => { lock (UdpSend.OnlineTestList) return UdpSend.OnlineTestList.TryGetValue(key, out bool on) && !on; });
                    late.Silent = false;
                    // as MainWindow's level tick while the device is offline
                    dev.Send(DataFrame.CmdOnlineTest, new byte[0]);
                    // Once the device answers, both lists are filled to 8 entries and the device
                    // name is read.
                    WaitFor(() => dev.ChannelSum.Length == 8 && dev.Input.Length == 8);
                    Assert.Equal("Hall B", dev.DevMess.DeviceName);
                }
                finally
                {
                    dev.Close();
                }
            }
        }

        [Fact]
        public void TcpFramesTogetherInOneReadOrSplitOverTwoAreAllParsedAndAClosedLinkGoesOffline()
        {
            // A bare listener on a port the OS picks plays the device, so the test controls
            // exactly how the bytes are written.
            TcpListener device = new TcpListener(IPAddress.Loopback, 0);
            device.Start();
            DevRelatedInfo tcp = WpfApp.Operation.DevDataOpr.Instance.AddDevice("127.0.0.1:" + ((IPEndPoint)device.LocalEndpoint).Port, CommandType.TCP);
            List<string> keys = new List<string>();
            // Records the parameter key of each parsed frame, in the order the frames are handled.
            tcp.Answered += (cmd, data) => { lock (keys) keys.Add(DevMess.ParseParamData(data).Key); };
            try
            {
                Assert.True(tcp.Connect());
                using (TcpClient client = device.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    byte[] a = new DataFrame(tcp.Equipment, DataFrame.CmdReadParam, DevMess.ParamData("a", 1)).ToBytes();
                    byte[] b = new DataFrame(tcp.Equipment, DataFrame.CmdReadParam, DevMess.ParamData("b", 2)).ToBytes();
                    byte[] c = new DataFrame(tcp.Equipment, DataFrame.CmdReadParam, DevMess.ParamData("c", 3)).ToBytes();
                    // Frames a and b go in a single write. Frame c is split after 4 bytes, with a
                    // 100 ms gap before the rest is written.
                    byte[] ab = new byte[a.Length + b.Length];
                    a.CopyTo(ab, 0);
                    b.CopyTo(ab, a.Length);
                    stream.Write(ab, 0, ab.Length);
                    stream.Write(c, 0, 4);
                    stream.Flush();
                    Thread.Sleep(100);
                    stream.Write(c, 4, c.Length - 4);
                    WaitFor(() => { lock (keys) return keys.Count == 3; });
                    Assert.Equal(new[] { "a", "b", "c" }, keys);
                    Assert.True(tcp.MyDevice.OnLine);
                }
                // Leaving the using block closes the client's connection, and the link must then
                // go offline.
                WaitFor(() => !tcp.MyDevice.OnLine);
            }
            finally
            {
                tcp.Close();
                device.Stop();
            }
        }

        [Fact]
        public void TcpDeviceThatClosedIsBackOnlineThroughTheOnlineTestOnceItListensAgain()
        {
            // The port is kept so a second stub can listen on it again later.
            DeviceStub.DeviceStub first = new DeviceStub.DeviceStub();
            int port = first.TcpPort;
            DevRelatedInfo tcp = WpfApp.Operation.DevDataOpr.Instance.AddDevice("127.0.0.1:" + port, CommandType.TCP);
            try
            {
                Assert.True(tcp.Connect());
                WaitFor(() => tcp.MyDevice.OnLine);
                // it stops listening, and closes the link once it has answered the next frame
                first.Dispose();
                // Sending a frame after the stub stops is what lets the link notice that it has
                // closed.
                tcp.Send(DataFrame.CmdOnlineTest, new byte[0]);
                WaitFor(() => !tcp.MyDevice.OnLine);

                // A new stub on the same port. The wait sends an online test every 200 ms until
                // one is answered.
                using (new DeviceStub.DeviceStub(0, port))
                    // as MainWindow's level tick while the device is offline, every 200 ms
                    WaitFor(() => { tcp.Send(DataFrame.CmdOnlineTest, new byte[0]); Thread.Sleep(200); return tcp.MyDevice.OnLine; });
            }
            finally
            {
                tcp.Close();
            }
        }
    }
}
