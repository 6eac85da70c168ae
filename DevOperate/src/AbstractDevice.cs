using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>What the input page knows of every device's channels and firmware.</summary>
    public static class AbstractDevice
    {
        /// <summary>The firmware versions ("Device_Soft") whose 48V switch the device keeps to itself.</summary>
        public static readonly List<string> _48vSwitch = new List<string>();

        /// <summary>Whether chan is a Dante channel (one of WpfApp.Form.FrmALInput.DanteChannel).</summary>
        public static bool IsDanteChan(string chan)
        {
            return WpfApp.Form.FrmALInput.DanteChannel.Contains(chan);
        }
    }
}
