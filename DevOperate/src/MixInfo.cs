using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// The automatic mixer of a device (its DevMess.mixInfo): the mixer's entries (mMixerDevice),
    /// the device parameters the auto-mix controls write, found by control name (mParamList), and
    /// the names of the gain channels.
    /// </summary>
    public class MixInfo
    {
        /// <summary>The gain channels the mixer names, numbered from 0.</summary>
        public const int GainChannels = 26;
        /// <summary>The senior mix switch: the maximum of the inputs and outputs changes the volume.</summary>
        public const string SeniorMixKey = "a3003";
        /// <summary>The mixer's entry that holds its level, ratio and hold time, where its page reads them.</summary>
        public const string LevelEntry = "0001";

        public MixerDevice mMixerDevice;
        public List<Param> mParamList = new List<Param>
        {
            new Param(LevelEntry, 0) { CtrlName = "P_GAIN" },
            new Param(LevelEntry, 0) { CtrlName = "P_RATIO" },
            new Param(LevelEntry, 0) { CtrlName = "P_TIME" },
            new Param(SeniorMixKey, 0) { CtrlName = "P_SENIOR_MIX" }
        };
        public string[] mGainNames = new string[GainChannels];

        private readonly DevMess mess;

        public MixInfo(DevMess mess)
        {
            this.mess = mess;
            mMixerDevice = new MixerDevice(mess.RelatedInfo);
            // the mix flags of the 16 outputs
            for (int i = 0; i < 16; i++)
                mParamList.Add(new Param("a301" + i.ToString("x"), 0) { CtrlName = "P_Out" + (i + 1) });
            for (int i = 0; i < GainChannels; i++)
                mGainNames[i] = "CH" + (i + 1);
        }

        /// <summary>
        /// Writes value to the device parameter of the control ctrlName: the index-th parameter
        /// with that name, its key followed by subKey; offset is added first, so that a signed
        /// value goes as an unsigned one. Where that key is a mixer entry's, value is its level,
        /// ratio or hold time as the entry keeps it (as btnExcu writes its inputs' entries), and
        /// the entry goes to the device whole.
        /// </summary>
        public void SetPropertyByCtrolName(string ctrlName, int index, double value, string subKey = "", int offset = 0)
        {
            Param p = mParamList.FindAll(d => d.CtrlName == ctrlName)[index];
            ProMixer pm;
            if (!mMixerDevice.ProMixerList.TryGetValue(p.Key, out pm))
            {
                mess.SetParam(new Param(p.Key + subKey, (uint)(value + offset)), true);
                return;
            }
            if (ctrlName == "P_GAIN")
                pm.AutoLevel = (ushort)value;
            else if (ctrlName == "P_RATIO")
                pm.LevelRatio = (ushort)value;
            else
                pm.HoldTime = (ushort)value;
            pm.Send(mess.RelatedInfo, mMixerDevice.RunTeleSetList[0]);
        }
    }
}
