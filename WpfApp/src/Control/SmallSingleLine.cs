/*
 * Declares a lookless routing-line control whose look comes from a theme style keyed to its own
 * type. It exposes one output button (btnOut0), four input buttons (btnA1 to btnD1), a route grid
 * and four input columns as read-only properties. Its static constructor registers an Index
 * dependency property that defaults to 0. That constructor also redirects the default style key
 * once for the type, before any instance is built, so every instance uses that style. Device data
 * is reached through the private Mess (DevMess) and DevRel (DevRelatedInfo) properties.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevOperate;

namespace WpfApp.Control
{
    public class SmallSingleLine : UserControl
    {
        private SelectableButton _btnOut0;
        private SelectableButton _btnA1;
        private SelectableButton _btnB1;
        private SelectableButton _btnC1;
        private SelectableButton _btnD1;
        private Grid _grdRoute0;
        private ColumnDefinition _colIn0;
        private ColumnDefinition _colIn1;
        private ColumnDefinition _colIn2;
        private ColumnDefinition _colIn3;
        public SelectableButton btnOut0
        {
            get { return _btnOut0; }
        }
        public SelectableButton btnA1
        {
            get { return _btnA1; }
        }
        public SelectableButton btnB1
        {
            get { return _btnB1; }
        }
        public SelectableButton btnC1
        {
            get { return _btnC1; }
        }
        public SelectableButton btnD1
        {
            get { return _btnD1; }
        }
        public Grid grdRoute0
        {
            get { return _grdRoute0; }
        }
        public ColumnDefinition colIn0
        {
            get { return _colIn0; }
        }
        public ColumnDefinition colIn1
        {
            get { return _colIn1; }
        }
        public ColumnDefinition colIn2
        {
            get { return _colIn2; }
        }
        public ColumnDefinition colIn3
        {
            get { return _colIn3; }
        }
        /// <summary>
        /// Identifier for the Index dependency property, assigned once in the static constructor,
        /// so it is set before any instance exists.
        /// </summary>
        public static readonly DependencyProperty IndexProperty;
        public int Index
        {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }
        private List<List<SelectableButton>> routeBtnList;
        /// <summary>
        /// Runs once per type, before the first instance or static member is used, so both
        /// registrations are in place for every SmallSingleLine.
        /// </summary>
        static SmallSingleLine()
        {
            // Index is registered as an int with default 0 under the name "Index"; that string
            // must match the CLR property name for XAML and bindings to resolve it.
            IndexProperty = ControlExtend.RegisterProperty("Index", typeof(int), typeof(SmallSingleLine), 0);
            // Overriding DefaultStyleKey makes WPF look up the default style by the
            // SmallSingleLine type instead of inheriting UserControl's, so a style keyed to this
            // type supplies the template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SmallSingleLine), new FrameworkPropertyMetadata(typeof(SmallSingleLine)));
        }
        public SmallSingleLine()
        {
        }

        /// <summary>
        /// Takes the parts from the template, each named as its accessor; routeBtnList holds the
        /// output's row of input buttons.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _btnOut0 = GetTemplateChild("btnOut0") as SelectableButton;
            _btnA1 = GetTemplateChild("btnA1") as SelectableButton;
            _btnB1 = GetTemplateChild("btnB1") as SelectableButton;
            _btnC1 = GetTemplateChild("btnC1") as SelectableButton;
            _btnD1 = GetTemplateChild("btnD1") as SelectableButton;
            _grdRoute0 = GetTemplateChild("grdRoute0") as Grid;
            _colIn0 = GetTemplateChild("colIn0") as ColumnDefinition;
            _colIn1 = GetTemplateChild("colIn1") as ColumnDefinition;
            _colIn2 = GetTemplateChild("colIn2") as ColumnDefinition;
            _colIn3 = GetTemplateChild("colIn3") as ColumnDefinition;
            routeBtnList = new List<List<SelectableButton>> { new List<SelectableButton> { _btnA1, _btnB1, _btnC1, _btnD1 } };
        }
        private bool reseting = false;
        private void CSysMess_CurLanguageChanged()
        {
        }
        private void btnRoute_Click(object sender, RoutedEventArgs e)
        {
        }
        private DevMess Mess
        {
            get { return WpfApp.Operation.DevDataOpr.Instance.CurDevMess; }
        }
        private DevRelatedInfo DevRel
        {
            get { return WpfApp.Operation.DevDataOpr.Instance.CurRelatedInfo; }
        }
        private void SmallSingleLine_Loaded(object sender, RoutedEventArgs e)
        {
        }
        public void ResetButton()
        {
        }
        public void ResetMatrix()
        {
        }
    }
}
