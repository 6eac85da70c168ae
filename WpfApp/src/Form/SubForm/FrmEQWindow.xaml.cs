/*
 * Loads its XAML layout and adds no behaviour beyond the window base class.
 */
using System.Windows;
using AppControl;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmEQWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FrmEQWindow : FrmWinBase
    {
        public FrmEQWindow()
        {
            InitializeComponent();
        }
    }
}
