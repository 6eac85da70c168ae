using System;

namespace DevOperate
{
    /// <summary>
    /// The one frame that goes to and comes from a device, over every link (UDP, TCP, USB HID).
    ///
    ///   byte 0        0xA5            head
    ///   bytes 1..2    length          length of the whole frame in bytes, little-endian
    ///   byte 3        cmd             command code (the Cmd... constants below)
    ///   bytes 4..n-2  data            the command's data, n-5 bytes (may be empty)
    ///   byte n-1      checksum        low byte of the sum of bytes 0..n-2
    ///
    /// A device answers a command with a frame of the same command code (a read returns what it
    /// keeps, a write returns what it applied); a command it has no data for is answered with
    /// CmdAck carrying the command code it got.
    /// </summary>
    public class DataFrame
    {
        public const byte Head = 0xA5;
        public const int MinLength = 5;

        public const byte CmdAck = 0x00;
        public const byte CmdOnlineTest = 0x01;
        /// <summary>Write one parameter: DevMess.ParamData (key length, key, value).</summary>
        public const byte CmdSetParam = 0x10;
        /// <summary>Read one parameter: key length, key; answered with DevMess.ParamData.</summary>
        public const byte CmdReadParam = 0x11;
        /// <summary>Read the ID information: factory type; answered with name, factory, group, MAC (each DevIDInfo.Text).</summary>
        public const byte CmdReadIDInfo = 0x20;
        /// <summary>Write the ID information: MAC (empty: whichever device gets it), name, factory, group.</summary>
        public const byte CmdWriteIDInfo = 0x21;
        /// <summary>Read the device's groups: answered with the current group id, a count, then id and name of each.</summary>
        public const byte CmdReadGroup = 0x22;

        // device dialogs (issue 11): lock, baud rate, test signal, virtual devices; numbers little-endian
        /// <summary>Lock or unlock: unit (1 the device, 2 its slave), DevState, DevLockSwitch, password (uint); answered with lock type, result (the unit, 0: refused), DevState now.</summary>
        public const byte CmdLockUnlock = 0x80;
        /// <summary>Communication baud rate: baud (uint); answered with the baud applied.</summary>
        public const byte CmdComWayConfig = 0x81;
        /// <summary>Test signal on: source (int, device type in the top byte, channel below), SignalType, level, sine frequency (short).</summary>
        public const byte CmdTestSignalOn = 0x82;
        /// <summary>Test signal off: no data.</summary>
        public const byte CmdTestSignalOff = 0x83;
        /// <summary>Test signal input: device type, channel.</summary>
        public const byte CmdTestSignalIptSet = 0x84;
        /// <summary>Add a virtual device behind this one: device type, main channel, control-mode channel, help id.</summary>
        public const byte CmdPushDevice = 0x85;

        /// <summary>The device the frame goes to (the link's device key, "ip:port").</summary>
        public string Key;
        public byte Cmd;
        public byte[] Data;

        public DataFrame(string key, byte cmd, params byte[] data)
        {
            Key = key;
            Cmd = cmd;
            Data = data ?? new byte[0];
        }

        public byte[] ToBytes()
        {
            int len = MinLength + Data.Length;
            byte[] frame = new byte[len];
            frame[0] = Head;
            frame[1] = (byte)len;
            frame[2] = (byte)(len >> 8);
            frame[3] = Cmd;
            Array.Copy(Data, 0, frame, 4, Data.Length);
            frame[len - 1] = CheckSum(frame, len - 1);
            return frame;
        }

        /// <summary>Reads a frame that UdpSend.IsFrameIntegrity has passed.</summary>
        public static DataFrame Parse(string key, byte[] frame)
        {
            return new DataFrame(key, frame[3], UdpSend.GetByteData(frame, 4, frame.Length - MinLength));
        }

        public static byte CheckSum(byte[] frame, int count)
        {
            int sum = 0;
            for (int i = 0; i < count; i++)
                sum += frame[i];
            return (byte)sum;
        }
    }
}
