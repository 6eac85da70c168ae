using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// One input channel of the auto-mix page: its name, and its priority, open limit and mix flag
    /// for the user to edit; the page loads them from the device data and sends them.
    /// </summary>
    public class AutoMixChannel : UserControl
    {
        public static readonly DependencyProperty ChannelNameProperty = ControlExtend.RegisterProperty<string>(DefaultValueProperty: "");
        public static readonly DependencyProperty PriorityProperty = ControlExtend.RegisterProperty<int>(DefaultValueProperty: 0);
        public static readonly DependencyProperty MaxOpenProperty = ControlExtend.RegisterProperty<int>(DefaultValueProperty: 0);
        public static readonly DependencyProperty IsMixProperty = ControlExtend.RegisterProperty<bool>(DefaultValueProperty: false);

        public AutoMixChannel()
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(2) };
            panel.Children.Add(Bind(new TextBlock(), TextBlock.TextProperty, ChannelNameProperty));
            panel.Children.Add(Bind(new TextBox(), TextBox.TextProperty, PriorityProperty));
            panel.Children.Add(Bind(new TextBox(), TextBox.TextProperty, MaxOpenProperty));
            panel.Children.Add(Bind(new CheckBox(), ToggleButton.IsCheckedProperty, IsMixProperty));
            Content = panel;
        }

        /// <summary>The input channel it shows, from 0.</summary>
        public int ChannelIndex { get; set; }

        public string ChannelName
        {
            get { return (string)GetValue(ChannelNameProperty); }
            set { SetValue(ChannelNameProperty, value); }
        }

        public int Priority
        {
            get { return (int)GetValue(PriorityProperty); }
            set { SetValue(PriorityProperty, value); }
        }

        /// <summary>How many inputs may be open at once.</summary>
        public int MaxOpen
        {
            get { return (int)GetValue(MaxOpenProperty); }
            set { SetValue(MaxOpenProperty, value); }
        }

        public bool IsMix
        {
            get { return (bool)GetValue(IsMixProperty); }
            set { SetValue(IsMixProperty, value); }
        }

        /// <summary>Lets the user edit the channel unless a simple user is logged in.</summary>
        public void ResetButton()
        {
            IsEnabled = Global.PWMode != PrivateWordsMode.SimpleUsers;
        }

        private FrameworkElement Bind(FrameworkElement element, DependencyProperty target, DependencyProperty source)
        {
            element.SetBinding(target, new Binding(source.Name) { Source = this, Mode = BindingMode.TwoWay });
            return element;
        }
    }
}
