using System;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>One GPIO row to send to a port: its action and level (Param), or its Arge and ActTime.</summary>
    public class GPIOOperate
    {
        public enum Operate
        {
            UpdateOperate,
            UpdateArgeOperate
        }

        public GPIOTypeAndParam Row;
        public byte PortNo;
        public Operate Op;

        /// <summary>The row for the port chosen in gpioNo.</summary>
        public GPIOOperate(GPIOTypeAndParam row, MyComboBox gpioNo, Operate op) : this(row, PortOf(gpioNo), op)
        {
        }

        public GPIOOperate(GPIOTypeAndParam row, byte portNo, Operate op)
        {
            Row = row;
            PortNo = portNo;
            Op = op;
        }

        /// <summary>The port chosen in gpioNo; 0 when none is.</summary>
        public static byte PortOf(MyComboBox gpioNo)
        {
            return Convert.ToByte(gpioNo.SelectedValue ?? 0);
        }

        /// <summary>The command's data (DataFrame.CmdGPIOOperate).</summary>
        public byte[] ToData()
        {
            byte[] data = new byte[Op == Operate.UpdateOperate ? 6 : 10];
            data[0] = PortNo;
            data[1] = (byte)Op;
            if (Op == Operate.UpdateOperate)
                BitConverter.GetBytes(Row.Param).CopyTo(data, 2);
            else
            {
                BitConverter.GetBytes(Row.Arge).CopyTo(data, 2);
                BitConverter.GetBytes(Row.ActTime).CopyTo(data, 6);
            }
            return data;
        }
    }
}
