using System;
using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// Voice tracking (CmdCamArrayPara): default camera, port, address, protocol and speed of the
    /// first camera, port, address and protocol of the second, default mic, mic count, then gain and
    /// speed of each of the 8 mics, interval and duration (ms, 16 bits each) and the effective time.
    /// </summary>
    public class WhatCamTrack : CmdPart
    {
        public int DefaultCamera;
        public byte Port;
        public byte CamAddress;
        public byte Protocol;
        public byte Speed;
        public byte Port2;
        public byte CamAddress2;
        public byte Protocol2;
        public int DefaultMicVolume;
        public int MicArrayNum;
        public readonly SpeedGain[] ArrayValue = new SpeedGain[8];
        public int Interval;
        public int Duration;
        public byte effectiveTime;

        public WhatCamTrack()
        {
            for (int i = 0; i < ArrayValue.Length; i++)
                ArrayValue[i] = new SpeedGain();
        }

        public override byte[] GetBytes()
        {
            List<byte> data = new List<byte> { (byte)DefaultCamera, Port, CamAddress, Protocol, Speed, Port2, CamAddress2, Protocol2, (byte)DefaultMicVolume, (byte)MicArrayNum };
            foreach (SpeedGain mic in ArrayValue)
            {
                data.Add(mic.Gain);
                data.Add(mic.Speed);
            }
            data.AddRange(BitConverter.GetBytes((ushort)Interval));
            data.AddRange(BitConverter.GetBytes((ushort)Duration));
            data.Add(effectiveTime);
            return data.ToArray();
        }
    }
}
