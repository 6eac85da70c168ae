/*
 * Shows a column-picker dialog that keeps a reference to the caller's visibility dictionary and
 * closes with DialogResult true on OK or false on Cancel. AddColumns starts CheckBoxMap as an
 * empty map. The select-all box sets IsChecked on every checkbox held in CheckBoxMap.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmColumns.xaml 的互動邏輯
    /// </summary>
    public partial class FrmColumns : FrmWinBase
    {
        /// <summary>
        /// Holds the same dictionary instance the caller passed in, so the caller reads any change
        /// through its own reference after the dialog closes.
        /// </summary>
        public Dictionary<int, bool> ColumnsVisible;

        /// <summary>
        /// Maps a column index to the checkbox that stands for it.
        /// </summary>
        Dictionary<int, CheckBox> CheckBoxMap;

        public FrmColumns(Dictionary<int, string> collist, Dictionary<int, bool> visible)
        {
            InitializeComponent();

            ColumnsVisible = visible;

            AddColumns(collist, visible);
        }

        private void AddColumns(Dictionary<int, string> collist, Dictionary<int, bool> visible)
        {
            CheckBoxMap = new Dictionary<int, CheckBox>();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<int, CheckBox> visibleBoxes = new Dictionary<int, CheckBox>();

            // Only checkboxes whose Visibility is Visible are taken, and their checked states written
            // into ColumnsVisible; collapsed or hidden ones are left out.
            foreach (var cb in CheckBoxMap.Where(a => a.Value.Visibility == Visibility.Visible))
            {
                visibleBoxes.Add(cb.Key, cb.Value);
                ColumnsVisible[cb.Key] = cb.Value.IsChecked == true;
            }


            Grid grd = new Grid();
            for (int i = 0; i < visibleBoxes.Count; ++i)
            {
                for (int j = 0; j < visibleBoxes.Count; ++j)
                {
                    grd.Children.Add(visibleBoxes.ElementAt(i).Value);
                }
            }

            // When the window was opened with ShowDialog, setting DialogResult closes it and
            // returns this value to the caller.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Forwards to the base handler so the shared load behaviour of FrmWinBase still runs.
            base.FrmWinBase_Loaded(sender, e);
        }

        private void cbxAll_Checked(object sender, RoutedEventArgs e)
        {
            // The same handler sets all boxes on or off from the state of cbxAll; ToList copies
            // the entries so ForEach can run over them.
            if ((bool)cbxAll.IsChecked)
                CheckBoxMap.ToList().ForEach(c => c.Value.IsChecked = true);
            else
                CheckBoxMap.ToList().ForEach(c => c.Value.IsChecked = false);
        }
    }
}
