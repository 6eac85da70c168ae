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
        /// <summary>Read the parameters under a key (its first characters): key length, key; answered with the DevMess.ParamData of each the device keeps, one after another.</summary>
        public const byte CmdReadParams = 0x12;
        /// <summary>Read the ID information: factory type; answered with name, factory, group, MAC, type (DevRelatedInfo.Type, as a number), factory type (Device.FactoryType, as a number) (each DevIDInfo.Text).</summary>
        public const byte CmdReadIDInfo = 0x20;
        /// <summary>Write the ID information: MAC (empty: whichever device gets it), name, factory, group.</summary>
        public const byte CmdWriteIDInfo = 0x21;
        /// <summary>Read the device's groups: answered with the current group id, a count, then id and name of each.</summary>
        public const byte CmdReadGroup = 0x22;

        // device dialogs: lock, baud rate, test signal, virtual devices; numbers little-endian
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
        /// <summary>Read the admin change code the device keeps: no data; answered with the code (uint).</summary>
        public const byte CmdReadChangeCode = 0x86;
        /// <summary>Read whether the device is locked: no data; answered with the DevState now.</summary>
        public const byte CmdReadLockState = 0x87;

        // delay page
        /// <summary>Write a channel's alignment entry: block (TX.AL, RX.AL), channel, delay (ms, float), level (float), on (1/0).</summary>
        public const byte CmdSetAudioPara = 0x50;
        /// <summary>Write an AL unit value: DSP, card, kind (ASIO.eALDeviceValues), channel (u16), value (float).</summary>
        public const byte CmdALData = 0x51;
        /// <summary>Read an AL unit value: laid out as CmdALData (its value unread); answered as CmdALData with the value kept.</summary>
        public const byte CmdALRead = 0x52;

        // GPIO, GPIO standby and centre-control dialogs
        /// <summary>One GPIO row: port, operate (0: param, 1: arge and act time), param or arge (uint32 LE), [act time (uint32 LE)]; answered with the same.</summary>
        public const byte CmdGPIOOperate = 0xC0;
        /// <summary>Write a GPIO port's setting: port, direction, action type (COMNO), table name (DevIDInfo.Text), setting text (UTF-8, the rest); answered with the same.</summary>
        public const byte CmdGPIOSetting = 0xC1;
        /// <summary>Read a GPIO port's setting: port, table name (DevIDInfo.Text); answered as CmdGPIOSetting (direction and action 0 and the default setting while none was written).</summary>
        public const byte CmdGPIOReadSetting = 0xC2;
        /// <summary>Read the names of a kind of channel: kind (ASCII, the whole data); answered with kind (DevIDInfo.Text), then "name:value,..." (UTF-8, the rest).</summary>
        public const byte CmdReadChannelNames = 0xC3;
        /// <summary>Standby: 1 on, 0 off; answered with the state kept.</summary>
        public const byte CmdGPIOStandby = 0xC4;
        /// <summary>Pass a centre-control frame on: head, type (uint16 LE), control (uint16 LE), values (uint16 LE each), end (low byte of the sum of the bytes before it); answered with the same.</summary>
        public const byte CmdCenterControl = 0xC5;

        // output pages
        /// <summary>Read the channels' levels: no data; answered with one level (float, little-endian) a channel, from channel 0.</summary>
        public const byte CmdLevels = 0x40;

        // input pages
        /// <summary>A text command of the DIF440 protocol ("addr>VERB:args"): ASCII text.</summary>
        public const byte CmdText = 0x30;
        /// <summary>The inputs' signal presence, sent by the device: one byte per input from input 0, 1 for a signal.</summary>
        public const byte CmdSignalPresence = 0x31;
        // channel preset, remote control and amplifier dialogs
        /// <summary>Remote control key: 1 start, 0 stop; answered with what the device applied.</summary>
        public const byte CmdRemoteKey = 0xB0;
        /// <summary>Output preset: mix enabled (1/0), name (DevIDInfo.Text); answered with what the device applied.</summary>
        public const byte CmdOutputPreset = 0xB1;
        /// <summary>Amplifier channel limits: DevMess.AmpConfigData (count, then 5 floats a channel); answered with what the device applied.</summary>
        public const byte CmdAmpConfig = 0xB2;
        /// <summary>Amplifier work mode: one byte; answered with what the device applied.</summary>
        public const byte CmdAmpWorkMode = 0xB3;
        /// <summary>Amplifier out mode: one byte; answered with what the device applied.</summary>
        public const byte CmdAmpOutMode = 0xB4;
        /// <summary>Amplifier magnification: float, little-endian; answered with what the device applied.</summary>
        public const byte CmdAmpMagnification = 0xB5;
        /// <summary>Line threshold switch: threshold (float, little-endian), threshold enabled (1/0), switch on (1/0); answered with what the device applied.</summary>
        public const byte CmdAmpLineThreshold = 0xB6;
        /// <summary>Amplifier status: which (DevMess.AmpStatus...), value 1-3; answered with the two bytes the device applied.</summary>
        public const byte CmdAmpStatus = 0xB7;
        // auto-mix page
        /// <summary>Write one mixer entry (ProMixer): running set, key length, key (ASCII), auto level, level ratio, hold time, priority, max open (u16 each, little-endian), mix flag (1 byte); answered with what was applied.</summary>
        public const byte CmdSetMixer = 0x70;
        // AGC page
        /// <summary>AGC curve packet: the current device's AGC curve values (AGC.CurvePacket of each channel), each as DevMess.ParamData (key length, key, value); answered with what the device applied.</summary>
        public const byte CmdAgc25 = 0x60;
        /// <summary>AGC attack-threshold packet: each channel's AGC.HighPacket values, laid out as CmdAgc25; answered with what the device applied.</summary>
        public const byte CmdAgc30 = 0x61;

        // camera, test-signal and lock dialogs. Their data is built by DevCommand.CmdSetBy:
        // dev part (length, bytes), who (4 bytes), connector (6 bytes: type, source, operate, channel,
        // operate type, by source), then the command's own data below. Answered with the result
        // (Return_ErrCode) first, then the data given below.
        /// <summary>Camera preset: connector operate 0 save, 1 use, 2 clear; preset number (from 1, 0 to clear).</summary>
        public const byte CmdCamPrefix = 0x90;
        /// <summary>Read the camera settings: dev part = the device lock's password; answered with CamSet's data (CamSet.Trans).</summary>
        public const byte CmdGetCamPrefix = 0x91;
        /// <summary>Pan and tilt start/stop: connector operate (CamMotion); camera (address high nibble, port low nibble).</summary>
        public const byte CmdCamMotion = 0x92;
        /// <summary>Zoom start/stop: connector operate (CamZoom); camera as CmdCamMotion.</summary>
        public const byte CmdCamZoom = 0x93;
        /// <summary>Focus start/stop: connector operate (CamFocus); camera as CmdCamMotion.</summary>
        public const byte CmdCamFocus = 0x94;
        /// <summary>Iris start/stop: connector operate (CamIris); camera as CmdCamMotion.</summary>
        public const byte CmdCamIris = 0x95;
        /// <summary>Voice tracking: WhatCamTrack's data.</summary>
        public const byte CmdCamArrayPara = 0x96;
        /// <summary>Save the work mode: work mode, save byte; answered with the work mode kept.</summary>
        public const byte CmdSendSaveInfo = 0x97;
        /// <summary>Take up the work mode again (no data); answered with the work mode.</summary>
        public const byte CmdChangeMode = 0x98;
        /// <summary>Route a source to a channel: connector source (from 1) and channel; answered with channel, source.</summary>
        public const byte CmdSourceIn_Out = 0x99;
        /// <summary>Mute a channel: connector type (AudioType), by source and channel; mute (1/0).</summary>
        public const byte CmdChannelMute = 0x9A;
        /// <summary>Test signal on a channel: connector operate type, by source and channel; send index, mute (1/0).</summary>
        public const byte CmdSignalControl = 0x9B;
        /// <summary>Test-signal levels: white, pink, sine level, sine frequency (a byte each).</summary>
        public const byte CmdSetHundredOtherSet = 0x9C;
        /// <summary>Read the test-signal levels (no data of its own); answered with them as CmdSetHundredOtherSet.</summary>
        public const byte CmdGetHundredOtherSet = 0x9D;
        /// <summary>Panel lock: who = password (4 bytes), connector operate (ProLock); in EDID, out EDID, route (1/0 each), text (DevIDInfo.Text).</summary>
        public const byte CmdSendPressLock = 0x9E;
        /// <summary>Lock or unlock: who = password (4 bytes; of kinds 1 and 2 the first of its Word.Encryptor hash), connector operate = lock kind (0 panel, 1 EQ, 2 channel preset), operate type (OperateType) Open unlocks, Close locks kind 1 or 2 with the password; an unlock is refused (CMD_ERR) when it is not the lock's.</summary>
        public const byte CmdSendLock = 0x9F;

        // connection, camera, channel copy and PC preset dialogs
        /// <summary>Copy a channel's settings: source channel, channel, target first and last channel (0: the first only, 0xFF: all), functions (uint32 LE, a bit each), mode, the number of channels ticked and each (kind, channel, 0, 0), the source device's key (DevIDInfo.Text); answered with an error code (0: copied).</summary>
        public const byte CmdChannelCopy = 0xA0;
        /// <summary>Set a camera function: function (DataSpecialFunctionCamera), value (uint32 LE); answered with what was applied.</summary>
        public const byte CmdCameraFunction = 0xA1;
        /// <summary>Read the camera functions: no data; answered with function and value (uint32 LE) of each function set.</summary>
        public const byte CmdCameraRead = 0xA2;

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
