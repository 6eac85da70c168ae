using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>One dynamic EQ panel of the DEQ page.</summary>
    public class DEQControl : UserControl
    {
    }
}
