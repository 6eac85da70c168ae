using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>The pages' scroll viewer for content that scrolls both ways.</summary>
    public class MyBothScrollViewer : ScrollViewer
    {
        /// <summary>Scrolls back to the top left.</summary>
        public void Reset()
        {
            ScrollToHome();
            ScrollToLeftEnd();
        }
    }
}
