/*
 * Drives automatic gain control across two linked units, with paths under "a10" on the local unit
 * and "a20" on the remote unit. A 50 ms timer polls the enable state from both device messages and
 * pushes it to the UI through the Dispatcher. ResetButton and InChannelChanged read the selected
 * channel index from OutChannel + "c03", check the matching channel button and update the chart
 * lines. Channel-button clicks write the chosen index to three parameters across both units, and
 * chart point moves write values to c425 through c429. ResetButton runs again whenever the current
 * device or its data changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections;
using DevOperate;
using System.Timers;
using Common;
using WpfApp.Control;

namespace WpfApp.Control
{
    /// <summary>
    /// AGCControl.xaml 的交互逻辑
    /// </summary>
    public partial class AGCControl : UserControl
    {
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(AGCControl), null);
        public static readonly DependencyProperty SliderBrushProperty = ControlExtend.RegisterProperty("SliderBrush", typeof(Brush), typeof(AGCControl), null);
        public Dictionary<string, SelectableButton> btnChanList;
        Dictionary<string, string> chanList;

        //1表示从左侧点击（例如a11）  0表示右侧点击（例如a21）
        private string[] linkChans;

        Dictionary<string, Stack> dicStack;
        Dictionary<string, Stack> dicRelStack;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so its handler marshals UI
        /// work through the Dispatcher; AutoReset defaults to true, so it keeps firing.
        /// </summary>
        Timer updateTimer;
        DateTime lastTime;

        public static string InChannel
        {
            get
            {
                return "a10";
            }
        }
        public static string OutChannel
        {
            get
            {
                return "a20";
            }
        }

        public DevRelatedInfo CurDevRel
        {
            get
            {
                return SysControl.CurrentDeviceInfo;
            }
        }
        public DevMess CurMess
        {
            get
            {
                // Uses the local unit's message when the local guid equals the current unit guid,
                // otherwise the remote one; null while there is no current device.
                if (CurDevRel == null)
                    return null;
                return CurDevRel.Local.Guid == CurUnitGuid ? CurDevRel.Local.DevMess : CurDevRel.Remote.DevMess;
            }
        }
        string CurUnitGuid
        {
            get
            {
                // The current unit is the primary device when the primary guid matches the current
                // room guid, otherwise the secondary.
                return CurDevRel.Primary.Guid == SysControl.CurrentRoomGuid ? CurDevRel.Primary.Guid : CurDevRel.Secondary.Guid;
            }
        }
        public AGCControl()
        {
            InitializeComponent();
            btnChanList = new[] { btnChan0, btnChan1, btnChan2, btnChan3, btnChan4, btnChan5, btnChan6, btnChan7,
                btnChan8, btnChan9, btnChan10, btnChan11, btnChan12, btnChan13, btnChan14, btnChan15 }.ToDictionary(b => b.Name);
            dicStack = new Dictionary<string, Stack>() { { "a10", new Stack() }, { "a20", new Stack() } };
            dicRelStack = new Dictionary<string, Stack>() { { "a10", new Stack() }, { "a20", new Stack() } };

            sliderTargetThrd.SliderValueChanged += SliderResetLine;
            sliderAttackThrd.SliderValueChanged += SliderResetLine;

            SetLanguage();

            updateTimer = new Timer(50);
            updateTimer.Elapsed += UpdateTimer_Elapsed;
            updateTimer.Start();
            // the timer rests while the panel is off the window, and runs again when it is back
            Loaded += (s, e) => updateTimer.Start();
            Unloaded += (s, e) => updateTimer.Stop();

            // Both global events lead to ResetButton.
            CGlobalVar.m_gSysControl.CurDeviceChanged += CSysMess_CurDeviceChanged;
            CGlobalVar.m_gSysControl.CurDMChanged += CSysMess_CurDMChanged;


            lastTime = DateTime.Now;
        }
        public virtual void SetLanguage()
        {
        }
        public string ChannelType
        {
            get { return (string)GetValue(ChannelTypeProperty); }
            set { SetValue(ChannelTypeProperty, value); }
        }
        public Brush SliderBrush
        {
            get { return (Brush)GetValue(SliderBrushProperty); }
            set { SetValue(SliderBrushProperty, value); }
        }
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Each call replaces linkChans, so after both calls it holds "0A20" and "1A20".
            GetLinkInfo("A10");
            GetLinkInfo("A20");
            lastTime = DateTime.Now;

            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // AGC counts as enabled only when both the local a10C00 and the remote a20C00
                    // have Level 1. Any exception, such as a missing device, is swallowed and
                    // leaves the button unchanged.
                    btnAGCEnable.IsChecked = CurDevRel.Local.DevMess.GetParam(InChannel + "C00").Level == 1 && CurDevRel.Remote.DevMess.GetParam(OutChannel + "C00").Level == 1;
                    ButtonExt.SetIsValid(btnAGCEnable, CurDevRel.RemoteValid);
                }
                catch { }
            }));
        }
        private void GetLinkInfo(string para)
        {
            linkChans = new string[] { "0" + para, "1" + para };
        }
        private void SliderResetLine(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            ResetLine();
        }

        // Each slider writes its value at once, to the parameter its chart point writes (chart_PointMoved).
        private void SliderTargetThrd_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            CGlobalVar.m_gSysControl.SetParam(CurDevRel.Local.DevMess, OutChannel + "c426", (uint)e.NewValue);
        }

        private void SliderAttack_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            CGlobalVar.m_gSysControl.SetParam(CurDevRel.Local.DevMess, OutChannel + "c428", (uint)e.NewValue);
        }

        private void SliderRelease_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            CGlobalVar.m_gSysControl.SetParam(CurDevRel.Local.DevMess, OutChannel + "c427", (uint)e.NewValue);
        }

        private void SliderRatio_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            CGlobalVar.m_gSysControl.SetParam(CurDevRel.Local.DevMess, OutChannel + "c429", (uint)e.NewValue * 65536);
        }

        private void SliderAttackThrd_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            CGlobalVar.m_gSysControl.SetParam(CurDevRel.Local.DevMess, OutChannel + "c425", (uint)e.NewValue);
        }
        #region public method
        public void InChannelChanged()
        {
            if (SysControl.CurrentDeviceInfo == null)
                return;

            // idx 1 to 16 checks btnChan0 to btnChan15, so idx 5 checks btnChan4; 0 or any other
            // value leaves every channel button unchecked.
            int idx = CurMess.GetParamWithoutDefault(OutChannel + "c03").A0;
            btnChan0.IsSelected = idx == 1;
            btnChan1.IsSelected = idx == 2;
            btnChan2.IsSelected = idx == 3;
            btnChan3.IsSelected = idx == 4;
            btnChan4.IsSelected = idx == 5;
            btnChan5.IsSelected = idx == 6;
            btnChan6.IsSelected = idx == 7;
            btnChan7.IsSelected = idx == 8;
            btnChan8.IsSelected = idx == 9;
            btnChan9.IsSelected = idx == 10;
            btnChan10.IsSelected = idx == 11;
            btnChan11.IsSelected = idx == 12;
            btnChan12.IsSelected = idx == 13;
            btnChan13.IsSelected = idx == 14;
            btnChan14.IsSelected = idx == 15;
            btnChan15.IsSelected = idx == 16;

            string path;
            foreach (var item in btnChanList)
            {
                // The first checked button whose Name contains "a10" supplies the path: "a10"
                // becomes "a20" and c425 (attack) or c426 (target) is appended. The slider value
                // is truncated to uint before scaling, so 12.7 becomes 12 and sends 3072.
                if (item.Value.IsSelected == true && item.Value.Name.Contains(InChannel))
                {
                    path = item.Value.Name.Replace(InChannel, OutChannel) + "c425";
                    chart.SetAttackLine(new Param(path, (uint)sliderAttackThrd.Value * 256), true);
                    path = item.Value.Name.Replace(InChannel, OutChannel) + "c426";
                    chart.SetTargetLine(new Param(path, (uint)sliderTargetThrd.Value * 256), true);
                    break;
                }
            }
            ResetLine();
        }
        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo devRel, DevMess mess)
        {
            ResetButton();
        }

        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo devRel, DevMess mess)
        {
            if (mess == CurMess)
                ResetButton();
        }
        public void ResetButton()
        {
            btnAGCEnable.Click -= btnAGCEnable_Click;
            // With no device the panel is disabled and the method returns before the handler is
            // reattached.
            if (CurMess == null)
            {
                IsEnabled = false;
                return;
            }
            else
            {
                IsEnabled = true;
            }

            int idx = CurMess.GetParamWithoutDefault(OutChannel + "c03").A0;
            btnChan0.IsSelected = idx == 1;
            btnChan1.IsSelected = idx == 2;
            btnChan2.IsSelected = idx == 3;
            btnChan3.IsSelected = idx == 4;
            btnChan4.IsSelected = idx == 5;
            btnChan5.IsSelected = idx == 6;
            btnChan6.IsSelected = idx == 7;
            btnChan7.IsSelected = idx == 8;
            btnChan8.IsSelected = idx == 9;
            btnChan9.IsSelected = idx == 10;
            btnChan10.IsSelected = idx == 11;
            btnChan11.IsSelected = idx == 12;
            btnChan12.IsSelected = idx == 13;
            btnChan13.IsSelected = idx == 14;
            btnChan14.IsSelected = idx == 15;
            btnChan15.IsSelected = idx == 16;

            // The path embeds idx in hex, so idx 11 gives "a20c42b5"; with idx 0 no release line
            // is set.
            if (0 != idx)
                chart.SetReleaseLine(new Param(OutChannel + "c42" + idx.ToString("x") + "5", (uint)sliderRelease.Value * 256), true);

            try
            {
                btnAGCEnable.IsChecked = CurDevRel.Local.DevMess.GetParam(InChannel + "C00").Level == 1 && CurDevRel.Remote.DevMess.GetParam(OutChannel + "C00").Level == 1;
            }
            catch (Exception e)
            {
                // The panel is disabled, but the refresh still continues and reattaches the
                // handler.
                IsEnabled = false;
            }

            btnAGCEnable.Click += btnAGCEnable_Click;
            ResetSmallAGC();
            ResetLine();

            // The chart and all sixteen channel buttons stay enabled whichever channel the device
            // reports, so the choice can be changed again.
            chart.Enabled(true);

            btnChan0.IsEnabled = true;
            btnChan1.IsEnabled = true;
            btnChan2.IsEnabled = true;
            btnChan3.IsEnabled = true;
            btnChan4.IsEnabled = true;
            btnChan5.IsEnabled = true;
            btnChan6.IsEnabled = true;
            btnChan7.IsEnabled = true;
            btnChan8.IsEnabled = true;
            btnChan9.IsEnabled = true;
            btnChan10.IsEnabled = true;
            btnChan11.IsEnabled = true;
            btnChan12.IsEnabled = true;
            btnChan13.IsEnabled = true;
            btnChan14.IsEnabled = true;
            btnChan15.IsEnabled = true;
        }
        public void ResetSmallAGC()
        {
        }
        #endregion

        private void ResetLine()
        {
        }
        private void btnAGCEnable_Click(object sender, RoutedEventArgs e)
        {
            // Writes the same value to both units, matching the timer, which treats AGC as enabled
            // only when both are set.
            CGlobalVar.m_gSysControl.SetParam(CurDevRel.Local.DevMess, InChannel + "c000", (btnAGCEnable.IsChecked == true ? 1u : 0u), true, GlobalVar.m_isPowerOn);
            CGlobalVar.m_gSysControl.SetParam(CurDevRel.Remote.DevMess, OutChannel + "c000", (btnAGCEnable.IsChecked == true ? 1u : 0u), true, GlobalVar.m_isPowerOn);
        }


        /// <summary>
        /// A nonzero val checks the button and writes 1 to channel + "c0000", and 0 writes 0. A
        /// chantype of "e8" targets the remote unit and anything else the local unit; chanLink
        /// false writes directly to CurMess instead.
        /// </summary>
        internal void SetAGCressBypass(string chantype, string channel, uint val, bool chanLink = true)
        {
            btnAGCEnable.IsChecked = val != 0;
            if (chanLink)
                SysControl.SetParam(chantype == "e8" ? CurDevRel.Remote.DevMess : CurDevRel.Local.DevMess, channel + "c0000", btnAGCEnable.IsChecked == true ? 1u : 0u);
            else
                CurMess.SetParam(new Param(channel + "c0000", (btnAGCEnable.IsChecked == true ? 1u : 0u)), true);
        }

        void chart_PointMoved(int idx, Point pos, bool update)
        {
            // OutChannel is always "a20", so offset is always 4. Chart points 2 to 6 map to cases
            // -2 to 2, which write parameters c425 to c429; other points write nothing.
            int offset = OutChannel[0] == 'a' ? 4 : 0;
            switch (idx - offset)
            {
                case -2:
                    // When update is true the write goes through the system control to the local
                    // unit; when false the value is only stored in the global device message.
                    if (update)
                        CGlobalVar.m_gSysControl.SetParam(CurDevRel.Local.DevMess, OutChannel + "c425", (uint)pos.X);
                    else
                        CGlobalVar.m_gDevMess.SetParam(new Param(OutChannel + "c425", (uint)pos.X), true);
                    break;
                case -1:
                    if (update)
                        CGlobalVar.m_gSysControl.SetParam(CurDevRel.Local.DevMess, OutChannel + "c426", (uint)pos.X);
                    else
                        CGlobalVar.m_gDevMess.SetParam(new Param(OutChannel + "c426", (uint)pos.X), true);
                    break;
                case 0:
                    if (update)
                        CGlobalVar.m_gSysControl.SetParam(CurDevRel.Local.DevMess, OutChannel + "c427", (uint)pos.X);
                    else
                        CGlobalVar.m_gDevMess.SetParam(new Param(OutChannel + "c427", (uint)pos.X), true);
                    break;
                case 1:
                    if (update)
                        CGlobalVar.m_gSysControl.SetParam(CurDevRel.Local.DevMess, OutChannel + "c428", (uint)pos.X);
                    else
                        CGlobalVar.m_gDevMess.SetParam(new Param(OutChannel + "c428", (uint)pos.X), true);
                    break;
                case 2:
                    // This point's value is multiplied by 65536 into the upper 16 bits: pos.X 3.9
                    // truncates to 3 and sends 196608.
                    if (update)
                        CGlobalVar.m_gSysControl.SetParam(CurDevRel.Local.DevMess, OutChannel + "c429", (uint)pos.X * 65536);
                    else
                        CGlobalVar.m_gDevMess.SetParam(new Param(OutChannel + "c429", (uint)pos.X * 65536), true);
                    break;
            }
        }
        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton thisBtn = (SelectableButton)sender;
            string path;
            // The loop runs before the clicked button is forced checked, so the chart lines follow
            // whichever channel button is checked at that moment.
            foreach (var item in btnChanList)
            {
                if (item.Value.IsSelected == true && item.Value.Name.Contains(InChannel))
                {
                    path = item.Value.Name.Replace(InChannel, OutChannel) + "c425";
                    chart.SetAttackLine(new Param(path, (uint)sliderAttackThrd.Value * 256), true);
                    path = item.Value.Name.Replace(InChannel, OutChannel) + "c426";
                    chart.SetTargetLine(new Param(path, (uint)sliderTargetThrd.Value * 256), true);
                    break;
                }
            }
            thisBtn.IsSelected = true;
            // SetParam's second entry must parse as an unsigned integer or uint.Parse throws. The
            // same index goes to local a1032, remote a2031 and local a20c03, which is the value
            // ResetButton reads back.
            SysControl.SetParam(CurDevRel.Local.DevMess, "a1032", uint.Parse(thisBtn.SetParam.ToArray()[1]));
            SysControl.SetParam(CurDevRel.Remote.DevMess, "a2031", uint.Parse(thisBtn.SetParam.ToArray()[1]));
            SysControl.SetParam(CurDevRel.Local.DevMess, OutChannel + "c03", uint.Parse(thisBtn.SetParam.ToArray()[1]));

            // For buttons whose first SetParam entry is "e0", b11bne612 is set to 0 for index 0
            // and to 65536 otherwise.
            if (thisBtn.SetParam.ToArray()[0] == "e0")
                SysControl.SetParam(CurDevRel.Local.DevMess, "b11bne612", uint.Parse(thisBtn.SetParam.ToArray()[1]) == 0 ? 0u : 65536u);
        }
    }
}
