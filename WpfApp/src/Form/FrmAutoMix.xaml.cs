/*
 * Keeps an automatic-mix settings screen in step with the device model held in Global.ms.mixInfo.
 * On a device change, CSysMess_CurDeviceChanged reads gain, ratio and hold time from the
 * ProMixerList entry keyed "0001", the output mix flags from keys "0009" to "0018", and each
 * input's priority, open limit and mix flag from a key built as "CH" plus the hex of ChannelIndex
 * + 1. Slider moves and the btnSenior toggle are written at once through SetPropertyByCtrolName.
 * Input settings are sent only when btnExcu is clicked. ResetButton runs last so that editing
 * controls match the user mode.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmAutoMix.xaml 的交互逻辑
    /// </summary>
    public partial class FrmAutoMix : FrmBase
    {

        /// <summary>
        /// The getter works the value out from the device model each time, while the setter stores
        /// it in mOutSwitch and shows or hides the output strip.
        /// </summary>
        public bool OutSwitch
        {
            get
            {
                // Without a loaded device the getter falls through and reports true, so the
                // outputs are treated as present.
                if ((Global.ms != null) && (Global.ms.mixInfo != null))
                {
                    // True only when both the "P_Out1" and "P_Out2" parameters exist in
                    // mParamList; one alone gives false.
                    return (Global.ms.mixInfo.mParamList.Exists(d => d.CtrlName == "P_Out1") && Global.ms.mixInfo.mParamList.Exists(d => d.CtrlName == "P_Out2"));
                }
                return true;
            }
            set
            {
                // The setter compares against the stored field, not the getter, so visibility
                // changes only when the stored flag actually flips.
                if (value != mOutSwitch)
                {
                    mOutSwitch = value;
                    msvOutPut.Visibility = mOutSwitch ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The 16 output buttons, in on-screen order.
        /// </summary>
        private SelectableButton[] AutoOutList;
        /// <summary>
        /// The 16 input strips in XAML order; their ChannelIndex values run 0–7 and then 18–25, so
        /// a position in this array is not a channel index.
        /// </summary>
        private AutoMixChannel[] AutoInList;

        /// <summary>
        /// The last output-strip state applied by this page.
        /// </summary>
        private bool mOutSwitch = false;

        public FrmAutoMix()
        {
            InitializeComponent();
            // A zero delay makes the tooltip on the brDisable overlay appear as soon as the
            // pointer rests on it.
            ToolTipService.SetInitialShowDelay(brDisable, 0);
            AutoOutList = new SelectableButton[] { btnOut1, btnOut2, btnOut3, btnOut4, btnOut5, btnOut6, btnOut7, btnOut8, btnOut9, btnOut10, btnOut11, btnOut12, btnOut13, btnOut14, btnOut15, btnOut16 };
            AutoInList = new AutoMixChannel[] { amIn0, amIn1, amIn2, amIn3, amIn4, amIn5, amIn6, amIn7, amIn8, amIn9, amIn10, amIn11, amIn12, amIn13, amIn14, amIn15 };
        }

        /// <summary>The current device and its data changes (FrmBase's) drive the two CSysMess handlers.</summary>
        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            CSysMess_CurDeviceChanged(guid, rel, dm);
        }

        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            CSysMess_CurDMChanged(guid, rel, dm);
        }

        /// <summary>
        /// Reloads the whole page from the current device model. Names come first, then output
        /// visibility, sliders, outputs, inputs, the senior toggle, and finally the enabled states.
        /// </summary>
        void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            ResetChannelName();

            // Assigning the field directly skips the setter's change test, so the next line
            // applies visibility explicitly.
            mOutSwitch = OutSwitch;

            msvOutPut.Visibility = mOutSwitch ? Visibility.Visible : Visibility.Collapsed;

            // First throws InvalidOperationException if no entry has the key "0001". All three
            // slider values come from that same entry.
            ushort level = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == MixInfo.LevelEntry).Value.AutoLevel;
            ushort ratio = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == MixInfo.LevelEntry).Value.LevelRatio;
            ushort holdtime = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == MixInfo.LevelEntry).Value.HoldTime;
            sliderGain.Value = level;
            sliderRatio.Value = ratio;
            sliderTime.Value = holdtime;

            // The output flags are read only when the device has the output parameters; otherwise
            // the buttons keep their previous selection.
            if (mOutSwitch)
            {
                btnOut1.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0009").Value.IsMix;
                btnOut2.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "000A").Value.IsMix;
                btnOut3.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "000B").Value.IsMix;
                btnOut4.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "000C").Value.IsMix;
                btnOut5.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "000D").Value.IsMix;
                btnOut6.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "000E").Value.IsMix;
                btnOut7.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "000F").Value.IsMix;
                btnOut8.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0010").Value.IsMix;
                btnOut9.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0011").Value.IsMix;
                btnOut10.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0012").Value.IsMix;
                btnOut11.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0013").Value.IsMix;
                btnOut12.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0014").Value.IsMix;
                btnOut13.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0015").Value.IsMix;
                btnOut14.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0016").Value.IsMix;
                btnOut15.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0017").Value.IsMix;
                btnOut16.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0018").Value.IsMix;
            }

            // Only visible input strips are loaded, so a hidden strip never needs a matching
            // ProMixer entry.
            foreach (AutoMixChannel amch in AutoInList.Where(d => d.Visibility == Visibility.Visible))
            {
                // The key uses ChannelIndex + 1 in two-digit upper-case hex. For example, amIn0
                // gives "CH01" and amIn8 (index 18) gives 19, which is "CH13".
                string key = string.Format("CH{0:X2}", amch.ChannelIndex + 1);
                ProMixer pm = Global.ms.mixInfo.mMixerDevice.ProMixerList[key];
                amch.Priority = pm.Priority;
                amch.MaxOpen = pm.MaxOpen;
                amch.IsMix = pm.IsMix;
            }
            // The senior toggle reflects the device's MaxInOutChangeVol flag.
            btnSenior.IsSelected = Global.ms.mixInfo.mMixerDevice.MaxInOutChangeVol;

            // Applied after loading so the final enabled state follows the current PWMode.
            ResetButton();
        }

        /// <summary>
        /// Handles a single changed device message. Only NTProMixer messages update anything, and
        /// only the priority of the matching input strip.
        /// </summary>
        void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            ResetChannelName();
            if (dm is NTProMixer)
            {
                NTProMixer ptm = dm as NTProMixer;
                // Each Index value is mapped by hand to one strip, for example 0x01 to amIn0 and
                // 0x19 to amIn8.
                switch (ptm.Index)
                {
                    case 0x01: amIn0.Priority = ptm.Priority; break;
                    case 0x02: amIn1.Priority = ptm.Priority; break;
                    case 0x03: amIn2.Priority = ptm.Priority; break;
                    case 0x04: amIn3.Priority = ptm.Priority; break;
                    case 0x05: amIn4.Priority = ptm.Priority; break;
                    case 0x06: amIn5.Priority = ptm.Priority; break;
                    case 0x07: amIn6.Priority = ptm.Priority; break;
                    case 0x08: amIn7.Priority = ptm.Priority; break;
                    case 0x19: amIn8.Priority = ptm.Priority; break;
                    case 0x1A: amIn9.Priority = ptm.Priority; break;
                    case 0x1B: amIn10.Priority = ptm.Priority; break;
                    case 0x1C: amIn11.Priority = ptm.Priority; break;
                    case 0x1D: amIn12.Priority = ptm.Priority; break;
                    case 0x1E: amIn13.Priority = ptm.Priority; break;
                    case 0x1F: amIn14.Priority = ptm.Priority; break;
                    case 0x20: amIn15.Priority = ptm.Priority; break;
                    // Any Index not listed is ignored.
                    default: break;
                }
            }
        }

        #region ISetLanguage 成员
        /// <summary>
        /// Empty: this page sets no language-dependent text.
        /// </summary>
        public override void SetLanguage()
        {
        }

        #endregion

        #region 初始化首页混音
        /// <summary>
        /// Reloads the sliders, outputs, inputs and senior toggle from the stored model, without
        /// refreshing channel names. btnReset uses it to throw away unsent edits.
        /// </summary>
        public void ResetHomePageAutoMix()
        {
            // Hidden, unlike Collapsed, keeps the settings row's layout space, so the rows below
            // do not move.
            grdSetting.Visibility = System.Windows.Visibility.Hidden;

            ushort level = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == MixInfo.LevelEntry).Value.AutoLevel;
            ushort ratio = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == MixInfo.LevelEntry).Value.LevelRatio;
            ushort holdtime = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == MixInfo.LevelEntry).Value.HoldTime;
            sliderGain.Value = level;
            sliderRatio.Value = ratio;
            sliderTime.Value = holdtime;

            // Unlike the device-change path, this reads all 16 output flags without checking the
            // output flag, so every key from "0009" to "0018" must exist or First throws.
            btnOut1.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0009").Value.IsMix;
            btnOut2.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "000A").Value.IsMix;
            btnOut3.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "000B").Value.IsMix;
            btnOut4.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "000C").Value.IsMix;
            btnOut5.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "000D").Value.IsMix;
            btnOut6.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "000E").Value.IsMix;
            btnOut7.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "000F").Value.IsMix;
            btnOut8.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0010").Value.IsMix;
            btnOut9.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0011").Value.IsMix;
            btnOut10.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0012").Value.IsMix;
            btnOut11.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0013").Value.IsMix;
            btnOut12.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0014").Value.IsMix;
            btnOut13.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0015").Value.IsMix;
            btnOut14.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0016").Value.IsMix;
            btnOut15.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0017").Value.IsMix;
            btnOut16.IsSelected = Global.ms.mixInfo.mMixerDevice.ProMixerList.First(d => d.Key == "0018").Value.IsMix;

            // The same per-input load as on device change, with the same key formula.
            foreach (AutoMixChannel amch in AutoInList.Where(d => d.Visibility == Visibility.Visible))
            {
                string key = string.Format("CH{0:X2}", amch.ChannelIndex + 1);
                ProMixer pm = Global.ms.mixInfo.mMixerDevice.ProMixerList[key];
                amch.Priority = pm.Priority;
                amch.MaxOpen = pm.MaxOpen;
                amch.IsMix = pm.IsMix;
            }
            btnSenior.IsSelected = Global.ms.mixInfo.mMixerDevice.MaxInOutChangeVol;

            // Re-applies the user-mode lock after the values are reloaded.
            ResetButton();
        }

        /// <summary>
        /// Writes each visible input's settings into its ProMixer entry in the model and sends that
        /// entry to the device. Every channel receives the same gain and ratio.
        /// </summary>
        private void btnExcu_Click(object sender, RoutedEventArgs e)
        {
            foreach (AutoMixChannel amch in AutoInList.Where(d => d.Visibility == Visibility.Visible))
            {
                // Checked on every pass. If there is no model, the method returns before anything
                // is sent.
                if (Global.ms == null) return;

                // The key formula matches the loaders, so each channel sends back the entry it was
                // loaded from.
                string key = string.Format("CH{0:X2}", amch.ChannelIndex + 1);
                DevRelatedInfo rel = Global.ms.mixInfo.mMixerDevice.mDevRelatedInfo;
                MixerDevice md = Global.ms.mixInfo.mMixerDevice;
                RunTeleSet rs = md.RunTeleSetList[0];
                var p = md.ProMixerList[key];
                // The casts truncate slider doubles: a gain of 12.7 is stored as 12.
                p.AutoLevel = (ushort)sliderGain.Value;
                p.LevelRatio = (ushort)sliderRatio.Value;
                p.Priority = (ushort)amch.Priority;
                p.MaxOpen = (ushort)amch.MaxOpen;
                p.IsMix = amch.IsMix;
                // Each channel is sent on its own, using the first RunTeleSet in the device's
                // list.
                p.Send(rel, rs);
            }
        }

        /// <summary>
        /// Re-reads the model values rather than any factory settings.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            ResetHomePageAutoMix();
        }
        #endregion

        #region 按钮状态改变
        /// <summary>
        /// Locks every editing control when the mode is SimpleUsers and unlocks them otherwise,
        /// then has each input strip refresh its own controls.
        /// </summary>
        public void ResetButton()
        {
            // The chained assignment also sets btnReset on each of these lines, always to the same
            // value.
            if (btnExcu != null) btnExcu.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut1 != null) btnOut1.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut2 != null) btnOut2.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut3 != null) btnOut3.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut4 != null) btnOut4.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut5 != null) btnOut5.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut6 != null) btnOut6.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut7 != null) btnOut7.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut8 != null) btnOut8.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut9 != null) btnOut9.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut10 != null) btnOut10.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut11 != null) btnOut11.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut12 != null) btnOut12.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut13 != null) btnOut13.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut14 != null) btnOut14.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut15 != null) btnOut15.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            if (btnOut16 != null) btnOut16.IsEnabled = btnReset.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            // The senior toggle follows the same mode rule.
            if (btnSenior != null) btnSenior.IsEnabled = (Global.PWMode != PrivateWordsMode.SimpleUsers);
            // All 16 input strips are refreshed, including hidden ones.
            amIn0.ResetButton();
            amIn1.ResetButton();
            amIn2.ResetButton();
            amIn3.ResetButton();
            amIn4.ResetButton();
            amIn5.ResetButton();
            amIn6.ResetButton();
            amIn7.ResetButton();
            amIn8.ResetButton();
            amIn9.ResetButton();
            amIn10.ResetButton();
            amIn11.ResetButton();
            amIn12.ResetButton();
            amIn13.ResetButton();
            amIn14.ResetButton();
            amIn15.ResetButton();
        }

        /// <summary>
        /// Pushes one slider's value to the model as soon as it changes. The switch picks the
        /// parameter by control name.
        /// </summary>
        private void slider_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Events that report no real change are ignored, so an unchanged value is not written
            // again.
            if (e.OldValue != e.NewValue)
            {
                TextSlider ctrl = sender as TextSlider;
                // The switch matches on the XAML x:Name, so renaming a slider there sends its
                // changes to the default branch, which does nothing.
                switch (ctrl.Name)
                {
                    case "sliderGain":
                        {
                            // Gain and ratio pass the extra "" and 32768 arguments; hold time
                            // passes only the value.
                            Global.ms.mixInfo.SetPropertyByCtrolName("P_GAIN", 0, sliderGain.Value, "", 32768); break;
                        }
                    case "sliderRatio":
                        {
                            Global.ms.mixInfo.SetPropertyByCtrolName("P_RATIO", 0, sliderRatio.Value, "", 32768); break;
                        }
                    case "sliderTime":
                        {
                            Global.ms.mixInfo.SetPropertyByCtrolName("P_TIME", 0, sliderTime.Value); break;
                        }
                    default: break;
                }
            }
        }

        /// <summary>A click turns the senior mix on or off.</summary>
        private void btnSenior_Click(object sender, RoutedEventArgs e)
        {
            btnSenior.IsSelected = !btnSenior.IsSelected;
        }

        /// <summary>
        /// Writes the senior-mix toggle to the model as soon as its selection changes.
        /// </summary>
        private void btnSenior_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (e.OldValue != e.NewValue)
            {
                // The selection is sent as 1 when selected and 0 when cleared.
                Global.ms.mixInfo.SetPropertyByCtrolName("P_SENIOR_MIX", 0, btnSenior.IsSelected ? 1 : 0);
            }
        }

        #endregion

        /// <summary>
        /// 设置通道名字
        /// </summary>
        public void ResetChannelName()
        {
            // Does nothing when no device model is loaded.
            if (Global.ms != null)
            {
                foreach (AutoMixChannel amch in AutoInList.Where(d => d.Visibility == Visibility.Visible))
                {
                    // Names are indexed by ChannelIndex directly, not ChannelIndex + 1, so amIn8
                    // reads mGainNames[18].
                    amch.ChannelName = Global.ms.mixInfo.mGainNames[amch.ChannelIndex];
                }
            }
        }
    }
}
