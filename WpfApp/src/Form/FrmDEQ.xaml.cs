using DevOperate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmDEQ.xaml 的交互逻辑
    /// </summary>
    public class FrmDEQ : FrmBase, System.Windows.Markup.IComponentConnector
    {
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty(
        "ChannelType", typeof(string), typeof(FrmDEQ), "Input"
        );
        public static readonly DependencyProperty ChannelProperty = ControlExtend.RegisterProperty(
        "Channel", typeof(string), typeof(FrmDEQ), ""
        );
        #region attribute
        private MyBothScrollViewer _msvBtn;
        private Grid _grdDEQ;
        private DEQControl _deq1;
        private DEQControl _deq2;
        private DEQControl _deq3;
        private MyGrid _myGrid;
        private SelectableButton _btnChan0;
        private SelectableButton _btnChan1;
        private SelectableButton _btnChan2;
        private SelectableButton _btnChan3;
        private Dictionary<string, SelectableButton> btnChanList = new Dictionary<string, SelectableButton>();
        private bool isClearSelect = true;
        private bool _contentLoaded;
        #endregion

        #region constructor
        public FrmDEQ()
        {
            this.InitializeComponent();
            foreach (SelectableButton btn in new[] { btnChan0, btnChan1, btnChan2, btnChan3 }) btnChanList[btn.Name] = btn;
            this.grdFrmContent.Children.Add(myGrid);
            this.IsVisibleChanged += FrmDEQ_IsVisibleChanged;
        }

        private async void FrmDEQ_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!this.IsVisible)
                return;
            // shown: the bands of its channels (each button's Tag) are read one after the other, and the channel's shown once they are in
            foreach (SelectableButton btn in this.btnChanList.Values)
                await this.CurMess.ReadDEQBands((string)btn.Tag);
            this.ChannelChange();
        }
        #endregion

        #region public property
        public override void SetLanguage()
        {
            this.myGrid.Language();
        }
        private MyBothScrollViewer msvBtn => this._msvBtn;
        private Grid grdDEQ => this._grdDEQ;
        private DEQControl deq1 => this._deq1;
        private DEQControl deq2 => this._deq2;
        private DEQControl deq3 => this._deq3;
        private MyGrid myGrid => this._myGrid;
        private SelectableButton btnChan0 => this._btnChan0;
        private SelectableButton btnChan1 => this._btnChan1;
        private SelectableButton btnChan2 => this._btnChan2;
        private SelectableButton btnChan3 => this._btnChan3;
        public string Channel
        {
            get
            {
                return this.GetValue(ChannelProperty) as string;
            }
            set
            {
                this.SetValue(ChannelProperty, value);
            }
        }
        public string ChannelType
        {
            get
            {
                return this.GetValue(ChannelTypeProperty) as string;
            }
            set
            {
                this.SetValue(ChannelTypeProperty, value);
            }
        }
        #endregion

        #region function
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            this.myGrid.btnChanList.ForEach(p =>
            {
                p.Visibility = Visibility.Collapsed;
            });
            var btn = this.myGrid.btnChanList.Where(p => p.Name == (this.ChannelType + "_" + this.Channel).Trim()).FirstOrDefault();
            if (btn != null)
                btn.Visibility = Visibility.Visible;
            var count = 0;
            var notListed = this.myGrid.VisibleList.Where(p =>
            {
                count++;
                if (btn != null && p.Name == btn.Name)
                    return true;
                return false;
            }).Count() == 0;
            if (notListed)
            {
                this.myGrid.VisibleList.Clear();
                this.myGrid.VisibleList.AddRange(this.myGrid.btnChanList.Where(p => p.Visibility == Visibility.Visible).Take(3));
            }
            this.myGrid.InitButton();
        }
        protected override void OnInChannelChanged()
        {
        }

        protected override void OnOutChannelChanged()
        {
        }
        public void ChannelChange()
        {
            this.deq1.InputChan = this.InChannel;
            this.deq2.InputChan = this.InChannel;
            this.deq3.InputChan = this.InChannel;
            this.deq1.OutputChan = this.OutChannel;
            this.deq2.OutputChan = this.OutChannel;
            this.deq3.OutputChan = this.OutChannel;
        }
        #endregion

        #region event
        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is SelectableButton btnChannel)) return;
            btnChannel.IsSelected = !btnChannel.IsSelected;
            this.deq1.OnlySelected = btnChannel;
            this.deq2.OnlySelected = btnChannel;
            this.deq3.OnlySelected = btnChannel;
            var channelName = btnChannel.Name;
            if (!this.btnChanList.Keys.Contains(channelName)) return;
            this.btnChanList.Values.ToList().ForEach(p => p.IsSelected = false);
            this.btnChanList[channelName].IsSelected = true;
            this.ChannelType = channelName.Split('_')[0];
            // the clicked channel's parameter path (its Tag) is the page's input or output channel
            if (this.ChannelType == "Output")
                this.OutChannel = (string)btnChannel.Tag;
            else
                this.InChannel = (string)btnChannel.Tag;
            this.ChannelChange();
        }

        private void SelectableButton_IsSelectedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (!isClearSelect) return;
            var channelName = (sender as SelectableButton).Name;
            if (!this.btnChanList.Keys.Contains(channelName)) return;
            this.btnChanList.Values.Where(p => p.Name != channelName).ToList().ForEach(p => p.IsSelected = false);
            this.ChannelType = channelName.Split('_')[0];
        }
        #endregion
        private void ResetButton(DevMess mess)
        {
            if (!(mess is FlagsPara res)) return;
            this.Dispatcher.Invoke(() =>
            {
                switch (res.PropertyName)
                {
                    case "Channel1":
                        this.btnChan0.IsSelected = false;
                        break;
                    case "Channel2":
                        this.btnChan1.IsSelected = false;
                        break;
                    case "Channel3":
                        this.btnChan2.IsSelected = false;
                        break;
                    case "Channel4":
                        this.btnChan3.IsSelected = false;
                        break;
                    default:
                        break;
                }
            });
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/WpfApp;component/src/form/frmdeq.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 2:
                    this._msvBtn = ((WpfApp.Control.MyBothScrollViewer)(target));
                    return;
                case 3:
                    this._grdDEQ = ((System.Windows.Controls.Grid)(target));
                    return;
                case 4:
                    this._deq1 = ((WpfApp.Control.DEQControl)(target));
                    return;
                case 5:
                    this._deq2 = ((WpfApp.Control.DEQControl)(target));
                    return;
                case 6:
                    this._deq3 = ((WpfApp.Control.DEQControl)(target));
                    return;
                case 7:
                    this._myGrid = ((MyGrid)(target));
                    this._myGrid.SelectableButton_Click += new MyGrid.ButtonEventHandel(this.SelectableButton_Click);
                    return;
                case 8:
                    this._btnChan0 = ((WpfApp.Control.SelectableButton)(target));
                    return;
                case 9:
                    this._btnChan1 = ((WpfApp.Control.SelectableButton)(target));
                    return;
                case 10:
                    this._btnChan2 = ((WpfApp.Control.SelectableButton)(target));
                    return;
                case 11:
                    this._btnChan3 = ((WpfApp.Control.SelectableButton)(target));
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
        }
    }
}
