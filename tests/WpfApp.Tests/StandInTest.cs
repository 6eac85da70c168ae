using System;
using System.Threading;
using DevOperate;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>
    /// A test against the device stand-in: the stand-in runs in process on free loopback ports, it is
    /// the current device, connected, its channels read, and the parser runs.
    /// </summary>
    public abstract class StandInTest : IDisposable
    {
        protected readonly DeviceStub.DeviceStub stub = new DeviceStub.DeviceStub();
        protected readonly DevRelatedInfo rel;
        private int answers;

        protected StandInTest()
        {
            DataReceive.Instance.Start();
            rel = DevDataOpr.Instance.AddDevice("127.0.0.1:" + stub.UdpPort);
            DevDataOpr.Instance.SetCurrent(rel);
            rel.Answered += (cmd, data) => Interlocked.Increment(ref answers);
            Assert.True(rel.Connect());
            // the device's channels are read when it comes online
            WaitFor(() => rel.ChannelSum.Length > 0);
        }

        /// <summary>Waits until every frame the stand-in took is answered and parsed.</summary>
        protected void Settle()
        {
            WaitFor(() => answers >= stub.FramesReceived);
        }

        public virtual void Dispose()
        {
            DataReceive.Instance.Stop();
            rel.Close();
            stub.Dispose();
        }

        /// <summary>Polls until done holds, for at most 3 s, and asserts it.</summary>
        internal static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
                Thread.Sleep(10);
            Assert.True(done());
        }
    }
}
