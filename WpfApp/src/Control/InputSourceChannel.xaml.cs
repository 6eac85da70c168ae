/*
 * A user control around the combo box _comSource, used to pick an input source for one channel.
 * Each selection made through the box is reported as two events in a fixed order,
 * BeforeSelectedChanged then SelectedChanged. selectedInputSource lets code set the selection
 * without raising them. Channel1, Channel2 and their display names are dependency properties the
 * XAML can bind to, and the names are filled from the language table when the control is built.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>
    /// InputSourceChannel.xaml 的交互逻辑
    /// </summary>
    public partial class InputSourceChannel : UserControl
    {
        public event EventHandler SelectedChanged;
        public event EventHandler BeforeSelectedChanged;

        /// <summary>
        /// Backing stores for the four string properties below. Their values live in the dependency
        /// property system, so bindings and styles can set them.
        /// </summary>
        public static readonly DependencyProperty Channel1Property = ControlExtend.RegisterProperty("Channel1", typeof(string), typeof(InputSourceChannel));
        public static readonly DependencyProperty Channel2Property = ControlExtend.RegisterProperty("Channel2", typeof(string), typeof(InputSourceChannel));
        public static readonly DependencyProperty Channel1NameProperty = ControlExtend.RegisterProperty("Channel1Name", typeof(string), typeof(InputSourceChannel));
        public static readonly DependencyProperty Channel2NameProperty = ControlExtend.RegisterProperty("Channel2Name", typeof(string), typeof(InputSourceChannel));

        Dictionary<string, uint> arrMap;
        Dictionary<string, uint> arrMapNoDante;

        /// <summary>
        /// Read-only alias for the combo box named in the XAML.
        /// </summary>
        private ComboBox comSource
        {
            get { return this._comSource; }
        }

        /// <summary>The plug this channel switches its device to ({ kind, number }), for DevDataOpr.eSwtichInput.</summary>
        public string[] plugInfo;

        /// <summary>
        /// The source chosen in the box (null: none). Set by code it raises no SelectedChanged, as
        /// FrmTestSignal.ResetButton sets its buttons.
        /// </summary>
        public object selectedInputSource
        {
            get { return comSource.SelectedItem; }
            set
            {
                comSource.SelectionChanged -= comSource_SelectionChanged;
                comSource.SelectedItem = value;
                comSource.SelectionChanged += comSource_SelectionChanged;
            }
        }

        public InputSourceChannel()
        {
            InitializeComponent();
            // the items' names, from the language table
            Channel1Name = new MultiLang().GetClassText(typeof(InputSourceChannel), "Channel1");
            Channel2Name = new MultiLang().GetClassText(typeof(InputSourceChannel), "Channel2");

            // Focus is taken on Loaded rather than here, because an element cannot take keyboard
            // focus before it is loaded into the visual tree.
            this.Loaded += new RoutedEventHandler(InputSourceChannel_Loaded);
        }

        public string Channel1Name
        {
            get { return (string)this.GetValue(Channel1NameProperty); }
            set { SetValue(Channel1NameProperty, value); }
        }

        public string Channel2Name
        {
            get { return (string)this.GetValue(Channel2NameProperty); }
            set { SetValue(Channel2NameProperty, value); }
        }

        public string Channel1
        {
            get { return (string)this.GetValue(Channel1Property); }
            set { this.SetValue(Channel1Property, value); }
        }

        public string Channel2
        {
            get { return (string)this.GetValue(Channel2Property); }
            set { this.SetValue(Channel2Property, value); }
        }

        #region 方法

        void InputSourceChannel_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooks itself first, so the combo box is focused only on the first load, even if
            // the control is unloaded and loaded again.
            this.Loaded -= InputSourceChannel_Loaded;
            comSource.Focus();
        }

        /// <summary>
        /// Runs only for changes made in the box, since selectedInputSource unhooks it while code
        /// sets the item. BeforeSelectedChanged subscribers always run before SelectedChanged ones.
        /// Both events carry this control as sender and empty EventArgs, and either may have no
        /// subscribers.
        /// </summary>
        private void comSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.BeforeSelectedChanged != null)
                this.BeforeSelectedChanged(this, new EventArgs());

            if (this.SelectedChanged != null)
                this.SelectedChanged(this, new EventArgs());
        }
        #endregion
    }
}
