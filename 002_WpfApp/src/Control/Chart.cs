using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>The curve chart of the AGC page.</summary>
    public class Chart : UserControl
    {
    }
}
