/*
 * Output-channel page with eight channel controls (CH0–CH7), a main gain control, a global output
 * slider and shared mute and phase buttons for CH6/CH7; the command switches also accept an XLR
 * channel name. Per-channel slider moves are not sent directly. Each move pushes an up or down
 * step onto a stack in dicStack, keyed by the channel's command code, and pushes the same step
 * onto dicRelStack for every channel linked to it. A one-shot System.Timers.Timer, started by the
 * first move, later drains both stacks on a worker thread and turns each queued command into a Set
 * call, with 50 ms between calls. Mute, phase and the global slider skip the queue and call Set at
 * once, and OnDeviceChanged must have run first to create the timer and load the link groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevOperate;
using WpfApp.Control;
using WpfApp.Operation;
using WpfApp.Tools;
using System.Timers;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmOutput.xaml 的交互逻辑
    /// </summary>
    public partial class FrmOutput : FrmBase
    {
        /// <summary>
        /// Read-only accessors over the underscore-prefixed fields; the methods below always reach
        /// the controls through these names.
        /// </summary>
        private MyChannelControl gain0
        {
            get
            {
                return _gain0;
            }
        }
        private MyChannelControl gain1
        {
            get { return _gain1; }
        }
        private MyChannelControl gain2
        {
            get { return _gain2; }
        }
        private MyChannelControl gain3
        {
            get { return _gain3; }
        }
        private MyChannelControl gain4
        {
            get { return _gain4; }
        }
        private MyChannelControl gain5
        {
            get { return _gain5; }
        }
        private MyChannelControl gain6
        {
            get { return _gain6; }
        }
        private MyChannelControl gain7
        {
            get { return _gain7; }
        }

        private MainGainControl mainGain
        {
            get
            {
                return _mainGain;
            }
        }
        private NewSlider slOutGain
        {
            get { return _slOutGain; }
        }

        private MyGrid myGrid
        {
            get { return _myGrid;}
        }

        private Grid grdMain
        {
            get{ return _grdMain; }
        }

        private System.Windows.Shapes.Path pathDante
        {
            get
            {
                return _pathDante;
            }
        }

        private Control.SelectableButton btnMute
        {
            get
            {
                return _btnMute;
            }
        }

        private Control.SelectableButton btnPhase
        {
            get
            {
                return _btnPhase;
            }
        }

        /// <summary>
        /// Fixed map from the default channel keys to the eight controls. ResetSlider walks it by
        /// position, pairing the n-th entry with the n-th device channel name. XLR has no entry, so
        /// no control is reset or renamed for it here.
        /// </summary>
        private Dictionary<string, MyChannelControl> chanMap;
        private NAudioDevice usbDevice;
        /// <summary>
        /// Dante通道个数
        /// </summary>
        private int danteNum;
        /// <summary>
        /// Static, so every FrmOutput instance shares this list and the dictionary below.
        /// </summary>
        public static List<string> danteChannel = new List<string>();
        public static Dictionary<uint, string> InputSourceNames = new Dictionary<uint, string>();
        /// <summary>
        /// GainMaxvalue is loaded from Consts.MaxGainValue on each device connect.
        /// </summary>
        private double GainMaxvalue;
        private double GainMinvalue;
        private double GainStep;
        /// <summary>
        /// Link groups as the device last reported them, one entry per group (its channels joined
        /// with ','), read again as each answer is parsed. GetLinkInfo finds the group that names a
        /// channel. The array stays null until OnDeviceChanged has run.
        /// </summary>
        private string[] linkChans;
        /// <summary>
        /// Pending gain steps keyed by the moved channel's command code ("0x04" for CH0 through
        /// "0x34" for XLR). The Stack is non-generic and holds Param objects, with the newest step
        /// on top.
        /// </summary>
        Dictionary<string, Stack> dicStack = new Dictionary<string, Stack>();
        /// <summary>
        /// Mirrored steps keyed by the name of the linked channel that should receive them. This
        /// stack is drained after dicStack.
        /// </summary>
        Dictionary<string, Stack> dicRelStack = new Dictionary<string, Stack>();
        /// <summary>
        /// Built anew on every connect with AutoReset false, so each start yields a single Elapsed.
        /// It is null before the first connect.
        /// </summary>
        private System.Timers.Timer updateTimer;
        public FrmOutput()
        {
            InitializeComponent();
            // The keys are the exact names that the switches in SliderValueChanged, MuteClick and
            // PhaseClick recognise.
            chanMap = new Dictionary<string, MyChannelControl>()
            {
                { "CH0",this.gain0 },
                { "CH1",this.gain1 },
                { "CH2",this.gain2 },
                { "CH3",this.gain3 },
                { "CH4",this.gain4 },
                { "CH5",this.gain5 },
                { "CH6",this.gain6 },
                { "CH7",this.gain7 },
            };
            this.IsVisibleChanged += FrmOutput_IsVisibleChanged;

            //增益粒度
            GainStep = 0.5;


        }

        #region Public

        /// <summary>
        /// Applies the given channel names to the sliders, then updates mute visibility for the
        /// current device type.
        /// </summary>
        public void ResetGain(string[] channels)
        {
            ResetSlider(channels);
            ResetButton();
        }
        public void ResetButton()
        {
            // Call is the fallback type. If CurDevRel is null or the cast of its Type throws, the
            // empty catch keeps Call, and the mute controls end up hidden.
            DeviceType type = DeviceType.Call;
            try
            {
                type = (DeviceType)CurDevRel.Type;
            }
            catch { }

            // Only Amp and Transmit devices show the CH6/CH7 mute toggles and the shared btnMute,
            // whose handler toggles exactly those two channels.
            if (type == DeviceType.Amp || type == DeviceType.Transmit)
            {
                gain6.MuteVisibility = Visibility.Visible;
                btnMute.Visibility = Visibility.Visible;
                gain7.MuteVisibility = Visibility.Visible;
            }
            else
            {
                gain6.MuteVisibility = Visibility.Collapsed;
                btnMute.Visibility = Visibility.Collapsed;
                gain7.MuteVisibility = Visibility.Collapsed;
            }
        }
        public void ResetGain()
        {
            // Uses chanMap's own keys as names, so ChannelName becomes "CH0".."CH7", which every
            // channel switch recognises.
            ResetSlider(chanMap.Keys.ToArray());
            ResetButton();
        }
        public void ResetMainGain()
        {
            mainGain.UpdataSliderValue();
        }

        #endregion

        #region Private Methods

        private void UpdateVirGain()
        {
            if (usbDevice.Connection)
                SetOutGain();
        }

        #endregion
        #region Event Handlers



        private void UsbDevice_VolumeChanged(object sender, VolumeEventArgs e)
        {
        }

        /// <summary>
        /// Acts only when the event is for this page's device (guid equals ParentForm.Guid), the
        /// client reports a connection and the relation has a non-empty SKU. Every other call
        /// returns without touching the controls.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            if (rel != null && ParentForm != null && guid == ParentForm.Guid)
            {
                if (mess.GetClientState())
                {
                    if (string.IsNullOrEmpty(rel.SKU))
                    {
                        return;
                    }

                    #region Dante

                    // Both this line and every branch of the SKU switch below collapse pathDante,
                    // so it stays hidden whatever the SKU.
                    pathDante.Visibility = Visibility.Collapsed;

                    Updatedata();

                    switch (rel.SKU)
                    {

                        case "":
                            break;


                        default:
                            pathDante.Visibility = Visibility.Collapsed;
                            break;

                    }


                    #endregion

                    #region 通道增益相关设置

                    GainMaxvalue = Consts.MaxGainValue;
                    // the main level works in the page's gain range, on this device
                    mainGain.min = GainMinvalue;
                    mainGain.max = GainMaxvalue;
                    mainGain.CurDevRel = rel;

                    // ResetGain() first names the controls CH0..CH7. The stacks are then cleared
                    // so steps queued for a previous device are never sent after this connect.
                    ResetGain();
                    // The strips show the mute, phase and gain the page last gave their channels;
                    // shown before the stacks are cleared, so the gain shown queues no step.
                    foreach (MyChannelControl cgc in chanMap.Values)
                    {
                        byte v;
                        cgc.MuteSelect = mess.SoftMute.TryGetValue(cgc.ChannelName, out v) && v == 1;
                        cgc.PhaseSelect = mess.Phase.TryGetValue(cgc.ChannelName, out v) && v == 1;
                        if (mess.Gain.TryGetValue(cgc.ChannelName, out v))
                            cgc.Gain = (sbyte)v;
                    }
                    lock (dicStack)
                    {
                        dicStack.Clear();
                        dicRelStack.Clear();
                    }
                    // The link groups come from CurDevRel (ParentForm.CurRelation) and its
                    // ChannelSum, not from the rel argument.
                    linkChans = mess.GetLinkInfo(CurDevRel.ChannelSum);

                    // With AutoReset false, each time Enabled is set to true a single Elapsed
                    // follows after Consts.UpdateTimeInterval milliseconds, so slider moves made
                    // in that window form one batch.
                    updateTimer = new System.Timers.Timer(Consts.UpdateTimeInterval);
                    updateTimer.AutoReset = false;
                    updateTimer.Elapsed += UpdateTimer_Elapsed;
                    // These nine codes are the same nine keys that SliderValueChanged uses for
                    // dicStack, and each is passed the same second argument.
                    Access(0x04, "212");
                    Access(0x0c, "212");
                    Access(0x10, "212");
                    Access(0x20, "212");
                    Access(0x24, "212");
                    Access(0x28, "212");
                    Access(0x2c, "212");
                    Access(0x30, "212");
                    Access(0x34, "212");

                    // Renames the sliders with the device's channel names. From here on the
                    // slider, mute and phase switches act only for controls whose new name is one
                    // of their case labels.
                    ResetGain(rel.ChannelSum);
                    // Rebuilds the channel titles after the reset.
                    OnOutChannelChanged();
                    return;
                    #endregion
                }
            }
        }
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            // Filters to this page's device and switches on FlashState. Only SectNum with a null
            // relation returns early, and no branch changes page state.
            if (ParentForm != null && guid == ParentForm.Guid)
            {
                // A page opened before the device answered sets itself up once the device is there.
                if (updateTimer == null)
                    OnDeviceChanged(guid, rel, mess);
                // The link groups are read as their answers are parsed.
                linkChans = mess.GetLinkInfo(rel.ChannelSum);
                switch (mess.FlashState)
                {
                    case FlashOperation.Unknown:
                        break;
                    case FlashOperation.SectNum:
                        if (rel == null)
                            return;
                        break;
                    case FlashOperation.WriteFlashSect:
                    case FlashOperation.WriteFlashPage:
                        break;
                    case FlashOperation.ReadFlashSect:
                    case FlashOperation.ReadFlashPage:
                        break;
                    case FlashOperation.CheckFlashSect:
                        break;
                    case FlashOperation.EraseFlash:
                        break;
                    case FlashOperation.Update:
                        break;
                    case FlashOperation.Settings:
                        break;
                    case FlashOperation.Setting_RecoverFactory:
                        break;
                    case FlashOperation.Setting_Save:
                        break;
                    default:
                        break;
                }
            }

        }

        protected override void OnOutChannelChanged()
        {
            // Each title is the Consts.OutChannel prefix followed by that channel's suffix
            // constant. The prefix is read on every call.
            string channam = Consts.OutChannel;
            gain0.MyTitle = channam + Consts.OutChannel0;
            gain1.MyTitle = channam + Consts.OutChannel1;
            gain2.MyTitle = channam + Consts.OutChannel2;
            gain3.MyTitle = channam + Consts.OutChannel3;
            gain4.MyTitle = channam + Consts.OutChannel4;
            gain5.MyTitle = channam + Consts.OutChannel5;
            gain6.MyTitle = channam + Consts.OutChannel6;
            gain7.MyTitle = channam + Consts.OutChannel7;
        }

        /// <summary>
        /// Runs on a thread-pool thread because the timer has no synchronizing object, so the 50 ms
        /// sleeps do not block the UI. It fully drains dicStack, then dicRelStack, before it
        /// returns; a later Elapsed waits for it (one drain at a time), and the stacks are taken
        /// under their lock (dicStack's), as the UI thread takes them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (dicStack == null)
            {
                return;
            }
            while (dicStack.Count > 0)
            {
                // Pop returns the newest step first. For example, Params built with "004", "004",
                // "005" in that order come off as "005", "004", "004".
                Param param = PopStep(dicStack);
                // a device change may have cleared the stacks since the loop's test
                if (param == null)
                    break;
                // The checks below map each queued command code to the code passed to Set,
                // together with the Param's Mess. A Param whose Cmd matches none of them is
                // dropped after the 50 ms wait.
                if (param.Cmd == "0x0c")
                {
                    Set("0x0f", param.Mess);
                }
                if (param.Cmd == "0x10")
                {
                    Set("0x013", param.Mess);
                }
                if (param.Cmd == "0x04")
                {
                    Set("0x0a", param.Mess);
                }
                if (param.Cmd == "0x20")
                {
                    Set("0x21", param.Mess);
                }
                if (param.Cmd == "0x24")
                {
                    Set("0x25", param.Mess);
                }
                if (param.Cmd == "0x28")
                {
                    Set("0x29", param.Mess);
                }
                if (param.Cmd == "0x2c")
                {
                    Set("0x2d", param.Mess);
                }
                if (param.Cmd == "0x30")
                {
                    Set("0x31", param.Mess);
                }
                if (param.Cmd == "0x34")
                {
                    Set("0x35", param.Mess);
                }
                // Spaces successive Set calls 50 ms apart, so a batch of n steps takes roughly n ×
                // 50 ms to send.
                Thread.Sleep(50);
            }
            while (dicRelStack.Count > 0)
            {
                // Mirrored steps go out only after every primary step, using the same code mapping
                // and spacing.
                Param param = PopStep(dicRelStack);
                if (param == null)
                    break;
                if (param.Cmd == "0x0c")
                {
                    Set("0x0f", param.Mess);
                }
                if (param.Cmd == "0x10")
                {
                    Set("0x013", param.Mess);
                }
                if (param.Cmd == "0x04")
                {
                    Set("0x0a", param.Mess);
                }
                if (param.Cmd == "0x20")
                {
                    Set("0x21", param.Mess);
                }
                if (param.Cmd == "0x24")
                {
                    Set("0x25", param.Mess);
                }
                if (param.Cmd == "0x28")
                {
                    Set("0x29", param.Mess);
                }
                if (param.Cmd == "0x2c")
                {
                    Set("0x2d", param.Mess);
                }
                if (param.Cmd == "0x30")
                {
                    Set("0x31", param.Mess);
                }
                if (param.Cmd == "0x34")
                {
                    Set("0x35", param.Mess);
                }
                Thread.Sleep(50);
            }
            // Clearing Enabled lets the !Enabled check in the next slider move start a new
            // one-shot countdown for the next batch; steps queued after their loop ended (a move
            // restarts the timer once it has fired) start it again, and go out in the next batch.
            lock (dicStack)
                updateTimer.Enabled = dicStack.Count > 0 || dicRelStack.Count > 0;
        }

        /// <summary>
        /// Pops the newest step of the first stack in stacks, under the stacks' lock (dicStack's), or
        /// null when a device change has cleared them. A key is removed once its stack is empty, so
        /// the first stack is drained before the next key's.
        /// </summary>
        private Param PopStep(Dictionary<string, Stack> stacks)
        {
            lock (dicStack)
            {
                if (stacks.Count == 0)
                    return null;
                Param param = (Param)stacks.First().Value.Pop();
                if (stacks.First().Value.Count == 0)
                {
                    stacks.Remove(stacks.Keys.First());
                }
                return param;
            }
        }

        private void GetLinkInfo(string curchan, string para)
        {
            // Copies a step onto the other channels in curchan's link group: the channels of the
            // group that names curchan, copied only when there are two or more. Each of them other
            // than curchan gets the step, under its own code, on its own dicRelStack stack,
            // which is created on first use. Any exception, such as linkChans still being null
            // before a connect, is swallowed and nothing is copied.
            try
            {
                var link = linkChans.Where(d => d.Split(',').Contains(curchan)).SelectMany(d => d.Split(','));
                if (link.Count() >= 2)
                {
                    foreach (var item in link)
                    {
                        if (item == curchan)
                        {
                            continue;
                        }
                        else if (dicRelStack.ContainsKey(item))
                        {
                            var param = new Param(item, Param.StepCode(item, para));
                            dicRelStack[item].Push(param);
                        }
                        else
                        {
                            var param = new Param(item, Param.StepCode(item, para));
                            Stack s = new Stack();
                            s.Push(param);
                            dicRelStack.Add(item, s);
                        }
                    }
                }
            }
            catch { }
        }

        #region Volume/Gain

        /// <summary>
        /// 音量/增益改变
        /// </summary>
        private void SliderValueChanged(string curchan, RoutedPropertyChangedEventArgs<double> e, double min, double max)
        {
            // Equal old and new values are ignored, so setting a slider to the value it already
            // has queues nothing.
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            double value = e.NewValue;
            DevMess drvCmd = this.CurMess;
            // Each case follows the same pattern. It picks the channel's code pair (first code for
            // an increase, second for a decrease) and pushes a Param under the channel's dicStack
            // key, creating the Stack on first use. It then copies the step to linked channels and
            // starts the timer if it is idle. Only the direction matters, so a jump of 5 and a
            // move of 0.5 each queue one step. For example, dragging CH2 down twice within the
            // interval pushes two "011" Params under "0x10", and the next Elapsed drains both.
            // The stacks and the timer's start are shared with the drain's thread: under its lock.
            lock (dicStack)
            switch (curchan)
            {
                case "CH0":
                    if (dicStack.ContainsKey("0x04"))
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "004");
                        }
                        else
                        {
                            param = new Param(curchan, "005");
                        }
                        dicStack["0x04"].Push(param);
                    }
                    else
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "004");
                        }
                        else
                        {
                            param = new Param(curchan, "005");
                        }
                        Stack s = new Stack();
                        s.Push(param);
                        dicStack.Add("0x04", s);
                    }
                    GetLinkInfo("CH0", e.NewValue > e.OldValue ? "004" : "005");
                    // updateTimer is null until the first device connect. Until then, steps pile
                    // up in dicStack and are never started on their way to the device.
                    if (updateTimer != null && !updateTimer.Enabled)
                    {
                        updateTimer.Enabled = true;
                    }
                    break;
                case "CH1":
                    if (dicStack.ContainsKey("0x0c"))
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "00c");
                        }
                        else
                        {
                            param = new Param(curchan, "00d");
                        }
                        dicStack["0x0c"].Push(param);
                    }
                    else
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "00c");
                        }
                        else
                        {
                            param = new Param(curchan, "00d");
                        }
                        Stack s = new Stack();
                        s.Push(param);
                        dicStack.Add("0x0c", s);
                    }
                    GetLinkInfo("CH1", e.NewValue > e.OldValue ? "00c" : "00d");
                    if (updateTimer != null && !updateTimer.Enabled)
                    {
                        updateTimer.Enabled = true;
                    }
                    break;
                case "CH2":
                    if (dicStack.ContainsKey("0x10"))
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "010");
                        }
                        else
                        {
                            param = new Param(curchan, "011");
                        }
                        dicStack["0x10"].Push(param);
                    }
                    else
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "010");
                        }
                        else
                        {
                            param = new Param(curchan, "011");
                        }
                        Stack s = new Stack();
                        s.Push(param);
                        dicStack.Add("0x10", s);
                    }
                    GetLinkInfo("CH2", e.NewValue > e.OldValue ? "010" : "011");
                    if (updateTimer != null && !updateTimer.Enabled)
                    {
                        updateTimer.Enabled = true;
                    }
                    break;
                case "CH3":
                    if (dicStack.ContainsKey("0x20"))
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "020");
                        }
                        else
                        {
                            param = new Param(curchan, "021");
                        }
                        dicStack["0x20"].Push(param);
                    }
                    else
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "020");
                        }
                        else
                        {
                            param = new Param(curchan, "021");
                        }
                        Stack s = new Stack();
                        s.Push(param);
                        dicStack.Add("0x20", s);
                    }
                    GetLinkInfo("CH3", e.NewValue > e.OldValue ? "020" : "021");
                    if (updateTimer != null && !updateTimer.Enabled)
                    {
                        updateTimer.Enabled = true;
                    }
                    break;
                case "CH4":
                    if (dicStack.ContainsKey("0x24"))
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "024");
                        }
                        else
                        {
                            param = new Param(curchan, "025");
                        }
                        dicStack["0x24"].Push(param);
                    }
                    else
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "024");
                        }
                        else
                        {
                            param = new Param(curchan, "025");
                        }
                        Stack s = new Stack();
                        s.Push(param);
                        dicStack.Add("0x24", s);
                    }
                    GetLinkInfo("CH4", e.NewValue > e.OldValue ? "024" : "025");
                    if (updateTimer != null && !updateTimer.Enabled)
                    {
                        updateTimer.Enabled = true;
                    }
                    break;
                case "CH5":
                    if (dicStack.ContainsKey("0x28"))
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "028");
                        }
                        else
                        {
                            param = new Param(curchan, "029");
                        }
                        dicStack["0x28"].Push(param);
                    }
                    else
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "028");
                        }
                        else
                        {
                            param = new Param(curchan, "029");
                        }
                        Stack s = new Stack();
                        s.Push(param);
                        dicStack.Add("0x28", s);
                    }
                    GetLinkInfo("CH5", e.NewValue > e.OldValue ? "028" : "029");
                    if (updateTimer != null && !updateTimer.Enabled)
                    {
                        updateTimer.Enabled = true;
                    }
                    break;
                case "CH6":
                    if (dicStack.ContainsKey("0x2c"))
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "02c");
                        }
                        else
                        {
                            param = new Param(curchan, "02d");
                        }
                        dicStack["0x2c"].Push(param);
                    }
                    else
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "02c");
                        }
                        else
                        {
                            param = new Param(curchan, "02d");
                        }
                        Stack s = new Stack();
                        s.Push(param);
                        dicStack.Add("0x2c", s);
                    }
                    GetLinkInfo("CH6", e.NewValue > e.OldValue ? "02c" : "02d");
                    if (updateTimer != null && !updateTimer.Enabled)
                    {
                        updateTimer.Enabled = true;
                    }
                    break;
                case "CH7":
                    if (dicStack.ContainsKey("0x30"))
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "030");
                        }
                        else
                        {
                            param = new Param(curchan, "031");
                        }
                        dicStack["0x30"].Push(param);
                    }
                    else
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "030");
                        }
                        else
                        {
                            param = new Param(curchan, "031");
                        }
                        Stack s = new Stack();
                        s.Push(param);
                        dicStack.Add("0x30", s);
                    }
                    GetLinkInfo("CH7", e.NewValue > e.OldValue ? "030" : "031");
                    if (updateTimer != null && !updateTimer.Enabled)
                    {
                        updateTimer.Enabled = true;
                    }
                    break;
                // Reached only when a control's ChannelName is "XLR", which can only come from the
                // device channel names passed to ResetSlider.
                case "XLR":
                    if (dicStack.ContainsKey("0x34"))
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "034");
                        }
                        else
                        {
                            param = new Param(curchan, "035");
                        }
                        dicStack["0x34"].Push(param);
                    }
                    else
                    {
                        Param param;
                        if (e.NewValue > e.OldValue)
                        {
                            param = new Param(curchan, "034");
                        }
                        else
                        {
                            param = new Param(curchan, "035");
                        }
                        Stack s = new Stack();
                        s.Push(param);
                        dicStack.Add("0x34", s);
                    }
                    GetLinkInfo("XLR", e.NewValue > e.OldValue ? "034" : "035");
                    if (updateTimer != null && !updateTimer.Enabled)
                    {
                        updateTimer.Enabled = true;
                    }
                    break;
                default: break;
            }

        }

        /// <summary>
        /// Sends the mute byte at once under the channel's mute code, bypassing the slider queue
        /// and linked channels, then records it through SetSoftMute. Names outside CH0–CH7 and XLR
        /// fall to default and do nothing.
        /// </summary>
        private void MuteClick(string chan, byte mute)
        {
            DevMess cmd = this.CurMess;

            switch (chan)
            {
                case "CH0":
                    Set("0x07", mute);
                    cmd.SetSoftMute(chan, mute);
                    break;
                case "CH1":
                    Set("0x11", mute);
                    cmd.SetSoftMute(chan, mute);
                    break;
                case "CH2":
                    Set("0x15", mute);
                    cmd.SetSoftMute(chan, mute);
                    break;
                case "CH3":
                    Set("0x23", mute);
                    cmd.SetSoftMute(chan, mute);
                    break;
                case "CH4":
                    Set("0x27", mute);
                    cmd.SetSoftMute(chan, mute);
                    break;
                case "CH5":
                    Set("0x2b", mute);
                    cmd.SetSoftMute(chan, mute);
                    break;
                case "CH6":
                    Set("0x2f", mute);
                    cmd.SetSoftMute(chan, mute);
                    break;
                case "CH7":
                    Set("0x33", mute);
                    cmd.SetSoftMute(chan, mute);
                    break;
                case "XLR":
                    Set("0x37", mute);
                    cmd.SetSoftMute(chan, mute);
                    break;
                default: break;
            }

        }

        /// <summary>
        /// Same immediate pattern as MuteClick, using the phase codes and SetPhase. XLR has no case
        /// here and falls to default.
        /// </summary>
        private void PhaseClick(string chan, byte phase)
        {
            DevMess cmd = this.CurMess;
            switch (chan)
            {
                case "CH0":
                    Set("0x09", phase);
                    cmd.SetPhase(chan, phase);
                    break;
                case "CH1":
                    Set("0x0e", phase);
                    cmd.SetPhase(chan, phase);
                    break;
                case "CH2":
                    Set("0x12", phase);
                    cmd.SetPhase(chan, phase);
                    break;
                case "CH3":
                    Set("0x22", phase);
                    cmd.SetPhase(chan, phase);
                    break;
                case "CH4":
                    Set("0x26", phase);
                    cmd.SetPhase(chan, phase);
                    break;
                case "CH5":
                    Set("0x2a", phase);
                    cmd.SetPhase(chan, phase);
                    break;
                case "CH6":
                    Set("0x2e", phase);
                    cmd.SetPhase(chan, phase);
                    break;
                case "CH7":
                    Set("0x32", phase);
                    cmd.SetPhase(chan, phase);
                    break;
                default: break;
            }

        }

        #endregion

        #endregion

        /// <summary>
        /// Sets channels[i] as the ChannelName of the i-th chanMap control and reloads its slider
        /// range. It stops at the shorter of the two collections: with six names, CH6/CH7 keep
        /// their previous names and settings, and names past the eighth are ignored.
        /// </summary>
        internal void ResetSlider(string[] channels)
        {
            // Requires a relation; a null CurDevRel throws at the DevPattern read.
            DevRelatedInfo rel = this.CurDevRel;
            bool isMul = (rel.DevPattern == DevPattern.Mul) ? true : false;

            int index = 0;
            foreach (var item in chanMap)
            {
                if (index >= channels.Length)
                {
                    break;
                }
                item.Value.ChannelName = channels[index];

                // IsMul is cleared first and set again only in the Mul branch. The Param list is
                // identical in both branches, so DevPattern changes only this flag.
                item.Value.IsMul = false;


                if (isMul)
                {

                    List<Param> list = new List<Param>()
                    {
                        new Param() {Name = Consts.MessLow,Value = (uint)(int) Consts.SliderMininumLevel },
                        new Param() {Name = Consts.MessMax,Value = (uint)(int) Consts.SliderMaximumLevel },
                        new Param() {Name = Consts.MessChan,Value = (uint)index },
                        new Param() {Name = Consts.MessStep,tempValue = GainStep },
                    };

                    item.Value.SetSlider(list);

                    item.Value.IsMul = true;
                }
                else
                {

                    List<Param> list = new List<Param>()
                    {
                        new Param() {Name = Consts.MessLow,Value = (uint)(int) Consts.SliderMininumLevel },
                        new Param() {Name = Consts.MessMax,Value = (uint)(int) Consts.SliderMaximumLevel },
                        new Param() {Name = Consts.MessChan,Value = (uint)index },
                        new Param() {Name = Consts.MessStep,tempValue = GainStep },
                    };

                    item.Value.SetSlider(list);
                }
                item.Value.RefreshSlider();

                index++;
            }
        }


        /// <summary>
        /// Drives CH6 and CH7 together by toggling each control's own MuteSelect, so two channels
        /// that differed before still differ after the click. It then clears the phase flags on
        /// btnPhase and both controls; only the flags change, and PhaseClick is not called.
        /// </summary>
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            gain_MuteClick(gain6);
            gain_MuteClick(gain7);

            btnPhase.IsSelected = false;
            gain6.PhaseSelect = false;
            gain7.PhaseSelect = false;
        }

        /// <summary>
        /// The state is toggled first and the new state is sent: selected sends 1, unselected sends
        /// 0. A null control is skipped.
        /// </summary>
        private void gain_MuteClick(MyChannelControl cgc)
        {
            if (cgc != null)
            {
                cgc.MuteSelect = !cgc.MuteSelect;
                this.MuteClick(cgc.ChannelName, cgc.MuteSelect ? (byte)1 : (byte)0);
            }
        }

        /// <summary>
        /// Toggles phase on CH6 and CH7 independently, as btnMute does for mute. btnPhase's own
        /// IsSelected is left unchanged here.
        /// </summary>
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            gain_PhaseClick(gain6);
            gain_PhaseClick(gain7);
        }
        private void gain_PhaseClick(MyChannelControl cgc)
        {
            if (cgc != null)
            {
                cgc.PhaseSelect = !cgc.PhaseSelect;
                this.PhaseClick(cgc.ChannelName, cgc.PhaseSelect ? (byte)1 : (byte)0);
            }
        }



        private void slOutGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            if (e.NewValue == e.OldValue)
            {
                return;
            }
            // Adds 0.5 and then truncates toward zero, then maps negatives into the byte range by
            // adding 256. For example, 3.6 becomes 4.1 and then 4; -10.2 becomes -9.7, then -9,
            // then 247.
            int value = (int)(slOutGain.Value + 0.5);
            value = value >= 0 ? value : 256 + value;
            // The global gain goes out at once, bypassing the timer queue, and is recorded for
            // every channel through SetGain("ALL", …, -1).
            Set("0x02", value);
            this.CurMess.SetGain("ALL", (byte)value, -1);
        }


        private void gain_SliderValueChanged(MyChannelControl cgc, RoutedPropertyChangedEventArgs<double> e)
        {

            double min = Consts.SliderMininumLevel;
            double max = Consts.SliderMaximumLevel;
            // Both branches assign the same bounds, so every control passes the Consts slider
            // levels. The command is chosen by ChannelName, not by the control's Name.
            if (cgc.Name == Consts.InputChannel)
            {
                min = Consts.SliderMininumLevel;
                max = Consts.SliderMaximumLevel;
            }
            SliderValueChanged(cgc.ChannelName, e, min, max);
        }

        private void gain_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDown tunnels from the outer control before its inner parts handle the
            // press, so the channel control takes focus whichever part of it is clicked.
            if (sender is MyChannelControl cgc)
            {
                cgc.Focus();//选中控件  
            }
        }
        /// <summary>Sends the device command code with value (a number, or a code in hex text).</summary>
        private void Set(string code, object value)
        {
            this.CurMess.SetCode(code, value);
        }

        /// <summary>Asks the device for access to a channel's command code, sending mess (a code in hex text) under it.</summary>
        private void Access(int code, string mess)
        {
            Set("0x" + code.ToString("x2"), mess);
        }

        /// <summary>Gives the PC sound device the global output gain (dB).</summary>
        private void SetOutGain()
        {
            usbDevice.Volume = (float)slOutGain.Value;
        }

        /// <summary>Asks the device for this page's data: its channels' link groups.</summary>
        private void Updatedata()
        {
            this.CurMess.ReadLinkInfo(CurDevRel.ChannelSum);
        }

        private void FrmOutput_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                if (CurDevRel == null)
                {
                    return;
                }

                if (this.CurDevRel.ChannelSum.Length < 8)
                {
                    return;
                }
            }
        }
    }
}
