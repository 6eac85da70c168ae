/*
 * A dialog that switches one of three test-signal generators (white noise, pink noise, sine) on or
 * off for the current device, sets their levels and the sine frequency, and picks the input of
 * four channels. Each generator click clears all three buttons and selects the clicked one if it
 * was off. When switching on, it sends an input routing command and records it on a stack kept per
 * device guid. When switching off, it pops the top record and raises SourceSelectedChanged with a
 * routing that starts with "!", which the form's own handler sends to the device. Sine frequency
 * changes go out through a one-second one-shot timer, so a value is sent once the changes pause
 * for a second.
 */
using WpfApp.Control;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmTestSignal.xaml 的交互逻辑
    /// </summary>
    public partial class FrmTestSignal : FrmWinBase
    {
        /// <summary>
        /// This event is raised on every generator click with the device guid and the routing text.
        /// The text is empty when an off click finds no record.
        /// </summary>
        public event SourceChangeEvents SourceSelectedChanged;

        /// <summary>
        /// The routing records of the generators, kept per device guid. The first push holds (guid,
        /// first selected input) and every later push holds ("OUTPUT", guid).
        /// </summary>
        private Dictionary<string, Stack> dicStack = new Dictionary<string, Stack>();
        /// <summary>
        /// A one-shot timer that delays the sine frequency command. Any generator click stops it.
        /// </summary>
        private System.Timers.Timer updateTimer = null;

        public FrmTestSignal() : base()
        {
            InitializeComponent();

        }

        private void FrmTestSignal_Loaded(object sender, RoutedEventArgs e)
        {
            BindData();
        }

        private void BindData()
        {
            this.updateTimer = new System.Timers.Timer();
            // With AutoReset false, Elapsed fires once per Start, so each send needs a new Start.
            this.updateTimer.AutoReset = false;
            this.updateTimer.Interval = 1000;
            this.updateTimer.Elapsed += this.UpdateTimer_Elapsed;
            this.btnSine.Click += this.btnSine_Click;
            this.btnPink.Click += this.btnPink_Click;
            this.btnWhite.Click += this.btnWhite_Click;
            this.sliderWhite.SliderValueChanged += this.sliderWhite_SliderValueChanged;
            this.sliderPink.SliderValueChanged += this.sliderPink_SliderValueChanged;
            this.sliderSine.SliderValueChanged += this.sliderSine_SliderValueChanged;
            this.sliderSineFreq.SliderValueChanged += this.sliderSineFreq_SliderValueChanged;
            iscChn1.SelectedChanged += InputSourceChannel_SelectedChanged;
            iscChn2.SelectedChanged += InputSourceChannel_SelectedChanged;
            iscChn3.SelectedChanged += InputSourceChannel_SelectedChanged;
            iscChn4.SelectedChanged += InputSourceChannel_SelectedChanged;
            iscChn1.BeforeSelectedChanged += InputSourceChannel_BeforeSelectedChanged;
            iscChn2.BeforeSelectedChanged += InputSourceChannel_BeforeSelectedChanged;
            iscChn3.BeforeSelectedChanged += InputSourceChannel_BeforeSelectedChanged;
            iscChn4.BeforeSelectedChanged += InputSourceChannel_BeforeSelectedChanged;

            // plugInfo is what InputSourceChannel_SelectedChanged passes to eSwtichInput for that
            // channel.
            iscChn1.plugInfo = new string[] { "INPUT", "1" };
            iscChn2.plugInfo = new string[] { "INPUT", "2" };
            iscChn3.plugInfo = new string[] { "INPUT", "3" };
            iscChn4.plugInfo = new string[] { "INPUT", "4" };

            // The form subscribes to its own event, so a switch-off routing raised by a click is
            // also sent by FrmTestSignal_SourceSelectedChanged.
            SourceSelectedChanged += new SourceChangeEvents(FrmTestSignal_SourceSelectedChanged);

            international();
        }
        /// <summary>
        /// Handlers are detached while the three buttons are cleared, so the assignments cannot run
        /// the click handlers through Click.
        /// </summary>
        private void ResetButton()
        {
            this.btnWhite.Click -= this.btnWhite_Click;
            this.btnPink.Click -= this.btnPink_Click;
            this.btnSine.Click -= this.btnSine_Click;
            this.btnWhite.IsSelected = false;
            this.btnPink.IsSelected = false;
            this.btnSine.IsSelected = false;
            this.btnWhite.Click += this.btnWhite_Click;
            this.btnPink.Click += this.btnPink_Click;
            this.btnSine.Click += this.btnSine_Click;
        }

        /// <summary>
        /// Worked example with guid A and selectInput[0] of 3. Switching sine on pushes (A,"3") and
        /// then (OUTPUT,A), sends "D2&gt;INPUT:!A,AUDIO.INPUT3,1" and raises "AUDIO.INPUT3,A".
        /// Switching it off pops (OUTPUT,A), raises "!OUTPUT,AUDIO.INPUTA,1" and empties the stack.
        /// Switching pink on while sine is on only adds another (OUTPUT,A), because the stack is
        /// not empty.
        /// </summary>
        private void btnSine_Click(object sender, RoutedEventArgs e)
        {
            // A click cancels any sine frequency send still waiting on the timer.
            this.updateTimer.Stop();
            string routing = "";
            // The click leaves the button as it was: the state it switches to is read before
            // ResetButton, which clears all three buttons.
            bool isSelected = !btnSine.IsSelected;
            ResetButton();
            // The stack is created on first use, so TryGetValue below always finds one.
            if (!dicStack.ContainsKey(Mess.device.guid))
                dicStack[Mess.device.guid] = new Stack();
            if (dicStack.TryGetValue(Mess.device.guid, out Stack stack))
            {
                if (!isSelected)
                {
                    // Only the top entry is used. An empty stack leaves routing empty, and subscribers
                    // still get the event.
                    if (stack.Count > 0 && stack.Pop() is KeyValuePair<string, string> entry)
                    {
                        routing = $"!{entry.Key},AUDIO.INPUT{entry.Value},1";
                    }
                    // The rest of the stack, including the first record, is dropped, so the next
                    // switch-on starts a new stack.
                    dicStack[Mess.device.guid] = new Stack();
                }
                else
                {
                    // dicStack[guid] is the same object as stack here, so these pushes go onto it.
                    if (stack.Count <= 0)
                        dicStack[Mess.device.guid].Push(new KeyValuePair<string, string>(Mess.device.guid, device.DevMessMap[Mess.device.guid].selectInput[0].ToString()));
                    // This pair is pushed on every switch-on, so the top record is always
                    // ("OUTPUT", guid).
                    dicStack[Mess.device.guid].Push(new KeyValuePair<string, string>("OUTPUT", Mess.device.guid));

                    btnSine.IsSelected = true;
                    // This routing does not start with "!", so the form's own handler does not
                    // send it again.
                    routing = $"AUDIO.INPUT{device.DevMessMap[Mess.device.guid].selectInput[0]},{Mess.device.guid}";
                    this.device.Send($"D2>INPUT:!{Mess.device.guid},AUDIO.INPUT{device.DevMessMap[Mess.device.guid].selectInput[0]},1", Mess.device.guid);
                }
            }
            if (SourceSelectedChanged != null)
                SourceSelectedChanged(this, new SourceChangeEventArgs(Mess.device.guid, routing));
        }

        /// <summary>
        /// The pink noise counterpart of btnSine_Click, with the same stack records, command and
        /// event.
        /// </summary>
        private void btnPink_Click(object sender, RoutedEventArgs e)
        {
            this.updateTimer.Stop();
            string routing = "";
            bool isSelected = !btnPink.IsSelected;
            ResetButton();
            if (!dicStack.ContainsKey(Mess.device.guid))
                dicStack[Mess.device.guid] = new Stack();
            if (dicStack.TryGetValue(Mess.device.guid, out Stack stack))
            {
                if (!isSelected)
                {
                    if (stack.Count > 0 && stack.Pop() is KeyValuePair<string, string> entry)
                    {
                        routing = $"!{entry.Key},AUDIO.INPUT{entry.Value},1";
                    }
                    dicStack[Mess.device.guid] = new Stack();
                }
                else
                {
                    if (stack.Count <= 0)
                        dicStack[Mess.device.guid].Push(new KeyValuePair<string, string>(Mess.device.guid, device.DevMessMap[Mess.device.guid].selectInput[0].ToString()));
                    dicStack[Mess.device.guid].Push(new KeyValuePair<string, string>("OUTPUT", Mess.device.guid));

                    btnPink.IsSelected = true;
                    routing = $"AUDIO.INPUT{device.DevMessMap[Mess.device.guid].selectInput[0]},{Mess.device.guid}";
                    this.device.Send($"D2>INPUT:!{Mess.device.guid},AUDIO.INPUT{device.DevMessMap[Mess.device.guid].selectInput[0]},1", Mess.device.guid);

                }
            }
            if (SourceSelectedChanged != null)
                SourceSelectedChanged(this, new SourceChangeEventArgs(Mess.device.guid, routing));

        }

        /// <summary>
        /// The white noise counterpart of btnSine_Click, with the same stack records, command and
        /// event.
        /// </summary>
        private void btnWhite_Click(object sender, RoutedEventArgs e)
        {
            this.updateTimer.Stop();
            string routing = "";
            bool isSelected = !btnWhite.IsSelected;
            ResetButton();
            if (!dicStack.ContainsKey(Mess.device.guid))
                dicStack[Mess.device.guid] = new Stack();
            if (dicStack.TryGetValue(Mess.device.guid, out Stack stack))
            {
                if (!isSelected)
                {
                    if (stack.Count > 0 && stack.Pop() is KeyValuePair<string, string> entry)
                    {
                        routing = $"!{entry.Key},AUDIO.INPUT{entry.Value},1";
                    }
                    dicStack[Mess.device.guid] = new Stack();
                }
                else
                {
                    if (stack.Count <= 0)
                        dicStack[Mess.device.guid].Push(new KeyValuePair<string, string>(Mess.device.guid, device.DevMessMap[Mess.device.guid].selectInput[0].ToString()));
                    dicStack[Mess.device.guid].Push(new KeyValuePair<string, string>("OUTPUT", Mess.device.guid));

                    btnWhite.IsSelected = true;
                    routing = $"AUDIO.INPUT{device.DevMessMap[Mess.device.guid].selectInput[0]},{Mess.device.guid}";
                    this.device.Send($"D2>INPUT:!{Mess.device.guid},AUDIO.INPUT{device.DevMessMap[Mess.device.guid].selectInput[0]},1", Mess.device.guid);

                }
            }
            if (SourceSelectedChanged != null)
                SourceSelectedChanged(this, new SourceChangeEventArgs(Mess.device.guid, routing));


        }

        /// <summary>Sends the sine's new frequency; the timer runs off the window's thread.</summary>
        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Convert.ToInt32 rounds half to even: 440.5 gives 440 and 441.5 gives 442.
            int freq = this.Dispatcher.Invoke(() => System.Convert.ToInt32(sliderSineFreq.Value));
            this.device.Send($"D2>SET:!{Mess.device.guid},AUDIO.SINEFREQ,{freq}", Mess.device.guid);
        }

        private void sliderWhite_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The value is rounded first: -127.4 gives -127 and shows dB, while -127.6 gives -128
            // and shows no unit.
            sliderWhite.Unit = System.Convert.ToInt32(e.NewValue) > -128 ? "dB" : "";
        }

        private void sliderPink_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            sliderPink.Unit = System.Convert.ToInt32(e.NewValue) > -128 ? "dB" : "";
        }

        private void sliderSine_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            sliderSine.Unit = System.Convert.ToInt32(e.NewValue) > -128 ? "dB" : "";
        }

        private void sliderSineFreq_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Each change restarts the one-second wait. While sine is off, nothing is scheduled.
            this.updateTimer.Stop();
            if (!btnSine.IsSelected)
                return;
            // The values are compared after rounding: 1000.2 and 1000.4 both give 1000, so no send
            // is scheduled.
            if (System.Convert.ToInt32(e.NewValue) != System.Convert.ToInt32(e.OldValue))
                this.updateTimer.Start();
        }

        private void InputSourceChannel_SelectedChanged(object sender, EventArgs e)
        {
            InputSourceChannel sourceChannel = (InputSourceChannel)sender;
            // plugInfo, such as {"INPUT","2"} for iscChn2, tells eSwtichInput which input is
            // switched. The cast holds because only the four iscChn controls are wired to this
            // handler.
            Mess.device.Send(device.eSwtichInput(Mess.device.guid, sourceChannel.plugInfo));

            sourceChannel.selectedInputSource = null;
        }

        private void InputSourceChannel_BeforeSelectedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A generator switched off gives the entry on top of its stack ("!OUTPUT,AUDIO.INPUTguid,1"),
        /// which is sent to the device; switching on has sent its own routing already.
        /// </summary>
        private void FrmTestSignal_SourceSelectedChanged(object source, SourceChangeEventArgs e)
        {
            // An empty routing, from an off click on an empty stack, fails this test and sends
            // nothing.
            if (e.Source.StartsWith("!"))
                this.device.Send("D2>INPUT:" + e.Source, e.Guid);
        }

        /// <summary>The texts of the dialog in the language of the table.</summary>
        private void international()
        {
            // GetText looks each key up in the language table of FrmWinBase.
            this.Title = GetText("TestSignal");
            this.btnWhite.Content = GetText("WhiteNoise");
            this.btnPink.Content = GetText("PinkNoise");
            this.btnSine.Content = GetText("SineWave");
        }
    }
}
