/*
 * Builds a templated WPF panel with a title area, a max button and a close button, and takes its
 * look from a style keyed by its own type. Its options are dependency properties that the template
 * can bind to. OnApplyTemplate picks the named parts out of the template and wires the max and
 * close buttons to the PopWindow and CloseWindow events, which the owning code subscribes to.
 * Clicks on any other SelectableButton inside bubble up and are raised again as
 * SelectableButton_Click. The owner fills btnChanList and VisibleList and then calls InitButton to
 * show only the chosen channel buttons, while each resize shows or hides the outline path by
 * height.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using WpfApp.Control;
using System.Windows.Input;

namespace WpfApp.Form
{
    public class MyGrid : UserControl
    {
        /// <summary>
        /// These template parts are null until OnApplyTemplate runs, and they stay null if the
        /// template has no part of that name or type, so every use must check for null first.
        /// </summary>
        private SelectableButton _btnMax;
        private SelectableButton _btnClose;
        private Border _borderTitle;
        private Path _path;
        private Path _pathTitle;
        private Path _pathContent;
        private RowDefinition _rowTitle;
        private RowDefinition _rowRect;

        /// <summary>
        /// XAML and bindings call GetValue and SetValue directly and skip these CLR wrappers, so
        /// any logic added to a getter or setter would not run for bound or styled values.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Brush MouseOverBG
        {
            get { return (Brush)GetValue(MouseOverBGProperty); }
            set { SetValue(MouseOverBGProperty, value); }
        }

        public bool SetMouseOver
        {
            get { return (bool)GetValue(SetMouseOverProperty); }
            set { SetValue(SetMouseOverProperty, value); }
        }

        public bool MouseTrigger
        {
            get { return (bool)GetValue(MouseTriggerProperty); }
            set { SetValue(MouseTriggerProperty, value); }
        }

        public bool BottomEffect
        {
            get { return (bool)GetValue(BottomEffectProperty); }
            set { SetValue(BottomEffectProperty, value); }
        }


        public double TitleHeight
        {
            get { return (double)GetValue(TitleHeightProperty); }
            set { SetValue(TitleHeightProperty, value); }
        }

        public bool ShowTitle
        {
            get { return (bool)GetValue(ShowTitleProperty); }
            set { SetValue(ShowTitleProperty, value); }
        }

        public bool ShowMax
        {
            get { return (bool)GetValue(ShowMaxProperty); }
            set { SetValue(ShowMaxProperty, value); }
        }

        public bool ShowOtherCursor
        {
            get { return (bool)GetValue(ShowOtherCursorProperty); }
            set { SetValue(ShowOtherCursorProperty, value); }
        }

        public Brush TitleBrush
        {
            get { return (Brush)GetValue(TitleBrushProperty); }
            set { SetValue(TitleBrushProperty, value); }
        }

        public bool ShowClose
        {
            get { return (bool)GetValue(ShowCloseProperty); }
            set { SetValue(ShowCloseProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string ShortCut
        {
            get { return (string)GetValue(ShortCutProperty); }
            set { SetValue(ShortCutProperty, value); }
        }

        public string Channel
        {
            get { return (string)GetValue(ChannelProperty); }
            set { SetValue(ChannelProperty, value); }
        }

        public Thickness WindowThickness
        {
            get { return (Thickness)GetValue(WindowThicknessProperty); }
            set { SetValue(WindowThicknessProperty, value); }
        }

        public double LineThickness
        {
            get { return (double)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }

        public double TitleFontSize
        {
            get { return (double)GetValue(TitleFontSizeProperty); }
            set { SetValue(TitleFontSizeProperty, value); }
        }

        public double SmallTitleFontSize
        {
            get { return (double)GetValue(SmallTitleFontSizeProperty); }
            set { SetValue(SmallTitleFontSizeProperty, value); }
        }

        public string DeviceName
        {
            get { return (string)GetValue(DeviceNameProperty); }
            set { SetValue(DeviceNameProperty, value); }
        }

        /// <summary>
        /// Each property is registered once per type, in a static field whose name matches its
        /// wrapper, and the wrappers above read and write only through these fields.
        /// </summary>
        public static readonly DependencyProperty TitleHeightProperty = ControlExtend.RegisterProperty("TitleHeight", typeof(double), typeof(MyGrid), 25d);
        public static readonly DependencyProperty TitleBrushProperty = ControlExtend.RegisterProperty("TitleBrush", typeof(Brush), typeof(MyGrid), Brushes.Transparent);
        public static readonly DependencyProperty TitleFontSizeProperty = ControlExtend.RegisterProperty("TitleFontSize", typeof(double), typeof(MyGrid), 15d);
        public static readonly DependencyProperty TitleProperty = ControlExtend.RegisterProperty("Title", typeof(string), typeof(MyGrid), "");
        public static readonly DependencyProperty SmallTitleFontSizeProperty = ControlExtend.RegisterProperty("SmallTitleFontSize", typeof(double), typeof(MyGrid), 11d);
        public static readonly DependencyProperty ChannelProperty = ControlExtend.RegisterProperty("Channel", typeof(string), typeof(MyGrid), (string)null);
        public static readonly DependencyProperty ShortCutProperty = ControlExtend.RegisterProperty("ShortCut", typeof(string), typeof(MyGrid), (string)null);
        public static readonly DependencyProperty ShowCloseProperty = ControlExtend.RegisterProperty("ShowClose", typeof(bool), typeof(MyGrid), true);
        public static readonly DependencyProperty ShowTitleProperty = ControlExtend.RegisterProperty("ShowTitle", typeof(bool), typeof(MyGrid), true);
        public static readonly DependencyProperty ShowMaxProperty = ControlExtend.RegisterProperty("ShowMax", typeof(bool), typeof(MyGrid), false);
        public static readonly DependencyProperty ShowOtherCursorProperty = ControlExtend.RegisterProperty("ShowOtherCursor", typeof(bool), typeof(MyGrid), true);
        public static readonly DependencyProperty WindowThicknessProperty = ControlExtend.RegisterProperty("WindowThickness", typeof(Thickness), typeof(MyGrid), new Thickness(2));
        public static readonly DependencyProperty LineThicknessProperty = ControlExtend.RegisterProperty("LineThickness", typeof(double), typeof(MyGrid), 2d);
        public static readonly DependencyProperty BottomEffectProperty = ControlExtend.RegisterProperty("BottomEffect", typeof(bool), typeof(MyGrid), true);
        public static readonly DependencyProperty MouseOverBGProperty = ControlExtend.RegisterProperty("MouseOverBG", typeof(Brush), typeof(MyGrid), Brushes.Transparent);
        public static readonly DependencyProperty MouseTriggerProperty = ControlExtend.RegisterProperty("MouseTrigger", typeof(bool), typeof(MyGrid), false);
        public static readonly DependencyProperty SetMouseOverProperty = ControlExtend.RegisterProperty("SetMouseOver", typeof(bool), typeof(MyGrid), false);
        public static readonly DependencyProperty DeviceNameProperty = ControlExtend.RegisterProperty("DeviceName", typeof(string), typeof(MyGrid), "");
        /// <summary>
        /// Unlike the others, CornerRadius is registered without metadata, so its value is the
        /// default of the CornerRadius struct until a style or caller sets it.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(MyGrid));

        /// <summary>
        /// These caches are static, so every MyGrid shares them; they are filled on the first read
        /// of HandCursor or FistCursor.
        /// </summary>
        private static Cursor _handCursor = null;
        private static Cursor _fistCursor = null;
        static MyGrid()
        {
            // This makes WPF look up the style whose key is typeof(MyGrid), and that style's
            // template supplies the named parts that OnApplyTemplate reads.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyGrid), new FrameworkPropertyMetadata(typeof(MyGrid)));
        }

        public MyGrid()
        {
            Loaded += MyGrid_Loaded;
            // The path's visibility is reset on each resize, so it follows the panel's height
            // without anything else calling it.
            SizeChanged += MyGrid_SizeChanged;
            // A click on any SelectableButton in the panel, other than its own max and close
            // buttons, is passed on as SelectableButton_Click with the button as sender.
            AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                // The check compares references with the template's own buttons, so before
                // OnApplyTemplate runs both fields are null and every SelectableButton click is
                // passed on, the max and close buttons included; the event is not marked handled,
                // so it keeps bubbling.
                if (e.OriginalSource is SelectableButton btn && btn != _btnMax && btn != _btnClose)
                    SelectableButton_Click?.Invoke(btn, e);
            }));
        }

        /// <summary>Handler of SelectableButton_Click: the clicked button and the click.</summary>
        public delegate void ButtonEventHandel(object sender, RoutedEventArgs e);

        /// <summary>
        /// Subscribers get the clicked button as sender rather than this panel, so to tell panels
        /// apart they must capture the panel themselves.
        /// </summary>
        public event ButtonEventHandel SelectableButton_Click;

        /// <summary>
        /// Takes the parts from the template, each named as its accessor; the max button pops the
        /// panel out and the close button closes it.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _btnMax = GetTemplateChild("btnMax") as SelectableButton;
            _btnClose = GetTemplateChild("btnClose") as SelectableButton;
            _borderTitle = GetTemplateChild("borderTitle") as Border;
            _path = GetTemplateChild("path") as Path;
            _pathTitle = GetTemplateChild("pathTitle") as Path;
            _pathContent = GetTemplateChild("pathContent") as Path;
            _rowTitle = GetTemplateChild("rowTitle") as RowDefinition;
            _rowRect = GetTemplateChild("rowRect") as RowDefinition;
            // Handlers are attached only to parts that exist; without them a click on that part
            // raises neither PopWindow nor CloseWindow.
            if (_btnMax != null)
                _btnMax.Click += btnMax_Click;
            if (_btnClose != null)
                _btnClose.Click += BtnClose_Click;
        }

        /// <summary>
        /// The panel's texts (Title, DeviceName, ShortCut, Channel) are set by its page in the
        /// page's language; the panel has none of its own to change.
        /// </summary>
        public new void Language()
        {
        }

        /// <summary>
        /// Like the other part accessors, this one returns the field filled by OnApplyTemplate, so
        /// it yields null before the template is applied.
        /// </summary>
        private SelectableButton btnMax
        {
            get { return _btnMax; }
        }

        public SelectableButton btnClose
        {
            get { return _btnClose; }
        }

        private Border borderTitle
        {
            get { return _borderTitle; }
        }

        public Path path
        {
            get { return _path; }
        }

        public Path pathTitle
        {
            get { return _pathTitle; }
        }

        public Path pathContent
        {
            get { return _pathContent; }
        }

        public RowDefinition rowTitle
        {
            get { return _rowTitle; }
        }

        public RowDefinition rowRect
        {
            get { return _rowRect; }
        }

        /// <summary>
        /// This handler is attached to the template's close button in OnApplyTemplate; with no
        /// subscriber to CloseWindow a click does nothing.
        /// </summary>
        public void BtnClose_Click(Object sender, RoutedEventArgs e)
        {
            CloseWindow?.Invoke();
        }
        /// <summary>
        /// These are static, so every MyGrid instance reads and writes the same values.
        /// </summary>
        public static bool IsMouseDown { get; set; }
        public static Point MouseDownPoint { get; set; }
        private void MyGrid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }

        private void MyGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The limit is inclusive: at a height of 35 the path is collapsed and at 36 it is
            // shown. If _path is still null, nothing changes until a later resize.
            if (ActualHeight <= 35)
            {
                if (_path != null)
                    _path.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (_path != null)
                    _path.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The first read stores Cursors.Hand and every later read returns that same stored cursor.
        /// </summary>
        public static Cursor HandCursor
        {
            get
            {
                if (_handCursor == null)
                {
                    _handCursor = Cursors.Hand;
                }
                return _handCursor;
            }
        }

        /// <summary>
        /// Despite its name, this property caches and returns Cursors.SizeAll.
        /// </summary>
        public static Cursor FistCursor
        {
            get
            {
                if (_fistCursor == null)
                {
                    _fistCursor = Cursors.SizeAll;
                }
                return _fistCursor;
            }
        }

        /// <summary>
        /// This handler is attached to the template's max button in OnApplyTemplate and only raises
        /// PopWindow.
        /// </summary>
        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            PopWindow?.Invoke();
        }

        /// <summary>
        /// This raises CloseWindow like BtnClose_Click, but with the signature of a mouse-button
        /// handler instead of a click handler.
        /// </summary>
        private void btnClose_Click(object sender, MouseButtonEventArgs e)
        {
            CloseWindow?.Invoke();
        }    

        /// <summary>
        /// This raises PopWindow like btnMax_Click, but with the signature of a mouse-button
        /// handler.
        /// </summary>
        private void pathMaxClick(object sender, MouseButtonEventArgs e)
        {
            PopWindow?.Invoke();
        }

        private void btnMax_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void btnClose_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// This raises CloseWindow, with the signature of a mouse-button handler.
        /// </summary>
        private void pathMaxClose(object sender, MouseButtonEventArgs e)
        {
            CloseWindow?.Invoke();
        }

        /// <summary>
        /// The event carries no arguments, so a handler that needs the panel must keep its own
        /// reference to it.
        /// </summary>
        public event Action PopWindow;


        private void pathAppClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Like PopWindow, this event carries no arguments, and raising it with no subscriber does
        /// nothing.
        /// </summary>
        public event Action CloseWindow;



        private void pathMouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void pathMouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>The panel's channel buttons, which its page lists here.</summary>
        public List<SelectableButton> btnChanList = new List<SelectableButton>();

        /// <summary>The channel buttons that are shown; the page picks them.</summary>
        public List<SelectableButton> VisibleList = new List<SelectableButton>();

        /// <summary>Shows the channel buttons of VisibleList and hides the others.</summary>
        public void InitButton()
        {
            // Each listed button is shown only if VisibleList holds it; for example, with
            // btnChanList {A, B, C} and VisibleList {B}, B is shown and A and C are collapsed. An
            // empty VisibleList hides every button, and buttons in VisibleList but not in
            // btnChanList are left as they are.
            foreach (SelectableButton btn in btnChanList)
                btn.Visibility = VisibleList.Contains(btn) ? Visibility.Visible : Visibility.Collapsed;
        }

        // test-signal dialog
        /// <summary>The summary line in the panel's title (the template's part of that name).</summary>
        public Label summaryLabel
        {
            // The part is looked up again on each read rather than cached, and the result is null
            // before the template is applied or when the part is missing or is not a Label.
            get { return GetTemplateChild("summaryLabel") as Label; }
        }
    }
}
