/*
 * Builds and sends a channel-copy command. Combo boxes filled from SystemData.HavedImportDev
 * choose the source device and channel and the destination device. Checkboxes in gridIn choose
 * input entries, and checkboxes in gridParams choose parameter groups. In btnIn mode the copy
 * targets the current device; in btnOut mode it targets the chosen destination device. btnOK_Click
 * gathers a byte payload and an index bitmask, lets LinkCopyPack.FOut_RecordChannelCopySetting
 * finish the packet, and sends it. Acknowledgements come back through DataReceive.RecAckEvents,
 * which closes the loading box and shows either the error code or a success screen. While the 10 s
 * timer runs, btnOK refuses another send.
 */
using AppControl;
using DevOperate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmChannelCopy.xaml 的交互逻辑
    /// </summary>
    public partial class FrmChannelCopy : FrmWinBase
    {
        /// <summary>
        /// Names of the eight input and output channel windows, filled in the constructor from the
        /// constants below.
        /// </summary>
        private string[] inWindows;
        private string[] outWindows;
        //模式切换禁用
        bool _editing = false;
        /// <summary>
        /// Set from the timer thread once 10 s have passed since lastTime, and cleared again on
        /// each send.
        /// </summary>
        private bool IsTimeOut=false;
        /// <summary>
        /// Started on each send. While it is Enabled, btnOK_Click shows EditorFrequent and sends
        /// nothing.
        /// </summary>
        private System.Timers.Timer tmTimeOut;
        /// <summary>
        /// Time of the last send, which the timeout check and the acknowledgement handler measure
        /// against.
        /// </summary>
        private DateTime lastTime;
        private Dictionary<string, CheckBox> _checkBoxMap;
        private Queue<DataFrame> _tempDic;
        private bool OutFIR;
        // the input and output channel windows, by name
        private const string window1_in = "IN1", window2_in = "IN2", window3_in = "IN3", window4_in = "IN4", window5_in = "IN5", window6_in = "IN6", window7_in = "IN7", window8_in = "IN8";
        private const string window1_out = "OUT1", window2_out = "OUT2", window3_out = "OUT3", window4_out = "OUT4", window5_out = "OUT5", window6_out = "OUT6", window7_out = "OUT7", window8_out = "OUT8";
        
        /// <summary>
        /// Subscribes to the singleton RecAckEvents and removes the handler on Closed, so a closed
        /// window no longer receives acknowledgements.
        /// </summary>
        public FrmChannelCopy()
        {
            InitializeComponent();
            int type = SystemData.Instance.CurrentDev.Type;
            UserOperateHelper.UserOperRecord(DevicePublic.GetDevTypeAndAdd(), UserOper.BNT_ChannelCopy, "チャンネルコピー");

            lastTime = DateTime.Now;
            tmTimeOut = new System.Timers.Timer();
            // Uses the same 10000 ms as the elapsed check and the acknowledgement handler.
            tmTimeOut.Interval = 10000;
            tmTimeOut.Elapsed += TmTimeOut_Elapsed;
            inWindows = new string[] { window1_in, window2_in, window3_in, window4_in, window5_in, window6_in, window7_in, window8_in,  };
            outWindows = new string[] { window1_out, window2_out, window3_out, window4_out, window5_out, window6_out, window7_out, window8_out };
            DataReceive.Instance.RecAckEvents += DataReceive_RecAckEvents;
            Closed += (s, e) => DataReceive.Instance.RecAckEvents -= DataReceive_RecAckEvents;
        }

        /// <summary>
        /// This runs on a thread-pool thread. AutoReset stays at its default of true, so the timer
        /// keeps ticking every 10 s until 10 s have passed since lastTime, then sets IsTimeOut and
        /// stops.
        /// </summary>
        private void TmTimeOut_Elapsed(object sender, ElapsedEventArgs e)
        {
            if ((DateTime.Now - lastTime).TotalMilliseconds >= 10000)
            {
                IsTimeOut = true;
                tmTimeOut.Stop();
            }
        }
        /// <summary>
        /// This is raised off the UI thread. The loading box is closed before the key is checked,
        /// so an acknowledgement from any device closes it.
        /// </summary>
        private void DataReceive_RecAckEvents(string key, uint err)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadingInfo.Instance.Close();
            }));

            if (key != SystemData.Instance.CurrentDev.DevGuid) return;
            if (IsTimeOut&&(DateTime.Now -lastTime).TotalMilliseconds < 10000)
            {
                return;
            }
            // A nonzero code is shown in hexadecimal between SendCode1 and SendCode2; for example,
            // err 26 is shown as "1a".
            if (err != 0x00)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WarningBox.FormShow(Res.ConnectRes.Instance.CurrentRes.SendCode1 +
                        Convert.ToString(err, 16) + Res.ConnectRes.Instance.CurrentRes.SendCode2);
                }));
            }
            else//设置成功
            {
                // LockScreenShow marshals to the UI thread itself, so no BeginInvoke is needed
                // here.
                this.LockScreenShow(AppInfo.DELTIMEOUT,
                    Res.ConnectRes.Instance.CurrentRes.ConnectionSuccess,
                    Res.ConnectRes.Instance.CurrentRes.Disconnect);
            }
        }

        /// <summary>
        /// The order matters. ResetItems labels the checkboxes, SetTree clears the input checks,
        /// and FillLists fills the combo boxes and selects index 0, which raises
        /// comSrcDevice_SelectionChanged.
        /// </summary>
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            ResetItems();
            SetTree(SystemData.Instance.CurrentDev.DevGuid);
            FillLists();

        }
        /// <summary>
        /// Each checkbox's Uid is copied into its Tag. Input Uids are 1-based into DevData._input3,
        /// so Uid "1" shows _input3[0]. Parameter Uids index DefValue directly, and txtParams shows
        /// the last DefValue entry, at DEFVALUENUM - 1. Every child of both panels is cast to
        /// CheckBox, so any other child type throws.
        /// </summary>
        private void ResetItems()
        {
            UIHelper.SetElementStyle(this, "windowButton");
            foreach (var item in gridIn.Children)
            {
                ((CheckBox)item).Tag = ((CheckBox)item).Uid;
                ((CheckBox)item).Content = DevData._input3[Convert.ToInt32(((CheckBox)item).Tag) - 1];
            }
            foreach (var item in gridParams.Children)
            {
                ((CheckBox)item).Tag = ((CheckBox)item).Uid;
                ((CheckBox)item).Content = Res.DevMessage.Instance.CurrentRes.DefValue[
                    Convert.ToInt32(((CheckBox)item).Tag)];
            }
            txtParams.Text = Res.DevMessage.Instance.CurrentRes.DefValue[DevData.DEFVALUENUM - 1];
        }
        /// <summary>
        /// As written, this always returns false, so the CantCopyLock warnings in btnOK_Click are
        /// not reached.
        /// </summary>
        private bool GetChannelIsLock(DevMess dm, string chan)
        {
            return false;
        }

        private void comSrcDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item is a Grid whose Tag is object[] { Equipment, inner Grid }, and the
            // inner Grid's Tag holds the DevRelatedInfo, as built in FillLists.
            DevRelatedInfo rel = ((DevRelatedInfo)(((((e.Source as Control.MyComboBox).SelectedItem as Grid)
                .Tag as object[])[1] as Grid).Tag));
            if (rel == null) return;
            SetTree(rel.DevGuid);


        }

        /// <summary>
        /// Out mode: the copy goes to the device chosen in comDstDevice, and btnOK is enabled.
        /// </summary>
        private void btnOut_Click(object sender, RoutedEventArgs e)
        {

            btnOut.IsSelected = true;
            btnIn.IsSelected = false;
            btnOK.IsEnabled = true;

        }

        /// <summary>
        /// In mode: the copy goes to the current device, and btnOK is disabled.
        /// </summary>
        private void btnIn_Click(object sender, RoutedEventArgs e)
        {

            btnOut.IsSelected = false;
            btnIn.IsSelected = true;

            btnOK.IsEnabled = false;
        }
        /// <summary>
        /// The guid argument is not read; every input checkbox is unchecked whichever device was
        /// picked.
        /// </summary>
        private void SetTree(string guid)
        {
            foreach (var item in gridIn.Children)
            {
                ((CheckBox)item).IsChecked = false;
            }
        }
        private void CbxChannel_Checked(object sender, RoutedEventArgs e)
        {
            // _editing is true while ResetChecked sets the children, so select-all is not
            // re-evaluated partway through that loop.
            if (!_editing)
                cbxSelectAll.IsChecked = gridIn.Children.OfType<CheckBox>().All(p => p.IsChecked == true);
        }
        private void CbxFunc_Checked(object sender, RoutedEventArgs e)
        {
            if (!_editing)
                cbxSelectAllFunc.IsChecked = gridParams.Children.OfType<CheckBox>().All(p => p.IsChecked == true);
        }

        /// <summary>
        /// Copies the select-all box's state to every child. The (bool) cast needs IsChecked to be
        /// non-null, so a three-state box in its null state would throw.
        /// </summary>
        private void ResetChecked(StackPanel stk, CheckBox cbx)
        {
            _editing = true;
            foreach (var item in stk.Children)
            {
                ((CheckBox)item).IsChecked = (bool)cbx.IsChecked;
            }
            _editing = false;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Hit-testing is turned off and then restored at ApplicationIdle priority, so clicks
            // queued while this handler runs are not handled.
            btnOK.IsHitTestVisible = false;
            // back on once this click has been handled
            Dispatcher.BeginInvoke(new Action(() => btnOK.IsHitTestVisible = true), DispatcherPriority.ApplicationIdle);
            if (tmTimeOut.Enabled)
            {
                WarningBox.FormShow(Res.ConnectRes.Instance.CurrentRes.EditorFrequent);
                return;
            }
            // This unpacks the Tag the same way as comSrcDevice_SelectionChanged. A null
            // DevRelatedInfo aborts without any message.
            DevRelatedInfo rel = ((DevRelatedInfo)(((((comSrcDevice.SelectedItem as Grid).Tag as object[])[1] as Grid).Tag)));
            if (rel == null) return;
            byte[] send = new byte[] { };
            uint index = 0;
            int zeroCount = 0;
            byte[] itemBytes;
            // Unchecked inputs only raise zeroCount. Each checked input appends the bytes of its
            // DataContext's DictionaryClass.Value to send.
            foreach (var item in gridIn.Children)
            {
                if ((bool)(item as CheckBox).IsChecked == false)
                {
                    zeroCount++;
                    continue;
                }
                itemBytes = ((DevChannelCopy.DictionaryClass)(((CheckBox)item).DataContext)).Value;
                send = send.Concat(itemBytes).ToArray();
                // For inputs with Uid "2" or "3", byte 1 goes into bits 8–15 of index and byte 3
                // is ORed into the low bits. For example, bytes { x, 0x01, y, 0x04 } set index |=
                // 0x0104.
                if ((((CheckBox)item).Uid == "2"|| ((CheckBox)item).Uid == "3"))
                    index = (uint)(index | (itemBytes[1] << 8) | itemBytes[3]);
            }
            if (btnIn.IsSelected)
            {
                // When no input is checked, nothing is sent; provided the source DevMess exists,
                // the success screen is shown as if the copy had succeeded.
                if (gridIn.Children.Count == zeroCount)
                {
                    DevMess srcMess = DataAccess.Instance.GetDevMess(rel.DevGuid);
                    if (srcMess == null) return;
                    this.LockScreenShow(AppInfo.DELTIMEOUT, Res.ConnectRes.Instance.CurrentRes.ConnectionSuccess,
                        Res.ConnectRes.Instance.CurrentRes.Disconnect);
                    return;
                }
                if (GetChannelIsLock(DataAccess.Instance.GetDevMess(rel.DevGuid),
                    (comSrcChannel.SelectedItem as Grid).Tag.ToString()))
                {
                    WarningBox.FormShow(Res.ConnectRes.Instance.CurrentRes.CantCopyLock, Res.ConnectRes.Instance.CurrentRes.Tips);
                    return;
                }
                foreach (var item in gridParams.Children)
                {
                    // Each checked parameter box sets the bit numbered by its Tag; for example,
                    // Tag "3" sets 0x08.
                    if ((((CheckBox)item).IsChecked == true)) index |= (uint)(1 << Convert.ToInt32(((CheckBox)item).Tag));
                }

                // The first byte is the source channel made 1-based, so channel 0 becomes 1.
                byte[] SEND_IN = new byte[] { (byte)(rel.Channel + 1), 0x00 };

                List<ArrayList> list = new List<ArrayList>();

                // The call is given the source channel tag, the source Equipment, the current
                // channel made 1-based, and the current device's guid. It extends send by ref, and
                // the packet goes out only when it returns true.
                if (LinkCopyPack.FOut_RecordChannelCopySetting(
                    (comSrcChannel.SelectedItem as Grid).Tag.ToString(),
                    ((comSrcDevice.SelectedItem as Grid).Tag as object[])[0].ToString(),
                    (uint)(SystemData.Instance.CurrentDev.Channel + 1),
                    SystemData.Instance.CurrentDev.DevGuid,
                    SEND_IN, index, 0x02, list, null, ref send))
                {
                        LockScreenShow(DataTimeOut.CommandTimeOut, "加载动画_长", true);

                        // The timeout tracking is reset before the send, so the acknowledgement is
                        // measured from this moment.
                        lastTime = DateTime.Now;
                        IsTimeOut = false;
                        tmTimeOut.Start();
                        CTcpPacket.NormalSend(SystemData.Instance.CurrentDev.Equipment, send);
                    
                }
            }
            else
            {
                // The destination is the first imported device whose Type equals the combo item's
                // Tag. First throws when no device matches, and when several share a type, the
                // first of them is used.
                DevRelatedInfo dstRel = (from p in SystemData.Instance.HavedImportDev
                                      where (comDstDevice.SelectedItem as Grid).Tag.Equals(p.Type)
                                      select p).First();

                // zeroCount is reused for the parameter boxes, while index keeps the bits already
                // set by the input loop.
                zeroCount = 0;
                foreach (var item in gridParams.Children)
                {
                    if (!(bool)(item as CheckBox).IsChecked) zeroCount++;
                    else index |= (uint)(1 << Convert.ToInt32((item as CheckBox).Tag));
                }
                // When no parameter is checked, the method returns without sending and without a
                // message.
                if (gridParams.Children.Count == zeroCount) return;
                if (GetChannelIsLock(DataAccess.Instance.GetDevMess(
                    DataAccess.Instance.GetCurrentDevRelated().DevGuid), (SystemData.Instance.CurrentDev.Channel + 1).ToString()))
                {
                    WarningBox.FormShow(Res.ConnectRes.Instance.CurrentRes.CantCopyLock, Res.ConnectRes.Instance.CurrentRes.Tips);
                    return;
                }

                List<ArrayList> list = new List<ArrayList>();
                if (LinkCopyPack.FOut_RecordChannelCopySetting(
                    (comSrcChannel.SelectedItem as Grid).Tag.ToString(),
                    ((comSrcDevice.SelectedItem as Grid).Tag as object[])[0].ToString(),
                    (uint)(SystemData.Instance.CurrentDev.Channel + 1),
                    dstRel.DevGuid, new byte[] { 0x01, 0xFF }, index, 0x02,
                    list, null, ref send))
                {
                    LockScreenShow(DataTimeOut.CommandTimeOut, "加载动画_长", true);
                    lastTime = DateTime.Now;
                    IsTimeOut = false;
                    tmTimeOut.Start();
                    // The packet goes to the current device's Equipment when it is the
                    // destination, and otherwise to the destination's own Equipment.
                    if (dstRel.DevGuid.Equals(SystemData.Instance.CurrentDev.DevGuid))
                    {

                        CTcpPacket.NormalSend(SystemData.Instance.CurrentDev.Equipment, send);
                    }
                    else
                    {
                        CTcpPacket.NormalSend(dstRel.Equipment, send);
                    }
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

        }

        private void cbxSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            ResetChecked(gridIn, cbxSelectAll);
        }

        private void cbxSelectAllFunc_Checked(object sender, RoutedEventArgs e)
        {
            ResetChecked(gridParams, cbxSelectAllFunc);
        }

        /// <summary>Lists the devices kept (as sources and targets) and the source channels.</summary>
        private void FillLists()
        {
            // Each source item's Tag is object[] { Equipment, inner Grid tagged with the
            // DevRelatedInfo }. Destination items are tagged with the device Type, and channel
            // items with a 1-based index. DevName falls back to Equipment when it is null.
            comSrcDevice.ItemsSource = SystemData.Instance.HavedImportDev.Select(r => WPFExtension.GridItem(r.DevName ?? r.Equipment,
                new object[] { r.Equipment, WPFExtension.GridItem(r.Equipment, r) })).ToList();
            comDstDevice.ItemsSource = SystemData.Instance.HavedImportDev.Select(r => WPFExtension.GridItem(r.DevName ?? r.Equipment, r.Type)).ToList();
            comSrcChannel.ItemsSource = DevData._input3.Select((name, i) => WPFExtension.GridItem(name, i + 1)).ToList();
            // Setting these indices raises the SelectionChanged handlers, including the one that
            // calls SetTree.
            comSrcDevice.SelectedIndex = comDstDevice.SelectedIndex = comSrcChannel.SelectedIndex = 0;
        }

        /// <summary>Shows the loading screen with text (offlineText while the device does not answer) until timeout ms have passed or an answer closes it.</summary>
        private void LockScreenShow(int timeout, string text, string offlineText)
        {
            // The whole body is queued on the dispatcher, so this can be called from any thread.
            // Each call creates its own DispatcherTimer that stops itself and closes the box after
            // timeout ms, and an acknowledgement may close the box sooner.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadingInfo.Instance.Show(text, offlineText, "");
                DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(timeout) };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    LoadingInfo.Instance.Close();
                };
                timer.Start();
            }));
        }

        /// <summary>The same while the device works; animation names the animation shown (none ships: the sending text is shown).</summary>
        private void LockScreenShow(int timeout, string animation, bool wait)
        {
            LockScreenShow(timeout, Res.ConnectRes.Instance.CurrentRes.ConnectionSuccess2, Res.ConnectRes.Instance.CurrentRes.Disconnect);
        }
    }
}
