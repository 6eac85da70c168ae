/*
 * Collects panel-lock choices and a password, sends them to the device as one SendPressLock
 * command, and writes them to the local preset only after the device confirms. The (DevMess, int)
 * constructor ties the form to dm.ProPresetLock[index] and fills the check boxes and note text
 * from it. btnOK_Click checks the two password boxes, packs the flags into the command and passes
 * DataReceive_LockEvents to the wait helper. That callback copies the form into the preset,
 * persists it under the same Index and raises RouteLock_Event.
 */
using DevOperate;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmSaveLock.xaml 的交互逻辑
    /// </summary> 
    public partial class FrmSaveLock : FrmWinBase
    {
        #region 字段属性
        /// <summary>
        /// Entry of dm.ProPresetLock chosen by the constructor (a new one when the three-argument
        /// constructor finds no app lock); ResetUI reads it, and only a zero result in
        /// DataReceive_LockEvents overwrites it.
        /// </summary>
        private ProPresetLockParam PresetLock = new ProPresetLockParam();
        /// <summary>
        /// Receives the byte that DataReceive_LockEvents derives from the saved RouteLock flag.
        /// </summary>
        public event Action<byte> RouteLock_Event;
        /// <summary>
        /// Preset slot passed to UpdateAppLockParamInfo when the confirmed lock is persisted.
        /// </summary>
        private int Index;
        #endregion

        #region 构造函数
        public FrmSaveLock()
        {
            InitializeComponent();
        }

        public FrmSaveLock(DevMess dm, int index)
        {
            this.Index = index;
            this.PresetLock = dm.ProPresetLock[index];
            InitializeComponent();
            ResetUI();
        }

        /// <summary>
        /// Takes PresetLock only when info.hasAppLock is true and does not fill the controls from
        /// it; the confirmed lock is persisted under index either way.
        /// </summary>
        public FrmSaveLock(DevMess dm, int index, DevRelatedInfo info)
        {
            this.Index = index;
            InitializeComponent();
            if (info.hasAppLock)
            {
                this.PresetLock = dm.ProPresetLock[index];
            }
        }
        #endregion

        #region 方法
        private void ResetUI()
        {
            this.chbInLock.IsChecked = PresetLock.InputEdidLock;
            this.chbOutLock.IsChecked = PresetLock.OutputEdidLock;
            this.cb_route.IsChecked = PresetLock.RouteLock;
            this.txtText.Text = PresetLock.Text;
        }
        #endregion

        #region UI事件
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            //添加密码框为空则只要输入数据源时提示不一致的情况
            if (tbxPwd.Password.Length == 0 && tbxConfirmPwd.Password.Length > 0)
            {
                ControlHelper.ShowMessage(txtPwd.Text + ProTools.GetDifStr());  //" 不一致"
                return;
            }
            //两次密码输入是否一致
            if(tbxPwd.Password != tbxConfirmPwd.Password)
            {
                ControlHelper.ShowMessage(txtPwd.Text + ProTools.GetDifStr());  //" 不一致"
                tbxConfirmPwd.Focus();
                return;
            }

            // The password bytes travel in the Who part of the command; DataReceive_LockEvents
            // repeats the same conversion to store Pwd.
            var modelpwd = ProTools.FourCharTransByte(tbxPwd.Password);  //model要通过主界面来设置，保存之后刷新后才会有值
            var con = new Connector();
            var who = new Who().SetByteArray(modelpwd);
            var what = new WhatPressLock
            {
                LockInEdid = (this.chbInLock.IsChecked == true),
                LockOutEdid = (this.chbOutLock.IsChecked == true),
                LockRoute = this.cb_route.IsChecked == true,
                Text = this.txtText.Text
            };

            // The Operate byte summarises the check boxes through GetLockModel, while
            // WhatPressLock still carries each flag separately.
            con.Operate = GetLockModel();
            // The reply is matched on LockParam.Model, the same key that DataReceive_LockEvents
            // checks.
            ProTools.WaitDeviceResponse(LockParam.Model, true,delegate {
                return  Params.Device.SendData(Params.DevSet.DevCmdMng[(int)CmdType.AppCmd].AppCmdSet[(int)Cmd_Type.SendPressLock].CmdSetBy(null, who, con, what));
            }, DataReceive_LockEvents ); 
        }
        #endregion

        #region private method
        /// <summary>
        /// The first matching rule wins: all three boxes give EdidAndRoute, both EDID boxes give
        /// Edid, route alone gives Route, and anything else stays Lock. With input EDID and route
        /// checked but output unchecked, the first two tests fail and the result is Route.
        /// </summary>
        private byte GetLockModel()
        {
            byte lockContent = (byte)ProLock.Lock;
            if (this.chbInLock.IsChecked == true && this.chbOutLock.IsChecked == true && cb_route.IsChecked == true)
                lockContent = (byte)ProLock.EdidAndRoute;
            else if (this.chbInLock.IsChecked == true && this.chbOutLock.IsChecked == true)
                lockContent = (byte)ProLock.Edid;
            else if (this.cb_route.IsChecked == true)
                lockContent = (byte)ProLock.Route;
            return lockContent;
        }

        private void DataReceive_LockEvents(string key, byte result)
        {
            if (key == this.LockParam.Model)
            {
                Advertise.ShowAdvertise.HideLoadingSaving();
                Advertise.ShowAdvertise.ShowMessage(result);
                // A non-zero result only shows its message; the preset, password boxes and lock
                // frame stay as they were.
                if (result == 0)
                {
                    PresetLock.InputEdidLock = this.chbInLock.IsChecked == true;
                    PresetLock.OutputEdidLock = this.chbOutLock.IsChecked == true;
                    PresetLock.RouteLock = this.cb_route.IsChecked == true;
                    PresetLock.Text = this.txtText.Text;
                    PresetLock.Pwd = ProTools.FourCharTransByte(this.tbxPwd.Password);
                    // LockParam now refers to the preset just saved, so RouteLock_Event below
                    // reads the new RouteLock value.
                    this.LockParam = PresetLock;
                    DevInfoService.UpdateAppLockParamInfo(DevInfoService.LocalRelatedName, Index, PresetLock);

                    RouteLock_Event?.Invoke(LockParam.RouteLock ? (byte)0x11 : (byte)0x22);    //加锁0x11 解锁0x22
                    this.tbxConfirmPwd.Clear();
                    this.tbxPwd.Clear();
                    this.LockFrmHidden();
                    DevInfoService.UpdateLockStatus(result);
                }
            }
        }

        #endregion
    }
}
