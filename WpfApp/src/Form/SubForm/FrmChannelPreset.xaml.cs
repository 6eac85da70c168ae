/*
 * Runs a modal dialog that protects channel and preset settings on Master.Device. Two list boxes
 * show the presets and the enabled channels with their lock markers. Buttons lock, unlock, rename,
 * reset, delete or clear the selected entry, then redraw the list texts and move the selection to
 * the next row. On load it fills two static maps of parameter indexes and builds both lists, and
 * Export and Import move the protection settings between an .ini file and the static
 * DevChanPreset. OK releases the channels the device holds and closes; whichever way the window
 * closes, OnClosed sets every channel lock and the preset lock back to their defaults.
 */
using AppControl;
using DevOperate;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmChannelPreset.xaml 的互動邏輯
    /// </summary>
    public partial class FrmChannelPreset : FrmWinBase
    {
        //可保護的設定
        //第一層 device name ; 第二層為同一台設備的所有 channel 及 preset lock
        public static Dictionary<string, Dictionary<string, string>> DevChanPreset = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Export appends this when the chosen name lacks it; the EndsWith check is case-sensitive,
        /// so "show.INI" becomes "show.INI.ini".
        /// </summary>
        private string ext = ".ini";

        //block  - reset、channel name、preset name
        public static Dictionary<uint, string> ExtansionMap = new Dictionary<uint, string>();//找指標對應的 extansion 名稱
        public static Dictionary<uint, uint> ChnParamSharedMap = new Dictionary<uint, uint>();//指標共用的對應 - 把需要使用相同 reset 的分軌指標都對應到同一個分軌的指標上

        /// <summary>
        /// Starting folder for the export dialog. It is set only when a Config folder exists under
        /// the current directory; otherwise it keeps its previous value, which is null at first.
        /// </summary>
        private string presetDir;

        public FrmChannelPreset()
        {
            InitializeComponent();
            // The maps and both list boxes are filled in the Loaded handler, after the XAML
            // controls exist, not in the constructor.
            Loaded += FrmWinBase_Loaded;
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The maps are built inside the callback handed to AddLang. Each fill starts with
            // Clear, because Dictionary.Add throws on a key that is already present, so a second
            // run would fail without it.
            AddLang(() =>
            {
                ExtansionMap.Clear();
                // Gives display names for fourteen compressor and EQ parameter indexes; the echo,
                // channel name and polarity indexes have no entry here.
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamCompLow, "Low Frequency");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamCompMid, "High Frequency");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamCompAttack, "Attack");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamCompRelease, "Release");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamEQBand0F, "EQ0 Frequency");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamEQBand0G, "EQ0 Gain");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamEQBand1F, "EQ1 Frequency");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamEQBand1G, "EQ1 Gain");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamEQBand2F, "EQ2 Frequency");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamEQBand2G, "EQ2 Gain");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamEQBand3F, "EQ3 Frequency");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamEQBand3G, "EQ3 Gain");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamEQBand4F, "EQ4 Frequency");
                ExtansionMap.Add((uint)PRO_PARA_INDEX.ParamEQBand4G, "EQ4 Gain");

                // Each parameter maps to the head of its group, and each head maps to itself:
                // ParamCompMid gives ParamCompLow, ParamCompRelease gives ParamCompAttack, all ten
                // EQ band entries give ParamEQBand0F, EchoTimeStretch and EchoPitch give
                // EchoReverb, and EchoMix stands alone.
                ChnParamSharedMap.Clear();

                //reset
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamCompLow, (uint)PRO_PARA_INDEX.ParamCompLow);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamCompMid, (uint)PRO_PARA_INDEX.ParamCompLow);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamCompAttack, (uint)PRO_PARA_INDEX.ParamCompAttack);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamCompRelease, (uint)PRO_PARA_INDEX.ParamCompAttack);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamEQBand0F, (uint)PRO_PARA_INDEX.ParamEQBand0F);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamEQBand0G, (uint)PRO_PARA_INDEX.ParamEQBand0F);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamEQBand1F, (uint)PRO_PARA_INDEX.ParamEQBand0F);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamEQBand1G, (uint)PRO_PARA_INDEX.ParamEQBand0F);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamEQBand2F, (uint)PRO_PARA_INDEX.ParamEQBand0F);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamEQBand2G, (uint)PRO_PARA_INDEX.ParamEQBand0F);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamEQBand3F, (uint)PRO_PARA_INDEX.ParamEQBand0F);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamEQBand3G, (uint)PRO_PARA_INDEX.ParamEQBand0F);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamEQBand4F, (uint)PRO_PARA_INDEX.ParamEQBand0F);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ParamEQBand4G, (uint)PRO_PARA_INDEX.ParamEQBand0F);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.EchoReverb, (uint)PRO_PARA_INDEX.EchoReverb);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.EchoTimeStretch, (uint)PRO_PARA_INDEX.EchoReverb);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.EchoPitch, (uint)PRO_PARA_INDEX.EchoReverb);
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.EchoMix, (uint)PRO_PARA_INDEX.EchoMix);

                //changename
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ChannelName, (uint)PRO_PARA_INDEX.ParamCompLow);
                // Like ChannelName just above, ChannelPolar joins the ParamCompLow group, so the
                // map ends with 20 keys.
                ChnParamSharedMap.Add((uint)PRO_PARA_INDEX.ChannelPolar, (uint)PRO_PARA_INDEX.ParamCompLow);
            });

            // Both list builders add a row only when the list is still too short, so later calls
            // just rewrite the texts of the existing rows.
            updatePresetListboxPinStatus();
            updateChannelListboxPinStatus();
        }


        /// <summary>
        /// Setting DialogResult closes the window opened by ShowDialog and returns false to the
        /// caller; OnClosed still resets the locks.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// This runs on every way of closing, including OK, so any lock changes made in this dialog
        /// are reset before base.OnClosed runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            //在真正關閉視窗前，需將剛進來時所設定的屬性採用原值
            //Lock
            foreach (DevChannel chan in Master.Device.Channels)
                chan.Lock.SetDefault();
            //Preset
            Master.Device.PresetLock.SetDefault();
            base.OnClosed(e);
        }


        /// <summary>
        /// The release happens before DialogResult closes the window, and so before the lock reset
        /// in OnClosed.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            //讓原本已獲得控制權的channel / clickbar case 釋放出來
            Master.Device.releaseAll();

            DialogResult = true;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (Directory.Exists(System.Environment.CurrentDirectory + @"\Config"))
                presetDir = System.Environment.CurrentDirectory + @"\Config";

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Config Files (*.ini)|*.ini";
            dlg.InitialDirectory = presetDir;
            dlg.Title = "Where do you want to save the file?";
            dlg.RestoreDirectory = true;

            // The nullable result is cast straight to bool; a cancelled dialog gives false.
            bool bReturn = (bool)dlg.ShowDialog();
            string selectPath;

            //clean up extension to aviod overlap
            if (dlg.FileName.EndsWith(ext))
                selectPath = dlg.FileName;
            else
                selectPath = dlg.FileName + ext;

            // If the dialog is cancelled, FileName is empty and selectPath becomes ".ini", which
            // is not empty, so bReturn alone picks the branch. A chosen name "show" is saved as
            // "show.ini".
            if (bReturn && (selectPath != ""))
            {
                Log.Debug("User Manual Select: " + selectPath);
                // The dictionary returned by the writer replaces the whole static DevChanPreset;
                // nothing is merged into the old one.
                DevChanPreset = ControlTools.DataContractSerializerWriteConfigINI(selectPath);
                Log.Debug("DataContractSerializerWriteConfigINI....");
            }
            else
            {
                Log.Debug("User Cancel select");

            }
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Text documents (.ini)|*.ini";
            // Show open file dialog box

            // 新增初始路徑
            dlg.InitialDirectory = System.Environment.CurrentDirectory + @"\Config\";

            // Only an explicit true reads the file; false or null leaves DevChanPreset as it was.
            Nullable<bool> result = dlg.ShowDialog();
            // Process open file dialog box results 
            if (result == true)
            {
                // The file's contents replace DevChanPreset. The preset texts are then redrawn,
                // and the selection handler is called directly to send the selected preset again
                // and show its channel name.
                DevChanPreset = ControlTools.DataContractSerializerReadConfigINI(dlg.FileName);

                //update preset pin status
                updatePresetListboxPinStatus();

                //update channel pin status
                lstPresetBox_SelectionChanged(null, null);
            }
        }

        /// <summary>
        /// Other handlers also call this directly with null arguments, so it must not use sender or
        /// e. It does nothing while no preset is selected (index -1). Otherwise it sends that
        /// preset's mix flag and name through OutputPreset, then refreshes the channel name box.
        /// </summary>
        private void lstPresetBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (lstPresetBox.SelectedIndex >= 0)
            {
                // Row numbers are shifted by one to preset IDs: the third row, index 2, is preset
                // ID 3, the same numbering the list builder uses.
                var selectPresetId = lstPresetBox.SelectedIndex + 1;
                bool selectMixEnable = Master.Device.OutputSystem.PresetsStatus.PresetMixState[selectPresetId];
                var selectPresetName = Master.Device.OutputSystem.PresetsStatus.PresetNames[selectPresetId];

                Master.Device.OutputPreset(selectMixEnable, selectPresetName);

                lstChanelBox_SelectionChanged(null, null);

                //change preset name
                txtPreset.Text = selectPresetName;
            }
        }


        private void btnLock_Click(object sender, RoutedEventArgs e)
        {
            Log.Debug("btnLock_Click");
            // The handler acts only when the pointer is over the button, so a Click raised without
            // the mouse, for example from the keyboard, does nothing.
            if (btnLock.IsMouseOver)
            {
                // After the change the selection moves one row down and wraps to the top; with 8
                // rows, index 7 moves to index 0.
                int selectChannelBoxIndex = lstChanelBox.SelectedIndex;
                // Converts the row position to the ID of the matching enabled channel; that ID is
                // then compared with ChannelID rather than used as an index.
                int selectChannelID = Master.Device.GetEnabledChannelID(selectChannelBoxIndex);

                //未finish release前，會到 selectchannel event，但 selectChannelBoxIndex = -1; selectChannelID = 1111;
                if (selectChannelBoxIndex >= 0)
                {

                    // Every channel whose ChannelID matches is locked; if none matches, all
                    // channels stay as they were.
                    foreach (DevChannel chan in Master.Device.Channels)
                    {
                        if (chan.ChannelID == selectChannelID)
                        {
                            chan.Lock.Lock();
                        }
                    }

                    // The texts are redrawn before the selection moves, so the changed row shows
                    // its new marker.
                    updateChannelListboxPinStatus();

                    //auto next item
                    if (selectChannelBoxIndex + 1 < lstChanelBox.Items.Count)
                        lstChanelBox.SelectedIndex = selectChannelBoxIndex + 1;
                    else
                        lstChanelBox.SelectedIndex = 0;

                }
            }
        }

        /// <summary>
        /// Follows the same steps as btnLock_Click, with Unlock in place of Lock: the mouse-over
        /// check, the ID lookup, the redraw and the move to the next row.
        /// </summary>
        private void btnUnLock_Click(object sender, RoutedEventArgs e)
        {
            Log.Debug("btnUnLock_Click");
            if (btnUnLock.IsMouseOver)
            {
                int selectChannelBoxIndex = lstChanelBox.SelectedIndex;
                int selectChannelID = Master.Device.GetEnabledChannelID(selectChannelBoxIndex);

                //未finish release前，會到 selectchannel event，但 selectChannelBoxIndex = -1; selectChannelID = 1111;
                if (selectChannelBoxIndex >= 0)
                {

                    foreach (DevChannel chan in Master.Device.Channels)
                    {
                        if (chan.ChannelID == selectChannelID)
                        {
                            chan.Lock.Unlock();
                        }
                    }

                    updateChannelListboxPinStatus();

                    //auto next item
                    if (selectChannelBoxIndex + 1 < lstChanelBox.Items.Count)
                        lstChanelBox.SelectedIndex = selectChannelBoxIndex + 1;
                    else
                        lstChanelBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Toggles only the channel-name lock of the selected channel, so a set flag is cleared and
        /// a cleared flag is set; the channel's main lock is left alone.
        /// </summary>
        private void btnChannelName_Click(object sender, RoutedEventArgs e)
        {
            Log.Debug("btnChannelName_Click");

            if (btnChannelName.IsMouseOver)
            {
                int selectChannelBoxIndex = lstChanelBox.SelectedIndex;
                int selectChannelID = Master.Device.GetEnabledChannelID(selectChannelBoxIndex);

                //未finish release前，會到 selectchannel event，但 selectChannelBoxIndex = -1; selectChannelID = 1111;
                if (selectChannelBoxIndex >= 0)
                {

                    foreach (DevChannel chan in Master.Device.Channels)
                    {
                        if (chan.ChannelID == selectChannelID)
                        {
                            if (chan.Lock.ParamChannelName)
                                chan.Lock.UnlockParamChannelName();
                            else
                                chan.Lock.LockParamChannelName();

                        }
                    }


                    updateChannelListboxPinStatus();

                    //auto next item
                    if (selectChannelBoxIndex + 1 < lstChanelBox.Items.Count)
                        lstChanelBox.SelectedIndex = selectChannelBoxIndex + 1;
                    else
                        lstChanelBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// If the channel's lock allows it, the channel is reset at once. Otherwise the user is
        /// asked first, and any answer but Yes returns without resetting and without moving the
        /// selection. The list texts are not redrawn after a reset.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            Log.Debug("btnReset_Click");

            if (btnReset.IsMouseOver)
            {
                int selectChannelBoxIndex = lstChanelBox.SelectedIndex;
                int selectChannelID = Master.Device.GetEnabledChannelID(selectChannelBoxIndex);

                //未finish release前，會到 selectchannel event，但 selectChannelBoxIndex = -1; selectChannelID = 1111;
                if (selectChannelBoxIndex >= 0)
                {

                    foreach (DevChannel chan in Master.Device.Channels)
                    {
                        if (chan.ChannelID == selectChannelID)
                        {
                            if (chan.Lock.isChannelAllowReset())
                                chan.Reset();
                            else
                            {
                                var msg = new ConfirmMessageBox(ControlTools.GetText("Warning: Channel Control Locked!"), MessageBoxButton.YesNoCancel);
                                msg.ShowDialog();

                                if (msg.Result == MessageBoxResult.Yes)
                                    chan.Reset();
                                else
                                    return;
                            }

                        }
                    }


                    //auto next item
                    if (selectChannelBoxIndex + 1 < lstChanelBox.Items.Count)
                        lstChanelBox.SelectedIndex = selectChannelBoxIndex + 1;
                    else
                        lstChanelBox.SelectedIndex = 0;
                }
            }
        }


        /// <summary>
        /// Locks the single device-wide PresetLock, not one preset; the selected ID is used only to
        /// move the selection and in the log line.
        /// </summary>
        private void btnLockPreset_Click(object sender, RoutedEventArgs e)
        {
            Log.Debug("btnLockPreset_Click");

            if (btnLockPreset.IsMouseOver)
            {
                int selectPresetId = lstPresetBox.SelectedIndex + 1;


                // With no row selected, SelectedIndex -1 gives ID 0, which still passes this
                // check, and the selection then moves to row 0.
                if (selectPresetId >= 0)
                {
                    Master.Device.PresetLock.Lock();

                    updatePresetListboxPinStatus();

                    // selectPresetId is index plus one, so it is already the index of the next
                    // row. With 7 rows, index 6 gives 7, which is not below 7, so row 0 is chosen.
                    if (selectPresetId < lstPresetBox.Items.Count)
                        lstPresetBox.SelectedIndex = selectPresetId;
                    else
                        lstPresetBox.SelectedIndex = 0;
                }

                Master.Logger.Operate("P: Preset data was protected, ID = " + (selectPresetId).ToString());
            }
        }

        /// <summary>
        /// Matches btnLockPreset_Click but unlocks, and it also refreshes the channel name box
        /// before moving the selection.
        /// </summary>
        private void btnUnLockPreset_Click(object sender, RoutedEventArgs e)
        {
            Log.Debug("btnUnLockPreset_Click");


            if (btnUnLockPreset.IsMouseOver)
            {
                int selectPresetId = lstPresetBox.SelectedIndex + 1;

                if (selectPresetId >= 0)
                {
                    Master.Device.PresetLock.Unlock();

                    updatePresetListboxPinStatus();

                    lstChanelBox_SelectionChanged(null, null);

                    if (selectPresetId < lstPresetBox.Items.Count)
                        lstPresetBox.SelectedIndex = selectPresetId;
                    else
                        lstPresetBox.SelectedIndex = 0;
                }
                Master.Logger.Operate("P: Preset data was unprotected, ID = " + (selectPresetId).ToString());
            }
        }

        /// <summary>
        /// Deleting only clears the selected preset's mix flag and keeps its name; the selection
        /// handler then sends that preset again with mixing off.
        /// </summary>
        private void btnDeletePreset_Click(object sender, RoutedEventArgs e)
        {
            Log.Debug("btnDeletePreset_Click");

            if (btnDeletePreset.IsMouseOver)
            {
                int selectPresetId = lstPresetBox.SelectedIndex + 1;

                if (selectPresetId >= 0)
                {
                    Master.Device.OutputSystem.PresetsStatus.PresetMixState[selectPresetId] = false;

                    updatePresetListboxPinStatus();
                    lstPresetBox_SelectionChanged(null, null);

                    if (selectPresetId < lstPresetBox.Items.Count)
                        lstPresetBox.SelectedIndex = selectPresetId;
                    else
                        lstPresetBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// When presets are locked the user must confirm, and any answer but Yes leaves them
        /// untouched. Afterwards every preset text is redrawn and the selected preset is sent
        /// again.
        /// </summary>
        private void btnClearPreset_Click(object sender, RoutedEventArgs e)
        {
            Log.Debug("btnClearPreset_Click");
            if (btnClearPreset.IsMouseOver)
            {

                if (Master.Device.PresetLock.Status)
                {
                    var msg = new ConfirmMessageBox(ControlTools.GetText("Warning: Preset Control Locked!"), MessageBoxButton.YesNoCancel);
                    msg.ShowDialog();

                    if (msg.Result != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }

                // Clear acts on the whole PresetsStatus object, not just the selected preset.
                Master.Device.OutputSystem.PresetsStatus.Clear();

                updatePresetListboxPinStatus();
                lstPresetBox_SelectionChanged(null, null);

            }
        }

        /// <summary>
        /// Asks for the same confirmation as clearing when presets are locked. It then opens a text
        /// dialog filled with the current name and limited to 16 characters; the new name is stored
        /// and the list redrawn only when that dialog returns true.
        /// </summary>
        private void btnPresetName_Click(object sender, RoutedEventArgs e)
        {
            Log.Debug("btnPresetName_Click");

            if (btnPresetName.IsMouseOver)
            {
                if (Master.Device.PresetLock.Status)
                {
                    var msg = new ConfirmMessageBox(ControlTools.GetText("Warning: Preset Control Locked!"), MessageBoxButton.YesNoCancel);
                    msg.ShowDialog();

                    if (msg.Result != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
                int selectPresetId = lstPresetBox.SelectedIndex + 1;//0 ~6 -> 1~7

                if (selectPresetId >= 0)
                {
                    var dlg = new FrmInputText()
                    {
                        Title = "    " + ControlTools.GetText("RENAME_PRESET"),
                        Tip = ControlTools.GetText("KEY_PROMPT_NAME"),
                        MaxLength = 16,
                        FixText = Master.Device.OutputSystem.PresetsStatus.PresetNames[selectPresetId],
                    };

                    if ((bool)dlg.ShowDialog())
                    {
                        Master.Device.OutputSystem.PresetsStatus.PresetNames[selectPresetId] = dlg.Value;
                        Log.Add("name '" + dlg.Value + "' was saved to profile.");

                        updatePresetListboxPinStatus();
                    }
                }
            }

        }

        /// <summary>
        /// Channels is indexed by ID minus one, so the IDs from GetEnabledChannelID start at 1; ID
        /// 3 reads Channels[2].
        /// </summary>
        private void lstChanelBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstChanelBox.SelectedIndex >= 0)
            {
                var selectChannelID = Master.Device.GetEnabledChannelID(lstChanelBox.SelectedIndex);
                txtChannel.Text = Master.Device.Channels[selectChannelID - 1].Name;
            }
        }

        /// <summary>
        /// Shows each preset (IDs from 1) by name, whether it is mixed in, and whether the presets are
        /// locked. The items stay and only their text changes, so the selection stays too.
        /// </summary>
        private void updatePresetListboxPinStatus()
        {
            var status = Master.Device.OutputSystem.PresetsStatus;
            // PresetNames index 0 has no row; with a length of 8 the rows show IDs 1 to 7 at
            // positions 0 to 6.
            for (int id = 1; id < status.PresetNames.Length; id++)
            {
                if (lstPresetBox.Items.Count < id)
                    lstPresetBox.Items.Add(new ListBoxItem());
                ((ListBoxItem)lstPresetBox.Items[id - 1]).Content = (Master.Device.PresetLock.Status ? "[locked] " : "") + status.PresetNames[id] + (status.PresetMixState[id] ? " (mix)" : "");
            }
        }

        /// <summary>Shows each channel in use by name, with its locks; like the presets, only the texts change.</summary>
        private void updateChannelListboxPinStatus()
        {
            // Loops once per device channel, but row i shows the channel whose ID is the i-th
            // enabled one, read from Channels at that ID minus one.
            for (int i = 0; i < Master.Device.Channels.Count; i++)
            {
                DevChannel chan = Master.Device.Channels[Master.Device.GetEnabledChannelID(i) - 1];
                if (lstChanelBox.Items.Count <= i)
                    lstChanelBox.Items.Add(new ListBoxItem());
                ((ListBoxItem)lstChanelBox.Items[i]).Content = (chan.Lock.Status ? "[locked] " : "") + (chan.Lock.ParamChannelName ? "[name locked] " : "") + chan.Name;
            }
        }

    }
}
