using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// A device as the command dialogs and the main gain reach it: its data (Mess, from
    /// DevRelatedInfo.Dev) and, as a command's device part, its key (the device lock's password) as
    /// its length and bytes.
    /// </summary>
    public class Dev : CmdPart
    {
        public DevMess Mess;

        /// <summary>The current device's data, as the lock dialog reads its change code.</summary>
        public static DevMess DevModel
        {
            get { return WpfApp.Operation.DevDataOpr.Instance.CurDevMess; }
        }

        private byte[] key = new byte[0];

        public Dev SetByteArray(byte[] bytes)
        {
            key = bytes ?? new byte[0];
            return this;
        }

        public override byte[] GetBytes()
        {
            List<byte> data = new List<byte> { (byte)key.Length };
            data.AddRange(key);
            return data.ToArray();
        }
    }
}
