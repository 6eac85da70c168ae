using System;
using System.Collections.Generic;
using System.Threading;
using DevOperate;
using WpfApp.Control;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The output pages' gain tasks, mute, phase, steps, link groups and levels against the device stand-in.</summary>
    public class OutputPageTests : StandInTest
    {
        // the input gain of a strip: gain in the low byte, channel in the byte above
        private static readonly BitcRodeRules gainRule = new BitcRodeRules { RuleName = "01", StartBit = 0, BitCount = 8 };
        private static readonly BitcRodeRules chanRule = new BitcRodeRules { RuleName = "10", StartBit = 8, BitCount = 8 };
        private readonly Param gainDef = new Param
        {
            Key = "a20010",
            Name = ManuParamName.InputAudioGain + "'",
            Navigate = ManuParamName.InAudioGainCHAN + " LR",
            IsUser = true,
            Rules = { gainRule, chanRule }
        };

        public OutputPageTests()
        {
            lock (DevMess.Pdlst)
                DevMess.Pdlst.Add(gainDef);
        }

        public override void Dispose()
        {
            // every answer in: none of this device's is left for the next test to parse
            Settle();
            lock (DevMess.Pdlst)
                DevMess.Pdlst.Remove(gainDef);
            base.Dispose();
        }

        [Fact]
        public void GainTaskReachesTheDeviceWithItsChannelAndGain()
        {
            DevTaskMess task = new DevTaskMess { Par = new GainPar { Gain = -6, Navi = gainDef.Navigate, Id = 3 }.ToPar(), Task = TaskType.NN };
            lock (DevTaskInfoQueue.FloVcaMap)
                DevTaskInfoQueue.FloVcaMap[3] = new Stack<DevTaskMess>();
            DevTaskInfoQueue.FloVcaMap[3].Enqueue(task);
            WaitFor(() => stub.Params.ContainsKey("a20010"));
            List<byte> sent = new List<byte>(BitConverter.GetBytes(stub.Params["a20010"]));
            Assert.Equal(3, BitOperation.ReadBoolMess(chanRule, ref sent));
            Assert.Equal(-6, GroupTask.GetGain(new StackItem { Send = BitOperation.WriteMess(gainDef, (int)stub.Params["a20010"]) }));
            Assert.Empty(DevTaskInfoQueue.FloVcaMap[3]);
        }

        [Fact]
        public void SwitchFieldsOfAMessageFollowTheirRules()
        {
            Param p = new Param { Key = "a2", Rules = { new BitcRodeRules { StartBit = 0 }, new BitcRodeRules { StartBit = 8, BitCount = 4 } } };
            string mess = BitOperation.WriteMess(p, 0x12f0);
            Assert.Equal("0xa2000015f1", BitOperation.WriteBoolMess(p, new byte[] { 1, 5 }, ref mess));
            Assert.Equal("0xa200000200", BitOperation.WriteBoolMess(p, null, ref mess));
            string off = BitOperation.WriteMess(p, 0xf0);
            Assert.Equal("", BitOperation.WriteBoolMess(p, null, ref off));
        }

        [Fact]
        public void MutePhaseAndStepsGoOutUnderTheirChannelCodes()
        {
            // what FrmOutput does for CH0's mute, CH3's phase, a step up of CH0, a step down of CH5
            // (drained as 0x04 -> 0x0a, 0x28 -> 0x29) and the global gain, kept for every channel
            DevMess mess = rel.DevMess;
            mess.SetCode("0x07", (byte)1);
            mess.SetSoftMute("CH0", 1);
            mess.SetCode("0x22", (byte)1);
            mess.SetPhase("CH3", 1);
            Param up = new Param("CH0", "004");
            Param step = new Param("CH5", "029");
            Assert.Equal("0x28", step.Cmd);
            mess.SetCode("0x0a", up.Mess);
            mess.SetCode("0x29", step.Mess);
            mess.SetGain("ALL", 250, -1);
            WaitFor(() => stub.Params.ContainsKey("0x29"));
            Assert.Equal(1u, stub.Params["0x07"]);
            Assert.Equal(1u, stub.Params["0x22"]);
            Assert.Equal(0x04u, stub.Params["0x0a"]);
            Assert.Equal(0x29u, stub.Params["0x29"]);
            Assert.Equal(1, mess.SoftMute["CH0"]);
            Assert.Equal(1, mess.Phase["CH3"]);
            Assert.Equal(250, mess.Gain["CH7"]);
            // the strips' 0.5 step, as FrmOutput hands it to them: a setting of the page, kept, not written
            Assert.Equal(0.5, new Param { Name = Consts.MessStep, tempValue = 0.5 }.tempValue);
        }

        [Fact]
        public void LinkedChannelsComeBackInTheirGroupsAndFollowAStepUnderTheirOwnCode()
        {
            // the output page's channels are the device's outputs
            string[] chans = rel.ChannelSum;
            Assert.Equal(8, chans.Length);
            stub.Params["ch4_link"] = 1;
            stub.Params["ch5_link"] = 1;
            stub.Params["ch6_link"] = 2;
            stub.Params["ch7_link"] = 2;
            rel.DevMess.ReadLinkInfo(chans);
            WaitFor(() => Array.TrueForAll(chans, c => rel.DevMess.Find(DevMess.LinkKey(c)) != null));
            Assert.Equal(new[] { "CH4,CH5", "CH6,CH7" }, rel.DevMess.GetLinkInfo(chans));

            // a step up of CH4 is copied to CH5 under CH5's code and drained as 0x28 -> 0x29
            Param copy = new Param("CH5", Param.StepCode("CH5", "024"));
            Assert.Equal("0x28", copy.Cmd);
            rel.DevMess.SetCode("0x29", copy.Mess);
            WaitFor(() => stub.Params.ContainsKey("0x29"));
            Assert.Equal(0x28u, stub.Params["0x29"]);
            Assert.Equal("031", Param.StepCode("CH7", "02d"));
        }

        [Fact]
        public void LevelsTheDeviceReportsReachTheMeters()
        {
            stub.Levels[2] = 0.75f;
            rel.Send(DataFrame.CmdLevels, new byte[0]);
            WaitFor(() => OnlyShowVU.UsbVU[2] != null && OnlyShowVU.UsbVU[2][0] == 0.75f);
            Assert.Equal(0f, OnlyShowVU.UsbVU[1][0]);
        }
    }
}
