using System;
using System.Windows;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>Asks for a preset's name; ChangeName gives it (ended with DeviceConst.SpectialPreset when the preset is added) and closes the dialog.</summary>
    public partial class FrmPCPresetName : FrmWinBase
    {
        private bool adding;

        public event Action<string> ChangeName;

        /// <summary>owner is the dialog it is opened over.</summary>
        public FrmPCPresetName(FrmWinBase owner)
        {
            InitializeComponent();
            txtName.Focus();
        }

        /// <summary>The name is that of a preset added: its parameters are to be saved under it.</summary>
        public void Add()
        {
            adding = true;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (txtName.Text.Trim().Length > 0)
                ChangeName?.Invoke(txtName.Text.Trim() + (adding ? DeviceConst.SpectialPreset : ""));
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
