/*
 * Shows the current device's ID information for editing: its name, its factory name and, for ANC
 * devices only, its group. Loaded reads these asynchronously from DevRelated. The update button
 * writes them back twice, once through the tuple overload and once keyed by DevRelated.MachineMac.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WpfApp.Control;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmDeviceName.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDeviceName : FrmWinBase
    {
        /// <summary>
        /// Read from the app settings, falling back to F6 when the ShortKeyDevName key is absent.
        /// </summary>
        public static string ShortKey = ConfigurationManager.AppSettings["ShortKeyDevName"] ?? "F6";
        private bool isCtrl = false;
        private bool isAlt = false;
        private bool isShift = false;

        public FrmDeviceName(DevRelatedInfo rel)
        {
            InitializeComponent();
        }

        private async void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Every field stays hidden until the device read below completes, so no half-filled
            // form is shown; a device that does not answer leaves them hidden.
            lblDeviceName.Visibility = Visibility.Collapsed;
            lblDeviceGroup.Visibility = Visibility.Collapsed;
            lblFactoryName.Visibility = Visibility.Collapsed;
            txtDeviceName.Visibility = Visibility.Collapsed;
            txtDeviceGroup.Visibility = Visibility.Collapsed;
            txtFactoryName.Visibility = Visibility.Collapsed;
            var info = await DevRelated.DevReadIDInfo(DevRelated.MyDevice.FactoryType);
            if (info == null)
                return;
            txtDeviceName.Text = StringData.TransName(info.Value.DeviceName);
            txtFactoryName.Text = info.Value.FactoryName.TransFacName("zh");
            // Tag keeps the factory name exactly as read, so the update writes that value back
            // instead of converting the displayed text.
            txtFactoryName.Tag = info.Value.FactoryName;
            lblDeviceName.Visibility = Visibility.Visible;
            txtDeviceName.Visibility = Visibility.Visible;
            // The group row appears only for ANC devices; the label follows the text box's
            // visibility.
            txtDeviceGroup.Visibility = DevRelated.MyDevice.FactoryType == DevType.ANC ? Visibility.Visible : Visibility.Collapsed;
            lblDeviceGroup.Visibility = txtDeviceGroup.Visibility;
            lblFactoryName.Visibility = Visibility.Visible;
            txtFactoryName.Visibility = Visibility.Visible;
            if(txtDeviceGroup.Visibility == Visibility.Visible)
            {
                var group = await DevRelated.DevGetDeviceGroup();
                // A group key of 255 shows an empty group; a smaller key looks up that group's
                // name in the returned list, with ?? covering a null name, and converts it for the
                // current factory type.
                if (group.Key == 255)
                    txtDeviceGroup.Text = "";
                else if(group.Key < 255)
                    txtDeviceGroup.Text = (group.Value.FirstOrDefault(x => x.GroupId == group.Key).GroupName ?? "").TransAppDevInfoGroup((int)DevRelated.MyDevice.FactoryType);
            }
        }

        private void btnUpdateName_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written before the device's ID information was read (Tag is null until
            // then). The factory name written is Tag when it is not empty, otherwise the displayed
            // text converted with TransFacName("en"); the group text is mapped back with
            // GetSpecifiedGroupNameByAppName.
            if (txtFactoryName.Tag == null)
                return;
            DevRelated.DevWriteIDInfo(Tuple.Create(txtDeviceName.Text.TransType(), txtFactoryName.Tag.ToString().IsNullOrEmpty() ?
                txtFactoryName.Text.TransFacName("en") : txtFactoryName.Tag.ToString(), txtDeviceGroup.Text.GetSpecifiedGroupNameByAppName((int)DevRelated.MyDevice.FactoryType)));
            DevRelated.DevWriteIDInfo(DevRelated.MachineMac, txtDeviceName.Text.TransType(), txtFactoryName.Tag.ToString().IsNullOrEmpty() ?
                txtFactoryName.Text.TransFacName("en") : txtFactoryName.Tag.ToString(), txtDeviceGroup.Text.GetSpecifiedGroupNameByAppName((int)DevRelated.MyDevice.FactoryType));
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            frm.Close();
        }


        private void frm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
