using System;
using DevOperate;
using WpfApp.CommonData;
using WpfApp.Control;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The delay page's writes (DevFactory) and the main gain (ASIO) against the device stand-in.</summary>
    public class DelayTests : StandInTest
    {

        [Fact]
        public void DelayPresetIsWrittenInMsAndKeptInRange()
        {
            // 10 ft is 8.9 ms of sound; 50 m (145.8 ms) is past the range and writes its end
            DevFactory.GetInstance().SetDelayPreset("In 4", rel, rel.Mess, 3, (int)DelayUnit.FT, false, 1, 10);
            DevFactory.GetInstance().SetDelayPreset("Out 6", rel, rel.Mess, 5, (int)DelayUnit.CM, true, 1, 50);
            WaitFor(() => stub.Delays.ContainsKey("1/5") && rel.Mess.RxAL.Val(5).dl != 0);
            Assert.Equal(new float[] { 8.9f, 0, 1 }, stub.Delays["0/3"]);
            Assert.Equal((float)DevFactory.MaxDelay, stub.Delays["1/5"][0]);
            Assert.Equal(8.9f, rel.Mess.TxAL.Val(3).dl);
            Assert.Equal(1, rel.Mess.TxAL.Val(3).al.on);
        }

        [Fact]
        public void StoredDelayShowsInFeetAndMetresAndIsWrittenBackUnchanged()
        {
            // 20 ms stored: the delay page shows it as FrmDelay.MsToOther gives it, 22.5 ft and 6.9 m
            DevFactory fac = DevFactory.GetInstance();
            fac.SetDelayPreset("In 1", rel, rel.Mess, 0, (int)DelayUnit.MS, false, 1, 20);
            WaitFor(() => rel.Mess.Val(DA.DAT).items[0].val.al[0].dl == 20);
            double ft = FrmDelay.MsToOther(rel.Mess.Val(DA.DAT).items[0].val.al[0].dl, DelayUnit.FT);
            double m = FrmDelay.MsToOther(rel.Mess.Val(DA.DAT).items[0].val.al[0].dl, DelayUnit.CM);
            Assert.Equal(22.5, ft, 1);
            Assert.Equal(6.9, m, 1);

            // what it shows, written in its unit, is 20 ms again: in ft on input 1, in m on output 1
            fac.SetDelayPreset("In 1", rel, rel.Mess, 0, (int)DelayUnit.FT, false, 1, ft);
            fac.SetDelayPreset("Out 1", rel, rel.Mess, 0, (int)DelayUnit.CM, true, 1, m);
            WaitFor(() => stub.Delays.ContainsKey("1/0"));
            Settle();
            Assert.Equal(20f, stub.Delays["0/0"][0]);
            Assert.Equal(20f, stub.Delays["1/0"][0]);
        }

        [Fact]
        public void MainGainAndMuteReachTheDevice()
        {
            ASIO.ALDataCommand(rel.Guid, 0, 0, true, ASIO.eALDeviceValues.AL_MAIN_GAIN, ASIO.ALAddress, 0.5f);
            ASIO.ALDataCommand(rel.Guid, 0, 0, true, ASIO.eALDeviceValues.AL_IN_GAIN_MUTE, 2, "AL_IN_GAIN_MUTE", 0);
            WaitFor(() => rel.Mess.AL.MGain.Value == 0.5f && !rel.Mess.AL.InGain[2].vEnable);
            Assert.Equal(0.5f, stub.AL["0/0/0/" + ASIO.ALAddress]);
            Assert.Equal(0f, stub.AL["0/0/2/2"]);

            // read back: the answer names where the value sits, or fails for a silent device
            rel.Mess.AL.MGain.Value = 0;
            ASIO.sendcommand(rel.Guid, 0);
            Assert.Equal(ASIO.ALAddress, ASIO.SBBgetconcommandresult(rel.Guid, 0));
            Assert.Equal(0.5f, rel.Mess.AL.MGain.Value);
            stub.Silent = true;
            rel.Timeout = 200;
            ASIO.sendcommand(rel.Guid, 0);
            Assert.Equal(ASIO.ALDSPLOADFAIL, ASIO.SBBgetconcommandresult(rel.Guid, 0));
        }

        [Fact]
        public void RefreshWritesAZeroDelayToEveryChannel()
        {
            DevFactory.GetInstance().SetDelayPreset("In 8", rel, rel.Mess, 7, (int)DelayUnit.MS, false, 1, 20);
            rel.Mess.RxAL.Val(2).al.level = 3;
            WaitFor(() => rel.Mess.TxAL.Val(7).dl == 20);

            DevFactory.GetInstance().ZeroInDelays(this, rel, rel.Mess.Val(DA.DAT));
            DevFactory.GetInstance().ZeroOutDelays(this, rel, rel.Mess.Val(DA.DEV.Val(WD.DEVWD_DELAY)));
            WaitFor(() => stub.Delays.Count == 2 * AlgniData.Channels && rel.Mess.TxAL.Val(7).dl == 0);
            foreach (float[] entry in stub.Delays.Values)
                Assert.Equal(0f, entry[0]);
            // inputs keep their on flag, outputs their level too
            Assert.Equal(new float[] { 0, 0, 1 }, stub.Delays["0/7"]);
            Assert.Equal(new float[] { 0, 0, 0 }, stub.Delays["0/6"]);
            Assert.Equal(new float[] { 0, 3, 0 }, stub.Delays["1/2"]);
        }
    }
}
