using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// Chooses the presets a preset file takes: those of the current device (export: Result is a
    /// DevFactory whose Details hold them), or those of details (import: Result is details, their
    /// choice made in place); in a save, only confirms. IsCover: the presets there are overwritten.
    /// </summary>
    public partial class FrmMask : FrmWinBase
    {
        public DevFactory _fac = new DevFactory();
        public object Result;
        public bool IsCover;
        private readonly List<PresentImportDev> details;

        /// <summary>owner is the dialog it is opened over (none: the main window).</summary>
        public FrmMask(FrmWinBase owner, bool save, List<PresentImportDev> details = null)
        {
            InitializeComponent();
            this.details = details;
            if (details != null)
                _fac.SingleData.AddRange(details);
            else if (!save)
            {
                DevRelatedInfo rel = SystemData.Instance.CurrentDev;
                _fac.SingleData.Add(new PresentCheckedDev
                {
                    DevGuid = rel.DevGuid,
                    DefineGuids = rel.PGDic.Values.Values.Select(id => new PresentDefineAndChecked { Guid = id }).ToList()
                });
            }
            lstPresets.ItemsSource = _fac.SingleData.SelectMany(d => d.DefineGuids).ToList();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            IsCover = cbxCover.IsChecked == true;
            if (details != null)
                Result = details;
            else
            {
                foreach (PresentCheckedDev dev in _fac.SingleData)
                {
                    DevRelatedInfo rel = DataAccess.Instance.GetDevMess(dev.DevGuid).RelatedInfo;
                    _fac.Details.Add(new PresentImportDev { DevGuid = dev.DevGuid, Type = rel.Type, Equipment = rel.Equipment, DefineGuids = dev.DefineGuids.FindAll(d => d.IsChecked) });
                }
                Result = _fac;
            }
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
