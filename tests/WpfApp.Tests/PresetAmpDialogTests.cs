using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppControl;
using DevOperate;
using DevOperate.AMP;
using DevOperate.Section;
using Newtonsoft.Json;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The channel preset, noise gate, remote control and amplifier dialogs' path to the device.</summary>
    public class PresetAmpDialogTests : StandInTest
    {
        /// <summary>
        /// A fresh temp file for each test, since xUnit builds a new instance per test.
        /// </summary>
        private readonly string path = Path.GetTempFileName();

        public override void Dispose()
        {
            base.Dispose();
            File.Delete(path);
        }

        private uint? Kept(string key)
        {
            lock (stub)
            {
                uint value;
                return stub.Params.TryGetValue(key, out value) ? value : (uint?)null;
            }
        }

        [Fact]
        public void ChannelPresetIsSavedLoadedBackAndLocked()
        {
            MasterDevice dev = Master.Device;
            Assert.Same(rel, dev.Rel);
            // the mix state the dialog sends for a preset is the one the device last answered for it
            PresetsStatus presets = dev.OutputSystem.PresetsStatus;
            // Preset 2 is switched on, and the wait holds until the answer updates
            // PresetMixState[2]; preset 1's state must stay false, so only the named preset
            // changes.
            dev.OutputPreset(true, presets.PresetNames[2]);
            WaitFor(() => presets.PresetMixState[2]);
            Assert.True(stub.PresetMix);
            Assert.False(presets.PresetMixState[1]);
            dev.OutputPreset(false, presets.PresetNames[2]);
            WaitFor(() => !presets.PresetMixState[2]);

            // OK keeps the locks set in the dialog: closing goes back to them
            dev.Channels[0].Lock.Lock();
            dev.PresetLock.Lock();
            // releaseAll followed by SetDefault leaves both locks set, the state that OK keeps.
            dev.releaseAll();
            dev.Channels[0].Lock.SetDefault();
            dev.PresetLock.SetDefault();
            Assert.True(dev.Channels[0].Lock.Status);
            Assert.True(dev.PresetLock.Status);
            // The saved sections are keyed by device name and the channels are numbered from 1, so
            // Channels[0] is "CH1".
            Dictionary<string, Dictionary<string, string>> saved = ControlTools.DataContractSerializerWriteConfigINI(path);
            Assert.Equal("True", saved[dev.Name]["CH1"]);
            Assert.Equal("False", saved[dev.Name]["CH2"]);

            // closing the dialog goes back to what was saved
            dev.PresetLock.Unlock();
            dev.PresetLock.SetDefault();
            Assert.True(dev.PresetLock.Status);

            // Both locks are cleared first, so the asserts below can only pass if reading the file
            // restores them.
            dev.Channels[0].Lock.Keep(false, false);
            dev.PresetLock.Keep(false, false);
            ControlTools.DataContractSerializerReadConfigINI(path);
            Assert.True(dev.Channels[0].Lock.Status);
            Assert.False(dev.Channels[0].Lock.isChannelAllowReset());
            Assert.False(dev.Channels[1].Lock.Status);
            Assert.True(dev.PresetLock.Status);
        }

        [Fact]
        public void NoiseGatesSetAsOkSetsThemReachTheDeviceAndAreReadBack()
        {
            int answered = 0;
            // Counts only the answers to parameter writes, which is how the test knows every gate
            // write has landed.
            rel.Answered += (cmd, data) => answered += cmd == DataFrame.CmdSetParam ? 1 : 0;
            MasterDevice dev = Master.Device;
            uint threshold = (uint)PRO_PARA_INDEX.MicNoiseGateThreshold, hold = (uint)PRO_PARA_INDEX.MicNoiseGateHold;
            // as FrmNGSetting's OK: the line values into the first two lines, then the six gates to the device
            foreach (DevChannel chan in dev.Lines.Take(2))
            {
                chan.NoiseGate.Param.First(p => p.Index == threshold).Value = -42;
                chan.NoiseGate.Param.First(p => p.Index == hold).Value = 250;
            }
            MicNoiseGate line = dev.Lines[0].NoiseGate, mic = new MicNoiseGate { NGEnabled = true };
            mic.Param.First(p => p.Index == threshold).Value = -30;
            // Six gates go out: Lines[0]'s gate four times, the enabled mic gate at -30, and a
            // default gate.
            IXTEDORSoundEngine.Instance.devicesSetMicNoiseGates(new List<MicNoiseGate> { line, line, line, line, mic, new MicNoiseGate() });
            // every write is answered: wait for all answers before the data is replaced
            int written = rel.DevMess.Params.Count;
            // Waits until the number of answered writes equals the number of parameters now held
            // in DevMess.
            WaitFor(() => answered == written);
            // The threshold is stored as the bit pattern of the float -42, not as an integer.
            Assert.Equal(BitConverter.SingleToUInt32Bits(-42), Kept(IXTEDORSoundEngine.Key(1, threshold)));

            // the dialog opened again shows what the device has
            rel.DevMess = new DevMess(rel);
            // Zeroed first, so the -42 asserted below can only come from the device's copy.
            dev.Lines[1].NoiseGate.Param.First(p => p.Index == threshold).Value = 0;
            dev.Lines[1].ReadNoiseGate();
            dev.Mics[0].ReadNoiseGate();
            Assert.Equal(-42, dev.Lines[1].NoiseGate.Param.First(p => p.Index == threshold).Value);
            Assert.Equal(250, dev.Lines[1].NoiseGate.Param.First(p => p.Index == hold).Value);
            Assert.True(dev.Mics[0].NoiseGate.NGEnabled);
            Assert.Equal(-30, dev.Mics[0].NoiseGate.Param.First(p => p.Index == threshold).Value);
        }

        [Fact]
        public void RemoteControlSwitchesOnAndOff()
        {
            int answers = 0;
            // Each of KeyStart and KeyStop is expected to produce exactly one answer, giving
            // counts of 1 and then 2.
            rel.Answered += (cmd, data) => answers += cmd == DataFrame.CmdRemoteKey ? 1 : 0;
            Master.Device.KeyStart();
            WaitFor(() => answers == 1);
            Assert.True(stub.RemoteOn);
            Master.Device.KeyStop();
            WaitFor(() => answers == 2);
            Assert.False(stub.RemoteOn);
        }

        [Fact]
        public void AmplifierSettingsAreSentExportedAndImportedBackEqual()
        {
            DevMess dev = DataBase.MainDev;
            Assert.Same(rel.DevMess, dev);
            dev.SendAmpConfigParam(new List<Amplifier>
            {
                new Amplifier { Threshold = 2, V = 100, I = 3, ChannelLimit = 800, PathLimit = 600 },
                new Amplifier { Threshold = 4, V = 70, I = 2, ChannelLimit = 400, PathLimit = 300 }
            });
            WaitFor(() => dev.AmpUpper.VIP_Upper.Count == 2);
            Assert.Equal(400, dev.AmpUpper.VIP_Upper[1].ChannelLimit);
            Assert.Equal(800f, stub.AmpChannels[0][3]);
            dev.Magnification = 8;
            dev.SendMagnification();
            dev.SendWorkMode(2);
            WaitFor(() => dev.AmpUpper.WorkMode == 2);
            Assert.Equal(8f, stub.AmpMagnification);

            // a status is taken only when the device answers with it
            Assert.True(dev.SendTempStatus(3));
            Assert.False(dev.SendTempStatus(4));
            Assert.Equal(3, stub.AmpStatus[DevMess.AmpStatusTemp]);

            // The exported model carries Magnification 8 and both amplifiers, the state set above.
            string exported = JsonConvert.SerializeObject(new AMPConfigModel());
            File.WriteAllText(path, exported);
            // Changed after export; the import must still give 8, which shows the file kept the
            // values from export time.
            dev.Magnification = 3;
            AMPConfigModel imported = JsonConvert.DeserializeObject<AMPConfigModel>(File.ReadAllText(path));
            Assert.Equal(exported, JsonConvert.SerializeObject(imported));
            Assert.Equal(8, imported.Magnification);
            Assert.Equal(2, imported.AmpUpper.VIP_Upper.Count);
        }

        [Fact]
        public void ValidInputRefusesAValueOutOfRange()
        {
            DevMess dev = DataBase.MainDev;
            int code;
            // 20000 is refused with code 2; unparsable "x5" is refused with code 1; "7.5" is
            // accepted.
            Assert.False(dev.ValidInput("ChannelLimit", "20000", out code));
            Assert.Equal(2, code);
            Assert.False(dev.ValidInput("Magnification", "x5", out code));
            Assert.Equal(1, code);
            Assert.True(dev.ValidInput("Magnification", "7.5", out code));
        }
    }
}
