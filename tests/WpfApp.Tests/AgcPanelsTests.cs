using System;
using System.Linq;
using DevOperate;
using WpfApp.Control;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The AGC page's curve and the AEC, AFC and reverb panels' writes, through the device data they call.</summary>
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
            // OutputBtn_Click on output 7, unchecked; ResetButton reads its first value
            SysControl.SetParam(rel.DevMess, "b21b1" + "7", 0);
            Assert.Equal(0, rel.DevMess.GetParam("b21b17").Vals[0].A0);
            Settle();
        }

        [Fact]
        public void AfcOnOffWrittenAtItsPathReadsBackOnTheChannel()
        {
            // SetAFCBypass of the local unit (channel "1" + "1") for InChannel a1011
            SysControl.SetParam(rel.DevMess, "a10" + "11" + "950", 1);
            WaitFor(() => stub.Params.ContainsKey("a1011950"));
            Assert.Equal(1u, stub.Params["a1011950"]);

            rel.DevMess = new DevMess(rel);
            rel.DevMess.ReadParam("a1011950");
            WaitFor(() => rel.DevMess.GetParamWithoutDefault("a1011950").IsValid());
            // ResetButton reads the on/off at InChannel + "95"
            Assert.Equal(1, rel.DevMess.GetParam("a1011" + "95").Level);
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
