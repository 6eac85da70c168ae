using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>A device's data as the preset dialog reads it (WpfApp.CSysMess.CurrentDM): the device, its presets' parameters, its switches.</summary>
    public class DevPresentMess
    {
        private readonly DevMess mess;

        public DevPresentMess(DevMess mess)
        {
            this.mess = mess;
        }

        public DevRelatedInfo RelatedDevice
        {
            get { return mess.RelatedInfo; }
        }

        /// <summary>The parameters of each preset there, by its number.</summary>
        public Dictionary<int, Dictionary<string, uint>> PgMess
        {
            get { return mess.PresentSendCodeDic; }
        }

        /// <summary>Whether the device's switch key is on.</summary>
        public bool OpenSaveParam(string key)
        {
            return mess.GetParam(key).Level != 0;
        }
    }
}
