/*
 * Picks a preset package from seven fixed names; OK with a selection sets DialogResult true and
 * returns the chosen name in Tag.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// PresentPackList.xaml 的交互逻辑
    /// </summary>
    public partial class PresentPackList : FrmWinBase
    {
        public PresentPackList()
        {
            InitializeComponent();
        }

        public PresentPackList(DevFactory fac)
        {
            InitializeComponent();
            this.listBox.Focus();
            var showList = new List<string> { "一体式会议扩音w", "壁装式会议扩音w", "一体式系统音箱w", "壁装式会议扩音w(PC独立)",
            "一体式会议扩音w(PC独立)", "壁装式会议扩音w2(PC独立)", "壁装式会议扩音w(PC独立)2" };

            // Cleared first so the box holds exactly these seven names; the parameterless
            // constructor leaves it empty.
            listBox.Items.Clear();
            foreach (var item in showList)
            {
                listBox.Items.Add(item);
            }
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, OK does nothing and the dialog stays open.
            if (listBox.SelectedItem == null)
                return;
            this.DialogResult = true;
            this.Tag = listBox.SelectedItem.ToString();
        }
    }
}
