using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>One device shown in a GroupDeviceBox, known there by its guid.</summary>
    public class DeviceItem : UserControl
    {
        public string Guid { get; set; }
    }
}
