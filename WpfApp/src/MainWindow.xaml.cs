using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using DevOperate;
using WpfApp.Form;
using WpfApp.Operation;
using WpfApp.Utils;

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
            { "FrmALDelay", () => new FrmALDelay() },
            { "InputDIF440", () => new Form.DIF440.FrmInput_DIF440() },
            { "AutoMix", () => new FrmAutoMix() },
            { "DEQ", () => new FrmDEQ() },
            { "MatrixMix", () => new FrmGPAMatrixMix() },
            // output pages
            { "FrmOutput", () => new Form.FrmOutput() },
            { "OutputDIF440", () => new Form.DIF440.FrmOutput_DIF440() },
            // AGC page with the AGC, AEC, AFC and reverb panels
            { "FrmAGC", () => FrmAGC.OnPanel() },
            // input page (FrmALInput)
            { "FrmALInput", () => new FrmALInput() },
        };

        /// <summary>The dialogs it opens, by their name in the language table.</summary>
        private readonly Dictionary<string, Func<Window>> dialogs = new Dictionary<string, Func<Window>>
        {
            // device dialogs
            { "DeviceName", () => new Form.SubForm.FrmDeviceName(DevDataOpr.Instance.CurRelatedInfo) },
            { "ComSetting", () => new Form.SubForm.FrmComSetting() },
            { "TestSignalDAP", () => new Form.SubForm.FrmTestSignal_DAP() },
            { "TestSignal", () => new Form.SubForm.FrmTestSignal() },
            { "VirtualDeviceManage", () => new Form.SubForm.FrmVirtualDeviceManage() },
            { "DeviceLockUnLock", () => new Form.SubForm.FrmDeviceLockUnLock(DevDataOpr.Instance.CurRelatedInfo, DevDataOpr.Instance.CurDevMess) },
            { "FrmGPIO", () => new Form.SubForm.FrmGPIO() },
            { "FrmGPIO_STBY", () => new Form.SubForm.FrmGPIO_STBY() },
            { "FrmCenterControl", () => new Form.SubForm.FrmCenterControl() },
            // channel preset, noise gate, remote control, password, EQ window, column picker and amplifier dialogs
            { "FrmChannelPreset", () => new Form.SubForm.FrmChannelPreset() },
            { "FrmNGSetting", () => new Form.SubForm.FrmNGSetting() },
            { "FrmRemoteControl", () => new Form.SubForm.FrmRemoteControl() },
            { "FrmInputPassword", () => new Form.SubForm.FrmInputPassword() },
            { "FrmEQWindow", () => new Form.SubForm.FrmEQWindow() },
            { "FrmColumns", () => new Form.SubForm.FrmColumns(new Dictionary<int, string>(), new Dictionary<int, bool>()) },
            { "FrmAMPParaSettings", () => new Form.SubForm.FrmAMPParaSettings() },
            // camera tracking, panel lock and unlock, channel lock and 16-channel test-signal dialogs
            { "FrmCameraSetting", () => new Form.SubForm.FrmCameraSetting() },
            { "FrmSaveLock", () => new Form.SubForm.FrmSaveLock(DataBase.MainDev, 0) },
            { "FrmSaveUnLock", () => new Form.SubForm.FrmSaveUnLock(DataBase.MainDev.ProPresetLock[0], 4) },
            { "FrmChannelLock", () => new Form.SubForm.FrmChannelLock(DataBase.MainDev, DataBase.MainDev.ChannelLock) },
            { "FrmChannelUnLock", () => new Form.SubForm.FrmSaveUnLock(DataBase.MainDev.ChannelLock, int.MaxValue) },
            { "FrmChannelPresetLock", () => new Form.SubForm.FrmChannelLock(DataBase.MainDev, DataBase.MainDev.ChannelPresetLock) },
            { "FrmChannelPresetUnLock", () => new Form.SubForm.FrmSaveUnLock(DataBase.MainDev.ChannelPresetLock, int.MaxValue) },
            { "FrmTestSignal_16", () => new Form.SubForm.FrmTestSignal_16() },
            // connection, camera, channel copy and PC preset dialogs
            { "FrmConnection", () => new Form.SubForm.FrmConnection() },
            { "FrmChannelCopy", () => new Form.SubForm.FrmChannelCopy() },
            { "FrmCamera", () => new Form.SubForm.FrmCamera() },
            { "FrmPCPresent", () => new Form.SubForm.FrmPCPresent() },
            { "PresentPackList", () => new Form.SubForm.PresentPackList(DevFactory.GetInstance()) },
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
            // a page on a panel of its own (FrmAGC.OnPanel) shows with it
            pageHost.Content = (object)page.Parent ?? page;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CommandType link;
            if (!Enum.TryParse(ConfigurationManager.AppSettings["DeviceLink"], true, out link))
                link = CommandType.UDP;
            DevRelatedInfo rel = DevDataOpr.Instance.AddDevice(UdpSend.HostKey, link);
            rel.UsbVendorId = int.Parse(ConfigurationManager.AppSettings["UsbVendorId"] ?? "0", System.Globalization.NumberStyles.HexNumber);
            rel.UsbProductId = int.Parse(ConfigurationManager.AppSettings["UsbProductId"] ?? "0", System.Globalization.NumberStyles.HexNumber);
            DevDataOpr.Instance.CurDMChanged += (guid, r, m) => Dispatcher.BeginInvoke(new Action(ShowDevice));
            // its name, read once it answers
            DevDataOpr.Instance.CurDeviceChanged += (guid, r, m) => Dispatcher.BeginInvoke(new Action(ShowDevice));
            DataReceive.Instance.Start();
            rel.Connect();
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

        // input pages
        /// <summary>Kinds of device, by USB product id (DevMess.DevicePID).</summary>
        public enum PID : ushort
        {
            DP325,
            DP335
        }

        /// <summary>The test signal the PC plays into an input channel, while one is open.</summary>
        public static AudioLogic OpenAudioLogic;

        /// <summary>The mode each input channel took automatically, by channel.</summary>
        public Dictionary<string, string> autoMap = new Dictionary<string, string>();

        /// <summary>The source each input channel of the current device shows, by channel.</summary>
        private readonly Dictionary<string, string> inputInfo = new Dictionary<string, string>();

        /// <summary>Which border the window shows (a BorderType).</summary>
        public uint BorderType { get; set; }

        /// <summary>The current device's data, as the input controls name it.</summary>
        public DevMess SelectDev
        {
            get { return CurMess; }
        }

        public DevMess CurrentDevice
        {
            get { return CurMess; }
        }

        /// <summary>The data of every device kept, in the order they were added.</summary>
        public List<DevMess> DevOperation
        {
            get { return DevDataOpr.Instance.Devices.ConvertAll(r => r.DevMess); }
        }

        /// <summary>The program's settings (App.config).</summary>
        public NameValueCollection Setting
        {
            get { return ConfigurationManager.AppSettings; }
        }

        /// <summary>The channel or device named name, as its values in the settings.</summary>
        public IEntity GetIEntity(string name)
        {
            return new SettingEntity();
        }

        /// <summary>Whether a window named Setting is open (and, when visible, shown).</summary>
        public bool QuerySetting(bool visible)
        {
            foreach (Window w in Application.Current.Windows)
                if (w.GetType().Name == "Setting" && (!visible || w.IsVisible))
                    return true;
            return false;
        }

        /// <summary>Closes the window's transient popups: its menus' drop-downs.</summary>
        public void CloseTranPop()
        {
            menuPages.IsSubmenuOpen = false;
            menuDialogs.IsSubmenuOpen = false;
        }

        /// <summary>Shows in the status bar the source an input channel of the current device takes.</summary>
        public void UpdateInputInfo(string channel, object source, DevMess mess)
        {
            if (mess != CurMess)
                return;
            inputInfo[channel] = source == null ? "" : source.ToString();
            List<string> items = new List<string>();
            foreach (KeyValuePair<string, string> item in inputInfo)
                items.Add(item.Key + ": " + item.Value);
            txtInput.Text = string.Join("  ", items);
        }

        /// <summary>Whether the current device has reported the command cmd (keeps a parameter of that name).</summary>
        public bool InputHasRecievedCmd(string cmd)
        {
            return CurMess != null && CurMess.Find(cmd) != null;
        }

        /// <summary>Maps the current device's colour lights to option (writes 1 to that feature).</summary>
        public void MapColorLightOptions(string option)
        {
            CurMess.SetFeature(option, "1");
        }

        // output pages
        /// <summary>Raised when the level meters start being read: the channel strips make their meters anew.</summary>
        public static event Action ReadVUChanged;

        /// <summary>Asks the current device for its levels every 200 ms while it answers, else whether it is back (the online test); the meters start at the first ask.</summary>
        private readonly System.Windows.Threading.DispatcherTimer vuTimer = StartVUTimer();

        private static System.Windows.Threading.DispatcherTimer StartVUTimer()
        {
            bool reading = false;
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            timer.Tick += (s, e) =>
            {
                DevRelatedInfo rel = DevDataOpr.Instance.CurRelatedInfo;
                if (rel == null)
                    return;
                if (!rel.MyDevice.OnLine)
                {
                    rel.Send(DataFrame.CmdOnlineTest, new byte[0]);
                    return;
                }
                if (!reading)
                {
                    reading = true;
                    ReadVUChanged?.Invoke();
                }
                rel.Send(DataFrame.CmdLevels, new byte[0]);
                // the strips' meters show the levels the device last reported
                foreach (Control.GainControl strip in Control.GlobalVar.GainControlMap.Values)
                    strip.RefreshVU(rel.Key);
            };
            timer.Start();
            return timer;
        }

        // input page (FrmALInput)
        /// <summary>The channel selection and the devices, as the input page reads them.</summary>
        public readonly Config _config = new Config();

        /// <summary>The current device's data, where the input page reads its channels' parameters.</summary>
        public DevMess DevInfo
        {
            get { return CurMess; }
        }

        /// <summary>The current device's link key.</summary>
        public static string sendIP
        {
            get { return DevDataOpr.Instance.CurRelatedInfo?.Equipment; }
        }

        public string _CurDevIdentify
        {
            get { return Guid; }
        }

        /// <summary>The selected input channels, joined with ','.</summary>
        public string _CurChanID
        {
            get { return WpfApp.Control.GainControl.SelectedInChannel ?? ""; }
        }

        /// <summary>The window's main part, its output tab and its message line, as the input page names them: this window, whose status bar shows them.</summary>
        public MainWindow _Main
        {
            get { return this; }
        }

        public MainWindow _tabOut
        {
            get { return this; }
        }

        public MainWindow _MessageTxt
        {
            get { return this; }
        }

        /// <summary>Shows text in the status bar, in red when warn.</summary>
        public void ShowMessage(string text, bool warn)
        {
            txtMessage.Text = text;
            txtMessage.Foreground = warn ? System.Windows.Media.Brushes.Red : SystemColors.ControlTextBrush;
        }

        /// <summary>Writes value to the parameter key of each channel of chans on the current device.</summary>
        public void SettingDialog(string[] chans, string key, uint value)
        {
            CurMess.SetChanParam(chans, key, value);
        }
    }
}
