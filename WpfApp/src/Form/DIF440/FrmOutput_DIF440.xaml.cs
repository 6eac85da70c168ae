/*
 * Shows four output channels of one device and keeps them in step with it. The constructor maps
 * each channel under two keys, c0 to c3 and chL, chR, chM, chS, so the map holds eight entries for
 * four channels. A signal-presence event for this window's device refreshes the channels by name.
 * OnDeviceChanged disables them while the device is offline; online, it enables them and has Reset
 * request the signal presence of all audio channels.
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
    /// DIF440输出EQ遍历 foreach 不要改写数据结构。
    /// </summary>
    public partial class FrmOutput_DIF440 : FrmBase
    {
        #region 成员定义
        public DIF440_Channel chan0
        {
            get
            {
                return this._chan0;
            }
        }
        public DIF440_Channel chan1
        {
            get
            {
                return this._chan1;
            }
        }
        public DIF440_Channel chan2
        {
            get
            {
                return this._chan2;
            }
        }
        public DIF440_Channel chan3
        {
            get
            {
                return this._chan3;
            }
        }
        private Dictionary<string, DIF440_Channel> chanelMap = null;
        #endregion

        #region 加载、初始化、委托事件
        public FrmOutput_DIF440():base()
        {
            InitializeComponent();
            this.chanelMap = new Dictionary<string, DIF440_Channel>();
            this.chanelMap.Add("c0", this.chan0);
            this.chanelMap.Add("c1", this.chan1);
            this.chanelMap.Add("c2", this.chan2);
            this.chanelMap.Add("c3", this.chan3);
            // These are aliases: chL is chan0, chR is chan1, chM is chan2 and chS is chan3, so
            // Values yields each channel twice.
            this.chanelMap.Add("chL", this.chan0);
            this.chanelMap.Add("chR", this.chan1);
            this.chanelMap.Add("chM", this.chan2);
            this.chanelMap.Add("chS", this.chan3);
        }
        private void FrmOutput_DIF440_Loaded(object sender, RoutedEventArgs e)
        {
            dataReceive.ReadSignalPresenceEvent += DataReceive_ReadSignalPresenceEvent;
        }
        private void DataReceive_ReadSignalPresenceEvent(string key)
        {
            // The guid is compared as text, and only an event whose key equals it goes on. key
            // must not be null.
            if (key.CompareTo(this.Mess.device.guid.ToString()) != 0)
            {
                return;
            }
            // Both name sets are walked, so each channel's SignalStatusUpdate runs twice per
            // event, once through its alias and once through its c-key. ContainsKey holds for all
            // eight names, as the constructor builds the map.
            foreach (string chan in new string[] { "chL","chR","chM","chS","c0","c1","c2","c3"})
            {
                if (this.chanelMap.ContainsKey(chan))
                {
                    this.chanelMap[chan].SignalStatusUpdate();
                }
            }
        }

        #endregion

        #region 刷新数据
        public void Reset(string guid, DevOperate.DevRelatedInfo related, DevOperate.DevMess mess)
        {
            if (this.IsLoaded)
            {
                // The asterisk asks for SIGPRES of all audio channels in one request. Unlike the
                // input form, the prefix here is the guid itself.
                device.Send($"{guid}>GET:AUDIO.*.SIGPRES", guid);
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
            // Values holds eight entries, so each of the four channels is enabled twice, with the
            // same result.
            foreach (DIF440_Channel chan in this.chanelMap.Values)
                chan.IsEnabled = true;
            this.Reset(guid, related, mess);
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
