/*
 * Runs a test-signal dialog. Sixteen combos route input sources to channels, sliders set the
 * white, pink and sine levels and the sine frequency, and three buttons switch the input-test
 * signal on the output. Names come from Params.DevCurInfo on load. dicStack keeps, for each
 * single-input name, the combos that chose it in order, so a failed change can fall back to the
 * previous owner. Every change goes through ProTools.WaitDeviceResponse, and local state changes
 * only in the reply handlers. Slider moves restart a 500 ms timer, so the levels go out once after
 * the user stops moving them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmTestSignal_16.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class FrmTestSignal_16 : FrmWinBase
    {
        #region 字段属性
        /// <summary>
        /// Single-input channel names, filled on the first load. They key dicStack, and by position
        /// they name the channel a combo routes to.
        /// </summary>
        private string[] dantechan;
        /// <summary>
        /// Names from GetNameBySet that are added to every source combo.
        /// </summary>
        private string[] notanalogchan;
        private int dantenum;
        /// <summary>
        /// Source map read by position: InputSourceChannel_SelectedChanged takes the entry at the
        /// combo's selected index, and the map's values are compared with PartitionInputIndexs.
        /// </summary>
        private Dictionary<string, uint> arrMap;
        /// <summary>
        /// The sixteen source combos, filled on load; combo i routes to channel i.
        /// </summary>
        private MyComboBox[] comSrcIns;
        /// <summary>
        /// While true, comSrcIn_SelectionChanged returns at once, so selections made by code send
        /// nothing.
        /// </summary>
        private bool adding = false;
        /// <summary>
        /// For each channel name, the combos that chose it, newest on top.
        /// </summary>
        private Dictionary<string, System.Collections.Stack> dicStack;
        /// <summary>
        /// Restarted by every slider change; its handler stops it and sends all four values in one
        /// command.
        /// </summary>
        private System.Timers.Timer updateTimer;    //音量UI控件值上传定时器
        /// <summary>
        /// Raised with FuncModel.TestSignal after each source-change reply.
        /// </summary>
        public event SourceChangeEvents SourceSelectedChanged;

        /// <summary>Whether the current device is reached over the network (not over USB).</summary>
        private bool GetLanStatus
        {
            get { return DevRelated.CommandMethod != CommandType.Usb; }
        }

        /// <summary>The controls that take a choice (combo boxes, check boxes) inside the element named name, by their names.</summary>
        private Dictionary<string, System.Windows.Controls.Control> SerachWinsControls(string name)
        {
            Dictionary<string, System.Windows.Controls.Control> found = new Dictionary<string, System.Windows.Controls.Control>();
            Stack<object> items = new Stack<object>();
            items.Push(FindName(name));
            while (items.Count > 0)
            {
                object item = items.Pop();
                if (item is ComboBox || item is CheckBox)
                    found[((FrameworkElement)item).Name] = (System.Windows.Controls.Control)item;
                else if (item is DependencyObject)
                    foreach (object child in LogicalTreeHelper.GetChildren((DependencyObject)item))
                        items.Push(child);
            }
            return found;
        }

        /// <summary>Sets the input sources up again: rebind runs on the window's thread.</summary>
        private void InitInSource(Action<object> rebind)
        {
            Dispatcher.Invoke(rebind, this);
        }
        #endregion

        #region 构造函数
        public FrmTestSignal_16()
        {
            InitializeComponent();
        }
        #endregion

        #region UI事件
        private void FrmTestSignal_Loaded(object sender, RoutedEventArgs e)
        {
            // adding stays true while the combos fill; AddComboBoxItem clears it when it finishes.
            adding = true;
            // Names are fetched only when missing, so reopening the window keeps the first set.
            if (dantechan == null || dantechan.Length == 0) dantechan = Params.DevCurInfo.GetSingleInputNames();
            if (notanalogchan == null || notanalogchan.Length == 0) notanalogchan = Params.DevCurInfo.GetNameBySet(false, 1, false, false, false, false, false, false);

            // Six names, for example, show "6 路" on each signal panel.
            dantenum = dantechan.Length;
            this.grdWhite.summaryLabel.Content = string.Format("{0} {1}", dantenum, "路").ToString();
            this.grdPink.summaryLabel.Content = string.Format("{0} {1}", dantenum, "路").ToString();
            this.grdSine.summaryLabel.Content = string.Format("{0} {1}", dantenum, "路").ToString();
            comSrcIns = new MyComboBox[]
            {
                this.comSrcIn0, this.comSrcIn1, this.comSrcIn2, this.comSrcIn3,
                this.comSrcIn4, this.comSrcIn5, this.comSrcIn6, this.comSrcIn7,
                this.comSrcIn8, this.comSrcIn9, this.comSrcIn10, this.comSrcIn11,
                this.comSrcIn12, this.comSrcIn13, this.comSrcIn14, this.comSrcIn15
            };
            // Every combo gets the same shared names, then combo i also gets its own name
            // dantechan[i], for at most 16 combos; six names reach combos 0 to 5.
            if (notanalogchan != null)
            {
                foreach (var comSrcIn in comSrcIns)
                {
                    foreach (var name in notanalogchan)
                        comSrcIn.Items.Add(name);
                }
            }
            for (int i = Math.Min(dantenum, comSrcIns.Length) - 1; i >= 0; i--)
            {
                comSrcIns[i].Items.Add(dantechan[i]);
            }
            // The timer is created with a 500 ms interval but not started, before BindData, whose
            // routing calls stop it; the first slider change starts it. ResetButton runs last so
            // the buttons match the device's monitor type and the saved event state.
            updateTimer = new System.Timers.Timer();
            updateTimer.Interval = 500;
            updateTimer.Elapsed += UpdateTimer_Elapsed;
            BindData();
            ResetButton();
        }

        private void BindData()
        {
            // Builds a fresh stack per name; duplicate names in dantechan make Dictionary.Add
            // throw. The capacity of 10 is only the starting size.
            dicStack = new Dictionary<string, System.Collections.Stack>();
            for (int i = 0; i < dantechan.Length; i++)
            {
                dicStack.Add(dantechan[i], new System.Collections.Stack(10));
            }
            // The source map, by the position of comSrcIn0's items: no source (65279) where its own
            // name stands, then each single input's source.
            arrMap = new Dictionary<string, uint> { { "", 65279 } };
            for (int i = 0; i < dantechan.Length; i++)
                arrMap.Add(dantechan[i], (uint)i);
            var curInfo = Params.DevCurInfo;
            // Only the first 16 input source channels are used. Labels cycle by i % 4, so channels
            // 0, 4, 8 and 12 all write txtSrcIn0 and the last write wins; with 16 channels
            // txtSrcIn0 ends with name 12 and txtSrcIn3 with name 15.
            for (int i = 0; i < curInfo.InSourceChans.Length; i++)
            {
                if(i<16)
                {
                    var labelNo = (byte)((i % 4) + 1);
                    switch (labelNo)
                    {
                        case 1:
                            this.txtSrcIn0.Text = curInfo.VideoWallNameList[i];
                            break;
                        case 2:
                            this.txtSrcIn1.Text = curInfo.VideoWallNameList[i];
                            break;
                        case 3:
                            this.txtSrcIn2.Text = curInfo.VideoWallNameList[i];
                            break;
                        case 4:
                            this.txtSrcIn3.Text = curInfo.VideoWallNameList[i];
                            break;
                        default:
                            break;
                    }
                    // Every name goes to comSrcIn0 only, and each must be a key of dicStack or
                    // AddComboBoxItem throws.
                    AddComboBoxItem(this.comSrcIn0, curInfo.VideoWallNameList[i]);
                }
            }
        }

        /// <summary>
        /// Adds a name to a combo and selects it only when no combo owns that name yet or this
        /// combo already owns it. In both cases the routing handler is called directly, because
        /// adding blocks the SelectionChanged path.
        /// </summary>
        private void AddComboBoxItem(MyComboBox comSource, string chan)
        {
            adding = true;
            comSource.Items.Add(chan);
            // An empty stack makes this combo the first owner; later combos get the item without
            // selecting it.
            if (dicStack[chan].Count == 0)
            {
                dicStack[chan].Push(comSource);
                comSource.SelectedIndex = comSource.Items.Count - 1;
                InputSourceChannel_SelectedChanged(comSource, e: null);
            }
            else if ((MyComboBox)dicStack[chan].Peek() == comSource)
            {
                comSource.SelectedIndex = comSource.Items.Count - 1;
                InputSourceChannel_SelectedChanged(comSource, e: null);
            }
            // Clears adding even though the caller set it, so user changes are handled again from
            // here on.
            adding = false;

        }

        private void ResetButton()
        {
            //判断音源台是否为自动静音状态
            switch ((SourceMonitorType)Params.DevCurInfo.ProSwitch.MonitorType)
            {
                // Only the button matching MonitorType takes the stored status and the other two
                // are cleared; an unknown type leaves all three alone.
                case SourceMonitorType.White:
                    this.btnSine.IsSelected = false;
                    this.btnPink.IsSelected = false;
                    // With grid_note visible the InSignalTest event status is read, otherwise the
                    // ProSwitch.signal status.
                    this.btnWhite.IsSelected = ((this.grid_note.Visibility == Visibility.Visible) ? (ProTools.GetEventStatus((short)EventName.InSignalTest)) : (ProTools.GetEventStatus(ProSwitch.signal)));
                    break;
                case SourceMonitorType.Pink:
                    this.btnSine.IsSelected = false;
                    this.btnWhite.IsSelected = false;
                    this.btnPink.IsSelected = ((this.grid_note.Visibility == Visibility.Visible) ? (ProTools.GetEventStatus((short)EventName.InSignalTest)) : (ProTools.GetEventStatus(ProSwitch.signal)));
                    break;
                case SourceMonitorType.Sine:
                    this.btnPink.IsSelected = false;
                    this.btnWhite.IsSelected = false;
                    this.btnSine.IsSelected = ((this.grid_note.Visibility == Visibility.Visible) ? (ProTools.GetEventStatus((short)EventName.InSignalTest)) : (ProTools.GetEventStatus(ProSwitch.signal)));
                    break;
                default:
                    break;
            }
        }
        private void btnSine_Click(object sender, RoutedEventArgs e)
        {
            // If the lock check fails, the button goes back to whether MonitorType is Sine.
            if (this.IsLock)
            {
                if (!this.LockVerify())
                {
                    this.btnSine.IsSelected = Params.DevCurInfo.ProSwitch.MonitorType == (byte)SourceMonitorType.Sine;
                    return;
                }
            }
            ProTools.WaitDeviceResponse(FuncModel.GlobalModel,true, () =>
            {
                // Sends ChannelMute on the output with the input-test source. OperateCh is
                // OutChMute plus one, so 0 becomes 1, and Mute follows the button state.
                return Params.Device.SendData(Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.ChannelMute].CmdSetBy(con: new Connector((byte)AudioType.Output) { BySource = (byte)OutPutAudioSource.InputTest, OperateCh = (byte)(Params.DevCurInfo.ProMessage.OutChMute + 1) }, what: new WhatMute { Mute = (this.btnSine.IsSelected == true) }));
            }, (key, data, val) =>
            {
                if (key == FuncModel.GlobalModel)
                {
                    if (val == (int)Return_ErrCode.SUCCESS)
                    {
                        // On success the button state is stored in the same event status that
                        // ResetButton reads.
                        if ((this.grid_note.Visibility == Visibility.Visible))
                            ProTools.SetEventStatus((short)EventName.InSignalTest, this.btnSine.IsSelected == true);
                        else
                            ProTools.SetEventStatus(ProSwitch.signal, this.btnSine.IsSelected == true);
                        return true;
                    }
                    // A CMD_ERR reply puts the button back to match MonitorType.
                    if (val == (int)Return_ErrCode.CMD_ERR)
                    {
                        this.btnSine.IsSelected = Params.DevCurInfo.ProSwitch.MonitorType == (byte)SourceMonitorType.Sine;
                        return true;
                    }
                    return false;
                }
                return false;
            });
        }

        /// <summary>
        /// Same flow as btnSine_Click for the pink button and the Pink monitor type.
        /// </summary>
        private void btnPink_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsLock)
            {
                if (!this.LockVerify())
                {
                    this.btnPink.IsSelected = Params.DevCurInfo.ProSwitch.MonitorType == (byte)SourceMonitorType.Pink;
                    return;
                }
            }
            ProTools.WaitDeviceResponse(FuncModel.GlobalModel,true, () =>
            {
                return Params.Device.SendData(Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.ChannelMute].CmdSetBy(con: new Connector((byte)AudioType.Output) { BySource = (byte)OutPutAudioSource.InputTest, OperateCh = (byte)(Params.DevCurInfo.ProMessage.OutChMute + 1) }, what: new WhatMute { Mute = (this.btnPink.IsSelected == true) }));
            }, (key, data, val) =>
            {
                if (key == FuncModel.GlobalModel)
                {
                    if (val == (int)Return_ErrCode.SUCCESS)
                    {

                        if ((this.grid_note.Visibility == Visibility.Visible))
                            ProTools.SetEventStatus((short)EventName.InSignalTest, this.btnPink.IsSelected == true);
                        else
                            ProTools.SetEventStatus(ProSwitch.signal, this.btnPink.IsSelected == true);
                        return true;
                    }
                    if (val == (int)Return_ErrCode.CMD_ERR)
                    {
                        this.btnPink.IsSelected = Params.DevCurInfo.ProSwitch.MonitorType == (byte)SourceMonitorType.Pink;
                        return true;
                    }
                    return false;
                }
                return false;
            });
        }
        /// <summary>
        /// Same flow as btnSine_Click for the white button and the White monitor type.
        /// </summary>
        private void btnWhite_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsLock)
            {
                if (!this.LockVerify())
                {
                    this.btnWhite.IsSelected = Params.DevCurInfo.ProSwitch.MonitorType == (byte)SourceMonitorType.White;
                    return;
                }
            }
            ProTools.WaitDeviceResponse(FuncModel.GlobalModel,true, () =>
            {
                return Params.Device.SendData(Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.ChannelMute].CmdSetBy(con: new Connector((byte)AudioType.Output) { BySource = (byte)OutPutAudioSource.InputTest, OperateCh = (byte)(Params.DevCurInfo.ProMessage.OutChMute + 1) }, what: new WhatMute { Mute = (this.btnWhite.IsSelected == true) }));
            }, (key, data, val) =>
            {
                if (key == FuncModel.GlobalModel)
                {
                    if (val == (int)Return_ErrCode.SUCCESS)
                    {
                        if ((this.grid_note.Visibility == Visibility.Visible))
                            ProTools.SetEventStatus((short)EventName.InSignalTest, this.btnWhite.IsSelected == true);
                        else
                            ProTools.SetEventStatus(ProSwitch.signal, this.btnWhite.IsSelected == true);
                        return true;
                    }
                    if (val == (int)Return_ErrCode.CMD_ERR)
                    {
                        this.btnWhite.IsSelected = Params.DevCurInfo.ProSwitch.MonitorType == (byte)SourceMonitorType.White;
                        return true;
                    }
                    return false;
                }
                return false;
            });
        }
        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so the sliders are read through
            // Dispatcher.Invoke. Stopping first gives one upload per burst of changes.
            this.updateTimer.Stop();
            // Each value is cast to byte, which cuts the fraction: 37.8 becomes 37.
            var what = this.Dispatcher.Invoke(() => new WhatHundredOtherSet()
            {
                WhiteLevel = (byte)(this.sliderWhite.Value),
                PinkLevel = (byte)(this.sliderPink.Value),
                SinLevel = (byte)(this.sliderSine.Value),
                SinFre = (byte)this.sliderSineFreq.Value
            });
            ProTools.WaitDeviceResponse(FuncModel.GlobalModel, true, () =>
            {
                return Params.Device.SendData(Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.SetHundredOtherSet].CmdSetBy(whatsID: what));
            }, (key, data, val) =>
            {
                if (key == FuncModel.GlobalModel)
                {
                        if (val == (int)Return_ErrCode.SUCCESS)
                        {
                            // A SUCCESS reply clears the waiting form; other replies return false.
                            ProTools.ClearWaitingForm(key);
                            return true;
                        }
                    return false;
                }
                return false;
            });
            //发送查询命令，用来查询总和式下游分控模式
            var con = new Connector(unchecked((byte)ConnectorStatus.NeedDelRecord)) { Operate = (byte)MatrixOperate.QueryDevSimplexDownsMode };
            // A follow-up query reads the settings back using the NeedDelRecord connector.
            var command = Params.DevSet.DevCmdMng[(int)CmdType.QryCmd].QryCmdSet[(int)Cmd_Type.GetHundredOtherSet].CmdSetBy(consID: con);
            ProTools.WaitDeviceResponse(FuncModel.GlobalModel, true, () => Params.Device.SendData(command), (key, da, value) =>
              {
                  if (key == FuncModel.GlobalModel)
                  {
                      //命令超时
                      if (value == (int)Return_ErrCode.CMD_ERR)
                      {
                          // A CMD_ERR reply ends this wait without a follow-up.
                          return true;
                      }
                      // Only a reply whose byte 3 is the SetHundredOtherSet code triggers a
                      // ChangeMode command, whose reply is awaited under FuncModel.Test48.
                      if ((byte)Cmd_Type.SetHundredOtherSet == da[3])
                      {
                          ProTools.WaitDeviceResponse(FuncModel.GlobalModel, false, () => Params.Device.SendData(Params.DevSet.DevCmdMng[(int)CmdType.ModeCmd].ModeCmdSet[(int)Cmd_Type.ChangeMode].CmdSetBy()), (key1, data2, val2) =>
                          {
                              if (key1 == FuncModel.Test48)
                              {
                                  if (val2 == (int)Return_ErrCode.SUCCESS)
                                  {
                                      ProTools.ClearWaitingForm(key1);
                                      return true;
                                  }
                              }
                              return false;
                          });
                          ProTools.ClearWaitingForm(key);
                          return true;
                      }
                  }
                  return false;
              });
        }

        /// <summary>
        /// Each change restarts the 500 ms countdown, so moves 200 ms apart produce one upload 500
        /// ms after the last move.
        /// </summary>
        private void sliderWhite_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            updateTimer.Stop();
            updateTimer.Start();
        }

        /// <summary>
        /// Same restart as the white slider.
        /// </summary>
        private void sliderPink_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            updateTimer.Stop();
            updateTimer.Start();
        }

        /// <summary>
        /// Same restart as the white slider.
        /// </summary>
        private void sliderSine_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            updateTimer.Stop();
            updateTimer.Start();
        }

        /// <summary>
        /// Same restart as the white slider.
        /// </summary>
        private void sliderSineFreq_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            updateTimer.Stop();
            updateTimer.Start();
        }

        /// <summary>
        /// Routes the source chosen in a combo to a channel. On success the combo becomes the
        /// newest owner of that channel's name in dicStack; on CMD_ERR the partition inputs are
        /// reset and the previous owner's choice is restored.
        /// </summary>
        private void InputSourceChannel_SelectedChanged(object sender, EventArgs e)
        {
            var comSender = sender as MyComboBox;
            // No selection sends nothing.
            if (comSender.SelectedIndex < 0) return;
            // The arrMap entry at the selected position supplies the source value.
            var info = this.arrMap.ElementAt(comSender.SelectedIndex);

            Cancel cancel;
            // A mapped value of 65279 makes this wait cancellable.
            if (info.Value == 65279) cancel = Cancel.YES;
            else
                cancel = Cancel.NO;

            //处理等待框情况
            Connector con = new Connector((byte)ConType.LocalPort, (byte)(info.Value + 1))
            {
                OperateCh = (byte)Array.IndexOf(comSrcIns, comSender)
            };

            // Stops any pending level upload. The connector above sends the source value plus one to
            // the combo's own channel: comSrcIn5 routes channel 5.
            updateTimer.Stop();

            ProTools.WaitDeviceResponse(FuncModel.GlobalModel, true, () => Params.Device.SendData(Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.SourceIn_Out].CmdSetBy(con: con)),
                (key, da, value) =>
           {
               switch (value)
               {
                   case (int)Return_ErrCode.SUCCESS:
                       {
                           // The channel name is looked up by OperateCh, so dantechan must hold at
                           // least OperateCh plus one names.
                           var owners = dicStack[dantechan[con.OperateCh]];
                           // The stack changes only when ProTools.RunOneTime returns true for the
                           // global model.
                           if (ProTools.RunOneTime(FuncModel.GlobalModel))
                           {   //利用ProTools公共方法执行单次线程
                               //存数据入栈
                               if (owners.Count == 0)
                               {
                                   //dicStack与comboBox对应
                                   owners.Push(comSender);
                               }
                               else
                               {
                                   //入栈
                                   if (owners.Contains(comSender))
                                   {
                                       // Moves an existing entry to the top and keeps the order of
                                       // the rest. For [A, B, C] (top first) with B chosen:
                                       // ToArray gives [A, B, C], reversed [C, B, A], without B
                                       // [C, A]; pushing back gives [A, C], and pushing B gives
                                       // [B, A, C].
                                       var arr = owners.ToArray();
                                       owners.Clear();
                                       Array.Reverse(arr);
                                       var ls = new System.Collections.Generic.List<object>(arr);
                                       ls.Remove(comSender);
                                       ls.ForEach(d => { owners.Push(d); });
                                   }
                                   owners.Push(comSender);
                               }
                               // ChangeMode is sent only when the stored partition inputs differ
                               // from the map and the change came from a focused combo; its reply
                               // is awaited under FuncModel.Test48.
                               if (!Enumerable.SequenceEqual(Params.DevCurInfo.PartitionInputIndexs, arrMap.Values.ToArray()))
                               {
                                   if (comSender.IsFocused)   //comSender对应控件原因引起数据改变 此时修改ProTools
                                   {
                                       Trace.WriteLine("发送 '改变' 命令");
                                       ProTools.WaitDeviceResponse(FuncModel.GlobalModel, false, () => Params.Device.SendData(Params.DevSet.DevCmdMng[(int)CmdType.ModeCmd].ModeCmdSet[(int)Cmd_Type.ChangeMode].CmdSetBy()), (key1, data2, val2) =>
                                       {
                                           if (key1 == FuncModel.Test48)
                                           {
                                               if (val2 == (int)Return_ErrCode.SUCCESS)
                                               {
                                                   ProTools.ClearWaitingForm(key1);
                                                   return true;
                                               }
                                           }
                                           return false;
                                       });
                                   }
                               }
                           }
                           ProTools.ClearWaitingForm(key);
                           break;
                       }
                   case (int)Return_ErrCode.CMD_ERR:
                       // On failure the four partition inputs are reset to 0xFF and cached before
                       // the stacks are searched for the combo to restore.
                       UpdatingBar();
                       //还原之前数据调整 还原保存值
                       Params.DevCurInfo.PartitionInputIndexs = new uint[4] {   
                            0xFF,
                            0xFF,
                            0xFF,
                            0xFF
                         };
                       DevInfoService.UpdataCurInfo<uint[]>(
                           Params.DevCurInfo.PartitionInputIndexs,
                           prop: this.GetType().GetProperty("PartitionInputIndexs"), keyStr: "PrecInPorts",
                            nonCover:
                            true
                        );
                       // grdMainChans is used while grid_note shows,
                       // otherwise grdWhite. Controls whose stack holds one entry are skipped.
                       foreach (var d in (this.grid_note.Visibility == Visibility.Visible ? SerachWinsControls("grdMainChans") : SerachWinsControls("grdWhite")))
                       {
                           var ownerStack = dicStack[d.Key];
                           var count = ownerStack.Count;
                           if (count == 1) continue;
                           else
                           {
                               //不和 Enumerable.Contains逻辑相同（索引机制）
                               var stk = ownerStack.ToArray();
                               // stk is a snapshot taken before popping; stk[stk.Length - count]
                               // is the entry now on top. Entries are popped until this control is
                               // on top, and the oldest entry always stays.
                               while (!ReferenceEquals(stk[stk.Length - count], d.Value) && count > 1)
                               {
                                   ownerStack.Pop();
                                   --count;
                               }

                               // The combo left on top gives the restored source. Its slot in
                               // PartitionInputIndexs follows the same first-four channel mapping
                               // as the connector.
                               MyComboBox newComboBox = (MyComboBox)ownerStack.Peek();
                               var newInfo = arrMap.ElementAt(newComboBox.SelectedIndex);
                               var curMap = Params.DevCurInfo.PartitionInputIndexs;
                               curMap[newComboBox.GetHashCode() == this.comSrcIn0.GetHashCode() ? 0 :
                                      newComboBox.GetHashCode() == this.comSrcIn1.GetHashCode() ? 1 :
                                      newComboBox.GetHashCode() == this.comSrcIn2.GetHashCode() ? 2 :
                                      newComboBox.GetHashCode() == this.comSrcIn3.GetHashCode() ? 3 :
                                      0] = newInfo.Value;
                               Params.DevCurInfo.PartitionInputIndexs = curMap;
                               // The InitInSource callback rebinds every combo to the dicStack
                               // names with the handler detached, so setting SelectedValue sends
                               // no new commands.
                               this.InitInSource(del =>
                               {
                                   foreach (var control in (this.grid_note.Visibility == Visibility.Visible ? SerachWinsControls("grdMainChans") : SerachWinsControls("grdWhite")))
                                   {
                                       MyComboBox combo = (MyComboBox)control.Value;
                                       combo.SelectionChanged -= InputSourceChannel_SelectedChanged;
                                       combo.ItemsSource = Enumerable.Range(0, this.dicStack.Count).Select(i => this.dicStack.ElementAt(i).Key).ToArray();
                                       combo.SelectedValue = control.Key;
                                       combo.SelectionChanged += new SelectionChangedEventHandler(InputSourceChannel_SelectedChanged);
                                   }


                               });
                               // Only the first stack that needs restoring is handled.
                               break;
                           }
                       }
                       this.LockFrmHidden();
                       break;
               }
               // The result message appears only for changes made in a focused combo, while
               // SourceSelectedChanged fires for every reply; only a SUCCESS reply ends the wait.
               if (comSender.IsFocused) ControlHelper.ShowMessage((Return_ErrCode)value, GetLangByKey("SourceChange").Replace("?", ""));
               SourceSelectedChanged?.Invoke(FuncModel.TestSignal);
               return value == (int)Return_ErrCode.SUCCESS;
           },
       6000,
       true,
       GetLangByKey("SourceChange").Replace("?", ""),
       cancel: cancel);
        }

        /// <summary>
        /// If the lock check fails, every checkbox in the group is flipped back with XOR. Otherwise
        /// each checkbox yields Open or Close. The output list comes from CreateVWNameAndMute when
        /// GetLanStatus is true, or CreateVWOut otherwise, and one SignalControl command is sent
        /// per entry.
        /// </summary>
        private void btnWhiteSelected_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsLock)
            {
                qMessageBox.LockMsg = GetLangByKey("TestSignalSelected");
                if (!this.LockVerify())
                {
                    foreach (var d in (this.grid_note.Visibility == Visibility.Visible ? SerachWinsControls("grdMainChans") : SerachWinsControls("grdWhite")))
                    {
                        ((CheckBox)d.Value).IsChecked ^= true;
                    }
                    return;
                }
            }

            foreach (var d in (this.grid_note.Visibility == Visibility.Visible ? SerachWinsControls("grdMainChans") : SerachWinsControls("grdWhite")))
            {
                OperateType op; List<Param> nameList;
                if (((CheckBox)d.Value).IsChecked == true)
                {
                    op = OperateType.Open;
                }
                else
                {
                    op = OperateType.Close;
                }
                if (GetLanStatus == true)
                {
                    nameList = ProTools.CreateVWNameAndMute(Params.DevCurInfo, op).Combine1toN(new byte[] { (byte)AttributeP.Mute });

                }
                else
                    nameList = ProTools.CreateVWOut(Params.DevCurInfo, op).Combine1toN(new byte[] { (byte)AttributeP.Mute });
                nameList.ForEach(item =>
                {
                    Param param1 = item;
                    ProTools.WaitDeviceResponse(FuncModel.TestSignal, true, delegate
                    {
                        // The connector's OperateType is always Open; op only shapes the list.
                        // Param.Key picks the channel, Param.Value the send index, and Mute is the
                        // white button's state as a byte: checked gives 1, unchecked or null gives
                        // 0.
                        return Params.Device.SendData(Params.DevSet.DevCmdMng[(byte)CmdType.SetCmd].SetCmdSet[(byte)Cmd_Type.SignalControl].CmdSetBy(con: new Connector()
                        {
                            OperateType = (byte)OperateType.Open,
                            BySource = (byte)OutPutAudioSource.InputTest,  // 输入测试
                            OperateCh = Convert.ToByte(param1.Key)
                        }, what: new WhatAttributes()
                        {
                            SendIndex = (byte)param1.Value,
                            Mute = Convert.ToByte(this.btnWhite.IsSelected),
                        }));
                    }, delegate
                    {
                        return false;
                    }, 6000, true, ProTools.GetLangByKey("TestSignalSelected"));
                });
            }
        }

        /// <summary>
        /// Same as btnWhiteSelected_Click but uses the grdSine group and the sine button's state.
        /// </summary>
        private void btnSineSelected_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsLock)
            {
                qMessageBox.LockMsg = GetLangByKey("TestSignalSelected");
                if (!this.LockVerify())
                {
                    foreach (var d in (this.grid_note.Visibility == Visibility.Visible ? SerachWinsControls("grdMainChans") : SerachWinsControls("grdSine")))
                    {
                        ((CheckBox)d.Value).IsChecked ^= true;
                    }
                    return;
                }
            }

            foreach (var d in (this.grid_note.Visibility == Visibility.Visible ? SerachWinsControls("grdMainChans") : SerachWinsControls("grdSine")))
            {
                OperateType op;
                List<Param> nameList;
                if (((CheckBox)d.Value).IsChecked == true)
                {
                    op = OperateType.Open;
                }
                else
                {
                    op = OperateType.Close;
                }
                if (GetLanStatus == true)
                {
                    nameList = ProTools.CreateVWNameAndMute(Params.DevCurInfo, op).Combine1toN(new byte[] { (byte)AttributeP.Mute });
                }
                else
                    nameList = ProTools.CreateVWOut(Params.DevCurInfo, op).Combine1toN(new byte[] { (byte)AttributeP.Mute });
                nameList.ForEach(item =>
                {
                    Param param1 = item;
                    ProTools.WaitDeviceResponse(FuncModel.TestSignal, true, delegate
                    {
                        return Params.Device.SendData(Params.DevSet.DevCmdMng[(byte)CmdType.SetCmd].SetCmdSet[(byte)Cmd_Type.SignalControl].CmdSetBy(con: new Connector()
                        {
                            OperateType = (byte)OperateType.Open,
                            BySource = (byte)OutPutAudioSource.InputTest,  // 输入测试
                            OperateCh = Convert.ToByte(param1.Key)
                        }, what: new WhatAttributes()
                        {
                            SendIndex = (byte)param1.Value,
                            Mute = Convert.ToByte(this.btnSine.IsSelected),
                        }));
                    }, delegate
                    {
                        return false;
                    }, 6000, true, ProTools.GetLangByKey("TestSignalSelected"));
                });
            }
        }

        /// <summary>
        /// Same as btnWhiteSelected_Click but uses the grdPink group and the pink button's state.
        /// </summary>
        private void btnPinkSelected_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsLock)
            {
                qMessageBox.LockMsg = GetLangByKey("TestSignalSelected");
                if (!this.LockVerify())
                {
                    foreach (var d in (this.grid_note.Visibility == Visibility.Visible ? SerachWinsControls("grdMainChans") : SerachWinsControls("grdPink")))
                    {
                        ((CheckBox)d.Value).IsChecked ^= true;
                    }
                    return;
                }
            }

            foreach (var d in (this.grid_note.Visibility == Visibility.Visible ? SerachWinsControls("grdMainChans") : SerachWinsControls("grdPink")))
            {
                OperateType op;
                List<Param> nameList;
                if (((CheckBox)d.Value).IsChecked == true)
                {
                    op = OperateType.Open;
                }
                else
                {
                    op = OperateType.Close;
                }
                if (GetLanStatus == true)
                {
                    nameList = ProTools.CreateVWNameAndMute(Params.DevCurInfo, op).Combine1toN(new byte[] { (byte)AttributeP.Mute });

                }
                else
                    nameList = ProTools.CreateVWOut(Params.DevCurInfo, op).Combine1toN(new byte[] { (byte)AttributeP.Mute });
                nameList.ForEach(item =>
                {
                    Param param1 = item;
                    ProTools.WaitDeviceResponse(FuncModel.TestSignal, true, delegate
                    {
                        return Params.Device.SendData(Params.DevSet.DevCmdMng[(byte)CmdType.SetCmd].SetCmdSet[(byte)Cmd_Type.SignalControl].CmdSetBy(con: new Connector()
                        {
                            OperateType = (byte)OperateType.Open,
                            BySource = (byte)OutPutAudioSource.InputTest,  // 输入测试
                            OperateCh = Convert.ToByte(param1.Key)
                        }, what: new WhatAttributes()
                        {
                            SendIndex = (byte)param1.Value,
                            Mute = Convert.ToByte(this.btnPink.IsSelected),
                        }));
                    }, delegate
                    {
                        return false;
                    }, 6000, true, ProTools.GetLangByKey("TestSignalSelected"));
                });
            }
        }

        /// <summary>
        /// Sends a source change for a combo the user picked. On SUCCESS or CMD_ERR the chosen name
        /// is removed from the other main-channel combos, and for the first four combos the name is
        /// recorded in VideoWallNameList.
        /// </summary>
        private void comSrcIn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes made by code while adding is true are ignored.
            if (adding) return;
            var comSender = sender as MyComboBox;
            Advertise.ShowAdvertise.ShowLoadingSaving(this.GetHashCode());
            updateTimer.Stop();

            // The source number is SelectedIndex plus one, so index 0 sends 1; the channel mapping
            // matches InputSourceChannel_SelectedChanged.
            ProTools.WaitDeviceResponse(FuncModel.TestSignal, true, () => Params.Device.SendData(Params.DevSet.DevCmdMng[(int)CmdType.SetCmd].SetCmdSet[(int)Cmd_Type.SourceIn_Out].CmdSetBy(con: new Connector((byte)ConType.LocalPort, Convert.ToByte(comSender.SelectedIndex + 1)) { OperateCh = (byte)Array.IndexOf(comSrcIns, comSender) }))
                , (key, da, value) =>
           {
               List<System.Windows.Controls.Control> allWinsControl = SerachWinsControls("grdMainChans").Values.ToList();
               switch (value)
               {
                   case (int)Return_ErrCode.SUCCESS:
                       // The sender's text is removed from every other main-channel combo, so the
                       // same name is not offered twice.
                       allWinsControl.Remove(comSender);
                       allWinsControl.ForEach(d => { ((MyComboBox)d).Items.Remove(comSender.Text); });
                       if (comSender.GetHashCode() == this.comSrcIn0.GetHashCode() || comSender.GetHashCode() == this.comSrcIn1.GetHashCode() || comSender.GetHashCode() == this.comSrcIn2.GetHashCode() || comSender.GetHashCode() == this.comSrcIn3.GetHashCode())
                       {
                           // A first-four combo with no selection shows the incomplete-parameter
                           // message, waits 200 ms on the thread running the handler, hides the
                           // lock frame and returns false without the result message.
                           if (comSender.SelectedItem != null && comSender.SelectedItem.ToString() != null)
                           {
                               // Slot 0 to 3 of VideoWallNameList takes the selected name, and the
                               // whole list is cached under "name_VideoWall".
                               Params.DevCurInfo.VideoWallNameList[comSender.GetHashCode() == this.comSrcIn0.GetHashCode() ? 0 : comSender.GetHashCode() == this.comSrcIn1.GetHashCode() ? 1 : comSender.GetHashCode() == this.comSrcIn2.GetHashCode() ? 2 : 3] = comSender.SelectedItem.ToString();
                               DevInfoService.UpdataCurInfo(Params.DevCurInfo.VideoWallNameList, this.GetType().GetProperty("VideoWallNameList"), "name_VideoWall", true);
                           }
                           else
                           {
                               ControlHelper.ShowMessage(ProTools.GetLangByKey("ParamNoCompleteSet"));
                               System.Threading.Thread.Sleep(200);
                               this.LockFrmHidden();
                               return false;
                           }
                       }

                       ControlHelper.ShowMessage((Return_ErrCode)value, GetLangByKey("InputDis"));
                       break;
                   // CMD_ERR also removes the name and records the selection, but with no
                   // selection it only skips the recording.
                   case (int)Return_ErrCode.CMD_ERR:
                       allWinsControl.Remove(comSender);
                       allWinsControl.ForEach(d => { ((MyComboBox)d).Items.Remove(comSender.Text); });
                       if (comSender.GetHashCode() == this.comSrcIn0.GetHashCode() || comSender.GetHashCode() == this.comSrcIn1.GetHashCode() || comSender.GetHashCode() == this.comSrcIn2.GetHashCode() || comSender.GetHashCode() == this.comSrcIn3.GetHashCode())
                       {
                           if (comSender.SelectedItem != null)
                           {
                               Params.DevCurInfo.VideoWallNameList[comSender.GetHashCode() == this.comSrcIn0.GetHashCode() ? 0 : comSender.GetHashCode() == this.comSrcIn1.GetHashCode() ? 1 : comSender.GetHashCode() == this.comSrcIn2.GetHashCode() ? 2 : 3] = comSender.SelectedItem.ToString();
                               DevInfoService.UpdataCurInfo(Params.DevCurInfo.VideoWallNameList, this.GetType().GetProperty("VideoWallNameList"), "name_VideoWall", true);
                           }
                       }
                       ControlHelper.ShowMessage((Return_ErrCode)value, GetLangByKey("InputDis"));
                       break;
               }
               // Every reply that reaches here raises SourceSelectedChanged and returns true.
               SourceSelectedChanged?.Invoke(FuncModel.TestSignal);
               return true;
           });
        }
        #endregion
    }
}
