/*
 * Shows four input channels of one device and keeps them in step with it. The constructor gathers
 * the channels into a map under the keys c0 to c3. Each signal-presence event from dataReceive for
 * this window's device makes every channel refresh its signal status. OnDeviceChanged disables all
 * four while the device is offline; online, it enables them again and has Reset ask the device for
 * its input sensitivity.
 */
using System.Collections.Generic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.XPath;
using System.Windows.Media.Animation;
using WpfApp.Control;
using WpfApp.Common;
using static WpfApp.DataReceive;
using WpfApp.Operation;
using NAudio.Wave;

namespace WpfApp.Form.DIF440
{
    /// <summary>
    /// DIF440输入类型设置   foreach 不要改写数据结构
    /// </summary>
    public partial class FrmInput_DIF440 : FrmBase
    {
        #region 成员定义
        public DIF440_Input chan0
        {
            get
            {
                return this._chan0;
            }
        }
        public DIF440_Input chan1
        {
            get
            {
                return this._chan1;
            }
        }
        public DIF440_Input chan2
        {
            get
            {
                return this._chan2;
            }
        }
        public DIF440_Input chan3
        {
            get
            {
                return this._chan3;
            }
        }
        private Dictionary<string, DIF440_Input> chanelMap = null;
        #endregion
        #region 加载、初始化、委托事件
        public FrmInput_DIF440():base()
        {
            InitializeComponent();
            // The map is filled after InitializeComponent, so it holds what the chan properties
            // return once the view is built. The keys must differ, as Dictionary.Add throws on a
            // duplicate.
            this.chanelMap = new Dictionary<string, DIF440_Input>();
            this.chanelMap.Add("c0", this.chan0);
            this.chanelMap.Add("c1", this.chan1);
            this.chanelMap.Add("c2", this.chan2);
            this.chanelMap.Add("c3", this.chan3);
        }
        private void FrmInput_DIF440_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is attached on Loaded, so signal-presence events that arrive before the
            // form is loaded are not handled.
            dataReceive.ReadSignalPresenceEvent += DataReceive_ReadSignalPresenceEvent;
        }
        private void DataReceive_ReadSignalPresenceEvent(string key)
        {
            // CompareTo returns 0 only for an equal guid, so every other device's event returns
            // here. key must not be null, because the call is made on it.
            if (key.CompareTo(this.Mess.device.guid) != 0)
            {
                return;
            }
            foreach (DIF440_Input chan in this.chanelMap.Values)
            {
                chan.SignalStatusUpdate();
            }
        }

        #endregion

        #region 刷新数据
        public void Reset(string guid, DevOperate.DevRelatedInfo related, DevOperate.DevMess mess)
        {
            if (this.IsLoaded)
            {
                // MachineMac must parse as an integer or int.Parse throws. Leading zeros fall
                // away, so "02" gives the prefix "2>". Nothing is sent before the form is loaded.
                device.Send($"{int.Parse(related.MachineMac)}>INPUT:!{guid},AUDIO.INPUTSENS,3", guid);
            }
        }

        #region 委托刷新
        /// <summary>
        /// 设备限制刷新
        /// </summary>
        protected override void OnDeviceChanged(string guid, DevOperate.DevRelatedInfo related, DevOperate.DevMess mess)
        {
            if (!this.IsLoaded)
            {
                return;
            }
            // Offline the channels are disabled; online they are enabled again and their signal
            // presence is asked (Reset).
            if (!mess.device.OnLine)
            {
                this.SetOffLine();
                return;
            }
            foreach (DIF440_Input chan in this.chanelMap.Values)
                chan.IsEnabled = true;
            this.Reset(guid, related, mess);
        }
        /// <summary>
        /// 设备修改刷新
        /// </summary>
        protected override void OnDMChanged(string guid, DevOperate.DevRelatedInfo related, DevOperate.DevMess mess)
        {
            if (!this.IsLoaded)
            {
                return;
            }
        }

        #endregion
        #region 刷新状态

        internal void SetOffLine()
        {
            this.chan0.IsEnabled = false;
            this.chan1.IsEnabled = false;
            this.chan2.IsEnabled = false;
            this.chan3.IsEnabled = false;
        }
        #endregion
        #endregion
    }
}
