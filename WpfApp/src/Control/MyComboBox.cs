/*
 * Adds dependency properties to a combo box for drop-down width, a separate displayed value, arrow
 * visibility, open and auto-close flags, and brushes for hover and disabled states. The static
 * constructor registers them all and points the default style key at this type. Each CLR property
 * only reads or writes its registered value. IsPopupClosed is one static flag shared by every
 * instance.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace WpfApp.Control
{
    public class MyComboBox : ComboBox
    {
        /// <summary>
        /// The static readonly fields can only be assigned here or in an initializer. GetValue and
        /// SetValue throw on a null property, so every wrapper below depends on this running first.
        /// </summary>
        static MyComboBox()
        {
            // The trailing argument is the double literal 0.0, so its boxed type matches the
            // double property type; a plain 0 would box as an Int32.
            DropDownWidthProperty =
                ControlExtend.RegisterProperty("DropDownWidth", typeof(double), typeof(MyComboBox), 0.0);
            // Typed object, so any value, not only a string, can be assigned.
            ShowTextProperty = ControlExtend.RegisterProperty("ShowText", typeof(object), typeof(MyComboBox));
            ShowArrowProperty =
                ControlExtend.RegisterProperty("ShowArrow", typeof(Visibility), typeof(MyComboBox), Visibility.Hidden);
            LockShowTextProperty =
                ControlExtend.RegisterProperty("LockShowText", typeof(bool), typeof(MyComboBox), false);
            AutoCloseProperty = ControlExtend.RegisterProperty("AutoClose", typeof(bool), typeof(MyComboBox), true);
            IsOpenProperty = ControlExtend.RegisterProperty("IsOpen", typeof(bool), typeof(MyComboBox), false);
            MouseOverForegroundProperty =
                ControlExtend.RegisterProperty("MouseOverForeground", typeof(Brush), typeof(MyComboBox));
            DisableForegroundProperty =
                ControlExtend.RegisterProperty("DisableForeground", typeof(Brush), typeof(MyComboBox));
            DisableBackgroundProperty =
                ControlExtend.RegisterProperty("DisableBackground", typeof(Brush), typeof(MyComboBox));
            MouseOverBGProperty = ControlExtend.RegisterProperty("MouseOverBG", typeof(Brush), typeof(MyComboBox));

            // Without this override the control would render with the base ComboBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyComboBox),
                new FrameworkPropertyMetadata(typeof(MyComboBox)));
        }

        public Brush MouseOverForeground
        {
            get => (Brush)GetValue(MouseOverForegroundProperty);
            set => SetValue(MouseOverForegroundProperty, value);
        }

        public Brush MouseOverBG
        {
            get => (Brush)GetValue(MouseOverBGProperty);
            set => SetValue(MouseOverBGProperty, value);
        }

        public Brush DisableForeground
        {
            get => (Brush)GetValue(DisableForegroundProperty);
            set => SetValue(DisableForegroundProperty, value);
        }

        public Brush DisableBackground
        {
            get => (Brush)GetValue(DisableBackgroundProperty);
            set => SetValue(DisableBackgroundProperty, value);
        }

        public object ShowText
        {
            get => GetValue(ShowTextProperty);
            set => SetValue(ShowTextProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public Visibility ShowArrow
        {
            get => (Visibility)GetValue(ShowArrowProperty);
            set => SetValue(ShowArrowProperty, value);
        }

        public bool AutoClose
        {
            get => (bool)GetValue(AutoCloseProperty);
            set => SetValue(AutoCloseProperty, value);
        }

        public bool LockShowText
        {
            get => (bool)GetValue(LockShowTextProperty);
            set => SetValue(LockShowTextProperty, value);
        }

        public double DropDownWidth
        {
            get => (double)GetValue(DropDownWidthProperty);
            set => SetValue(DropDownWidthProperty, value);
        }

        /// <summary>
        /// Static, so one value is shared by every MyComboBox in the process rather than kept per
        /// instance; it starts as true.
        /// </summary>
        public static bool IsPopupClosed { get; set; } = true;

        // input page (FrmALInput)
        /// <summary>The position of the selected item.</summary>
        public uint ItemIndex
        {
            get { return (uint)SelectedIndex; }
        }

        /// <summary>Whether the drop-down is open: a selection made now is the user's.</summary>
        public bool IsDrapDown
        {
            get { return IsDropDownOpen; }
        }

        /// <summary>
        /// Read-only access to the _PART_Popup field under the template part name.
        /// </summary>
        private Popup PART_Popup => _PART_Popup;

        /// <summary>
        /// A plain CLR event, not a registered routed event, so handlers attach only on this
        /// control and raising it does not travel through the element tree. The Category attribute
        /// lists it under Behavior in designer property grids.
        /// </summary>
        [Category("Behavior")]
        public event RoutedEventHandler Click;

        private void MyComboBox_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Finds the template's drop-down, so its opening and closing are followed by IsOpen and
        /// IsPopupClosed.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_PART_Popup != null)
            {
                _PART_Popup.Opened -= PART_Popup_Open;
                _PART_Popup.Closed -= PART_Popup_Closed;
            }
            _PART_Popup = GetTemplateChild("PART_Popup") as Popup;
            if (PART_Popup != null)
            {
                PART_Popup.Opened += PART_Popup_Open;
                PART_Popup.Closed += PART_Popup_Closed;
            }
        }

        private void PART_Popup_Closed(object sender, EventArgs e)
        {
            IsPopupClosed = true;
            IsOpen = false;
        }

        /// <summary>
        /// Keep the base call: it drives WPF's own property-change handling, such as style
        /// triggers.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        private void PART_Popup_Open(object sender, EventArgs e)
        {
            IsPopupClosed = false;
            IsOpen = true;
        }

        private Popup _PART_Popup;

        public static readonly DependencyProperty MouseOverBGProperty;
        public static readonly DependencyProperty ShowTextProperty;
        public static readonly DependencyProperty ShowArrowProperty;
        public static readonly DependencyProperty LockShowTextProperty;
        public static readonly DependencyProperty DropDownWidthProperty;
        public static readonly DependencyProperty AutoCloseProperty;

        public static readonly DependencyProperty IsOpenProperty;

        public static readonly DependencyProperty MouseOverForegroundProperty;

        //%%Disable控制
        public static readonly DependencyProperty DisableForegroundProperty;

        public static readonly DependencyProperty DisableBackgroundProperty;

        // GPIO dialog: combo boxes built from database rows
        /// <summary>The name of the table (TableCName) whose rows BindSource holds.</summary>
        public string BindName { get; set; }

        /// <summary>The rows the combo box lists once its dialog binds it; or, for a list built item by item, the row chosen.</summary>
        public object BindSource { get; set; }

        /// <summary>The style of the template's drop-down button.</summary>
        public Style ButtonStyle
        {
            get => (Style)GetValue(ButtonStyleProperty);
            set => SetValue(ButtonStyleProperty, value);
        }

        public static readonly DependencyProperty ButtonStyleProperty =
            ControlExtend.RegisterProperty("ButtonStyle", typeof(Style), typeof(MyComboBox));

        /// <summary>The style of the items: the ItemContainerStyle.</summary>
        public Style ComboBoxItemStyle
        {
            get => ItemContainerStyle;
            set => ItemContainerStyle = value;
        }
    }
}
