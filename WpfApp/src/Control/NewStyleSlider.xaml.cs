/*
 * Pairs a NewSlider with a NumberTextBox and draws tick columns and tick labels under the slider.
 * Slider moves, focus changes and committed text all end in UpdateText, which runs the
 * caller-supplied TextToSlider delegate on the slider. ResetTick rebuilds the tick layout whenever
 * the range, the tick frequencies, tick-number visibility or the width change. oldMainval carries
 * state between slider value events so that a fresh arrival at Minimum or Maximum can be told from
 * a repeat.
 */
using DevOperate;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfApp.Control
{
	public partial class NewStyleSlider : UserControl
	{
		public ColumnDefinition colTick => _colTick;

		public ColumnDefinition colTickNum => _colTickNum;

		public NumberTextBox tbxMainGain => _tbxMainGain;

		public NewSlider slMainGain => _slMainGain;

		public Grid grdTickNum => _grdTickNum;

		public Grid grdTick => _grdTick;

		/// <summary>
		/// UpdateText and the slider handlers call this with the inner slider; while it is null
		/// they skip it.
		/// </summary>
		public NewSlider.ValueConvert TextToSlider { get; set; }

		public NewSlider.ValueConvert SliderToText { get; set; }

		public static readonly DependencyProperty MainBrushProperty = ControlExtend.RegisterProperty("MainBrush", typeof(Brush), typeof(NewStyleSlider), Brushes.Transparent);

		public Brush MainBrush
		{
			get
			{
				return (Brush)GetValue(MainBrushProperty);
			}
			set
			{
				SetValue(MainBrushProperty, value);
			}
		}

		public static readonly DependencyProperty UnitProperty = ControlExtend.RegisterProperty("Unit", typeof(string), typeof(NewStyleSlider), "");

		public static readonly DependencyProperty ValuePathProperty = ControlExtend.RegisterProperty("ValuePath", typeof(string), typeof(NewStyleSlider), "Value");

		public string ValuePath
		{
			get
			{
				return (string)GetValue(ValuePathProperty);
			}
			set
			{
				SetValue(ValuePathProperty, value);
			}
		}

		public string Unit
		{
			get
			{
				return (string)GetValue(UnitProperty);
			}
			set
			{
				SetValue(UnitProperty, value);
			}
		}

		public static readonly DependencyProperty BigTickFrequencyProperty = ControlExtend.RegisterProperty("BigTickFrequency", typeof(int), typeof(NewStyleSlider), 10);

		public static readonly DependencyProperty SmallTickFrequencyProperty = ControlExtend.RegisterProperty("SmallTickFrequency", typeof(int), typeof(NewStyleSlider), 5);

		public static readonly DependencyProperty ShowTickNumProperty = ControlExtend.RegisterProperty("ShowTickNum", typeof(bool), typeof(NewStyleSlider), true);

		public int BigTickFrequency
		{
			get
			{
				return (int)GetValue(BigTickFrequencyProperty);
			}
			set
			{
				SetValue(BigTickFrequencyProperty, value);
			}
		}

		public int SmallTickFrequency
		{
			get
			{
				return (int)GetValue(SmallTickFrequencyProperty);
			}
			set
			{
				SetValue(SmallTickFrequencyProperty, value);
			}
		}

		public bool ShowTickNum
		{
			get
			{
				return (bool)GetValue(ShowTickNumProperty);
			}
			set
			{
				SetValue(ShowTickNumProperty, value);
			}
		}

		public event RoutedPropertyChangedEventHandler<double> SliderValueChanged;

		/// <summary>
		/// Last value handled by slMainGain_SliderValueChanged; it is not updated when that handler
		/// returns early.
		/// </summary>
		private double oldMainval;
		static NewStyleSlider()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(NewStyleSlider), new FrameworkPropertyMetadata(typeof(NewStyleSlider)));
		}

		public NewStyleSlider()
		{
			InitializeComponent();
			SizeChanged += NewStyleSlider_SizeChanged;
		}

		/// <summary>
		/// Every commit path (focus loss, Return or Tab, thumb moves) ends here; with TextToSlider
		/// unset it does nothing.
		/// </summary>
		public void UpdateText()
		{
			if (TextToSlider != null)
			{
				TextToSlider(slMainGain);
			}
		}
		private string GetFormatString()
		{
			if (BigTickFrequency >= 1)
			{
				return "f0";
			}
			if (BigTickFrequency == 0)
			{
				return "f1";
			}
			if (BigTickFrequency < 0.1)
			{
				return "f3";
			}
			if (BigTickFrequency < 0.01)
			{
				return "f4";
			}
			return "f2";
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// InitializeComponent sets Content before it has made the inner controls
			if (slMainGain == null)
			{
				base.OnPropertyChanged(e);
				return;
			}
			// Runs on every property change, taking the step from the slider's big and small tick
			// frequencies; the product test skips the division when either is zero.
			if (slMainGain.BigTickFrequency * slMainGain.SmallTickFrequency != 0)
			{
				tbxMainGain.Step = slMainGain.BigTickFrequency / slMainGain.SmallTickFrequency;
			}
			if (e.Property == NewStyleSlider.ShowTickNumProperty || e.Property == NewStyleSlider.BigTickFrequencyProperty || e.Property == NewStyleSlider.SmallTickFrequencyProperty || e.Property == ActualWidthProperty || e.Property == NewSlider.MaximumProperty || e.Property == NewSlider.MinimumProperty)
			{
				ResetTick();
			}
			if (e.Property == MainBrushProperty)
			{
				TextElement.SetForeground(grdTickNum, MainBrush);
				TextElement.SetForeground(grdTick, MainBrush);
			}
			// Only turning focus off is passed on; setting Focusable back to true leaves both
			// inner controls unfocusable.
			if (e.Property == FocusableProperty && !Focusable)
			{
				tbxMainGain.Focusable = false;
				slMainGain.Focusable = false;
			}
			base.OnPropertyChanged(e);
		}

		private void NewStyleSlider_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Only a width change beyond a tiny tolerance rebuilds the ticks, so height-only
			// resizes and rounding noise are ignored.
			if(Math.Abs(e.NewSize.Width - e.PreviousSize.Width)>0.00001)
			{
				ResetTick();
			}	
		}
	
		/// <summary>
		/// Prefers the message from a PanelCopyRela in Tag, falls back to the IDevData context, and
		/// is null when neither applies.
		/// </summary>
		public DevMess CurMess => (Tag as PanelCopyRela)?.CurMess ?? (DataContext  as IDevData)?.DevData.CurMess;
		private void tbxMainGain_LostFocus(object sender, RoutedEventArgs e)
		{
			if (!double.TryParse(tbxMainGain.Text, out double result))
			{
				slMainGain.Value = 0.0;
			}
			UpdateText();
		}

		private void tbxMainGain_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return || e.Key == Key.Tab)
			{
				UpdateText();
				// Moving focus to the slider ends editing; marking the key handled keeps Tab from
				// moving focus further on.
				slMainGain.Focus();
				e.Handled = true;
			}
		}

		private void tbxMainGain_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// In every mode except UpDownDragClick, Return and Tab are consumed in the tunnelling
			// phase before the text box acts on them.
			if (slMainGain.SliderMode == SliderMode.UpDownDragClick)
			{
				return;
			}
			if (e.Key == Key.Return || e.Key == Key.Tab)
			{
				e.Handled = true;
			}
		}

		public void ResetTick()
		{
			// One column per big tick including both ends: Minimum -40, Maximum 20 and
			// BigTickFrequency 10 give 60/10 + 1 = 7 columns; the cast truncates, so a range of 65
			// still gives 7. A BigTickFrequency of 0 gives one column and no ticks.
			int columnCount = BigTickFrequency > 0 ? (int)((slMainGain.Maximum - slMainGain.Minimum) / (double)BigTickFrequency) + 1 : 1;
			// the ticks and labels of the last layout go before the new ones are added
			grdTick.Children.Clear();
			grdTickNum.Children.Clear();
			while (grdTick.ColumnDefinitions.Count > columnCount)
			{
				grdTick.ColumnDefinitions.RemoveAt(grdTick.ColumnDefinitions.Count - 1);
			}
			while (grdTick.ColumnDefinitions.Count < columnCount)
			{
				grdTick.ColumnDefinitions.Add(new ColumnDefinition());
			}
			for (int i = 0; i < columnCount; i++)
			{
				// Each column gets a star weight of BigTickFrequency over the range (10/60 in the
				// example), so all columns share the width equally.
				grdTick.ColumnDefinitions[i].Width = new GridLength(BigTickFrequency / (slMainGain.Maximum - slMainGain.Minimum), GridUnitType.Star);
				if (i != 0)
				{
					Rectangle tick = new Rectangle();
					Grid.SetColumn(tick, i);
					grdTick.Children.Add(tick);
				}
			}
			while (grdTickNum.ColumnDefinitions.Count > columnCount)
			{
				grdTickNum.ColumnDefinitions.RemoveAt(grdTickNum.ColumnDefinitions.Count - 1);
			}
			while (grdTickNum.ColumnDefinitions.Count < columnCount)
			{
				grdTickNum.ColumnDefinitions.Add(new ColumnDefinition());
			}
			for (int i = 0; i < columnCount; i++)
			{
				grdTickNum.ColumnDefinitions[i].Width = new GridLength(BigTickFrequency / (slMainGain.Maximum - slMainGain.Minimum), GridUnitType.Star);
				// each label shows its big tick's value, in its column
				if (i != 0 && ShowTickNum)
				{
					Label label = new Label { Content = (slMainGain.Minimum + i * BigTickFrequency).ToString(GetFormatString()) };
					Grid.SetColumn(label, i);
					grdTickNum.Children.Add(label);
				}
			}
		}

		private void slMainGain_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// Changes made while hidden, or while the mouse is over the slider or the text box,
			// are dropped entirely, including the forwarded event.
			if (!base.Visibility.Equals(Visibility.Visible) || slMainGain.ContainMouse || tbxMainGain.ContainMouse)
			{
				return;
			}
			// At either end a new value runs UpdateText; a repeat of the recorded end value runs
			// TextToSlider only if the event's old value differs, e.g. recorded 20, event 19.5 to
			// 20 at Maximum 20 still runs it, but 20 to 20 does not.
			if (e.NewValue == slMainGain.Minimum || e.NewValue == slMainGain.Maximum)
			{
				if (e.NewValue != oldMainval)
				{
					UpdateText();
				}
				else if (TextToSlider != null && e.OldValue != oldMainval)
				{
					TextToSlider(slMainGain);
				}
			}
			else if (TextToSlider != null)
			{
				TextToSlider(slMainGain);
			}
			if (SliderValueChanged != null)
			{
				SliderValueChanged(this, e);
			}
			oldMainval = e.NewValue;
		}

		private void slMainGain_LostFocus(object sender, RoutedEventArgs e)
		{
			UpdateText();
		}

		private void tbxMainGain_GotFocus(object sender, RoutedEventArgs e)
		{
			tbxMainGain.SelectAll();
		}

		private void slMainGain_ThumbPositionChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			UpdateText();
			ThumbPositionChanged?.Invoke(this, e);
			// The text is refreshed now and again 20 ms later; the delayed call goes back through
			// the Dispatcher because the continuation runs off the UI thread.
			Task.Delay(20).ContinueWith(delegate
			{
				Dispatcher.BeginInvoke(new Action(UpdateText));
			});
		}

		private void slMainGain_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
		{
			// A binding update can change the slider's range, so the ticks are rebuilt.
			ResetTick();
		}

		// delay page: the slider's range, value and thumb moves, as its own.
		public event RoutedPropertyChangedEventHandler<double> ThumbPositionChanged;

		public double Minimum
		{
			get { return slMainGain.Minimum; }
			set { slMainGain.Minimum = value; }
		}

		public double Maximum
		{
			get { return slMainGain.Maximum; }
			set { slMainGain.Maximum = value; }
		}

		public double Value
		{
			get { return slMainGain.Value; }
			set { slMainGain.Value = value; }
		}

		// camera dialog: the value as NewSlider names it
		public double SliderValue
		{
			get { return Value; }
			set { Value = value; }
		}
	}
}
