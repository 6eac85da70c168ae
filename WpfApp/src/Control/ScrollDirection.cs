using System.Windows;

namespace WpfApp.Control
{
    /// <summary>
    /// Represents the direction that a control would scroll.
    /// </summary>
    public enum ScrollDirection
    {
        /// <summary>
        /// Zero value, so an unset ScrollDirection field defaults to All.
        /// </summary>
        All,

        Horizontal,

        Vertical
    }
}
