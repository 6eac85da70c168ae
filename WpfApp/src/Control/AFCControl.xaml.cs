/*
 * Drives one channel's feedback-suppression panel: an on/off toggle and two option toggles.
 * ResetButton loads their states from the global device message, and their click handlers write
 * them back. ResetButton detaches the click handlers while it sets check states and reattaches
 * them at the end.
 */
using DevOperate;
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using WpfApp.Control;

namespace WpfApp.Control
{
    /// <summary>
    /// AFCControl.xaml 的交互逻辑
    /// </summary>
    public partial class AFCControl : UserControl
    {
        public AFCControl()
        {
            InitializeComponent();

            SetLanguage();
            // once its channel (InChannel) is set: the states shown and the Click handlers attached,
            // and again as the device's data comes in
            Loaded += (s, e) => ResetButton();
            CGlobalVar.m_gSysControl.CurDMChanged += (guid, rel, dm) => { if (dm == CurMess) ResetButton(); };
        }
        public virtual void SetLanguage()
        {
            try
            {

            }
            catch { };
        }
        public void ResetButton()
        {
            btnOnOff.Click -= btnOnOff_Click;
            btn1.Click -= btn1_Click;
            btn2.Click -= btn2_Click;
            // With no device the panel is disabled and the method returns before reattaching, so
            // the buttons have no Click handlers until a later refresh finds a device.
            if (CurMess == null)
            {
                IsEnabled = false;
                return;
            }
            else
            {
                IsEnabled = true;
            }
            bool isValid = true;
            try
            {
                // A failed read of InChannel + "95" disables the panel and skips both option
                // buttons.
                btnOnOff.IsChecked = CurMess.GetParam(InChannel + "95").Level == 1;
            }
            catch (Exception e)
            {
                IsEnabled = false;
                isValid = false;
            }
            if (isValid)
            {
                try
                {
                    // An option is checked when its parameter's first value is 0; on a read error
                    // both it and the on/off button are cleared.
                    btn1.IsChecked = CurMess.GetParam(InChannel + "96").Vals[0].A0 == 0;
                }
                catch (Exception e)
                {
                    btnOnOff.IsChecked = false;
                    btn1.IsChecked = false;
                }
                try
                {
                    btn2.IsChecked = CurMess.GetParam(InChannel + "97").Vals[0].A0 == 0;
                }
                catch (Exception e)
                {
                    btnOnOff.IsChecked = false;
                    btn2.IsChecked = false;
                }
            }

            btnOnOff.Click += btnOnOff_Click;
            btn1.Click += btn1_Click;
            btn2.Click += btn2_Click;
            ResetSmallAFC();
        }

        public DevMess CurMess
        {
            get
            {
                return CGlobalVar.m_gDevMess;
            }
        }
        public string InChannel
        {
            get;
            set;
        }
        /// <summary>
        /// A val of 0 checks the button and writes 1 to "a10" + channel + "950"; any other val
        /// unchecks it and writes 0. chanLink false writes straight into CurMess.
        /// </summary>
        internal void SetAFCBypass(string channel, uint val, bool chanLink = true)
        {
            btnOnOff.IsChecked = val == 0;
            if (chanLink)
                SysControl.SetParam(CurMess, "a10" + channel + "950", (uint)(btnOnOff.IsChecked == true ? 1 : 0));
            else
                CurMess.SetParam(new Param("a10" + channel + "950", (uint)(btnOnOff.IsChecked == true ? 1 : 0)), true);
        }

        private void btnOnOff_Click(object sender, RoutedEventArgs e)
        {
            // The channel is "2" for a remote unit, else "1", followed by InChannel's second
            // character; the button's new state is passed (0: checked).
            SetAFCBypass((CurMess.ID == DevUnitType.Remote ? "2" : "1") + InChannel.Substring(1, 1), btnOnOff.IsChecked == true ? 0u : 1u);
        }

        /// <summary>
        /// Writes 0 when checked, matching ResetButton, which treats a first value of 0 on "96" as
        /// checked.
        /// </summary>
        private void btn1_Click(object sender, RoutedEventArgs e)
        {
            if (btn1.IsChecked == true)
                SysControl.SetParam(CurMess, InChannel + "960", 0);
            else
                SysControl.SetParam(CurMess, InChannel + "960", 1);
        }

        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            if (btn2.IsChecked == true)
                SysControl.SetParam(CurMess, InChannel + "970", 0);
            else
                SysControl.SetParam(CurMess, InChannel + "970", 1);
        }
        public void ResetSmallAFC()
        {
        }
    }
}
