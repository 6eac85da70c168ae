using System.Collections.Generic;
using DevOperate;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp
{
    /// <summary>What the input page reads of the channel selection and of the devices kept (MainWindow._config).</summary>
    public class Config
    {
        /// <summary>The selected input channels (MainWindow._CurChanID): the first and its version.</summary>
        public InputParam InCurChannel
        {
            get
            {
                string start = MainWindow._mw._CurChanID.Split(',')[0];
                return new InputParam { _StartChan = start, Ver = MainWindow._mw.DevInfo.GetUInt(start, "Ver") };
            }
        }

        /// <summary>The selected output channel: whether it is one of the current device's own outputs.</summary>
        public InputParam OutCurChannel
        {
            get
            {
                DevRelatedInfo rel = DevDataOpr.Instance.CurRelatedInfo;
                string chan = GainControl.SelectedOutChannel;
                return new InputParam { _StartChan = chan ?? "", _IsMainDev = rel != null && System.Array.IndexOf(rel.Output, chan) >= 0 };
            }
        }

        /// <summary>How each device is reached (its CommandType as a number: 2 is USB), by link key.</summary>
        public Dictionary<string, int> DevSource
        {
            get
            {
                Dictionary<string, int> map = new Dictionary<string, int>();
                foreach (DevRelatedInfo rel in DevDataOpr.Instance.Devices)
                    map[rel.Equipment] = (int)rel.CommandMethod;
                return map;
            }
        }

        /// <summary>Each device's main channel, by link key.</summary>
        public Dictionary<string, string> ChanMaster
        {
            get
            {
                Dictionary<string, string> map = new Dictionary<string, string>();
                foreach (DevRelatedInfo rel in DevDataOpr.Instance.Devices)
                    map[rel.Equipment] = rel.DevMess.mainChannel.ToString();
                return map;
            }
        }

        /// <summary>The devices kept, by guid (MainWindow._CurDevIdentify).</summary>
        public Dictionary<string, DevRelatedInfo> _DevCallVC
        {
            get
            {
                Dictionary<string, DevRelatedInfo> map = new Dictionary<string, DevRelatedInfo>();
                foreach (DevRelatedInfo rel in DevDataOpr.Instance.Devices)
                    map[rel.guid.ToString()] = rel;
                return map;
            }
        }
    }
}
