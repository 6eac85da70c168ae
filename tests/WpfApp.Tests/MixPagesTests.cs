using System;
using DevOperate;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The auto-mix, DEQ and matrix mix pages' commands, through the device data they call.</summary>
    public class MixPagesTests : StandInTest
    {

        [Fact]
        public void AutoMixSettingWrittenByControlNameReachesTheDevice()
        {
            // as the gain slider and the senior toggle write them
            Global.ms.mixInfo.SetPropertyByCtrolName("P_GAIN", 0, 12.7, "", 32768);
            Global.ms.mixInfo.SetPropertyByCtrolName("P_SENIOR_MIX", 0, 1);
            string gain = Global.ms.mixInfo.mParamList.Find(p => p.CtrlName == "P_GAIN").Key;
            WaitFor(() => stub.Params.ContainsKey(MixInfo.SeniorMixKey));
            Assert.Equal(32780u, stub.Params[gain]);
            Assert.Equal(1u, stub.Params[MixInfo.SeniorMixKey]);
            Assert.True(Global.ms.mixInfo.mMixerDevice.MaxInOutChangeVol);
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
        public void DEQBandChangeReachesTheDeviceForItsChannel()
        {
            rel.DevMess.SetDEQBand(Consts.OutChannel, 2, new Peq { Freq = 1000, Gain = -3.5, Q = 2 });
            WaitFor(() => stub.Params.ContainsKey(Consts.OutChannel + "d22"));
            Assert.Equal(1000u, stub.Params[Consts.OutChannel + "d20"]);
            Assert.Equal(32733u, stub.Params[Consts.OutChannel + "d21"]);
            Assert.Equal(200u, stub.Params[Consts.OutChannel + "d22"]);
            Assert.False(stub.Params.ContainsKey(Consts.InChannel + "d20"));
        }

        [Fact]
        public void MatrixCellChangeReachesTheDeviceAndReadsBack()
        {
            rel.DevMess.SetMatrixCell(1, 2, 15, true);
            WaitFor(() => stub.Params.ContainsKey(DevMess.MatrixCellKey(1, 2, 15)));
            Assert.Equal(1u, stub.Params[DevMess.MatrixCellKey(1, 2, 15)]);

            rel.DevMess = new DevMess(rel);
            rel.DevMess.ReadParam(DevMess.MatrixCellKey(1, 2, 15));
            WaitFor(() => rel.DevMess.GetMatrixCell(1, 2, 15));
            Assert.False(rel.DevMess.GetMatrixCell(1, 15, 2));
        }
    }
}
