using System.Linq;
using System.Windows;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// Imports the presets of a package (fac.Details, each device's PresentImportDefines) chosen in
    /// it, once the password given opens those of them that are locked (DevPresentParam.Opens).
    /// </summary>
    public partial class FrmRePasswordLogin : FrmWinBase
    {
        private readonly DevFactory fac;

        /// <summary>owner is the dialog it is opened over.</summary>
        public FrmRePasswordLogin(DevFactory fac, FrmWinBase owner)
        {
            InitializeComponent();
            this.fac = fac;
            lstPresets.ItemsSource = fac.Details.SelectMany(d => d.PresentImportDefines).ToList();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            foreach (PresentImportDev imp in fac.Details)
            {
                DevPresentParam presets = DataAccess.Instance.GetDevMess(imp.DevGuid).PresentMess;
                if (imp.PresentImportDefines.Any(d => d.IsChecked && !presets.Opens(int.Parse(d.Guid) - 1, tbPassword.Password)))
                {
                    WarningBox.FormShow(Res.TipsRes.Instance.CurrentRes.PasswordError);
                    return;
                }
                imp.DefineGuids = imp.PresentImportDefines.Where(d => d.IsChecked).Select(d => new PresentDefineAndChecked { Guid = d.Guid }).ToList();
            }
            foreach (string equipment in fac.Details.Select(d => d.Equipment).Distinct())
                CTcpPacket.NormalSend(equipment, fac.Details);
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
