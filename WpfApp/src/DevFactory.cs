using System;
using System.Collections.Generic;
using DevOperate;
using DevOperate.Sound;
using WpfApp.CommonData;
using WpfApp.Control;

namespace WpfApp
{
    /// <summary>Builds the device writes the pages make and hands them to the device's link.</summary>
    public class DevFactory
    {
        private static readonly DevFactory instance = new DevFactory();

        /// <summary>The longest delay a channel takes, in ms (the delay control's range is 0 to 100).</summary>
        public const double MaxDelay = 100;

        public static DevFactory GetInstance()
        {
            return instance;
        }

        /// <summary>The factory that serves handler's writes: this one serves every handler.</summary>
        public DevFactory GetFac(object handler)
        {
            return this;
        }

        /// <summary>f as it is; the type arguments give a lambda the parameter types the factory's methods take.</summary>
        public Func<T1, T2, T3, T4, T5, T6> Func<T1, T2, T3, T4, T5, T6>(Func<T1, T2, T3, T4, T5, T6> f)
        {
            return f;
        }

        /// <summary>
        /// Writes channel ch's delay on the output side (output) or the input side of the device: value
        /// is in the unit whose preset code is preset (DelayUnit: 0 ms, 1 m, 2 ft), and is written in ms
        /// to the control's 0.1 step, kept within 0 to MaxDelay, with on and the channel's kept level.
        /// name is the control that makes the write.
        /// </summary>
        public Param SetDelayPreset(string name, DevRelatedInfo rel, DevMess mess, byte ch, int preset, bool output, byte on, double value)
        {
            AlgniData block = output ? mess.RxAL : mess.TxAL;
            string ms = EffPublicOperate.NumFormat(FrmDelay.OtherToMs(value, (DelayUnit)preset), "0.0");
            Param d = new Param { val = new ValueData() };
            d.val.al.Add(new AlgniItemData { dl = EffPublicOperate.CheckNumRange(ms, 0, MaxDelay).ToFloat(), level = block.Val(ch).al.level, on = on });
            SetAudioPara(name, rel, block.CopyNotVal(output ? RX.AL : TX.AL, ch), d);
            return d;
        }

        /// <summary>Writes d's alignment entry to the channel at address (AlgniData.CopyNotVal) of the device rel, for handler.</summary>
        public void SetAudioPara(object handler, DevRelatedInfo rel, byte[] address, Param d)
        {
            AlgniItemData entry = d.val.al[0];
            byte[] data = new byte[address.Length + 9];
            address.CopyTo(data, 0);
            BitConverter.GetBytes(entry.dl).CopyTo(data, address.Length);
            BitConverter.GetBytes(entry.level).CopyTo(data, address.Length + 4);
            data[address.Length + 8] = entry.on;
            rel.Send(DataFrame.CmdSetAudioPara, data);
        }

        /// <summary>
        /// The delay page's Mute and Refresh for the inputs: every input channel of txMess gets delay
        /// and level 0 and keeps its on flag.
        /// </summary>
        public void ZeroInDelays(object handler, DevRelatedInfo rel, DevMess txMess)
        {
            foreach (var item in txMess.items)
            {
                Param d = new Param();
                d.val = new ValueData();
                d.val.al = new List<AlgniItemData> {
                    new AlgniItemData() {
                        dl=0,level=0,on=item.Value.al.on
                    }
                };
                SetAudioPara(handler, rel, txMess.CopyNotVal(TX.AL, Convert.ToByte(item.Key)), d);
            }
        }

        /// <summary>The same for the outputs of wdMess, which keep their level too.</summary>
        public void ZeroOutDelays(object handler, DevRelatedInfo rel, DevMess wdMess)
        {
            foreach (var item in wdMess.RxAL.items)
            {
                Param d = new Param();
                d.val = new ValueData();
                d.val.al = new List<AlgniItemData> {
                    new AlgniItemData() {
                        dl=0,level=wdMess.RxAL.Val(item.Key).al.level,on=wdMess.RxAL.Val(item.Key).al.on
                    }
                };
                SetAudioPara(handler, rel, wdMess.RxAL.CopyNotVal(RX.AL, Convert.ToByte(item.Key)), d);
            }
        }

        /// <summary>Keeps a CmdSetAudioPara answer in m's delay block.</summary>
        public static void KeepAudioPara(DevMess m, byte[] data)
        {
            AlgniItemData entry = (data[0] == RX.AL ? m.RxAL : m.TxAL).Val(data[1]).al;
            entry.dl = BitConverter.ToSingle(data, 2);
            entry.level = BitConverter.ToSingle(data, 6);
            entry.on = data[10];
        }

        // PC preset dialog: a preset file (FileWork) is a DevFactory
        /// <summary>The type of the devices it is for (-1: any), and whether it holds one device's presets or a package.</summary>
        public int Type;
        public FactoryType eFType;
        /// <summary>The devices and presets it holds, and, in FrmMask, those offered to choose from.</summary>
        public List<PresentImportDev> Details = new List<PresentImportDev>();
        public List<PresentCheckedDev> SingleData = new List<PresentCheckedDev>();

        /// <summary>Fills Details (given as the list) as it is set.</summary>
        public Action<object> DataProcess
        {
            set { value(Details); }
        }
    }
}
