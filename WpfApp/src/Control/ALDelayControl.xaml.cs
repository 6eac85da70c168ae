/*
 * Edits one channel's delay value and mute state for input, output, delay and main channels. Mute
 * clicks write vEnable and route info into the channel's device message, send a mute command, then
 * ResetButton re-reads the stored state into the button. In console mode with main rules, input
 * mutes go to a grouped index, and main mutes are mirrored into every linked rule message. The
 * focus and key handlers capture the value on entry and raise DelayChanged with the formatted,
 * clamped string only when it differs on exit. TextToSlider and SliderToText map between delay
 * values and slider steps.
 */
using DevOperate;
using DevOperate.Sound;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using WpfApp.CommonData;

namespace WpfApp.Control
{
    public partial class ALDelayControl : UserControl
    {
        public NewSlider.ValueConvert TextToSlider;
        public NewSlider.ValueConvert SliderToText;

        /// <summary>
        /// Overriding the default style key lets a theme style keyed by this type apply to the
        /// control.
        /// </summary>
        static ALDelayControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ALDelayControl), new FrameworkPropertyMetadata(typeof(ALDelayControl)));
        }

        public ALDelayControl()
        {
            InitializeComponent();
            // Text to slider position: clamp to [MinValue, MaxValue], then count steps from
            // MinValue. With Min 0, Max 100, Step 0.1, an input of 150 clamps to 100 and gives
            // position 1000.
            TextToSlider = (value) =>
            {
                value = EffPublicOperate.CheckNumRange((string)value.ToString(), MinValue, MaxValue).ToDouble();
                return (value - MinValue) / Step;
            };
            // Slider position to value: scale by Step and offset by MinValue, then format and
            // clamp. With Step 0.1 and Min 0, position 25 gives 2.5 in "0.0" format.
            SliderToText = (position) =>
            {
                double value = position * Step + MinValue;
                return EffPublicOperate.CheckNumRange(EffPublicOperate.NumFormat(value, GetFormatString()), MinValue, MaxValue).ToDouble();
            };
            // a delay typed in the box is written as the slider's is
            DelayChanged += v => WriteDelay(v.ToDouble());
        }
        /// <summary>
        /// Defaults are range 0 to 100, step 0.1 and unit "Sample". The unit also decides the
        /// number format in GetFormatString.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = ControlExtend.RegisterProperty("MaxValue", typeof(double), typeof(ALDelayControl), 100.0);
        public static readonly DependencyProperty MinValueProperty = ControlExtend.RegisterProperty("MinValue", typeof(double), typeof(ALDelayControl), 0.0);
        public static readonly DependencyProperty StepProperty = ControlExtend.RegisterProperty("Step", typeof(double), typeof(ALDelayControl), 0.1);
        /// <summary>
        /// Both properties are re-resolved on every access, so they follow the currently selected
        /// device and this control's message.
        /// </summary>
        private DevRelatedInfo DevRel { get { return SystemHelper.GetCurDevRel(); } }
        private DevMess CurMess { get { return CSystemInfo.GetMess(this); } }
        public static readonly DependencyProperty ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(string), typeof(ALDelayControl), "");
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(ALDelayControl), "");
        public static readonly DependencyProperty UnitProperty = ControlExtend.RegisterProperty("Unit", typeof(string), typeof(ALDelayControl), "Sample");

        public Border borderNum { get { return _borderNum; } }
        public NumberTextBox numDelay { get { return _numDelay; } }
        public SelectableButton txtName { get { return _txtName; } }
        public SelectableButton btnMute { get { return _btnMute; } }

        public string Unit { get { return (string)GetValue(UnitProperty); } set { SetValue(UnitProperty, value); } }
        public string ChannelType { get { return (string)GetValue(ChannelTypeProperty); } set { SetValue(ChannelTypeProperty, value); } }
        public string Channel { get { return (string)GetValue(ChannelProperty); } set { SetValue(ChannelProperty, value); } }
        public double MaxValue { get { return (double)GetValue(MaxValueProperty); } set { SetValue(MaxValueProperty, value); } }
        public double MinValue { get { return (double)GetValue(MinValueProperty); } set { SetValue(MinValueProperty, value); } }
        public double Step { get { return (double)GetValue(StepProperty); } set { SetValue(StepProperty, value); } }

        public double Value { get { return GetDelayValue(); } set { SetDelayValue(value); } }
        /// <summary>
        /// Formatted, clamped value captured when the box gains focus; the commit path compares
        /// against it and Escape restores it.
        /// </summary>
        float oldValue;
        public event Action<string> DelayChanged;
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            // The button's checked state is taken as the new enable flag, encoded as 1 or 0 for
            // the device command.
            var mute = btnMute.IsSelected.ToInt();
            var workModel = CSystemInfo.CurDevMess.WorkBaseInfo.workModel;
            if (ChannelType == "InGain")
            {
                var mess = CSystemInfo.GetMess(Channel);
                var channel = Channel.ToInt();
                if (workModel == WorkModel.ELECCONSOLE && CSystemInfo.UseMainRules)
                {
                    // Console mode groups input channels in blocks of 64 and addresses a block by
                    // rounding up: channel 64 gives 1, channel 65 gives 2, channel 0 gives 0.
                    var index = channel % 64 == 0 ? (channel / 64) : (channel / 64 + 1);
                    var curMess = CSystemInfo.GetCurMess(DevType.CalInGain, 0, 0);
                    curMess.AL.InGain[index].vEnable = mute == 1;
                    // Route info is rebuilt from the updated gain entry, so the routing view
                    // matches the new enable flag.
                    curMess.RouteIGMess[index] = curMess.AL.InGain[index].GetRouteInfo();
                    ASIO.ALDataCommand(DevRel.Guid, curMess.apeDspIndex, 0, true, ASIO.eALDeviceValues.AL_IN_GAIN_MUTE, index, "AL_IN_GAIN_MUTE", mute);
                }else
                {
                    mess.AL.InGain[channel].vEnable = mute == 1;
                    mess.RouteIGMess[channel] = mess.AL.InGain[channel].GetRouteInfo();
                    ASIO.ALDataCommand(DevRel.Guid, mess.apeDspIndex, 0, true, ASIO.eALDeviceValues.AL_IN_GAIN_MUTE, channel, "AL_IN_GAIN_MUTE", mute);
                }
              
            }
            else if (ChannelType == "MainGain")
            {
                // In console mode the mute is stored on the main-gain message for link 0 and sent
                // to its MainDSP, rather than using this control's Channel.
                if (workModel == WorkModel.ELECCONSOLE)
                {
                    {
                        var curMess = CSystemInfo.GetCurMess(DevType.CalMainGain, 0, 0);
                        {
                            curMess.AL.MGain.vEnable = mute == 1;
                            curMess.RouteMMess = new Route.RouteInfo(curMess.AL.MGain.AudioIndex, curMess.AL.MGain.vEnable);
                            ASIO.ALDataCommand(DevRel.Guid, curMess.MainDSP, 0, true, ASIO.ALGetControl(ChannelType), ChannelType, mute);
                        }
                    }
                    if (CSystemInfo.UseMainRules)
                    {
                        {
                            // Each linked index in CanMark gets the same flag, on both its rule
                            // message and its current message. RouteMMess is overwritten on each
                            // pass, so the last link's route wins.
                            var groupIndex = CSystemInfo.DevRules.GetRulesGroup(CSystemInfo.CurDevMess);
                            for (int i = 0; i < CSystemInfo.CanMark.Length; ++i)
                            {
                                var linkIndex = CSystemInfo.CanMark[i];
                                if (CSystemInfo.CurDevMess.WorkBaseInfo.workModel == WorkModel.ELECCONSOLE)
                                {
                                    var ruleMess = CSystemInfo.GetRuleMess(groupIndex, linkIndex);
                                    var curMess = CSystemInfo.GetCurMess(DevType.CalMainGain, 0, linkIndex);
                                    ruleMess.AL.MGain.vEnable = curMess.AL.MGain.vEnable = mute == 1;
                                    CSystemInfo.CurDevMess.RouteMMess = new Route.RouteInfo(ruleMess.AL.MGain.AudioIndex, ruleMess.AL.MGain.vEnable);
                                }
                            }
                        }
                    }
                }
                
                else
                {
                    var mess = CSystemInfo.GetMess(Channel);
                    // The main channel itself maps to index 0; any other name takes its index from
                    // the character at position 3.
                    int channel = Channel == "MainGain" ? 0 : Channel[3].ToInt16();
                    mess.AL.MGain.vEnable = mute == 1;
                    mess.RouteMMess = new Route.RouteInfo(mess.AL.MGain.AudioIndex, mess.AL.MGain.vEnable);
                    ASIO.ALDataCommand(DevRel.Guid, mess.apeDspIndex, 0, true, ASIO.ALGetControl(ChannelType), channel, mute);
                }
            }
            else if (ChannelType == "Delay")
            {
                // Delay channels are looked up by the current device's Guid instead of through
                // Channel.
                var mess = DevMessStore.GetByGuid(DevRel.Guid);
                var channel = Channel.ToInt();
                mess.AL.DGain[channel].vEnable = mute == 1;
                mess.RouteDMess[channel] = mess.AL.DGain[channel].GetRouteInfo();
                ASIO.ALDataCommand(DevRel.Guid, mess.apeDspIndex, 0, true, ASIO.ALGetControl(ChannelType), channel, "", mute);
            }
            else if (ChannelType == "OutGain")
            {
                var mess = CSystemInfo.GetMess(Channel);
                var channel = Channel.ToInt();
                mess.AL.OutGain[channel].vEnable = mute == 1;
                mess.RouteOGMess[channel] = mess.AL.OutGain[channel].GetRouteInfo();
                ASIO.ALDataCommand(DevRel.Guid, mess.apeDspIndex, 0, true, ASIO.ALGetControl(ChannelType), channel, "", mute);
            }
            // Re-reading shows the stored state after the write; in grouped console mode this is
            // the block's flag, not the raw click.
            ResetButton();
        }
        /// <summary>
        /// Builds the unit label from the Unit key and the current language path.
        /// </summary>
        public void ResetUnit()
        {
            SetUnitText(SystemHelper.GetUnitText(new string[] { Unit, IO.PathLanguage() }));
        }

        /// <summary>
        /// Sets btnMute from the stored enable flag for ChannelType. If ChannelType matches none of
        /// the four kinds, the button is left unchanged.
        /// </summary>
        public void ResetButton()
        {
            {
                // In console mode with main rules on, the link-0 main-gain message first takes the
                // rule group's flag, so the MainGain branch below reads the rule value.
                var groupIndex = CSystemInfo.DevRules.GetRulesGroup(CSystemInfo.CurDevMess);
                if (CSystemInfo.CurDevMess.WorkBaseInfo.workModel == WorkModel.ELECCONSOLE && CSystemInfo.UseMainRules)
                {
                    var curMess = CSystemInfo.GetCurMess(DevType.CalMainGain, 0, 0);
                    curMess.AL.MGain.vEnable = CSystemInfo.GetRuleMess(groupIndex, 0).AL.MGain.vEnable;
                }
            }
            if (ChannelType == "InGain")
            {
                var mMess = CSystemInfo.GetMess(Channel);
                var channel = Channel.ToInt16();
                if (CSystemInfo.CurDevMess.WorkBaseInfo.workModel == WorkModel.ELECCONSOLE && CSystemInfo.UseMainRules)
                {
                    // The same round-up block index as btnMute_Click, so the button shows the
                    // block that click wrote.
                    var index = channel % 64 == 0 ? (channel / 64) : (channel / 64 + 1);
                    btnMute.IsSelected = CSystemInfo.GetCurMess(DevType.CalInGain, 0, 0).AL.InGain[index].vEnable;
                }else
                {
                    btnMute.IsSelected = mMess.AL.InGain[channel].vEnable;
                }
               
            }
            else if (ChannelType == "MainGain")
            {
                {
                    var curMess = CSystemInfo.GetCurMess(DevType.CalMainGain, 0, 0);
                    btnMute.IsSelected = curMess.AL.MGain.vEnable;
                }
            }
            else if (ChannelType == "Delay")
            {
                var mess = DevMessStore.GetByGuid(DevRel.Guid);
                int channel = Channel.ToInt16();
                btnMute.IsSelected = mess.AL.DGain[channel].vEnable;
            }
            else if (ChannelType == "OutGain")
            {
                var mMess = CSystemInfo.GetMess(Channel);
                var channel = Channel.ToInt16();
                btnMute.IsSelected = mMess.AL.OutGain[channel].vEnable;
            }
        }

        /// <summary>
        /// Commit path, also run on Enter and Escape with null arguments, which it never reads.
        /// DelayChanged fires only when the clamped, formatted value differs from oldValue. The
        /// highlight from GotFocus is always cleared.
        /// </summary>
        private void numDelay_LostFocus(object sender, RoutedEventArgs e)
        {
            {
                var v = EffPublicOperate.CheckNumRange(EffPublicOperate.NumFormat(Value, GetFormatString()), MinValue, MaxValue);
                if (v.ToFloat() != this.oldValue)
                {
                    if (DelayChanged != null)
                    {
                        DelayChanged(v);
                    }

                }
            }
            _borderNum.BorderBrush = EffPublicAim.Transparent;
            _txtName.Background = EffPublicAim.LightBlue;
        }

        /// <summary>
        /// Records the value on entry as a float, in the same format and clamp as the commit path,
        /// so a comparison with no edit finds them equal.
        /// </summary>
        private void numDelay_GotFocus(object sender, RoutedEventArgs e)
        {
            {
                var v = EffPublicOperate.CheckNumRange(EffPublicOperate.NumFormat(Value, GetFormatString()), MinValue, MaxValue);
                this.oldValue = Convert.ToSingle(v);
            }
            _borderNum.BorderBrush = EffPublicAim.Blue;
            _txtName.Background = EffPublicAim.WhiteSmoke;
        }

        /// <summary>
        /// Enter commits without moving focus. Escape first restores the text to oldValue, then
        /// runs the same commit. Other keys do nothing.
        /// </summary>
        private void numDelay_KeyDown(object sender, KeyEventArgs e)
        {
            {
                var key = e.Key;
                if (key == System.Windows.Input.Key.Enter)
                {
                    numDelay_LostFocus(null, null);
                }
                else if (key == System.Windows.Input.Key.Escape)
                {
                    this.numDelay.Text = this.oldValue.ToString();
                    numDelay_LostFocus(null, null);
                }
                else
                {
                    return;
                }
            }
        }

        private void numDelay_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && e.Key == Key.Escape)
            {

                e.Handled = true;
            }
        }
        /// <summary>
        /// Shows Value in the box, formatted by GetFormatString and clamped to the range.
        /// </summary>
        public void UpdateText()
        {
            numDelay.Text = EffPublicOperate.CheckNumRange(EffPublicOperate.NumFormat(Value, GetFormatString()), MinValue, MaxValue);
        }

        /// <summary>
        /// Parses the box text into Value with no clamping here; UpdateText and the commit path
        /// clamp.
        /// </summary>
        public void UpdateValue()
        {
            Value = numDelay.Text.ToDouble();
        }

        /// <summary>
        /// Whole numbers only when a device is selected, its TabletFamily is 0 and the unit is
        /// "Sample". Every other case, such as no device or unit "ms", uses one decimal.
        /// </summary>
        private string GetFormatString()
        {
            return (DevRel != null && DevRel.TabletFamily == 0 && Unit == "Sample") ? "0" : "0.0";
        }

        // delay page: what FrmALDelay gives each strip and reads from it.
        /// <summary>The side of the device a strip's channel is on.</summary>
        public enum ALChType
        {
            IN,
            OUT,
        }

        public byte ch;
        public string name;
        /// <summary>The device the strip works on and its data; null when there was none.</summary>
        public DevRelatedInfo _rel;
        public DevMess _mess;
        /// <summary>The channels a strip in the second mode follows.</summary>
        public List<short> maser = new List<short>();
        public DelayUnit CurrentUnit { get; set; }
        /// <summary>Writes the strip's delay (name, device, data, on, delay in CurrentUnit); FrmALDelay builds it.</summary>
        public Func<string, DevRelatedInfo, DevMess, byte, double, Param> funcDelayPreset;

        /// <summary>The strip stands for its own writes.</summary>
        public object handler
        {
            get { return this; }
        }

        /// <summary>Makes the strip the current device's input or output channel; its mute is that channel's gain mute.</summary>
        public void SetFacContent(ALChType type, ushort channel)
        {
            ChannelType = type == ALChType.IN ? "InGain" : "OutGain";
            Channel = channel.ToString();
            _rel = SystemHelper.GetCurDevRel();
            _mess = _rel == null ? null : _rel.Mess;
        }

        public double OtherToMs(double value, DelayUnit unit)
        {
            return FrmDelay.OtherToMs(value, unit);
        }

        public double MsToOther(double value, DelayUnit unit)
        {
            return FrmDelay.MsToOther(value, unit);
        }

        public double FtToMs(double value)
        {
            return FrmDelay.FtToMs(value);
        }

        public double CmToMs(double value)
        {
            return FrmDelay.CmToMs(value);
        }

        /// <summary>While its page shows, the mute button follows the device's data.</summary>
        public void curControlTouch()
        {
            CSystemInfo.Instance.CurDMChanged -= CurDMChanged;
            CSystemInfo.Instance.CurDMChanged += CurDMChanged;
            ResetButton();
        }

        public void curControlTouchLost()
        {
            CSystemInfo.Instance.CurDMChanged -= CurDMChanged;
        }

        private void CurDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            ResetButton();
        }

        /// <summary>The first mode: the channel has a delay of its own and follows no channel.</summary>
        public void rbtn1_Checked(object sender, RoutedEventArgs e)
        {
            maser = new List<short>();
        }

        /// <summary>The box shows the slider's delay (in CurrentUnit); one the user sets with the slider is written, the page's own loads are not.</summary>
        private void sl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Value = e.NewValue;
            UpdateText();
            if (sl.IsMouseCaptureWithin || sl.IsKeyboardFocusWithin)
                WriteDelay(e.NewValue);
        }

        /// <summary>Writes the strip's delay (in CurrentUnit) through the page's write, funcDelayPreset.</summary>
        private void WriteDelay(double value)
        {
            if (funcDelayPreset != null)
                funcDelayPreset(name, _rel, _mess, (byte)btnMute.IsSelected.ToInt(), value);
        }

        private double GetDelayValue()
        {
            return numDelay.Value;
        }

        private void SetDelayValue(double value)
        {
            numDelay.Value = value;
        }

        private void SetUnitText(string text)
        {
            numDelay.Unit = text;
        }
    }
}
