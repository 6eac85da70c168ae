using System;
using System.Threading.Tasks;
using DevOperate;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The input pages' commands (ALInputControl, FrmInput_DIF440) through DevMess / DevDataOpr, answers through DataReceive.</summary>
    public class InputPageTests : StandInTest
    {

        [Fact]
        public void SourceButtonWritesTheChannelModeAfterItsDelay()
        {
            // the control finds "{Channel}Mode" among what the device reported
            rel.DevMess.ReadParam("AMode");
            WaitFor(() => rel.DevMess.Find("AMode") != null);
            rel.DevMess.Find("AMode").SetAction((uint)ProInputMode.Mic, 1000);
            Assert.False(stub.Params.ContainsKey("amode"));
            WaitFor(() => stub.Params.ContainsKey("amode"));
            Assert.Equal((uint)ProInputMode.Mic, stub.Params["amode"]);
            Assert.False(stub.Params.ContainsKey("bmode"));
        }

        [Fact]
        public async Task MuteAndSensitivityReachTheDeviceUnderItsNameAndChannel()
        {
            stub.DeviceName = "Hall";
            await rel.DevReadIDInfo(DevType.ANC);
            DevMess mess = rel.DevMess;
            Param.ExecAction(delegate
            {
                foreach (string item in rel.NameInIQAudio)
                {
                    mess.SetFeature($"{item}_B_Src_Gain_Mute", "1");
                    mess.SetFeature($"{item}_B_SmartSignal_Mute", "0", true);
                }
            });
            foreach (string item in rel.NameInIQAudio)
                mess.SetFeature($"{item}_A_SmallShock", "2");
            WaitFor(() => stub.Params.ContainsKey("hall_a_smallshock"));
            Assert.Equal(1u, stub.Params["hall_b_src_gain_mute"]);
            Assert.Equal(0u, stub.Params["hall_b_smartsignal_mute"]);
            Assert.Equal(2u, stub.Params["hall_a_smallshock"]);
            Assert.False(stub.Params.ContainsKey("hall_b_smallshock"));
        }

        [Fact]
        public void FeatureTheDeviceAlreadyHasIsSentAgainOnlyWhenForced()
        {
            rel.DevMess.SetFeature("Hall_A_Phase", "1");
            WaitFor(() => stub.Params.ContainsKey("hall_a_phase"));
            stub.Params.Remove("hall_a_phase");
            rel.DevMess.SetFeature("Hall_A_Phase", "1");
            rel.DevMess.SetFeature("Hall_A_48V_Phantom", "1");
            WaitFor(() => stub.Params.ContainsKey("hall_a_48v_phantom"));
            Assert.False(stub.Params.ContainsKey("hall_a_phase"));
            rel.DevMess.SetFeature("Hall_A_Phase", "1", true);
            WaitFor(() => stub.Params.ContainsKey("hall_a_phase"));
        }

        [Fact]
        public void SignalPresenceReportArrivesForTheRightInput()
        {
            stub.SignalPresence[2] = 1;
            string reported = null;
            Action<string> onReport = key => reported = key;
            DataReceive.dataReceive.ReadSignalPresenceEvent += onReport;
            try
            {
                string guid = rel.guid.ToString();
                DevDataOpr.Instance.Send($"12>INPUT:!{guid},AUDIO.INPUTSENS,3", guid);
                WaitFor(() => reported == guid);
                Assert.Equal(new byte[] { 0, 0, 1, 0 }, rel.DevMess.SignalPresence);
            }
            finally
            {
                DataReceive.dataReceive.ReadSignalPresenceEvent -= onReport;
            }
        }

        [Fact]
        public void ChannelSettingReachesTheDeviceAndComesBackAsThatChannelsChange()
        {
            // FrmALInput: MainWindow.SettingDialog writes for each selected channel, OnDeviceChanged reads the report
            rel.DevMess.SetChanParam(new[] { "1", "3" }, "DECHO_INSEL.SRC", 2);
            WaitFor(() => rel.DevMess.device_chan == "3" && rel.changed.Count > 0);
            Assert.Equal(2u, stub.Params["1_decho_insel.src"]);
            Assert.Equal(2u, stub.Params["3_decho_insel.src"]);
            Assert.Equal("_DECHO_INSEL.SRC", (string)rel.changed[0].t);
            Assert.Equal(2, rel.DevMess.device_data);
        }
    }
}
