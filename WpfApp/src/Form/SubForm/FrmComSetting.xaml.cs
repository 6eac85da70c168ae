/*
 * Baud-rate dialog. On Loaded it fills both combo boxes from one Operations parameter list and
 * binds them to DevMess.backNetBaudrate and LocalBaudrate; when backNetBaudrate is zero it hides
 * the first row and moves the second into row 0. OK sends the value of the box shown (the first, or
 * the 485 box in its place) through DevRelated.ComWayConfig, sets ISSave and closes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AppControl;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmComSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmComSetting : FrmWinBase
    {
        public FrmComSetting()
        {
            InitializeComponent();
        }

        public FrmComSetting(string key)
        {
            InitializeComponent();
        }

        /// <summary>Set when OK sent the baud rate.</summary>
        public bool ISSave;

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // the box shown: the 485 box takes the first row's place when the device has no back-net rate
            uint value = (comBaute.Visibility == Visibility.Visible ? comBaute : comBaute485).SelectedValue.Cast<uint>();

            DevRelated.ComWayConfig(value);
            // ISSave is set before Close so that code inspecting the form after it closes sees the
            // save.
            frm.ISSave = true;
            frm.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            frm.Close();
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            comBaute.DisplayMemberPath = "Key";
            comBaute.SelectedValuePath = "Value";
            comBaute.ItemsSource = Operations.GetParamByKey("通讯波特率");
            comBaute485.DisplayMemberPath = "Key";
            comBaute485.SelectedValuePath = "Value";
            comBaute485.ItemsSource = Operations.GetParamByKey("通讯波特率");
            comBaute.Visibility = DevRelated.DevMess.backNetBaudrate > 0 ? Visibility.Visible : Visibility.Collapsed;
            txtBaute.Visibility = DevRelated.DevMess.backNetBaudrate > 0 ? Visibility.Visible : Visibility.Collapsed;
            if (DevRelated.DevMess.backNetBaudrate == 0)
            {
                comBaute485.SetValue(Grid.RowProperty, 0);
                txtBaute485.SetValue(Grid.RowProperty, 0);
            }
            comBaute.SetBinding(MyComboBox.SelectedValueProperty, new Binding("backNetBaudrate"));
            comBaute.DataContext = DevRelated.DevMess;
            comBaute485.SetBinding(MyComboBox.SelectedValueProperty, new Binding("LocalBaudrate"));
            comBaute485.DataContext = DevRelated.DevMess;
        }
    }
}
