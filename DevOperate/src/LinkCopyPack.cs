using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DevOperate
{
    public static class LinkCopyPack
    {
        /// <summary>
        /// Builds the packet (CTcpPacket) of a channel copy (DataFrame.CmdChannelCopy) from source
        /// channel srcChannel (of the device whose key is srcDevice) into channel of the device guid,
        /// its targets (first and last channel), the functions copied (a bit each), mode and the
        /// channels ticked (send on entry: DevChannelCopy entries, 4 bytes each), and records it in
        /// record as { guid, packet }; false (send kept) when srcChannel is not a channel number.
        /// </summary>
        public static bool FOut_RecordChannelCopySetting(string srcChannel, string srcDevice, uint channel, string guid, byte[] target,
            uint functions, byte mode, List<ArrayList> record, object tag, ref byte[] send)
        {
            byte src;
            if (!byte.TryParse(srcChannel, out src))
                return false;
            byte[] head = new byte[11];
            head[0] = DataFrame.CmdChannelCopy;
            head[1] = src;
            head[2] = (byte)channel;
            head[3] = target[0];
            head[4] = target[1];
            BitConverter.GetBytes(functions).CopyTo(head, 5);
            head[9] = mode;
            head[10] = (byte)(send.Length / 4);
            send = head.Concat(send).Concat(DevIDInfo.Text(srcDevice)).ToArray();
            record.Add(new ArrayList { guid, send });
            return true;
        }
    }
}
