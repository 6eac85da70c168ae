using System;
using System.Collections.Generic;
using System.Linq;
using DevOperate;
using WpfApp.Form.SubForm;
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The GPIO and centre-control dialogs: their database rows, and their commands to the device stand-in.</summary>
    public class GpioCenterControlTests : StandInTest
    {
        private const string ControlColumns =
            "TYPE,CONTROLNO,CONTROLNAME,CONTROLVARARGE,CONTROLRANGE,COMNO,COMNAME,TYPEDESC,TYPERANGE,TYPEVARARGE,VARFUNCTION,REGISTER";

        [Fact]
        public void GpioTypesAndControlTypesReadFromTheShippedDatabase()
        {
            List<GPIOTypeAndParam> rows = new GPIOType().Select(DB.GPIOType_DbPath, "TYPENO,TYPENAME,TYPEVARARGE,TYPERANGE");
            GPIOTypeAndParam delay = rows.First(g => g.PARENT_NO == (uint)GPIODir.Output && g.TYPENAME == "Delay");
            Assert.Equal("Input", delay.CONTROL_TYPE);
            Assert.Equal("Delayed switch", delay.COMNAME);
            // FrmGPIO's editors list the parameters' types found as 'fixed': every one is (none would be a blank entry)
            Assert.All(rows, g => Assert.NotNull(new GPIOType(" TYPENO = '" + g.TYPENO + "' AND TYPEDESC LIKE '%fixed%'").TYPENAME));
            // the directions FrmGPIO lists
            Assert.Equal(new[] { "Input", "Output" }, GPIOType.Directions(DB.GPIOType_DbPath).Select(t => t.TYPENAME));
            Assert.Equal(new[] { (uint)GPIODir.Input, (uint)GPIODir.Output }, GPIOType.Directions(DB.GPIOType_DbPath).Select(t => t.TYPENO));

            // the rows FrmCenterControl picks for type 1: its one control, then that control's parameter
            List<ControlTypeAndParam> controls = new ControlTypeAndParam().Select(DB.ControlTypeAndParam_DbPath, ControlColumns);
            ControlTypeAndParam control = controls.Single(c => c.PARENT_NO == 1);
            ControlTypeAndParam param = controls.Single(c => c.CONTROLNO == control.COMNO && c.COMNO == 1 && c.PARENT_NO == control.COMNO);
            Assert.Equal("0x7B01", param.REGISTER);
            Assert.Equal(10u, PublicMethod.StringConvertUInt32(param.VARARGE));
            // the control types FrmCenterControl lists: the rows under none
            Assert.Equal(new[] { "Volume", "Preset" }, controls.Where(c => c.PARENT_NO == 0).Select(c => c.CONTROLNAME));
        }

        [Fact]
        public void GpioTypeRowsAreFoundForBothDirectionsAndEachActionTypeStartsWithARowItEdits()
        {
            List<GPIOTypeAndParam> rows = new GPIOType().Select(DB.GPIOType_DbPath, "TYPENO,TYPENAME,TYPEVARARGE,TYPERANGE");
            foreach (GPIODir dir in new[] { GPIODir.Input, GPIODir.Output })
            {
                // FrmGPIO's action-type rows: a parameter of the other side lists that side's types, found by number and name
                string other = dir == GPIODir.Input ? "Output" : "Input";
                List<GPIOTypeAndParam> types = rows.Where(l => l.CONTROL_TYPE.Equals(other)).ToList();
                Assert.NotEmpty(types);
                foreach (GPIOTypeAndParam a in types)
                    Assert.Equal(a.TYPENAME, new GPIOType(" TYPENO = " + a.TYPENO + " AND TYPENAME = '" + a.TYPENAME + "'").TYPENAME);
                // the row an action type starts with is one the direction edits, so its editor is the first
                foreach (IGrouping<uint, GPIOTypeAndParam> action in rows.Where(g => g.PARENT_NO == (uint)dir).GroupBy(g => g.COMNO))
                    Assert.Equal(other, action.First().CONTROL_TYPE);
            }
        }

        [Fact]
        public void GpioRowsAreQueuedAndSentOnceTransferred()
        {
            GPIOTypeAndParam row = new GPIOType().Select(DB.GPIOType_DbPath, "TYPENO,TYPENAME,TYPEVARARGE,TYPERANGE")
                .First(g => g.PARENT_NO == (uint)GPIODir.Output);
            row.Param = ((row.COMNO + 2) << 8) + (uint)PortLevel.High;
            row.Arge = 5;
            row.ActTime = 300;
            Assert.True(DeviceCommon.ComDoOperate(new GPIOOperate(row, 3, GPIOOperate.Operate.UpdateOperate)));
            Assert.True(DeviceCommon.ComDoOperate(new GPIOOperate(row, 3, GPIOOperate.Operate.UpdateArgeOperate)));
            Assert.False(stub.GPIOPorts.ContainsKey(3));

            Assert.True(CmdClient.TransferData(true));
            Assert.Equal(new uint[] { row.Param, 5, 300 }, stub.GPIOPorts[3]);
        }

        [Fact]
        public void TransferFailsWhenTheDeviceDoesNotAnswerAndDropsWhatWasQueued()
        {
            GPIOTypeAndParam row = new GPIOTypeAndParam { Param = 0x301 };
            stub.Silent = true;
            rel.Timeout = 200;
            Assert.True(DeviceCommon.ComDoOperate(new GPIOOperate(row, 1, GPIOOperate.Operate.UpdateOperate)));
            Assert.False(CmdClient.TransferData(true));

            stub.Silent = false;
            Assert.True(DeviceCommon.ComDoOperate(new GPIOOperate(row, 2, GPIOOperate.Operate.UpdateOperate)));
            Assert.False(CmdClient.TransferData(false));
            Assert.True(CmdClient.TransferData(true));
            Assert.Empty(stub.GPIOPorts);
        }

        [Fact]
        public void GpioSettingIsWrittenAndReadBackPerPort()
        {
            // a fresh device holds a setting for every port, so FrmGPIO's loadParam shows the editors
            Assert.NotEmpty(new FunHelper().GetControlParam(4));
            Dictionary<string, string> port4 = new Dictionary<string, string> { { TableCName.GPIOGeneral, "(3,100,0),(6,0,0);" } };
            Dictionary<string, string> port5 = new Dictionary<string, string> { { TableCName.GPIOGeneral, "(5,250,0);" } };
            // the row FrmGPIO's Submit sends: the one of the action type chosen (COMNO 2) in the direction chosen
            GPIOTypeAndParam chosen = new GPIOType().Select(DB.GPIOType_DbPath, "TYPENO,TYPENAME,TYPEVARARGE,TYPERANGE")
                .First(g => g.PARENT_NO == (uint)GPIODir.Output && g.COMNO == 2);
            Assert.True(new FunHelper(chosen).SetParamSQLInfo((uint)GPIODir.Output, port4, 4));
            Assert.True(new FunHelper(chosen).SetParamSQLInfo((uint)GPIODir.Output, port5, 5));
            Assert.Equal(new byte[] { 4, (byte)GPIODir.Output, 2 }, stub.GPIOSettings["4/" + TableCName.GPIOGeneral].Take(3));
            Assert.Equal(port4, new FunHelper().GetControlParam(4));
            Assert.Equal(port5, new FunHelper().GetControlParam(5));
        }

        [Fact]
        public void TypedVolumeAndPresetAreInTheCentreControlFramesSent()
        {
            List<ControlTypeAndParam> rows = new ControlTypeAndParam().Select(DB.ControlTypeAndParam_DbPath, ControlColumns);
            foreach (uint[] typed in new[] { new uint[] { 1, 55 }, new uint[] { 2, 12 } })
            {
                // FrmCenterControl: the type's control, the control's first row, a value box for each of the control's
                // parameters whose COMNO is that row's PARENT_NO, and the register of the control's parameter of the type
                ControlTypeAndParam control = rows.Single(c => c.PARENT_NO == typed[0]);
                ControlTypeAndParam first = rows.First(c => c.CONTROLNO == control.COMNO);
                Assert.Single(rows, c => c.PARENT_NO == control.COMNO && c.COMNO == first.PARENT_NO);
                ControlTypeAndParam param = rows.Single(c => c.CONTROLNO == control.COMNO && c.COMNO == typed[0] && c.PARENT_NO == control.COMNO);
                byte[] head = BitConverter.GetBytes((ushort)PublicMethod.StringConvertUInt32(param.REGISTER));
                byte[] frame = rel.DevCenterControl(head, (ushort)typed[0], (ushort)control.COMNO, new List<uint> { typed[1] });

                WaitFor(() => stub.CenterControlFrames.Count == typed[0]);
                Assert.Equal(frame, stub.CenterControlFrames.Last());
            }
            Assert.Equal(new byte[] { 0x01, 0x7B, 1, 0, 11, 0, 55, 0, (byte)(0x01 + 0x7B + 1 + 11 + 55) }, stub.CenterControlFrames[0]);
            Assert.Equal(new byte[] { 0x02, 0x7B, 2, 0, 21, 0, 12, 0, (byte)(0x02 + 0x7B + 2 + 21 + 12) }, stub.CenterControlFrames[1]);
        }
    }
}
