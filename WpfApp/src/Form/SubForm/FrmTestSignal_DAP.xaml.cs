/*
 * Builds the four input-source combo boxes of the test-signal dialog and passes button, slider and
 * selection changes to the device through DevRelated. On Loaded, BindData gathers the options: one
 * Test channel for each of the first two device entries, then every DPA and every DAI device. It
 * shares that one list across all four boxes, seeds SelectedSource1 to SelectedSource4 from
 * DevRelated.DevMess and gives the sliders DevMess as data context. Buttons call SetTestSignal,
 * sliders call SetTestSignalPara, and the first box calls DevTestSignalIptSet. The loadingDM flag
 * keeps selection events raised by the code itself from reaching the device, and handlers turn
 * exceptions into message boxes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using WpfApp.Control;
using DevOperate;
using AppControl;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// Interaction logic for FrmTestSignal_DAP.xaml
    /// </summary>
    public partial class FrmTestSignal_DAP : FrmWinBase
    {
        public new event SourceChangeEvents SourceSelectedChanged;
        /// <summary>
        /// Combo boxes and labels of rows 0 to 3, listed in the same order in BindData, so index i
        /// in each list refers to the same row.
        /// </summary>
        private List<MyComboBox> comlst;
        private List<TextBlock> txtlst;
        /// <summary>
        /// True while code is itself changing selections (in BindData and inside
        /// comSrcIn_SelectionChanged), so comSrcIn_SelectionChanged ignores the SelectionChanged
        /// events those writes raise.
        /// </summary>
        private bool loadingDM = false;
        /// <summary>
        /// Display names of DPA channels whose control mode has the Dante flag, and below, of every
        /// DAI channel; ResetComboBox compares their lengths with the item counts of comSrcIn3 and
        /// comSrcIn2.
        /// </summary>
        private string[] dantechan;
        private string[] digitalchan;
        Dictionary<string, Stack> dicStack;
        System.Timers.Timer updateTimer;

        public FrmTestSignal_DAP()
        {
            InitializeComponent();
        }

        private void FrmTestSignal_Loaded(object sender, RoutedEventArgs e)
        {
            BindData();
        }
        //以下定义局部方法
        private void BindData()
        {
            // Raised first so that the SelectionChanged events caused by SetBinding and by the
            // SelectedSource writes below are ignored; it is lowered only after ResetBinding has
            // run.
            loadingDM = true;
            List<Param> sources = new List<Param>();
            txtlst = new List<TextBlock>()
            {
                txtSrcIn0,txtSrcIn1,txtSrcIn2,txtSrcIn3
            };
            comlst = new List<MyComboBox>()
            {
                comSrcIn0,comSrcIn1,comSrcIn2,comSrcIn3
            };
            lastSetSource = null;
            DevMess dm = DevRelated.DevMess;

            Factory fDAP = Operations.GetFactoryByType(DevType.DPA);
            Factory fDAI = Operations.GetFactoryByType(DevType.DAI);
            // Keeps only channels whose control value converts to a byte and carries the Dante
            // flag, and maps each to its display name through CommonBind.SourceChannelDic, keyed
            // by the channel's uint feature value.
            var dantechs = fDAP.DeviceChannels.Where(x => x.ControlMode.CtrlVal.TryConvert(out byte ctrl) && ((CtrlMode)ctrl).HasFlag(CtrlMode.Dante))
                .Select(x => CommonBind.SourceChannelDic[x.BaseChannel.FeatureVal.Cast<uint>()]);
            var digitechs = fDAI.DeviceChannels.Select(x => CommonBind.SourceChannelDic[x.BaseChannel.FeatureVal.Cast<uint>()]);
            dantechan = dantechs.ToArray();
            digitalchan = digitechs.ToArray();


            // Adds one option for each of the first two DeviceParams entries: the first Test-mode
            // channel of that entry's device type with a non-empty display name, taken as a
            // (control ID, name) pair.
            for (int i = 0; i < 2; ++i)
            {
                var devpar = dm.DeviceParams;
                var testChannel = Operations.GetFactoryByType((DevType)devpar[i].Key)
                        .DeviceChannels.Where(x => x.ControlMode.CtrlVal.TryConvert(out byte ctrl) && ((CtrlMode)ctrl).HasFlag(CtrlMode.Test))
                        .Select(x => Tuple.Create(x.ControlID.CtrlVal.Cast<byte>(),
                        CommonBind.SourceChannelDic[x.BaseChannel.FeatureVal.Cast<uint>()])).FirstOrDefault(x => x.Item2 != "");
                // Key, shown in the box, is the control ID. Value packs a device type into the top
                // byte and the ID into the low bits, using ANC on the first pass and AI on the
                // second whatever the entry's own key; for example, ID 3 on the first pass gives
                // ((uint)ANC << 24) + 3.
                sources.Add(new Param() { Key = testChannel.Item1.ToString(), Value = ((uint)(i == 0 ? DevType.ANC : DevType.AI)<<24) + testChannel.Item1 });
            }

            // DPA entries follow the two microphone options and DAI entries come last, which fixes
            // the order of items in every box.
            foreach (var d in dm.DeviceParams.GetDeviceList(DevType.DPA))
            {
                sources.Add(d);
            }
            foreach (var d in dm.DeviceParams.GetDeviceList(DevType.DAI))
            {
                sources.Add(d);
            }
            // All four boxes share the one list as their items; row i binds SelectedValue two-way
            // to the dialog's SelectedSource(i+1) (ResetBinding makes the dialog their data
            // context), with values taken from each Param's Value.
            for (int i = 0; i < 4; ++i)
            {
                comlst[i].ItemsSource = sources;
                comlst[i].DisplayMemberPath = "Key";
                comlst[i].SelectedValuePath = "Value";
                comlst[i].SetBinding(MyComboBox.SelectedValueProperty, new Binding("SelectedSource" + (i+1).ToString()) { Mode = BindingMode.TwoWay, });
            }
            // Seeds use the same packed form as Value: the main microphone channel under ANC, the
            // station microphone channel under AI, and channel 1 for DPA and DAI; for example,
            // StationMicChannel 2 gives ((int)AI << 24) + 2.
            SelectedSource1 = ((int)DevType.ANC << 24) + dm.MainMicChannel;
            SelectedSource2 = ((int)DevType.AI << 24) + dm.StationMicChannel;
            SelectedSource3 = ((int)DevType.DPA << 24) + 1;
            SelectedSource4 = ((int)DevType.DAI << 24) + 1;
            sliderSine.DataContext = dm;
            sliderSineFreq.DataContext = dm;
            sliderWhite.DataContext = dm;
            sliderPink.DataContext = dm;
            ResetBinding();
            loadingDM = false;
        }

        /// <summary>
        /// Clears the three selection flags, then rebinds the three signal buttons two-way to the
        /// WhiteNoiseTest, PinkNoiseTest and SineWaveTest paths of their data context.
        /// </summary>
        private void ResetButton()
        {
            SineSelected = false;
            WhiteSelected = false;
            PinkSelected = false;
            btnWhite.SetBinding(SelectableButton.IsSelectedProperty, new Binding("WhiteNoiseTest") { Mode = BindingMode.TwoWay, });
            btnPink.SetBinding(SelectableButton.IsSelectedProperty, new Binding("PinkNoiseTest") { Mode = BindingMode.TwoWay, });
            btnSine.SetBinding(SelectableButton.IsSelectedProperty, new Binding("SineWaveTest") { Mode = BindingMode.TwoWay, });
        }

        private void ResetComboBoxItem()
        {
        }

        /// <summary>
        /// For each dicStack entry, pops items and removes the matching value from a copy of the
        /// four current selections until either runs out; a popped string that does not convert to
        /// int removes dev.Key.GenDevSrc() minus one instead. Leftover selections are pushed back
        /// and added as items. For example, selections A, B, C, D with pops "A" and "C" leave B and
        /// D; both are pushed, and the first box receives D, then B.
        /// </summary>
        private void ResetComboBox()
        {
            var src = new int[] { SelectedSource1, SelectedSource2, SelectedSource3, SelectedSource4 };
            foreach (var dev in dicStack)
            {
                var set = src.ToList();
                var stack = dev.Value;
                while (stack.Count > 0 && set.Count > 0)
                {
                    var item = stack.Pop();
                    var s = item as string;
                    set.Remove(s.TryConvert(out int i) ? i : dev.Key.GenDevSrc() + -1);
                }
                foreach(var v in set)
                {
                    stack.Push(v);
                }
                // The inner loop empties the set while handling the first box, so only comlst[0]
                // receives the leftover values.
                foreach(var combox in comlst)
                {
                    while (set.Count > 0)
                    {
                        combox.Items.Add(set.Last());
                        set.Remove(set.Last());
                    }
                }
            }

            // The two microphone rows can change only while MicTest is None; row 2 stays enabled
            // while digitalchan has more names than the box has items, and row 3 likewise with
            // dantechan.
            comSrcIn0.IsEnabled = DevRelated.DevMess.MicTest == DevType.None;
            comSrcIn1.IsEnabled = DevRelated.DevMess.MicTest == DevType.None;
            comSrcIn2.IsEnabled = digitalchan.Length > comSrcIn2.Items.Count;
            comSrcIn3.IsEnabled = dantechan.Length > comSrcIn3.Items.Count;
        }

        /// <summary>
        /// The click switches IsSelected (and with it the device data's flag it is bound to); on
        /// sends the signal, off sends 0 through SetTestSignal. The pink and white handlers below
        /// follow the same pattern.
        /// </summary>
        private void btnSine_Click(object sender, RoutedEventArgs e)
        {
            bool? selected = btnSine.IsSelected = !btnSine.IsSelected;
            ushort param = selected == true ? (ushort)SignalType.Sine : (ushort)0;
            try
            {
                SetTestSignal(param);
            }
            catch(Exception ex)
            {
                MMessageBox.Show("ох▓Р║НлС", "Уо╛ь╜Ыг║" + ex.Message);
            }
        }

        private void btnPink_Click(object sender, RoutedEventArgs e)
        {
            bool? selected = btnPink.IsSelected = !btnPink.IsSelected;
            ushort param = selected == true ? (ushort)SignalType.Pink : (ushort)0;
            try
            {
                SetTestSignal(param);
            }
            catch (Exception ex)
            {
                MMessageBox.Show("ох▓Р║НлС", "Уо╛ь╜Ыг║" + ex.Message);
            }
        }

        private void btnWhite_Click(object sender, RoutedEventArgs e)
        {
            bool? selected = btnWhite.IsSelected = !btnWhite.IsSelected;
            ushort param = selected == true ? (ushort)SignalType.White : (ushort)0;
            try
            {
                SetTestSignal(param);
            }
            catch (Exception ex)
            {
                MMessageBox.Show("ох▓Р║НлС", "Уо╛ь╜Ыг║" + ex.Message);
            }
        }

        /// <summary>
        /// Stops the timer while UpdateSource runs so elapsed events cannot overlap; if
        /// UpdateSource throws, Start is skipped, and polling stays stopped after the message box.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                updateTimer.Stop();
                UpdateSource();
                updateTimer.Start();
            }
            catch (Exception ex)
            {
                MMessageBox.Show("ох▓Р║НлС", "Уо╛ь╜Ыг║" + ex.Message);
            }
        }

        /// <summary>
        /// The slider value is truncated to int and then cast to byte in an unchecked context, so
        /// values above 255 wrap (300 becomes 44); only the level argument is set, and the
        /// frequency argument is null.
        /// </summary>
        private void sliderWhite_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                SetTestSignalPara(SignalType.White, null, (byte)(int)e.NewValue);
            }
            catch (Exception ex)
            {
                MMessageBox.Show("ох▓Р║НлС", "Уо╛ь╜Ыг║" + ex.Message);
            }
        }

        private void sliderPink_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                SetTestSignalPara(SignalType.Pink, null, (byte)(int)e.NewValue);
            }
            catch (Exception ex)
            {
                MMessageBox.Show("ох▓Р║НлС", "Уо╛ь╜Ыг║" + ex.Message);
            }
        }

        private void sliderSine_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                SetTestSignalPara(SignalType.Sine, null, (byte)(int)e.NewValue);
            }
            catch (Exception ex)
            {
                MMessageBox.Show("ох▓Р║НлС", "Уо╛ь╜Ыг║" + ex.Message);
            }
        }

        /// <summary>
        /// Frequency is truncated and raised to at least 20 before the short cast: 5.7 gives 20,
        /// 1000.9 gives 1000; the level argument is null.
        /// </summary>
        private void sliderSineFreq_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                SetTestSignalPara(SignalType.Sine, (short)Math.Max(20, (int)e.NewValue), null);
            }
            catch (Exception ex)
            {
                MMessageBox.Show("ох▓Р║НлС", "Уо╛ь╜Ыг║" + ex.Message);
            }
        }

        /// <summary>
        /// Picks the input channel by the current factory type: ANC takes MainMicChannel, AI takes
        /// StationMicChannel, and the others take channel 1. DevSourceComb is given seven types for
        /// ANC and AI, five for DPA and DAI, and CSIO alone for CSIO, applied to both the live
        /// DeviceParams and the launch sources stored by SetSettingsFile; any other type returns
        /// with nothing changed.
        /// </summary>
        private void InputSourceChannel_SelectedChanged(object sender, EventArgs e)
        {
            int iptSrcChan;
            string source;
            string sourcelaunch;
            var devParams = DevRelated.DevMess.DeviceParams;
            var launch = SetSettingsFile.GetDeviceSource(out sourcelaunch);
            switch (DevRelated.MyDevice.FactoryType)
            {
                case DevType.ANC:
                    iptSrcChan = DevRelated.DevMess.MainMicChannel;
                    source = devParams.DevSourceComb(DevType.ANC, DevType.AI, DevType.DPA, DevType.DAI, DevType.PC, DevType.MPA, DevType.CSIO);
                    sourcelaunch = launch.DevSourceComb(DevType.ANC, DevType.AI, DevType.DPA, DevType.DAI, DevType.PC, DevType.MPA, DevType.CSIO);
                    break;
                case DevType.AI:
                    iptSrcChan = DevRelated.DevMess.StationMicChannel;
                    source = devParams.DevSourceComb(DevType.ANC, DevType.AI, DevType.DPA, DevType.DAI, DevType.PC, DevType.MPA, DevType.CSIO);
                    sourcelaunch = launch.DevSourceComb(DevType.ANC, DevType.AI, DevType.DPA, DevType.DAI, DevType.PC, DevType.MPA, DevType.CSIO);
                    break;
                case DevType.DPA:
                    iptSrcChan = 1;
                    source = devParams.DevSourceComb(DevType.DPA, DevType.DAI, DevType.PC, DevType.MPA, DevType.CSIO);
                    sourcelaunch = launch.DevSourceComb(DevType.DPA, DevType.DAI, DevType.PC, DevType.MPA, DevType.CSIO);
                    break;
                case DevType.DAI:
                    iptSrcChan = 1;
                    source = devParams.DevSourceComb(DevType.DPA, DevType.DAI, DevType.PC, DevType.MPA, DevType.CSIO);
                    sourcelaunch = launch.DevSourceComb(DevType.DPA, DevType.DAI, DevType.PC, DevType.MPA, DevType.CSIO);
                    break;
                case DevType.CSIO:
                    iptSrcChan = 1;
                    source = devParams.DevSourceComb(DevType.CSIO);
                    sourcelaunch = launch.DevSourceComb(DevType.CSIO);
                    break;

                default:
                    return;
            }
            comSrcIn0.ItemsSource.ResetComBox(comSrcIn0, comSrcIn0.SelectedValue.Cast<int>(), source, sourcelaunch);
            comSrcIn1.ItemsSource.ResetComBox(comSrcIn1, comSrcIn1.SelectedValue.Cast<int>(), source, sourcelaunch);
            // Row 2 gets the packed source (factory type in the top byte, channel below), and the
            // pair {factory type, channel} is stored through SetDeviceSource under the factory type.
            comSrcIn2.SelectedValue = ((int)DevRelated.MyDevice.FactoryType << 24) + iptSrcChan;

            SetSettingsFile.SetDeviceSource(
                DevRelated.MyDevice.FactoryType,
                new int[] { (int)DevRelated.MyDevice.FactoryType, iptSrcChan });
        }

        /// <summary>
        /// DevTestSignalOn runs on every click with the first box's packed source and level 0; when
        /// the toggled WhiteSelected is now false, DevTestSignalOff follows, so switching off sends
        /// on and then off. The sine and pink handlers below do the same, the sine one also passing
        /// DevMess.SineFreq.
        /// </summary>
        private void btnWhiteSelected_Click(object sender, RoutedEventArgs e)
        {
            int sel = comSrcIn0.SelectedValue.Cast<int>();
            btnWhiteSelected.SetBinding(SelectableButton.IsSelectedProperty, new Binding("WhiteSelected") { Mode = BindingMode.TwoWay, });
            WhiteSelected = !WhiteSelected;
            DevRelated.DevTestSignalOn(sel, SignalType.White, 0);
            if (WhiteSelected == false)
                DevRelated.DevTestSignalOff();
        }

        private void btnSineSelected_Click(object sender, RoutedEventArgs e)
        {
            int sel = comSrcIn0.SelectedValue.Cast<int>();
            btnSineSelected.SetBinding(SelectableButton.IsSelectedProperty, new Binding("SineSelected") { Mode = BindingMode.TwoWay, });
            SineSelected = !SineSelected;
            DevRelated.DevTestSignalOn(sel, SignalType.Sine, 0, DevRelated.DevMess.SineFreq);
            if (SineSelected == false)
                DevRelated.DevTestSignalOff();
        }

        private void btnPinkSelected_Click(object sender, RoutedEventArgs e)
        {
            int sel = comSrcIn0.SelectedValue.Cast<int>();
            btnPinkSelected.SetBinding(SelectableButton.IsSelectedProperty, new Binding("PinkSelected") { Mode = BindingMode.TwoWay, });
            PinkSelected = !PinkSelected;
            DevRelated.DevTestSignalOn(sel, SignalType.Pink, 0);
            if (PinkSelected == false)
                DevRelated.DevTestSignalOff();
        }

        /// <summary>
        /// Wired only to comSrcIn0. Skips events raised while loadingDM is set, and sets the flag
        /// itself so that writing SelectedSource1, which can change the selection again through the
        /// two-way binding, does not re-enter this handler.
        /// </summary>
        private void comSrcIn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (loadingDM == false)
                {
                    loadingDM = true;
                    int src = SelectedSource1 = comSrcIn0.SelectedValue.Cast<int>();
                    int devType = src.GenDevSrc();
                    int channel = src.GenChanSrc();
                    DevRelated.DevTestSignalIptSet((DevType)devType, channel);
                    loadingDM = false;
                }

            }
            catch (Exception ex)
            {
                // Lowered here too, so a failed send does not leave later selections ignored.
                loadingDM = false;
                MMessageBox.Show("ох▓Р║НлС", "Уо╛ь╜Ыг║" + ex.Message);
            }
        }

        /// <summary>
        /// The sources chosen in rows 0 to 3 (device type in the top byte, channel below), and the
        /// one UpdateSource last sent (null: none yet).
        /// </summary>
        public int SelectedSource1 { get; set; }
        public int SelectedSource2 { get; set; }
        public int SelectedSource3 { get; set; }
        public int SelectedSource4 { get; set; }
        private int? lastSetSource;
        /// <summary>The generators the selection buttons chose.</summary>
        public bool WhiteSelected { get; set; }
        public bool PinkSelected { get; set; }
        public bool SineSelected { get; set; }

        /// <summary>
        /// The selection buttons bind to this dialog, the signal buttons (ResetButton) to the
        /// device's data.
        /// </summary>
        private void ResetBinding()
        {
            DataContext = this;
            btnWhite.DataContext = btnPink.DataContext = btnSine.DataContext = DevRelated.DevMess;
            ResetButton();
        }

        /// <summary>
        /// Switches the generator: 0 off, otherwise that SignalType from the first row's source, at
        /// the level of its slider.
        /// </summary>
        private void SetTestSignal(ushort param)
        {
            if (param == 0)
            {
                DevRelated.DevTestSignalOff();
                return;
            }
            TextSlider slider = param == (ushort)SignalType.White ? sliderWhite : param == (ushort)SignalType.Pink ? sliderPink : sliderSine;
            DevRelated.DevTestSignalOn(SelectedSource1, (SignalType)param, (byte)(int)slider.Value, DevRelated.DevMess.SineFreq);
        }

        /// <summary>
        /// A new sine frequency is kept; a new level or frequency reaches the device only for the
        /// generator that is on (null keeps the one it has).
        /// </summary>
        private void SetTestSignalPara(SignalType type, short? freq, byte? level)
        {
            DevMess dm = DevRelated.DevMess;
            if (freq.HasValue)
                dm.SineFreq = freq.Value;
            if (dm.TestSignal == type)
                DevRelated.DevTestSignalOn(SelectedSource1, type, level ?? dm.TestLevel, dm.SineFreq);
        }

        /// <summary>Sends the first row's source to the device when it is not the one last sent.</summary>
        private void UpdateSource()
        {
            if (lastSetSource == SelectedSource1)
                return;
            DevRelated.DevTestSignalIptSet((DevType)SelectedSource1.GenDevSrc(), SelectedSource1.GenChanSrc());
            lastSetSource = SelectedSource1;
        }
    }
}
