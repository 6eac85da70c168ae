/*
 * Sends the commands the device dialogs send (name and group, lock and unlock, baud rate, test
 * signal, input switching, virtual devices) through rel, then checks stub's recorded state and
 * rel.DevMess. Several tests repeat the dialogs' own steps inline, such as the name translation
 * helpers, box binding done through reflection and password parsing, so the values sent are the
 * ones the UI would send. Lock acknowledgements arrive on rel.Plugin.ReceiveNotifyClass. A silent
 * stub with a short Timeout drives the failure paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevOperate;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The device dialogs' commands (name, lock, baud rate, test signal, virtual devices) against the stand-in.</summary>
    public class DeviceDialogTests : StandInTest
    {

        [Fact]
        public async Task NameFactoryNameAndTheGroupOfAnAncDeviceAreWrittenAndReadBackAsFrmDeviceNameDoes()
        {
            // the dialog reads the ID information first: the device reports its factory type with it, and an ANC device shows its group
            stub.FactoryType = (int)DevType.ANC;
            // The read sets rel.MyDevice.FactoryType from the type stub reports, and that type
            // then picks the group-name conversion.
            Assert.NotNull(await rel.DevReadIDInfo(rel.MyDevice.FactoryType));
            Assert.Equal(DevType.ANC, rel.MyDevice.FactoryType);
            int type = (int)rel.MyDevice.FactoryType;
            // Each string is converted before writing. The read side reverses this with TransName,
            // TransFacName("zh") and TransAppDevInfoGroup, and the round trip must give back the
            // original text.
            rel.DevWriteIDInfo(Tuple.Create("Hall".TransType(), "Maker".TransFacName("en"), "Floor 1".GetSpecifiedGroupNameByAppName(type)));
            WaitFor(() => stub.DeviceName == "Hall");
            DevIDInfo? info = await rel.DevReadIDInfo(DevType.ANC);
            Assert.Equal("Hall", StringData.TransName(info.Value.DeviceName));
            Assert.Equal("Maker", info.Value.FactoryName.TransFacName("zh"));
            var group = await rel.DevGetDeviceGroup();
            // The current group is the entry whose GroupId equals the returned key.
            Assert.Equal("Floor 1", group.Value.First(g => g.GroupId == group.Key).GroupName.TransAppDevInfoGroup(type));
        }

        [Fact]
        public async Task LockedDeviceRefusesAnUnlockWithTheWrongPasswordAndTakesTheRightOne()
        {
            List<DeviceLock_UnlockAck> acks = new List<DeviceLock_UnlockAck>();
            // Keeps only acks keyed by this device's equipment, locked because the event may fire
            // on another thread.
            Action<string, DeviceLock_UnlockAck> onAck = (key, ack) => { if (key == rel.Equipment) lock (acks) acks.Add(ack); };
            rel.Plugin.ReceiveNotifyClass.DataReceive_UnLockAckEvents += onAck;
            try
            {
                // the dialog's rule: a password is a uint; 16 digits do not fit
                Assert.False("1234567890123456".TryConvert(out uint tooLong));
                // Cast parses the dialog's text into the uint password.
                uint password = "1234".Cast<uint>();

                // On success DevLockUnlock returns what the formatter makes of its result, here
                // "lock 1"; on refusal it returns null.
                Assert.Equal("lock 1", await rel.DevLockUnlock(1, password, DevState.DeviceLock, DevLockSwitch.LockButton, x => "lock " + x));
                Assert.True(stub.Locked);
                Assert.Equal(DevState.DeviceLock, rel.DevMess.LockState);

                // A wrong password returns null and the device stays locked, both on stub and in
                // LockState.
                Assert.Null(await rel.DevLockUnlock(1, 4321, DevState.DeviceUnLock, DevLockSwitch.Unlock, x => x));
                Assert.True(stub.Locked);
                Assert.Equal(DevState.DeviceLock, rel.DevMess.LockState);

                Assert.NotNull(await rel.DevLockUnlock(2, password, DevState.DeviceUnLock, DevLockSwitch.Unlock, x => x));
                Assert.False(stub.Locked);
                WaitFor(() => rel.DevMess.LockState == DevState.DeviceUnLock);
                // One ack per command, three in all. Their UnlockResult values come in command
                // order, and the third carries the Unlock switch.
                WaitFor(() => acks.Count == 3);
                Assert.Equal(new byte[] { 1, 0, 2 }, acks.Select(a => a.UnlockResult));
                Assert.Equal((byte)DevLockSwitch.Unlock, acks[2].LockType);
            }
            finally
            {
                rel.Plugin.ReceiveNotifyClass.DataReceive_UnLockAckEvents -= onAck;
            }
        }

        [Fact]
        public async Task AdminChangeCodeIsReadFromTheDeviceAndDoesNotPassAPasswordLock()
        {
            // what the lock dialog's admin choice fills in
            string code = Dev.DevModel.ChangeCode;
            // The change code shown to the admin is the one stub holds.
            Assert.Equal(stub.ChangeCode.ToString(), code);
            Assert.NotNull(await rel.DevLockUnlock(1, 1234, DevState.DeviceLock, DevLockSwitch.LockButton, x => x));
            // The change code does not unlock a password lock: the call returns null and stub
            // stays locked.
            Assert.Null(await rel.DevLockUnlock(1, code.Cast<uint>(), DevState.DeviceUnLock, DevLockSwitch.Unlock, x => x));
            Assert.True(stub.Locked);
        }

        [Fact]
        public async Task LockDialogReadsTheLockStateFromTheDeviceBeforeAndAfterALock()
        {
            // what this run has seen is not what the device keeps
            rel.DevMess.LockState = DevState.DeviceLock;
            rel.DevReadLockState();
            Assert.Equal(DevState.DeviceUnLock, rel.DevMess.LockState);

            Assert.NotNull(await rel.DevLockUnlock(1, 1234, DevState.DeviceLock, DevLockSwitch.LockButton, x => x));
            rel.DevMess.LockState = DevState.DeviceUnLock;
            rel.DevReadLockState();
            Assert.Equal(DevState.DeviceLock, rel.DevMess.LockState);
        }

        [Fact]
        public void BaudRateChosenInTheBoxShownReachesTheDevice()
        {
            // FrmComSetting's boxes: DisplayMemberPath "Key", SelectedValuePath "Value"
            Func<string, uint> chosen = shown => typeof(Param).GetProperty("Value").GetValue(Operations.GetParamByKey("通讯波特率")
                .Single(p => typeof(Param).GetProperty("Key")?.GetValue(p) as string == shown)).Cast<uint>();
            // a device with no back-net rate shows the 485 box alone (bound to LocalBaudrate); OK sends it
            Assert.Equal(0u, rel.DevMess.backNetBaudrate);
            rel.DevMess.LocalBaudrate = chosen("9600");
            rel.ComWayConfig(rel.DevMess.LocalBaudrate);
            // The device's answer sets backNetBaudrate to 9600, so the next send goes from the
            // first box.
            WaitFor(() => rel.DevMess.backNetBaudrate == 9600);
            Assert.Equal(9600u, stub.Baudrate);
            // now it has one: the first box (bound to backNetBaudrate) is shown and sent
            rel.DevMess.backNetBaudrate = chosen("115200");
            rel.ComWayConfig(rel.DevMess.backNetBaudrate);
            WaitFor(() => stub.Baudrate == 115200);
        }

        [Fact]
        public void TestSignalIsSwitchedOnSetAndSwitchedOff()
        {
            // The device type goes in the top byte and the channel in the rest: ANC << 24 plus
            // channel 1.
            int source = ((int)DevType.ANC << 24) + 1;
            rel.DevTestSignalOn(source, SignalType.Sine, 20, 440);
            WaitFor(() => rel.DevMess.SineWaveTest);
            Assert.Equal(DevType.ANC, rel.DevMess.MicTest);
            Assert.Equal(440, rel.DevMess.SineFreq);

            // Resending with level 35 and the current frequency changes only the level. IptSet
            // then selects channel 2 of the AI device.
            rel.DevTestSignalOn(source, SignalType.Sine, 35, rel.DevMess.SineFreq);
            rel.DevTestSignalIptSet(DevType.AI, 2);
            WaitFor(() => rel.DevMess.StationMicChannel == 2);
            Assert.Equal(35, stub.TestLevel);
            Assert.Equal((byte)DevType.AI, stub.TestInputDevice);

            // Switching off clears MicTest to None, stub's TestSignal to 0 and the sine flag.
            rel.DevTestSignalOff();
            WaitFor(() => rel.DevMess.MicTest == DevType.None);
            Assert.Equal(0, stub.TestSignal);
            Assert.False(rel.DevMess.SineWaveTest);
        }

        [Fact]
        public void SignalButtonsFlagsRaiseTheirChangeWhenTheDevicePlaysAnotherSignal()
        {
            // FrmTestSignal_DAP's signal buttons bind two-way to these flags of the device's data
            List<string> changed = new List<string>();
            rel.DevMess.PropertyChanged += (s, e) => { lock (changed) changed.Add(e.PropertyName); };
            int source = ((int)DevType.ANC << 24) + 1;
            rel.DevTestSignalOn(source, SignalType.White, 20);
            WaitFor(() => rel.DevMess.WhiteNoiseTest);
            // Clearing after white noise is on leaves only the names raised by the switch to sine.
            lock (changed) changed.Clear();

            rel.DevTestSignalOn(source, SignalType.Sine, 20, 440);
            WaitFor(() => rel.DevMess.SineWaveTest);
            lock (changed)
                Assert.Subset(new HashSet<string>(changed), new HashSet<string> { nameof(DevMess.WhiteNoiseTest), nameof(DevMess.SineWaveTest) });
        }

        [Fact]
        public void FourSourceTestSignalGoesToTheInputSwitchedToAndIsSwitchedOff()
        {
            DevDataOpr device = DevDataOpr.Instance;
            string guid = rel.MyDevice.guid;
            // FrmTestSignal: the third channel chosen, then a generator switched on and off
            rel.MyDevice.Send(device.eSwtichInput(guid, new string[] { "INPUT", "3" }));
            device.Send($"D2>INPUT:!{guid},AUDIO.INPUT{device.DevMessMap[guid].selectInput[0]},1", guid);
            WaitFor(() => stub.TextSettings.ContainsKey(guid + ",AUDIO.INPUT3"));
            Assert.Equal("3", stub.TextSettings[guid + ",AUDIO.INPUT"]);

            // Switching off goes to the OUTPUT target with the guid appended after "AUDIO.INPUT".
            device.Send("D2>INPUT:!OUTPUT,AUDIO.INPUT" + guid + ",1", guid);
            WaitFor(() => stub.TextSettings.ContainsKey("OUTPUT,AUDIO.INPUT" + guid));
        }

        [Fact]
        public async Task VirtualKeyPanelIsAddedBehindTheCurrentDevice()
        {
            // The key panel's type comes from the feature value of btCTRLKEY001WHT.Device.
            DevType key = (DevType)(uint)btCTRLKEY001WHT.Device.FeatureVal;
            Device dev = new Device
            {
                DevType = (uint)DevType.All,
                DeviceMess = new DevMess { key = key, mainChannel = btCTRLKEY001WHT.MainChannel, CtrlModeChannel = 1 },
                state = DeviceState.Virtual,
                HelpId = 0
            };
            // pushed twice (the dialog's OK run again): kept once, with its channel
            Assert.True(await Task.Run(() => Operations.PushDevice(dev)));
            Assert.True(await Task.Run(() => Operations.PushDevice(dev)));
            Assert.Equal(2, stub.VirtualDevices.Count);
            Param kept = Assert.Single(rel.DevMess.DeviceParams.GetDeviceList(key));
            // The kept value is the key type shifted left 24 bits plus the main channel.
            Assert.Equal(((uint)key << 24) + btCTRLKEY001WHT.MainChannel, kept.Value);
            Assert.Equal(1, kept.CtrlModeChannel);

            stub.Silent = true;
            rel.Timeout = 200;
            // With a silent device, PushDevice returns false.
            Assert.False(await Task.Run(() => Operations.PushDevice(dev)));
        }
    }
}
