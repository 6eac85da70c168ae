/*
 * Binds the 32 delay controls declared in the XAML to the current device's delay data and keeps
 * them in step with device events. The constructor resolves the device handle and builds the input
 * and output maps, keyed by 0-based channel index strings. It gives each control its channel and
 * preset callback, then runs ResetSmallDelay, ResetSlider, ResetButton and DisableCheckBox in that
 * order. OnDeviceChanged and OnDMChanged rerun DelayChanged for both directions plus the enable
 * checks on the UI thread. The unit buttons change CurUnit, then rebuild slider values and
 * callbacks, while the Mute and Refresh buttons send a zero delay for every channel.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WpfApp.Control;
using WpfApp.Operation;


namespace WpfApp.Form
{
    /// <summary>
    /// FrmALDelay.xaml 的交互逻辑
    /// </summary>
    public partial class FrmALDelay : FrmBase
    {
        /// <summary>
        /// Fills button captions and channel labels from the ResSet singleton. Labels are 1-based
        /// ("1" to "16") while the controls and map keys are 0-based. It runs from the constructor
        /// before the maps exist, so it reaches each control by its field name.
        /// </summary>
        public override void SetLanguage()
        {
            ResSet res = ResSet.GetIns();

            btnMs.Content = res.GetMs();
            btnCm.Content = res.GetCm();
            btnFt.Content = res.GetFt();
            btnMuteInAll.Content = res.GetMute();
            btnMuteOutAll.Content = res.GetMute();
            btnRefreshInAll.Content = res.GetPresetRefresh();
            btnRefreshOutAll.Content = res.GetPresetRefresh();
            this.alIn0.lab.Content = res.InCh("1");
            this.alIn1.lab.Content = res.InCh("2");
            this.alIn2.lab.Content = res.InCh("3");
            this.alIn3.lab.Content = res.InCh("4");
            this.alIn4.lab.Content = res.InCh("5");
            this.alIn5.lab.Content = res.InCh("6");
            this.alIn6.lab.Content = res.InCh("7");
            this.alIn7.lab.Content = res.InCh("8");
            this.alIn8.lab.Content = res.InCh("9");
            this.alIn9.lab.Content = res.InCh("10");
            this.alIn10.lab.Content = res.InCh("11");
            this.alIn11.lab.Content = res.InCh("12");
            this.alIn12.lab.Content = res.InCh("13");
            this.alIn13.lab.Content = res.InCh("14");
            this.alIn14.lab.Content = res.InCh("15");
            this.alIn15.lab.Content = res.InCh("16");
            this.alOut0.lab.Content = res.OutCh("1");
            this.alOut1.lab.Content = res.OutCh("2");
            this.alOut2.lab.Content = res.OutCh("3");
            this.alOut3.lab.Content = res.OutCh("4");
            this.alOut4.lab.Content = res.OutCh("5");
            this.alOut5.lab.Content = res.OutCh("6");
            this.alOut6.lab.Content = res.OutCh("7");
            this.alOut7.lab.Content = res.OutCh("8");
            this.alOut8.lab.Content = res.OutCh("9");
            this.alOut9.lab.Content = res.OutCh("10");
            this.alOut10.lab.Content = res.OutCh("11");
            this.alOut11.lab.Content = res.OutCh("12");
            this.alOut12.lab.Content = res.OutCh("13");
            this.alOut13.lab.Content = res.OutCh("14");
            this.alOut14.lab.Content = res.OutCh("15");
            this.alOut15.lab.Content = res.OutCh("16");
        }

        /// <summary>
        /// Device handle resolved once in the constructor from the current device ID. ResetSlider
        /// and ResetButton treat null as no device and disable grdDelay.
        /// </summary>
        DevRelatedInfo rel = null;
        /// <summary>
        /// mess and devMess both hold rel.Mess; dsMess, wdMess and txMess are sub-messages selected
        /// from it with Val in the constructor, and all later reads go through these fields.
        /// </summary>
        DevMess mess = null;
        DevMess devMess = null;
        DevMess dsMess = null;
        DevMess wdMess = null;
        DevMess txMess = null;

        /// <summary>
        /// Defaults captured from channel 0 of the TxAL and RxAL blocks when the form is built.
        /// </summary>
        byte defInBypass;
        float defInTime;
        byte defOutBypass;
        float defOutTime;
        /// <summary>
        /// Map 0-based channel index strings to their controls. DelayChanged and ResetSlider look
        /// them up with item.Key.ToString(), so device item keys must convert to "0" to "15".
        /// </summary>
        Dictionary<string, ALDelayControl> inMap;
        Dictionary<string, ALDelayControl> outMap;

        public bool IsMax { get; set; }

        public FrmALDelay()
        {
            // InitializeComponent must run first so the named controls exist before SetLanguage
            // and the map initialisers read them.
            InitializeComponent();
            SetLanguage();
            ResSet res = ResSet.GetIns();
            var hand = this.CreateHandler();

            // Every later read and write in this form goes through the handle of whichever device
            // GlobalInfos marks as current.
            string devID = GlobalInfos.GetIns().CurrentDev;
            rel = HandlerMap.GetIns().GetDevHandle(hand, devID);
            mess = rel.Mess;
            devMess = rel.Mess;
            dsMess = rel.Mess.Val(DA.DEV);
            wdMess = rel.Mess.Val(DA.DEV.Val(WD.DEVWD_DELAY));
            txMess = rel.Mess.Val(DA.DAT);
            inMap = new Dictionary<string, ALDelayControl>()
            {
                {"0",alIn0},
                {"1",alIn1},
                {"2",alIn2},
                {"3",alIn3},
                {"4",alIn4},
                {"5",alIn5},
                {"6",alIn6},
                {"7",alIn7},
                {"8",alIn8},
                {"9",alIn9},
                {"10",alIn10},
                {"11",alIn11},
                {"12",alIn12},
                {"13",alIn13},
                {"14",alIn14},
                {"15",alIn15},
            };

            outMap = new Dictionary<string, ALDelayControl>()
            {
                {"0",alOut0},
                {"1",alOut1},
                {"2",alOut2},
                {"3",alOut3},
                {"4",alOut4},
                {"5",alOut5},
                {"6",alOut6},
                {"7",alOut7},
                {"8",alOut8},
                {"9",alOut9},
                {"10",alOut10},
                {"11",alOut11},
                {"12",alOut12},
                {"13",alOut13},
                {"14",alOut14},
                {"15",alOut15},
            };
            // Each control gets its direction, its channel as a byte and a display name built from
            // the 0-based key. ch is later read by the preset callbacks that ResetSmallDelay
            // builds.
            foreach (var item in inMap)
            {
                inMap[item.Key].SetFacContent(ALDelayControl.ALChType.IN, Convert.ToUInt16(item.Key));
                inMap[item.Key].ch = Convert.ToByte(item.Key);
                inMap[item.Key].name = res.InCh(item.Key);
            }
            foreach (var item in outMap)
            {
                outMap[item.Key].SetFacContent(ALDelayControl.ALChType.OUT, Convert.ToUInt16(item.Key));
                outMap[item.Key].ch = Convert.ToByte(item.Key);
                outMap[item.Key].name = res.OutCh(item.Key);
            }
            // Only the first delay value of each block is kept.
            defInBypass = wdMess.TxAL.Bypass;
            defInTime = wdMess.TxAL.GetDelayTime()[0];
            defOutBypass = wdMess.RxAL.Bypass;
            defOutTime = wdMess.RxAL.GetDelayTime()[0];
            // Order matters: preset callbacks are built, then slider values are loaded in CurUnit
            // (still MS here, its initial value), then ResetButton sets form-level enable state
            // and DisableCheckBox narrows it per control.
            ResetSmallDelay();
            ResetSlider(rel, mess, CurUnit);
            ResetButton();
            DisableCheckBox();

            // Subscribed last, so visibility changes are only handled once both maps are filled.
            this.IsVisibleChanged += FrmALDelay_IsVisibleChanged;
        }

        /// <summary>
        /// Forwards visibility to all 32 controls: curControlTouch when the form becomes visible,
        /// curControlTouchLost when it is hidden.
        /// </summary>
        private void FrmALDelay_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                foreach (var item in inMap)
                {
                    inMap[item.Key].curControlTouch();
                }
                foreach (var item in outMap)
                {
                    outMap[item.Key].curControlTouch();
                }
            }
            else
            {
                foreach (var item in inMap)
                {
                    inMap[item.Key].curControlTouchLost();
                }
                foreach (var item in outMap)
                {
                    outMap[item.Key].curControlTouchLost();
                }
            }
        }

        /// <summary>
        /// Returns the label text of the first control that inMap enumerates, or an empty string
        /// when that label has no content.
        /// </summary>
        public string Unit
        {
            get
            {
                if (inMap.Values.FirstOrDefault().lab.Content != null)
                    return inMap.Values.FirstOrDefault().lab.Content.ToString();
                else
                    return "";
            }
        }

        /// <summary>
        /// Starts at MS, so the constructor's ResetSlider call works in milliseconds.
        /// </summary>
        DelayUnit _curUnit=DelayUnit.MS;
        public DelayUnit CurUnit
        {
            get
            {
                return _curUnit;
            }
            set
            {
                // Setting the same unit does nothing. A new unit is pushed to every control,
                // exactly one of the three unit buttons is selected, and FrmDelay.DelayUnit gets
                // the same value so that form follows the choice. A value outside MS, CM and FT
                // still reaches the controls and FrmDelay but leaves the button selection as it
                // was.
                if (_curUnit != value)
                {
                    _curUnit = value;
                    foreach (var item in inMap)
                    {
                        item.Value.CurrentUnit = value;
                    }
                    foreach (var item in outMap)
                    {
                        item.Value.CurrentUnit = value;
                    }
                    switch (_curUnit)
                    {
                        case DelayUnit.MS:
                            btnMs.IsSelected = true;
                            btnCm.IsSelected = false;
                            btnFt.IsSelected = false;
                            break;
                        case DelayUnit.CM:
                            btnMs.IsSelected = false;
                            btnCm.IsSelected = true;
                            btnFt.IsSelected = false;
                            break;
                        case DelayUnit.FT:
                            btnMs.IsSelected = false;
                            btnCm.IsSelected = false;
                            btnFt.IsSelected = true;
                            break;
                        default:
                            break;
                    }
                    FrmDelay.DelayUnit = _curUnit;
                }
            }            
        }

        /// <summary>
        /// Does nothing while the form is hidden. "TxAL" walks txMess.items and "RxAL" walks
        /// wdMess.RxAL.items; any other string is ignored. An exception, such as a key with no
        /// matching control, is logged with Name.Log and ends the rest of that pass.
        /// </summary>
        void DelayChanged(string channel)
        {
            try
            {
                if (IsVisible)
                {
                    switch (channel)
                    {
                        case "TxAL":
                            foreach (var item in txMess.items)
                            {
                                // A fixed delay (non-empty al) takes precedence. The slider gets
                                // al[0].dl (ms) shown in CurUnit and the first
                                // radio button is checked. Only when al is null or empty does a
                                // non-empty al_wear switch the control to its second mode, with
                                // the al_wear keys as maser. An entry with neither leaves its
                                // control unchanged.
                                if (item.Value.val!=null && item.Value.val.al != null && item.Value.val.al.Count > 0)
                                {
                                    inMap[item.Key.ToString()].sl.Value = inMap[item.Key.ToString()].MsToOther(Convert.ToDouble(item.Value.val.al[0].dl), CurUnit);
                                    inMap[item.Key.ToString()].rbtn1.IsChecked = true;
                                    // grd is re-enabled whenever an entry carries data. Both
                                    // device event handlers call ResetButton after DelayChanged,
                                    // so ResetButton's decision on grd is the one that stands.
                                    this.grd.IsEnabled = true;
                                }
                                else if (item.Value.val != null && item.Value.val.al_wear != null && item.Value.val.al_wear.Count > 0)
                                {
                                    inMap[item.Key.ToString()].maser = item.Value.val.al_wear.Keys.ToList();
                                    inMap[item.Key.ToString()].rbtn2.IsChecked = true;
                                    // In the second mode Unit follows the control's own
                                    // CurrentUnit: FT gives FtToMs(20), CM gives CmToMs(6), and MS
                                    // gives the literal "20".
                                    inMap[item.Key.ToString()].Unit = inMap[item.Key.ToString()].CurrentUnit == DelayUnit.FT ? inMap[item.Key.ToString()].FtToMs(20).ToString() : inMap[item.Key.ToString()].CurrentUnit == DelayUnit.CM ? inMap[item.Key.ToString()].CmToMs(6).ToString() : "20";
                                    this.grd.IsEnabled = true;
                                }
                            }
                            break;
                        case "RxAL":
                            foreach (var item in wdMess.RxAL.items)
                            {
                                // Output entries test dl against zero instead of a list. A zero
                                // delay with non-empty wear switches to the second mode, and a
                                // zero delay without wear leaves the control unchanged.
                                if (item.Value.dl != 0)
                                {
                                    outMap[item.Key.ToString()].sl.Value = outMap[item.Key.ToString()].MsToOther(Convert.ToDouble(item.Value.dl), CurUnit);
                                    outMap[item.Key.ToString()].rbtn1.IsChecked = true;
                                    this.grd.IsEnabled = true;
                                }
                                else if (item.Value.wear != null && item.Value.wear.Count > 0)
                                {
                                    outMap[item.Key.ToString()].maser = item.Value.wear.Keys.ToList();
                                    outMap[item.Key.ToString()].rbtn2.IsChecked = true;
                                    outMap[item.Key.ToString()].Unit = outMap[item.Key.ToString()].CurrentUnit==DelayUnit.FT?outMap[item.Key.ToString()].FtToMs(20).ToString() : outMap[item.Key.ToString()].CurrentUnit==DelayUnit.CM ? outMap[item.Key.ToString()].CmToMs(6).ToString():"20";
                                    this.grd.IsEnabled = true;
                                }
                            }
                            break;
                        default:                             
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Name.Log(e);
            }
        }
        /// <summary>
        /// Raised by OnDeviceChanged when the reported link_state is not 2; subscribers receive
        /// this form.
        /// </summary>
        public event Action<FrmALDelay> PopWindow;
        //设备状态发生变化事件
        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            // Events before Loaded are ignored. Dispatcher.Invoke runs the update on the form's UI
            // thread and blocks the caller until it finishes.
            if (!IsLoaded) return;
            this.Dispatcher.Invoke(new Action(() =>
            {
                DelayChanged("TxAL");
                DelayChanged("RxAL");
                ResetButton();
                DisableCheckBox();

                // Reads link_state from the message passed with the event, not from the stored
                // dsMess. PopWindow is raised only after the controls have been updated.
                if (mess.Val(DA.DEV).val.link_state != 2)
                {
                    if (null != this.PopWindow)
                    {
                        this.PopWindow(this);
                    }
                }
            }));
        }
        //AVB状态发生变化事件
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            // Same refresh as OnDeviceChanged without the link check, so a DM change never raises
            // PopWindow.
            if (!IsLoaded) return;
            this.Dispatcher.Invoke(new Action(() =>
            {
                DelayChanged("TxAL");
                DelayChanged("RxAL");
                ResetButton();
                DisableCheckBox();
            }));
        }

        /// <summary>
        /// Reloads every control from the stored messages, choosing by its radio state. Controls in
        /// the second mode take the al_wear or wear keys as maser and set Unit and txt from
        /// CurUnit. The others get their slider value from the stored delay. The rel argument
        /// decides only grdDelay's enabled state.
        /// </summary>
        public void ResetSlider(DevRelatedInfo rel, DevMess mess, DelayUnit unit = DelayUnit.MS)
        {
            if (null == rel)
            {
                grdDelay.IsEnabled = false;
            }
            else
            {
                grdDelay.IsEnabled = true;
            }

            foreach (var item in inMap)
            {
                if (inMap[item.Key.ToString()].rbtn2.IsChecked == true)
                {
                    // Expects al_wear to be non-null for any input channel that is in the second
                    // mode; txMess.val is indexed by the key parsed as Int16.
                    inMap[item.Key.ToString()].maser = txMess.val[Convert.ToInt16(item.Key)].al_wear.Keys.ToList();
                    // Same 20 / 6 pattern as DelayChanged, but converted with FrmDelay's FtToMs
                    // and CmToMs. txt shows the value one step higher: "21" in MS, FtToMs(21) in
                    // FT, CmToMs(7) in CM.
                    inMap[item.Key.ToString()].Unit = CurUnit == DelayUnit.FT ? FrmDelay.FtToMs(20) + "" : CurUnit == DelayUnit.CM ? FrmDelay.CmToMs(6) + "" : "20";
                    inMap[item.Key.ToString()].txt.Text = CurUnit == DelayUnit.FT ? FrmDelay.FtToMs(20 + 1) + "" : CurUnit == DelayUnit.CM ? FrmDelay.CmToMs(6 + 1) + "" : "21";
                }
                else
                {
                    // The stored delay (ms) is read through _dataOutGU.CmpNone with 0 passed beside
                    // the lookup, then shown in CurUnit by the control's MsToOther.
                    inMap[item.Key.ToString()].sl.Value = inMap[item.Key.ToString()].MsToOther(_dataOutGU.CmpNone(() => txMess.val[Convert.ToInt16(item.Key)].al[0].dl, 0), CurUnit);
                }
            }

            foreach (var item in outMap)
            {
                if (outMap[item.Key.ToString()].rbtn2.IsChecked == true)
                {
                    // Output channels in the second mode read wear from wdMess.RxAL.val, which
                    // must be non-null for that channel.
                    outMap[item.Key.ToString()].maser = wdMess.RxAL.val[Convert.ToInt16(item.Key)].wear.Keys.ToList();
                    outMap[item.Key.ToString()].Unit = CurUnit == DelayUnit.FT ? FrmDelay.FtToMs(20) + "" : CurUnit == DelayUnit.CM ? FrmDelay.CmToMs(6) + "" : "20";
                    outMap[item.Key.ToString()].txt.Text = CurUnit == DelayUnit.FT ? FrmDelay.FtToMs(20 + 1) + "" : CurUnit == DelayUnit.CM ? FrmDelay.CmToMs(6 + 1) + "" : "21";
                }
                else
                {
                    outMap[item.Key.ToString()].sl.Value = outMap[item.Key.ToString()].MsToOther(_dataOutGU.CmpNone(() => wdMess.RxAL.val[Convert.ToInt16(item.Key)].dl, 0), CurUnit);
                }
            }
            
            msvDelay.Reset();
        }

        public void ResetSmallDelay()
        {
            // Rebuilds each control's funcDelayPreset from the factory for that control's handler.
            // The preset code is 0 for MS, 1 for CM and 2 for FT, read from CurrentUnit now and
            // captured in the closure. The unit buttons therefore rebuild the callbacks after
            // every unit change. ch is read when the callback runs, not when it is built.
            DevFactory factorys = DevFactory.GetInstance();
            foreach (var item in inMap)
            {
                DevFactory fac = factorys.GetFac(item.Value.handler);
                int preset = item.Value.CurrentUnit==DelayUnit.CM?1: (item.Value.CurrentUnit == DelayUnit.FT ?2:0);
                item.Value.funcDelayPreset = fac.Func<string, DevRelatedInfo, DevMess, byte, double, Param>((s, r, m, on, value) => fac.SetDelayPreset(s, r, m, item.Value.ch, preset, false, on, value));
            }
            foreach (var item in outMap)
            {
                DevFactory fac = factorys.GetFac(item.Value.handler);
                int preset = item.Value.CurrentUnit == DelayUnit.CM ? 1 : (item.Value.CurrentUnit == DelayUnit.FT ? 2 : 0);
                // The bool passed to SetDelayPreset is true here for outputs and false in the
                // input loop.
                item.Value.funcDelayPreset = fac.Func<string, DevRelatedInfo, DevMess, byte, double, Param>((s, r, m, on, value) => fac.SetDelayPreset(s, r, m, item.Value.ch, preset, true, on, value));
            }
        }

        //启用状态
        public void ResetButton()
        {
            // Sets form-level state from Status with independent ifs, so only the branch for the
            // current status runs. AVB_ON and AVB_OFF set AODLYEN true; every other listed status
            // sets it false. AVB_BYPASS alone writes DEVWD_BYPASS as 1. AVB_OFF and NONE leave grd
            // as it is, and the rest disable it.
            if (null == rel)
            {
                grdDelay.IsEnabled = false;
            }
            else
            {
                grdDelay.IsEnabled = true;

                var hand = this.CreateHandler();

                if (Status == ChannelStatus.AVB_ON)
                {
                    this.grd.IsEnabled = false;
                    // The chained assignment writes AODLYEN on rel first, then stores the same
                    // value through this[!IsDesignMode].
                    this[!IsDesignMode] = rel[WD.AODLYEN, hand] = true;
                    rel[WD.DEVWD_BYPASS] = 0;
                }
                if (Status == ChannelStatus.AVB_OFF)
                {
                    this[!IsDesignMode] = rel[WD.AODLYEN, hand] = true;
                    rel[WD.DEVWD_BYPASS] = 0;
                }
                if (Status == ChannelStatus.AVB_OPEN)
                {
                    rel[WD.DEVWD_BYPASS] = 0;
                    this.grd.IsEnabled = false;
                    this[!IsDesignMode] = rel[WD.AODLYEN, hand] = false;
                }
                if (Status == ChannelStatus.AVB_BYPASS)
                {
                    rel[WD.DEVWD_BYPASS] = 1;
                    this[!IsDesignMode] = rel[WD.AODLYEN, hand] = false;
                    this.grd.IsEnabled = false;
                }
                if (Status == ChannelStatus.AVB_AL_START)
                {
                    rel[WD.DEVWD_BYPASS] = 0;
                    this.grd.IsEnabled = false;
                    this[!IsDesignMode] = rel[WD.AODLYEN, hand] = false;
                }
                if (Status == ChannelStatus.AVB_AL_STOP)
                {
                    rel[WD.DEVWD_BYPASS] = 0;
                    this.grd.IsEnabled = false;
                    this[!IsDesignMode] = rel[WD.AODLYEN, hand] = false;
                }
                if (Status == ChannelStatus.NONE)
                {
                    this[!IsDesignMode] = rel[WD.AODLYEN, hand] = false;
                    rel[WD.DEVWD_BYPASS] = 0;
                }

                // Runs last and overrides the enable set at the top: grdDelay is disabled when the
                // stored link_state equals 2 or either DM alignment status is above 0.
                if (dsMess.val.link_state==2||(devMess.Val(DA.DM).val.tx_al_status > 0 || devMess.Val(DA.DM).val.rx_al_status > 0))
                {
                    grdDelay.IsEnabled = false;
                }
            }


        }
        private void DisableCheckBox()
        {
            // Applies the same check to each control using its own _rel and _mess. A control with
            // no _rel, or whose tx_al_status or rx_al_status is 1, 2 or 3, is disabled and forced
            // back to the first radio button. rbtn1_Checked is called directly with null arguments
            // because setting IsChecked to a value it already has raises no Checked event.
            Action<ALDelayControl> d = control =>
            {
                if (control._rel == null)
                {
                    control.grd.IsEnabled = false;
                    control.rbtn1.IsChecked = true;
                    control.rbtn1_Checked(null, null);
                    return;
                }
                if (control._mess.Val(DA.DM).val.tx_al_status == 1 || control._mess.Val(DA.DM).val.tx_al_status == 2 || control._mess.Val(DA.DM).val.tx_al_status == 3)
                {
                    control.grd.IsEnabled = false;
                    control.rbtn1.IsChecked = true;
                    control.rbtn1_Checked(null, null);
                    return;
                }
                if (control._mess.Val(DA.DM).val.rx_al_status == 1 || control._mess.Val(DA.DM).val.rx_al_status == 2 || control._mess.Val(DA.DM).val.rx_al_status == 3)
                {
                    control.grd.IsEnabled = false;
                    control.rbtn1.IsChecked = true;
                    control.rbtn1_Checked(null, null);
                    return;
                }

                // Reached only when no alignment status is 1 to 3: the control is enabled exactly
                // when its own message's link_state is not 2.
                control.grd.IsEnabled = control._mess.Val(DA.DEV).val.link_state != 2;
            };
            d(this.alIn0);
            d(this.alIn1);
            d(this.alIn2);
            d(this.alIn3);
            d(this.alIn4);
            d(this.alIn5);
            d(this.alIn6);
            d(this.alIn7);
            d(this.alIn8);
            d(this.alIn9);
            d(this.alIn10);
            d(this.alIn11);
            d(this.alIn12);
            d(this.alIn13);
            d(this.alIn14);
            d(this.alIn15);
            d(this.alOut0);
            d(this.alOut1);
            d(this.alOut2);
            d( this.alOut3);
            d(this.alOut4);
            d(this.alOut5);
            d(this.alOut6);
            d(this.alOut7);
            d(this.alOut8);
            d(this.alOut9);
            d(this.alOut10);
            d(this.alOut11);
            d(this.alOut12);
            d(this.alOut13);
            d(this.alOut14);
            d(this.alOut15);

        }
        private void btnMuteInAll_Click(object sender, RoutedEventArgs e)
        {
            // Zeroes every input slider locally, then sends one SetAudioPara per txMess entry
            // addressed by CopyNotVal(TX.AL, channel). Delay and level are both sent as 0, and
            // only the on flag keeps the channel's current value.
            foreach (var item in inMap)
            {
                inMap[item.Key.ToString()].sl.Value = 0;
            }
            DevFactory.GetInstance().ZeroInDelays(this.CreateHandler(), rel, txMess);
        }
        /// <summary>
        /// Sends the same device writes as btnMuteInAll. The slider value comes from the control's
        /// OtherToMs(0, unit), where the unit is picked from the first control's label text: "ms"
        /// gives MS, "cm" gives CM, anything else FT.
        /// </summary>
        private void btnRefreshInAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in inMap)
            {
                inMap[item.Key.ToString()].sl.Value = inMap[item.Key.ToString()].OtherToMs(0.00, inMap.Values.FirstOrDefault().lab.Content.ToString() == "ms" ? DelayUnit.MS : inMap.Values.FirstOrDefault().lab.Content.ToString() == "cm" ? DelayUnit.CM : DelayUnit.FT);
            }
            DevFactory.GetInstance().ZeroInDelays(this.CreateHandler(), rel, txMess);
        }
        private void btnMuteOutAll_Click(object sender, RoutedEventArgs e)
        {
            // Zeroes every output slider, then sends one SetAudioPara per RxAL entry. level and on
            // are copied from the channel's current RxAL value, so only the delay changes.
            foreach (var item in outMap)
            {
                outMap[item.Key.ToString()].sl.Value = 0;
            }
            DevFactory.GetInstance().ZeroOutDelays(this.CreateHandler(), rel, wdMess);
        }
        /// <summary>
        /// Output counterpart of btnRefreshInAll: the unit again comes from the first output
        /// control's label text, and the device writes match btnMuteOutAll, keeping each channel's
        /// level and on flag.
        /// </summary>
        private void btnRefreshOutAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in outMap)
            {
                outMap[item.Key.ToString()].sl.Value = outMap[item.Key.ToString()].OtherToMs(0.00, outMap.Values.FirstOrDefault().lab.Content.ToString() == "ms" ? DelayUnit.MS : outMap.Values.FirstOrDefault().lab.Content.ToString() == "cm" ? DelayUnit.CM : DelayUnit.FT);
            }
            DevFactory.GetInstance().ZeroOutDelays(this.CreateHandler(), rel, wdMess);
        }

        private void btnMs_Click(object sender, RoutedEventArgs e)
        {
            // Acts only on a real change. Setting CurUnit updates the controls, the buttons and
            // FrmDelay. The sliders are then reloaded in the new unit, and the preset callbacks
            // are rebuilt so they capture the new preset code.
            if (CurUnit!= DelayUnit.MS)
            {
                CurUnit = DelayUnit.MS;                
                ResetSlider(rel, mess, CurUnit);
                ResetSmallDelay();
            }
        }
        private void btnCm_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as btnMs_Click for centimetres.
            if (CurUnit != DelayUnit.CM)
            {
                CurUnit = DelayUnit.CM;               
                ResetSlider(rel, mess, CurUnit);
                ResetSmallDelay();
            }
        }
        private void btnFt_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as btnMs_Click for feet.
            if (CurUnit != DelayUnit.FT)
            {
                CurUnit = DelayUnit.FT;
                ResetSlider(rel, mess, CurUnit);
                ResetSmallDelay();
            }
        }

        // What the page reads of itself.
        /// <summary>The page stands for its own device writes.</summary>
        private object CreateHandler()
        {
            return this;
        }

        private bool IsDesignMode
        {
            get { return DesignerProperties.GetIsInDesignMode(this); }
        }

        /// <summary>The AVB state of the device's channels, which ResetButton follows.</summary>
        public ChannelStatus Status { get; set; }

        private readonly DataGuard _dataOutGU = new DataGuard();

        private bool autoDelay;

        /// <summary>Automatic delay on, as ResetButton last set it; kept only where apply (outside the designer).</summary>
        private bool this[bool apply]
        {
            get { return autoDelay; }
            set
            {
                if (apply)
                    autoDelay = value;
            }
        }
    }
}
