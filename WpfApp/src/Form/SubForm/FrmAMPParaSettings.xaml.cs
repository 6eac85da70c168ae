/*
 * Edits amplifier settings of DataBase.MainDev. On load it shows the power-delay controls only for
 * the AMP, X30D and XD device types and builds one checkbox per sensitivity entry with Param_Index
 * 0; toggling a checkbox writes 0x01 or 0x00 into the matching entry of aMP_Sensitivity_OnOff.
 * Text boxes are filtered key by key through MainDev.ValidInput and repaired on losing focus. Four
 * status buttons cycle their content 1, 2, 3, 1 and keep the new value only when the matching Send
 * call succeeds. OK commits grid edits, sends the preset parameters, then sends the grid rows as
 * Amplifier values, the work mode, the out mode and the magnification before closing; Import and
 * Export read and write JSON .amp files.
 */
using DevOperate;
using DevOperate.AMP;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmAMPParaSettings.xaml 的互動邏輯
    /// </summary>
    public partial class FrmAMPParaSettings : FrmWinBase
    {
        /// <summary>
        /// Built from the program's base directory plus DataBase.PresetDir; both file dialogs open
        /// in this folder.
        /// </summary>
        readonly string presetDir;//用来导出的放置目录
        /// <summary>
        /// Taken from a Clone of MainDev.AmpSenOnOff; the checkbox handlers edit the entries of
        /// this object.
        /// </summary>
        private AMP_Sensitivity_OnOff aMP_Sensitivity_OnOff;
        /// <summary>
        /// Rows bound to AMPDataGrid by RefreshUI.
        /// </summary>
        private ObservableCollection<AMP_V_I_P_Upper> gridRows;
        public FrmAMPParaSettings()
        {
            InitializeComponent();
            // The checkbox list and control visibility are built in the Loaded handler, after the
            // window's content exists.
            this.Loaded += FrmAMPParaSettings_Loaded;

            var programDir = AppDomain.CurrentDomain.BaseDirectory;
            presetDir = Path.Combine(programDir, DataBase.PresetDir);
        }
        private void FrmAMPParaSettings_Loaded(object sender, RoutedEventArgs e)
        {
            // The device type string must be exactly one of these three values; any other type,
            // including null, hides the power-delay label and box.
            var isDev = DataBase.Type == "AMP" || DataBase.Type == "X30D" || DataBase.Type == "XD";
            lblPOWER_DELAY.Visibility = isDev ? Visibility.Visible : Visibility.Collapsed;
            num_POWER_DELAY.Visibility = isDev ? Visibility.Visible : Visibility.Collapsed;
            aMP_Sensitivity_OnOff = DataBase.MainDev.AmpSenOnOff.Clone() as AMP_Sensitivity_OnOff;
            // Only entries with Param_Index 0 get a checkbox; NewCheckBox_Checked looks entries up
            // with the same filter.
            var ampSensitivity = aMP_Sensitivity_OnOff.Sensitivity.ToList().Where(x => x.Param_Index == 0).ToList();
            if (ampSensitivity.Count > 0)
            {
                foreach (var x in ampSensitivity)
                {
                    CheckBox checkBox = new CheckBox();
                    checkBox.Checked += NewCheckBox_Checked;
                    checkBox.Unchecked += NewCheckBox_Checked;
                    checkBox.ToolTip = x.Name;
                    checkBox.IsChecked = x.Sensitivity == 0x01;
                    // The Grid row and column attached properties hold AD_Channel and AmpChannel;
                    // the box sits in a WrapPanel, which does not lay out by them, so they serve
                    // as keys that NewCheckBox_Checked reads back.
                    checkBox.SetValue(Grid.RowProperty, (int)x.AD_Channel);
                    checkBox.SetValue(Grid.ColumnProperty, (int)x.AmpChannel);
                    // Both channels are shown one-based, e.g. AmpChannel 0 and AD_Channel 1 give
                    // "CH1/HI2".
                    checkBox.Content = $"CH{(int)x.AmpChannel + 1}/HI{(int)x.AD_Channel + 1}";
                    checkBox.Width = 80;
                    WrapPanel_SensList.Children.Add(checkBox);
                }
            }
        }

        #region UI
        /// <summary>
        /// Builds grid rows from clones of MainDev.AmpUpper.VIP_Upper, then appends a default row
        /// for every Param_Index from 0 to AMP_CHANNEL minus one that is still missing; e.g. with
        /// AMP_CHANNEL 4 and existing rows 0 and 2, rows 1 and 3 are added after them.
        /// </summary>
        private void RefreshUI()
        {
            gridRows = new ObservableCollection<AMP_V_I_P_Upper>();
            if (DataBase.MainDev.AmpUpper != null)
            {
                foreach (var a in DataBase.MainDev.AmpUpper.VIP_Upper.ToList())
                {
                    gridRows.Add(a.Clone() as AMP_V_I_P_Upper);
                }
            }
            for (int i = 0; i < AMPParam.AMP_CHANNEL; i++)
            {
                // A channel already present is not added again, so each Param_Index appears once
                // unless VIP_Upper itself repeats one.
                if (gridRows.Where(x => x.Param_Index == i).Count() == 0)
                    gridRows.Add(new AMP_V_I_P_Upper(i));
            }
            AMPDataGrid.ItemsSource = gridRows;
        }

        //功放灵敏度 CheckBox 有变化时
        private void NewCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Recovers the channel keys stored on the checkbox when it was created.
            var AmpChannel = (int)(sender as CheckBox).GetValue(Grid.ColumnProperty);
            var AD_Channel = (int)(sender as CheckBox).GetValue(Grid.RowProperty);
            // Serves both Checked and Unchecked: a checked box stores 0x01 and an unchecked one
            // 0x00 into the entry matching both channels with Param_Index 0.
            if ((sender as CheckBox).IsChecked != null)
                aMP_Sensitivity_OnOff.Sensitivity.First(x => x.AmpChannel == AmpChannel && x.Param_Index == 0 && x.AD_Channel == AD_Channel).Sensitivity = (bool)((CheckBox)sender).IsChecked ? (byte)0x01 : (byte)0x00;
        }
        #endregion

        #region Input
        //TextBox输入过滤
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string msg;
            // The TextBox Tag names the rule ValidInput applies; its return value is used directly
            // as Handled, so a true result stops the typed text from reaching the box.
            e.Handled = DataBase.MainDev.ValidInput((sender as TextBox).Tag.ToString(), e, false, out msg);
        }

        //TextBox输入过滤
        private void TextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter makes the box focusable again and Space makes it unfocusable; every other key
            // goes to ValidInput with two flags, whether the caret is at the start or end of the
            // text and whether the whole non-empty text is selected, and is blocked when
            // ValidInput returns false.
            if (e.Key == Key.Enter)
                (sender as TextBox).Focusable = true;
            else if (e.Key == Key.Space)
                (sender as TextBox).Focusable = false;
            else
                e.Handled = !DataBase.MainDev.ValidInput((sender as TextBox).Tag.ToString(), e, (sender as TextBox).SelectionStart == 0 || (sender as TextBox).SelectionStart == (sender as TextBox).Text.Length, (sender as TextBox).Text.Length != 0 && (sender as TextBox).SelectedText.Length == (sender as TextBox).Text.Length, out _);
        }

        //回车聚焦
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Moving focus to the grid makes the box lose focus, which runs the correction in
            // TextBox_LostFocus.
            if (e.Key == Key.Enter)
                AMPDataGrid.Focus();
        }

        //输入完成
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Fallback values for the limit boxes are read from the grid's current row; with no
            // current row there is none, and the box is cleared.
            var aMP_V_I_P_Upper = AMPDataGrid.CurrentItem as AMP_V_I_P_Upper;
            switch ((sender as TextBox).Name)
            {
                case "num_Magnification": //倍频
                    var numMagnification = (sender as TextBox).Text;
                    // An empty magnification is derived as the largest ChannelLimit divided by the
                    // summed Threshold of all templates, e.g. a largest limit of 1000 and
                    // thresholds summing to 200 give 5; when the sum is not positive or the
                    // largest limit is 0 it falls back to 5.
                    if (numMagnification.Length == 0)
                    {
                        if (DataBase.MainDev.AmpUpperTemplates.Sum(x => x.Threshold) > 0 && DataBase.MainDev.AmpUpperTemplates.Max(x => x.ChannelLimit) != 0)
                            numMagnification = (DataBase.MainDev.AmpUpperTemplates.Max(x => x.ChannelLimit) / DataBase.MainDev.AmpUpperTemplates.Sum(x => x.Threshold)).ToString();
                        else
                            numMagnification = "5"; //默认倍频5
                        (sender as TextBox).Text = numMagnification;
                    }
                    DataBase.MainDev.ValidInput((sender as TextBox).Tag.ToString(), (sender as TextBox).Text, out int msgCode1);
                    break;
                case "num_pst": //底噪门槛
                    var num_pst = (sender as TextBox).Text;
                    // Invalid or empty text is replaced by the current row's Threshold; valid text
                    // stays as typed.
                    if (!DataBase.MainDev.ValidInput((sender as TextBox).Tag.ToString(), (sender as TextBox).Text, out _) || num_pst.Length == 0)
                    {
                        num_pst = aMP_V_I_P_Upper?.Threshold.ToString() ?? "";
                        (sender as TextBox).Text = num_pst;
                    }
                    break;
                case "num_Power_Lmt": //功率限制
                    var num_Power_Lmt = (sender as TextBox).Text;
                    // Same repair as above, restoring the current row's ChannelLimit.
                    if (!DataBase.MainDev.ValidInput((sender as TextBox).Tag.ToString(), (sender as TextBox).Text, out _) || num_Power_Lmt.Length == 0)
                    {
                        num_Power_Lmt = aMP_V_I_P_Upper?.ChannelLimit.ToString() ?? "";
                        (sender as TextBox).Text = num_Power_Lmt;
                    }
                    break;
                case "num_PowerLimit": //路限
                    var num_PowerLimit = (sender as TextBox).Text;
                    // Same repair as above, restoring the current row's PathLimit.
                    if (!DataBase.MainDev.ValidInput((sender as TextBox).Tag.ToString(), (sender as TextBox).Text, out _) || num_PowerLimit.Length == 0)
                    {
                        num_PowerLimit = aMP_V_I_P_Upper?.PathLimit.ToString() ?? "";
                        (sender as TextBox).Text = num_PowerLimit;
                    }
                    break;
                case "numLineThrd":
                    var numLineThrd = (sender as TextBox).Text;
                    // Empty text changes nothing; otherwise a new Amplifier copies every field of
                    // MainDev.AmpLineThresholdSwitch except Threshold, and the result replaces
                    // DataRefreshEvent.AmpLineThresholdSwitch.
                    if (!string.IsNullOrEmpty(numLineThrd))
                    {
                        // Text that does not parse as a double gives a threshold of 0, e.g. "abc"
                        // becomes 0.
                        var nAmpLineThrd = double.TryParse(numLineThrd, out var naL) ? naL : 0;
                        var amp = DataBase.MainDev.AmpLineThresholdSwitch;
                        DataBase.MainDev.DataRefreshEvent.AmpLineThresholdSwitch = new AmpLineThresholdSwitch(new DevOperate.Section.Amplifier
                        {
                            Noise_Time = amp.Noise_Time,
                            Time_Switch = amp.Time_Switch,
                            Back_Ground_Noise = amp.Back_Ground_Noise,
                            Current = amp.Current,
                            Voltage = amp.Voltage,
                            ForbidSwitching = amp.ForbidSwitching,
                            IsForbidSwitching = amp.IsForbidSwitching,
                            CurrentTransit = amp.CurrentTransit,
                            VoltageTransit = amp.VoltageTransit,
                            AutoSendVoltageCurrent = amp.AutoSendVoltageCurrent,
                            NoiseThresholdCurrent = amp.NoiseThresholdCurrent,
                            NoiseThresholdVoltage = amp.NoiseThresholdVoltage,
                            AlwaysOutputCurrentState = amp.AlwaysOutputCurrentState,
                            AlwaysCurrentCycleSec = amp.AlwaysCurrentCycleSec,
                            ScanCycleSec = amp.ScanCycleSec,
                            Sensitivity = amp.Sensitivity,
                            SensitivityMaxCycleSec = amp.SensitivityMaxCycleSec,
                            Threshold = nAmpLineThrd,
                            ThresholdEnable = amp.ThresholdEnable,
                            AlwaysSendVoltageCurrentThreshold = amp.AlwaysSendVoltageCurrentThreshold,
                            IP_V = amp.IP_V,
                            LineThresholdSwitch = amp.LineThresholdSwitch,
                        });
                    }
                    break;
                case "num_POWER_DELAY":
                    if (DataBase.MainDev.mustByte != null)
                    {
                        // Bytes 18 and 19 of mustByte form a big-endian value, e.g. 0x01 and 0x2C
                        // give 1 * 256 + 44 = 300; the box is reset to this value rather than
                        // taking what was typed, and shows 0 when mustByte is null.
                        DataBase.MainDev.POWER_DELAY = DataBase.MainDev.mustByte[18] * 256 + DataBase.MainDev.mustByte[19];
                        num_POWER_DELAY.Text = DataBase.MainDev.POWER_DELAY.ToString();
                    }
                    else
                        num_POWER_DELAY.Text = "0";
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region 按鈕
        private void num_POWER_DELAY_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape reverts the power-delay box to the value read from mustByte, with the same
            // big-endian reading as on losing focus.
            if (e.Key == Key.Escape)
            {
                if (DataBase.MainDev.mustByte != null)
                {
                    DataBase.MainDev.POWER_DELAY = DataBase.MainDev.mustByte[18] * 256 + DataBase.MainDev.mustByte[19];
                    num_POWER_DELAY.Text = DataBase.MainDev.POWER_DELAY.ToString();
                }
                else
                    num_POWER_DELAY.Text = "0";
            }
        }

        private void num_POWER_DELAY_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Portable版本，删除功放预上电功能
            e.Handled = true;
            // Every key is marked handled, so the power-delay box accepts no key input.
            return;
        }

        private void num_POWER_DELAY_LostFocus(object sender, RoutedEventArgs e)
        {
            // Portable版本，删除功放预上电功能
            e.Handled = true;
            // Marks the event handled and does nothing else.
            return;
        }

        private void btnTempStatus_Click(object sender, RoutedEventArgs e)
        {
            // The button text is the state: 1 goes to 2, 2 goes to 3, and 3 or any other text goes
            // to 1; sta keeps the old text so a failed send can put it back.
            var sta = (sender as Button).Content.ToString();
            switch (sta)
            {
                case "1":
                    (sender as Button).Content = "2";
                    break;
                case "2":
                    (sender as Button).Content = "3";
                    break;
                default:
                    (sender as Button).Content = "1";
                    break;
            }
            var newStatus = (sender as Button).Content.ToString().ToByte();
            // TempStatus is updated and the notice shown only when the device send reports
            // success; otherwise the button returns to its previous text.
            if (DataBase.MainDev.SendTempStatus(newStatus))
            {
                DataBase.MainDev.TempStatus = newStatus;
                FrmWinManager?.ExNotice("SendIOSetting".ToLang(), SendType.Send);
            }
            else
            {
                (sender as Button).Content = sta;
            }
        }

        //切换状态 保护
        private void btnProtectStatus_Click(object sender, RoutedEventArgs e)
        {
            // Cycles 1, 2, 3, 1 like the temperature button and keeps the new state only when
            // SendProtectStatus succeeds.
            var sta = (sender as Button).Content.ToString();
            switch (sta)
            {
                case "1":
                    (sender as Button).Content = "2";
                    break;
                case "2":
                    (sender as Button).Content = "3";
                    break;
                default:
                    (sender as Button).Content = "1";
                    break;
            }
            var newStatus = (sender as Button).Content.ToString().ToByte();
            if (DataBase.MainDev.SendProtectStatus(newStatus))
            {
                DataBase.MainDev.ProtectStatus = newStatus;
                FrmWinManager?.ExNotice("SendIOSetting".ToLang(), SendType.Send);
            }
            else
            {
                (sender as Button).Content = sta;
            }
        }

        //回到初始状态
        private void ResetAMPDataGrid()
        {
            // Keeps only the bytes of mustByte that equal 0x5A or 0xA5, reads positions 8 and 9 of
            // that filtered list as a big-endian count, takes that many templates and appends one
            // default row per amplifier channel after them; the filtered list must hold at least
            // ten bytes for the indexing to succeed.
            if (DataBase.MainDev.mustByte != null)
            {
                //过滤设备的功放参数
                var rsParam = from a in DataBase.MainDev.mustByte
                              where a == 0x5A || a == 0xA5
                              select a;

                var bmust = rsParam.ToList();
                var curVIP = bmust[8] * 256 + bmust[9];

                var AmpUTs = DataBase.MainDev.AmpUpperTemplates.Take(curVIP).ToList();

                for (int i = 0; i < AMPParam.AMP_CHANNEL; i++) //根据列的通道数量赋值
                {
                    AmpUTs.Add(new AMP_V_I_P_Upper(i));
                }

                AMPDataGrid.ItemsSource = AmpUTs;
                return;
            }
            // Without device bytes the grid shows all of MainDev.AmpUpperTemplates as they are.
            AMPDataGrid.ItemsSource = DataBase.MainDev.AmpUpperTemplates;
        }

        //保存参数
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // CommitEdit pushes any pending cell edit into its bound row, so the values read below
            // include the last edit.
            foreach (var x in AMPDataGrid.Items)
                AMPDataGrid.CommitEdit();

            var curRow = AMPDataGrid.CurrentItem as AMP_V_I_P_Upper;
            if (curRow != null)
                AMPDataGrid.CommitEdit();

            #region  单独保存【功放】参数
            // The preset parameters are sent before the grid values and the mode settings.
            UpdateParam();
            #endregion

            #region 一起保存
            FrmWinManager?.ExNotice("SendAmpConfigParam".ToLang(), SendType.Send);
            var amps = new List<DevOperate.Section.Amplifier>();

            foreach (AMP_V_I_P_Upper row in AMPDataGrid.Items)
            {
                DevOperate.Section.Amplifier amplifier = new DevOperate.Section.Amplifier();
                amplifier.Threshold = (float)row.Threshold;
                amplifier.V = row.V;
                amplifier.I = row.I;
                amplifier.ChannelLimit = (float)row.ChannelLimit;
                amplifier.PathLimit = (float)row.PathLimit;

                amps.Add(amplifier);
            }
            // The rows go out as one list in grid order, followed by work mode, out mode and
            // magnification, all taken from MainDev.
            DataBase.MainDev.SendAmpConfigParam(amps);
            DataBase.MainDev.SendWorkMode(DataBase.MainDev.AmpUpper.WorkMode);
            DataBase.MainDev.SendOutMode(DataBase.MainDev.AmpUpper.OutMode);
            DataBase.MainDev.SendMagnification();
            #endregion

            // Closes right after the sends without waiting for a device reply.
            this.Close();
        }

        #region private method
        private void UpdateParam()
        {
            DataBase.MainDev.SendPreParam();
        }
        /// <summary>
        /// 发送灵敏度接收完成
        /// </summary>
        private void DataReceive_ReadSens()
        {
            // Rebuilds the checkbox list from the latest MainDev.AmpSenOnOff, taking a fresh clone
            // into aMP_Sensitivity_OnOff so the handlers edit current data.
            aMP_Sensitivity_OnOff = DataBase.MainDev.AmpSenOnOff.Clone() as AMP_Sensitivity_OnOff;
            GridSens.Children.Clear();
            var ampSensitivity = DataBase.MainDev.AmpSenOnOff.Sensitivity.ToList().Where(x => x.Param_Index == 0).ToList();
            if (ampSensitivity.Count > 0)
            {
                foreach (var x in ampSensitivity)
                {
                    CheckBox checkBox = new CheckBox();
                    checkBox.Checked += NewCheckBox_Checked;
                    checkBox.Unchecked += NewCheckBox_Checked;
                    checkBox.ToolTip = x.Name;
                    checkBox.IsChecked = x.Sensitivity == 0x01;
                    checkBox.SetValue(Grid.RowProperty, (int)x.AD_Channel);
                    checkBox.SetValue(Grid.ColumnProperty, (int)x.AmpChannel);
                    checkBox.Content = $"CH{(int)x.AmpChannel + 1}/HI{(int)x.AD_Channel + 1}";
                    checkBox.Width = 80;
                    WrapPanel_SensList.Children.Add(checkBox);
                }
            }
        }
        #endregion
        #endregion

        #region Button
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Func

        /// <summary>
        /// 获取单元格
        /// </summary>
        /// <param name="dg">表格</param>
        /// <param name="row">行</param>
        /// <param name="column">列</param>
        /// <returns></returns>
        public DataGridCell GetCell(DataGrid dg, int row, int column)
        {
            // Returns null when the row container has not been generated, as for a row scrolled
            // out of a virtualized grid, or when its cell presenter is not found.
            DataGridRow rowContainer = (DataGridRow)dg.ItemContainerGenerator.ContainerFromIndex(row);

            if (rowContainer != null)
            {
                System.Windows.Controls.Primitives.DataGridCellsPresenter presenter = DataGridRowFind.FindVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(rowContainer);
                if (presenter != null)
                {
                    return (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
                }
            }

            return null;
        }

        /// <summary>
        ///  获取表格行
        /// </summary>
        /// <param name="dg"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public DataGridRow GetRow(DataGrid dg, int index)
        {
            // A missing container is retried once after a layout pass and scrolling the item into
            // view; the result can still be null, and a failing layout pass returns null at once.
            DataGridRow row = (DataGridRow)dg.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                // may be virtualized, bring into view and try again
                try
                {
                    dg.UpdateLayout();
                }
                catch
                {
                    return null;
                }
                dg.ScrollIntoView(dg.Items[index]);
                row = (DataGridRow)dg.ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }

        /// <summary>
        /// 找到可视化部分
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        private T GetVisualChild<T>(System.Windows.Media.Visual parent) where T : System.Windows.Media.Visual
        {
            // Depth-first search: each child's whole subtree is searched before its next sibling,
            // and the first match ends the search; with no match the result is null.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// 表格事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Header texts are compared literally, so only these four headers get the Enter check,
            // and any other header text skips it.
            if (AMPDataGrid.CurrentCell.Column.Header.ToString() == "线程通道"
                || AMPDataGrid.CurrentCell.Column.Header.ToString() == "线程功率"
                || AMPDataGrid.CurrentCell.Column.Header.ToString() == "线程底噪"
                || AMPDataGrid.CurrentCell.Column.Header.ToString() == "线程倍频"
                )
            {
                if (e.Key == Key.Enter)
                    e.Handled = !DataBase.MainDev.ValidInput((sender as TextBox).Tag.ToString(), e, (sender as TextBox).SelectionStart == 0 || (sender as TextBox).SelectionStart == (sender as TextBox).Text.Length, (sender as TextBox).SelectedText.Length == (sender as TextBox).Text.Length, out _);
            }
        }
        //空值不提交
        private void AMPDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditingElement is TextBox x)
            {
                // Blank or whitespace text cancels the edit, so the cell keeps its previous value
                // instead of committing an empty one.
                if (string.IsNullOrWhiteSpace(x.Text)) e.Cancel = true;
            }
        }
        #endregion

        //匹配状态
        private void btnMatchStatus_Click(object sender, RoutedEventArgs e)
        {
            // Same 1, 2, 3, 1 cycle; MatchStatus changes only when SendMatchStatus succeeds,
            // otherwise the old text is restored.
            var sta = (sender as Button).Content.ToString();
            switch (sta)
            {
                case "1":
                    (sender as Button).Content = "2";
                    break;
                case "2":
                    (sender as Button).Content = "3";
                    break;
                default:
                    (sender as Button).Content = "1";
                    break;
            }
            var newStatus = (sender as Button).Content.ToString().ToByte();
            if (DataBase.MainDev.SendMatchStatus(newStatus))
            {
                DataBase.MainDev.MatchStatus = newStatus;
                FrmWinManager?.ExNotice("SendMatchStatus".ToLang(), SendType.Send);
            }
            else
            {
                (sender as Button).Content = sta;
            }
        }

        //虚电压虚电流
        private void btnVirtual_VI_Click(object sender, RoutedEventArgs e)
        {
            // Same 1, 2, 3, 1 cycle; Virtual_VI changes only when SendVirtual_VI succeeds,
            // otherwise the old text is restored.
            var sta = (sender as Button).Content.ToString();
            switch (sta)
            {
                case "1":
                    (sender as Button).Content = "2";
                    break;
                case "2":
                    (sender as Button).Content = "3";
                    break;
                default:
                    (sender as Button).Content = "1";
                    break;
            }
            var newStatus = (sender as Button).Content.ToString().ToByte();
            if (DataBase.MainDev.SendVirtual_VI(newStatus))
            {
                DataBase.MainDev.Virtual_VI = newStatus;
                FrmWinManager?.ExNotice("Virtual_VI".ToLang(), SendType.Send);
            }
            else
            {
                (sender as Button).Content = sta;
            }
        }

        #region 参数导入导出
        private AMPConfigModel Import()
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "AMP Files|*.amp";
            openFile.InitialDirectory = presetDir;
            // The flag is set before the dialog opens, so it is false even when the user cancels.
            DataBase.UseLocalFauPreset = false; //表示使用导入预设功放模板
            // ShowDialog returns a nullable bool; a cancelled dialog gives false and the method
            // returns null.
            if ((bool)openFile.ShowDialog())
            {
                string inputFileName = openFile.FileName;
                try
                {
                    // The file must hold JSON for AMPConfigModel; a read or parse failure plays
                    // the error sound, shows the message and returns null.
                    string str = File.ReadAllText(inputFileName);
                    return JsonConvert.DeserializeObject<AMPConfigModel>(str);
                }
                catch (Exception ex)
                {
                    DataBase.PlayAudio.Play_audio_internal_prompt(EnumAudioCode.Err);
                    FrmWinManager?.Stop(ex.Message);
                    return null;
                }
            }
            else
            {
                return null;
            }


        }
        private void Export()
        {
            // The default file name is "[AMP]" followed by the device name, e.g. a device named
            // Hall1 gives "[AMP]Hall1.amp".
            var name = $"[AMP]{DataBase.MainDev.Name}";
            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Filter = "AMP Files(*.amp)|*.amp",
                DefaultExt = "amp",
                FileName = name,
                InitialDirectory = presetDir,
            };
            if ((bool)saveFileDialog.ShowDialog())
            {
                string fileName = saveFileDialog.FileName;
                // The file holds the JSON of a newly constructed AMPConfigModel, with whatever
                // values its constructor sets.
                AMPConfigModel aMPConfig = new AMPConfigModel();
                string str = JsonConvert.SerializeObject(aMPConfig);
                File.WriteAllText(fileName, str);
            }
        }

        private void btn_Import_Click(object sender, RoutedEventArgs e)
        {
            var config = Import();
            // The imported notice is shown only when a preset was read; a cancel or failure shows
            // nothing further here.
            if (config is not null)
            {
                FrmWinManager?.ExNotice("AMPConfigImported".ToLang(), SendType.Receive);
            }
        }

        private void btn_Export_Click(object sender, RoutedEventArgs e)
        {
            Export();
        }
        private void SetValue()
        {

        }
        #endregion
    }
}
