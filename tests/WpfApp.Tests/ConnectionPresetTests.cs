/*
 * Runs the connection, channel-copy, PC-preset, preset-password and camera paths end to end
 * against the device behind `stub`. It calls the same static entry points the dialogs call
 * (LinkCopyPack, CTcpPacket, DataAccess, Device_Hdmi_Mats, FileWork, SaveRec) and checks the
 * results in stub's recorded state or through DataReceive.Instance events. The constructor points
 * DevMessData.Folder at a fresh temp folder and subscribes OnAck before any test sends, so
 * acknowledgements raised through RecAckEvents land in acks. Dispose undoes both in reverse order
 * and deletes the folder. Answers arrive asynchronously, so tests poll with WaitFor and read
 * stub's collections under lock (stub).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DevOperate;
using Newtonsoft.Json;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The connection, channel-copy, PC preset and camera dialogs' path to the device stand-in and to the PC.</summary>
    public class ConnectionPresetTests : StandInTest
    {
        /// <summary>
        /// Each test instance gets its own GUID-named directory under the temp path, so preset
        /// files one test writes are never loaded by another.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        /// <summary>
        /// A field initializer runs before the constructor body, so this captures the process-wide
        /// folder before it is overwritten; Dispose puts it back.
        /// </summary>
        private readonly string presetFolder = DevMessData.Folder;
        /// <summary>
        /// Holds (device guid, error code) pairs. It is locked because OnAck and Acked can run on
        /// different threads.
        /// </summary>
        private readonly List<KeyValuePair<string, uint>> acks = new List<KeyValuePair<string, uint>>();

        public ConnectionPresetTests()
        {
            // DevMessData.Folder is static, so every preset write and load in the process goes to
            // the temp folder until Dispose restores it.
            DevMessData.Folder = folder;
            DataReceive.Instance.RecAckEvents += OnAck;
        }

        public override void Dispose()
        {
            // DataReceive.Instance is a singleton that outlives this test. The handler is removed
            // first so later tests do not keep feeding this list.
            DataReceive.Instance.RecAckEvents -= OnAck;
            base.Dispose();
            // The folder is restored only after the base teardown. The temp directory is deleted
            // recursively, and only if some test step created it.
            DevMessData.Folder = presetFolder;
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// Records every acknowledgement whatever its device; Acked does the filtering.
        /// </summary>
        private void OnAck(string guid, uint err)
        {
            lock (acks)
                acks.Add(new KeyValuePair<string, uint>(guid, err));
        }

        /// <summary>
        /// KeyValuePair is a struct with field-wise equality, so Contains matches an ack only when
        /// both rel.DevGuid and the error code are equal.
        /// </summary>
        private bool Acked(uint err)
        {
            lock (acks)
                return acks.Contains(new KeyValuePair<string, uint>(rel.DevGuid, err));
        }

        [Fact]
        public async Task LinkChosenIsTheOneTheDeviceIsReachedBy()
        {
            // ChangeLink returns true once the TCP link to stub's port is open, and it switches
            // CurrentDev's CommandMethod to TCP.
            Assert.True(rel.ChangeLink(CommandType.TCP, "127.0.0.1:" + stub.TcpPort));
            Assert.Equal(CommandType.TCP, SystemData.Instance.CurrentDev.CommandMethod);
            // Comparing the frame count before and after the request proves it travelled over the
            // newly chosen link.
            int before = stub.FramesReceived;
            Assert.NotNull(await rel.Request(DataFrame.CmdOnlineTest, new byte[0]));
            Assert.True(stub.FramesReceived > before);

            // a serial port that is not there cannot be opened
            Assert.False(rel.ChangeLink(CommandType.Serial, "COM99"));
        }

        [Fact]
        public void ChannelCopyIsSentAndAcknowledgedOrRefused()
        {
            // Each FOut_RecordChannelCopySetting call appends one ArrayList here. After two calls
            // the count is 2, and the refused call is counted too.
            List<ArrayList> record = new List<ArrayList>();
            // channel 2 of this device to the channels ticked, 3 and 5, as FrmChannelCopy's OK gathers them
            byte[] send = DevChannelCopy.Channels[2].Value.Concat(DevChannelCopy.Channels[4].Value).ToArray();
            // send is passed by ref, holding the selected target channels' bytes, so the call can
            // rewrite it into the frame that NormalSend transmits.
            Assert.True(LinkCopyPack.FOut_RecordChannelCopySetting("2", rel.Equipment, 1, rel.DevGuid, new byte[] { 1, 0 }, 0x5, 0x02, record, null, ref send));
            CTcpPacket.NormalSend(rel.Equipment, send);
            // A successful copy is acknowledged with error code 0 for this device.
            WaitFor(() => Acked(0));
            lock (stub)
                Assert.Equal(new byte[] { 2, 1, 1, 0, 5, 0, 0, 0, 2, 2, 1, 3, 0, 0, 1, 5, 0, 0 }.Concat(DevIDInfo.Text(rel.Equipment)), stub.ChannelCopies.Single());

            // The second request starts from an empty target list and a different flag pair, and
            // the device answers it with error code 1.
            send = new byte[0];
            Assert.True(LinkCopyPack.FOut_RecordChannelCopySetting("3", rel.Equipment, 1, rel.DevGuid, new byte[] { 0, 0 }, 0x5, 0x02, record, null, ref send));
            CTcpPacket.NormalSend(rel.Equipment, send);
            WaitFor(() => Acked(1));
            Assert.Equal(2, record.Count);
            // With "IN1" as the source channel, the packer returns false.
            Assert.False(LinkCopyPack.FOut_RecordChannelCopySetting("IN1", rel.Equipment, 1, rel.DevGuid, new byte[] { 1, 0 }, 0x5, 0x02, record, null, ref send));
        }

        [Fact]
        public void ChannelCopyThatIsNotAnsweredTimesOut()
        {
            // The timeout is shortened to 200 so the silent device's missing answer turns into an
            // ack quickly.
            rel.Timeout = 200;
            stub.Silent = true;
            List<ArrayList> record = new List<ArrayList>();
            byte[] send = new byte[0];
            // The equipment is empty here and the return value is ignored; only the timeout ack
            // for rel.DevGuid is checked.
            LinkCopyPack.FOut_RecordChannelCopySetting("2", "", 1, rel.DevGuid, new byte[] { 1, 0 }, 0x5, 0x02, record, null, ref send);
            CTcpPacket.NormalSend(rel.Equipment, send);
            // With no answer, an ack carrying DataTimeOut.ErrTimeOut is raised for the device's
            // guid.
            WaitFor(() => Acked(DataTimeOut.ErrTimeOut));
            Assert.Empty(stub.ChannelCopies);
        }

        [Fact]
        public void PresetIsSavedToThePcUsedExportedAndImportedBack()
        {
            // GetPresent is expected to raise ReadDevFinished with rel itself. The handler is
            // removed in finally so the singleton does not keep it.
            DevRelatedInfo read = null;
            Action<DevRelatedInfo> onRead = r => read = r;
            DataReceive.Instance.ReadDevFinished += onRead;
            int maxRank;
            try
            {
                DataAccess.Instance.GetPresent(out maxRank);
            }
            finally
            {
                DataReceive.Instance.ReadDevFinished -= onRead;
            }
            Assert.Same(rel, read);
            // For this device, maxRank comes back as DeviceConst.FactoryPreset.
            Assert.Equal(DeviceConst.FactoryPreset, maxRank);

            int written = 0;
            // Counts parameter-set answers with Interlocked, because Answered may be raised off
            // the test thread. The final wait expects two.
            rel.Answered += (cmd, data) => { if (cmd == DataFrame.CmdSetParam) System.Threading.Interlocked.Increment(ref written); };

            // saved as FrmPCPresent's Set does, under the name given when adding
            rel.DevMess.SetParam(new Param("a10095", 7), false);
            // The name carries the DeviceConst.SpectialPreset suffix and the preset goes to slot
            // 3. Load then gives "Hall" at PresetName[2] and 7 at Params[3], so the name list is
            // one index lower than the slot.
            Device_Hdmi_Mats.Instance.Save_HDMI("Hall" + DeviceConst.SpectialPreset, rel, rel.DevMess, 3);
            // The local value is reset to 0, so a 7 seen on the device later can only come from
            // the saved preset.
            rel.DevMess.SetParam(new Param("a10095", 0), false);
            // Load reads from DevMessData.Folder, which is the temp folder set up by the
            // constructor.
            DevPresentParam kept = DevMessData.Load(rel, rel.Channel);
            Assert.Equal("Hall", kept.PresetName[2]);
            Assert.Equal(7u, kept.Params[3]["a10095"]);

            // used as its Use does
            CTcpPacket.SendPGBySingle(3, rel, (uint)rel.Channel);
            // stub receiving 7 shows that applying slot 3 sends the saved values.
            WaitFor(() => { lock (stub) return stub.Params.ContainsKey("a10095") && stub.Params["a10095"] == 7; });
            Assert.Equal(3, rel.DevMess.PGPreset);

            // exported as its Export does, imported back and used again
            WpfApp.DevFactory fac = new WpfApp.DevFactory { eFType = FactoryType.Present };
            fac.DataProcess = details => ((List<PresentImportDev>)details).Add(new PresentImportDev
            {
                DevGuid = rel.DevGuid,
                Type = rel.Type,
                Equipment = rel.Equipment,
                DefineGuids = new List<PresentDefineAndChecked> { new PresentDefineAndChecked { Guid = rel.PGDic.Values[SystemData.Instance.CurrentModel.PGPreset] } }
            });
            // The file lives in the temp folder, so Dispose removes it.
            string file = Path.Combine(folder, "export.json");
            Assert.True(FileWork.OutToJsFile(fac, file));
            WpfApp.DevFactory back;
            // InToJsFile returns 0 when the file parses and 1 when it does not. The two factories
            // are compared through their JSON because DevFactory is not compared by value.
            Assert.Equal(0, FileWork.InToJsFile(out back, file));
            Assert.Equal(JsonConvert.SerializeObject(fac), JsonConvert.SerializeObject(back));

            // Clearing stub's parameters means the next wait succeeds only on a fresh write from
            // the imported preset.
            lock (stub)
                stub.Params.Clear();
            // Sends the imported define GUID together with the current DevMess, which applies the
            // preset to the device again.
            CTcpPacket.NormalSend(rel.Equipment, new ArrayList { back.Details[0].DefineGuids[0], DataAccess.Instance.GetCurrentDevMess() });
            WaitFor(() => { lock (stub) return stub.Params.ContainsKey("a10095"); });
            WaitFor(() => written == 2);

            // Overwrites the export with text that is not JSON, so the import reports 1.
            File.WriteAllText(file, "not a preset file");
            Assert.Equal(1, FileWork.InToJsFile(out back, file));
        }

        [Fact]
        public async Task PresetUsedAndSavedOnTheDeviceOfTheTypeItReportsReachesIt()
        {
            // as MainWindow at connect: the device reports what it is, a kind FrmPCPresent's Save serves
            await rel.DevReadIDInfo(rel.MyDevice.FactoryType);
            // The type the device reports through DevReadIDInfo must fall in 2000–2999.
            Assert.InRange(rel.Type, 2000, 2999);

            // preset 2 used, the device changed and saved into it, as its Use and Save do; then used again
            CTcpPacket.SendPGBySingle(2, rel, (uint)rel.Channel);
            // Passing true sends the value to the device; SaveMess then stores it into preset 2,
            // the preset used last.
            rel.DevMess.SetParam(new Param("a10095", 9), true);
            rel.DevMess.SaveMess();
            rel.DevMess.SetParam(new Param("a10095", 0), true);
            // TryGetValue is used because the key may not have reached stub yet. Waiting for 0
            // makes sure the overwrite landed before preset 2 is used again.
            WaitFor(() => { lock (stub) return stub.Params.TryGetValue("a10095", out uint value) && value == 0; });
            CTcpPacket.SendPGBySingle(2, rel, (uint)rel.Channel);
            // Getting 9 back proves SaveMess stored the value in the device's preset 2.
            WaitFor(() => { lock (stub) return stub.Params["a10095"] == 9; });
        }

        [Fact]
        public void LockedPresetRefusesAWrongPassword()
        {
            // The preset data is loaded first, so GetDefdefine can find define "2".
            DataAccess.Instance.GetCurrentPGMess();
            PresentDefine define = (PresentDefine)DataAccess.Instance.GetDefdefine(rel.DevGuid, "2", DataType.PresentDefine);
            Assert.False(rel.DevMess.Pd.IsReadPresentDefinePassword(define));
            // The password state is set on the live data, written to the temp folder and then
            // loaded into a separate copy for the checks.
            rel.DevMess.Pd.SavePresentDefinePasswordState(define, "1234");
            DevMessData.Write(rel, rel.Channel);

            DevPresentParam kept = DevMessData.Load(rel, rel.Channel);
            Assert.True(kept.IsReadPresentDefinePassword(define));
            // Define "2" maps to _Preset[1], whose 0x80 bit is set once it is locked. Opens(1,
            // ...) refuses "4321" and accepts "1234", while the unlocked index 2 opens with any
            // password.
            Assert.True((kept._Preset[1] & 0x80) > 0);
            Assert.False(kept.Opens(1, "4321"));
            Assert.True(kept.Opens(1, "1234"));
            Assert.True(kept.Opens(2, "4321"));
            // A define name that does not exist returns null.
            Assert.Null(DataAccess.Instance.GetDefdefine(rel.DevGuid, "20", DataType.PresentDefine));
        }

        [Fact]
        public void CameraFunctionIsSentAndReadBack()
        {
            // Sends ATTACKTIME with value 40 as a single packet and waits until stub has recorded
            // it.
            CTcpPacket.SinglePackSend(DataCamera.GetPicture(DataSpecialFunctionCamera.ATTACKTIME, 40), rel.Equipment);
            WaitFor(() => { lock (stub) return stub.Camera.ContainsKey((byte)DataSpecialFunctionCamera.ATTACKTIME); });
            // stub changes AUTOVALVE on its own, so its appearance in the read-back proves values
            // are read from the device and not echoed from what was sent.
            lock (stub)
                stub.Camera[(byte)DataSpecialFunctionCamera.AUTOVALVE] = 1;

            string reported = null;
            Action<string, ProCameraFunctionSet> onSet = (guid, set) => reported = guid;
            DataReceive.Instance.ReadCameraSetEvent += onSet;
            try
            {
                // GetCameraSet fills DevParam.CurrentParam from the device's answer and raises
                // ReadCameraSetEvent with the device guid. The handler is removed in finally.
                SaveRec.Instance.GetCameraSet();
                WaitFor(() => DevParam.CurrentParam.Find(d => d.Index == (uint)DataSpecialFunctionCamera.AUTOVALVE).Count == 1);
            }
            finally
            {
                DataReceive.Instance.ReadCameraSetEvent -= onSet;
            }
            Assert.Equal(rel.DevGuid, reported);
            // The ATTACKTIME entry read back holds the 40 written earlier.
            Assert.Equal(40u, DevParam.CurrentParam.Find(d => d.Index == (uint)DataSpecialFunctionCamera.ATTACKTIME).Single().Value);
        }
    }
}
