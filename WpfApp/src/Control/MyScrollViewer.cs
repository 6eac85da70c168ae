using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>The pages' scroll viewer.</summary>
    public class MyScrollViewer : ScrollViewer
    {
    }
}
