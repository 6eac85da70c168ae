using System;

namespace DevOperate
{
    public static class DataCamera
    {
        /// <summary>The packet (CTcpPacket) that sets the camera's function to value.</summary>
        public static byte[] GetPicture(DataSpecialFunctionCamera function, int value)
        {
            byte[] packet = new byte[6];
            packet[0] = DataFrame.CmdCameraFunction;
            packet[1] = (byte)function;
            BitConverter.GetBytes(value).CopyTo(packet, 2);
            return packet;
        }
    }
}
