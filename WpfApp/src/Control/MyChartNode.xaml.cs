/*
 * Code-behind for a node drawn as an ellipse with centred text; the constructor loads that layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// MyChartNode.xaml 的交互逻辑
    /// </summary>
    public partial class MyChartNode : UserControl
    {
        public MyChartNode()
        {
            InitializeComponent();
        }
    }
}
