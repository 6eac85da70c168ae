/*
 * Backs one input channel's panel: each source button, the mute and phase toggles and the two
 * combo boxes turn a click or selection into device writes on the currently selected device,
 * addressed by names built from Channel. Every handler first raises InputSourceChanged. Source
 * handlers then set the "{Channel}Mode" param, refresh the main window's input display and clear
 * rival buttons. Sensitivity and phantom changes go to two BackgroundWorkers that read the UI
 * values through the Dispatcher. The static InModeMap is shared by all instances and drives
 * ResetButton, while isreset stops the workers from sending during UserControl_Loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DevOperate;
using System.Threading;
using System.ComponentModel;
using System.Reflection;
using WpfApp.Utils;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>
    /// ALInputControl.xaml 的交互逻辑
    /// </summary>
    public partial class ALInputControl
    {
        #region Dependency Properties
        public static readonly DependencyProperty IsSelectedProperty = ControlExtend.RegisterProperty("IsSelected",
            typeof(bool), typeof(ALInputControl), defaultValue: false);

        /// <summary>
        /// Title feeds the header TextBlock through the DataContext binding set in the constructor.
        /// UserControl_Loaded disables most controls when it equals "CM", and IsDeviceEntity passes
        /// it to Mtt.Instance.IsEntity when there is no main window.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = ControlExtend.RegisterProperty("Title",
           typeof(string), typeof(ALInputControl), propertyChanged: null, defaultValue: "");

        /// <summary>
        /// Channel is spliced into every device name this control touches, for example
        /// "{name}_{Channel}_Phase", "{Channel}Mode" and "{Channel}Src", and it is the first
        /// argument of InputSourceChanged, so two panels on the same device differ only by this
        /// value.
        /// </summary>
        public static readonly DependencyProperty ChannelProperty = ControlExtend.RegisterProperty("Channel",
            typeof(string), typeof(ALInputControl), propertyChanged: null, defaultValue: "");

        //待机状态（非选中时）文本颜色
        public static readonly DependencyProperty TitleBrushProperty = ControlExtend.RegisterProperty("TitleBrush",
            typeof(Brush), typeof(ALInputControl), propertyChanged: null, defaultValue: null);

        //选中状态下选中文本颜色
        public static readonly DependencyProperty SelectedTitleBrushProperty = ControlExtend.RegisterProperty("SelectedTitleBrush",
            typeof(Brush), typeof(ALInputControl), propertyChanged: null, defaultValue: null);

        static ALInputControl()
        {
            // Overriding DefaultStyleKey makes WPF look up a theme style keyed by ALInputControl
            // rather than the base UserControl style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ALInputControl), new FrameworkPropertyMetadata(typeof(ALInputControl)));
            // the sensitivity levels it sends (their places), named in the language table
            SensitivityLevelList = Enum.GetNames(typeof(ActiveSoundLevel)).Select(l => new MultiLang().GetClassText(typeof(ALInputControl), l)).ToArray();
        }

        #endregion

        #region Property
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Channel
        {
            get { return (string)GetValue(ChannelProperty); }
            set { SetValue(ChannelProperty, value); }
        }

        public Brush TitleBrush
        {
            get { return (Brush)GetValue(TitleBrushProperty); }
            set { SetValue(TitleBrushProperty, value); }
        }

        public Brush SelectedTitleBrush
        {
            get { return (Brush)GetValue(SelectedTitleBrushProperty); }
            set { SetValue(SelectedTitleBrushProperty, value); }
        }

        /// <summary>
        /// Read fresh from the main window's SelectDev on every access and never cached, so two
        /// reads within one handler can return different devices if the selection changes in
        /// between.
        /// </summary>
        private DevMess CurMess
        {
            get { return ((MainWindow)Tool.mainWindow).SelectDev; }
        }

        /// <summary>
        /// Yields null when no device is selected; most writers check this first and silently do
        /// nothing in that case.
        /// </summary>
        private DevRelatedInfo DevRel
        {
            get
            {
                var dev = CurMess;
                return dev == null ? null : dev.RelatedInfo;
            }
        }

        public bool IsEditing
        {
            get;
            internal set;
        }
        #endregion

        #region Attribute field

        /// <summary>
        /// Raised with the channel name and the routed args at the start of every click handler and
        /// every user-driven combo change, before any selection check or device write, so listeners
        /// hear deselections too.
        /// </summary>
        public event Action<string, RoutedEventArgs> InputSourceChanged;

        public static uint AutoPri = 5;       //自动声音优先级

        /// <summary>
        /// 存储输入模式和名称对应的map
        /// </summary>
        public static Dictionary<int, string> InModeMap = new Dictionary<int, string>();

        private Dictionary<string, int> digitalMap = new Dictionary<string, int>();

        /// <summary>
        /// 数模转换src属性值和名称的对应关系
        /// </summary>
        private Dictionary<string, string> SourceValMap = new Dictionary<string, string>();

        /// <summary>
        /// 减震等级
        /// </summary>
        public static string[] SensitivityLevelList { get; private set; }

        /// <summary>
        /// 固定值
        /// </summary>
        private string _fixval = null;

        /// <summary>
        /// 是否在重置
        /// </summary>
        private bool isreset = false;

        /// <summary>
        /// before param value change,should mute Delay time(ms)
        /// 在音量调节前静音延时时间
        /// </summary>
        private int beforeMuteDelay = 500;

        /// <summary>
        /// diff Status restore delay
        /// 不同按键状态复位延时
        /// </summary>
        private int restoreStatusDelay = 200;

        /// <summary>
        /// open phantom power 48V param change delay
        /// 开启幻象电源 params值改变延时
        /// </summary>
        private int open48VDelay = 100;

        /// <summary>
        /// Sends the sensitivity combo's index off the UI thread, because each send may sleep 500
        /// ms per name.
        /// </summary>
        private BackgroundWorker bwSensitivityLevel;

        /// <summary>
        /// Same role as bwSensitivityLevel, but for the phantom-power combo.
        /// </summary>
        private BackgroundWorker bw48V;

        /// <summary>A combo changed while its worker ran; the worker runs again when it completes.</summary>
        private bool sensitivityLevelPending, phantomPending;

        private bool reseting;

        #endregion

        #region Public method

        /// <summary>
        /// 设置模拟输入和数模转换的对应关系
        /// </summary>
        /// <param name="map"></param>
        public void SetSourceValMap(Dictionary<string, string> map)
        {
            // Stores the caller's dictionary reference rather than a copy, so later edits the
            // caller makes to that dictionary are seen here.
            this.SourceValMap = map;
        }
        #endregion

        #region UI Event

        /// <summary>
        /// 根据InModeMap中的数据复位按钮
        /// </summary>
        internal void ResetButton()
        {
            //单个链路的各按键状态
            Dictionary<int, string> modeMap = null;
            // With no saved state, every mode is mapped to Hidden, so the loop below selects
            // nothing and all buttons keep their current state.
            if (InModeMap.Count == 0)
            {
                modeMap = new Dictionary<int, string>();
                modeMap.Add((int)ProInputMode.Line, Visibility.Hidden.ToString());
                modeMap.Add((int)ProInputMode.Mic, Visibility.Hidden.ToString());
                modeMap.Add((int)ProInputMode.AFC, Visibility.Hidden.ToString());
                modeMap.Add((int)ProInputMode.LVLFixed1, Visibility.Hidden.ToString());
                modeMap.Add((int)ProInputMode.LVLFixed2, Visibility.Hidden.ToString());
                modeMap.Add((int)ProInputMode.DanteAoIP, Visibility.Hidden.ToString());
                modeMap.Add((int)ProInputMode.Analog, Visibility.Hidden.ToString());
                modeMap.Add((int)ProInputMode.AES, Visibility.Hidden.ToString());
                modeMap.Add((int)ProInputMode.SillWave, Visibility.Hidden.ToString());
                modeMap.Add((int)ProInputMode.PinkNoise, Visibility.Hidden.ToString());
                modeMap.Add((int)ProInputMode.WhiteNoise, Visibility.Hidden.ToString());
            }
            else
            {
                // Works on a copy, so entries added to or removed from the shared static InModeMap
                // during the loop do not disturb it.
                modeMap = new Dictionary<int, string>(InModeMap);
            }

            //根据保存的数据设置按键状态
            foreach (ProInputMode item in Enum.GetValues(typeof(ProInputMode)))
            {
                // Only a "Visible" entry changes anything, and only by selecting. A Hidden entry
                // never clears its own button, so stale selections stay unless a paired button
                // below clears them.
                if (modeMap.ContainsKey((int)item))
                {
                    switch (item)
                    {
                        // Line and Mic clear each other. If both are saved as Visible, the one
                        // reached later in the enum's order ends up selected.
                        case ProInputMode.Line:
                            if (modeMap[(int)item] == Visibility.Visible.ToString())
                            {
                                // Dispatcher.Invoke is synchronous and marshals to the UI thread,
                                // which lets ResetButton be called from a worker thread while
                                // still updating the buttons in order.
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    btnLine.IsSelected = true;
                                    btnMic.IsSelected = false;
                                }), System.Windows.Threading.DispatcherPriority.Render);
                            }
                            break;
                        case ProInputMode.Mic:
                            if (modeMap[(int)item] == Visibility.Visible.ToString())
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    btnMic.IsSelected = true;
                                    btnLine.IsSelected = false;
                                }), System.Windows.Threading.DispatcherPriority.Render);
                            }
                            break;
                        case ProInputMode.AFC:
                            if (modeMap[(int)item] == Visibility.Visible.ToString())
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    btnAFC.IsSelected = true;
                                }), System.Windows.Threading.DispatcherPriority.Render);
                            }
                            break;
                        case ProInputMode.LVLFixed1:
                            if (modeMap[(int)item] == Visibility.Visible.ToString())
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    btnLv1.IsSelected = true;
                                }), System.Windows.Threading.DispatcherPriority.Render);
                            }
                            break;
                        case ProInputMode.LVLFixed2:
                            if (modeMap[(int)item] == Visibility.Visible.ToString())
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    btnLv2.IsSelected = true;
                                }), System.Windows.Threading.DispatcherPriority.Render);
                            }
                            break;
                        case ProInputMode.DanteAoIP:
                            if (modeMap[(int)item] == Visibility.Visible.ToString())
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    btnDante.IsSelected = true;
                                }), System.Windows.Threading.DispatcherPriority.Render);
                            }
                            break;
                        case ProInputMode.Analog:
                            if (modeMap[(int)item] == Visibility.Visible.ToString())
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    btn_Analog.IsSelected = true;
                                }), System.Windows.Threading.DispatcherPriority.Render);
                            }
                            break;
                        case ProInputMode.AES:
                            if (modeMap[(int)item] == Visibility.Visible.ToString())
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    btn_AES.IsSelected = true;
                                }), System.Windows.Threading.DispatcherPriority.Render);
                            }
                            break;
                        // Sine, pink and white are mutually exclusive: whichever Visible entry
                        // comes last in enum order stays selected and the other two are cleared.
                        case ProInputMode.SillWave:
                            if (modeMap[(int)item] == Visibility.Visible.ToString())
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    btn_Sine.IsSelected = true;
                                    btn_PinkNoise.IsSelected = false;
                                    btn_WhiteNoise.IsSelected = false;
                                }), System.Windows.Threading.DispatcherPriority.Render);
                            }
                            break;
                        case ProInputMode.PinkNoise:
                            if (modeMap[(int)item] == Visibility.Visible.ToString())
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    btn_PinkNoise.IsSelected = true;
                                    btn_Sine.IsSelected = false;
                                    btn_WhiteNoise.IsSelected = false;
                                }), System.Windows.Threading.DispatcherPriority.Render);
                            }
                            break;
                        case ProInputMode.WhiteNoise:
                            if (modeMap[(int)item] == Visibility.Visible.ToString())
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    btn_WhiteNoise.IsSelected = true;
                                    btn_Sine.IsSelected = false;
                                    btn_PinkNoise.IsSelected = false;
                                }), System.Windows.Threading.DispatcherPriority.Render);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The parameter shadows the Channel property. This method only takes effect when a device
        /// with related info is selected and the first operation's name list has a non-empty first
        /// entry.
        /// </summary>
        private void SetDefaultNG(string Channel)
        {
            if (DevRel == null)
            {
                return;
            }
            //设置IQAudio和系统中的链路名称一致
            var devIqaudio = ((MainWindow)Tool.mainWindow).DevOperation[0].RelatedInfo.NameInIQAudio.FirstOrDefault();
            // The first name of DevOperation[0] is the only device that gets enabled and given a
            // channel below; every other name is only disabled and locked.
            if (string.IsNullOrEmpty(devIqaudio))
            {
                return;
            }
            // All writes are grouped inside one DelayScope call with the argument 3, in this fixed
            // order: disable everywhere, then optionally enable one, then save.
            CurMess.DelayScope(() =>
            {
                // Disabling every name first means at most one device ends up with NDNEnable set
                // to True after the scope.
                foreach (string item in DevRel.NameInIQAudio)
                {
                    CurMess.SetFeature($"{item}_0_NDNEnable", ((uint)Enum.Parse(typeof(True_False), "False")).ToString());
                }
                // When Param.IsAction() is false, the scope only disables the feature everywhere
                // and then saves.
                if (Param.IsAction())
                {
                    CurMess.SetFeature($"{devIqaudio}_0_NDNEnable", ((uint)Enum.Parse(typeof(True_False), "True")).ToString());
                    // Case-insensitive test for an "r" anywhere in the channel name: "R" sends
                    // "2", while "L", "A" or "M2" send "1".
                    CurMess.SetFeature($"{devIqaudio}_0_NDNChannel", Channel.ToLower().Contains("r") ? "2" : "1");
                    foreach (string item in DevRel.NameInIQAudio)
                    {
                        CurMess.SetFeature($"{item}_0_NDNLock", ((uint)Enum.Parse(typeof(True_False), "True")).ToString());
                    }
                }
                // Always written as the last step, whichever branch ran above.
                CurMess.SetFeature($"{devIqaudio}_0_NDNSave", "0");
            }, 3);
        }
        #endregion

        #region Constructor

        public ALInputControl()
        {
            InitializeComponent();
            // Makes the XAML bindings such as {Binding Title} and {Binding TitleBrush} resolve
            // against this control's own dependency properties.
            this.DataContext = this;
            this.Loaded += UserControl_Loaded;

            // Each worker instance can run only one job at a time; the SelectionChanged handlers
            // check IsBusy before starting one.
            bwSensitivityLevel = new BackgroundWorker();
            bwSensitivityLevel.DoWork += BwSensitivityLevel_DoWork;
            bwSensitivityLevel.RunWorkerCompleted += BwSensitivityLevel_RunWorkerCompleted;

            bw48V = new BackgroundWorker();
            bw48V.DoWork += Bw48V_DoWork;
            bw48V.RunWorkerCompleted += Bw48V_RunWorkerCompleted;

            // the sensitivity levels and the 48 V states (True_False, from the language table) it
            // sends by their places, the first chosen
            comSensitivityLevel.ItemsSource = SensitivityLevelList;
            com48V.ItemsSource = Enum.GetNames(typeof(True_False)).Select(v => new MultiLang().GetClassText(typeof(ALInputControl), "48V" + v)).ToArray();
            comSensitivityLevel.SelectedIndex = com48V.SelectedIndex = 0;
        }
        #endregion

        #region BackgroundWorker -SensitivityLevel

        private void BwSensitivityLevel_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (sensitivityLevelPending)
            {
                sensitivityLevelPending = false;
                bwSensitivityLevel.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and sends the sensitivity level as each name's
        /// "{name}_{channel}_SmallShock" feature.
        /// </summary>
        private void BwSensitivityLevel_DoWork(object sender, DoWorkEventArgs e)
        {
            // UserControl_Loaded holds isreset true for its whole run, so a job that starts in
            // that window sends nothing.
            if (!isreset)
            {
                string channel = null;
                int level = 0;
                // Channel and SelectedIndex belong to the UI thread, so both are copied out in one
                // synchronous Invoke before any device work. For example, channel "A" and index 2
                // produce "…_A_SmallShock" = "2".
                Dispatcher.Invoke(new Action(() => { channel = Channel; level = comSensitivityLevel.SelectedIndex; }));
                // Nothing is sent unless the selected device has related info and IsDeviceEntity()
                // is true.
                if (DevRel != null && ((MainWindow)Tool.mainWindow).SelectDev.IsDeviceEntity())
                {
                    foreach (string item in DevRel.NameInIQAudio)
                    {
                        CurMess.SetFeature($"{item}_{channel}_SmallShock", level.ToString());
                        // After each name for which IfProduceLInputDelay returns true, the thread
                        // sleeps 500 ms before moving to the next name. The PID checks that follow
                        // only write console lines.
                        if (CurMess.IfProduceLInputDelay(item))
                        {
                            Thread.Sleep(500);
                            if (CurMess.DevicePID == ((ushort)MainWindow.PID.DP325))
                            {
                                Console.WriteLine("DP325小震延时");
                            }
                            else if (CurMess.DevicePID == ((ushort)MainWindow.PID.DP335))
                            {
                                Console.WriteLine("DP335小震延时");
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region BackgroundWorker -Phantom 48V

        private void Bw48V_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (phantomPending)
            {
                phantomPending = false;
                bw48V.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Mirrors the sensitivity worker, but writes the phantom combo's index to
        /// "{name}_{channel}_48V_Phantom", with the same isreset guard, entity check and 500 ms
        /// pacing.
        /// </summary>
        private void Bw48V_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!isreset)
            {
                string channel = null;
                int phantom = 0;
                Dispatcher.Invoke(new Action(() => { channel = Channel; phantom = com48V.SelectedIndex; }));
                if (DevRel != null && ((MainWindow)Tool.mainWindow).SelectDev.IsDeviceEntity())
                {
                    foreach (string item in DevRel.NameInIQAudio)
                    {
                        CurMess.SetFeature($"{item}_{channel}_48V_Phantom", phantom.ToString());
                        if (CurMess.IfProduceLInputDelay(item))
                        {
                            Thread.Sleep(500);
                            if (CurMess.DevicePID == ((ushort)MainWindow.PID.DP325))
                            {
                                Console.WriteLine("DP325输入48V延时");
                            }
                            else if (CurMess.DevicePID == ((ushort)MainWindow.PID.DP335))
                            {
                                Console.WriteLine("DP335输入48V延时");
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Button Click Event
        /// <summary>
        /// Source handlers share one order: notify, and then, only while the button is selected,
        /// sync the noise feature, set the mode, refresh the main window's input display, clear
        /// rival buttons and map the lights.
        /// </summary>
        private void btnMic_Click(object sender, RoutedEventArgs e)
        {
            InputSourceChanged?.Invoke(Channel, e);

            // A click that leaves btnMic unselected does nothing beyond the event above; the mode
            // is left as it was.
            if (btnMic.IsSelected == true)
            {
                //串音消除-声卡通道同步
                SetDefaultNG(Channel);

                // Find on "{Channel}Mode", e.g. "AMode" for channel "A"; the result is used
                // without a null check.
                Param curMode = ((MainWindow)Tool.mainWindow).SelectDev.Find($"{Channel}Mode");
                // Every mode change in this control passes beforeMuteDelay (500) as SetAction's
                // second argument.
                curMode.SetAction((uint)ProInputMode.Mic, beforeMuteDelay);
                //模拟输入-链路-输出logo
                uint logo = (uint)ProInputMode.Mic;
                ((MainWindow)Tool.mainWindow).UpdateInputInfo(Channel, ((MicSource)logo), CurMess);
                // Only Line is cleared here; the fixed-level, network, analog and AES buttons keep
                // their state.
                btnLine.IsSelected = !btnMic.IsSelected;

                //进入Mic映射，映射灯光按键
                if (((MainWindow)Tool.mainWindow).InputHasRecievedCmd($"{Channel}ToMic"))
                {
                    ((MainWindow)Tool.mainWindow).MapColorLightOptions($"{Channel}_MapMic");
                }
            }
        }

        /// <summary>
        /// Same sequence as btnMic_Click, mirrored: sets the Line mode, clears btnMic, and checks
        /// "{Channel}ToLine" before mapping "{Channel}_MapLine".
        /// </summary>
        private void btnLine_Click(object sender, RoutedEventArgs e)
        {
            InputSourceChanged?.Invoke(Channel, e);

            if (btnLine.IsSelected == true)
            {
                //串音消除-声卡通道同步
                SetDefaultNG(Channel);

                Param curMode = ((MainWindow)Tool.mainWindow).SelectDev.Find($"{Channel}Mode");
                curMode.SetAction((uint)ProInputMode.Line, beforeMuteDelay);
                //模拟输入-链路-输出logo
                uint logo = (uint)ProInputMode.Line;
                ((MainWindow)Tool.mainWindow).UpdateInputInfo(Channel, ((MicSource)logo), CurMess);
                btnMic.IsSelected = !btnLine.IsSelected;

                //进入Line映射，映射灯光按键
                if (((MainWindow)Tool.mainWindow).InputHasRecievedCmd($"{Channel}ToLine"))
                {
                    ((MainWindow)Tool.mainWindow).MapColorLightOptions($"{Channel}_MapLine");
                }
            }
        }

        /// <summary>
        /// Only switches the main window's BorderType to Setting and sends nothing to the device.
        /// </summary>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            (Tool.mainWindow as MainWindow).BorderType = (uint)BorderType.Setting;
        }

        /// <summary>
        /// 自动模式下，重置非当前选中的设计输入模式下的按钮状态
        /// </summary>
        /// <param name="chn"></param>
        private void ResetSource(string chn)
        {
            // The whole body runs synchronously on the UI thread, so callers on other threads may
            // use it.
            this.Dispatcher.Invoke((Action)delegate
            {
                // A null or empty channel falls back to "A"; autoMap must contain the resulting
                // key.
                chn = string.IsNullOrEmpty(chn) ? "A" : chn;
                // Clears only the one button whose mode name autoMap holds for the channel, e.g.
                // "FixedPoint-30dB" clears btnLv2. Any other string, including test-signal names,
                // changes nothing.
                switch (((MainWindow)Tool.mainWindow).autoMap[chn])
                {
                    case "AES":
                        if (btn_AES.IsSelected == true)
                        {
                            btn_AES.IsSelected = false;
                        }
                        break;
                    case "DanteAoIP":
                        if (btnDante.IsSelected == true)
                        {
                            btnDante.IsSelected = false;
                        }
                        break;
                    case "FixedPoint-12dB":
                        if (btnLv1.IsSelected == true)
                        {
                            btnLv1.IsSelected = false;
                        }
                        break;
                    case "FixedPoint-30dB":
                        if (btnLv2.IsSelected == true)
                        {
                            btnLv2.IsSelected = false;
                        }
                        break;
                    case "Mic":
                        if (btnMic.IsSelected == true)
                        {
                            btnMic.IsSelected = false;
                        }
                        break;
                    case "LineMode":
                        if (btnLine.IsSelected == true)
                        {
                            btnLine.IsSelected = false;
                        }
                        break;
                    case "Analog":
                        if (btn_Analog.IsSelected == true)
                        {
                            btn_Analog.IsSelected = false;
                        }
                        break;
                    case "AFC":
                        if (btnAFC.IsSelected == true)
                        {
                            btnAFC.IsSelected = false;
                        }
                        break;
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// The network-audio source, which unlike the other sources syncs the noise feature only on
        /// a condition.
        /// </summary>
        private void btnDante_Click(object sender, RoutedEventArgs e)
        {
            // Traces the "0_0_NDNEnable" feature value on every click, even when the button ends
            // up unselected.
            System.Diagnostics.Trace.WriteLine("IQAudioSetting NDN:" + CurMess.GetFeature("0_0_NDNEnable"));
            InputSourceChanged?.Invoke(Channel, e);

            if (btnDante.IsSelected == true)
            {
                //串音消除-声卡通道同步
                if (Tool.GetMainTool().QuerySetting(true) == false)
                {
                    // SetDefaultNG runs only when QuerySetting(true) is false, an "NDNEnable"
                    // param exists, and its value parses as a uint other than True; a missing
                    // param or a non-numeric value skips it.
                    Param ndnEnable = CurMess.Find($"NDNEnable");

                    if (null != ndnEnable)
                    {
                        uint value = 0;

                        if (uint.TryParse(ndnEnable.Value.ToString(), out value))
                        {
                            if (value != (uint)True_False.True)
                            {
                                SetDefaultNG(Channel);
                            }
                        }
                    }
                }

                Param curMode = ((MainWindow)Tool.mainWindow).SelectDev.Find($"{Channel}Mode");
                curMode.SetAction((uint)ProInputMode.DanteAoIP, beforeMuteDelay);
                //模拟输入-链路-输出logo
                uint logo = (uint)ProInputMode.DanteAoIP;
                ((MainWindow)Tool.mainWindow).UpdateInputInfo(Channel, ((MicSource)logo), CurMess);
                // One chained assignment clears the fixed-level, mic, line, analog and AES
                // buttons; btnAFC and the test-signal buttons keep their state.
                btnLv1.IsSelected = btnLv2.IsSelected = btnMic.IsSelected = btnLine.IsSelected = btn_Analog.IsSelected = btn_AES.IsSelected = false;

                //进入Dante映射，映射灯光按键
                if (((MainWindow)Tool.mainWindow).InputHasRecievedCmd($"{Channel}ToDante"))
                {
                    ((MainWindow)Tool.mainWindow).MapColorLightOptions($"{Channel}_MapNet");
                }
            }
        }

        /// <summary>
        /// The -30dB fixed-level source; it also checks "{Channel}ToDb30" before mapping
        /// "{Channel}_Map30Db".
        /// </summary>
        private void btnLv2_Click(object sender, RoutedEventArgs e)
        {
            InputSourceChanged?.Invoke(Channel, e);

            if (btnLv2.IsSelected == true)
            {
                // Re-enables both combo boxes, which UserControl_Loaded may have disabled for this
                // channel.
                comSensitivityLevel.IsEnabled = true;
                com48V.IsEnabled = true;
                //串音消除-声卡通道同步
                SetDefaultNG(Channel);

                Param curMode = ((MainWindow)Tool.mainWindow).SelectDev.Find($"{Channel}Mode");
                curMode.SetAction((uint)ProInputMode.LVLFixed2, beforeMuteDelay);
                //模拟输入-链路-输出logo
                uint logo = (uint)ProInputMode.LVLFixed2;
                ((MainWindow)Tool.mainWindow).UpdateInputInfo(Channel, ((MicSource)logo), CurMess);
                btnLv1.IsSelected = btnDante.IsSelected = btnMic.IsSelected = btnLine.IsSelected = btn_Analog.IsSelected = btn_AES.IsSelected = false;

                //进入分贝映射，映射灯光按键
                if (((MainWindow)Tool.mainWindow).InputHasRecievedCmd($"{Channel}ToDb30"))
                {
                    ((MainWindow)Tool.mainWindow).MapColorLightOptions($"{Channel}_Map30Db");
                }
            }
        }

        /// <summary>
        /// Counterpart of btnLv2_Click for the -12dB level: it sets LVLFixed1, clears btnLv2 among
        /// others, and maps "{Channel}_Map12Db".
        /// </summary>
        private void btnLv1_Click(object sender, RoutedEventArgs e)
        {
            InputSourceChanged?.Invoke(Channel, e);

            if (btnLv1.IsSelected == true)
            {
                comSensitivityLevel.IsEnabled = true;
                com48V.IsEnabled = true;
                //串音消除-声卡通道同步
                SetDefaultNG(Channel);

                Param curMode = ((MainWindow)Tool.mainWindow).SelectDev.Find($"{Channel}Mode");
                curMode.SetAction((uint)ProInputMode.LVLFixed1, beforeMuteDelay);
                //模拟输入-链路-输出logo
                uint logo = (uint)ProInputMode.LVLFixed1;
                ((MainWindow)Tool.mainWindow).UpdateInputInfo(Channel, ((MicSource)logo), CurMess);
                btnMic.IsSelected = btnLv2.IsSelected = btnDante.IsSelected = btnLine.IsSelected = btn_Analog.IsSelected = btn_AES.IsSelected = false;

                //进入分贝映射，映射灯光按键
                if (((MainWindow)Tool.mainWindow).InputHasRecievedCmd($"{Channel}ToDb12"))
                {
                    ((MainWindow)Tool.mainWindow).MapColorLightOptions($"{Channel}_Map12Db");
                }
            }
        }

        /// <summary>
        /// Unlike the other sources, this handler does not call SetDefaultNG and maps no lights;
        /// instead it touches the AFC bypass and echo-cancel features.
        /// </summary>
        private void btnAFC_Click(object sender, RoutedEventArgs e)        // AFC接口
        {
            InputSourceChanged?.Invoke(Channel, e);

            if (btnAFC.IsSelected == true)
            {
                {
                    if (DevRel != null)
                    {
                        // Sets every AFC1–AFC6 bypass param for this channel to 1. This is the
                        // opposite of ResetSmallAFC, which writes 0.
                        SetAFCBypass(Channel, 1);

                        foreach (string item in DevRel.NameInIQAudio)
                        {
                            // Writes False to the echo-cancel feature of block AFC6 on sub-index
                            // "AFC6", whatever the channel is.
                            CurMess.SetFeature($"{item}_AFC6_AFC_AecCancel", ((uint)Enum.Parse(typeof(True_False), "False")).ToString());

                            // This branch only writes console lines; it neither waits nor sends
                            // anything.
                            if ((Tool.mainWindow as MainWindow).CurrentDevice.IfProduceLInputDelay(item))
                            {
                                if ((Tool.mainWindow as MainWindow).CurrentDevice.DevicePID == ((ushort)MainWindow.PID.DP325))
                                {
                                    Console.WriteLine("DP325 AEC去回声");
                                }
                                else if ((Tool.mainWindow as MainWindow).CurrentDevice.DevicePID == ((ushort)MainWindow.PID.DP335))
                                {
                                    Console.WriteLine("DP335 AEC去回声");
                                }
                            }
                        }
                    }
                }
                Param curMode = ((MainWindow)Tool.mainWindow).SelectDev.Find($"{Channel}Mode");
                curMode.SetAction((uint)ProInputMode.AFC, beforeMuteDelay);
                uint logo = (uint)ProInputMode.AFC;
                ((MainWindow)Tool.mainWindow).UpdateInputInfo(Channel, ((MicSource)logo), CurMess);
                // btnLv1 and the test-signal buttons are not in this chain, so they keep their
                // state.
                btnMic.IsSelected = btnLv2.IsSelected = btnDante.IsSelected = btnLine.IsSelected = btn_Analog.IsSelected = btn_AES.IsSelected = false;
            }
        }

        /// <summary>
        /// Mute acts as a momentary press: after sending, a selected button is always cleared
        /// again.
        /// </summary>
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            InputSourceChanged?.Invoke(Channel, e);

            if (btnMute.IsSelected)
            {
                if (DevRel != null)
                {
                    // The per-name writes run inside Param.ExecAction; the mute state is then sent
                    // to one of two features, chosen by the sensitivity combo.
                    Param.ExecAction(delegate
                    {
                        foreach (string item in DevRel.NameInIQAudio)
                        {
                            // When the sensitivity index equals ActiveSoundLevel.Enable, the
                            // source-gain mute is set and the smart-signal mute released;
                            // otherwise it is the reverse.
                            if (comSensitivityLevel.SelectedIndex == (int)ActiveSoundLevel.Enable)
                            {
                                CurMess.SetFeature($"{item}_{Channel}_Src_Gain_Mute", "1");
                                CurMess.SetFeature($"{item}_{Channel}_SmartSignal_Mute", "0", true);
                            }
                            else
                            {
                                CurMess.SetFeature($"{item}_{Channel}_SmartSignal_Mute", "1", true);
                                CurMess.SetFeature($"{item}_{Channel}_Src_Gain_Mute", "0");
                            }
                        }
                    });
                }
                // Both Find results are used without null checks, so the device must expose
                // "{Channel}Src" and "{Channel}Mode".
                Param curSrc = CurMess.Find($"{Channel}Src");
                Param curMode = CurMess.Find($"{Channel}Mode");
                ((MainWindow)Tool.mainWindow).UpdateInputInfo(Channel, curSrc.Value.ToString(), CurMess);
                // Writes the sensitivity combo's index, not a ProInputMode value, to the Mode
                // param.
                curMode.SetAction((uint)comSensitivityLevel.SelectedIndex, beforeMuteDelay);
                // Pauses restoreStatusDelay (200 ms) after the writes before the selection is
                // cleared.
                Thread.Sleep(restoreStatusDelay);
                btnMute.IsSelected = false;
            }
            else
            {
                // The release path writes "0" to both mute features in either branch; the branches
                // differ only in which feature is written first.
                if (DevRel != null)
                {
                    Param.ExecAction(delegate
                    {
                        foreach (string item in DevRel.NameInIQAudio)
                        {
                            if (comSensitivityLevel.SelectedIndex == (int)ActiveSoundLevel.Enable)
                            {
                                CurMess.SetFeature($"{item}_{Channel}_Src_Gain_Mute", "0");
                                CurMess.SetFeature($"{item}_{Channel}_SmartSignal_Mute", "0", true);
                            }
                            else
                            {
                                CurMess.SetFeature($"{item}_{Channel}_SmartSignal_Mute", "0", true);
                                CurMess.SetFeature($"{item}_{Channel}_Src_Gain_Mute", "0");
                            }
                        }
                    });
                }
                Param curSrc = CurMess.Find($"{Channel}Src");
                Param curMode = CurMess.Find($"{Channel}Mode");
                ((MainWindow)Tool.mainWindow).UpdateInputInfo(Channel, curSrc.Value.ToString(), CurMess);
                curMode.SetAction((uint)comSensitivityLevel.SelectedIndex, beforeMuteDelay);
                Thread.Sleep(restoreStatusDelay);
            }
        }

        /// <summary>
        /// Phase is a latching toggle: the button's selection after the click is written as "1" or
        /// "0" to "{name}_{Channel}_Phase" for every name.
        /// </summary>
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            btnPhase.IsSelected = !btnPhase.IsSelected;
            InputSourceChanged?.Invoke(Channel, e);

            if (btnPhase.IsSelected)
            {
                // Writes happen only when the main window's CurrentDevice is a device entity and
                // related info exists; otherwise the button state changes with no device write.
                if ((Tool.mainWindow as MainWindow).CurrentDevice.IsDeviceEntity())
                {
                    if (DevRel != null)
                    {
                        Param.ExecAction(delegate
                        {
                            foreach (string item in DevRel.NameInIQAudio)
                            {
                                CurMess.SetFeature($"{item}_{Channel}_Phase", "1");

                                // The delay check only writes console lines; no sleep follows the
                                // phase write.
                                if ((Tool.mainWindow as MainWindow).CurrentDevice.IfProduceLInputDelay(item))
                                {
                                    if ((Tool.mainWindow as MainWindow).CurrentDevice.DevicePID == ((ushort)MainWindow.PID.DP325))
                                    {
                                        Console.WriteLine("DP325 48V按键按下延时");
                                    }
                                    else if ((Tool.mainWindow as MainWindow).CurrentDevice.DevicePID == ((ushort)MainWindow.PID.DP335))
                                    {
                                        Console.WriteLine("DP335 48V按键按下延时");
                                    }
                                }
                            }
                        });
                    }
                }
            }
            else
            {
                if ((Tool.mainWindow as MainWindow).CurrentDevice.IsDeviceEntity())
                {
                    if (DevRel != null)
                    {
                        Param.ExecAction(delegate
                        {
                            foreach (string item in DevRel.NameInIQAudio)
                            {
                                CurMess.SetFeature($"{item}_{Channel}_Phase", "0");

                                if ((Tool.mainWindow as MainWindow).CurrentDevice.IfProduceLInputDelay(item))
                                {
                                    if ((Tool.mainWindow as MainWindow).CurrentDevice.DevicePID == ((ushort)MainWindow.PID.DP325))
                                    {
                                        Console.WriteLine("DP325 48V按键抬起延时");
                                    }
                                    else if ((Tool.mainWindow as MainWindow).CurrentDevice.DevicePID == ((ushort)MainWindow.PID.DP335))
                                    {
                                        Console.WriteLine("DP335 48V按键抬起延时");
                                    }
                                }
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Shared pattern for both combo boxes: only user-driven changes start the worker.
        /// </summary>
        private void comSensitivityLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes made while the box's IsDrapDown is false, such as setting SelectedIndex from
            // code, return before the event and the send.
            if (!(sender as MyComboBox).IsDrapDown)
                return;

            InputSourceChanged?.Invoke(Channel, e);

            // If a job is already running, this change starts no new job. The running job has
            // already copied its index, so the newer selection is sent when that job completes.
            if (bwSensitivityLevel.IsBusy != true)
            {
                // 开始异步执行
                bwSensitivityLevel.RunWorkerAsync();
            }
            else
                sensitivityLevelPending = true;
        }

        /// <summary>
        /// Same guard and worker pattern as the sensitivity combo, using bw48V.
        /// </summary>
        private void com48V_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender as MyComboBox).IsDrapDown)
                return;

            InputSourceChanged?.Invoke(Channel, e);

            if (bw48V.IsBusy != true)
            {
                // 开始异步执行
                bw48V.RunWorkerAsync();
            }
            else
                phantomPending = true;
        }
        #endregion

        #region Reset setting AFC
        /// <summary>
        /// 复位按键状态为关闭关闭
        /// </summary>
        public void ResetSmallAFC()
        {
            // Writes 0 to every AFC bypass param of this control's channel, undoing the 1 written
            // by btnAFC_Click.
            SetAFCBypass(Channel, 0);
        }

        internal void SetAFCBypass(string channel, uint val, bool chanLink = true)
        {
            // Does nothing unless the selected device's own DeviceName appears in its related name
            // list.
            if (DevRel == null || !DevRel.NameInIQAudio.Contains(CurMess.DeviceName))
            {
                return;
            }
            // The pattern matches names from "AFC1_" to "AFC6_" followed by the channel, e.g.
            // "AFC3_A_AFC_Bypass" for channel "A", and each match gets the same value.
            foreach (Param bypass in CurMess.FindAsList($@"^AFC[1-6]_{channel}_AFC_Bypass"))
            {
                bypass.SetAction(val);
            }
        }
        #endregion

        #region Preview Mouse Down
        /// <summary>
        /// Any mouse press inside the control, on any child element, first asks the main window to
        /// close its transient popup.
        /// </summary>
        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ((MainWindow)Tool.mainWindow).CloseTranPop();
        }

        /// <summary>
        /// The analog source; it clears mic, line, both fixed levels, network and AES, and maps
        /// "{Channel}_MapAnalog".
        /// </summary>
        private void btn_Analog_Click(object sender, RoutedEventArgs e)
        {
            InputSourceChanged?.Invoke(Channel, e);

            if (btn_Analog.IsSelected == true)
            {
                //串音消除-声卡通道同步
                SetDefaultNG(Channel);

                Param curMode = ((MainWindow)Tool.mainWindow).SelectDev.Find($"{Channel}Mode");
                curMode.SetAction((uint)ProInputMode.Analog, beforeMuteDelay);
                //模拟输入-链路-输出logo
                uint logo = (uint)ProInputMode.Analog;
                ((MainWindow)Tool.mainWindow).UpdateInputInfo(Channel, ((MicSource)logo), CurMess);
                // btnAFC and the test-signal buttons are not cleared here.
                btnMic.IsSelected = btnLine.IsSelected = btnLv1.IsSelected = btnLv2.IsSelected = btnDante.IsSelected = btn_AES.IsSelected = false;

                //进入Analog映射，映射灯光按键
                if (((MainWindow)Tool.mainWindow).InputHasRecievedCmd($"{Channel}ToAnalog"))
                {
                    ((MainWindow)Tool.mainWindow).MapColorLightOptions($"{Channel}_MapAnalog");
                }
            }
        }

        /// <summary>
        /// The AES source; it clears mic, line, both fixed levels, network and analog, and maps
        /// "{Channel}_MapAES".
        /// </summary>
        private void btn_AES_Click(object sender, RoutedEventArgs e)
        {
            InputSourceChanged?.Invoke(Channel, e);

            if (btn_AES.IsSelected == true)
            {
                //串音消除-声卡通道同步
                SetDefaultNG(Channel);

                Param curMode = ((MainWindow)Tool.mainWindow).SelectDev.Find($"{Channel}Mode");
                curMode.SetAction((uint)ProInputMode.AES, beforeMuteDelay);
                //模拟输入-链路-输出logo
                uint logo = (uint)ProInputMode.AES;
                ((MainWindow)Tool.mainWindow).UpdateInputInfo(Channel, ((MicSource)logo), CurMess);
                btnMic.IsSelected = btnLine.IsSelected = btnLv1.IsSelected = btnLv2.IsSelected = btnDante.IsSelected = btn_Analog.IsSelected = false;

                //进入AES映射，映射灯光按键
                if (((MainWindow)Tool.mainWindow).InputHasRecievedCmd($"{Channel}ToAES"))
                {
                    ((MainWindow)Tool.mainWindow).MapColorLightOptions($"{Channel}_MapAES");
                }
            }
        }
        #endregion

        #region Setting Functions        
        /// <summary>
        /// 显示根据gain值显示增益adjustgain
        /// </summary>
        private void ResetGAP()
        {
        }

        /// <summary>
        /// Sets lblDigital to the display name of the param whose FeatureVal matches this channel's
        /// current "DAP_PROC" value.
        /// </summary>
        private void ResetDAPPRO()
        {
            // Reads this channel's values from the main tool's Setting for the
            // ProxyConfig.CategroyOfList category; the key "DAP_PROC" must be present in the
            // result.
            IEntity inputEntity = Tool.GetMainTool().GetIEntity($"{Channel}");
            IDictionary<string, string> channelValues = inputEntity.GetValues(Tool.GetMainTool().Setting,
               ProxyConfig.CategroyOfList, Channel);

            // Reflection searches DevRelatedInfoEx for the property named DAPPROMap, then reads it
            // from the current device's RelatedInfo.
            PropertyInfo[] properties = typeof(DevRelatedInfoEx).GetProperties();
            foreach (var prop in properties)
            {
                if (prop.Name == "DAPPROMap")
                {
                    object mapValue = prop.GetValue(Tool.GetMainTool().CurrentDevice.RelatedInfo, null);
                    if (mapValue != null)
                    {
                        // Each value in the map is treated as a List<Param>.
                        var dict = mapValue as Dictionary<string, object>;
                        foreach (var pair in dict)
                        {
                            // Within each list, the last match wins, and a later map entry with a
                            // match overwrites the label set by an earlier one; if nothing
                            // matches, the label keeps its text.
                            if ((pair.Value as List<Param>).LastOrDefault(p => (p.FeatureVal == channelValues["DAP_PROC"])) is Param item)
                            {
                                lblDigital.Text = item.ValueName;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the whole control's IsEnabled from whether the relevant device is a real entity.
        /// </summary>
        private void IsDeviceEntity()
        {
            // While any open window's type is named "Setting", this returns at once and IsEnabled
            // is left untouched.
            foreach (Window item in Application.Current.Windows)
            {
                if (item.GetType().Name == "Setting")
                {
                    return;
                }
            }
            // Without a main window, entity status comes from Mtt.Instance.IsEntity with the
            // control's Title instead of from the selected device.
            if (Tool.mainWindow == null)
            {
                if (Mtt.Instance.IsEntity(Title))
                {
                    IsEnabled = true;
                }
                else
                {
                    IsEnabled = false;
                }
            }
            else
            {
                if (((MainWindow)Tool.mainWindow).SelectDev.IsDeviceEntity())
                {
                    IsEnabled = true;
                }
                else
                {
                    IsEnabled = false;
                }
            }
        }

        #endregion

        #region Load ALInput UserControl

        /// <summary>
        /// Applies the per-channel limits once the control has loaded; it relies on Channel and
        /// Title already being set by then.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            IsDeviceEntity();
            // Held true until the end of this method so that worker jobs skip sending while the
            // controls are being set up.
            isreset = true;
            //是否能够输入数据
            if (Channel == "L" || Channel == "R" || Channel.Contains("M2"))
            {
                // The rules are checked in order, so a channel matching an earlier rule never
                // reaches the "CM" title rule.
                comSensitivityLevel.IsEnabled = false;
                com48V.IsEnabled = false;
                btn_Analog.IsEnabled = false;
            }
            else if (Channel == "4" || Channel == "5" || Channel == "6" || Channel == "7" || Channel == "8" || Channel == "9")
            {
                // Channels "4" to "9" keep their combos and lose only the analog source.
                btn_Analog.IsEnabled = false;
            }
            else if (Title == "CM")
            {
                //除开四中模式之外其他全部不能被使用
                btn_Analog.IsEnabled = false;
                // This leaves only the AES, Line, Mic and AFC buttons enabled for a "CM" panel.
                btnLv1.IsEnabled = false;
                btnLv2.IsEnabled = false;
                btnSetting.IsEnabled = false;
                btnDante.IsEnabled = false;
                comSensitivityLevel.IsEnabled = false;
                btnPhase.IsEnabled = false;
                com48V.IsEnabled = false;
                btnMute.IsEnabled = false;
                btn_Sine.IsEnabled = false;
                btn_PinkNoise.IsEnabled = false;
                btn_WhiteNoise.IsEnabled = false;

            }

            //DAP
            if (sender != null)
            {
                // WPF always passes a sender to Loaded, so the label is refreshed then; a direct
                // call with a null sender skips this step.
                ResetDAPPRO();
            }
            isreset = false;
        }

        /// <summary>
        /// hit audioplayer method.
        /// random play audio file and noise, sine wave.
        /// </summary>
        /// <param name="noiseVal"></param>
        private void ChangeAudioNoise(uint noiseVal)
        {
            // Works on the channel held by OpenAudioLogic, not on this control's Channel, and does
            // nothing when no audio logic is open.
            if (MainWindow.OpenAudioLogic.IsNotNull())
            {
                MainWindow.OpenAudioLogic.CloseAudio();
                // Closes the audio and waits 100 ms before the mode write.
                Thread.Sleep(100);
                Param curMode = ((MainWindow)Tool.mainWindow).SelectDev
                    .Find($"{MainWindow.OpenAudioLogic.Channel}Mode");
                // The test-signal value goes straight into the Mode param with the same
                // beforeMuteDelay as the source buttons.
                curMode.SetAction(noiseVal, beforeMuteDelay);
                uint logo = noiseVal;
                ((MainWindow)Tool.mainWindow).UpdateInputInfo(MainWindow.OpenAudioLogic.Channel, ((HInputMode)logo), CurMess);
            }
        }

        /// <summary>
        /// The three test-signal handlers share one shape: pass their ProInputMode to
        /// ChangeAudioNoise, then clear the other two signals plus analog, AES and AFC.
        /// </summary>
        private void btn_Sine_Click(object sender, RoutedEventArgs e)
        {
            InputSourceChanged?.Invoke(Channel, e);

            if (btn_Sine.IsSelected == true)
            {
                ChangeAudioNoise((uint)ProInputMode.SillWave);
                // Mic, line, fixed-level and network buttons keep their state when a test signal
                // is chosen.
                btn_WhiteNoise.IsSelected = btn_PinkNoise.IsSelected = false;
                btn_Analog.IsSelected = btn_AES.IsSelected = btnAFC.IsSelected = false;
            }
        }

        /// <summary>
        /// Pink-noise variant: sends PinkNoise and clears sine and white.
        /// </summary>
        private void btn_PinkNoise_Click(object sender, RoutedEventArgs e)
        {
            InputSourceChanged?.Invoke(Channel, e);

            if (btn_PinkNoise.IsSelected == true)
            {
                ChangeAudioNoise((uint)ProInputMode.PinkNoise);
                btn_WhiteNoise.IsSelected = btn_Sine.IsSelected = false;
                btn_Analog.IsSelected = btn_AES.IsSelected = btnAFC.IsSelected = false;
            }
        }

        /// <summary>
        /// White-noise variant: sends WhiteNoise and clears sine and pink.
        /// </summary>
        private void btn_WhiteNoise_Click(object sender, RoutedEventArgs e)
        {
            InputSourceChanged?.Invoke(Channel, e);

            if (btn_WhiteNoise.IsSelected == true)
            {
                ChangeAudioNoise((uint)ProInputMode.WhiteNoise);
                btn_Sine.IsSelected = btn_PinkNoise.IsSelected = false;
                btn_Analog.IsSelected = btn_AES.IsSelected = btnAFC.IsSelected = false;
            }
        }
        #endregion

        #region input page (FrmALInput)
        /// <summary>The channel strip of this control's channel (see SetChannel).</summary>
        public GainControl GainControl { get; private set; }

        /// <summary>Binds the control to channel and to that channel's strip.</summary>
        public void SetChannel(string channel, GainControl gainControl)
        {
            Channel = channel;
            GainControl = gainControl;
        }

        /// <summary>Resets the buttons (ResetButton()) to the mode the device reports when channel is this control's.</summary>
        internal void ResetButton(string channel)
        {
            if (channel != Channel)
                return;
            uint mode = CurMess.GetParam($"{Channel}Mode").Value;
            foreach (ProInputMode item in Enum.GetValues(typeof(ProInputMode)))
                InModeMap[(int)item] = ((uint)item == mode ? Visibility.Visible : Visibility.Hidden).ToString();
            ResetButton();
        }
        #endregion
    }
}
