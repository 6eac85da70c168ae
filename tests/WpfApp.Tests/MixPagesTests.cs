using System;
using System.Linq;
using DevOperate;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The auto-mix, DEQ and matrix mix pages' commands, through the device data they call.</summary>
    public class MixPagesTests : StandInTest
    {

        [Fact]
        public void AutoMixSliderWriteIsShownBackByThePagesRead()
        {
            // as the gain and hold time sliders and the senior toggle write them
            Global.ms.mixInfo.SetPropertyByCtrolName("P_GAIN", 0, 12.7, "", 32768);
            Global.ms.mixInfo.SetPropertyByCtrolName("P_TIME", 0, 300);
            Global.ms.mixInfo.SetPropertyByCtrolName("P_SENIOR_MIX", 0, 1);
            WaitFor(() => stub.Params.ContainsKey(MixInfo.SeniorMixKey));
            Settle();
            Assert.Equal(new ushort[] { 12, 0, 300, 0, 0, 0 }, stub.Mixer["0/0001"]);
            // as ResetHomePageAutoMix reads them
            ProMixer shown = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0001").Value;
            Assert.Equal(12, shown.AutoLevel);
            Assert.Equal(300, shown.HoldTime);
            Assert.True(Global.ms.mixInfo.mMixerDevice.MaxInOutChangeVol);
        }

        [Fact]
        public void OnlyAPriorityTheDeviceChangedIsNoticedForThePage()
        {
            var notices = new System.Collections.Generic.List<NTProMixer>();
            Action<string, DevRelatedInfo, DevMess> seen = (guid, r, dm) => { if (dm is NTProMixer n) notices.Add(n); };
            DevDataOpr.Instance.CurDMChanged += seen;
            try
            {
                // a gain channel's entry ("CH19") and the level's entry with its priority kept are no notice
                new ProMixer("CH19") { Priority = 2 }.Send(rel, new RunTeleSet());
                Global.ms.mixInfo.SetPropertyByCtrolName("P_GAIN", 0, 5);
                // input 9's entry in the device's numbering
                new ProMixer("0019") { Priority = 4 }.Send(rel, new RunTeleSet());
                WaitFor(() => stub.Mixer.ContainsKey("0/0019"));
                Settle();
                NTProMixer notice = Assert.Single(notices);
                Assert.Equal(0x19, notice.Index);
                Assert.Equal(4, notice.Priority);
            }
            finally
            {
                DevDataOpr.Instance.CurDMChanged -= seen;
            }
        }

        [Fact]
        public void InputSettingsReachTheDeviceOnlyWhenSent()
        {
            MixerDevice md = Global.ms.mixInfo.mMixerDevice;
            ProMixer p = md.ProMixerList["CH13"];
            p.Priority = 3;
            p.MaxOpen = 4;
            p.IsMix = true;
            // a later command's answer shows that the edits sent nothing before it
            bool answered = false;
            rel.Answered += (cmd, data) => answered |= cmd == DataFrame.CmdSetParam;
            rel.DevMess.SetParam(new Param("a2000c", 1), true);
            WaitFor(() => answered);
            Assert.Empty(stub.Mixer);

            // as btnExcu sends each input
            p.Send(rel, md.RunTeleSetList[0]);
            WaitFor(() => md.ProMixerList["CH13"] != p);
            Assert.Equal(new ushort[] { 0, 0, 0, 3, 4, 1 }, stub.Mixer["0/CH13"]);
            Assert.Equal(3, md.ProMixerList["CH13"].Priority);
            Assert.True(md.ProMixerList["CH13"].IsMix);
        }

        [Fact]
        public void DEQBandsOfTwoInputsAreKeptApart()
        {
            // as the DEQ controls write band 0 for input 1 and input 2 (the channel buttons' paths)
            rel.DevMess.SetDEQBand("a100", 0, new Peq { Freq = 500, Gain = -3.5, Q = 2 });
            rel.DevMess.SetDEQBand("a101", 0, new Peq { Freq = 2000, Gain = 6, Q = 0.5 });
            WaitFor(() => stub.Params.ContainsKey("a101d02"));
            Assert.Equal(500u, stub.Params["a100d00"]);
            Assert.Equal(2000u, stub.Params["a101d00"]);
            // as a DEQ control shows each channel's band
            Peq in1 = rel.DevMess.GetDEQBand("a100", 0), in2 = rel.DevMess.GetDEQBand("a101", 0);
            Assert.Equal(new[] { 500, -3.5, 2 }, new[] { in1.Freq, in1.Gain, in1.Q });
            Assert.Equal(new[] { 2000, 6, 0.5 }, new[] { in2.Freq, in2.Gain, in2.Q });
            Assert.Equal(1000, rel.DevMess.GetDEQBand("a102", 0).Freq);
            Settle();
        }

        [Fact]
        public void DEQBandSetOnTheDeviceIsInThePagesDataOnceShown()
        {
            stub.Params["a101d00"] = 3639;
            stub.Params["a101d01"] = 32768 + 35;
            // as the page, shown, reads input 2's bands (its button's Tag)
            rel.DevMess.ReadDEQBands("a101").Wait();
            Peq shown = rel.DevMess.GetDEQBand("a101", 0);
            Assert.Equal(3639, shown.Freq);
            Assert.Equal(3.5, shown.Gain);
        }

        [Fact]
        public void MatrixCellsAreReadBackAfterAFreshStart()
        {
            rel.DevMess.SetMatrixCell(1, 2, 15, true);
            rel.DevMess.SetMatrixCell(2, 0, 3, true);
            WaitFor(() => stub.Params.ContainsKey(DevMess.MatrixCellKey(2, 0, 3)));
            Settle();

            // as the matrix page reads its matrices when it opens
            rel.DevMess = new DevMess(rel);
            for (int m = 0; m < 3; m++)
                rel.DevMess.ReadMatrix(m);
            WaitFor(() => rel.DevMess.GetMatrixCell(1, 2, 15) && rel.DevMess.GetMatrixCell(2, 0, 3));
            Assert.False(rel.DevMess.GetMatrixCell(1, 15, 2));
            Settle();
        }
    }
}
