/*
 * Lists up to 32 presets of the current device as ColorItem tiles in lstBox and runs preset
 * commands on them. The constructor subscribes to DataReceive.ReadDevFinished,
 * CSysMess.CurDMChanged and DeviceHelper.ReadDevFinished, and OnClosed removes all three. Each of
 * them ends in DeviceHelper_ReadDevFinished, which rebuilds the list. The buttons export and
 * import preset packs through FrmMask and FileWork, store a named preset through a device-family
 * writer chosen by type, and delete, recall, lock and save presets; numeric device-type ranges
 * decide which path runs. ResetItemColor redraws the highlight on the current preset after most
 * changes.
 */
using DevOperate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// パラメーター内蔵
    /// </summary>
    public partial class FrmPCPresent : FrmWinBase
    {

        /// <summary>
        /// Repeating 500 ms timer. Once a click starts it, it keeps firing, because the only Stop
        /// in this window is the one in the constructor.
        /// </summary>
        private System.Timers.Timer LockParamTm;
        /// <summary>
        /// Holds the password accepted in the delete dialog for a password-protected preset.
        /// </summary>
        private string deleteLockPassword;
        /// <summary>
        /// 綴じられてるプリセットが現在のプリセットであるのか
        /// </summary>
        private bool isCurPresetLock = false;
        public FrmPCPresent()
        {
            InitializeComponent();
            int type = SystemData.Instance.CurrentDev.Type;
            UserOperateHelper.UserOperRecord(DevicePublic.GetDevTypeAndAdd(), UserOper.BNT_PC, "プリセット");

            LockParamTm = new System.Timers.Timer(500);
            LockParamTm.Interval = 500;
            LockParamTm.AutoReset = true;
            LockParamTm.Elapsed += LockParamTm_Elapsed;
            LockParamTm.Stop();

            DataReceive.Instance.ReadDevFinished +=Inst_ReadDevFinished;
            CSysMess.CurDMChanged += CSysMess_CurDMChanged;

            DeviceHelper.ReadDevFinished += DeviceHelper_ReadDevFinished;
        }

        /// <summary>
        /// This runs on a timer thread and returns when the current device has no DevMess.
        /// Dispatcher.Invoke blocks the timer thread until ResetItemLock has run on the UI thread.
        /// </summary>
        private void LockParamTm_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            DevRelatedInfo related = SystemData.Instance.CurrentDev;
            DevMess mess = DataAccess.Instance.GetCurrentDevMess(related.DevGuid);
            if (mess == null) return;
            Dispatcher.Invoke(new Action(() => 
            {
                ResetItemLock();
            }));
        }

        /// <summary>
        /// Forwards to the same rebuild that DeviceHelper.ReadDevFinished triggers.
        /// </summary>
        void Inst_ReadDevFinished(DevRelatedInfo obj)
        {
            DeviceHelper_ReadDevFinished(obj);
        }

        /// <summary>
        /// 数据改变
        /// </summary>
        void CSysMess_CurDMChanged(string guid, DevRelatedInfo related, DevMess mess)
        {
            // A null DevMess is ignored. Otherwise the rebuild is queued onto the UI thread,
            // because this event may arrive from elsewhere.
            if (mess == null)
            {
                return;
            }
            Dispatcher.BeginInvoke(new Action(() => DeviceHelper_ReadDevFinished(related)));
        }
        /// <summary>
        /// Returns the selected ColorItem, or null when nothing is selected or the selection is not
        /// a ColorItem.
        /// </summary>
        private Control.ColorItem SelectedItem
        {
            get
            {
                if (lstBox.SelectedIndex < 0) return null;
                return lstBox.Items[lstBox.SelectedIndex] as Control.ColorItem;
            }
        }

        /// <summary>
        /// Lights the tile whose PresentChannel - 1 equals dm.CurrentChannel and unlights the
        /// others, and skips tiles with PresentChannel of 0 or less. For example, CurrentChannel 2
        /// lights the tile with PresentChannel 3. dm is read without a null check, so the current
        /// device needs a DevMess whenever a tile qualifies.
        /// </summary>
        private void ResetItemColor()
        {
            DevRelatedInfo r = DataAccess.Instance.GetCurrentDevRelated();

            if (r == null) return;
            DevMess dm = DataAccess.Instance.GetDevMess(r.DevGuid);
            ColorName curColorName;
            foreach (var item in lstBox.Items)
            {
                if (((Control.ColorItem)item).PresentChannel <= 0) continue;
                curColorName = DevSet.GetColor(dm.CurrentChannel.ToString());
                ((Control.ColorItem)item).ApplyColor(dm.CurrentChannel == ((Control.ColorItem)item).PresentChannel - 1, curColorName);
            }
        }
        private void ResetItemLock()
        {
            DevRelatedInfo r = DataAccess.Instance.GetCurrentDevRelated();
            if (r == null) return;
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {

            // Loaded redraws the highlight and asks DataAccess for the presets through GetPresent,
            // with maxRank as an out value.
            int index = Convert.ToInt32(DataAccess.Instance.GetCurrentDevRelated().Channel);
            ResetItemColor();

            int maxRank = 0;
            DataAccess.Instance.GetPresent(out maxRank);
        }

        /// <summary>
        /// Shows FrmMask modally, owned by VideoMenu. On confirm, it marks the DevFactory as a
        /// preset pack with Type -1 and keeps only the details whose defined device type IsSameType
        /// as the current device. It then writes the factory out through FileWork.OutToJsFile.
        /// </summary>
        private void btnExportPack_Click(object sender, RoutedEventArgs e)
        {
            SubForm.FrmMask mask;
            Window wind = Window.GetWindow(this);
            if (wind is FrmWinBase)
            {
                mask = new SubForm.FrmMask((FrmWinBase)wind, false);
            }
            else
            {
                mask = new SubForm.FrmMask(null, false);
            }
            mask.Owner = VideoMenu.Instance;
            mask.ShowDialog();
            if (mask.DialogResult == false) return;
            DevFactory _fac = mask.Result as DevFactory;
            _fac.Type = -1;
            _fac.eFType = FactoryType.PresentPack;
            _fac.Details = new List<PresentImportDev>(_fac.Details.Where(p => {
                DevDefine dev = DataAccess.Instance.GetDefdefine(p.DevGuid) as DevDefine;
                if (dev == null) return false;
                return DevSet.IsSameType(dev.Type, SystemData.Instance.CurrentDev.Type);
            }));

            FileWork.OutToJsFile(_fac);
        }

        private void btnImportPack_Click(object sender, RoutedEventArgs e)
        {
            DevFactory _fac;
            // A nonzero return from InToJsFile aborts. The details are then filtered to the
            // current device's type, in the same way as the export.
            int rtn = FileWork.InToJsFile(out _fac);
            if (rtn != 0) return;
            _fac.Details = new List<PresentImportDev>(_fac.Details.Where(p => {
                DevDefine dev = DataAccess.Instance.GetDefdefine(p.DevGuid) as DevDefine;
                if (dev == null) return false;
                return DevSet.IsSameType(dev.Type, SystemData.Instance.CurrentDev.Type);
            }));
            // An empty filtered list gets a different message depending on the file: NoMatchFactor
            // for a file that is not a preset pack, and TypeIsMismatch for a preset pack.
            if (_fac.eFType != FactoryType.PresentPack)
            {
                if (_fac.Details.Count == 0)
                {
                    WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.NoMatchFactor);
                    return;
                }
            }
            else
            {
                if (_fac.Details.Count == 0)
                {
                    WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.TypeIsMismatch);
                    return;
                }
            }

            SubForm.FrmMask mask;
            Window wind = Window.GetWindow(this);
            if (wind is FrmWinBase)
            {
                mask = new SubForm.FrmMask((FrmWinBase)wind, false, _fac.Details);
            }
            else
            {
                mask = new SubForm.FrmMask(null, false, _fac.Details);
            }
            // IsCover starts false before the mask is shown, and the branches below read whatever
            // the mask leaves in it.
            mask.IsCover = false;
            mask.Owner = VideoMenu.Instance;
            mask.ShowDialog();
            if (mask.DialogResult == false) return;
            _fac.Details = (List<PresentImportDev>)mask.Result;
            // CheackAuthenType receives the list by ref, so the list used below is the one it
            // leaves behind.
            MultiCip.CheackAuthenType(ref _fac.Details);
            // The loop walks a ToList copy, which is what allows _fac.Details.Remove to be called
            // inside it.
            foreach (var imp in _fac.Details.ToList())
            {
                imp.Set = 0x02;
                // The matching PresentCheckedDev from the mask gets a fresh define list. Find
                // returns null when no entry matches, and the next line then throws.
                PresentCheckedDev dev = mask._fac.SingleData.Find(p => p.DevGuid == imp.DevGuid);
                dev.PresentImportDefines = new List<PresentImportDefine>();

                foreach (var def in imp.DefineGuids)
                {
                    PresentDefine define = DataAccess.Instance.GetDefdefine(imp.DevGuid, def.Guid, DataType.PresentDefine) as PresentDefine;
                    if (define == null) continue;
                    // A factory-range preset (Preset ≤ FactoryPreset) left unchecked removes the
                    // whole device from the import and stops reading its defines.
                    if ((define.Preset <= DeviceConst.FactoryPreset) && (def.IsChecked == false))
                    {
                        _fac.Details.Remove(imp);
                        break;
                    }
                    if (mask.IsCover == false)
                    {
                        // Preset names are looked up by 0-based index, so Preset 1 reads index 0.
                        string preset = Device.Instance.GetPresetName(define.Preset - 1, DataHelper.eParam.PresentParam);
                        string deviceName = DataAccess.Instance.GetDimliceName(imp.DevGuid);

                        PresentImportDefine importDefine = new PresentImportDefine();
                        importDefine.Guid = define.ID;
                        importDefine.SeriseNumber = imp.Equipment;
                        importDefine.Preset = preset;
                        importDefine.IsChecked = true;
                        importDefine.DeviceName = deviceName;
                        dev.PresentImportDefines.Add(importDefine);
                    }
                }
            }
            // Without cover, the factory goes on to FrmRePasswordLogin. With cover, each device
            // that has a checked define gets one send, because break follows the first checked
            // define: serial devices use SendPresentFirst and the others use NormalSend.
            if (mask.IsCover == false)
            {
                FrmRePasswordLogin reLogin = new FrmRePasswordLogin(_fac, this);
                reLogin.Owner = VideoMenu.Instance;
                reLogin.ShowDialog();
            }
            else
            {
                foreach (var imp in _fac.Details)
                {
                    foreach (var def in imp.DefineGuids)
                    {
                        if ((!def.IsChecked))
                        {
                            continue;
                        }
                        if (ConnectHelper.IsSerialPort(imp.Equipment))
                        {
                            CTcpPacket.SendPresentFirst(mask.Result, _fac, VideoMenu.Instance);

                        }
                        else
                        {
                            CTcpPacket.NormalSend(imp.Equipment, mask.Result);
                        }
                        break;
                    }
                }
            }
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            DevRelatedInfo rel = DataAccess.Instance.GetCurrentDevRelated();
            DevFactory fac = new DevFactory();
            // This callback appends the current device's entry, with its define guid taken from
            // PGDic for the current model's PGPreset. After the mask closes, that entry's DevGuid
            // and DefineGuids are replaced by the mask's first SingleData entry.
            fac.DataProcess = (details) =>
            {
                ((List<PresentImportDev>)details).Add(new PresentImportDev
                {
                    DevGuid = rel.DevGuid,
                    Type = rel.Type,
                    Equipment = rel.Equipment,
                    DefineGuids = new List<PresentDefineAndChecked>
                    {
                        new PresentDefineAndChecked
                        {
                        Guid = (rel.PGDic.Values as Dictionary<int, string>)[SystemData.Instance.CurrentModel.PGPreset],
                      }
                    }
                });
            };
            // The cached preset and PG data are refreshed first, so the PgMess check below sees
            // current data. When PgMess is null or empty, NoParams is shown and no file is
            // written.
            DataAccess.Instance.GetCurrentPreSetMess(rel.Channel);
            DataAccess.Instance.GetCurrentPGMess();

            var data = DataAccess.Instance.CSysMess.CurrentDM.PgMess;
            if (data == null || data.Count()==0)
            {
                WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.NoParams);
                return;
            }

            fac.eFType = FactoryType.Present;
            SubForm.FrmMask mask = new SubForm.FrmMask(this,false);
            mask.Owner = VideoMenu.Instance;
            mask.ShowDialog();
            if (mask.DialogResult == false) return;
            fac.Details[0].DevGuid = (mask.Result as DevFactory).SingleData[0].DevGuid;
            fac.Details[0].DefineGuids = (mask.Result as DevFactory).SingleData[0].DefineGuids;
            FileWork.OutToJsFile(fac);
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            DevFactory _fac;
            int rtn = FileWork.InToJsFile(out _fac);
            if (rtn != 0) return;

            // The first detail must carry at least one checked define, and only the first checked
            // define is sent.
            if (_fac == null || _fac.Details.Count == 0 || _fac.Details[0].DefineGuids.Count(p=>p.IsChecked) == 0)
            {
                WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.NoMatchFactor);
                return;
            }
            else
            {
                // Serial devices go through SendFIRFirst with this window. Other devices get an
                // ArrayList holding the define and then the current DevMess, sent with NormalSend.
                if (ConnectHelper.IsSerialPort(SystemData.Instance.CurrentDev.Equipment))
                {
                    CTcpPacket.SendFIRFirst(_fac.Details[0].DefineGuids.First(p => p.IsChecked), DataAccess.Instance.GetCurrentDevMess(SystemData.Instance.CurrentDev.DevGuid), this);
                }
                else
                {
                    ArrayList arr = new ArrayList();
                    arr.Add(_fac.Details[0].DefineGuids.First(p => p.IsChecked));
                    arr.Add(DataAccess.Instance.GetCurrentDevMess());
                    CTcpPacket.NormalSend(SystemData.Instance.CurrentDev.Equipment, arr);
                }
            }
        }

        private void btnSet_Click(object sender, RoutedEventArgs e)
        {
            // A full list, with Count ≥ MaxPresentCount, blocks adding a preset. A selected
            // ColorItem is required as the slot to store into.
            if (lstBox.Items.Count >= AppInfo.MaxPresentCount)
            {
                WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.ResidentPresetMessage3);
                return;
            }
            object selectobj = this.lstBox.SelectedItem;
            if (selectobj == null || (selectobj as Control.ColorItem) == null)
            {
                WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.ResidentPresetMessage1);
                return;
            }
            FrmPCPresetName frm = new FrmPCPresetName(this);
            frm.Add();
            frm.ChangeName += (c =>
            {
                // ChangeName receives the entered name. The tile shows the name with the
                // SpectialPreset marker removed. A name without the marker returns from the inner
                // action only, so nothing is saved and the highlight is not redrawn, but the name
                // form still closes with DialogResult true.
                this.LockParamTm.Start();
                Dispatcher.Invoke((Action)(() =>
                {
                    (selectobj as Control.ColorItem).Content = c.Replace(DeviceConst.SpectialPreset, "");
                    DevRelatedInfo related = DataAccess.Instance.GetCurrentDevRelated();
                    DevMess mess = DataAccess.Instance.GetDevMess(related.DevGuid);
                    if (!c.Contains(DeviceConst.SpectialPreset))
                    {
                        return;
                    }
                    // The device type picks the writer: the HDMI matrix types listed first, the
                    // LED writer for type 0x0406, and the SDI writer for the second list. Any
                    // other type saves a PresentDefine through DevMessData with the slot number
                    // and the name without its marker.
                    switch ((DevType)related.Type)
                    {
                        case DevType.MainMats4032:
                        case DevType.MainMats4064:
                        case DevType.MainMats4032HVTB:
                        case DevType.MainMats6464:
                        case DevType.MainMats4040U:
                        case DevType.MainMats8080U:
                        case DevType.MainMats4064TB:
                        case DevType.MainMats4064UTB:
                        case DevType.MainMats32128:
                        case DevType.MainMats32128V31:
                            Device_Hdmi_Mats.Instance.Save_HDMI(c, related, mess, (uint)(selectobj as Control.ColorItem).PresentChannel);
                            break;
                        case (DevType)0x0406:
                            Device_LED_Mats.Instance.Save_HDMI(c, related, mess, (uint)(selectobj as Control.ColorItem).PresentChannel);
                            break;
                        case DevType.MainVou2021:
                        case DevType.MainMats2042:
                        case DevType.MainMats2042II:
                        case DevType.MainMats3232:
                        case DevType.MainMats3232III:
                        case DevType.MainMats5050:
                        case DevType.MainMats10080:
                        case DevType.MainMats100100:
                        case DevType.MainMats1616:
                        case DevType.MainMats1616HVTB:
                        case DevType.MainMats1616MAC:
                        case DevType.MainMats2121:
                        case DevType.MainMats2121MAC:
                        case DevType.MainMats128128:
                        case DevType.MainMats16128HVTB:
                        case DevType.MainMats2929:
                            Device_Sdi_Mats.Instance.Save_HDMI(c, related, mess, (uint)(selectobj as Control.ColorItem).PresentChannel);
                            break;
                        default:
                            DevMessData.Save(related.DevGuid, related.Channel, new PresentDefine { Preset = (selectobj as Control.ColorItem).PresentChannel, Name = c.Replace(DeviceConst.SpectialPreset, "") });
                            break;
                    }
                    ResetItemColor();
                }));
                frm.DialogResult = true;
                frm.Close();
            });
            frm.Owner = VideoMenu.Instance;
            frm.ShowDialog();
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Unlocks every tile on screen only; no command is built here. The timer is started
            // before the null check, so it runs even when there is no related device.
            this.LockParamTm.Start();
            DevRelatedInfo rel = DataAccess.Instance.GetCurrentDevRelated();
            if (rel == null) return;
            foreach (var item in lstBox.Items)
            {
                (item as Control.ColorItem).IsLock = false;
            }
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            object selectobj = this.lstBox.SelectedItem;
            if (selectobj == null)
            {
                WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.ResidentPresetMessage1);
                return;
            }
            else if ((selectobj as Control.ColorItem) == null) return;
            this.LockParamTm.Start();
            int channel = (selectobj as Control.ColorItem).PresentChannel;
            DevRelatedInfo rel = DataAccess.Instance.GetCurrentDevRelated();
            if (rel == null) return;
            if (rel.IsCommand && !string.IsNullOrEmpty(rel.Equipment))
            {
                // Preset tiles are 1-based and device channels 0-based. When the tile being
                // deleted is the running channel, a stronger warning is shown; cancelling any
                // confirmation aborts the delete.
                if (DevSet.GetChannel() == channel - 1)
                {
                    if (WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.DELPRESETBYCURRENT,
                        Res.TipsRes.Instance.CurrentRes.Tips, MessageBoxButton.OKCancel) != true) return;
                }
                else
                {
                    if (WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.ConfirmDeletePreset,
                    Res.TipsRes.Instance.CurrentRes.Tips, MessageBoxButton.OKCancel) != true) return;
                }
            }
            else
            {
                if (WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.ConfirmDeletePreset2,
                    Res.TipsRes.Instance.CurrentRes.Tips, MessageBoxButton.OKCancel) != true) return;
            }
            DevMess mess = DataAccess.Instance.GetCurrentDevMess();

            (selectobj as Control.ColorItem).IsLock = false;
            // For type codes 2000–2999, a preset is deleted only when its slot byte is nonzero.
            // The delete clears bit channel - 1 of Presets (channel 3 clears 0x04), drops its send
            // code and calls DeleteSaveEvent.
            if (rel.Type >= 2000 && rel.Type < 3000)
            {
                if (mess == null) return;
                if (channel > 0)
                {
                    if ((mess.PresentMess as DevPresentParam)._Preset[channel - 1] > 0)
                    {
                        mess.Presets &= (uint)(~(1 << (channel - 1)));
                        mess.PresentSendCodeDic.Remove(channel);
                        DeleteSaveEvent((selectobj as Control.ColorItem), rel, mess);
                    }
                }
            }
            else if (rel.Type == 3000)
            {
                DevMess current = DataAccess.Instance.GetCurrentDevMess(rel.DevGuid);
                if(current == null) return;


                // For type code 3000, the preset definition is looked up by the tile's Tag, and a
                // missing definition aborts.
                PresentDefine define = DataAccess.Instance.GetDefdefine(rel.DevGuid, (selectobj as Control.ColorItem).Tag as string, DataType.PresentDefine) as PresentDefine;
                if (define == null) return;

                if (current.Pd.IsReadPresentDefinePassword(define))
                {
                    FrmUserPassword frm = new FrmUserPassword();
                    frm.Owner = VideoMenu.Instance;
                    frm.tbPassword.Focus();
                    frm.PasswordCallBack += ((p, m) =>
                    {
                        // The entry is accepted when its MD5 matches the preset's stored user
                        // password or when it equals AppInfo.LOCKPASSWORD; any other entry shows
                        // PasswordError and deletes nothing.
                        if (current.Pd.GetUserPresetPassword(define.Index) != MD5Helper.MD5Encrypt32(p) && p != AppInfo.LOCKPASSWORD)
                        {
                            WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.PasswordError);
                            return;
                        }
                        deleteLockPassword = p;
                        current.Pd.SavePresentDefinePasswordState(define, p);

                        // With a protocol other than ISR, the delete is sent with
                        // SendPGVerticalDel and the tile stays in the list. With ISR, the
                        // definition gets Preset (1-based), Index (0-based) and CtrlChannel (PG
                        // channel + 1), is saved locally, and its tile is removed.
                        if (CTcpPacket.ProtocolKind != VideoOption.ProtocolType.ISR)
                        {
                            CTcpPacket.SendPGVerticalDel((selectobj as Control.ColorItem).Tag as string);
                        }
                        else
                        {
                            PresentDefine pmes = DataAccess.Instance.GetDefdefine(
                                current.RelatedDevice.DevGuid, 
                                (selectobj as Control.ColorItem).Tag as string, 
                                DataType.PresentDefine) as PresentDefine;
                            if (pmes == null) return;
                            pmes.Preset = (selectobj as Control.ColorItem).PresentChannel;
                            pmes.Index = (selectobj as Control.ColorItem).PresentChannel - 1;
                            pmes.CtrlChannel = current.RelatedDevice.CurrentPGChannel + 1;
                            DevMessData.Save(current.RelatedDevice.DevGuid, 
                                DataAccess.Instance.GetCurrentDevRelated().Channel, pmes);
                            lstBox.Items.Remove((selectobj as Control.ColorItem));
                        }
                    });
                    frm.ShowDialog();
                }
                else
                {
                    // For an unprotected preset, only the ISR protocol deletes, in the same way as
                    // above; other protocols do nothing here.
                    if (CTcpPacket.ProtocolKind == VideoOption.ProtocolType.ISR)
                    {
                        PresentDefine pmes = DataAccess.Instance.GetDefdefine(
                            current.RelatedDevice.DevGuid, 
                            (selectobj as Control.ColorItem).Tag as string, 
                            DataType.PresentDefine) as PresentDefine;
                        if (pmes == null) return;
                        pmes.Preset = (selectobj as Control.ColorItem).PresentChannel;
                        pmes.Index = (selectobj as Control.ColorItem).PresentChannel - 1;
                        pmes.CtrlChannel = DataAccess.Instance.CSysMess.CurrentDM.RelatedDevice.CurrentPGChannel + 1;
                        DevMessData.Save(current.RelatedDevice.DevGuid, 
                            DataAccess.Instance.GetCurrentDevRelated().Channel, pmes);
                        lstBox.Items.Remove((selectobj as Control.ColorItem));
                    }
                }
            }
        }

        private void btnUse_Click(object sender, RoutedEventArgs e)
        {
            // For a COM link, the pending single-packet queue is cleared before the recall is
            // sent.
            if (DataAccess.Instance.CSysMess.CurrentDM.RelatedDevice.Equipment.Contains("COM"))
            {
                CTcpPacket.ClearSingleQueue();
            }
            // The list is disabled before any check, and this method does not enable it again on
            // any return.
            lstBox.IsEnabled = false;

            DevRelatedInfo related = DataAccess.Instance.GetCurrentDevRelated();

            DevMess mess = DataAccess.Instance.GetCurrentDevMess(related.DevGuid);



            if (mess == null) return;

            if (related.Type >= 2000|| related.Type<3000)
            {
                object sel = lstBox.SelectedItem;
                if (sel == null)
                {
                    WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.ResidentPresetMessage1);
                    return;
                }

                Control.ColorItem item = lstBox.SelectedItem as Control.ColorItem;
                if (item == null) return;
                // PG data is loaded first when CtrProgram is null. The selected tile's 1-based
                // number is then sent together with the related device and its current channel.
                if (DataAccess.Instance.CtrProgram == null)
                {
                    DataAccess.Instance.GetCurrentPGMess();
                }
                CTcpPacket.SendPGBySingle(item.PresentChannel, related, (uint)DevSet.GetChannel());
            }
            else if (related.Type== 3000)
            {
                if (lstBox.SelectedItem == null)
                {
                    WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.ResidentPresetMessage1);
                    return;
                }

                Control.ColorItem item = lstBox.SelectedItem as Control.ColorItem;
                if (item == null) return;
                if (DataAccess.Instance.CtrProgram == null)
                {
                    DataAccess.Instance.GetCurrentPGMess();
                }
                CTcpPacket.SendPGBySingle(item.PresentChannel, related, (uint)DevSet.GetChannel());
            }
        }

        private void DeviceHelper_ReadDevFinished(DevRelatedInfo related)
        {

            // Types 2000–2999 clear the list and return when there is no CurrentDM. Because the
            // next test is a separate if, they then continue into the general build branch, while
            // types 3000 and 0x0406 build no tiles.
            if (related.Type >= 2000 && related.Type < 3000)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    lstBox.Items.Clear();
                }));
                if (DataAccess.Instance.CSysMess.CurrentDM == null) return;
            }
            if (related.Type == 3000)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    lstBox.Items.Clear();
                }));
                if (DataAccess.Instance.CSysMess.CurrentDM == null) return;
            }
            else if (related.Type == 0x0406)
            {
            }
            else
            {
                // CurrentDM is cast to DevPresentMess to reach its related device, and a missing
                // DevMess ends the rebuild.
                DevMess mess = DataAccess.Instance.GetDevMess((DataAccess.Instance.CSysMess.CurrentDM as DevPresentMess).RelatedDevice.DevGuid);
                if (mess == null) return;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    lstBox.Items.Clear();
                }));

                // mess.PresentMess is passed to the delegate as its argument. Both BeginInvoke
                // calls use the same priority, so the Clear runs before this build.
                Dispatcher.BeginInvoke(new Action<DevPresentParam>((pre) =>
                {
                    // Thirty-two slots are checked, and null or empty names are skipped. Each
                    // tile's PresentChannel and Tag are set to i + 1, so slot 0 becomes tile "1".
                    for (int i = 0; i < 32; i++)
                    {
                        ColorName colorName;
                        if (pre.PresetName == null)
                        {
                            continue;
                        }
                        if (pre.PresetName[i] != null && !string.IsNullOrEmpty(pre.PresetName[i]))
                        {
                            Control.ColorItem item = new Control.ColorItem();
                            item.Width = AppInfo.PresentSize;
                            item.Height = AppInfo.PresentSize;
                            item.PresentChannel = i + 1;
                            item.Tag = (i + 1).ToString();
                            item.Content = pre.PresetName[i];
                            // Here a tile is lit when bit i of CurrentChannel is set, so 0x05
                            // lights slots 0 and 2. The second ApplyColor repeats this with the
                            // colour DevSet returns for CurrentChannel + 1.
                            item.ApplyColor((mess.CurrentChannel & (0x1 << i)) > 0, null);
                            item.Background = UIHelper.AppSet.Background;
                            item.Template = UIHelper.AppSet.GetElement("file", pre.PresetName[i]) as ControlTemplate;

                            colorName = DevSet.GetColor((mess.CurrentChannel + 1).ToString());
                            item.ApplyColor((mess.CurrentChannel & (0x1 << i)) > 0, colorName);
                            // A tile click only redraws the highlight, through SettingChange.
                            item.ItemClick += (objl => { SettingChange(false); });
                            lstBox.Items.Add(item);
                            // Bit 0x80 of the slot's preset byte marks the tile as locked.
                            if ((pre._Preset[i] & 0x80) > 0)
                            {
                                item.IsLock = true;
                            }
                        }

                    }
                }), mess.PresentMess);
            }
            // This runs at once, before the queued Clear and build have run, so it colours the
            // tiles that were present beforehand.
            ResetItemColor();
        }

        /// <summary>
        /// Acts only for type codes 2000–2999, and only when PresentMess is a DevPresentParam and
        /// OpenSaveParam("52") returns true. It copies ProductNumber and saves the preset bytes and
        /// names for the device's channel.
        /// </summary>
        public static void SaveToBoot(DevRelatedInfo related, DevMess dm)
        {
            if (related.Type >= 2000 && related.Type < 3000)
            {
                DevPresentParam param = dm.PresentMess as DevPresentParam;
                if (param == null) return;
                if (!DataAccess.Instance.CSysMess.CurrentDM.OpenSaveParam("52"))
                {
                    return;
                }
                param.ProductNumber = dm.ProductNumber;
                Device.Instance.SaveCurrentChannel(related.Channel, param._Preset);
                Device.Instance.SaveArrayPresetName(related.Channel, param.PresetName);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DevRelatedInfo related = DataAccess.Instance.GetCurrentDevRelated();

            // Only type codes 2000–2999 save. SaveMess runs first, and FrmMask is then shown in
            // its save mode.
            if (related.Type >= 2000 && related.Type < 3000)
            {
                DevMess mess = DataAccess.Instance.GetDevMess(related.DevGuid);
                if (mess == null)
                {
                    return;
                }
                mess.SaveMess();
                FrmMask mask = new FrmMask(null, true);
                mask.Owner = VideoMenu.Instance;
                mask.ShowDialog();
                if (mask.DialogResult == false) return;
            }
        }

        private void lstBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ResetItemColor();
        }

        private void btnLock_Click(object sender, RoutedEventArgs e)
        {
            // Locks every tile on screen; the related device is fetched but not used in this
            // method.
            this.LockParamTm.Start();
            DevRelatedInfo rel = DataAccess.Instance.GetCurrentDevRelated();

            foreach (var item in lstBox.Items)
            {
                (item as Control.ColorItem).IsLock = true;
            }
        }

        private void btnUnLock_Click(object sender, RoutedEventArgs e)
        {
            // Unlocks every tile on screen; the related device is fetched but not used in this
            // method.
            this.LockParamTm.Start();
            DevRelatedInfo rel = DataAccess.Instance.GetCurrentDevRelated();

            foreach (var item in lstBox.Items)
            {
                (item as Control.ColorItem).IsLock = false;
            }
        }
        protected override void OnClosed(EventArgs e)
        {
            // The three handlers are removed because the events live on singletons or statics,
            // which would otherwise keep this window alive and keep calling into it.
            base.OnClosed(e);
            DataReceive.Instance.ReadDevFinished -= Inst_ReadDevFinished;
            DeviceHelper.ReadDevFinished -= DeviceHelper_ReadDevFinished;
            CSysMess.CurDMChanged -= CSysMess_CurDMChanged;
        }

        /// <summary>Takes the deleted preset's item off the list and writes the device's presets to the PC.</summary>
        private void DeleteSaveEvent(Control.ColorItem item, DevRelatedInfo rel, DevMess mess)
        {
            lstBox.Items.Remove(item);
            DevMessData.Write(rel, rel.Channel);
        }

        /// <summary>A preset was clicked (changed: whether the device's settings changed with it; a click changes none): the marks are redrawn.</summary>
        private void SettingChange(bool changed)
        {
            ResetItemColor();
        }
    }
}
