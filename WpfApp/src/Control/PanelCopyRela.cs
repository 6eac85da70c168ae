using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// Put in a control's Tag when the control shows a copy of a panel for another device: the data
    /// of that device.
    /// </summary>
    public class PanelCopyRela
    {
        public DevMess CurMess;
    }
}
