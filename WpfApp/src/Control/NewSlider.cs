using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Data;

namespace WpfApp.Control
{
    [TemplatePart(Name = "PART_NumberTextBox", Type = typeof(NumberTextBox))]
    [TemplatePart(Name = "PART_Slider", Type = typeof(Slider))]
    [TemplatePart(Name = "PART_IncreaseButton", Type = typeof(RepeatButton))]
    [TemplatePart(Name = "PART_DecreaseButton", Type = typeof(RepeatButton))]
    [TemplatePart(Name = "PART_Thumb", Type = typeof(Thumb))]
    [TemplatePart(Name = "PART_ChnName", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_ComText", Type = typeof(MyComboBox))]
    /// <summary>
    /// 带步长的Slider，附带增减按钮，可编辑数值的文本框
    /// </summary>
    public partial class NewSlider : Slider
    {
        /// <summary>
        /// Converts between the slider's value and the value shown in the text box. Dynamic, as its
        /// users pass it numbers (NewSlider, ALDelayControl) or the slider itself (NewStyleSlider).
        /// </summary>
        public delegate dynamic ValueConvert(dynamic value);

        private NumberTextBox _txtValue;

        private Slider _slider;

        private RepeatButton _increaseRepeatButton;

        private RepeatButton _decreaseRepeatButton;

        private Thumb _thumb;


        private TextBlock _chnName;

        private MyComboBox _comText;


        public NumberTextBox txtValue => _txtValue;

        protected Slider slider => _slider;

        protected System.Windows.Controls.Primitives.RepeatButton increaseRepeatButton => _increaseRepeatButton;

        protected System.Windows.Controls.Primitives.RepeatButton decreaseRepeatButton => _decreaseRepeatButton;

        protected System.Windows.Controls.Primitives.Thumb thumb => _thumb;

        protected TextBlock chnName => _chnName;

        protected MyComboBox comText => _comText;

        public static readonly DependencyProperty StepProperty = ControlExtend.RegisterProperty<double>(DefaultValueProperty: 0.1);

        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }


        public static readonly DependencyProperty RealMinProperty = ControlExtend.RegisterProperty<double>(DefaultValueProperty: -10000);

        public double RealMin
        {
            get { return (double)GetValue(RealMinProperty); }
            set { SetValue(RealMinProperty, value); }
        }

        public static readonly DependencyProperty IsDragDeltaProperty = ControlExtend.RegisterProperty<bool>(DefaultValueProperty: true);

        public bool IsDragDelta
        {
            get { return (bool)GetValue(IsDragDeltaProperty); }
            set { SetValue(IsDragDeltaProperty, value); }
        }

        public static readonly DependencyProperty BigTickFrequencyProperty = ControlExtend.RegisterProperty<double>(DefaultValueProperty: 10.0);

        /// <summary>Distance between two labelled ticks.</summary>
        public double BigTickFrequency
        {
            get { return (double)GetValue(BigTickFrequencyProperty); }
            set { SetValue(BigTickFrequencyProperty, value); }
        }

        public static readonly DependencyProperty SmallTickFrequencyProperty = ControlExtend.RegisterProperty<double>(DefaultValueProperty: 5.0);

        /// <summary>Number of small steps between two labelled ticks.</summary>
        public double SmallTickFrequency
        {
            get { return (double)GetValue(SmallTickFrequencyProperty); }
            set { SetValue(SmallTickFrequencyProperty, value); }
        }

        public static readonly DependencyProperty SliderModeProperty = ControlExtend.RegisterProperty<SliderMode>(DefaultValueProperty: SliderMode.Drag);

        public SliderMode SliderMode
        {
            get { return (SliderMode)GetValue(SliderModeProperty); }
            set { SetValue(SliderModeProperty, value); }
        }

        /// <summary>True while the mouse is over the control.</summary>
        public bool ContainMouse => IsMouseOver;

        public bool IsDraging = false;

        private double oldval;//鼠标拖动前的值 

        // Both start as the identity: the text shows the slider's own value.
        public ValueConvert TextToSlider = value => value;
        public ValueConvert SliderToText = value => value;

        static NewSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NewSlider), new FrameworkPropertyMetadata(typeof(NewSlider)));
        }

        /// <summary>
        /// 值改变事件
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> SliderValueChanged;

        /// <summary>
        /// 滑块拖动后发生改变的事件
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> ThumbPositionChanged;

        public NewSlider()
        {
            Loaded += NewSlider_Loaded;
        }

        /// <summary>
        /// Template parts are looked up on Loaded. A missing part leaves its field null, and its
        /// handlers are never attached. A later Loaded (the control shown again) that finds the
        /// same parts leaves them as they are, so their handlers are attached once.
        /// </summary>
        private void NewSlider_Loaded(object sender, RoutedEventArgs e)
        {
            if (this._slider != null && this._slider == GetTemplateChild("PART_Slider"))
                return;
            this._txtValue = GetTemplateChild("PART_NumberTextBox") as NumberTextBox;
            this._slider = GetTemplateChild("PART_Slider") as Slider;
            this._increaseRepeatButton = GetTemplateChild("PART_IncreaseButton") as RepeatButton;
            this._decreaseRepeatButton = GetTemplateChild("PART_DecreaseButton") as RepeatButton;
            this._thumb = GetTemplateChild("PART_Thumb") as Thumb;
            this._chnName = GetTemplateChild("PART_ChnName") as TextBlock;
            this._comText = GetTemplateChild("PART_ComText") as MyComboBox;

            // The thumb drag handlers are wired inside this block, so they are attached only when
            // PART_Slider is present.
            if (this._slider != null)
            {
                this._slider.ValueChanged += TextSlider_ValueChanged;
                this._slider.SourceUpdated += Slider_SourceUpdated;
                this._thumb.DragCompleted += Thumb_DragCompleted;
                this._thumb.DragStarted += Thumb_DragStarted;
                this._thumb.DragDelta += Thumb_DragDelta;
            }

            if (this._txtValue != null)
                this._txtValue.Loaded += delegate { this.UpdateText(); };

            if (this._increaseRepeatButton != null)
            {
                this._increaseRepeatButton.Click += RepeatButton_Click;
                this._increaseRepeatButton.MouseDown += RepeatButton_MouseDown;
            }
            if (_decreaseRepeatButton != null)
            {
                this._decreaseRepeatButton.Click += RepeatButton_Click;
                this._decreaseRepeatButton.MouseDown += RepeatButton_MouseDown;
            }

            if (this._txtValue != null)
            {
                this._txtValue.LostKeyboardFocus += TxtValue_LostKeyboardFocus;
                this._txtValue.GotKeyboardFocus += TxtValue_GotKeyboardFocus;
                this._txtValue.PreviewKeyDown += NewSlider_PreviewKeyDown;
            }
        }

        /// <summary>
        /// 更改步长
        /// </summary>    
        private void RepeatButton_Click(object sender, RoutedEventArgs e)
        {
            if (_slider == null)
                return;

            double oldValue = 0;
            double newValue = 0;

            // Each press moves the template slider by exactly one Step. For example, 0.5 with the
            // default Step of 0.1 becomes 0.6 or 0.4.
            if ((RepeatButton)sender == _increaseRepeatButton)
            {
                oldValue = _slider.Value;
                // Plus sets RealMin to Step. Minus sets it to 0 only when the result is exactly 0.
                // UpdateValue reads RealMin to handle a lone "-".
                RealMin = this.Step;

                newValue = _slider.Value + Step;

                // SetCurrentValue keeps any binding on the template slider's Value instead of
                // replacing it. The slider still coerces the result into its Minimum..Maximum
                // range.
                _slider.SetCurrentValue(Slider.ValueProperty, newValue);
            }

            if ((RepeatButton)sender == _decreaseRepeatButton)
            {
                oldValue = _slider.Value;
                newValue = _slider.Value - Step;

                _slider.SetCurrentValue(Slider.ValueProperty, newValue);
                if (newValue == 0)
                    RealMin = 0;
            }

            // Compares against the coerced value, so a press at either end of the range raises no
            // ThumbPositionChanged.
            if (_slider.Value != oldValue)
            {
                ThumbPositionChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>(oldValue, _slider.Value));
            }

        }

        #region Setting page changed sliders
        /// <summary>
        /// Marks the press handled as it bubbles from the button, after the button took it (its class
        /// handling runs first), so later elements on the route get it only if they listen for handled
        /// events.
        /// </summary>
        private void RepeatButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        #endregion

        private void NewSlider_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys in the number box are marked handled here, so neither the box nor the
            // controls around it act on them.
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
                e.Handled = true;
        }

        private void Slider_SourceUpdated(object sender, DataTransferEventArgs e)
        {
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            IsDraging = false;
            // DragDelta reports each move before the slider takes it: the drag's last move is reported here
            if (this.Value != oldval)
                ThumbPositionChanged?.Invoke(sender, new RoutedPropertyChangedEventArgs<double>(oldval, this.Value));
        }

        /// <summary>
        /// oldval starts at the value before dragging. After each DragDelta it moves on, so every
        /// event reports the change since the previous one.
        /// </summary>
        private void Thumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            IsDraging = true;
            oldval = this.Value;
        }

        /// <summary>
        /// Raised on every drag movement, even when Value did not change, so old and new may be
        /// equal.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            ThumbPositionChanged?.Invoke(sender, new RoutedPropertyChangedEventArgs<double>(oldval, this.Value));

            oldval = this.Value;
        }

        public bool IsEditing { get; private set; }

        private void TxtValue_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // On leaving the box, Value is rewritten only when the converted text differs from it.
            // TextToSlider converts the text back before it is compared.
            if (!this.Value.Equals((double)TextToSlider(this.txtValue.Value)))
                UpdateValue();

            IsEditing = false;
        }

        private void TxtValue_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            IsEditing = true;
        }

        public void UpdateText()
        {
            // Does nothing before the control is loaded and initialized.
            if (!IsLoaded || !IsInitialized) return;

            if (this.txtValue == null)
                return;

            // Tag is saved before the update and written back after it, so its value after this
            // call equals its value before.
            string savedTag = (string)this.txtValue.Tag;

            this.txtValue.Value = (double)SliderToText(this.Value);
            
            // Positive values get an explicit plus sign: 3.5 shows as "+3.5", 0 as "0", and -2 as
            // "-2".
            if (double.Parse(this.txtValue.Value.ToString()) > 0)
                this.txtValue.Text = "+" + this.txtValue.Value.ToString();
            else
                this.txtValue.Text = this.txtValue.Value.ToString();

            this.txtValue.Tag = savedTag;
        }

        /// <summary>
        /// While keyboard focus is anywhere inside the control, the text is left alone, so slider
        /// changes do not overwrite what is being typed.
        /// </summary>
        private void TextSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            //slider拖动则触发
            if (!this.IsKeyboardFocusWithin)
                UpdateText();

            // raised from the control itself, whose Name and Tag its handlers read
            SliderValueChanged?.Invoke(this, e);
        }

        public void UpdateValue()
        {
            if (!IsLoaded || !IsInitialized) return;

            if (this.txtValue == null)
                return;

            // TextToSlider's result is cast to double.
            double value = (double)TextToSlider(this.txtValue.Value);
            
            // When the box holds only "-" and RealMin is 0, the value is forced to 0 regardless of
            // what TextToSlider returned.
            if (this.txtValue.Text == "-" && RealMin == 0)
                value = 0;

            // a typed value snaps as a move does
            if (IsSnapToTickEnabled)
                value = System.Math.Round(value / TickFrequency) * TickFrequency;
            // Sets this control's own Value, not the template slider's.
            this.Value = value;
        }

        // output pages
        /// <summary>The group model the slider belongs to (GroupTask.GetGroupProperty).</summary>
        public string Model { get; set; }

        /// <summary>Whether the thumb shows.</summary>
        public Visibility ThumbButtonVisibility
        {
            get { return _thumb == null ? Visibility.Visible : _thumb.Visibility; }
            set
            {
                if (_thumb != null)
                    _thumb.Visibility = value;
            }
        }

        /// <summary>The value the slider shows (its Value).</summary>
        public double SliderValue
        {
            get { return Value; }
            set { Value = value; }
        }

        /// <summary>Puts the slider back to 0.</summary>
        public void Reset()
        {
            Value = 0;
        }
    }
}
