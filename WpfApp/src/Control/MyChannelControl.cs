/*
 * Channel strip control whose look comes from a default style keyed on its own type. It exposes
 * the slider, gain area, channel label, and phase and mute buttons as read-only properties, plus
 * IsSelected and MainBrush dependency properties for the template to bind. Mute and phase clicks
 * are raised as events carrying the control itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Form;
using System.Windows.Controls.Primitives;
using DevOperate;
using System.Collections.Generic;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>
    /// 主机图形界面中的通道控件
    /// </summary>
    public class MyChannelControl : UserControl
    {
        NewStyleSlider _slider;
        MyGrid _borderGain;
        TextBlock _txtChannel;
        SelectableButton _btnPhase;
        SelectableButton _btnMute;

        public MyChannelControl()
        {
        }  

        /// <summary>
        /// Takes the parts from the template, each named as its accessor, and follows their clicks
        /// and slider moves.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _slider = GetTemplateChild("slider") as NewStyleSlider;
            _borderGain = GetTemplateChild("borderGain") as MyGrid;
            _txtChannel = GetTemplateChild("txtChannel") as TextBlock;
            _btnPhase = GetTemplateChild("btnPhase") as SelectableButton;
            _btnMute = GetTemplateChild("btnMute") as SelectableButton;
            if (_slider != null)
            {
                _slider.SliderValueChanged += slMainGain_SliderValueChanged;
                // a move made with the mouse (a drag, a +/- press) comes only as ThumbPositionChanged
                _slider.ThumbPositionChanged += slMainGain_SliderValueChanged;
            }
            if (_btnPhase != null)
                _btnPhase.Click += btnPhase_Click;
            if (_btnMute != null)
                _btnMute.Click += btnMute_Click;
        }

        public NewStyleSlider slider => _slider;
        public MyGrid borderGain => _borderGain;

        public TextBlock txtChannel => _txtChannel;

        public SelectableButton btnPhase => _btnPhase;

        public SelectableButton btnMute => _btnMute;

        /// <summary>
        /// True while this control or any element inside it holds mouse capture, for example during
        /// a slider drag.
        /// </summary>
        public bool IsEditing
        {
            get { return IsMouseCaptureWithin; }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }


        public Brush MainBrush
        {
            get { return (Brush)GetValue(MainBrushProperty); }
            set { SetValue(MainBrushProperty, value); }
        }

        static MyChannelControl()
        {
            // Registered through ControlExtend with defaults of false and a transparent brush. The
            // fields are declared at the bottom of the class and assigned only here.
            IsSelectedProperty = ControlExtend.RegisterProperty("IsSelected", typeof(bool), typeof(MyChannelControl), false);
            MainBrushProperty = ControlExtend.RegisterProperty(nameof(MainBrush), typeof(Brush), typeof(MyChannelControl), Brushes.Transparent);
            // Makes WPF look up the default template by this type instead of UserControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyChannelControl), new FrameworkPropertyMetadata(typeof(MyChannelControl)));
        }

        public string Channel
        {
            get; set;
        }

        public string ChannelType { get; set; }

        double oldMainval = 0;
        public DevRelatedInfo DevRel => WpfApp.Operation.DevDataOpr.Instance.CurRelatedInfo;

        public DevMess CurMess => WpfApp.Operation.DevDataOpr.Instance.CurDevMess;

        private void CSysMess_CurLanguageChanged()
        {
        }
        /// <summary>
        /// 将参数复位
        /// </summary>
        /// <returns></returns>
        public bool Reset()
        {
            //只能改变自己的对象，不会受到其他影响
            return true;
        }

        /// <summary>
        /// 将按钮复位
        /// </summary>
        public void ResetButton()
        {
            //只能改变自己的对象，不会受到其他影响
        }
        /// <summary>
        /// 事件处理函数，包含主增益控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void slMainGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            //这里不能再触发委托，不然主界面会听到之后发第二次命令到硬件
            // so a value already passed on is not passed on again
            if (e.NewValue == oldMainval)
                return;
            oldMainval = e.NewValue;
            SliderValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Each event passes the sending control, so one handler can serve every channel strip and
        /// read its Channel or ChannelType to tell them apart.
        /// </summary>
        public event Action<MyChannelControl> MuteClick;
        public event Action<MyChannelControl> PhaseClick;
        public event Action<MyChannelControl, RoutedPropertyChangedEventArgs<double>> SliderValueChanged;
        /// <summary>
        /// The null-conditional call means clicks are simply ignored when no one has subscribed.
        /// </summary>
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            MuteClick?.Invoke(this);
        }
        private void btnPhase_Click(object sender, RoutedEventArgs e)
        {
            PhaseClick?.Invoke(this);
        }

        private void MyChannelControl_MouseEnter(object sender, MouseEventArgs e)
        {

        }
        private void MyChannelControl_MouseLeave(object sender, MouseEventArgs e)
        {
           
        }
        bool TryApplyUpdate(Param d)
        {
            return true;
        }
        
        public static readonly DependencyProperty IsSelectedProperty;
        public static readonly DependencyProperty MainBrushProperty;

        // output pages
        /// <summary>The device's name for the channel, which the page's commands go by.</summary>
        public string ChannelName { get; set; }

        /// <summary>Whether the channel is one of several the device carries on one (DevPattern.Mul).</summary>
        public bool IsMul { get; set; }

        /// <summary>The title over the strip.</summary>
        public string MyTitle
        {
            get { return _txtChannel == null ? null : _txtChannel.Text; }
            set
            {
                if (_txtChannel != null)
                    _txtChannel.Text = value;
            }
        }

        public bool MuteSelect
        {
            get { return _btnMute != null && _btnMute.IsSelected; }
            set
            {
                if (_btnMute != null)
                    _btnMute.IsSelected = value;
            }
        }

        public bool PhaseSelect
        {
            get { return _btnPhase != null && _btnPhase.IsSelected; }
            set
            {
                if (_btnPhase != null)
                    _btnPhase.IsSelected = value;
            }
        }

        /// <summary>The gain (dB) the slider shows.</summary>
        public double Gain
        {
            get { return _slider == null ? 0 : _slider.Value; }
            set
            {
                if (_slider != null)
                    _slider.Value = value;
            }
        }

        public Visibility MuteVisibility
        {
            get { return _btnMute == null ? Visibility.Visible : _btnMute.Visibility; }
            set
            {
                if (_btnMute != null)
                    _btnMute.Visibility = value;
            }
        }

        /// <summary>The slider's settings, by name (Consts.MessLow, MessMax, MessChan, MessStep); RefreshSlider applies them.</summary>
        private List<Param> sliderSettings = new List<Param>();

        public void SetSlider(List<Param> settings)
        {
            sliderSettings = settings;
        }

        public void RefreshSlider()
        {
            if (_slider == null || _slider.slMainGain == null)
                return;
            foreach (Param p in sliderSettings)
            {
                if (p.Name == Consts.MessLow)
                    _slider.slMainGain.Minimum = (int)p.Value;
                else if (p.Name == Consts.MessMax)
                    _slider.slMainGain.Maximum = (int)p.Value;
                else if (p.Name == Consts.MessStep)
                    _slider.slMainGain.Step = p.tempValue;
                else if (p.Name == Consts.MessChan)
                    Channel = p.Value.ToString();
            }
        }

    }

}
