using WpfApp.Operation;

namespace WpfApp.Utils
{
    /// <summary>Tells the devices that are there when no main window can be asked.</summary>
    public class Mtt
    {
        public static readonly Mtt Instance = new Mtt();

        /// <summary>Whether a device named name is kept and answers.</summary>
        public bool IsEntity(string name)
        {
            return DevDataOpr.Instance.Devices.Exists(d => d.DevMess.DeviceName == name && d.MyDevice.OnLine);
        }
    }
}
