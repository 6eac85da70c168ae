using System;
using System.Collections.Generic;
using System.Windows.Media;
using DevOperate;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp
{
    /// <summary>
    /// The client's state as the channel strips read it: the current device (the one DevDataOpr
    /// keeps), the devices by key, the language and the gains waiting to go out.
    /// </summary>
    public class CSysMess
    {
        public static DevMess CurDeviceMess
        {
            get { return DevDataOpr.Instance.CurDevMess; }
        }

        public static DevMess CurDeviceMessWX
        {
            get { return DevDataOpr.Instance.CurDevMess; }
        }

        public static DevRelatedInfo CurRelatedInfo
        {
            get { return DevDataOpr.Instance.CurRelatedInfo; }
        }

        // reverb panel
        /// <summary>The current device's connection: its link (Rel) and data (Mess); null while there is none.</summary>
        public static DevRelatedInfo CurDevConn
        {
            get { return DevDataOpr.Instance.CurRelatedInfo; }
        }

        /// <summary>The current device's data changed (DevDataOpr's event).</summary>
        public static event Action<string, DevRelatedInfo, DevMess> CurDMChanged
        {
            add { DevDataOpr.Instance.CurDMChanged += value; }
            remove { DevDataOpr.Instance.CurDMChanged -= value; }
        }

        /// <summary>The data of every device kept, by its key (DevRelatedInfo.Key).</summary>
        public static Dictionary<string, DevMess> MessageMap
        {
            get
            {
                Dictionary<string, DevMess> map = new Dictionary<string, DevMess>();
                foreach (DevRelatedInfo rel in DevDataOpr.Instance.Devices)
                    map[rel.Key] = rel.DevMess;
                return map;
            }
        }

        /// <summary>The language table the texts come from (its Language).</summary>
        public static readonly MultiLang CSW = new MultiLang();

        /// <summary>Raised when the texts change language.</summary>
        public static event Action CurLanguageChanged;

        /// <summary>The gain messages queued for the device and not sent yet.</summary>
        public static readonly Dictionary<string, int> HaveGain = new Dictionary<string, int>();

        private static Dictionary<byte, Brush> devColorMap;

        /// <summary>The colour of each kind of device (DeviceType).</summary>
        public static Dictionary<byte, Brush> DevColorMap
        {
            get
            {
                return devColorMap ?? (devColorMap = new Dictionary<byte, Brush>
                {
                    { (byte)DeviceType.Call, Brushes.SteelBlue },
                    { (byte)DeviceType.Amp, Brushes.DarkOrange },
                    { (byte)DeviceType.Transmit, Brushes.SeaGreen },
                });
            }
        }

        /// <summary>
        /// Selects the group buttons (keyed by bit number) whose bit in the message value differs
        /// from the one in the message def.
        /// </summary>
        public static void SetGroupButtonStatus(string def, string value, Dictionary<string, SelectableButton> buttons)
        {
            string key;
            uint defBits, valueBits;
            if (!BitOperation.ParseMess(def, out key, out defBits) || !BitOperation.ParseMess(value, out key, out valueBits))
                return;
            foreach (KeyValuePair<string, SelectableButton> button in buttons)
            {
                int bit;
                if (int.TryParse(button.Key, out bit))
                    button.Value.IsSelected = ((defBits ^ valueBits) >> bit & 1) == 1;
            }
        }

        // PC preset dialog
        /// <summary>The current device's data as the preset dialog reads it; null when there is no device.</summary>
        public DevPresentMess CurrentDM
        {
            get
            {
                DevMess mess = DevDataOpr.Instance.CurDevMess;
                return mess == null ? null : new DevPresentMess(mess);
            }
        }
    }
}
