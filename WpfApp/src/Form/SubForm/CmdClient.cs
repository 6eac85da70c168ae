using System.Collections.Generic;
using System.Threading.Tasks;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// The GPIO dialog's commands to the current device: commands queued by DeviceCommon and FunHelper go
    /// out together in TransferData, each waiting for the device's answer.
    /// </summary>
    public static class CmdClient
    {
        private static readonly List<KeyValuePair<byte, byte[]>> queue = new List<KeyValuePair<byte, byte[]>>();

        /// <summary>Whether the current device answers.</summary>
        public static bool IsConnType
        {
            get
            {
                DevRelatedInfo rel = DevDataOpr.Instance.CurRelatedInfo;
                return rel != null && rel.MyDevice.OnLine;
            }
        }

        /// <summary>Queues a command for TransferData; false when there is no current device.</summary>
        public static bool Add(byte cmd, byte[] data)
        {
            if (DevDataOpr.Instance.CurRelatedInfo == null)
                return false;
            lock (queue)
                queue.Add(new KeyValuePair<byte, byte[]>(cmd, data));
            return true;
        }

        /// <summary>
        /// Sends the queued commands, one after the other, when ok (drops them otherwise); true when the
        /// device answered every one.
        /// </summary>
        public static bool TransferData(bool ok)
        {
            List<KeyValuePair<byte, byte[]>> commands;
            lock (queue)
            {
                commands = new List<KeyValuePair<byte, byte[]>>(queue);
                queue.Clear();
            }
            if (!ok)
                return false;
            foreach (KeyValuePair<byte, byte[]> command in commands)
            {
                if (Request(command.Key, command.Value) == null)
                    return false;
            }
            return true;
        }

        /// <summary>Sends one command to the current device and waits for its answer; null when none came.</summary>
        public static byte[] Request(byte cmd, byte[] data)
        {
            DevRelatedInfo rel = DevDataOpr.Instance.CurRelatedInfo;
            if (rel == null)
                return null;
            // run off the caller's thread, so that a dialog waiting here does not block the answer
            return Task.Run(() => rel.Request(cmd, data)).Result;
        }

        /// <summary>The names of the current device's channels of a kind ("Input", "Output", "Delay", "TrigOut"), as "name:value,..."; empty when the device does not say.</summary>
        public static string GetChannelsProName(string kind)
        {
            string names = null;
            if (Request(DataFrame.CmdReadChannelNames, System.Text.Encoding.ASCII.GetBytes(kind)) != null)
            {
                DevMess mess = DevDataOpr.Instance.CurDevMess;
                lock (mess.ChannelNames)
                    mess.ChannelNames.TryGetValue(kind, out names);
            }
            return names ?? "";
        }
    }
}
