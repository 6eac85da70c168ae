/*
 * Checks parameter and ID-information traffic for a device. Writes go out through DevMess.SetParam
 * and DevRelatedInfo's Dev* methods, and answers come back through DataReceive into the DevMess
 * the device currently holds. Swapping in a fresh DevMess before reading proves a value came from
 * the device and not from local state. A second device on its own stub checks that answers reach
 * only the device they belong to.
 */
using System;
using System.Threading;
using DevOperate;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The device and its data: commands through DevRelatedInfo / DevMess, answers through DataReceive.</summary>
    public class DeviceDataTests : StandInTest
    {

        [Fact]
        public void ParameterWrittenToTheDeviceReadsBackIntoAFreshDevMess()
        {
            // Counts CurDMChanged raises. The handler is detached in finally because
            // DevDataOpr.Instance outlives the test.
            int changed = 0;
            Action<string, DevRelatedInfo, DevMess> onChange = (g, r, m) => changed++;
            DevDataOpr.Instance.CurDMChanged += onChange;
            try
            {
                bool applied = false;
                // Using |= keeps the flag true once any parameter-set answer is seen.
                rel.Answered += (cmd, data) => applied |= cmd == DataFrame.CmdSetParam;
                rel.DevMess.SetParam(new Param("A10095", 1), true);
                WaitFor(() => applied);
                // The upper-case key that was written is found in stub.Params under lower case.
                Assert.Equal(1u, stub.Params["a10095"]);

                // A fresh DevMess holds no value for the key, so IsValid turns true only when the
                // answer to ReadParam is stored.
                rel.DevMess = new DevMess(rel);
                Assert.False(rel.DevMess.GetParamWithoutDefault("a10095").IsValid());
                rel.DevMess.ReadParam("a10095");
                WaitFor(() => rel.DevMess.GetParamWithoutDefault("a10095").IsValid());
                Assert.Equal(1, rel.DevMess.GetParam("a10095").Level);
                // Reading the parameter back raises CurDMChanged at least once.
                Assert.True(changed > 0);
            }
            finally
            {
                DevDataOpr.Instance.CurDMChanged -= onChange;
            }
        }

        [Fact]
        public void GetParamReadsSubValuesAndFallsBackToTheDefault()
        {
            // The sub-keys "a100960" and "a100961" are read together under "A10096". Vals[0].A0 is
            // 5 from 0x00020005, Vals[1].Level is 7, and Level is the whole first value
            // 0x00020005.
            rel.DevMess.SetParam(new Param("a100960", 0x00020005), false);
            rel.DevMess.SetParam(new Param("a100961", 7), false);
            Param p = rel.DevMess.GetParam("A10096");
            Assert.Equal(5, p.Vals[0].A0);
            Assert.Equal(7, p.Vals[1].Level);
            Assert.Equal(0x00020005, p.Level);

            // DevMess.Pdlst is static, so this default of 3 stays for the rest of the process.
            // GetParam falls back to it, while GetParamWithoutDefault gives 0.
            DevMess.Pdlst.Add(new Param { Key = "a100c03", DefaVal = BitConverter.GetBytes(3u) });
            Assert.Equal(3, rel.DevMess.GetParam("a100c03").A0);
            Assert.Equal(0, rel.DevMess.GetParamWithoutDefault("a100c03").A0);
        }

        [Fact]
        public async System.Threading.Tasks.Task IdInformationIsWrittenAndReadBack()
        {
            // The tuple overload writes name, factory name and group, and the read returns the
            // same three strings.
            rel.DevWriteIDInfo(Tuple.Create("Hall", "Maker", "Floor 1"));
            WaitFor(() => stub.DeviceName == "Hall");
            DevIDInfo? info = await rel.DevReadIDInfo(DevType.ANC);
            Assert.Equal("Hall", info.Value.DeviceName);
            Assert.Equal("Maker", info.Value.FactoryName);
            Assert.Equal("Floor 1", info.Value.GroupName);
            // The read also sets MachineMac to the MAC stub reports.
            Assert.Equal(stub.Mac, rel.MachineMac);

            // keyed by MAC: another device's MAC leaves this one alone, its own MAC applies
            rel.DevWriteIDInfo("02-00-00-00-FF-FF", "Other", "Maker", "");
            // Writing with the device's own MAC applies the change, and the group list then names
            // "Floor 2" for the current group key.
            rel.DevWriteIDInfo(rel.MachineMac, "Stage", "Maker", "Floor 2");
            WaitFor(() => stub.DeviceName == "Stage");
            var groups = await rel.DevGetDeviceGroup();
            Assert.Equal("Floor 2", groups.Value.Find(g => g.GroupId == groups.Key).GroupName);
            Assert.Equal(2, groups.Value.Count);
        }

        [Fact]
        public async System.Threading.Tasks.Task DeviceThatDoesNotAnswerGivesNoIdInformation()
        {
            stub.Silent = true;
            rel.Timeout = 200;
            // Without an answer, the read gives null and the group key comes back as 255.
            Assert.Null(await rel.DevReadIDInfo(DevType.ANC));
            Assert.Equal(255, (await rel.DevGetDeviceGroup()).Key);
        }

        [Fact]
        public void ReplyForAnotherDeviceLeavesTheCurrentDeviceUntouched()
        {
            // A second stub on its own UDP port, disposed by using. The added device is closed in
            // finally.
            using (DeviceStub.DeviceStub otherStub = new DeviceStub.DeviceStub())
            {
                DevRelatedInfo other = DevDataOpr.Instance.AddDevice("127.0.0.1:" + otherStub.UdpPort);
                Assert.True(other.Connect());
                try
                {
                    other.DevMess.SetParam(new Param("a2000c", 9), true);
                    other.DevMess = new DevMess(other);
                    other.DevMess.ReadParam("a2000c");
                    WaitFor(() => other.DevMess.GetParamWithoutDefault("a2000c").IsValid());
                    Assert.Equal(9, other.DevMess.GetParam("a2000c").Level);
                    // Reading the other device does not replace the current DevMess, and neither
                    // rel nor its stub sees the key.
                    Assert.Same(rel.DevMess, DevDataOpr.Instance.CurDevMess);
                    Assert.False(rel.DevMess.GetParamWithoutDefault("a2000c").IsValid());
                    Assert.False(stub.Params.ContainsKey("a2000c"));
                }
                finally
                {
                    other.Close();
                }
            }
        }
    }
}
