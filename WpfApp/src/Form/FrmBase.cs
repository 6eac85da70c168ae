/*
 * Base user control for the device pages: it registers the styling and title dependency properties
 * with their CLR wrappers, and exposes the current device message object and relation info by
 * forwarding each read to ParentForm. On Loaded it finds the host window and subscribes to that
 * window's size and state changes. SetLanguage runs every time the template is applied, and
 * GetText looks up text for the concrete page type. The empty virtual On...Changed methods are
 * hooks that derived pages override to react to device, flash and channel-name changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using WpfApp.Operation;

namespace WpfApp.Form
{
    /// <summary>
    /// 基础界面标记类
    /// </summary>
    public partial class FrmBase : UserControl, ILanguage
    {
        #region DependencyProperties

        /// <summary>
        /// Each registration takes its default from the last argument: transparent MainBrush and
        /// FocusedBrush, empty Title, ShowTitle true, ShowMax and IsMax false, and an orange
        /// LineBrush.
        /// </summary>
        public static readonly DependencyProperty MainBrushProperty = Control.ControlExtend.RegisterProperty(
            "MainBrush",
            typeof(Brush),
            typeof(FrmBase),
            Brushes.Transparent);

        public static readonly DependencyProperty FocusedBrushProperty = Control.ControlExtend.RegisterProperty(
            "FocusedBrush",
            typeof(Brush),
            typeof(FrmBase),
            Brushes.Transparent);

        public static readonly DependencyProperty TitleProperty = Control.ControlExtend.RegisterProperty(
            "Title",
            typeof(string),
            typeof(FrmBase),
            "");
        public static readonly DependencyProperty ShowTitleProperty = Control.ControlExtend.RegisterProperty(
            "ShowTitle",
            typeof(bool),
            typeof(FrmBase),
            true);
        public static readonly DependencyProperty ShowMaxProperty = Control.ControlExtend.RegisterProperty(
            "ShowMax",
            typeof(bool),
            typeof(FrmBase),
            false);

        public static readonly DependencyProperty LineBrushProperty =
            Control.ControlExtend.RegisterProperty(
                "LineBrush",
                typeof(Brush),
                typeof(FrmBase),
                Brushes.Orange);

        public static readonly DependencyProperty IsMaxProperty = Control.ControlExtend.RegisterProperty(
            "IsMax",
            typeof(bool),
            typeof(FrmBase),
            false);


        #endregion

        public Brush MainBrush
        {
            get { return (Brush)GetValue(MainBrushProperty); }
            set { SetValue(MainBrushProperty, value); }
        }

        public Brush FocusedBrush
        {
            get { return (Brush)GetValue(FocusedBrushProperty); }
            set { SetValue(FocusedBrushProperty, value); }
        }
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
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
        public bool IsMax
        {
            get { return (bool)GetValue(IsMaxProperty); }
            set { SetValue(IsMaxProperty, value); }
        }
        public Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }
        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look up a theme style keyed by the FrmBase type
        /// rather than UserControl's. Derived pages inherit this key unless they override it
        /// themselves.
        /// </summary>
        static FrmBase()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FrmBase), new FrameworkPropertyMetadata(typeof(FrmBase)));
        }

        /// <summary>
        /// Forwards to ParentForm on every read, so it always reflects the message object
        /// ParentForm holds at that moment. A null ParentForm throws here.
        /// </summary>
        public DevOperate.DevMess CurMess
        {
            get
            {
                return ParentForm.CurMess;
            }
        }


        /// <summary>
        /// The page's own input channel once it selects one (OnInChannelChanged follows); till then
        /// read from Consts on each access, so a later change to Consts.InChannel shows on the next
        /// read.
        /// </summary>
        public string InChannel
        {
            get
            {
                return inChannel ?? WpfApp.Operation.Consts.InChannel;
            }
            set
            {
                inChannel = value;
                OnInChannelChanged();
            }
        }


        public string OutChannel
        {
            get
            {
                return outChannel ?? WpfApp.Operation.Consts.OutChannel;
            }
            set
            {
                outChannel = value;
                OnOutChannelChanged();
            }
        }

        private string inChannel, outChannel;

        /// <summary>
        /// Same forwarding as CurMess, to ParentForm.CurRelation. Derived pages null-check it
        /// because no relation may be set yet.
        /// </summary>
        public DevOperate.DevRelatedInfo CurDevRel
        {
            get
            {
                return ParentForm.CurRelation;
            }
        }

        public FrmBase()
        {
            this.Loaded += FrmBase_Loaded;
            // The keeper's two events drive every page, on the page's own thread.
            DevDataOpr.Instance.CurDeviceChanged += (guid, rel, mess) => Dispatcher.BeginInvoke(new System.Action(() => OnDeviceChanged(guid, rel, mess)));
            // What a report changed is taken as it is raised: the parser is at the next report by the time the page runs.
            // The parser keeps it and raises it under the device's lock, the one the page puts it back under.
            DevDataOpr.Instance.CurDMChanged += (guid, rel, mess) =>
            {
                System.Collections.Generic.List<dynamic> changed; string chan; ushort data;
                lock (rel) { changed = rel.changed; chan = mess.device_chan; data = mess.device_data; }
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    lock (rel)
                    {
                        rel.changed = changed; mess.device_chan = chan; mess.device_data = data;
                        OnDMChanged(guid, rel, mess);
                    }
                }));
            };
            // and the input strip selected (GainControl's) drives OnInChannelChanged
            Control.GainControl.InChannelChanged += () => Dispatcher.BeginInvoke(new System.Action(OnInChannelChanged));
        }

        /// <summary>The window that shows this page and hands it the current device.</summary>
        public MainWindow ParentForm { get; set; }

        // input pages
        /// <summary>The current device's data, from the keeper of the devices.</summary>
        protected DevOperate.DevMess Mess
        {
            get { return DevDataOpr.Instance.CurDevMess; }
        }

        /// <summary>The keeper of the devices; a page sends text commands through it.</summary>
        protected DevDataOpr device = DevDataOpr.Instance;

        public Window ParentWindow { get; private set; }

        /// <summary>FrmBase's texts come from the language table, grouped by page class.</summary>
        private static readonly MultiLang Common = new MultiLang();

        /// <summary>IsMax follows whether the window is maximized.</summary>
        public void old_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            IsMax = ParentWindow.WindowState == WindowState.Maximized;
        }

        public void ParentWindow_StateChanged(object sender, System.EventArgs e)
        {
            IsMax = ParentWindow.WindowState == WindowState.Maximized;
        }

        /// <summary>
        /// Loaded can be raised more than once for the same control, so the window is looked up
        /// again on each raise.
        /// </summary>
        private void FrmBase_Loaded(object sender, RoutedEventArgs e)
        {
            ParentWindow = Tools.WindowHelpers.FindParentWindow(this);

            if (ParentWindow != null)
            {
                // Each handler is detached before it is attached so that repeated Loaded events
                // never leave duplicate subscriptions on the window.
                ParentWindow.SizeChanged -= old_SizeChanged;
                ParentWindow.SizeChanged += old_SizeChanged;
                ParentWindow.StateChanged -= ParentWindow_StateChanged;
                ParentWindow.StateChanged += ParentWindow_StateChanged;

            }
            // A page shown anew starts from the current device.
            DevOperate.DevRelatedInfo rel = DevDataOpr.Instance.CurRelatedInfo;
            if (rel != null)
                OnDeviceChanged(rel.guid.ToString(), rel, rel.DevMess);
        }

        public virtual void SetLanguage()
        {

        }

        public override void OnApplyTemplate()
        {
            // SetLanguage runs before base.OnApplyTemplate, so an override fills in text each time
            // a template is applied, including on re-templating.
            SetLanguage();
            base.OnApplyTemplate();
        }
        protected virtual void OnOutChannelChanged()
        {

        }
        protected virtual void OnInChannelChanged()
        {

        }

        protected virtual void OnDeviceChanged(string guid, DevOperate.DevRelatedInfo devRel, DevOperate.DevMess mess)
        {

        }
        protected virtual void OnDMChanged(string guid, DevOperate.DevRelatedInfo devRel, DevOperate.DevMess mess)
        {

        }
        /// <summary>
        /// 获取本界面文本
        /// </summary>
        public virtual string GetText(string key)
        {
            // GetType() resolves to the runtime type, so a derived page reads its own text entries
            // rather than FrmBase's.
            return Common.GetClassText(GetType(), key);
        }

        /// <summary>
        /// The grid that holds the page's view (the element its view names grdFrmContent), where a
        /// page puts the panels it keeps out of its view until it is built.
        /// </summary>
        public Grid grdFrmContent
        {
            get { return FindName("grdFrmContent") as Grid; }
        }

        // AGC page
        /// <summary>
        /// Draws line (one of helper.linesDic: helper is the chart that keeps it) from the first to the
        /// second point of param, a curve in chart's levels; the line shows while enable.
        /// </summary>
        public static void ResetSliderInfo(Point[] param, Control.Chart helper, Control.Chart chart, System.Windows.Shapes.Line line, bool enable = true)
        {
            chart.SetLine(line, param[0], param[1]);
            line.Visibility = enable ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
