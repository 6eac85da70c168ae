/*
 * Runs a tracking-camera setup dialog. It reads the camera preset and communication settings from
 * the device, fills the port, address, protocol and speed lists and the voice-tracking mic
 * controls, and sends changes back as device commands awaited through ProTools.WaitDeviceResponse.
 * The Loaded handler queries the preset and also fills every control straight from the cached
 * Params.DevCurInfo.CamSet; the reply handler refills them when a non-zero prefix arrives. Per-mic
 * gain and speed live as comma-separated strings on DevCurInfo and in the "MIC_Speed_Gain" cache,
 * which the mic combo, threshold slider and OK button read and rewrite. The pan, tilt, zoom, focus
 * and iris buttons send a start command on mouse down and a stop command on mouse up to the camera
 * chosen by the first port and address combos.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using Advertise;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmCameraSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmCameraSetting : FrmWinBase
    {
        #region 字段属性
        /// <summary>
        /// Protocol names registered in the cache under "Protocol". The copy made in
        /// FrmCameraSetting_Loaded keeps every entry, but UpdateCamTrackCommParamSet replaces it
        /// with a copy that drops the third.
        /// </summary>
        List<string> proList = new List<string>();
        /// <summary>
        /// Protocol names for the second camera, always without the entry at index 2; RemoveAt(2)
        /// throws unless ListPro holds at least three names.
        /// </summary>
        List<string> proList2 = new List<string>();
        /// <summary>
        /// Port names registered under "Port" and shown by both port combos.
        /// </summary>
        List<string> portList = new List<string>();
        /// <summary>
        /// Limits the one-time setup in FrmCameraSetting_Loaded (mic list, priority list, slider
        /// ranges) to the first Loaded event, so a second load does not add the MIC items again.
        /// </summary>
        private bool loading = true;
        /// <summary>The camera settings the controls show (the current device's, Params.DevCurInfo.CamSet).</summary>
        private CamSet CamSet;
        /// <summary>The mic whose values the threshold slider and speed combo hold; -1 while none.</summary>
        private int currentIndex = -1;
        /// <summary>True while ComMicNum_SelectionChanged swaps the mic values.</summary>
        private bool disFlag;
        /// <summary>The mics' "gain:speed" entries as last saved into the "MIC_Speed_Gain" cache.</summary>
        private string tmpGainValue = "";

        /// <summary>Shows the message numbered no (the language table's "Message{no}").</summary>
        private void ShowMessage(int no)
        {
            ControlHelper.ShowMessage(GetLangByKey("Message" + no));
        }

        /// <summary>Tells how the device took a camera command.</summary>
        private void ShowMessage(Return_ErrCode code)
        {
            ControlHelper.ShowMessage(code, GetLangByKey("CameraControl"));
        }
        #endregion

        #region 构造函数
        public FrmCameraSetting()
        {
            InitializeComponent();
        }
        #endregion

        #region UI事件
        private void FrmCameraSetting_Loaded(object sender, RoutedEventArgs e)
        {
            // FindAll(d => true) returns new lists, so the RemoveAt below leaves the shared
            // ListPro untouched.
            proList = Params.DevSet.ListPro.FindAll(d => true);
            proList2 = Params.DevSet.ListPro.FindAll(d => true);
            proList2.RemoveAt(2);
            portList = Params.DevSet.ListPort.FindAll(d => true);
            // The device-lock password, turned into bytes, is carried in the Dev part of the
            // preset query.
            var modelpwd = Hex.RetBytes(Params.DevCurInfo.DeviceLock.Pwd);
            Dev dev = new Dev();
            dev.SetByteArray(modelpwd);//加密模型KEY
            var con = new Connector();
            // The reply handler fills the same controls as the code after this call, from the
            // freshly parsed CamSet instead of the cached one.
            ProTools.WaitDeviceResponse(FuncModel.CamTrack, true, () => Params.Device.SendData(Params.DevSet.DevCmdMng[(int)CmdType.QryCmd].QryCmdSet[(int)Cmd_Type.GetCamPrefix].CmdSetBy(dev, consID: con)), (key, da, value) =>
            {
                if (key == FuncModel.CamTrack)
                {
                    // Any reply other than CMD_ERR is parsed as a CamSet; CMD_ERR only stops the
                    // progress bar and hides the lock frame.
                    if (value != (int)Return_ErrCode.CMD_ERR)
                    {
                        var cambase = new CamSet().Trans<CamSet>(da);

                        // A zero Prefix is not applied and the handler returns false; only a
                        // non-zero prefix refreshes the caches and controls and clears the waiting
                        // form.
                        if (cambase.Prefix != 0)
                        {
                            DevInfoService.UpdataCurInfo(cambase, this.GetType().GetProperty("CamSet"), "CamSet", true);
                            DevInfoService.UpdataCurInfo(array: portList, prop: this.GetType().GetProperty("portList"), keyStr: "Port", true);
                            DevInfoService.UpdataCurInfo(array: proList, prop: this.GetType().GetProperty("proList"), keyStr: "Protocol", true);
                            DevInfoService.UpdataCurInfo(array: proList2, prop: this.GetType().GetProperty("proList2"), keyStr: "Protocol2", true);
                            this.CamSet = Params.DevCurInfo.CamSet;
                            if (this.CamSet.SmartCamera) System.Diagnostics.Trace.WriteLine("是智能相机", "CamSet");
                            else System.Diagnostics.Trace.WriteLine("是云台相机", "CamSet");
                            this.comDefault.ItemsSource = CamSet.ListCamAddress;
                            this.comDefault.SelectedIndex = CamSet.DefaultCamera;
                            this.comPort.ItemsSource = DevInfoService.CurrentList("Port");
                            // A stored port of 255 falls back to the first entry: serialPort 255
                            // selects index 0, and serialPort 2 selects index 2.
                            this.comPort.SelectedIndex = (int)CamSet.serialPort != 255 ? (int)CamSet.serialPort : 0;
                            this.comAddress.ItemsSource = CamSet.ListCamAddress;
                            this.comAddress.SelectedIndex = CamSet.CamAddress;
                            this.comProtocol.ItemsSource = DevInfoService.CurrentList("Protocol");
                            this.comProtocol.SelectedIndex = (int)CamSet.Protocol;
                            this.comSpeed.ItemsSource = CamSet.ListSpeed;
                            // Speed is stored 1-based and the combo is 0-based, so Speed 1 selects
                            // index 0; BtnMicSettingOK_Click adds the 1 back when sending.
                            this.comSpeed.SelectedIndex = (int)(CamSet.Speed - 1);
                            this.comPort2.ItemsSource = DevInfoService.CurrentList("Port");
                            this.comPort2.SelectedIndex = (int)CamSet.serialPort2 != 255 ? (int)CamSet.serialPort2 : 0;
                            this.comAddress2.ItemsSource = CamSet.ListCamAddress;
                            this.comAddress2.SelectedIndex = CamSet.CamAddress2;
                            this.comProtocol2.ItemsSource = DevInfoService.CurrentList("Protocol2");
                            this.comProtocol2.SelectedIndex = (int)CamSet.Protocol2;
                            // Registers the selections just made, so the cache matches what the
                            // combos show.
                            SaveSelection();

                            // The waiting form is cleared only on this success path.
                            ProTools.ClearWaitingForm(key);
                            return true;
                        }
                        else return false;
                    }
                    else
                    {
                        UpdatingBar(false);
                        this.LockFrmHidden();
                    }
                }
                return false;
            });

            // Rebuilds the lists and mic caches from DevCurInfo before the fill below, which then
            // reads the CamSet refreshed there.
            UpdateCamTrackCommParamSet();
            this.CamSet = Params.DevCurInfo.CamSet;
            this.comDefault.ItemsSource = CamSet.ListCamAddress;
            this.comDefault.SelectedIndex = CamSet.DefaultCamera;
            this.comPort.ItemsSource = DevInfoService.CurrentList("Port");
            // In the DualScreenSpeaker conference type both port combos and the second protocol
            // combo are forced to index 0 instead of the stored values.
            this.comPort.SelectedIndex = Params.DevSet.ConferenceType == (byte)ConferenceType.DualScreenSpeaker? 0: (int)CamSet.serialPort != 255 ? (int)CamSet.serialPort : 0;
            this.comAddress.ItemsSource = CamSet.ListCamAddress;
            this.comAddress.SelectedIndex = CamSet.CamAddress;
            this.comProtocol.ItemsSource = DevInfoService.CurrentList("Protocol");
            this.comProtocol.SelectedIndex = (int)CamSet.Protocol;
            this.comSpeed.ItemsSource = CamSet.ListSpeed;
            this.comSpeed.SelectedIndex = (int)(CamSet.Speed - 1);
            this.comPort2.ItemsSource = DevInfoService.CurrentList("Port");
            this.comPort2.SelectedIndex = Params.DevSet.ConferenceType == (byte)ConferenceType.DualScreenSpeaker ? 0 : (int)CamSet.serialPort2 != 255 ? (int)CamSet.serialPort2 : 0;
            this.comAddress2.ItemsSource = CamSet.ListCamAddress;
            this.comAddress2.SelectedIndex = CamSet.CamAddress2;
            this.comProtocol2.ItemsSource = DevInfoService.CurrentList("Protocol2");
            this.comProtocol2.SelectedIndex = Params.DevSet.ConferenceType == (byte)ConferenceType.DualScreenSpeaker ? 0 : (int)CamSet.Protocol2;
            SaveSelection();

            if (loading)
            {
                loading = false;
                // Bit 0 of SwitchAttr holds the camera-switch state: SwitchAttr 0x0003 checks the
                // button, 0x0002 leaves it clear.
                btnCamSwith.IsSelected = (Params.DevCurInfo.SwitchAttr & 0x0001) != 0;
                if(btnCamSwith.IsSelected==true)
                {
                    // With the switch on, the sliders start from CamSet; with it off, they start
                    // from zero and the duration maximum is 100.
                    this.sliDuration.Maximum = CamSet.CamArrayMaxTime;
                    this.sliDuration.Value = CamSet.effectiveTime;
                    this.sliSpace.Value = CamSet.Interval;
                    this.sliTime.Value = CamSet.Duration;
                }
                else
                {
                    this.sliDuration.Maximum = 100;
                    this.sliDuration.Value = 0;
                    this.sliSpace.Value = 0;
                    this.sliTime.Value = 0;
                }
                
                // The default-mic combo index comes straight from CamSet.defaultMicSource.
                this.comDefMic.SelectedIndex = CamSet.defaultMicSource;

                var curInfo = Params.DevCurInfo;
                // A mic count of 0 is treated as 1, so the lists and the priority index never work
                // on zero mics.
                var micNum = CamSet.micArrayNum == 0 ? 1 : CamSet.micArrayNum;
                // The first comma-separated gain entry seeds the threshold slider; Convert.ToInt32
                // throws if that entry is not a number.
                var gainValue = curInfo.MicArrayGain.Split(',');
                // Both loops skip index 0. With hanging allowed the list holds MIC 1 to MIC n,
                // otherwise MIC 1 to MIC n-1; for n = 4 that is four items or three.
                if (CamSet.hanging)//如果允许挂起相机进行切换
                {
                    for (int i = 0; i < micNum + 1; i++)
                    {
                        if (i == 0) continue;
                        this.comMicNum.Items.Add(string.Format("MIC {0}", i));
                    }
                }
                else
                {
                    for (int i = 0; i < micNum; i++)
                    {
                        if (i == 0) continue;
                        this.comMicNum.Items.Add(string.Format("MIC {0}", i));
                    }
                }      
                this.sliThreshold.Minimum = 0;
                this.sliThreshold.Maximum = 255;
                this.sliThreshold.Value = Convert.ToInt32(gainValue[0]);
                for (int i = 0; i < micNum; i++)
                {
                    this.comPri.Items.Add(string.Format("MIC {0}", i + 1));
                }
                // MicPriority is 1-based and 0 means unset, which selects the last mic: micNum 4
                // with MicPriority 0 gives index 3, and MicPriority 2 gives index 1.
                this.comPri.SelectedIndex = (byte)(curInfo.MicPriority > 0 ? curInfo.MicPriority - 1 : micNum - 1);
                // Interval and Duration sliders cover 500 to 10000 and effective time covers 5 to
                // CamArrayMaxTime, each valued from CamSet after its range is set.
                this.sliSpace.Minimum = 500;
                this.sliSpace.Maximum = 10000;
                this.sliSpace.Value = CamSet.Interval;
                this.sliTime.Minimum = 500;
                this.sliTime.Maximum = 10000;
                this.sliTime.Value = CamSet.Duration;
                this.sliDuration.Minimum = 5;
                this.sliDuration.Maximum = CamSet.CamArrayMaxTime;
                this.sliDuration.Value = CamSet.effectiveTime;
                loading = false;                
            }
        }

        /// <summary>
        /// Rebuilds the cached per-mic gain and speed strings around the selected mic, then sends
        /// the save-info command and the camera-array command together. SwitchAttr and the cache
        /// are updated only when the reply is SUCCESS.
        /// </summary>
        private void BtnMicSettingOK_Click(object sender, RoutedEventArgs e)
        {
            // Only mode 1 may save here; any other mode shows message 2 and sends nothing.
            if (Params.DevCurInfo.ModeBase.Mode != (byte)ConferenceType.Videoconference)
            { ShowMessage(2); return; }
            
            // Every mic of micArrayNum is sent (at least up to the selected one), so editing one mic
            // keeps the others.
            var micNum = Math.Max(CamSet.micArrayNum, this.comMicNum.SelectedIndex + 1);
            var tmpGainValue = new string[micNum];
            var tmpMicArraySpeed = new string[micNum];
            var curInfo = Params.DevCurInfo;
            var gainValue = curInfo.MicArrayGain.Split(',');
            var speed = curInfo.MicArraySpeed.Split(',');
            // Entries other than the selected one are copied from DevCurInfo, "0" where its strings
            // hold fewer. With index 2 selected, the other entries are copied and entry 2 is filled
            // from the slider and speed combo below.
            for (int i = 0; i < micNum; i++)
            {
                if (this.comMicNum.SelectedIndex == i) continue;
                tmpGainValue[i] = i < gainValue.Length ? gainValue[i] : "0";
                tmpMicArraySpeed[i] = i < speed.Length ? speed[i] : "0";
            }
            if (this.comMicNum.SelectedIndex >= 0)
            {
                tmpGainValue[this.comMicNum.SelectedIndex] = ((int)this.sliThreshold.Value).ToString();
                // Speed is kept as the 0-based combo index; the send loop below adds 1.
                tmpMicArraySpeed[this.comMicNum.SelectedIndex] = this.comSpeed.SelectedIndex.ToString();
            }
            curInfo.MicArrayGain = string.Join(",", tmpGainValue);
            curInfo.MicArraySpeed = string.Join(",", tmpMicArraySpeed);
            // Priority is stored 1-based, the inverse of the index rule used when loading.
            curInfo.MicPriority = (byte)(this.comPri.SelectedIndex + 1);

            Advertise.ShowAdvertise.ShowLoadingSaving(this.GetHashCode());
            Dev dev = new Dev();
            
            //先设置SaveByte
            curInfo.SaveByte.UseWhiteBalance = 0;
            //Con域
            var con = new Connector(unchecked((byte)ConnectorStatus.CamTracking)) { Operate = (byte)MixMatrixOperate.ChangeMode };
            // UseWhiteBalance is cleared on SaveByte above before SaveByte goes into this record;
            // con is shared by both commands sent below.
            var whatForSave = new WhatForSave()
            {
                WorkMode = curInfo.ModeBase.Mode,
                SaveByte = curInfo.SaveByte,
                
            };

            var what = new WhatCamTrack();
            // Combo indexes go out unchanged except speed, which is sent 1-based to match the
            // stored Speed read on load.
            what.DefaultCamera = this.comDefault.SelectedIndex;
            what.Port = (byte)this.comPort.SelectedIndex;
            what.CamAddress = (byte)this.comAddress.SelectedIndex;
            what.Protocol = (byte)this.comProtocol.SelectedIndex;
            what.Speed = (byte)(this.comSpeed.SelectedIndex + 1);
            what.Port2 = (byte)this.comPort2.SelectedIndex;
            what.CamAddress2 = (byte)this.comAddress2.SelectedIndex;
            what.Protocol2 = (byte)this.comProtocol2.SelectedIndex;
            what.DefaultMicVolume = this.comDefMic.SelectedIndex;
            what.MicArrayNum = micNum;

            // Gains are read back from the string just rebuilt; each speed gets 1 added, so a
            // cached "2" is sent as 3.
            string[] gains = curInfo.MicArrayGain.Split(',');
            for (int i = 0; i < micNum; i++)
            {
                what.ArrayValue[i].Gain = Convert.ToByte(gains[i]);
                what.ArrayValue[i].Speed = (byte)(Convert.ToByte(curInfo.MicArraySpeed.Split(',')[i]) + 1);
            }
            what.Interval = (int)this.sliSpace.Value;
            what.Duration = (int)this.sliTime.Value;
            what.effectiveTime = (byte)this.sliDuration.Value;
            // One reply handler, keyed on FuncModel.CamTrack, serves both commands passed to
            // SendData.
            ProTools.WaitDeviceResponse(FuncModel.CamTrack, true, delegate //其实是两条指令同时发送
            {
                return  Params.Device.SendData(Params.DevSet.DevCmdMng[(int)CmdType.ModeCmd].ModeCmdSet[(int)Cmd_Type.SendSaveInfo].CmdSetBy(consID: con, modeID: whatForSave),
                                             Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.CamArrayPara].CmdSetBy(dev, consID: con, whatsID: what));
            },  (key, da, value) =>
            {
                if(key == FuncModel.CamTrack)
                {
                    switch (value)
                    {
                        case (int)Return_ErrCode.SUCCESS:
                            // Bit 0 of SwitchAttr follows the switch button and the other bits are
                            // kept: 0x0004 becomes 0x0005 when checked, and 0x0005 becomes 0x0004
                            // when cleared.
                            curInfo.SwitchAttr = (ushort)(btnCamSwith.IsSelected == true ? (curInfo.SwitchAttr | 0x0001) : (curInfo.SwitchAttr & ~0x0001));
                            DevInfoService.UpdataCurInfo(what, prop: this.GetType().GetProperty("MicArraySet"), keyStr: "MicArraySet");
                            // The local save runs only when EnableLocalSave is set, and the guide
                            // advances only while it is at the SettingCamra step.
                            if (curInfo.Set.EnableLocalSave) curInfo.Save();  //本地缓存
                            if (GuidePage.guideStep == (int)GuideStep.SettingCamra)
                                GuidePage.GuideResult(GuideStep.SettingCamra, ResultVal.Success, modeItem: this.GetType().GetProperty("MicArraySet"));
                            break;
                        case (int)Return_ErrCode.CMD_ERR:
                            //如果是引导途中 查询失败 则不往下进行 只有当确定发送失败 才往下进行 
                            if ((value == (int)Return_ErrCode.CMD_ERR) && GuidePage.guideStep == (int)GuideStep.SettingCamra)
                                GuidePage.GuideResult(GuideStep.SettingCamra, ResultVal.Failed);
                            // After a CMD_ERR the guide is marked failed only while at
                            // SettingCamra, and the lock frame is hidden either way.
                            this.LockFrmHidden();
                            break;
                        default:
                            break;
                    }
                    // Every reply code, including ones not handled above, shows its message.
                    ShowMessage((Return_ErrCode)value);

                }
                return false;
            });
            return;
        }
        /// <summary>
        /// 切换输入源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComMicNum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the slider and speed of the previously selected mic into the "MIC_Speed_Gain"
            // cache, then loads the newly selected mic's values. disFlag stays true for the whole
            // swap.
            Trace.WriteLine("ComMicNum_SelectionChanged:disFlag is true");
            disFlag = true;  
            //切换前先对更搜保存值
            string[] gainValue = DevInfoService.Query("MIC_Speed_Gain").ToString().Split(',');
            byte gain, speed;

            gain = (byte)this.sliThreshold.Value;
            // If the speed combo's value does not parse as a byte, TryParse leaves speed at 0.
            byte.TryParse(this.comSpeed.SelectedValue.ToString(), out speed);
            // Nothing is written while currentIndex is -1, which is the first change after the
            // window closes. With currentIndex 1, slider 120 and speed 2, entry 1 becomes "120:2".
            for (int i = 0; i < gainValue.Length; i++)
            {
                if (currentIndex == -1) break;
                if (i == currentIndex)
                    gainValue[i] = string.Format("{0}:{1}", gain, speed);
            }

            // currentIndex moves to the new selection only after the old one is saved, so the next
            // change saves into the right slot.
            currentIndex = this.comMicNum.SelectedIndex;
            tmpGainValue = string.Join(",", gainValue);
            DevInfoService.UpdataCurInfo(tmpGainValue, prop: this.GetType().GetProperty("tmpGainValue"), keyStr: "MIC_Speed_Gain", true);

            var mic = new MIC_Speed_GainComm().SetVal(tmpGainValue);
            // MIC_Speed_GainComm parses the joined string; its Value array must reach the newly
            // selected index.
            this.sliThreshold.Value = mic.Value[this.comMicNum.SelectedIndex].Gain;
            this.comSpeed.SelectedIndex = mic.Value[this.comMicNum.SelectedIndex].Speed;
            
            Trace.WriteLine("ComMicNum_SelectionChanged:disFlag is false");
            disFlag = false;
        }

        /// <summary>
        /// 拾音更新参数设置命令
        /// </summary>
        private void UpdateCamTrackCommParamSet()
        {
            // SliderValueChanged is detached so the threshold set below does not write back into
            // the cache; it is reattached at the end.
            this.sliThreshold.ValueChanged -= SliderValueChanged;
            byte micNum = CamSet.micArrayNum;
            this.proList = Params.DevSet.ListPro.FindAll(d => true);
            // This copy of the first protocol list also loses its third entry, replacing the full
            // copy made in FrmCameraSetting_Loaded.
            this.proList.RemoveAt(2);
            this.proList2 = Params.DevSet.ListPro.FindAll(d => true);
            this.proList2.RemoveAt(2);
            portList = Params.DevSet.ListPort.FindAll(d => true);
            DevInfoService.UpdataCurInfo(array: portList, prop: this.GetType().GetProperty("portList"), keyStr: "Port", true);
            DevInfoService.UpdataCurInfo(array: proList, prop: this.GetType().GetProperty("proList"), keyStr: "Protocol", true);
            DevInfoService.UpdataCurInfo(array: proList2, prop: this.GetType().GetProperty("proList2"), keyStr: "Protocol2", true);
            this.CamSet = Params.DevCurInfo.CamSet;
            // Treats 0 mics as 1, so the micNum > 0 test below always holds.
            if (micNum == 0) micNum = 1;

            var gainValue = Params.DevCurInfo.MicArrayGain.Split(',');
            var speed = Params.DevCurInfo.MicArraySpeed.Split(',');
            if (micNum > 0)
            {
                // At most one line applies: the one whose number matches the count of split
                // entries. It puts the matching numbered DevCurInfo string into the last slot.
                // With two entries and micNum 3, entry 1 becomes MicArrayGain1 and speed 1 becomes
                // MicArraySpeed1; only the first two lines touch speed.
                if (micNum >= 1 && gainValue.Length == 1) { gainValue[0] = Params.DevCurInfo.MicArrayGain; speed[0] = Params.DevCurInfo.MicArraySpeed; }
                if (micNum >= 2 && gainValue.Length == 2) { gainValue[1] = Params.DevCurInfo.MicArrayGain1; speed[1] = Params.DevCurInfo.MicArraySpeed1; }
                if (micNum >= 3 && gainValue.Length == 3) gainValue[2] = Params.DevCurInfo.MicArrayGain2;
                if (micNum >= 4 && gainValue.Length == 4) gainValue[3] = Params.DevCurInfo.MicArrayGain3;
                if (micNum >= 5 && gainValue.Length == 5) gainValue[4] = Params.DevCurInfo.MicArrayGain4;
                if (micNum >= 6 && gainValue.Length == 6) gainValue[5] = Params.DevCurInfo.MicArrayGain5;
                if (micNum >= 7 && gainValue.Length == 7) gainValue[6] = Params.DevCurInfo.MicArrayGain6;
                if (micNum >= 8 && gainValue.Length == 8) gainValue[7] = Params.DevCurInfo.MicArrayGain7;
            }
            // Stores the merged gains under "MIC_Speed_Gain" with nonCover set.
            DevInfoService.UpdataCurInfo(gainValue, keyStr: "MIC_Speed_Gain", nonCover: true);
            this.sliThreshold.Value = Convert.ToInt32(gainValue[0]);
            // Same priority rule as on load: 0 selects the last mic, any other value selects
            // MicPriority minus one.
            this.comPri.SelectedIndex = (byte)(Params.DevCurInfo.MicPriority > 0 ? Params.DevCurInfo.MicPriority - 1 : micNum - 1);

            this.sliSpace.Value = CamSet.Interval;
            this.sliTime.Value = CamSet.Duration;
            this.sliDuration.Value = CamSet.effectiveTime;
            this.sliThreshold.ValueChanged += SliderValueChanged;
        }

        /// <summary>
        /// Writes every threshold change to the "MIC_Speed_Gain" cache as "value:index", with the
        /// selected mic index as the second field; 120 with mic index 2 gives "120:2".
        /// </summary>
        private void SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var threshold = this.sliThreshold.Value;
            var micIndex = this.comMicNum.SelectedIndex;
            DevInfoService.UpdataCurInfo(array: null, prop: null, "MIC_Speed_Gain", false, string.Format("{0}:{1}", threshold, micIndex));
        }
        private void comDefMic_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilds the priority list only while nothing is selected in it. Default-mic index 2
            // gives MIC 1 to MIC 3 with MIC 3 selected; once a priority is selected, later changes
            // leave the list alone.
            if (comPri.SelectedIndex == -1)
            {
                this.comPri.Items.Clear();
                for (int i = 0; i < comDefMic.SelectedIndex + 1; i++)
                {
                    this.comPri.Items.Add(string.Format("MIC {0}", i + 1));
                }
                this.comPri.SelectedIndex = comDefMic.SelectedIndex;
            }
        }
        private void FrmCameraSetting_Closed(object sender, EventArgs e)
        {
            // Clears the mic-selection state kept by ComMicNum_SelectionChanged, so the next first
            // change saves nothing.
            currentIndex = -1;
            tmpGainValue = "";
        }
        /// <summary>
        /// 发送预置命令
        /// </summary>
        private void SendPreset(byte type)
        {
            // Type 0 saves, 1 uses and 2 clears the camera preset; only saving adds the
            // confirmation suffix to the lock prompt.
            string mas = "";
            string moreInfo = "";
            // The loading overlay is shown before the lock check, which is why a failed check
            // hides it again.
            Advertise.ShowAdvertise.ShowLoadingSaving(this.GetHashCode());
            if (type == 0) { mas = ProTools.GetLangByKey("Save"); moreInfo = "，" + ProTools.GetLangByKey("SurePower") + "?"; } else if (type == 1) mas = ProTools.GetLangByKey("Use"); else if (type == 2) mas = ProTools.GetLangByKey("Clear");
            qMessageBox.LockMsg = string.Format("{0}{1}", mas, moreInfo);
            if (this.IsLock)
            {
                if (!this.LockVerify())
                {
                    Advertise.ShowAdvertise.HideLoadingSaving();
                    return;
                }
            }
            // The type byte also serves as the connector's Operate code.
            Connector con = new Connector() { Operate = type };
            WhatCamPreset what = new WhatCamPreset();
            switch (type)
            {
                case 0:
                    // Preset numbers are 1-based: combo index 0 is sent as 1, while clearing sends
                    // 0.
                    what.PrefixValue = (byte)(this.comDefault.SelectedIndex + 1);   //保存时
                    break;
                case 1:
                    what.PrefixValue = (byte)(this.comDefault.SelectedIndex + 1);   //使用时
                    break;
                case 2:
                    what.PrefixValue = 0;   //清除时
                    break;
            }
            // The command is built once here, so the lambda sends these values even if the combo
            // changes while waiting.
            var command = Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.CamPrefix].CmdSetBy(null, con, what);
            ProTools.WaitDeviceResponse(FuncModel.CamTrack, true, () => Params.Device.SendData(command), (key, da, value) =>
             {
                 if (key == FuncModel.CamTrack)
                 {
                     switch (value)
                     {
                         case (int)Return_ErrCode.SUCCESS:
                             // A SUCCESS reply counts only if byte 3 carries the CamPrefix command
                             // code; any other reply returns false and the cached prefix stays as
                             // it was.
                             if ((byte)Cmd_Type.CamPrefix == da[3])
                             {
                                 Params.DevCurInfo.CamSet.Prefix = what.PrefixValue;
                                 // Only a save caches the preset and, since moreInfo is filled
                                 // only for type 0, sends the configuration interrupt.
                                 if (type == 0)
                                 {
                                     DevInfoService.UpdataCurInfo(what, prop: this.GetType().GetProperty("CamSet"), keyStr: "CamSet");
                                     if (moreInfo != "")
                                     { Params.Device.SendConfigInterrupt(); }
                                 }
                                 ControlHelper.ShowMessage((Return_ErrCode)value, GetLangByKey("Save"));
                                 return true;
                             }
                             else return false;
                         case (int)Return_ErrCode.CMD_ERR:
                             UpdatingBar(false);
                             this.LockFrmHidden();
                             return false;
                         default:
                             return false;
                     }
                 }
                 else return false;
             });
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUse_Click(object sender, RoutedEventArgs e)
        {
            // Use, save and clear work only in Videoconference mode; any other mode shows message
            // 2 and sends nothing.
            if (Params.DevCurInfo.ModeBase.Mode != (byte)ConferenceType.Videoconference)
            { ShowMessage(2); return; }
            SendPreset(1);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (Params.DevCurInfo.ModeBase.Mode != (byte)ConferenceType.Videoconference)
            { ShowMessage(2); return; }
            SendPreset(0);
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            if (Params.DevCurInfo.ModeBase.Mode != (byte)ConferenceType.Videoconference)
            { ShowMessage(2); return; }
            SendPreset(2);
        }

        /// <summary>
        /// 相机光圈设置
        /// </summary>
        /// <param name="iris"></param>
        private void CamIrisSet(byte iris)
        {
            // Shares the lock check, addressing and reply handling of the other camera controls;
            // Operate carries open, close or stop.
            if (this.IsLock)
            {
                qMessageBox.LockMsg = GetLangByKey("CameraControl") + "?";
                if (!this.LockVerify())
                {
                    Advertise.ShowAdvertise.HideLoadingSaving();
                    return;
                }
            }
            var con = new Connector() { Operate = iris };
            // The address index goes in the high nibble and the port index in the low one: address
            // 2 on port 1 gives 0x21. An index of 16 or more does not fit in its four bits.
            var what = new WhatCam() { CamPortAndAddr = (byte)((this.comAddress.SelectedIndex << 4) | this.comPort.SelectedIndex) };
            var command = Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.CamIris].CmdSetBy(null, con, what);
            ProTools.WaitDeviceResponse(FuncModel.CamTrack, true, () => Params.Device.SendData(command), (key, da, value) =>
             {
                 if (key == FuncModel.CamTrack)
                 {
                     switch (value)
                     {
                         case (int)Return_ErrCode.SUCCESS:
                             // Success is shown only when byte 3 of the reply names CamIris;
                             // CMD_ERR shows the error and hides the lock frame.
                             if ((byte)Cmd_Type.CamIris == da[3])
                             { ShowMessage((Return_ErrCode)value); return true; }
                             else return false;
                         case (int)Return_ErrCode.CMD_ERR:
                             ShowMessage((Return_ErrCode)value);
                             this.LockFrmHidden();
                             return false;
                         default:
                             return false;
                     }
                 }
                 else return false;
             });
        }

        /// <summary>
        /// 设置相机对焦方向
        /// </summary>
        /// <param name="focus"></param>
        private void CamFocusSet(byte focus)
        {
            // Works like CamIrisSet with the CamFocus command; Operate carries focus in, out or
            // stop.
            if (this.IsLock)
            {
                qMessageBox.LockMsg = GetLangByKey("CameraControl") + "?";
                if (!this.LockVerify())
                {
                    Advertise.ShowAdvertise.HideLoadingSaving();
                    return;
                }
            }
            var con = new Connector() { Operate = focus };
            var what = new WhatCam() { CamPortAndAddr = (byte)((this.comAddress.SelectedIndex << 4) | this.comPort.SelectedIndex) };
            var command = Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.CamFocus].CmdSetBy(null, con, what);
            ProTools.WaitDeviceResponse(FuncModel.CamTrack, true, () => Params.Device.SendData(command), (key, da, value) =>
             {
                 if (key == FuncModel.CamTrack)
                 {
                     switch (value)
                     {
                         case (int)Return_ErrCode.SUCCESS:
                             if ((byte)Cmd_Type.CamFocus == da[3])
                             {
                                 ShowMessage((Return_ErrCode)value);
                                 return true;
                             }
                             else return false;
                         case (int)Return_ErrCode.CMD_ERR:
                             ShowMessage((Return_ErrCode)value);
                             this.LockFrmHidden();
                             return false;
                         default:
                             return false;
                     }
                 }
                 else return false;
             });
        }

        /// <summary>
        /// 设置相机变焦方向
        /// </summary>
        /// <param name="zoom"></param>
        private void CamZoomSet(byte zoom)
        {
            // Works like CamIrisSet with the CamZoom command; Operate carries zoom in, out or
            // stop.
            if (this.IsLock)
            {
                qMessageBox.LockMsg = GetLangByKey("CameraControl") + "?";
                if (!this.LockVerify())
                {
                    Advertise.ShowAdvertise.HideLoadingSaving();
                    return;
                }
            }
            var con = new Connector() { Operate = zoom };
            var what = new WhatCam() { CamPortAndAddr = (byte)((this.comAddress.SelectedIndex << 4) | this.comPort.SelectedIndex) };
            var command = Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.CamZoom].CmdSetBy(null, con, what);
            ProTools.WaitDeviceResponse(FuncModel.CamTrack, true, () => Params.Device.SendData(command), (key, da, value) =>
             {
                 if (key == FuncModel.CamTrack)
                 {
                     switch (value)
                     {
                         case (int)Return_ErrCode.SUCCESS:
                             if ((byte)Cmd_Type.CamZoom == da[3])
                             {
                                 ShowMessage((Return_ErrCode)value);
                                 return true;
                             }
                             else return false;
                         case (int)Return_ErrCode.CMD_ERR:
                             ShowMessage((Return_ErrCode)value);
                             this.LockFrmHidden();
                             return false;
                         default:
                             return false;
                     }
                 }
                 else return false;
             });
        }

        /// <summary>
        /// 设置相机运动方向
        /// </summary>
        /// <param name="motiondir"></param>
        private void CamMotionSet(byte motiondir)
        {
            // Sends the held direction; Motion_MouseUp stops the movement through the same
            // CamMotion command.
            if (this.IsLock)
            {
                qMessageBox.LockMsg = GetLangByKey("CameraControl") + "?";
                if (!this.LockVerify())
                {
                    Advertise.ShowAdvertise.HideLoadingSaving();
                    return;
                }
            }
            var con = new Connector() { Operate = motiondir };
            var what = new WhatCam() { CamPortAndAddr = (byte)((this.comAddress.SelectedIndex << 4) | this.comPort.SelectedIndex) };
            var command = Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.CamMotion].CmdSetBy(null, con, what);
            ProTools.WaitDeviceResponse(FuncModel.CamTrack, true, () => Params.Device.SendData(command), (key, da, value) =>
             {
                 if (key == FuncModel.CamTrack)
                 {
                     switch (value)
                     {
                         case (int)Return_ErrCode.SUCCESS:
                             if ((byte)Cmd_Type.CamMotion == da[3])
                             {
                                 ShowMessage((Return_ErrCode)value);
                                 return true;
                             }
                             else return false;
                         case (int)Return_ErrCode.CMD_ERR:
                             ShowMessage((Return_ErrCode)value);
                             this.LockFrmHidden();
                             return false;
                         default:
                             return false;
                     }
                 }
                 else return false;
             });
            return;
        }

        /// <summary>
        /// 松手时重置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Motion_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The stop passes the same lock check as the press. Unlike the press, a successful
            // stop shows no message, but a CMD_ERR is still reported.
            if (this.IsLock)
            {
                qMessageBox.LockMsg = GetLangByKey("CameraControl") + "?";
                if (!this.LockVerify())
                {
                    Advertise.ShowAdvertise.HideLoadingSaving();
                    return;
                }
            }
            var con = new Connector() { Operate = (byte)CamMotion.Stop };
            var what = new WhatCam() { CamPortAndAddr = (byte)((this.comAddress.SelectedIndex << 4) | this.comPort.SelectedIndex) };
            var command = Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.CamMotion].CmdSetBy(null, con, what);
            ProTools.WaitDeviceResponse(FuncModel.CamTrack, true, () => Params.Device.SendData(command), (key, da, value) =>
             {
                 if (key == FuncModel.CamTrack)
                 {
                     switch (value)
                     {
                         case (int)Return_ErrCode.SUCCESS:
                             if ((byte)Cmd_Type.CamMotion == da[3])
                             {
                                 return true;
                             }
                             else return false;
                         case (int)Return_ErrCode.CMD_ERR:
                             ShowMessage((Return_ErrCode)value);
                             this.LockFrmHidden();
                             return false;
                         default:
                             return false;
                     }
                 }
                 else return false;
             });
        }

        /// <summary>
        /// Each pad button starts movement on mouse down, and all four share Motion_MouseUp for the
        /// stop.
        /// </summary>
        private void btnLeft_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CamMotionSet((byte)CamMotion.Left);
        }

        private void btnRight_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CamMotionSet((byte)CamMotion.Right);
        }

        private void btnDown_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CamMotionSet((byte)CamMotion.Down);
        }

        private void btnUp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CamMotionSet((byte)CamMotion.Up);
        }

        private void btnZoomIn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CamZoomSet((byte)CamZoom.ZoomIn);
        }

        private void btnZoomOut_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CamZoomSet((byte)CamZoom.ZoomOut);
        }

        /// <summary>
        /// Zoom, focus and iris stops reuse their set methods, so they show a success message as
        /// the start commands do.
        /// </summary>
        private void Zoom_MouseUp(object sender, MouseButtonEventArgs e)
        {
            CamZoomSet((byte)CamZoom.Stop);
        }

        private void btnFocusIn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CamFocusSet((byte)CamFocus.FocusIn);
        }

        private void btnFocusOut_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CamFocusSet((byte)CamFocus.FocusOut);
        }

        private void Focus_MouseUp(object sender, MouseButtonEventArgs e)
        {
            CamFocusSet((byte)CamFocus.Stop);
        }

        private void btnIrisClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CamIrisSet((byte)CamIris.IrisClose);
        }

        private void btnIrisOpen_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CamIrisSet((byte)CamIris.IrisOpen);
        }

        private void Iris_MouseUp(object sender, MouseButtonEventArgs e)
        {
            CamIrisSet((byte)CamIris.Stop);
        }

        private void com_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selections are registered on every change except in mode 1.
            if (Params.DevCurInfo.ModeBase.Mode != (byte)ConferenceType.Videoconference)
            {
                SaveSelection();
            }
        }

        /// <summary>
        /// 当前选择保存
        /// </summary>
        private void SaveSelection()
        {
            // Every fourth slot of the 41 entries holds one control's value, from slot 0 (first
            // port) to slot 40 (threshold); the slots in between stay null.
            string[] info = new string[41];
            info[0] = this.comPort.SelectedIndex.ToString();
            info[4] = this.comAddress.SelectedIndex.ToString();
            info[8] = this.comProtocol.SelectedIndex.ToString();
            info[12] = this.comSpeed.SelectedIndex.ToString();
            info[16] = this.comDefault.SelectedIndex.ToString();
            info[20] = this.comPort2.SelectedIndex.ToString();
            info[24] = this.comAddress2.SelectedIndex.ToString();
            info[28] = this.comProtocol2.SelectedIndex.ToString();
            info[32] = this.comDefMic.SelectedIndex.ToString();
            info[36] = this.comPri.SelectedIndex.ToString();
            info[40] = this.sliThreshold.Value.ToString();
            DevInfoService.RegisterInfo(info, "通讯参数");
            // Also pushes the current CamSet object to the cache under "CamSet".
            DevInfoService.UpdataCurInfo<CamSet>(this.CamSet, this.GetType().GetProperty("CamSet"), "CamSet");
        }
        #endregion

    }
}
