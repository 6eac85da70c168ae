/*
 * Drives the main gain slider and mute button for the current device. Slider changes of at least
 * 0.1 push a value and address pair onto dicStack. A 200 ms timer thread sends only the latest
 * pair as an AL_MAIN_GAIN command, which throttles traffic while dragging. GetGGain reads the
 * stored gain back through a fake DSP. It scales that gain to the slider and seeds oldGGain, so
 * the read value is not sent back. Mute clicks follow the same console-mode mirroring as the delay
 * control.
 */
using AppCore;
using DevOperate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfApp.CommonData;

namespace WpfApp.Control
{
    public partial class ALGainControl : UserControl
    {
        /// <summary>
        /// 总增益辅助刷新线程
        /// </summary>
        private Timer updateTimer = new Timer() { Interval = 200 };

        /// <summary>
        /// 总增益缓存指令
        /// </summary>
        private Stack dicStack = new Stack();

        public SelectableButton btnGainMute { get { return _btnGainMute; } }
        public NewStyleSlider slider { get { return _slider; } }

        /// <summary>
        /// The slider bounds are captured once at construction, before any layout or binding can
        /// change them.
        /// </summary>
        public ALGainControl()
        {
            InitializeComponent();
            Loaded += ALGainControl_Loaded;
            min = slider.Minimum;
            max = slider.Maximum;
        }

        /// <summary>
        /// The timer starts and the current gain is read when the control is loaded. Device-change
        /// handlers are attached only if a device is selected at that moment. Each handler is
        /// taken off before it is attached, so a control loaded again has each one once.
        /// </summary>
        private void ALGainControl_Loaded(object sender, RoutedEventArgs e)
        {
            updateTimer.Elapsed -= UpdateTimer_Elapsed;
            updateTimer.Elapsed += UpdateTimer_Elapsed;
            updateTimer.Start();
            DataReceive.TheDataReceiveCenter.ReadGGainEvents -= DataReceive_ReadGGainEvents;
            DataReceive.TheDataReceiveCenter.ReadGGainEvents += DataReceive_ReadGGainEvents;
            GetGGain();
            if (DevRel != null)
            {
                CSystemInfo.Instance.CurDeviceChanged -= CSysMess_CurDeviceChanged;
                CSystemInfo.Instance.CurDeviceChanged += CSysMess_CurDeviceChanged;
                CSystemInfo.Instance.CurDMChanged -= CSysMess_CurDMChanged;
                CSystemInfo.Instance.CurDMChanged += CSysMess_CurDMChanged;
            }
        }

        /// <summary>
        /// Runs on a System.Timers thread pool thread. The count is checked again under the lock
        /// because the UI thread may push or the set may change in between. Pops come in reverse
        /// push order, address first, then value. Clearing drops older pending pairs, so only the
        /// newest gain is sent each tick.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (dicStack.Count > 0)
            {
                lock (dicStack.SyncRoot)
                {
                    if (dicStack.Count > 0)
                    {
                        ushort address = (ushort)dicStack.Pop();
                        float value = (float)dicStack.Pop();
                        dicStack.Clear();
                        ASIO.ALDataCommand(DevRel.Guid, Mess.apeDspIndex, 0, true, ASIO.eALDeviceValues.AL_MAIN_GAIN, address, value);
                    }
                }
            }
        }

        /// <summary>
        /// Only events for the device in SingleGuid are handled; others are ignored.
        /// </summary>
        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            if (SingleGuid == guid)
            {
                GetOnly(dm);
            }
        }

        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            if (SingleGuid == guid)
            {
                ResetButton();
            }
        }

        /// <summary>
        /// Queues a value only when it moved by 0.1 or more since oldGGain, the left button is up,
        /// and the pointer is outside the mute button's bounds. oldGGain is not updated here, so
        /// SliderValueChanged can still queue the same value.
        /// </summary>
        private void SlMainGain_ThumbPositionChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Math.Abs(slider.Value - oldGGain) >= 0.1)
            {
                if (Mouse.LeftButton != MouseButtonState.Pressed)
                {
                    var p = Mouse.GetPosition(btnGainMute);
                    if (p.X < 0 || p.X > btnGainMute.Width || p.Y < 0 || p.Y > btnGainMute.Height)
                    {
                        if (DevRel != null)
                        {
                            lock (dicStack.SyncRoot)
                            {
                                // Push order (value, then address) must match the pop order in
                                // UpdateTimer_Elapsed.
                                dicStack.Push((float)slider.Value);//传输Float可以高精度
                                dicStack.Push(ASIO.ALAddress);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues the value and moves oldGGain, so later moves under 0.1 from it are ignored. From
        /// 0.5, a move to 0.55 sends nothing, and a move to 0.6 sends.
        /// </summary>
        private void SlMainGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            
            if (DevRel != null)
            {
                if (Math.Abs(slider.Value - oldGGain) >= 0.1)
                {
                    lock (dicStack.SyncRoot)
                    {
                        dicStack.Push((float)slider.Value);//传输Float可以高精度
                        dicStack.Push(ASIO.ALAddress);
                    }
                    oldGGain = (float)slider.Value;
                }

            }
        }

        /// <summary>
        /// In console mode the mute goes to the link-0 main-gain message and its MainDSP, then is
        /// mirrored to every CanMark link's rule and current message when main rules are on.
        /// Otherwise it goes to this control's message and its apeDspIndex.
        /// </summary>
        private void btnGainMute_Click(object sender, RoutedEventArgs e)
        {
            if (CSystemInfo.CurDevMess.WorkBaseInfo.workModel == WorkModel.ELECCONSOLE)
            {
                {
                    var curMess = CSystemInfo.GetCurMess(DevType.CalMainGain, 0, 0);
                    {
                        curMess.AL.MGain.vEnable = btnGainMute.IsSelected.ToInt() == 1;
                        curMess.RouteMMess = new Route.RouteInfo(curMess.AL.MGain.AudioIndex, curMess.AL.MGain.vEnable);
                        ASIO.ALDataCommand(DevRel.Guid, curMess.MainDSP, 0, true, ASIO.eALDeviceValues.AL_MAIN_GAIN_MUTE, alGainControl.btnGainMute.IsSelected.ToInt());
                    }
                }
                if (CSystemInfo.UseMainRules)
                {
                    {
                        var groupIndex = CSystemInfo.DevRules.GetRulesGroup(CSystemInfo.CurDevMess);
                        for (int i = 0; i < CSystemInfo.CanMark.Length; ++i)
                        {
                            var linkIndex = CSystemInfo.CanMark[i];
                            if (CSystemInfo.CurDevMess.WorkBaseInfo.workModel == WorkModel.ELECCONSOLE)
                            {
                                var ruleMess = CSystemInfo.GetRuleMess(groupIndex, linkIndex);
                                var curMess = CSystemInfo.GetCurMess(DevType.CalMainGain, 0, linkIndex);
                                ruleMess.AL.MGain.vEnable = curMess.AL.MGain.vEnable = btnGainMute.IsSelected.ToInt() == 1;
                                CSystemInfo.CurDevMess.RouteMMess = new Route.RouteInfo(ruleMess.AL.MGain.AudioIndex, ruleMess.AL.MGain.vEnable);
                            }
                        }
                    }
                }
            }
            
            else if (DevRel != null)
            {
                Mess.AL.MGain.vEnable = btnGainMute.IsSelected.ToInt() == 1;
                Mess.RouteMMess = new Route.RouteInfo(Mess.AL.MGain.AudioIndex, Mess.AL.MGain.vEnable);
                ASIO.ALDataCommand(DevRel.Guid, Mess.apeDspIndex, 0, true, ASIO.eALDeviceValues.AL_MAIN_GAIN_MUTE, alGainControl.btnGainMute.IsSelected.ToInt());
            }
        }

        /// <summary>
        /// In console mode with main rules on, the link-0 main-gain message first takes the rule
        /// group's flag; the button then shows this control's message flag.
        /// </summary>
        public void ResetButton()
        {
            {
                var groupIndex = CSystemInfo.DevRules.GetRulesGroup(CSystemInfo.CurDevMess);
                if (CSystemInfo.CurDevMess.WorkBaseInfo.workModel == WorkModel.ELECCONSOLE && CSystemInfo.UseMainRules)
                {
                    var curMess = CSystemInfo.GetCurMess(DevType.CalMainGain, 0, 0);
                    curMess.AL.MGain.vEnable = CSystemInfo.GetRuleMess(groupIndex, 0).AL.MGain.vEnable;
                }
            }
            btnGainMute.IsSelected = Mess.AL.MGain.vEnable;
        }

        /// <summary>
        /// Handles the "GGain" reply for the device in SingleGuid and loads the stored main gain
        /// into a fake DSP at ALAddress. The data fake DSP is chosen when HasDataDSP equals the
        /// device's apeDspIndex. On ALDSPLOADFAIL the load waits for the tip's callback and runs on
        /// the UI dispatcher. Otherwise it runs at once while the MGain object is locked. Both
        /// paths set HasData[0].
        /// </summary>
        private void DataReceive_ReadGGainEvents(string key, uint err)
        {
            if (key == "GGain")
            {
                if (String.IsNullOrEmpty(SingleGuid))
                    return;

                DevMess dm = DevMessStore.GetByGuid(SingleGuid);
                if (dm == null)
                {
                    return;
                }

                if (err == ASIO.ALDSPLOADFAIL)
                {
                    List<string> tips = new List<string>();
                    tips.Add(Bootstrap.GetString(515));
                    ShowTips(this.GetHashCode(), tips, () =>
                    {
                        base.Dispatcher.Invoke(new Action(() =>
                        {
                            ASIO.IFakeDSP fakeDSP = dm.HasDataDSP == dm.apeDspIndex ? ASIO.GetDataFakeDSP() : ASIO.GetFakeDSP();
                            int Canload = fakeDSP.Load(ASIO.ALAddress, 0, dm.AL.MGain.Value.ToFloat());
                            dm.AL.HasData[0] = true;
                        }));
                    }, 0);
                }
                else
                {
                    ASIO.IFakeDSP fakeDSP = dm.HasDataDSP == dm.apeDspIndex ? ASIO.GetDataFakeDSP() : ASIO.GetFakeDSP();

                    dm.AL.MGain.LockObject();
                    int Canload = fakeDSP.Load(ASIO.ALAddress, 0, dm.AL.MGain.Value.ToFloat());
                    dm.AL.MGain.UnlockObject();
                    dm.AL.HasData[0] = true;
                }
            }
        }
        /// <summary>
        /// Asks the device for its main-gain command result and posts "GGain &lt;result&gt;" to the
        /// receive center unless loading failed. It then reads the raw value through the matching
        /// fake DSP and divides it by 65536: 32768 gives 0.5. oldGGain is set before slider.Value,
        /// so the value-changed handler sees no 0.1 difference and queues nothing. Any exception is
        /// logged under MainGain.
        /// </summary>
        public void GetGGain()
        {
            try
            {
                if (DevRel != null)
                {
                    ASIO.sendcommand(DevRel.Guid, Mess.apeDspIndex);
                    uint result = ASIO.SBBgetconcommandresult(DevRel.Guid, Mess.apeDspIndex);

                    if (result != ASIO.ALDSPLOADFAIL)
                        DataReceive.TheDataReceiveCenter.SetCommand(String.Format("GGain {0}", result));

                    if (result == ASIO.ALDSPLOADFAIL)
                        return;
                    ushort data = 0;
                    int exeResult = 0;
                    if (result == ASIO.ALDSPLOADFAIL)
                    {
                        return;
                    }
                    else
                    {
                        ASIO.IFakeDSP fakeDSP = Mess.HasDataDSP == Mess.apeDspIndex ? ASIO.GetDataFakeDSP() : ASIO.GetFakeDSP();
                        byte[] ryResult = fakeDSP.Read(result, ref data, out exeResult);
                        var maingain = (data / 65536F).ToFloat();
                        oldGGain = maingain;
                        slider.Value = maingain;

                    }
                }
            }
            catch (Exception ex)
            {
                CAppLog.Catch(LogTags.MainGain, ex);
            }
        }
        private DevMess Mess { get { return CSystemInfo.GetMess(this); } }
        private DevRelatedInfo DevRel { get { return SystemHelper.GetCurDevRel(); } }

        /// <summary>
        /// Last gain queued from the slider or read from the device; the 0.1 change threshold is
        /// measured from it.
        /// </summary>
        float oldGGain;

        double min;
        double max;

        /// <summary>The device whose main gain the control shows: the current one.</summary>
        private string SingleGuid
        {
            get { return DevRel == null ? null : DevRel.Guid; }
        }

        /// <summary>Shows dm's kept main gain and mute; oldGGain moves first, so nothing is sent back.</summary>
        private void GetOnly(DevMess dm)
        {
            oldGGain = dm.AL.MGain.Value;
            slider.Value = oldGGain;
            ResetButton();
        }

        /// <summary>Shows the tips, one a line, and runs done once the user has read them (every id and kind alike).</summary>
        private void ShowTips(int id, List<string> tips, Action done, int kind)
        {
            MessageBox.Show(Window.GetWindow(this), string.Join(Environment.NewLine, tips));
            done();
        }
    }
}
