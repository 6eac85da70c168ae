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
            Assert.Equal("Delay", new GPIOType(" TYPENO = '" + delay.TYPENO + "' AND TYPEDESC LIKE '%fixed%'").TYPENAME);
            Assert.Null(new GPIOType(" TYPENO = '6' AND TYPEDESC LIKE '%fixed%'").TYPENAME);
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
            Dictionary<string, string> paraMap = new Dictionary<string, string> { { TableCName.GPIOGeneral, "(3,100,0),(6,0,0);" } };
            Assert.Empty(new FunHelper().GetControlParam(4));
            // the row FrmGPIO's Submit sends: the one of the action type chosen (COMNO 2) in the direction chosen
            GPIOTypeAndParam chosen = new GPIOType().Select(DB.GPIOType_DbPath, "TYPENO,TYPENAME,TYPEVARARGE,TYPERANGE")
                .First(g => g.PARENT_NO == (uint)GPIODir.Output && g.COMNO == 2);
            Assert.True(new FunHelper(chosen).SetParamSQLInfo((uint)GPIODir.Output, paraMap, 4));
            Assert.Equal(new byte[] { 4, (byte)GPIODir.Output, 2 }, stub.GPIOSettings["4/" + TableCName.GPIOGeneral].Take(3));
            Assert.Equal(paraMap, new FunHelper().GetControlParam(4));
            Assert.Empty(new FunHelper().GetControlParam(5));
        }

        [Fact]
        public void CentreControlFrameIsBuiltFromTheControlRowAndSent()
        {
            ControlTypeAndParam param = new ControlTypeAndParam().Select(DB.ControlTypeAndParam_DbPath, ControlColumns)
                .First(c => c.REGISTER == "0x7B02");
            byte[] head = BitConverter.GetBytes((ushort)PublicMethod.StringConvertUInt32(param.REGISTER));
            byte[] frame = rel.DevCenterControl(head, (ushort)param.COMNO, (ushort)param.CONTROLNO, new uint[] { 12 });

            Assert.Equal(new byte[] { 0x02, 0x7B, 2, 0, 21, 0, 12, 0, (byte)(0x02 + 0x7B + 2 + 21 + 12) }, frame);
            WaitFor(() => stub.CenterControlFrames.Count == 1);
            Assert.Equal(frame, stub.CenterControlFrames[0]);
        }
    }
}
