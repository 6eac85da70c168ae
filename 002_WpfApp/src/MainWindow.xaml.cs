using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using DevOperate;
using WpfApp.Form;
using WpfApp.Operation;

namespace WpfApp
{
    /// <summary>
    /// The main window: connects to the device named in App.config (DeviceIP, DevicePort, DeviceLink)
    /// through DevDataOpr and the links, shows which device is current, hosts the pages and opens the
    /// dialogs from its menu.
    /// </summary>
    public partial class MainWindow : Window
    {
        public static MainWindow _mw;

        private static readonly MultiLang Lang = new MultiLang();

        /// <summary>The pages it hosts, by their name in the language table.</summary>
        private readonly Dictionary<string, Func<FrmBase>> pages = new Dictionary<string, Func<FrmBase>>
        {
        };

        /// <summary>The dialogs it opens, by their name in the language table.</summary>
        private readonly Dictionary<string, Func<Window>> dialogs = new Dictionary<string, Func<Window>>
        {
            // device dialogs (issue 11)
            { "DeviceName", () => new Form.SubForm.FrmDeviceName(DevDataOpr.Instance.CurRelatedInfo) },
            { "ComSetting", () => new Form.SubForm.FrmComSetting() },
            { "TestSignalDAP", () => new Form.SubForm.FrmTestSignal_DAP() },
            { "VirtualDeviceManage", () => new Form.SubForm.FrmVirtualDeviceManage() },
        };

        public MainWindow()
        {
            _mw = this;
            ConfigProperty.MainWindow = this;
            InitializeComponent();
            Title = Lang.getByKeyV2("MainWindow", "Title");
            menuPages.Header = Lang.getByKeyV2("MainWindow", "Pages");
            menuDialogs.Header = Lang.getByKeyV2("MainWindow", "Dialogs");
            foreach (KeyValuePair<string, Func<FrmBase>> page in pages)
                AddMenu(menuPages, page.Key, () => ShowPage(page.Value()));
            foreach (KeyValuePair<string, Func<Window>> dialog in dialogs)
                AddMenu(menuDialogs, dialog.Key, () => { Window w = dialog.Value(); w.Owner = this; w.ShowDialog(); });
        }

        /// <summary>The current device's guid, as the pages compare it.</summary>
        public string Guid
        {
            get { return DevDataOpr.Instance.CurGuid.ToString(); }
        }

        public DevMess CurMess
        {
            get { return DevDataOpr.Instance.CurDevMess; }
        }

        public DevRelatedInfo CurRelation
        {
            get { return DevDataOpr.Instance.CurRelatedInfo; }
        }

        private static void AddMenu(MenuItem parent, string name, Action open)
        {
            MenuItem item = new MenuItem { Header = Lang.getByKeyV2("MainWindow", name) };
            item.Click += (s, e) => open();
            parent.Items.Add(item);
        }

        private void ShowPage(FrmBase page)
        {
            page.ParentForm = this;
            pageHost.Content = page;
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CommandType link;
            if (!Enum.TryParse(ConfigurationManager.AppSettings["DeviceLink"], true, out link))
                link = CommandType.UDP;
            DevRelatedInfo rel = DevDataOpr.Instance.AddDevice(UdpSend.HostKey, link);
            DevDataOpr.Instance.CurDMChanged += (guid, r, m) => Dispatcher.BeginInvoke(new Action(ShowDevice));
            DataReceive.Instance.Start();
            rel.Connect();
            ShowDevice();
            await rel.DevReadIDInfo(rel.MyDevice.FactoryType);
            ShowDevice();
        }

        /// <summary>Shows the current device: name, address, whether it answers.</summary>
        private void ShowDevice()
        {
            DevRelatedInfo rel = CurRelation;
            txtDevice.Text = rel == null ? Lang.getByKeyV2("MainWindow", "NoDevice") :
                string.Format("{0}  {1}  {2}", rel.DevMess.DeviceName, rel.Equipment,
                    Lang.getByKeyV2("MainWindow", rel.MyDevice.OnLine ? "OnLine" : "OffLine"));
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            DataReceive.Instance.Stop();
            CurRelation?.Close();
            UdpSend.SendThreadClose();
        }
    }
}
