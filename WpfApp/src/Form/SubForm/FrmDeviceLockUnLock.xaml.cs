/*
 * Password dialog that locks or unlocks devices. Both constructors pass their arguments, or nulls,
 * to DevCeate. OK sends DevLockUnlock for each btAdm entry in the mode held by LockOrUnLock, or
 * only validates the input when btAdm is null. Results arrive through DataReceive_UnLockAckEvents,
 * which updates the message and either re-enables OK or detaches itself and closes the dialog.
 * btnPwd and btnAdminPwd switch between typing a password and a prefilled code, and
 * tbxPwd_PreviewKeyDown filters the keys typed into the password box.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AppControl;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmDeviceLockUnLock.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDeviceLockUnLock : FrmWinBase
    {
        /// <summary>
        /// Read from the app settings, falling back to F6 when the ShortKeyPsw2 key is absent.
        /// </summary>
        public static string ShortKey = ConfigurationManager.AppSettings["ShortKeyPsw2"] ?? "F6";
        private bool isCtrl = false;
        private bool isAlt = false;
        private bool isShift = false;
        
        public FrmDeviceLockUnLock()
        {
            InitializeComponent();
            DevCeate(null, null);
        }

        public FrmDeviceLockUnLock(DevRelatedInfo related, DevMess dm)
        {
            InitializeComponent();
            DevCeate(related, dm);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.frm.DialogResult = false;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The message is cleared at the start of each attempt.
            txtMsg.Text = "";
            string text = this.tbxPwd.Password;
            // When btAdm is null, OK only checks the input: an empty password and one that does
            // not parse as uint each get a message, and nothing is sent.
            if (btAdm == null)
            {
                if (string.IsNullOrEmpty(text)) txtMsg.Text = "请输入密码".TransToX();
                else if (!tbxPwd.Password.TryConvert(out uint r)) txtMsg.Text = "密码无效";
            }
            else
            {
                try
                {
                    // Sends one request per btAdm entry, parsing the password with Cast<uint> each
                    // time; the try sits outside the loop, so the first failure skips the
                    // remaining entries and shows a single message box.
                    foreach (var v in btAdm)
                    {
                        switch (LockOrUnLock)
                        {
                            case DevState.DeviceLock:
                                // The callback prefixes the result with MsgList entry 0 or 1 for a
                                // lock and entry 2 or 3 for an unlock, taking the lower index when
                                // btnPwd is selected.
                                DevRelated.DevLockUnlock(v, tbxPwd.Password.Cast<uint>(), LockOrUnLock, DevLockSwitch.LockButton,
                                    (x) => MsgList[btnPwd.IsSelected == true ? 0 : 1] + x);
                                break;
                            case DevState.DeviceUnLock:
                                DevRelated.DevLockUnlock(v, tbxPwd.Password.Cast<uint>(), LockOrUnLock, DevLockSwitch.Unlock,
                                    (x) => MsgList[btnPwd.IsSelected == true ? 2 : 3] + x);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MMessageBox.Show("操作失败", ex.Message);
                }
            }
        }

        /// <summary>
        /// 绑定完密码事件后调用，接收解密设备密码后广播的数据
        /// </summary>
        private void DataReceive_UnLockAckEvents(string key, DeviceLock_UnlockAck unLockAck)
        {
            // Dispatcher.Invoke runs the body on the window's UI thread, whichever thread raised
            // the acknowledgement, and waits for it to finish.
            Action act = () =>
            {
                // Only the LockButton and Unlock types are handled. Result 1 re-enables OK and
                // keeps the dialog open; result 2 detaches this handler and closes with
                // DialogResult true; any other result or type changes nothing.
                switch (unLockAck.LockType)
                {
                    case (byte)DevLockSwitch.LockButton:
                        switch (unLockAck.UnlockResult)
                        {
                            case 0x01:
                                txtMsg.Text = "主机锁按键解锁成功";
                                btnOK.IsEnabled = true;
                                break;
                            case 0x02:
                                txtMsg.Text = "从机锁按键解锁成功";
                                // Detached before closing so that later acknowledgements do not
                                // reach a closed window.
                                DevRelated.Plugin.ReceiveNotifyClass.DataReceive_UnLockAckEvents -= DataReceive_UnLockAckEvents;
                                this.frm.DialogResult = true;
                                break;
                        }
                        break;
                    case (byte)DevLockSwitch.Unlock:
                        switch (unLockAck.UnlockResult)
                        {
                            case 0x01:
                                txtMsg.Text = "主机锁滑动解锁成功";
                                btnOK.IsEnabled = true;
                                break;
                            case 0x02:
                                txtMsg.Text = "从机锁滑动解锁成功";
                                DevRelated.Plugin.ReceiveNotifyClass.DataReceive_UnLockAckEvents -= DataReceive_UnLockAckEvents;
                                this.frm.DialogResult = true;
                                break;
                        }
                        break;
                    default: return;
                }
            };
            Dispatcher.Invoke(act);
        }

        private void tbxPwd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Digits, editing and navigation keys, and the cut shortcut always pass; any other key
            // passes only while the password is shorter than 16 characters. For example, at 16
            // characters a letter is blocked but a 5 is still accepted.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9)
                || e.Key == Key.Back || e.Key == Key.Tab || e.Key == Key.Left || e.Key == Key.Right
                || e.Key == Key.Home || e.Key == Key.End || e.Key == Key.Delete
                || e == AppHelper.HelpClass.CutKeyEvent) e.Handled = false;
            else if (tbxPwd.Password.Length < 16) e.Handled = false;
            else e.Handled = true;
        }

        /// <summary>
        /// Each click flips OK's enabled state, clears the admin choice and the password, and
        /// toggles btnPwd; when selected, the password box is shown and focused, otherwise txtPwd
        /// is shown instead.
        /// </summary>
        private void btnPwd_Click(object sender, RoutedEventArgs e)
        {
            Action act = () =>
            {
                btnOK.IsEnabled = !btnOK.IsEnabled;
                btnAdminPwd.IsSelected = false;
                btnPwd.IsSelected = !btnPwd.IsSelected;
                txtMsg.Text = "";
                tbxPwd.Password = "";
                if (btnPwd.IsSelected == true)
                {
                    tbxPwd.Visibility = Visibility.Visible;
                    txtPwd.Visibility = Visibility.Collapsed;
                    tbxPwd.Focus();
                }
                else
                {
                    tbxPwd.Visibility = Visibility.Collapsed;
                    txtPwd.Visibility = Visibility.Visible;
                }
            };
            Dispatcher.Invoke(act);
        }

        private void btnAdminPwd_Click(object sender, RoutedEventArgs e)
        {
            Action act = () =>
            {
                txtMsg.Text = "";
                tbxPwd.Password = "";
                btnAdminPwd.IsSelected = !btnAdminPwd.IsSelected;
                btnPwd.IsSelected = false;
                // Selecting the admin option fills the box with Dev.DevModel.ChangeCode;
                // deselecting it leaves the box empty.
                if (btnAdminPwd.IsSelected == true) tbxPwd.Password = Dev.DevModel.ChangeCode;
                tbxPwd.Focus();
            };
            Dispatcher.Invoke(act);
        }

        private void frm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// The units OK addresses (1: the device, 2: its slave; null: OK only checks the input),
        /// whether OK locks or unlocks, and the messages of lock, admin lock, unlock, admin unlock.
        /// </summary>
        private byte[] btAdm;
        private DevState LockOrUnLock;
        private string[] MsgList = { "密码锁定：", "管理员锁定：", "密码解锁：", "管理员解锁：" };

        /// <summary>
        /// With a device, OK unlocks it and its slave when the device, read as the dialog opens,
        /// says it is locked and locks them otherwise; their acknowledgements reach
        /// DataReceive_UnLockAckEvents until the dialog closes.
        /// </summary>
        private void DevCeate(DevRelatedInfo related, DevMess dm)
        {
            if (related == null)
                return;
            btAdm = new byte[] { 1, 2 };
            related.DevReadLockState();
            LockOrUnLock = dm.LockState == DevState.DeviceLock ? DevState.DeviceUnLock : DevState.DeviceLock;
            related.Plugin.ReceiveNotifyClass.DataReceive_UnLockAckEvents += DataReceive_UnLockAckEvents;
            Closed += (s, e) => related.Plugin.ReceiveNotifyClass.DataReceive_UnLockAckEvents -= DataReceive_UnLockAckEvents;
        }
    }
}
