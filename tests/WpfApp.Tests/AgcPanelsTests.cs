using System;
using System.Linq;
using DevOperate;
using WpfApp.Control;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The AGC page's curve, refresh, links and read when shown, and the AEC, AFC and reverb panels' writes, through the device data they call.</summary>
    public class AgcPanelsTests : StandInTest
    {

        [Fact]
        public void AgcValuesReachTheDeviceAndAreReadBackIntoWhatThePageShows()
        {
            // as the target threshold, attack and attack threshold sliders of input 1 set and send them
            string result;
            AGC.Instance().SetThrd(-20, "Input", "Input_Channel0", out result);
            Assert.Equal("True", result);
            AGC.Instance().SetValue(300, "AGC_Attack", "Input", "Input_Channel0", false, out result);
            AGC.Instance().SetVolHighThrd(-40, "Input", "Input_Channel0", out result);
            UdpSend.GetInstance().SendCommandSetDataAgc25();
            WaitFor(() => stub.Params.ContainsKey("input.input_channel0.thrd"));
            // the attack threshold goes in the other packet
            Assert.False(stub.Params.ContainsKey("input.input_channel0.volhighthrd_value"));
            UdpSend.GetInstance().SendCommandSetDataAgc30();
            WaitFor(() => stub.Params.ContainsKey("input.input_channel0.volhighthrd_value"));
            Settle();

            // a fresh start: the page, shown, reads the device's values and shows them (UpdateTimer_Elapsed)
            rel.DevMess = new DevMess(rel);
            rel.DevMess.ReadParam("input.", DataFrame.CmdReadParams);
            WaitFor(() => rel.DevMess.Find("input.input_channel0.thrd") != null);
            Settle();
            DevPara.AGCChannel shown = DevPara.GetInstance().setpt[0].Input.Input_Channel0;
            Assert.Equal(-20, shown.Thrd.Value);
            Assert.Equal(-40, shown.VolHighThrd_Value.Value);
            Assert.Equal(300u, shown.AGC_Attack.Value.value);
        }

        [Fact]
        public void AgcSliderMovedBeforeAChannelIsChosenWritesNothing()
        {
            string result;
            AGC.Instance().SetThrd(-20, "Input", "", out result);
            Assert.Equal("False", result);
            Assert.Null(rel.DevMess.Find("input..thrd"));
        }

        /// <summary>The AGC page's channels (its buttons' Tags).</summary>
        private static readonly string[] Chans = { "Input_Channel0", "Input_Channel1", "Input_Channel2", "Input_Channel3" };

        /// <summary>As an AGC slider's handler writes the attack of chan: kept, and the curve sent when it was.</summary>
        private static void MoveAttack(string chan, uint v)
        {
            string result;
            AGC.Instance().SetValue(v, "AGC_Attack", "Input", chan, false, out result);
            if (bool.Parse(result))
                UdpSend.GetInstance().SendCommandSetDataAgc25();
        }

        [Fact]
        public void AgcRefreshOfTwoChannelsLeavesTheDeviceAsItWas()
        {
            stub.Params["input.input_channel0.agc_attack"] = 1601;
            stub.Params["input.input_channel1.agc_attack"] = 11520;
            // the page shown: it reads the device, then shows inputs 1 and 2, whose sliders' handlers take what is shown
            AGC.Instance().ReadShown(rel.DevMess, "Input", Chans);
            WaitFor(() => rel.DevMess.Find("input.input_channel1.agc_attack") != null);
            AGC.Instance().Show(() => { MoveAttack(Chans[0], 4); MoveAttack(Chans[1], 0); });
            // a move of input 2 writes it, and the curve it sends holds input 1's as the device has it
            MoveAttack(Chans[1], 300);
            WaitFor(() => stub.Params["input.input_channel1.agc_attack"] == 300);
            Assert.Equal(1601u, stub.Params["input.input_channel0.agc_attack"]);
            Settle();
        }

        [Fact]
        public void AgcMoveOnALinkedChannelReachesBoth()
        {
            stub.Params["input_channel0_link"] = 1;
            stub.Params["input_channel1_link"] = 2;
            stub.Params["input_channel2_link"] = 1;
            AGC.Instance().ReadShown(rel.DevMess, "Input", Chans);
            WaitFor(() => rel.DevMess.Find(DevMess.LinkKey(Chans[3])) != null);
            // a click on input 1 finds the channel linked with it (GetLinkInfo); its target threshold slider writes both
            string code = "", result;
            string linked = Assert.Single(AGC.Instance().GetLinkChannel(Chans[0], ref code));
            Assert.Equal(Chans[2], linked, ignoreCase: true);
            AGC.Instance().SetThrd(30, "Input", Chans[0], out result);
            AGC.Instance().SetThrd(30, "Input", linked, out result);
            UdpSend.GetInstance().SendCommandSetDataAgc25();
            WaitFor(() => stub.Params.ContainsKey("input.input_channel2.thrd"));
            Assert.Equal(30u, stub.Params["input.input_channel0.thrd"]);
            Assert.Equal(30u, stub.Params["input.input_channel2.thrd"]);
            Settle();
        }

        [Fact]
        public void PanelValuesSetOnTheDeviceAreInThePagesDataOnceShown()
        {
            stub.Params["a20c03"] = 5;
            stub.Params["a10c00"] = 1;
            stub.Params["e11a12"] = 0;
            stub.Params["a1011950"] = 1;
            stub.Params["reverb.eqbypass"] = 1;
            AGC.Instance().ReadShown(rel.DevMess, "Input", Chans);
            WaitFor(() => rel[ModName.Reverb][ParamName.EqBypass].Value && rel.DevMess.Find("a1011950") != null);
            // as the AGC panel (channel 5, on), the AEC (local input 3 routed) and the AFC (on) show them
            Assert.Equal(5, rel.DevMess.GetParamWithoutDefault("a20c03").A0);
            Assert.Equal(1, rel.DevMess.GetParam("a10" + "C00").Level);
            Assert.True(rel.DevMess.GetParam("e11a12").IsValid());
            Assert.Equal(1, rel.DevMess.GetParam("a1011" + "95").Level);
            Settle();
        }

        [Fact]
        public void AgcPacketTheDeviceAppliedBecomesItsData()
        {
            byte[] data = DevMess.ParamData("input.input_channel1.volhighthrd_value", 7)
                .Concat(DevMess.ParamData("input.input_channel2.volhighthrd_value", 9)).ToArray();
            DataReceive.Instance.Parse(rel.Equipment, DeviceStub.DeviceStub.Build(DataFrame.CmdAgc30, data));
            Assert.Equal(7, rel.DevMess.GetParam("input.input_channel1.volhighthrd_value").Level);
            Assert.Equal(9, rel.DevMess.GetParam("input.input_channel2.volhighthrd_value").Level);
        }

        [Fact]
        public void AecRoutingToggleWritesOneOfItsTwoPaths()
        {
            // LocalBtn_Click on local input 10 (Title "A"), checked
            SysControl.SetParam(rel.DevMess, "e11a1" + "A".ToLower(), 0);
            WaitFor(() => stub.Params.ContainsKey("e11a1a"));
            Assert.Equal(0u, stub.Params["e11a1a"]);
            Assert.False(stub.Params.ContainsKey("e10a1a"));
            // ResetButton: the local button is checked (e11a1a valid, level 0), the remote one not
            Param p = rel.DevMess.GetParam("e11a1a");
            Assert.True(p.IsValid() && p.Level == 0);
            Assert.False(rel.DevMess.GetParam("e10a1a").IsValid());
            // OutputBtn_Click on output 7, checked; ResetButton reads its first value
            SysControl.SetParam(rel.DevMess, "b21b1" + "7", 0);
            Assert.Equal(0, rel.DevMess.GetParam("b21b17").Vals[0].A0);
            Settle();
        }

        [Fact]
        public void AfcOnThenOffWritesOneThenZero()
        {
            // SetAFCBypass of the local unit (channel "1" + "1") for InChannel a1011, with the button's new state
            SysControl.SetParam(rel.DevMess, "a10" + "11" + "950", 1);
            WaitFor(() => stub.Params.ContainsKey("a1011950"));
            Assert.Equal(1u, stub.Params["a1011950"]);
            SysControl.SetParam(rel.DevMess, "a10" + "11" + "950", 0);
            WaitFor(() => stub.Params["a1011950"] == 0);
            Settle();
            // ResetButton reads the on/off at InChannel + "95"
            Assert.Equal(0, rel.DevMess.GetParam("a1011" + "95").Level);
        }

        [Fact]
        public void ReverbSliderValueReachesTheDevice()
        {
            // slider_SliderValueChanged: the Param of the slider's Tag (ResetButton's) takes the value
            Param p = null;
            ControlExtend.GetValue(new Param("reverb.dry", 0) { Owner = rel.DevMess }, ref p);
            p.tempValue = 40;
            WaitFor(() => stub.Params.ContainsKey("reverb.dry"));
            Assert.Equal(40u, stub.Params["reverb.dry"]);
            Assert.Equal(40, rel.DevMess.GetParam("reverb.dry").Level);
            Settle();
        }

        [Fact]
        public void ReverbBypassIsWrittenAndReadBack()
        {
            ((Parameter<bool>)rel[ModName.Reverb][ParamName.EqBypass]).ExtendSet(true);
            uint kept = 0;
            WaitFor(() => stub.Params.TryGetValue("reverb.eqbypass", out kept) && kept == 1);
            Settle();

            rel.DevMess = new DevMess(rel);
            Assert.False(rel[ModName.Reverb][ParamName.EqBypass].Value);
            rel.DevMess.ReadParam("reverb.eqbypass");
            WaitFor(() => rel[ModName.Reverb][ParamName.EqBypass].Value);
        }
    }
}
