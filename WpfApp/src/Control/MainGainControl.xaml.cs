/*
 * Shows and sets a device's main gain in dB through a slider and a text label. Moving the slider
 * converts the dB value to a device value and sends it, either as render volume or as parameter
 * 0x20/0x1520, depending on the device's CurMainIndex. Device updates go the other way:
 * UpdataSliderValue pushes the current value onto dicStack and starts a 30 ms timer. The timer's
 * handler pops the value on a timer thread, converts it to dB and sets the slider through the
 * dispatcher. dicStack is shared by both threads and guarded by lock(this).
 */
using AppControl;
using AppHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;
using WpfApp;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// MainGainControl.xaml 的交互逻辑
    /// </summary>
    public partial class MainGainControl : UserControl
    {
        /// <summary>
        /// Bounds passed, along with 13 and -80, to every DevMess conversion here. The read path
        /// and the write path use the same four arguments, so a value converts back and forth
        /// between them consistently.
        /// </summary>
        internal double min;
        internal double max;
        double oldMainval;
        Stack dicStack;
        System.Timers.Timer updateTimer;
        DataRow _row;
        DevRelatedInfo _curDevRel;

        public MainGainControl()
        {
            InitializeComponent();

            dicStack = new Stack();

            // Starts disabled and runs only while queued values wait; the handler stops it once
            // dicStack is empty.
            updateTimer = new System.Timers.Timer();
            updateTimer.Enabled = false;
            updateTimer.Interval = 30;
            updateTimer.Elapsed += new System.Timers.ElapsedEventHandler(UpdateTimer_Elapsed);
        }

        void CSysMess_CurLanguageChanged()
        {
        }

        public bool Reset()
        {
            slider.SliderValue = this.min;
            return true;
        }

        public void ResetSlider()
        {
            this.slider.Reset();
            this.txtMainOut.Text = string.Format("{0}dB", 0);
        }

        /// <summary>
        /// Each tick handles one entry, the most recently pushed, so several queued values are
        /// shown newest first, one per tick.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (this)
            {
                string key = "";
                string value = "";
                if (dicStack.Count > 0)
                {
                    DictionaryEntry de = (DictionaryEntry)dicStack.Pop();
                    key = de.Key.ToString();
                    value = de.Value.ToString();
                }

                if (value != "")
                {
                    double db = DevMess.ValTodB((double)Convert.ToInt32(value), min, max, 13, -80);
                    // Example: a device value that converts to -12.6 dB, with the slider at -12,
                    // casts to -12 on both sides, so nothing is redrawn.
                    if ((int)db == (int)this.slider.SliderValue)
                        return;

                    // System.Timers.Timer raises Elapsed on a pool thread, so the slider and label
                    // are changed on the UI thread.
                    this.txtMainOut.Dispatcher.BeginInvoke(
                    new System.Windows.Forms.MethodInvoker(() =>
                    {
                        this.slider.SliderValue = (int)db;
                        this.txtMainOut.Text = string.Format("{0}dB", (int)this.slider.SliderValue);
                    }));
                }

                // Stopping only when the stack is empty lets the remaining entries be handled on
                // later ticks.
                if (dicStack.Count == 0)
                    updateTimer.Stop();

            }
        }

        private void slMainGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // With no device, or one not yet loaded, the move is neither shown in the label nor
            // sent.
            if (this.CurMess == null || !this.CurMess.IsLoaded)
                return;

            //发参数
            uint val = (uint)DevMess.GetValue((int)((Slider)sender).Value, min, max, 13, -80);

            DevMess dm = null;
            if (this.CurDevRel != null
                && this._curDevRel.Dev != null
                && this._curDevRel.Dev.Mess != null)
                dm = _curDevRel.Dev.Mess;

            this.txtMainOut.Text = string.Format("{0}dB", (int)((Slider)sender).Value);

            // With CurMainIndex 1 the gain goes to the render volume. Otherwise it is written as
            // parameter 0x20/0x1520, the same one UpdataSliderValue reads back.
            if (dm != null && dm.CurMainIndex == 1)
            {
                AudioOut instance = SingletonProvider<AudioOut>.CreateInstance();
                // The AudioOut singleton's gain is turned into dB and back into a device value, so
                // it compares with val in the same units.
                double dbInit = AudioOut.GainSliderConvertdB(instance.Gain);
                double valInit = DevMess.GetValue((int)dbInit, min, max, 13, -80);
                int iChMax = 0;
                if (this.CurMess is WpfApp.ViewModel.MY8AUDIODSP)
                {
                    WpfApp.ViewModel.MY8AUDIODSP vm = this.CurMess as WpfApp.ViewModel.MY8AUDIODSP;
                    iChMax = vm.MaxInput;
                }

                //输入被静音
                bool bMainInMute = true;
                // Channel 1 and every even channel are looked up with usertype 2003, the other odd
                // ones with 2004: channels 1, 2 and 4 give 2003, while 3 and 5 give 2004. Quotes
                // in the device name are doubled for the DataTable filter.
                for (int i = 1; i <= iChMax; i++)
                {
                    int userType = 0;
                    if ((i == 1) || (i % 2) == 0)
                        userType = 2003;
                    else
                        userType = 2004;
                    var items = DevCmd.DevDataRowManageDt.Select(
                                    string.Format("comboxText='{0}' and comboxIndex={1} and Device='{2}' and usertype='{3}'", "chMute", i, (this._curDevRel.DevName ?? "").Replace("'", "''"), userType));
                    // A channel with no row changes nothing, and the first row whose value is "0"
                    // ends the search. With MaxInput 0, as for any device that is not a
                    // MY8AUDIODSP, no channel is checked and the flag stays true.
                    if (items.Length > 0)
                    {
                        string s = items[0]["value"].ToString();
                        if ("0" == s)
                        {
                            bMainInMute = false;
                            break;
                        }
                    }
                }

                if (val != valInit && bMainInMute == false)
                {
                    _row["Value"] = this.slider.SliderValue;
                    ((AppControl.AudioIn)instance.Input).AudioInRenderMute(_row);
                    _row["Value"] = slider.SliderValue;
                    ((AppControl.AudioIn)instance.Input).AudioInRenderMute(_row);
                }

                dm.SetRenderVol(slider.SliderValue);
            }
            else
                dm.setCurDevHLData(0x20, 0x1520, val);
        }

        /// <summary>Shows the main level the device has: queues it for the timer, which puts it on the slider.</summary>
        public void UpdataSliderValue()
        {
            if (this.CurMess == null)
                return;
            // The same parameter pair the slider writes in its non-render branch.
            string key = DevMess.HLKey(0x20, 0x1520);
            // Locked because the timer thread pops from the same stack.
            lock (this)
                dicStack.Push(new DictionaryEntry(key, this.CurMess.GetParam(key).Value));
            updateTimer.Start();
        }

        public DevRelatedInfo CurDevRel
        {
            set
            {
                this._curDevRel = value;

                // value must not be null, since CompID is read right after storing it. For the
                // host component the slider keeps its value; any other component starts at 0 dB.
                if (value.CompID == (int)COMP_TYPE_E.COMP_TYPE_HOST)
                    return;

                this.Dispatcher.BeginInvoke(
               new System.Windows.Forms.MethodInvoker(() =>
               {
                   this.slider.SliderValue = 0;
                   this.txtMainOut.Text = "0dB";
               }));
            }
            get
            {
                return this._curDevRel;
            }
        }

        /// <summary>
        /// Null when no relation or no device is set, which makes the slider handler and
        /// UpdataSliderValue do nothing.
        /// </summary>
        public DevMess CurMess
        {
            get
            {
                if (this._curDevRel == null || this._curDevRel.Dev == null)
                    return null;
                return this._curDevRel.Dev.Mess;
            }
        }
    }
}
