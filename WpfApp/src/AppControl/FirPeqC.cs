using System.Windows.Media;
using System.Windows.Shapes;

namespace AppControl
{
    /// <summary>The on-screen parts of a FirPeq band: its node figure, placed on a Canvas by the page.</summary>
    public class FirPeqC
    {
        public Ellipse NodeFig = new Ellipse { Width = 12, Height = 12, Fill = Brushes.Orange };
    }
}
