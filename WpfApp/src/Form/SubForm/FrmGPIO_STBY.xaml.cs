/*
 * A window whose buttons send the GPIO standby command: btnSTBYOn sends byte 1, and any other
 * button using btnSTBY_Click sends 0.
 */
using DevOperate;
using System.Windows;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// Interaction logic for FrmGPIO_STBY.xaml
    /// </summary>
    public partial class FrmGPIO_STBY : FrmWinBase
    {
        public FrmGPIO_STBY()
        {
            InitializeComponent();
        }
        public FrmGPIO_STBY(string key)
        {
            InitializeComponent();
        }

        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnSTBY_Click(object sender, RoutedEventArgs e)
        {
            // The sender is compared by reference, so only btnSTBYOn counts as on.
            DevRelated.Send(DataFrame.CmdGPIOStandby, new byte[] { (byte)(sender == btnSTBYOn ? 1 : 0) });
        }
    }
}
