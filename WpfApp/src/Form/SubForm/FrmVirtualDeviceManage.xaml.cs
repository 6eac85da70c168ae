/*
 * Adds virtual key devices. On Loaded it makes names registered on gridDeviceList resolvable from
 * scrollViewer1, fills comSelect with three layouts and puts its SelectedIndex under AutoSave,
 * which selects the layout kept from an earlier session. OK then creates SelectedIndex virtual
 * devices, pushing each one on a background task in turn, and closes with DialogResult true.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmVirtualDeviceManage.xaml 的交互逻辑
    /// </summary>
    public partial class FrmVirtualDeviceManage : FrmWinBase
    {
        public FrmVirtualDeviceManage()
        {
            InitializeComponent();
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            NameScope.SetNameScope(this.scrollViewer1, NameScope.GetNameScope(this.gridDeviceList));
            this.gridDeviceList.RegisterName("comSelect", comSelect);
            this.gridDeviceList.RegisterName("comKey", comKey);

            // The handler is attached before the items and SelectedIndex = 0 are set, so it also
            // runs for this initial selection.
            comSelect.SelectionChanged += ComSelect_SelectionChanged;
            comSelect.Items.Add("2-Key");
            comSelect.Items.Add("4-Key");
            comSelect.Items.Add("4-Key2");
            comSelect.SelectedIndex = 0;
            // Once the layouts are listed, AutoSave can select the one kept from an earlier session.
            Control1.RememberState.Default1().LoadConfig();
            Control1.AutoSave.GetInstance().RegisterForSave(this.comSelect, ComboBox.SelectedIndexProperty, "VirtualDeviceManageSaveKey");
            Control1.AutoSave.GetInstance().Start();
        }

        private async void btnOK_ClickAsync(object sender, RoutedEventArgs e)
        {
            byte id = 0;
            // The loop runs SelectedIndex times: the first item creates no device, the second
            // creates one, the third creates two.
            for (int i = 0; i < comSelect.SelectedIndex; ++i)
            {
                // Devices differ only in CtrlModeChannel (i + 1) and HelpId, which id++ numbers 0,
                // 1 and so on; Searchlink and Hostlink share the one ConnPara instance.
                DevMess dm = new DevMess()
                {
                    key = (DevType)(uint)btCTRLKEY001WHT.Device.FeatureVal,
                    mainChannel = btCTRLKEY001WHT.MainChannel,
                    CtrlModeChannel = (byte)(i + 1)
                };
                ConnPara conn = new ConnPara();
                Device dev = new Device()
                {
                    DevType = (uint)DevType.All,
                    DeviceMess = dm,
                    DeviceOther = new DevOther(),
                    Searchlink = conn,
                    Hostlink = conn,
                    state = DeviceState.Virtual,
                    HelpId = id++
                };
                // Each push is awaited before the next starts, so pushes run one after another off
                // the UI thread.
                await Task.Run(() => Operations.PushDevice(dev));
            }
            frm.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // On cancel, Tag carries the current layout index back to the caller.
            frm.Tag = this.comSelect.SelectedIndex;
            frm.DialogResult = false;
        }

        /// <summary>comKey lists the keys of the layout chosen, numbered from 1 to its leading number ("4-Key": 4).</summary>
        private void ComSelect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comKey.Items.Clear();
            if (comSelect.SelectedItem == null)
                return;
            int keys = int.Parse(comSelect.SelectedItem.ToString().Split('-')[0]);
            for (int i = 1; i <= keys; i++)
                comKey.Items.Add(i);
            comKey.SelectedIndex = 0;
        }
    }
}
