/*
 * Sends a password for one of three lock targets to the device and waits for the device's reply
 * before closing. OK checks that the password is non-blank and no longer than maxLen, subscribes
 * to DataReceive_LockEvent, copies the password into the target and calls SendLock. The reply
 * handler unsubscribes, reports a failure on a nonzero result, and otherwise sets DialogResult
 * true on the window's thread; closing the window unsubscribes it too.
 */
using DevOperate;
using System;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmSaveUnLock.xaml 的互動邏輯
    /// </summary>
    public partial class FrmSaveUnLock : FrmWinBase
    {
        ProPresetLockParam PresetLock;
        ProEQLock ChannelLock;
        ChannelPreset ChannelPreset;
        /// <summary>
        /// Upper bound on password length; the constructors without it leave 0, so every non-empty
        /// password fails the length check and OK does nothing.
        /// </summary>
        int maxLen;
        public FrmSaveUnLock()
        {
            InitializeComponent();

            txtText.SetBinding(TextBlock.NameProperty, "unoffalert");
            txtPwd.SetBinding(TextBlock.NameProperty, "password");
        }
        public FrmSaveUnLock(int maxLen)
        {
            InitializeComponent();

            txtText.SetBinding(TextBlock.NameProperty, "unoffalert");
            txtPwd.SetBinding(TextBlock.NameProperty, "password");
            this.maxLen = maxLen;
        }

        public FrmSaveUnLock(ProPresetLockParam PresetLock, int maxLen)
        {
            InitializeComponent();

            txtText.SetBinding(TextBlock.NameProperty, "unoffalert");
            txtPwd.SetBinding(TextBlock.NameProperty, "password");

            // A null argument is replaced by a new object so the password has somewhere to go;
            // each constructor sets at most one target.
            this.PresetLock = PresetLock ?? new ProPresetLockParam();
            this.maxLen = maxLen;
        }
        public FrmSaveUnLock(ProEQLock ChannelLock, int maxLen)
        {
            InitializeComponent();

            txtText.SetBinding(TextBlock.NameProperty, "unoffalert");
            txtPwd.SetBinding(TextBlock.NameProperty, "password");

            this.ChannelLock = ChannelLock ?? new ProEQLock();
            this.maxLen = maxLen;
        }
        public FrmSaveUnLock(ChannelPreset ChannelPreset, int maxLen)
        {
            InitializeComponent();

            txtText.SetBinding(TextBlock.NameProperty, "unoffalert");
            txtPwd.SetBinding(TextBlock.NameProperty, "password");
            this.ChannelPreset = ChannelPreset ?? new ChannelPreset();
            this.maxLen = maxLen;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>A closed window no longer waits for the reply, however it was closed.</summary>
        protected override void OnClosed(EventArgs e)
        {
            DataBase.MainDev.DspEventInterface.DataReceive_LockEvent -= DataReceive_LockEvents;
            base.OnClosed(e);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // E.g. with maxLen 8, "12345678" passes and "123456789" returns with the window open;
            // blank or whitespace input is also rejected.
            if (string.IsNullOrWhiteSpace(tbxPwd.Password) || tbxPwd.Password.Length > maxLen)
            {
                return;
            }
            else
            {
                // Subscribing before SendLock means a reply that arrives straight after the send
                // still reaches the handler; a repeated OK subscribes it no second time.
                DataBase.MainDev.DspEventInterface.DataReceive_LockEvent -= DataReceive_LockEvents;
                DataBase.MainDev.DspEventInterface.DataReceive_LockEvent += DataReceive_LockEvents;
                if (PresetLock is not null)
                {
                    // The password is copied as typed; SendLock turns a channel lock's into the
                    // bytes of FrmChannelLock's encryption that the device checks.
                    PresetLock.Password = tbxPwd.Password;
                    DataBase.MainDev.SendLock(PresetLock);
                }
                if (ChannelLock is not null)
                {
                    ChannelLock.Password = tbxPwd.Password;
                    DataBase.MainDev.SendLock(ChannelLock);
                }
                if (ChannelPreset is not null)
                {
                    ChannelPreset.Password = tbxPwd.Password;
                    DataBase.MainDev.SendLock(ChannelPreset);
                }

            }
        }
        /// <summary>
        /// 有返回事件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="result"></param>
        private void DataReceive_LockEvents(string key, byte result)
        {
            // Unsubscribes first, so each subscription handles only one reply.
            DataBase.MainDev.DspEventInterface.DataReceive_LockEvent -= DataReceive_LockEvents;
            if (result != 0)
            {
                // A nonzero result shows the failure notice and leaves the window open for another
                // try.
                FrmWinManager?.FailedNodice("IllegalOp".ToLang());
                return;
            }
            // The reply event may arrive off the UI thread; Invoke runs the DialogResult
            // assignment on the window's dispatcher thread, which closes the dialog.
            Dispatcher.Invoke(new Action(delegate
            {
                DialogResult = true;
            }));
        }
    }
}
