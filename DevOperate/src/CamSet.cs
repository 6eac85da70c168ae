using System;
using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// A device's camera settings, as it answers CmdGetCamPrefix: after the result, preset, port,
    /// address, protocol and speed of the first camera, port, address and protocol of the second,
    /// default camera, default mic, mic count, whether a camera may hang, whether it is a smart camera,
    /// interval and duration (ms, 16 bits each), effective time and its maximum.
    /// </summary>
    public class CamSet
    {
        public byte Prefix;
        public byte serialPort;
        public int CamAddress;
        public byte Protocol;
        public byte Speed = 1;
        public byte serialPort2;
        public int CamAddress2;
        public byte Protocol2;
        public int DefaultCamera;
        public int defaultMicSource;
        public byte micArrayNum;
        public bool hanging;
        public bool SmartCamera;
        public int Interval = 500;
        public int Duration = 500;
        public byte effectiveTime = 5;
        public byte CamArrayMaxTime = 60;
        /// <summary>The camera addresses (a nibble each: 1 to 16) and speeds (1 to 8) there are to choose.</summary>
        public List<string> ListCamAddress = Numbers(16);
        public List<string> ListSpeed = Numbers(8);

        /// <summary>Reads the settings from a CmdGetCamPrefix answer's frame into this one.</summary>
        public T Trans<T>(byte[] frame) where T : CamSet
        {
            int pos = 5;
            Prefix = frame[pos++];
            serialPort = frame[pos++];
            CamAddress = frame[pos++];
            Protocol = frame[pos++];
            Speed = frame[pos++];
            serialPort2 = frame[pos++];
            CamAddress2 = frame[pos++];
            Protocol2 = frame[pos++];
            DefaultCamera = frame[pos++];
            defaultMicSource = frame[pos++];
            micArrayNum = frame[pos++];
            hanging = frame[pos++] == 1;
            SmartCamera = frame[pos++] == 1;
            Interval = BitConverter.ToUInt16(frame, pos);
            Duration = BitConverter.ToUInt16(frame, pos + 2);
            effectiveTime = frame[pos + 4];
            CamArrayMaxTime = frame[pos + 5];
            return (T)this;
        }

        private static List<string> Numbers(int count)
        {
            List<string> list = new List<string>();
            for (int i = 1; i <= count; i++)
                list.Add(i.ToString());
            return list;
        }
    }
}
