using System;
using System.Collections;
using System.Collections.Generic;

namespace DevOperate
{
    public static class LinkCopyPack
    {
        /// <summary>
        /// Builds the packet (CTcpPacket) of a channel copy (DataFrame.CmdChannelCopy) from source
        /// channel srcChannel (of the device srcDevice) into channel of the device guid, its targets
        /// (first and last channel), the functions copied (a bit each) and mode, and records it in
        /// record as { guid, packet }; false when srcChannel is not a channel number.
        /// </summary>
        public static bool FOut_RecordChannelCopySetting(string srcChannel, string srcDevice, uint channel, string guid, byte[] target,
            uint functions, byte mode, List<ArrayList> record, object tag, out byte[] send)
        {
            byte src;
            send = null;
            if (!byte.TryParse(srcChannel, out src))
                return false;
            send = new byte[10];
            send[0] = DataFrame.CmdChannelCopy;
            send[1] = src;
            send[2] = (byte)channel;
            send[3] = target[0];
            send[4] = target[1];
            BitConverter.GetBytes(functions).CopyTo(send, 5);
            send[9] = mode;
            record.Add(new ArrayList { guid, send });
            return true;
        }
    }
}
