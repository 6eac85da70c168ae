using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>One matrix mix panel of the matrix mix page.</summary>
    public class MatrixMixControl : UserControl
    {
    }
}
