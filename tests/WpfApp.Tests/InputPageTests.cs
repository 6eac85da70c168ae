using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevOperate;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>
    /// The input pages' commands (FrmALInput with its ALInputControls, FrmInput_DIF440) through the
    /// non-UI methods their handlers call (DevMess, DevDataOpr), answers through DataReceive into what
    /// the pages read. The pages themselves cannot load here: none of their own code runs.
    /// </summary>
    public class InputPageTests : StandInTest
    {

        [Fact]
        public void ModesSetAsTwoChannelsClicksSetThemReachTheDeviceAfterTheirDelayAndComeBackInTheChangeRecord()
        {
            // as FrmALInput reads its input controls' "{Channel}Mode" when it opens, and a Mic click finds it and sets it after a delay
            foreach (string chan in new[] { "IN1_In", "IN3_In" })
                rel.DevMess.ReadParam(chan + "Mode");
            WaitFor(() => rel.DevMess.Find("IN1_InMode") != null && rel.DevMess.Find("IN3_InMode") != null);
            rel.DevMess.Find("IN1_InMode").SetAction((uint)ProInputMode.Mic, 500);
            rel.DevMess.Find("IN3_InMode").SetAction((uint)ProInputMode.Mic, 500);
            Assert.False(stub.Params.ContainsKey("in1_inmode"));
            WaitFor(() => stub.Params.ContainsKey("in1_inmode") && stub.Params.ContainsKey("in3_inmode"));
            Assert.Equal((uint)ProInputMode.Mic, stub.Params["in1_inmode"]);
            Assert.Equal((uint)ProInputMode.Mic, stub.Params["in3_inmode"]);
            Assert.False(stub.Params.ContainsKey("in2_inmode"));
            // back in the change record the page reads (rel.changed): the report of one of the two channels
            Settle();
            Assert.Equal((ushort)ProInputMode.Mic, rel.DevMess.device_data);
            Assert.Equal("_InMode", (string)rel.changed[0].t);
        }

        [Fact]
        public void ValuesTheDeviceHoldsComeBackWhenThePageOpensUnderTheNamesItChecks()
        {
            foreach (string chan in new[] { "in1", "in2" })
            {
                stub.Params[chan + "_in.insource"] = 0x83;
                stub.Params[chan + "_inmode"] = (uint)ProInputMode.Line;
                stub.Params[chan + "_indsp.digital"] = 300;
                stub.Params[chan + "_inana.dgexp_threold"] = 900;
            }
            // each report as OnDeviceChanged reads it: channel, changed name, value; raised under the
            // device's lock, so a page putting back the report before cannot take its place (FrmBase)
            List<string> seen = new List<string>();
            Action<string, DevRelatedInfo, DevMess> onChange = (guid, r, mess) => { lock (seen) seen.Add($"{mess.device_chan}{r.changed[0].t}={mess.device_data}{(System.Threading.Monitor.IsEntered(r) ? "" : " unlocked")}"); };
            DevDataOpr.Instance.CurDMChanged += onChange;
            try
            {
                // the keys FrmALInput_Loaded reads for its input controls ("{strip}_In")
                foreach (string chan in new[] { "IN1", "IN2" })
                    foreach (string key in new[] { $"{chan}_InMode", DevMess.ChanKey(chan, "In.InSource"), DevMess.ChanKey(chan, "_InDsp.Digital"), DevMess.ChanKey(chan, "_InAna.DGExp_Threold") })
                        rel.DevMess.ReadParam(key);
                WaitFor(() => seen.Count == 8);
            }
            finally
            {
                DevDataOpr.Instance.CurDMChanged -= onChange;
            }
            foreach (string chan in new[] { "IN1", "IN2" })
            {
                Assert.Contains($"{chan}_In.InSource={0x83}", seen);
                Assert.Contains($"{chan}_InMode={(int)ProInputMode.Line}", seen);
                Assert.Contains($"{chan}_InDsp.Digital=300", seen);
                Assert.Contains($"{chan}_InAna.DGExp_Threold=900", seen);
            }
            // a strip's slider set to 0 (GainControl.InputParam_ValueChanged) differs from the read value: it is sent
            rel[DevMess.ChanKey("IN1", "_InDsp.Digital")] = 0;
            WaitFor(() => stub.Params["in1_indsp.digital"] == 0);
        }

        [Fact]
        public async Task SensitivityAnd48VOfTwoChannelsReachTheDeviceAndAMutePressWritesAValidMode()
        {
            stub.DeviceName = "Hall";
            await rel.DevReadIDInfo(DevType.ANC);
            DevMess mess = rel.DevMess;
            // the places chosen in the controls' lists, as their workers send them: sensitivity on, 48 V on
            foreach (string chan in new[] { "IN1_In", "IN2_In" })
                foreach (string item in rel.NameInIQAudio)
                {
                    mess.SetFeature($"{item}_{chan}_SmallShock", ((int)ActiveSoundLevel.Enable).ToString());
                    mess.SetFeature($"{item}_{chan}_48V_Phantom", ((int)True_False.True).ToString());
                }
            // a Mute press on IN1 (its mode and source read as the page opened): its mutes, then its mode set to the sensitivity's place
            mess.ReadParam("IN1_InMode");
            mess.ReadParam("IN1_InSrc");
            WaitFor(() => mess.Find("IN1_InMode") != null && mess.Find("IN1_InSrc") != null);
            Param.ExecAction(delegate
            {
                foreach (string item in rel.NameInIQAudio)
                {
                    mess.SetFeature($"{item}_IN1_In_Src_Gain_Mute", "1");
                    mess.SetFeature($"{item}_IN1_In_SmartSignal_Mute", "0", true);
                }
            });
            mess.Find("IN1_InMode").SetAction((uint)ActiveSoundLevel.Enable, 500);
            WaitFor(() => stub.Params.ContainsKey("in1_inmode"));
            Assert.True(Enum.IsDefined(typeof(ProInputMode), (int)stub.Params["in1_inmode"]));
            Assert.Equal(1u, stub.Params["hall_in1_in_src_gain_mute"]);
            Assert.Equal(0u, stub.Params["hall_in1_in_smartsignal_mute"]);
            foreach (string chan in new[] { "in1", "in2" })
            {
                Assert.Equal((uint)ActiveSoundLevel.Enable, stub.Params[$"hall_{chan}_in_smallshock"]);
                Assert.Equal((uint)True_False.True, stub.Params[$"hall_{chan}_in_48v_phantom"]);
            }
        }

        [Fact]
        public void PhaseOnThenOffWritesOneThenZeroAndAValueTheDeviceHasIsSentAgainOnlyWhenForced()
        {
            rel.DevMess.SetFeature("Hall_IN1_In_Phase", "1");
            WaitFor(() => stub.Params.ContainsKey("hall_in1_in_phase"));
            Assert.Equal(1u, stub.Params["hall_in1_in_phase"]);
            stub.Params.Remove("hall_in1_in_phase");
            rel.DevMess.SetFeature("Hall_IN1_In_Phase", "1");
            rel.DevMess.SetFeature("Hall_IN1_In_48V_Phantom", "1");
            WaitFor(() => stub.Params.ContainsKey("hall_in1_in_48v_phantom"));
            Assert.False(stub.Params.ContainsKey("hall_in1_in_phase"));
            rel.DevMess.SetFeature("Hall_IN1_In_Phase", "1", true);
            WaitFor(() => stub.Params.ContainsKey("hall_in1_in_phase"));
            rel.DevMess.SetFeature("Hall_IN1_In_Phase", "0");
            WaitFor(() => stub.Params["hall_in1_in_phase"] == 0);
        }

        [Fact]
        public async Task SignalPresenceIsAskedWithTheDevicesAddressAndAnsweredForTheRightInput()
        {
            // the text FrmInput_DIF440.Reset sends (page opened, device changed), addressed by the device's MAC as a number, read at connect
            await rel.DevReadIDInfo(DevType.ANC);
            stub.SignalPresence[2] = 1;
            string guid = rel.guid.ToString();
            int reports = 0;
            Action<string> onReport = key => reports += key == guid ? 1 : 0;
            DataReceive.dataReceive.ReadSignalPresenceEvent += onReport;
            try
            {
                DevDataOpr.Instance.Send($"{int.Parse(rel.MachineMac) + 1}>INPUT:!{guid},AUDIO.INPUTSENS,3", guid);
                DevDataOpr.Instance.Send($"{int.Parse(rel.MachineMac)}>INPUT:!{guid},AUDIO.INPUTSENS,3", guid);
                WaitFor(() => reports > 0);
                Settle();
                Assert.Equal(1, reports);
                Assert.Equal(new byte[] { 0, 0, 1, 0 }, rel.DevMess.SignalPresence);
            }
            finally
            {
                DataReceive.dataReceive.ReadSignalPresenceEvent -= onReport;
            }
        }

        [Fact]
        public void SourceOfTwoChannelsReachesTheDeviceWithItsEchoInputAndComesBackInTheChangeRecord()
        {
            // DevMess.SetChanParam, which FrmALInput's source change reaches through MainWindow.SettingDialog, writes the
            // source to the selected channels; the report comes back as "_In.InSource" in what OnDeviceChanged reads
            string[] chans = { "IN1", "IN3" };
            rel.DevMess.SetChanParam(chans, "In.InSource", 0x82);
            WaitFor(() => rel.DevMess.device_chan == "IN3" && rel.changed.Count > 0 && (string)rel.changed[0].t == "_In.InSource");
            Assert.Equal(0x82, rel.DevMess.device_data);
            Assert.Equal(0x82u, stub.Params["in1_in.insource"]);
            // then the echo canceller's input: the device's input of that source (_DevChanMap), by its last digit from 1
            string input;
            Assert.True(new Config()._DevCallVC[rel.guid.ToString()]._DevChanMap.TryGetValue(0x82, out input));
            rel.DevMess.SetChanParam(chans, "DECHO_INSEL.SRC", (uint)input.Last() - 0x31);
            WaitFor(() => rel.DevMess.device_chan == "IN3" && (string)rel.changed[0].t == "_DECHO_INSEL.SRC");
            Assert.Equal(2u, stub.Params["in1_decho_insel.src"]);
            Assert.Equal(2u, stub.Params["in3_decho_insel.src"]);
        }

        [Fact]
        public void SampleRateReadFromTheDeviceReadsAsThePageComparesIt()
        {
            // the sample rate as FrmALInput reads it when it opens; its source change refuses source 0x86 at "192K"
            stub.Params["in1_samplerate"] = 192000;
            rel.DevMess.ReadParam(DevMess.ChanKey("IN1", "SampleRate"));
            WaitFor(() => rel.DevMess.Find("IN1_SampleRate") != null);
            Assert.Equal("192K", rel.DevMess.GetStr("IN1", "SampleRate"));
            Assert.Equal("0", rel.DevMess.GetStr("IN2", "SampleRate"));
        }
    }
}
