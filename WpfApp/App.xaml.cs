using System.Windows;

namespace WpfApp
{
    /// <summary>The program: it opens MainWindow.</summary>
    public partial class App : Application
    {
    }
}
