using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WpfApp.Operation;
// "device" names both the field below and its type, so device.en_Device reaches the nested enum.
using device = WpfApp.Operation.DevDataOpr;

namespace WpfApp.Form.SubForm
{
    public partial class FrmWinBase : System.Windows.Window, ILanguage
    {
        /// <summary>
        /// Registered in the static constructor with a default of true.
        /// </summary>
        public static readonly DependencyProperty ShowTitleProperty;

        private Button _btnClose;
        private Button btnClose
        {
            get
            {
                return this._btnClose;
            }
        }

        protected DevOperate.DevRelatedInfo DevRelated
        {
            get { return this.device.getDevRelatedInfo(this.device.CurGuid); }
        }

        protected DevOperate.DevMess Mess
        {
            get
            {
                return this.device.getDevMess(this.DevRelated.guid.Value);
            }
        }

        protected WpfApp.Operation.DevDataOpr DeviceHelper
        {
            get
            {
                return this.device;
            }
        }

        public bool ShowTitle
        {
            get { return (bool)GetValue(ShowTitleProperty); }
            set { SetValue(ShowTitleProperty, value); }
        }

        static FrmWinBase()
        {
            ShowTitleProperty = Control.ControlExtend.RegisterProperty("ShowTitle", typeof(bool), typeof(FrmWinBase), true);
            // Makes windows of this type and derived types look up the FrmWinBase style for their
            // template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FrmWinBase), new FrameworkPropertyMetadata(typeof(FrmWinBase)));
        }
        public FrmWinBase() : base()
        {
            this.SizeChanged += new SizeChangedEventHandler(this.Form_SizeChanged);
            // If no btnClose is found, the close button gets no Click handler.
            if ((this._btnClose = Common.MyWpfExtend.GetTemplateChild<Button>(this, "btnClose")) != null)
            {
                this._btnClose.Click += this._btnClose_Click;
            }
            // The flag tells the size handling whether this window is the main window.
            GlobalMouse_UP_FormSize(object.ReferenceEquals(this, Operation.ConfigProperty.MainWindow));

            this.snapWindow_ScreenResolution();

            // These run from the base constructor, before a derived constructor's
            // InitializeComponent. Only the Window and SettingForm types call SetLanguage here.
            if (this is ILanguageMestext)
                (this as ILanguageMestext).SetMestext();

            if (this is ILanguageSet)
            {
                switch ((this as ILanguageSet).GetLanguageType)
                {
                    case ELanguageSetType.Window:
                    case ELanguageSetType.SettingForm:
                        this.SetLanguage();
                        break;
                }
            }
        }
        /// <summary>
        /// This hides Window.ShowDialog rather than overriding it. A call through a Window-typed
        /// reference skips the restore, snap and placement steps.
        /// </summary>
        public new bool? ShowDialog()
        {
            switch (this.WindowState)
            {
                case WindowState.Normal:
                case WindowState.Maximized:
                    break;
                default:
                    // A minimized window is restored before it is shown.
                    this.WindowState = WindowState.Normal;
                    break;
            }
            //屏幕确认
            snapWindow_ScreenResolution();
            this.position();
            if (Common.AnimationExt.IsSwitchAnimation)
            {
                Common.AnimationExt.PageSwitch_Show(this.grdAnimation);
            }
            return base.ShowDialog();
        }
        //窗口随机位置
        private void position()
        {
            // Random placement applies only to manually located windows; other startup locations
            // keep their own position.
            if (this.WindowStartupLocation != WindowStartupLocation.Manual)
                return;
            if (this.WindowState != WindowState.Normal)
                this.WindowState = WindowState.Normal;
            if (this.Owner == null)
                this.Owner = App.Current.MainWindow;
            double screenWidth = SystemParameters.PrimaryScreenWidth;     //将screenWidth，screenHeight定义宽高
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            double formWidth = 0;
            double formHeight = 0;
            DevOperate.DevMess mess = null;
            if (this.Mess != null)
                mess = this.Mess;

            // When ShowOff is 4 the stored size is ignored and the current Width and Height are
            // used.
            if (mess != null && mess.ShowOff == 4)
                mess = null;
            if (mess != null)
            {
                // Stored sizes of 10 or less count as unset.
                formWidth = mess.FormWidth > 10 ? mess.FormWidth : this.Width;
                formHeight = mess.FormHeight > 10 ? mess.FormHeight : this.Height;
            }
            else
            {
                formWidth = this.Width;
                formHeight = this.Height;
            }
            // The upper bound is exclusive, so a 1920-wide screen and an 800-wide form give Left
            // in 0..1119. A form wider than the screen gives Next(0, 0), which returns 0.
            this.Left = new Random().Next(0, Math.Max(0, (int)(screenWidth - formWidth + 0.5)));
            this.Top = new Random().Next(0, Math.Max(0, (int)(screenHeight - formHeight + 0.5)));
        }

        public static int WindowCount { get; set; }

        /// <summary>The keeper of the devices; DevRelated and Mess are its current device.</summary>
        protected device device = DevDataOpr.Instance;

        /// <summary>The template's grid that fades in when the window is shown.</summary>
        protected Grid grdAnimation
        {
            get { return Common.MyWpfExtend.GetTemplateChild<Grid>(this, "grdAnimation"); }
        }

        /// <summary>
        /// Keeps the size the window is loaded with, and gives it the size stored for the device
        /// where one is stored (more than 10, and ShowOff not 4, as in position).
        /// </summary>
        protected void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            DevOperate.DevMess mess = this.Mess;
            if (mess != null && mess.ShowOff != 4)
            {
                if (mess.FormWidth > 10)
                    this.Width = mess.FormWidth;
                if (mess.FormHeight > 10)
                    this.Height = mess.FormHeight;
            }
            oriWidth = this.Width;
            oriHeight = this.Height;
        }

        /// <summary>
        /// Sets what depends on the language. The language is read once, when the program starts,
        /// so setText runs once, now.
        /// </summary>
        protected void AddLang(Action setText)
        {
            setText();
        }

        /// <summary>
        /// Once the mouse is released after the size changed, a window other than the main one keeps
        /// its new size as its own.
        /// </summary>
        private void GlobalMouse_UP_FormSize(bool isMainWindow)
        {
            if (isMainWindow)
                return;
            this.PreviewMouseUp += (s, e) =>
            {
                if (!_init)
                    return;
                oriWidth = this.ActualWidth;
                oriHeight = this.ActualHeight;
                _init = false;
            };
        }

        /// <summary>Keeps the window within the primary screen: no larger, and not past its edges.</summary>
        private void snapWindow_ScreenResolution()
        {
            double screenWidth = SystemParameters.WorkArea.Width;
            double screenHeight = SystemParameters.WorkArea.Height;
            if (this.Width > screenWidth)
                this.Width = screenWidth;
            if (this.Height > screenHeight)
                this.Height = screenHeight;
            if (this.Left + this.Width > screenWidth)
                this.Left = Math.Max(0, screenWidth - this.Width);
            if (this.Top + this.Height > screenHeight)
                this.Top = Math.Max(0, screenHeight - this.Height);
        }

        private bool _init = false;

        private double oriWidth;

        private double oriHeight;
        public virtual void SetLanguage()
        {
        }
        public virtual string GetText(string key)
        {
            // Every key is looked up in the fixed "1.14" group.
            return (new MultiLang()).getByKeyV2("1.14", key);
        }
        private void _btnClose_Click(object s, RoutedEventArgs e)
        {
            base.Close();
        }
        private void _btnMenu_Click(object sender, RoutedEventArgs e)
        {
        }
        private void Set_MouseWheel(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Base window 窗口大小控制
        /// </summary>
        private void Form_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged || e.HeightChanged)
            {
                // Size is stored only for the 交换机 and 分支器 kinds or when IsOutput() holds. The int
                // cast truncates, so 812.6 is stored as 812.
                if (this.DevRelated.explan == device.en_Device.交换机.ToString() ||
                    this.DevRelated.explan == device.en_Device.分支器.ToString() ||
                    this.DevRelated.explan.IsOutput()
                    )//只保存矩阵和设备的大小
                {
                    Mess.FormWidth = (int)e.NewSize.Width;
                    Mess.FormHeight = (int)e.NewSize.Height;
                }
                this._init = true;
            }
        }

        // lock and waiting members of the command dialogs
        /// <summary>The panel lock the dialog works with; a dialog that saves a lock points it at that one.</summary>
        protected DevOperate.ProPresetLockParam LockParam = new DevOperate.ProPresetLockParam();

        protected readonly QMessageBox qMessageBox = new QMessageBox();

        /// <summary>Whether the current device's panel is locked: its operations need the lock's password first.</summary>
        protected bool IsLock
        {
            get { return this.Mess != null && this.Mess.LockStatus; }
        }

        /// <summary>
        /// Asks for the panel lock's password (the prompt's title says what for: qMessageBox.LockMsg) and
        /// lets the device check it (FrmSaveUnLock); true once the device accepts it.
        /// </summary>
        protected bool LockVerify()
        {
            FrmSaveUnLock unlock = new FrmSaveUnLock(LockParam, 4) { Owner = this, Title = qMessageBox.LockMsg };
            return unlock.ShowDialog() == true;
        }

        /// <summary>Hides the lock frame: the loading cursor the program shows while a dialog waits.</summary>
        protected void LockFrmHidden()
        {
            Advertise.ShowAdvertise.HideLoadingSaving();
        }

        /// <summary>Shows (updating) or stops the window's progress cursor while a change is written.</summary>
        protected void UpdatingBar(bool updating = false)
        {
            this.Cursor = updating ? System.Windows.Input.Cursors.Wait : null;
        }

        protected string GetLangByKey(string key)
        {
            return GetText(key);
        }
    }
}
