/*
 * Chooses how the current device is reached: COM, USB, TCP or UDP, with a primary and secondary
 * address and a backup type picked in comBaute. Loaded preselects the button that matches
 * CommandMethod and fills the fields from SystemData.Instance.CurrentDev. The mode buttons switch
 * grdCom on or off and refill the lists. btnOK_Click validates the input, stores the backup
 * values, calls ChangeLink with the chosen method and address, and closes the dialog with
 * DialogResult true.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmConnection.xaml 的交互逻辑
    /// </summary>
    public partial class FrmConnection : FrmWinBase
    {
        private List<KeyValuePair<uint, NetworkInterface>> _dicNetwork;
        public FrmConnection()
        {
            InitializeComponent();
            int type = SystemData.Instance.CurrentDev.Type;
            UserOperateHelper.UserOperRecord(DevicePublic.GetDevTypeAndAdd(), UserOper.BNT_Connect, "接続構成");
        }

        #region 事件
        /// <summary>
        /// Serial and USB both enable grdCom and reload the port and baud lists from the current
        /// device.
        /// </summary>
        private void btnCOM_Click(object sender, RoutedEventArgs e)
        {
            grdCom.IsEnabled = true;
            SetSelected(btnCOM);
            AddCom();
        }

        private void btnUSB_Click(object sender, RoutedEventArgs e)
        {
            grdCom.IsEnabled = true;
            SetSelected(btnUSB);
            AddCom();
        }


        /// <summary>
        /// Network modes disable grdCom, put the stored addresses back into the text fields with no
        /// bound source, and select the stored backup type.
        /// </summary>
        private void btnTCP_Click(object sender, RoutedEventArgs e)
        {
            grdCom.IsEnabled = false;
            SetSelected(btnTCP);
            comPrimary.Text = SystemData.Instance.CurrentDev.Equipment;
            comPrimary.BindSource = null;
            comSecond.Text = SystemData.Instance.CurrentDev.BackupEquipment;
            comSecond.BindSource = null;
            comBaute.SelectedValue = SystemData.Instance.CurrentDev.BackUpType;
        }

        private void btnUDP_Click(object sender, RoutedEventArgs e)
        {
            grdCom.IsEnabled = false;
            SetSelected(btnUDP);
            comPrimary.Text = SystemData.Instance.CurrentDev.Equipment;
            comPrimary.BindSource = null;
            comSecond.Text = SystemData.Instance.CurrentDev.BackupEquipment;
            comSecond.BindSource = null;
            comBaute.SelectedValue = SystemData.Instance.CurrentDev.BackUpType;
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            AddCom();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Both a primary address and a comBaute selection are required; otherwise NetworkSet
            // is shown and nothing changes.
            if (string.IsNullOrEmpty(comPrimary.Text) || comBaute.SelectedItem == null)
            {
                WarningBox.FormShow(Res.ConnectRes.Instance.CurrentRes.NetworkSet);
                return;
            }
            SystemData.Instance.CurrentDev.BackupEquipment = comSecond.Text;
            // The selected Grid's Tag must convert to an int, or Convert.ToInt32 throws before the
            // link is changed.
            SystemData.Instance.CurrentDev.BackUpType = Convert.ToInt32(((Grid)comBaute.SelectedItem).Tag);
            // the link chosen is the one the device is reached by from now on
            CommandType method = btnCOM.IsSelected ? CommandType.Serial : btnUSB.IsSelected ? CommandType.Usb : btnTCP.IsSelected ? CommandType.TCP : CommandType.UDP;
            // Serial passes comPort's text, USB keeps the current Equipment, and TCP or UDP pass
            // comPrimary's text. When no mode button is selected, the chain falls through to UDP.
            SystemData.Instance.CurrentDev.ChangeLink(method, method == CommandType.Serial ? comPort.Text :
                method == CommandType.Usb ? SystemData.Instance.CurrentDev.Equipment : comPrimary.Text);
            DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 方法
        /// <summary>
        /// Called by Loaded, the COM and USB buttons and Refresh. It refills both lists and then
        /// sets their text from the current device, so the stored port and backup type are shown
        /// again.
        /// </summary>
        private void AddCom()
        {
            comPort.ItemsSource = WPFExtension.GetPortNameGridList();
            comBaute.ItemsSource = WPFExtension.GetBauteGridList();
            comPort.Text = SystemData.Instance.CurrentDev.Equipment;
            comBaute.Text = SystemData.Instance.CurrentDev.BackUpType.ToString();

        }
        /// <summary>
        /// 选择模式
        /// </summary>
        /// <param name="btn"></param>
        private void SetSelected(Control.SelectableButton btn)
        {
            // Clearing all four first leaves exactly the given button selected.
            btnCOM.IsSelected = false;
            btnUSB.IsSelected = false;
            btnTCP.IsSelected = false;
            btnUDP.IsSelected = false;
            btn.IsSelected = true;
        }
        #endregion

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {

            // An unrecognised CommandMethod leaves no mode button selected, in which case OK would
            // switch the link to UDP.
            switch (SystemData.Instance.CurrentDev.CommandMethod)
            {
                case CommandType.Serial:
                    btnCOM.IsSelected = true; break;
                case CommandType.Usb:
                    btnUSB.IsSelected = true; break;
                case CommandType.TCP:
                    btnTCP.IsSelected = true; break;
                case CommandType.UDP:
                    btnUDP.IsSelected = true; break;
                default:
                    break;
            }
            comPrimary.Text = SystemData.Instance.CurrentDev.Equipment;
            comSecond.Text = SystemData.Instance.CurrentDev.BackupEquipment;
            AddCom();
        }
    }
}
