/*
 * A SelectableButton with extra appearance settings and two mouse events. The brushes, colors,
 * Path and ChannelType are dependency properties that the default style, chosen through the static
 * constructor, can bind to. None of them is read by code here. Each mouse press or release runs
 * the inherited handling first and then raises BtnMouseDown or BtnMouseUp on the button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Windows.Media;
using System.Xml.Serialization;

namespace WpfApp.Control
{
    public class MenuImgButton : SelectableButton
    {
        /// <summary>
        /// Both brushes default to Transparent.
        /// </summary>
        public static readonly DependencyProperty BGColorProperty = ControlExtend.RegisterProperty("BGColor", typeof(Brush), typeof(MenuImgButton), Brushes.Transparent);
        public static readonly DependencyProperty FontBGColorProperty = ControlExtend.RegisterProperty("FontBGColor", typeof(Brush), typeof(MenuImgButton), Brushes.Transparent);
        /// <summary>
        /// The three colors default to ARGB (0,0,0,0), black with zero alpha, so they are invisible
        /// until set.
        /// </summary>
        public static readonly DependencyProperty ShadowColorProperty = ControlExtend.RegisterProperty("ShadowColor", typeof(Color), typeof(MenuImgButton), Color.FromArgb(0, 0, 0, 0));
        public static readonly DependencyProperty SelectedShadowColorProperty = ControlExtend.RegisterProperty("SelectedShadowColor", typeof(Color), typeof(MenuImgButton), Color.FromArgb(0, 0, 0, 0));
        public static readonly DependencyProperty SelectedBordorColorProperty = ControlExtend.RegisterProperty("SelectedBordorColor", typeof(Color), typeof(MenuImgButton), Color.FromArgb(0, 0, 0, 0));

        /// <summary>
        /// Registered as object with no default passed, so it holds whatever value XAML or code
        /// assigns.
        /// </summary>
        public static readonly DependencyProperty PathProperty = ControlExtend.RegisterProperty("Path", typeof(object), typeof(MenuImgButton));
        /// <summary>
        /// These wrappers add and remove handlers on the routed events, so XAML attributes and +=
        /// in code both subscribe.
        /// </summary>
        public event RoutedEventHandler BtnMouseDown
        {
            add { AddHandler(BtnMouseDownEvent, value); }
            remove { RemoveHandler(BtnMouseDownEvent, value); }
        }
        public event RoutedEventHandler BtnMouseUp
        {
            add { AddHandler(BtnMouseUpEvent, value); }
            remove { RemoveHandler(BtnMouseUpEvent, value); }
        }
        public Brush BGColor
        {
            get
            {
                return (Brush)this.GetValue(BGColorProperty);
            }
            set
            {
                SetValue(BGColorProperty, value);
            }
        }

        public Brush FontBGColor
        {
            get
            {
                return (Brush)this.GetValue(FontBGColorProperty);
            }
            set
            {
                SetValue(FontBGColorProperty, value);
            }
        }

        public Color ShadowColor
        {
            get
            {
                return (Color)this.GetValue(ShadowColorProperty);
            }
            set
            {
                SetValue(ShadowColorProperty, value);
            }
        }

        public Color SelectedBordorColor
        {
            get { return (Color)this.GetValue(SelectedBordorColorProperty); }
            set { SetValue(SelectedBordorColorProperty, value); }
        }

        public Color SelectedShadowColor
        {
            get { return (Color)this.GetValue(SelectedShadowColorProperty); }
            set { SetValue(SelectedShadowColorProperty, value); }
        }


        public object Path
        {
            get
            {
                return this.GetValue(PathProperty);
            }
            set
            {
                SetValue(PathProperty, value);
            }
        }

        /// <summary>
        /// Direct routing runs handlers only on this button, not on its parents, so a container has
        /// to subscribe on each button itself.
        /// </summary>
        public static readonly RoutedEvent BtnMouseDownEvent = EventManager.RegisterRoutedEvent(
            "BtnMouseDown", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MenuImgButton));

        public static readonly RoutedEvent BtnMouseUpEvent = EventManager.RegisterRoutedEvent(
            "BtnMouseUp", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MenuImgButton));


        /// <summary>
        /// ChannelType defaults to the empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty("ChannelType", typeof(string), typeof(MenuImgButton), "");

        public string ChannelType
        {
            get
            {
                return (string)this.GetValue(ChannelTypeProperty);
            }
            set
            {
                SetValue(ChannelTypeProperty, value);
            }
        }
        /// <summary>
        /// Overriding the default style key makes WPF look up the theme style keyed by
        /// MenuImgButton instead of the base class's style.
        /// </summary>
        static MenuImgButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MenuImgButton), new FrameworkPropertyMetadata(typeof(MenuImgButton)));
        }

        public MenuImgButton()
        {
        }

        private void MenuImgButton_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// These overrides forward to the base class, so the inherited mouse and click handling
        /// still runs; a press and a release also raise BtnMouseDown and BtnMouseUp.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
        }

        protected override void OnClick()
        {
            base.OnClick();

        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Raised after the base call, so the button's own handling has already run when
            // subscribers see the event; the event's source is this button.
            RaiseEvent(new RoutedEventArgs(BtnMouseDownEvent, this));
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            RaiseEvent(new RoutedEventArgs(BtnMouseUpEvent, this));
        }
    }
}
