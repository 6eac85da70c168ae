using System.Collections.Generic;
using System.Text;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>A GPIO port's settings on the device, one text a table (TableCName).</summary>
    public class FunHelper
    {
        /// <summary>The action type the settings written are for.</summary>
        private readonly GPIOTypeAndParam action;

        public FunHelper()
        {
        }

        public FunHelper(GPIOTypeAndParam action)
        {
            this.action = action;
        }

        /// <summary>The settings the device keeps for the port chosen in gpioNo: table to text; empty when it keeps none.</summary>
        public Dictionary<string, string> GetControlParam(GPIOTypeAndParam row, MyComboBox gpioNo)
        {
            return GetControlParam(GPIOOperate.PortOf(gpioNo));
        }

        public Dictionary<string, string> GetControlParam(byte port)
        {
            Dictionary<string, string> paraMap = new Dictionary<string, string>();
            List<byte> data = new List<byte> { port };
            data.AddRange(DevIDInfo.Text(TableCName.GPIOGeneral));
            if (CmdClient.Request(DataFrame.CmdGPIOReadSetting, data.ToArray()) == null)
                return paraMap;
            string text;
            DevMess mess = WpfApp.Operation.DevDataOpr.Instance.CurDevMess;
            lock (mess.GPIOSettings)
                mess.GPIOSettings.TryGetValue(port + "/" + TableCName.GPIOGeneral, out text);
            if (!string.IsNullOrEmpty(text))
                paraMap[TableCName.GPIOGeneral] = text;
            return paraMap;
        }

        /// <summary>Writes each table's setting for direction dir to the port chosen in gpioNo; true when the device took them all.</summary>
        public bool SetParamSQLInfo(uint dir, Dictionary<string, string> paraMap, MyComboBox gpioNo)
        {
            return SetParamSQLInfo(dir, paraMap, GPIOOperate.PortOf(gpioNo));
        }

        public bool SetParamSQLInfo(uint dir, Dictionary<string, string> paraMap, byte port)
        {
            bool ok = true;
            foreach (KeyValuePair<string, string> setting in paraMap)
            {
                List<byte> data = new List<byte> { port, (byte)dir, (byte)(action == null ? 0 : action.COMNO) };
                data.AddRange(DevIDInfo.Text(setting.Key));
                data.AddRange(Encoding.UTF8.GetBytes(setting.Value));
                ok &= CmdClient.Add(DataFrame.CmdGPIOSetting, data.ToArray());
            }
            return CmdClient.TransferData(ok);
        }
    }
}
