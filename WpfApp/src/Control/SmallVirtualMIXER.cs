/*
 * Declares a lookless mixer-view control, styled by a theme style keyed to its own type. It
 * exposes a mode button, two sign text blocks, two route grids and one input column as read-only
 * properties. Its static constructor registers an Index dependency property that defaults to 0 and
 * sets the default style key once for the type. DeviceChanged takes a device guid, a DataRow and a
 * DevMess together in one call.
 */
using DevOperate;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    public class SmallVirtualMIXER : UserControl
    {
        private SelectableButton _btnMode;
        private TextBlock _txtSign0;
        private TextBlock _txtSign1;
        private Grid _grdRoute0;
        private Grid _grdRoute1;
        private ColumnDefinition _colIn0;
        public SelectableButton btnMode
        {
            get { return _btnMode; }
        }
        public TextBlock txtSign0
        {
            get { return _txtSign0; }
        }
        public TextBlock txtSign1
        {
            get { return _txtSign1; }
        }
        public Grid grdRoute0
        {
            get { return _grdRoute0; }
        }
        public Grid grdRoute1
        {
            get { return _grdRoute1; }
        }
        public ColumnDefinition colIn0
        {
            get { return _colIn0; }
        }
        public static readonly DependencyProperty IndexProperty;
        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }
        static SmallVirtualMIXER()
        {
            // Registered once per type with default 0; the "Index" name must match the CLR
            // property for XAML and bindings to find it.
            IndexProperty = ControlExtend.RegisterProperty("Index", typeof(int), typeof(SmallVirtualMIXER), 0);
            // Points the default style lookup at SmallVirtualMIXER, so the control takes the style
            // keyed to this type instead of UserControl's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SmallVirtualMIXER), new FrameworkPropertyMetadata(typeof(SmallVirtualMIXER)));
        }
        public SmallVirtualMIXER()
        {
        }

        /// <summary>Takes the parts from the template, each named as its accessor.</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _btnMode = GetTemplateChild("btnMode") as SelectableButton;
            _txtSign0 = GetTemplateChild("txtSign0") as TextBlock;
            _txtSign1 = GetTemplateChild("txtSign1") as TextBlock;
            _grdRoute0 = GetTemplateChild("grdRoute0") as Grid;
            _grdRoute1 = GetTemplateChild("grdRoute1") as Grid;
            _colIn0 = GetTemplateChild("colIn0") as ColumnDefinition;
        }
        private bool reseting = false;
        private void CSysMess_CurLanguageChanged()
        {
        }
        /// <summary>
        /// Internal, so only code in this assembly can call it; the guid, the row and the DevMess
        /// arrive in the same call.
        /// </summary>
        internal void DeviceChanged(string guid, DataRow dr, DevMess dm)
        {
        }
        private DevMess Mess
        {
            get { return WpfApp.Operation.DevDataOpr.Instance.CurDevMess; }
        }
        private void SmallVirtualMIXER_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
