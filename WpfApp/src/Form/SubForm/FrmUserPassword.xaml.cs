using System;
using System.Windows;

namespace WpfApp.Form.SubForm
{
    /// <summary>Asks for a locked preset's password; PasswordCallBack gets it (and the dialog), then the dialog closes.</summary>
    public partial class FrmUserPassword : FrmWinBase
    {
        public event Action<string, FrmUserPassword> PasswordCallBack;

        public FrmUserPassword()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            PasswordCallBack?.Invoke(tbPassword.Password, this);
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
