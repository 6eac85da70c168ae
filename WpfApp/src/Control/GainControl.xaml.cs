/*
 * Each instance of this Button-derived strip registers itself on Loaded in a static map keyed by
 * its Channel. A second static map keeps at most one selected strip per channel type, and static
 * events fire when that choice changes. The level meter is drawn into a WriteableBitmap that
 * exists only after MainWindow raises ReadVUChanged, and RefreshVU pushes levels onto the UI
 * thread through the dispatcher context captured at construction. Slider moves restart a 100 ms
 * timer whose expiry raises GainUpdated, while UpdateGain, UpdateButton and UpdateGainAndBtn read
 * the device parameter list to drive the slider and the group buttons. The static UpdateGainValue
 * overloads encode a gain command and place it at the head of the channel's device task
 * collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Data;
using NAudio.CoreAudioApi;
using Microsoft.Win32;

namespace WpfApp.Control
{
    /// <summary>
    /// GainControl.xaml 的交互逻辑
    /// </summary>
    public partial class GainControl : Button
    {
        /// <summary>
        /// Captured in the constructor from the creating thread's SynchronizationContext; the
        /// as-cast leaves it null when that thread has no WPF dispatcher context, and RefreshVU
        /// relies on it to run level updates on the UI thread.
        /// </summary>
        private System.Windows.Threading.DispatcherSynchronizationContext dsc;
        #region 依赖属性

        /// <summary>
        /// The default is the whole slash-joined string, not one of the single mode names used as
        /// keys in LoadInputStyle or compared in UpdateVirGain, so those paths expect a single name
        /// to have been assigned.
        /// </summary>
        public static readonly DependencyProperty InputTypeProperty = ControlExtend.RegisterProperty("InputType", typeof(string), typeof(GainControl), "单声道/立体声/YC_5P_1/YC_5P_2/YC_5P_3/优先音效");
        public static readonly DependencyProperty VUProperty = ControlExtend.RegisterProperty("VU", typeof(double), typeof(GainControl), 0.0, (d, e) => ((GainControl)d).OnVUChanged());
        public static readonly DependencyProperty MainColorProperty = ControlExtend.RegisterProperty("MainColor", typeof(object), typeof(GainControl), Brushes.Transparent);
        public static readonly DependencyProperty SelectedMainColorProperty = ControlExtend.RegisterProperty("SelectedMainColor", typeof(object), typeof(GainControl), Brushes.Transparent);
        public static readonly DependencyProperty ShadowColorProperty = ControlExtend.RegisterProperty("ShadowColor", typeof(Color), typeof(GainControl), new Color());
        public static readonly DependencyProperty IsSelectedProperty = ControlExtend.RegisterProperty("IsSelected", typeof(bool), typeof(GainControl), false);
        /// <summary>
        /// MaskHeight starts at 1, so DrawVU takes its masked branch until OnRenderSizeChanged
        /// computes a value, which is 0 when VU is above max.
        /// </summary>
        public static readonly DependencyProperty MaskHeightProperty = ControlExtend.RegisterProperty("MaskHeight", typeof(Double), typeof(GainControl), (double)1);
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(GainControl), "Input");
        public static readonly DependencyProperty ChannelNameProperty = ControlExtend.RegisterProperty("ChannelName", typeof(string), typeof(GainControl), "IN1");
        /// <summary>
        /// Channel is the key under which Loaded registers the control and the value returned by
        /// SelectedInChannel and SelectedOutChannel; ChannelName is a separate property and is
        /// never used as a key here.
        /// </summary>
        public static readonly DependencyProperty ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(string), typeof(GainControl), "IN1");
        public static readonly DependencyProperty GainControlBGProperty = ControlExtend.RegisterProperty("GainControlBG", typeof(object), typeof(GainControl), Brushes.Transparent);

        #endregion

        #region 路由事件

        /// <summary>
        /// With Direct routing only handlers attached to this control itself run; the constructor
        /// attaches one that puts the current bitmap into imgVU.
        /// </summary>
        public static readonly RoutedEvent VUChangedRoutedEvent = EventManager.RegisterRoutedEvent("VUChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(GainControl));

        public event EventHandler VUChanged
        {
            // Handlers go through AddHandler, so they are stored with the routed event rather than
            // in a delegate field of the class.
            add { this.AddHandler(VUChangedRoutedEvent, value); }
            remove { this.RemoveHandler(VUChangedRoutedEvent, value); }
        }

        #endregion

        static GainControl()
        {
            // Points WPF at the style keyed by this type, so the template comes from the theme
            // dictionary rather than from Button's default style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GainControl), new FrameworkPropertyMetadata(typeof(GainControl)));
        }

        /*事件*/
        public static event Action InChannelChanged;//当前输入通道发生变化，主要为了全选功能
        /// <summary>
        /// Raised by SetSelectedGainControl for every selection type other than "Input", including
        /// "Virtual" or any other type string.
        /// </summary>
        public static event Action OutChannelChanged;

        #region 静态字段
        //输入方式与相应的样式映射
        private Dictionary<string, InputTypeStyle> InputTypeStyleMap;

        /// <summary>
        /// 包含所有GainControl的字典
        /// </summary>
        private Dictionary<string, SelectableButton> _groupButtonMap;
        /// <summary>
        /// Shared by all instances; Loaded overwrites an existing entry with the same Channel, so
        /// GetNAudioDevice and SetSelectedGainControl(string, string) only ever see the control
        /// loaded last for a channel.
        /// </summary>
        private static Dictionary<string, GainControl> _gainControlMap = GlobalVar.GainControlMap;

        /// <summary>
        /// 包含所有被选中的GainControl的字典
        /// </summary>
        private static Dictionary<string, GainControl> _selectedGainControl = new Dictionary<string, GainControl>();

        #endregion 静态字段

        #region 公共字段

        //当前控制块是否多选
        public bool multiSelect = false;
        //是否是虚拟声卡通道
        public bool isVirtualChannel = false;
        // isVirtualChannel as it was when the gain box took focus
        private bool wasVirtualChannel;

        #endregion 公共字段

        #region 音频输入设备
        /// <summary>
        /// The source of the strip's meter, given when it loads: its channel's slot in
        /// OnlyShowVU.UsbVU (Index). RefreshVU returns early while it is null, and
        /// UpdateTimer_Elapsed goes through it to reach the GainControl it reports.
        /// </summary>
        public WpfApp.Operation.NAudioDevice usbDevice;
        #endregion

        #region 波形图
        private WriteableBitmap wBitmap;
        /// <summary>
        /// Bounds for the level: DrawVU raises a VU below min to min and cuts one above max to max,
        /// and OnRenderSizeChanged picks its mask formula by the same comparisons (whose 7.5 is
        /// max - min). Below 0.5 DrawVU would write past its bitmap.
        /// </summary>
        private float max = 8;
        private float min = 0.5f;
        #endregion

        private LinearGradientBrush bruVU;
        private bool isChangeGroupInfo;
        private Dictionary<string, Stack> dicStack;
        private Dictionary<string, Stack> dicRelStack;
        /// <summary>
        /// Filled by ResetInputType with this channel's user parameters from the IV or OV folder,
        /// with repeated names removed.
        /// </summary>
        private List<DevOperate.Param> pdlst;
        private string[] dantechan;
        private string[] powlist;
        private Dictionary<int, TextBlock> alTickMap;
        private double oldval;

        #region 参试相关
        /// <summary>
        /// Selects the UsbVU slot for virtual and loopback channels in RefreshVU and is the key
        /// into FloVcaMap used by UpdateVirGain.
        /// </summary>
        public uint AutoPri = 0;
        /// <summary>
        /// 当前的设备信息
        /// </summary>
        public DevOperate.DevMess CurMess
        {
            get
            {
                // Reads the global current device on every access, so every strip returns the same
                // object regardless of its own channel; the static UpdateGainValue overload passes
                // it to the encoder.
                return CSysMess.CurDeviceMess;
            }
        }
        /// <summary>
        /// 当前设备的关联关系
        /// </summary>
        public DevOperate.DevRelatedInfo CurRel
        {
            get { return CSysMess.CurRelatedInfo; }
        }
        public string InputType
        {
            get { return (string)GetValue(InputTypeProperty); }
            set { SetValue(InputTypeProperty, value); }
        }
        public string ChannelName
        {
            get { return (string)GetValue(ChannelNameProperty); }
            set { SetValue(ChannelNameProperty, value); }
        }
        public string Channel
        {
            get { return (string)GetValue(ChannelProperty); }
            set { SetValue(ChannelProperty, value); }
        }
        public string ChannelType
        {
            get { return (string)GetValue(ChannelTypeProperty); }
            set { SetValue(ChannelTypeProperty, value); }
        }
        #endregion

        #region 电平
        public double VU
        {
            get
            {
                return (double)GetValue(VUProperty);
            }
            set
            {
                SetValue(VUProperty, value);
            }
        }
        #endregion

        #region 屏蔽高度
        public double MaskHeight
        {
            get { return (double)GetValue(MaskHeightProperty); }
            set { SetValue(MaskHeightProperty, value); }
        }
        #endregion

        #region 画笔颜色
        public Brush MainColor
        {
            get
            {
                return (Brush)GetValue(MainColorProperty);
            }
            set
            {
                SetValue(MainColorProperty, value);
            }
        }

        public Brush SelectedMainColor
        {
            get
            {
                return (Brush)GetValue(SelectedMainColorProperty);
            }
            set
            {
                SetValue(SelectedMainColorProperty, value);
            }
        }

        public Brush GainControlBG
        {
            get
            {
                return (Brush)GetValue(GainControlBGProperty);
            }
            set
            {
                SetValue(GainControlBGProperty, value);
            }
        }
        public Color ShadowColor
        {
            get
            {
                return (Color)GetValue(ShadowColorProperty);
            }
            set
            {
                SetValue(ShadowColorProperty, value);
            }
        }
        #endregion

        #region 获取所有选中的Channel
        /// <summary>
        /// Returns the control currently stored for the given type key, or null when none has been
        /// chosen; the keys are whatever strings were passed to SetSelectedGainControl, such as
        /// ChannelType values.
        /// </summary>
        public static GainControl GetSelectedGainControl(string type)
        {
            if (_selectedGainControl == null)
                return null;
            if (_selectedGainControl.ContainsKey(type))
                return _selectedGainControl[type];
            else
                return null;
        }
        #endregion

        #region 获取指定channel的NAudio设备
        /// <summary>
        /// Resolution order: an input channel with a registered control yields that control's own
        /// usbDevice when it is virtual, otherwise the current device's shared usbDevice; an input
        /// without a registered control falls through to the output check and then to null.
        /// </summary>
        public  static WpfApp.Operation.NAudioDevice GetNAudioDevice(string channel)
        {
            if (GlobalVar.CurDevice.Input.Contains(channel))
            {
                if(_gainControlMap.ContainsKey(channel))
                {
                    GainControl gainControl = _gainControlMap[channel];

                    if (gainControl.isVirtualChannel)
                    {
                        return gainControl.usbDevice;
                    }
                    else
                    {
                        // Non-virtual inputs share the entry under GlobalVar.CurDevice.Key in
                        // CSysMess.MessageMap, so they all report the same usbDevice.
                        return CSysMess.MessageMap[GlobalVar.CurDevice.Key].usbDevice;
                    }
                }
            }

            if(GlobalVar.CurDevice.Output.Contains(channel))
            {
                // Outputs never consult _gainControlMap; any channel listed as an output of the
                // current device maps to the shared device.
                return CSysMess.MessageMap[GlobalVar.CurDevice.Key].usbDevice;
            }

            return null;
        }
        #endregion

        #region 设置选中的Channel
        public static void SetSelectedGainControl(string type, string chan)
        {
            // Channels not yet registered by Loaded are ignored without any effect.
            if (!_gainControlMap.ContainsKey(chan))
                return;
            SetSelectedGainControl(type, _gainControlMap[chan]);
        }

        public static void SetSelectedGainControl(string type, GainControl value)
        {
            // Reselecting the current holder only reasserts IsSelected; returning here means no
            // change event and no ResetCtr call.
            if(_selectedGainControl.ContainsKey(type)&&_selectedGainControl[type]==value)
            {
                value.IsSelected = true;
                return;
            }

            if(_selectedGainControl.ContainsKey(type))
            {
                // The previous holder is cleared before being replaced, so at most one control per
                // type shows as selected.
                _selectedGainControl[type].IsSelected = false;
                _selectedGainControl[type] = value;

            }
            else
            {
                // The first selection for a type adds the entry instead of replacing one.
                _selectedGainControl.Add(type, value);
            }

            value.IsSelected = true;

            // Any type other than "Input" raises OutChannelChanged, so a "Virtual" selection is
            // announced as an output change.
            if(type=="Input")
            {
                InChannelChanged?.Invoke();
            }
            else
            {
                OutChannelChanged?.Invoke();
            }
            // Runs on every real change of selection, after the change events have been raised.
            GlobalVar.CSysMess.CurDeviceMessWX.ResetCtr();
        }
        #endregion

        #region 获取选中的输出通道
        public static string SelectedOutChannel
        {
            get
            {
                // Yields the Channel of the control selected under "Output", or null when no
                // output has been selected.
                GainControl gainControl = GetSelectedGainControl("Output");
                if (gainControl != null)
                    return gainControl.Channel;
                else
                    return null;
            }
        }
        #endregion

        #region 获取选中的输入通道
        public static string SelectedInChannel
        {
            get
            {
                GainControl gainControl = GetSelectedGainControl("Input");
                if (gainControl != null)
                    return gainControl.Channel;
                else
                    return null;
            }
        }
        #endregion

        #region 判断此通道音量等是否被锁定
        /*仅输入通道有锁定功能
         * 单声道-模拟，麦克风，cobra，DSP输入
         */
        public bool IsEditing
        {
            // Only virtual channels can report a lock, and the value comes from another selected
            // virtual channel through GetIsLock; because the gain text box focus handlers clear
            // isVirtualChannel, this is false while the box has focus.
            get
            {
                if (isVirtualChannel)
                    return GetIsLock();
                else
                    return false;
            }
        }
        #endregion

        //通道是否被选中
        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        //清除电平
        public void ClearVU()
        {
            // Matches the canvas to the current MaskHeight and stores a fixed VU of 1; the bitmap
            // itself changes only on the next DrawVU call.
            canvasVU.Height = MaskHeight;
            VU = 1;
        }
        //构造函数
        public GainControl()
        {
            // Captured here, on the thread creating the control, because RefreshVU runs under a
            // lock from callers that may be on other threads and uses this context to reach the UI
            // thread.
            dsc = SynchronizationContext.Current as System.Windows.Threading.DispatcherSynchronizationContext;
            InitializeComponent();
            //初始化InputTypeStyle
            InputTypeStyleMap = new Dictionary<string, InputTypeStyle>();
            // The four template group buttons form the initial group map; RefreshGroup and
            // CSysMess_CurDeviceChanged later replace the whole map with GroupTask's
            // language-specific map, while the Click handlers stay attached to these four buttons.
            _groupButtonMap = new Dictionary<string, SelectableButton>();
            _groupButtonMap.Add("0", btnGroup0);
            _groupButtonMap.Add("1", btnGroup1);
            _groupButtonMap.Add("2", btnGroup2);
            _groupButtonMap.Add("3", btnGroup3);
            foreach(SelectableButton btn in _groupButtonMap.Values)
            {
                btn.Click += groupClick;
            }

            // Debounce timer: every slider change restarts it, so GainUpdated fires once, 100 ms
            // after the last change; System.Timers.Timer raises Elapsed on a thread-pool thread,
            // not the UI thread.
            updateTimer = new System.Timers.Timer(100);
            updateTimer.Elapsed += UpdateTimer_Elapsed;

            //添加路由事件
            this.AddHandler(VUChangedRoutedEvent, new RoutedEventHandler((sender, e) =>
            {
                // Binds imgVU to whichever bitmap is current, which matters because
                // MainWindow_ReadVUChanged replaces wBitmap with a new instance.
                this.imgVU.Source = this.wBitmap;
            }));

            // Both are static events, so every constructed strip is subscribed and reacts to each
            // broadcast.
            MainWindow.ReadVUChanged += MainWindow_ReadVUChanged;
            CSysMess.CurLanguageChanged += CSysMess_CurLanguageChanged;
        }

        #region 动态画VU条图片
        /// <summary>
        /// Builds a fresh zero-filled Bgr32 buffer, writes zero bytes explicitly over the rows
        /// above the level, and copies the whole buffer into wBitmap at the top-left corner.
        /// </summary>
        private void DrawVU()
        {
            // No bitmap exists until MainWindow_ReadVUChanged creates one, so calls from size
            // changes before then do nothing.
            if (wBitmap == null)
                return;
            // Define parameters used to create the BitmapSource.
            int width = (int)this.Width - 4;
            int height = wBitmap.PixelHeight;
            // Bgr32 has 32 bits per pixel, so the stride is width × 4 and skip is always 0; for
            // example a width of 40 gives a stride of 160.
            int rawStride = (width * PixelFormats.Bgr32.BitsPerPixel + 7) / 8;
            int skip = rawStride - width * 4;
            this.imgVU.Height = height;
            byte[] rawImage = new byte[rawStride * height];
            int moved = 0;
            // perH turns one tenth-step of level into bitmap rows; with a 150-pixel bitmap it is
            // 150 / 1.375 ≈ 109.09.
            double perH = wBitmap.PixelHeight / 1.375f;

            if (this.MaskHeight > 0)
            {
                // A VU equal to this exact constant leaves moved at 0, so every row is cleared.
                if (VU != 7.28034828605132E-36)
                {
                    double val = 0;
                    if (this.VU < this.min)
                        val = min;
                    else if (VU > this.max)
                        val = this.max;
                    else
                        val = VU;
                    // Worked example: a clamped level of 0.7 becomes 0.2, Math.Ceiling of 2 gives
                    // 2 steps, times 109.09 gives 218.18, and times 4 gives a moved of 872; a
                    // level of 0.5 gives 0 steps and a moved of 0.
                    val -= 0.5f;
                    val = Math.Ceiling(val * 10.0f);
                    val *= perH;

                    moved = (int)(val * 4 /*图像BGR32,每四位一个像素点*/);
                }

                // Rows 0 through height − moved − 1 are written; when moved is at least height, as
                // in the 872 example, the loop runs zero times.
                for (int i = 0; i < height - moved; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        int p = i * rawStride + j * 4 + skip;

                        // Each pixel gets four zero bytes, one each for B, G, R and the unused
                        // fourth Bgr32 byte.
                        byte[] butclr = new byte[] { 0, 0, 0, 0 };
                        rawImage[p] = butclr[0];
                        rawImage[p + 1] = butclr[1];
                        rawImage[p + 2] = butclr[2];
                        rawImage[p + 3] = butclr[3];
                    }
                }
            }
            else
            {
                // With MaskHeight at zero or below, all rows are cleared without the skip offset,
                // which is zero for Bgr32 anyway.
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        int p = i * rawStride + j * 4;

                        byte[] butclr = new byte[] { 0, 0, 0, 0 };
                        rawImage[p] = butclr[0];
                        rawImage[p + 1] = butclr[1];
                        rawImage[p + 2] = butclr[2];
                        rawImage[p + 3] = butclr[3];
                    }
                }
            }

            var rectangle = new Int32Rect(0, 0, width, height);
            // Replaces the width × height region starting at the top-left with the buffer; the
            // final 0 is the offset into rawImage.
            wBitmap.WritePixels(rectangle, rawImage, rawStride, 0);
        }
        #endregion
        #region 刷新VU
        /// <summary>A new level is drawn on the meter, which VUChanged shows.</summary>
        private void OnVUChanged()
        {
            DrawVU();
            RaiseEvent(new RoutedEventArgs(VUChangedRoutedEvent));
        }

        internal void RefreshVU(string key)
        {
            float[] usbVU;
            // The shared UsbVU table stays locked while the slot is chosen and also while dsc.Send
            // runs, because Send blocks until the UI-thread callback has finished.
            lock (OnlyShowVU.UsbVU)
            {
                if (usbDevice == null)
                    return;

                // Virtual and loopback channels read the slot indexed by AutoPri; other devices
                // read the slot at their own device Index.
                if (isVirtualChannel||usbDevice is WpfApp.Operation.NAudioLoopback)
                    usbVU = OnlyShowVU.UsbVU[this.AutoPri];
                else
                    usbVU = OnlyShowVU.UsbVU[usbDevice.Index];

                //当音量及电平需要更新时，重新计算
                dsc.Send(new SendOrPostCallback((obj) =>
                {

                    if (usbVU == null)
                        return;
                    // A one-element array is a single level and goes straight to this control's
                    // VU.
                    if (usbVU.Length == 1)
                    {
                        this.VU = usbVU[0];
                    }
                    else
                    {
                        // Multi-element arrays are written to the controls of the linked channels
                        // rather than to this one, skipping a control whose InputType differs
                        // unless this strip is a "YC" channel.
                        foreach (string link in linkChans)
                        {

                            // Each link is resolved to the GainControl stored on its device object
                            // from GetNAudioDevice, not through _gainControlMap directly.
                            GainControl linkedChannel = GetNAudioDevice(link).GainControl;

                            //必须是立体声之间
                            if (linkedChannel == null || linkedChannel.InputType != this.InputType&&this.ChannelType!="YC")
                                continue;

                            // Loopback devices take only the first element; others average the
                            // pair but ignore a zero side, so [0.4, 0] gives 0.4 and [0.4, 0.6]
                            // gives 0.5.
                            if (usbDevice is WpfApp.Operation.NAudioLoopback)//影院模式
                                linkedChannel.VU = usbVU[0];
                            else
                                linkedChannel.VU = usbVU[0] == 0 ? usbVU[1] : usbVU[1] == 0 ? usbVU[0] : (usbVU[0] + usbVU[1]) / 2;
                        }
                    }
                }), null);
            }
        }
        #endregion

        /// <summary>
        /// When multi-select is on and the level text is not "--", copies this slider's value to
        /// every selected control in the same family: non-"YC" strips feed non-"YC" ones, and "YC"
        /// feeds "YC".
        /// </summary>
        private void SliderGain_ThumbPositionChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (multiSelect && textLevel.Text != "--" && _selectedGainControl != null)
            {
                if (this.ChannelType != "YC")//单声道和左右声道里
                {
                    // The selected map holds one control per type key, so this loop touches at
                    // most that many strips; if it includes this one, the assignment leaves the
                    // value unchanged.
                    foreach (GainControl gain in _selectedGainControl.Values)
                    {
                        if (gain.ChannelType != "YC")
                            gain.sliderGain.Value = sliderGain.Value;
                    }
                }
                else//环绕声里
                {
                    foreach (GainControl gain in _selectedGainControl.Values)
                    {
                        if (gain.ChannelType == "YC")
                            gain.sliderGain.Value = sliderGain.Value;
                    }
                }
            }
        }

        #region 加载时
        private void GainControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Registration waits for Loaded because Channel is set from XAML after the constructor
            // runs; a later load with the same Channel replaces the entry.
            if (_gainControlMap.ContainsKey(this.Channel))
            {
                _gainControlMap[this.Channel] = this;
            }
            else
            {
                _gainControlMap.Add(this.Channel, this);
            }
            // The style map is filled here, once template resources can be found through
            // FindResource.
            LoadInputStyle();
            // Its meter reads the level of its channel, and is there when the meters are already being read:
            // the strips load in their channels' order, and the device reports channel i in slot i.
            usbDevice = new WpfApp.Operation.NAudioDevice(null, _gainControlMap.Keys.ToList().IndexOf(this.Channel)) { GainControl = this };
            MainWindow_ReadVUChanged();

            // A virtual strip makes itself the selected control for both Input and Output, which
            // raises both change events and calls ResetCtr twice.
            if(this.ChannelType== "Virtual")
            {
                SetSelectedGainControl("Input", this);
                SetSelectedGainControl("Output", this);
            }
        }
        #endregion

        #region 加载不同的输入模式对应的样式
        private void LoadInputStyle()
        {
            // Styles are looked up by key; FindResource throws if a key is missing, while the
            // as-cast yields null for a resource that is not a Style.
            Style[] styles = new Style[4];
            styles[0] = this.FindResource("BoolStyle") as Style;
            styles[1] = this.FindResource("EnumStyle") as Style;
            styles[2] = this.FindResource("EnumStyle2") as Style;
            styles[3] = this.FindResource("EnumStyle3") as Style;

            Thickness textBoxMargin = new Thickness();
            textBoxMargin = ((Thickness)FindResource("TextBoxMargin"));

            InputTypeStyle inputTypeStyle;
            #region 音量条
            // 单声道 and 立体声 share one InputTypeStyle object, so changing a field on it affects both
            // modes.
            inputTypeStyle = new InputTypeStyle();
            inputTypeStyle.sliderStyle = styles[0];
            inputTypeStyle.tickBarMargin = new Thickness(-3, 50, 1, 39);
            inputTypeStyle.tickMargin = new Thickness(0, -16, 0, 42);
            inputTypeStyle.textBoxMargin = textBoxMargin;
            InputTypeStyleMap.Add("单声道", inputTypeStyle);
            InputTypeStyleMap.Add("立体声", inputTypeStyle);
            #endregion

            #region 环绕声
            inputTypeStyle = new InputTypeStyle();
            inputTypeStyle.sliderStyle = styles[1];
            inputTypeStyle.tickBarMargin = new Thickness(-6, 48, 1, 39);
            inputTypeStyle.tickMargin = new Thickness(0, -16, 0, 42);
            inputTypeStyle.textBoxMargin = textBoxMargin;
            InputTypeStyleMap.Add("YC_5P_1", inputTypeStyle);

            inputTypeStyle = new InputTypeStyle();
            inputTypeStyle.sliderStyle = styles[2];
            inputTypeStyle.tickBarMargin = new Thickness(-5.5, 48, 1, 39);
            inputTypeStyle.tickMargin = new Thickness(0, -16, 0, 42);
            inputTypeStyle.textBoxMargin = textBoxMargin;
            InputTypeStyleMap.Add("YC_5P_2", inputTypeStyle);

            inputTypeStyle = new InputTypeStyle();
            inputTypeStyle.sliderStyle = styles[3];
            inputTypeStyle.tickBarMargin = new Thickness(-5.6, 48, 1, 39);
            inputTypeStyle.tickMargin = new Thickness(0, -16, 0, 42);
            inputTypeStyle.textBoxMargin = textBoxMargin;
            InputTypeStyleMap.Add("YC_5P_3", inputTypeStyle);

            // 优先音效 reuses the YC_5P_3 instance rather than getting its own.
            InputTypeStyleMap.Add("优先音效", inputTypeStyle);
            #endregion
        }

        #endregion

        #region 从读取状态改变处得到事件时，重新加载波形图

        private void MainWindow_ReadVUChanged()
        {
            // Each broadcast replaces the bitmap with a new one (control width minus 4, by 150
            // pixels, at 92 DPI in Bgr32) and draws into it; imgVU shows it only after the
            // VUChanged handler assigns it.
            wBitmap = new WriteableBitmap((int)this.Width - 4, 150, 92, 92, PixelFormats.Bgr32, null);
            DrawVU();
        }
        #endregion

        #region 当该控件对象切换语言时，应该重新加载相应语言的文本信息
        /// <summary>
        /// A language switch only swaps in the group-button map for the new language; no other text
        /// is reloaded here.
        /// </summary>
        private void CSysMess_CurLanguageChanged()
        {
            //重新加载所属Group
            RefreshGroup();
        }
        #endregion

        #region 通道音量或者电平发生变化
        /// <summary>
        /// Raised from the timer's thread-pool thread with the control that owns usbDevice and the
        /// linked channel names, so handlers that touch UI have to switch to the UI thread
        /// themselves.
        /// </summary>
        public event Action<GainControl, String[]> GainUpdated;
        #endregion
        #region 通道UI发生变化，需要后台数据修改
        private void SliderGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Stopping and then starting resets the interval, so a continuous drag keeps
            // postponing the send until 100 ms pass without movement.
            updateTimer.Stop();
            updateTimer.Start();
        }

        private System.Timers.Timer updateTimer;
        /// <summary>
        /// Names of the channels linked to this strip; RefreshVU writes levels to their controls
        /// and GainUpdated passes them on, and while the field is null no gain update is raised.
        /// </summary>
        private string[] linkChans;
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped first so it does not fire again every 100 ms; a null linkChans
            // then ends the update without sending anything.
            updateTimer.Stop();
            //链接通道条

            if (linkChans == null)
            {
                return;
            }
            //发送命令
            GainUpdated?.Invoke(this.usbDevice.GainControl, linkChans);
        }
        #endregion
        #region 窗口大小发生变化
        /// <summary>
        /// Reacts only to width changes: the gain border is sized from the new height and the
        /// width-to-height ratio, and wide layouts (ratio above 0.27) force a square control and
        /// skip the mask and the redraw.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            if (sizeInfo.WidthChanged)
            {
                // While height is growing, a ratio below 0.22 gives a border of 25% of the height,
                // and a ratio from 0.22 to 0.27 gives 22.25% (0.89 × 0.25); for example 44 × 200
                // is exactly 0.22, so the border becomes 200 × 0.89 × 0.25 = 44.5.
                if (sizeInfo.NewSize.Height > sizeInfo.PreviousSize.Height)
                {
                    if (sizeInfo.NewSize.Width / sizeInfo.NewSize.Height < 0.22)
                    {
                        this.borGain.Width = sizeInfo.NewSize.Height * 0.25;
                    }
                    else if (sizeInfo.NewSize.Width / sizeInfo.NewSize.Height > 0.27)
                    {
                        this.borGain.Width = sizeInfo.NewSize.Height * 0.35;
                        // Setting Width to Height queues another layout pass at the new size; the
                        // return skips the mask and the redraw for this one.
                        this.Width = this.Height;
                        return;
                    }
                    else
                    {
                        this.borGain.Width = sizeInfo.NewSize.Height * 0.89 * 0.25;
                    }
                }
                else if (sizeInfo.NewSize.Width / sizeInfo.NewSize.Height > 0.27)
                {
                    this.borGain.Width = sizeInfo.NewSize.Height * 0.35;
                    this.Width = this.Height;
                    return;
                }
                else
                {
                    this.borGain.Width = sizeInfo.NewSize.Height * 0.89 * 0.25;
                }
                // The mask depends on where VU sits: below min it uses min, above max it is 0, and
                // otherwise it is 0.5 × height × (2·max − VU − 1) / 7.5; for example height 200,
                // max 8 and VU 3 give 100 × 12 / 7.5 = 160.
                if (this.VU < this.min)
                    this.MaskHeight = sizeInfo.NewSize.Height *(this.min - 0.5f)/ 7.5f;
                else if (VU > this.max)
                    this.MaskHeight = 0;
                else
                    this.MaskHeight = 0.5f * sizeInfo.NewSize.Height * (2 * this.max - this.VU - 1) / 7.5f;

                // Redraws with the new mask; DrawVU still does nothing until a bitmap exists.
                this.DrawVU();
                this.tickBar.Width = 20;
            }
        }

        #endregion
        #region 本机设备的通道发生变化
        private void CSysMess_CurDeviceChanged(string key, DevOperate.DevRelatedInfo related, DevOperate.DevMess dm)
        {
            // Devices whose related Id starts with "Virtual" keep their current group map, colour
            // and buttons.
            if (!related.Id.StartsWith("Virtual"))
            {
                this._groupButtonMap = GroupTask.GroupChanModelMap[CSysMess.CSW.Language];
                // The colour comes from CSysMess.DevColorMap, indexed by the related device Type
                // cast to byte.
                this.MainColor = CSysMess.DevColorMap[(byte)related.Type];
                ResetInputType(dm);
            }
        }
        #endregion
        #region 当前通道的模式信息发生改变
        private void CSysMess_CurDMChanged(string key, DevOperate.DevRelatedInfo related, DevOperate.DevMess dm)
        {

        }
        #endregion
        #region 刷新组按钮
        public void RefreshGroup()
        {
            _groupButtonMap = GroupTask.GroupChanModelMap[CSysMess.CSW.Language];
        }
        #endregion
        #region 再次设置Input Type会导致UI样式变化
        /// <summary>
        /// Shows only the processing controls whose parameters the device offers: it narrows
        /// dm.Params to user parameters in this strip's folder, drops repeated names, then makes
        /// each matching control visible and clears its group property.
        /// </summary>
        public void ResetInputType(DevOperate.DevMess dm)
        {
            string userFolder = "";
            // Output strips look in the "OV" folder, and every other ChannelType looks in "IV".
            if (this.ChannelType == "Output")
                userFolder = "OV";
            else
                userFolder = "IV";
            var userParams = dm.Params.FindAll((d) => { return d.IsUser && d.Navigate.Contains(userFolder); });
            Dictionary<string, int> firstIndex = new Dictionary<string, int>();
            List<int> duplicates = new List<int>();
            // The first occurrence of each name is kept and the indices of later ones are
            // collected; for example names A, B, A, C, B give duplicates [2, 4].
            for (int i = 0; i < userParams.Count; i++)
            {
                if (firstIndex.ContainsKey(userParams[i].Name))
                    duplicates.Add(i);
                else
                    firstIndex.Add(userParams[i].Name, i);
            }
            // Removing from the highest index down keeps the lower indices valid; in the example
            // index 4 and then index 2 go, leaving A, B, C.
            for (int i = duplicates.Count - 1; i >= 0; i--)
            {
                userParams.RemoveAt(duplicates[i]);
            }
            this.pdlst = userParams;

            // Only these parameter names map to controls, so any other user parameter leaves the
            // UI unchanged, and nothing in this method hides a control that was shown earlier.
            string[] names = new string[] { "音频延时", "增益'", "反相", "NoiseGate-Type", "噪声门", "Compress", "AFC", "Limiter", "EQ1", "EQ2", "EQ3(Gain)"/*模拟*/, "EQ3(Gain)'"/*DSP*/ };

            foreach (string name in names)
            {
                DevOperate.Param p = userParams.Find((d) => { return d.Name == name; });
                if (p != null)
                {
                    switch (name)
                    {
                        case "音频延时":
                            if (this.btnDelay != null)
                            {
                                this.btnDelay.Visibility = Visibility.Visible;
                                // Clears the property that GroupTask.GetGroupProperty returns for
                                // this button's Model.
                                this.btnDelay.SetValue(GroupTask.GetGroupProperty(this.btnDelay.Model), null);
                            }
                            break;
                        case "增益'":
                            if (this.sliderGain != null)
                            {
                                this.sliderGain.Visibility = Visibility.Visible;
                                this.sliderGain.SetValue(GroupTask.GetGroupProperty(this.sliderGain.Model), null);
                            }
                            break;
                        case "反相":
                            // Phase has no field of its own; its button is found by Name in the
                            // current group map, which after RefreshGroup is GroupTask's map
                            // rather than the template buttons.
                            string inOrOut=this.ChannelType == "Input" ? "输入反相" : "输出反相";
                            SelectableButton phaseButton = null;
                            foreach(SelectableButton sb in _groupButtonMap.Values)
                            {
                                if (sb.Name == inOrOut)
                                {
                                    phaseButton = sb;
                                    break;
                                }
                            }
                            if (phaseButton != null)
                            {
                                phaseButton.Visibility = Visibility.Visible;
                                phaseButton.SetValue(GroupTask.GetGroupProperty(phaseButton.Model), null);
                            }
                            break;
                        // Both noise-gate parameter names reveal the same btnNG button.
                        case "NoiseGate-Type":
                            if (this.btnNG != null)
                            {
                                this.btnNG.Visibility = Visibility.Visible;
                                this.btnNG.SetValue(GroupTask.GetGroupProperty(this.btnNG.Model), null);
                            }
                            break;
                        case "噪声门":
                            if (this.btnNG != null)
                            {
                                this.btnNG.Visibility = Visibility.Visible;
                                this.btnNG.SetValue(GroupTask.GetGroupProperty(this.btnNG.Model), null);
                            }
                            break;
                        case "Compress":
                            if (this.btnCompress != null)
                            {
                                this.btnCompress.Visibility = Visibility.Visible;
                                this.btnCompress.SetValue(GroupTask.GetGroupProperty(this.btnCompress.Model), null);
                            }
                            break;
                        case "AFC":
                            if (this.btnAFC != null)
                            {
                                this.btnAFC.Visibility = Visibility.Visible;
                                this.btnAFC.SetValue(GroupTask.GetGroupProperty(this.btnAFC.Model), null);
                            }
                            break;
                        case "Limiter":
                            if (this.btnLimit != null)
                            {
                                this.btnLimit.Visibility = Visibility.Visible;
                                this.btnLimit.SetValue(GroupTask.GetGroupProperty(this.btnLimit.Model), null);
                            }
                            break;
                        // All four EQ parameter names reveal the one btnEQ and reset its caption
                        // to "EQ".
                        case "EQ1":
                            if (this.btnEQ != null)
                            {
                                this.btnEQ.Visibility = Visibility.Visible;
                                this.btnEQ.Text.Text = "EQ";
                                this.btnEQ.SetValue(GroupTask.GetGroupProperty(this.btnEQ.Model), null);
                            }
                            break;
                        case "EQ2":
                            if (this.btnEQ != null)
                            {
                                this.btnEQ.Visibility = Visibility.Visible;
                                this.btnEQ.Text.Text = "EQ";
                                this.btnEQ.SetValue(GroupTask.GetGroupProperty(this.btnEQ.Model), null);
                            }
                            break;
                        case "EQ3(Gain)":
                            if (this.btnEQ != null)
                            {
                                this.btnEQ.Visibility = Visibility.Visible;
                                this.btnEQ.Text.Text = "EQ";
                                this.btnEQ.SetValue(GroupTask.GetGroupProperty(this.btnEQ.Model), null);
                            }
                            break;
                        case "EQ3(Gain)'":
                            if (this.btnEQ != null)
                            {
                                this.btnEQ.Visibility = Visibility.Visible;
                                this.btnEQ.Text.Text = "EQ";
                                this.btnEQ.SetValue(GroupTask.GetGroupProperty(this.btnEQ.Model), null);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion

        #region 本机USBdevice输入通道音量发生变化
        private void UsbDevice_MuteChanged(object sender, WpfApp.Operation.MuteEventArgs e)
        {

        }
        #endregion
        #region 本机USBdevice输入通道音量发生变化
        private void UsbDevice_VolumeChanged(object sender, WpfApp.Operation.VolumeEventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// Enqueues one gain task for AutoPri per entry in names, so three per call, each carrying
        /// the current slider value.
        /// </summary>
        private void UpdateVirGain()
        {
            string[] names = new string[]{
                        DevOperate.ManuParamName.InputAudioGain+"'",
                        DevOperate.ManuParamName.OutputAudioGain,
                        DevOperate.ManuParamName.InputAudioGain
                    };
            foreach (var item in names)
            {
                // Input and virtual strips take this branch for the two input names; the output
                // name, and every name on any other strip type, goes to the else branch.
                if ((this.ChannelType == "Input" || this.ChannelType == "Virtual") && item != DevOperate.ManuParamName.OutputAudioGain)
                {
                    lock (((ICollection)DevOperate.DevTaskInfoQueue.FloVcaMap[this.AutoPri]))
                    {
                        DevOperate.DevTaskMess dtm1 = new DevOperate.DevTaskMess();
                        // Navi is InAudioGainCHAN followed by a space, then "LR" for 单声道 and 立体声
                        // or nothing for the other modes.
                        string per = this.InputType == "单声道" || this.InputType == "立体声" ? "LR" : "";
                        dtm1.Par = new DevOperate.GainPar() { Gain = sliderGain.Value, Navi = DevOperate.ManuParamName.InAudioGainCHAN + ' ' + per, Id = (int)this.AutoPri }.ToPar();
                        // The NN task type, no check and a zero re-count are set the same way in
                        // both branches.
                        dtm1.Task = DevOperate.TaskType.NN;
                        dtm1.NeedCheck = false;
                        dtm1.NeedReCount = 0;
                        GlobalVar.DevTaskInfoQueue.FloVcaMap[this.AutoPri].Enqueue(dtm1);
                        lock (DevOperate.DevTaskInfoQueue.FloVcaMap)
                        {
                            if (!DevOperate.DevTaskInfoQueue.FloVcaMap.ContainsKey(this.AutoPri))
                            {
                                DevOperate.DevTaskInfoQueue.FloVcaMap.Add(this.AutoPri, new Stack<DevOperate.DevTaskMess>());
                            }
                        }
                    }
                }
                else
                {
                    lock (((ICollection)DevOperate.DevTaskInfoQueue.FloVcaMap[this.AutoPri]))
                    {

                        DevOperate.DevTaskMess dtm1 = new DevOperate.DevTaskMess();
                        // Here Navi is InAudioGainCHAN with no separator and no suffix.
                        dtm1.Par = new DevOperate.GainPar() { Gain = sliderGain.Value, Navi = DevOperate.ManuParamName.InAudioGainCHAN, Id = (int)this.AutoPri }.ToPar();
                        dtm1.Task = DevOperate.TaskType.NN;
                        dtm1.NeedCheck = false;
                        dtm1.NeedReCount = 0;
                        GlobalVar.DevTaskInfoQueue.FloVcaMap[this.AutoPri].Enqueue(dtm1);
                        lock (DevOperate.DevTaskInfoQueue.FloVcaMap)
                        {
                            if (!DevOperate.DevTaskInfoQueue.FloVcaMap.ContainsKey(this.AutoPri))
                            {
                                DevOperate.DevTaskInfoQueue.FloVcaMap.Add(this.AutoPri, new Stack<DevOperate.DevTaskMess>());
                            }
                        }
                    }
                }
            }
        }
        #region 是否被锁定
        /// <summary>
        /// Returns whether the slider of the first selected control that is virtual and is not this
        /// one is being edited, or false when there is none.
        /// </summary>
        private bool GetIsLock()
        {
            if (_selectedGainControl != null && _selectedGainControl.Values != null)
            {
                foreach (GainControl gc in _selectedGainControl.Values)
                {
                    //对话框存在对象被锁定，返回锁定值
                    if (gc != this && gc.isVirtualChannel)
                        return gc.sliderGain.IsEditing;
                }
                return false;
            }
            return false;
        }
        #endregion
        #region 属性被修改
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }
        #endregion
        #region 选择层被选中的处理事件
        private void gainControl_Click(object sender, RoutedEventArgs e)
        {
            // Clicking the strip selects it under its own ChannelType, so a "Virtual" strip is
            // stored under a "Virtual" key and announced through OutChannelChanged.
            SetSelectedGainControl(this.ChannelType, this);
        }
        #endregion
        #region 当增益输入框中文本被修改时
        private void tbxGain_TextInput(object sender, TextCompositionEventArgs e)
        {
            //判断文本框文本是否为数字
            bool notDigit = true;
            int digit;
            // Input is let through only when the typed text parses to a whole number from 0 to 9:
            // "5" passes, while "12", "-3", "." and letters are marked handled and dropped.
            if (int.TryParse(e.Text, out digit))
            {
                for (int i = 0; i <= 9; i++)
                {
                    if (i == digit)
                    {
                        notDigit = false;
                        break;
                    }
                }
            }
            //如果文本不是数字，则取消输入（不允许非数字输入）
            if (notDigit)
            {
                e.Handled = true;
            }
        }
        private void tbxGain_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies the text to the slider only when it parses as a double; otherwise the
            // key does nothing and the text stays as typed.
            if (e.Key == Key.Enter)
            {
                double gain;
                if (!double.TryParse(tbxGain.Text, out gain))
                    return;
                bool wasVirtual = this.isVirtualChannel;
                this.isVirtualChannel = false;//防止sliderVal再次改变_tbxGain.Text的值
                sliderGain.Value = gain;
                // Ends with isVirtualChannel as it was before the key press.
                this.isVirtualChannel = wasVirtual;

            }
        }
        #endregion
        #region 将传入组设置为空
        public static void RemoveFromGroup(string chanType, string chan)
        {
            // Passes null as the third argument to SelectableButton.RemoveFromSelectedGroup for
            // this channel type and channel.
            SelectableButton.RemoveFromSelectedGroup(chanType, chan, null);
        }
        
        private void groupClick(object sender, RoutedEventArgs e)
        {
            // The rule combines this strip's ChannelType with the Name of the clicked button.
            string rule = SelectableButton.CreateRule(this.ChannelType, (sender as SelectableButton).Name);

            // With no registered strips, the button keeps whatever state its own click handling
            // gave it.
            if (_gainControlMap.Values.Count == 0)
            {
                return;
            }

            //判断是否超过一路属性组的个数限制
            if (SelectableButton.IsBeyondMaximum(rule))
            {
                // Over the per-group limit, the click is undone by deselecting the button; an
                // invalid combination below is undone the same way.
                (sender as SelectableButton).IsSelected = false;
                return;
            }
            if (SelectableButton.IsInvalidComb(rule))
            {
                (sender as SelectableButton).IsSelected = false;
                return;
            }

            // Input and virtual strips use the device key, and outputs use the key with "-O"
            // appended, so "K" becomes "K-O".
            string key = this.ChannelType == "Input" || this.ChannelType == "Virtual" ? GlobalVar.CurDevice.Key : GlobalVar.CurDevice.Key + "-O";
            SelectableButton.SelectTask(rule, key);
        }
        #endregion

        #region 更新增益
        /// <summary>
        /// Sends one gain command per user parameter whose name ends with this strip's InputType,
        /// in address order and skipping "电平2"; every command carries the current slider value.
        /// </summary>
        public void UpdateGain(DevOperate.DevMess dm)
        {
            // Holds the lock on the static Pdlst for the whole scan.
            lock (DevOperate.DevMess.Pdlst)
            {
                if (DevOperate.DevMess.Pdlst.Find((d) => d.Name.EndsWith(this.InputType) && d.IsUser) != null)
                {
                    DevOperate.Param[] dpb = DevOperate.DevMess.Pdlst.FindAll((d) => d.Name.EndsWith(this.InputType) && d.IsUser).OrderBy((d) => d.Addr).ToArray();

                    DevOperate.Param[] dpbs = dpb.Where((p => { return p.Name != "电平2"; })).ToArray();
                    List<byte> byt = new List<byte>();
                    int di = 0;
                    foreach (DevOperate.Param p in dpbs)
                    {
                        // For "电平1" the bit rule named "01" or "10" is read first; byt is passed
                        // by ref to every read, so each read sees whatever the earlier ones left
                        // in it.
                        if (p.Name == "电平1")
                        {
                            DevOperate.BitcRodeRules r = p.Rules.Find((k) => k.RuleName == "01" || k.RuleName == "10");
                            di = DevOperate.BitOperation.ReadBoolMess(r, ref byt);
                        }
                        {
                            string mess = DevOperate.BitOperation.ReadMess(p, ref byt);
                            StackItem si = new StackItem();
                            si.Send = mess;
                            StackItem copy = si.ShallowCopy() as StackItem;

                            // Any "LR" in the encoded string becomes "0" before it is handed to
                            // GroupTask.SetGainCommond.
                            copy.Send = copy.Send.Replace("LR", "0");
                            GroupTask.SetGainCommond(this, copy, sliderGain.Value);
                        }
                    };
                }
            }
        }
        #endregion
        #region 更新按钮
        /// <summary>
        /// Uses the same parameter selection as UpdateGain but without skipping "电平2", and passes
        /// each value to SelectableButton.OpenOrSelect to set the group buttons.
        /// </summary>
        public void UpdateButton(DevOperate.DevMess dm)
        {
            lock (dm)
            {
                if (DevOperate.DevMess.Pdlst.Find((d) => d.Name.EndsWith(this.InputType) && d.IsUser) != null)
                {
                    DevOperate.Param[] dpb = DevOperate.DevMess.Pdlst.FindAll((d) => d.Name.EndsWith(this.InputType) && d.IsUser).OrderBy((d) => d.Addr).ToArray();
                    List<byte> byt = new List<byte>();
                    foreach (DevOperate.Param d in dpb)
                    {
                        string mess = DevOperate.BitOperation.ReadMess(d, ref byt);
                        // Parameters with more than one rule are re-encoded through WriteBoolMess
                        // with null; an empty result means there is nothing to apply, and that
                        // parameter is skipped.
                        if (d.Rules.Count > 1)
                        {
                            mess = DevOperate.BitOperation.WriteBoolMess(d, null, ref mess);
                            if (mess == "")
                                continue;
                        }

                        StackItem si = new StackItem();
                        si.Send = mess;
                        StackItem copy = si.ShallowCopy() as StackItem;

                        SelectableButton.OpenOrSelect(copy.Send, _groupButtonMap);
                    };
                }
            }
        }
        #endregion
        #region 刷新增益和按钮
        /// <summary>
        /// Combines both updates without taking a lock: it sets group button states for "衰减|音量"
        /// parameters with two rules, then updates the slider from each parameter's decoded gain.
        /// </summary>
        public void UpdateGainAndBtn(DevOperate.DevMess dm)
        {
            {
                if (DevOperate.DevMess.Pdlst.Find((d) => d.Name.EndsWith(this.InputType) && d.IsUser) != null)
                {
                    DevOperate.Param[] dpb = DevOperate.DevMess.Pdlst.FindAll((d) => d.Name.EndsWith(this.InputType) && d.IsUser).OrderBy((d) => d.Addr).ToArray();

                    DevOperate.Param[] dpbs = dpb.Where((p => { return p.Name != "电平2"; })).ToArray();
                    List<byte> byt = new List<byte>();
                    int di = 0;
                    foreach (DevOperate.Param p in dpbs)
                    {
                        if (p.Name == "电平1")
                        {
                            DevOperate.BitcRodeRules r = p.Rules.Find((k) => k.RuleName == "01" || k.RuleName == "10");
                            di = DevOperate.BitOperation.ReadBoolMess(r, ref byt);
                        }
                        string mess = DevOperate.BitOperation.ReadMess(p, ref byt);

                        if (p.Help == "衰减|音量" && p.Rules.Count == 2)
                        {
                            mess = DevOperate.BitOperation.WriteBoolMess(p, null, ref mess);
                            // DefaVal is taken in reverse order, from a copy, so the shared Param's
                            // own array stays as it is from call to call.
                            byte[] defaVal = (byte[])p.DefaVal.Clone();
                            Array.Reverse(defaVal);
                            string defaultMess = DevOperate.BitOperation.WriteBoolMess(p, defaVal, ref mess);

                            // For "传输Gain控制", the slider's parent is shown only when the encoded
                            // default equals that exact string, and it is collapsed otherwise.
                            if(p.Name== "传输Gain控制")
                            {
                                if (defaultMess != "0x100000001")
                                    (this.sliderGain.Parent as FrameworkElement).Visibility = Visibility.Collapsed;
                                else
                                    (this.sliderGain.Parent as FrameworkElement).Visibility = Visibility.Visible;
                            }
                            // CSysMess.SetGroupButtonStatus receives the encoded default and the
                            // current value together with this strip's group map.
                            CSysMess.SetGroupButtonStatus(defaultMess, mess, this._groupButtonMap);
                        }

                        StackItem si = new StackItem();
                        si.Send = mess;
                        StackItem copy = si.ShallowCopy() as StackItem;

                        copy.Send = copy.Send.Replace("LR", "0");

                        // The gain is parsed from the string after "LR" is replaced;
                        // UpdateGainValue runs only when it differs from the slider, so an equal
                        // value causes no call.
                        double vol = GroupTask.GetGain(copy);
                        if (this.sliderGain.Value != vol)
                        {
                            this.UpdateGainValue(vol);
                        }
                    };
                }
            }
        }
        #endregion
        #region 当增益框获得焦点时
        private void tbxGain_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clearing the flag while the box has focus makes IsEditing return false during
            // typing; LostFocus gives back the value it held before.
            wasVirtualChannel = this.isVirtualChannel;
            this.isVirtualChannel = false;
        }
        #endregion
        #region 当增益框失去焦点时
        private void tbxGain_LostFocus(object sender, RoutedEventArgs e)
        {
            this.isVirtualChannel = wasVirtualChannel;
        }
        #endregion

        #region 限制
        private void btnLimit_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region 压缩
        private void btnCompress_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region 自动电平控制
        private void btnAFC_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region N.G门
        private void btnNG_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region 延时
        private void btnDelay_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region 输入相位
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region EQ
        private void btnEQ_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region 输入静音
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 发送音频增益值及流化值命令
        /// <summary>
        /// Encodes one gain value for a channel and puts it first in that channel's task
        /// collection: the parameter is chosen by name, the stored per-channel gain is combined
        /// with val, and the result is recorded in GainNowQueue and HaveGain.
        /// </summary>
        public static void UpdateGainValue(DevOperate.DevRelatedInfo related, DevOperate.DevMess dm, string channel, string channelType, string param, byte val)
        {
            DevOperate.Param p = null;
            // Input and virtual channel types look up positions in related.Input; all others use
            // related.Output.
            string[] channels = (channelType == "Input" || channelType == "Virtual") ? related.Input : related.Output;
            // A primed variant (param followed by an apostrophe) takes priority: outputs and the
            // last input use it directly, and the other inputs pick between the plain and primed
            // names by comparing the next list entry with the channel.
            if (dm.Params.Find((d) => d.Name == param + '\'') != null)
            {
                string primedName = param + "'";
                if (channelType == "Output")
                    p = dm.Params.Find((d) => d.Name == primedName);
                else
                {
                    if (channel != channels[channels.Length - 1])
                    {
                        int index = Array.IndexOf(channels, channel);

                        if (channels[index + 1] == channel)
                            p = dm.Params.Find((d) => d.Name == param);
                        else
                            p = dm.Params.Find((d) => d.Name == primedName);

                    }
                    else
                        p = dm.Params.Find((d) => d.Name == primedName);
                }
            }
            else
            {
                // Without a primed variant, the plain name is used for every channel type.
                p = dm.Params.Find((d) => d.Name == param);
            }

            // volP is fixed at 100, so the scaling below leaves the stored gain as it is (a stored
            // 200 gives 200 × 100 / 100 = 200), and byte 1 of DefaVal is set to 100.
            int volP = 100;
            p.DefaVal[1] = (byte)volP;

            int gainP = Convert.ToInt32(GroupTask.SendMess.Global[channel] * volP / 100);
            GroupTask.SendMess.Global[channel] = gainP;

            // val is shifted into the second byte and XORed with the gain: gain 0x50 and val 3
            // give 0x0300 ^ 0x0050 = 0x0350, while any gain bits at bit 8 or above combine with
            // val.
            int val16 = (int)val << 8;
            int value = gainP ^ val16;
            string mess = DevOperate.BitOperation.WriteMess(p, value);

            // Every call queues the encoded string on GainNowQueue, including the call that only
            // creates the per-channel collection below.
            GroupTask.GainNowQueue.Enqueue(mess);

            // The per-channel key comes from InputChanMap for the current language; the first call
            // for a channel only creates its empty Stack and queues no task.
            lock (DevOperate.DevTaskInfoQueue.FloVcaMap)
            {
                if (!DevOperate.DevTaskInfoQueue.FloVcaMap.ContainsKey(GlobalVar.InputChanMap[GlobalVar.CSysMess.CSW.Language][channel]))
                {
                    DevOperate.DevTaskInfoQueue.FloVcaMap.Add(GlobalVar.InputChanMap[GlobalVar.CSysMess.CSW.Language][channel], new Stack<DevOperate.DevTaskMess>());
                }
                else
                {
                    lock (((ICollection)DevOperate.DevTaskInfoQueue.FloVcaMap[GlobalVar.InputChanMap[GlobalVar.CSysMess.CSW.Language][channel]]))
                    {
                        lock ((DevOperate.DevTaskInfoQueue.FloVcaMap))
                        {
                            DevOperate.DevTaskMess dtm = new DevOperate.DevTaskMess();
                            lock (dtm)
                            {
                                dtm.Par.Add(mess);
                                dtm.Task = DevOperate.TaskType.NN;
                                dtm.NeedCheck = false;
                                dtm.NeedReCount = 0;
                                lock (CSysMess.HaveGain)
                                {
                                    // The encoded string is added to CSysMess.HaveGain with the
                                    // value 0 before the task collection is rebuilt.
                                    CSysMess.HaveGain.Add(mess, 0);
                                    Queue<DevOperate.DevTaskMess> kept = new Queue<DevOperate.DevTaskMess>();
                                    lock (DevOperate.DevTaskInfoQueue.FloVcaMap[GlobalVar.InputChanMap[GlobalVar.CSysMess.CSW.Language][channel]])
                                    {
                                        foreach (var d in DevOperate.DevTaskInfoQueue.FloVcaMap[GlobalVar.InputChanMap[GlobalVar.CSysMess.CSW.Language][channel]])
                                        {
                                            // The rebuild keeps tasks whose type is neither NN nor
                                            // II, clears the collection, adds the new task first
                                            // and re-adds the kept ones after it; for example NN
                                            // a, X b, II c, Y d becomes the new task plus b and d,
                                            // so older NN and II tasks are dropped.
                                            if (d.Task != DevOperate.TaskType.NN && d.Task != DevOperate.TaskType.II)
                                                kept.Enqueue(d);
                                        }
                                        DevOperate.DevTaskInfoQueue.FloVcaMap[GlobalVar.InputChanMap[GlobalVar.CSysMess.CSW.Language][channel]].Clear();
                                        GlobalVar.DevTaskInfoQueue.FloVcaMap[GlobalVar.InputChanMap[GlobalVar.CSysMess.CSW.Language][channel]].Enqueue(dtm);
                                        while (kept.Count != 0)
                                        {
                                            GlobalVar.DevTaskInfoQueue.FloVcaMap[GlobalVar.InputChanMap[GlobalVar.CSysMess.CSW.Language][channel]].Enqueue(kept.Dequeue());
                                        }
                                    };
                                };
                            };
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Looks the channel up in GlobalVar.GainControlMap and returns without sending anything
        /// when it is absent; otherwise it uses that control's CurRel and CurMess, which are the
        /// global current relations and device.
        /// </summary>
        public static void UpdateGainValue(string channel, string channelType, string param, byte val)
        {
            GainControl gc;
            if (GlobalVar.GainControlMap.Keys.Contains(channel))
            {
                gc = GlobalVar.GainControlMap[channel];
            }
            else
                return;
            UpdateGainValue(gc.CurRel, gc.CurMess, channel, channelType, param, val);

        }
        #endregion
        #region 增益框预览键
        private void tbxGain_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Left, Right and Space are marked handled before the text box sees them, so the
            // arrows do not move the caret and no space is typed.
            switch (e.Key)
            {
                case Key.Left:
                    e.Handled = true;
                    break;
                case Key.Right:
                    e.Handled = true;
                    break;
                case Key.Space:
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region 增益条获得焦点
        private void sliderGain_GotFocus(object sender, RoutedEventArgs e)
        {
            // The source border widens from 12 to 16 while the slider has focus, and LostFocus
            // sets it back to 12.
            if (this.borderInputSource != null)
                this.borderInputSource.Width = 16;
        }
        #endregion 增益条得到焦点
        #region 增益条失去焦点
        private void sliderGain_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.borderInputSource != null)
                this.borderInputSource.Width = 12;
        }
        #endregion 增益条失去焦点

        #region 参试窗口
        private void btnExtend_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region 当鼠标进入时，拨动开关消失
        private void gainControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // The thumb is hidden while the pointer is over the strip, and MouseLeave shows it
            // again.
            this.sliderGain.ThumbButtonVisibility = Visibility.Hidden;
        }
        #endregion
        #region 当鼠标离开时，拨钮重新出现
        private void gainControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.sliderGain.ThumbButtonVisibility = Visibility.Visible;
        }
        #endregion

        /// <summary>Shows the gain the device has (dB) on the slider.</summary>
        public void UpdateGainValue(double vol)
        {
            this.sliderGain.Value = vol;
        }

        private void gainControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The font size follows the level text height at 0.2323 of it, so 30 gives about 6.97,
            // and the meter is redrawn in the same step; layouts where the text has no height yet
            // are skipped.
            if (this.textLevel != null && this.textLevel.ActualHeight > 0)
            {
                this.textLevel.FontSize = this.textLevel.ActualHeight * 0.2323;
                DrawVU();
            }

        }

        // input page (FrmALInput)
        /// <summary>Shows the channel's detection threshold (slider), which can be changed while the input is neither digital nor bypassed.</summary>
        public void ResetAlSlider(uint mode, uint vBypass)
        {
            slider.IsEnabled = mode != (uint)DevOperate.EIN_MODE.DIGITAL && vBypass == 0;
            slider.Value = CurMess.GetInt(Channel, "_InAna.DGExp_Threold");
        }

        /// <summary>Shows the channel's digital gain (slider_dig, txt_dig) as the device keeps it.</summary>
        public void ResetDgSlider()
        {
            slider_dig.Value = CurMess.GetInt(Channel, "_InDsp.Digital");
            txt_dig.IsModified = false;
        }

        /// <summary>A slider of the channel changed: its parameter (named by its Tag) is written when the device has another value.</summary>
        private void InputParam_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurRel != null)
                CurRel[DevOperate.DevMess.ChanKey(Channel, (string)((FrameworkElement)sender).Tag)] = (uint)e.NewValue;
        }

        /// <summary>A switch of the channel was clicked: its parameter (named by its Tag) is written, 1 for on.</summary>
        private void InputParam_Click(object sender, RoutedEventArgs e)
        {
            if (CurRel != null)
                CurRel[DevOperate.DevMess.ChanKey(Channel, (string)((FrameworkElement)sender).Tag)] = ((CheckBox)sender).IsChecked == true ? 1u : 0u;
        }
    }
}
