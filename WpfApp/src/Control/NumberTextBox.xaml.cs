/*
 * Text box for a single number that, when it loses focus, rewrites its text as the parsed value
 * clamped to MinValue and MaxValue; text that does not parse is replaced by MinValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
	public partial class NumberTextBox : TextBox
	{
		public static readonly DependencyProperty MaxValueProperty = ControlExtend.RegisterProperty("MaxValue", typeof(double), typeof(NumberTextBox), 0.0);

		public static readonly DependencyProperty MinValueProperty = ControlExtend.RegisterProperty("MinValue", typeof(double), typeof(NumberTextBox), 0.0);

		public static readonly DependencyProperty UnitProperty = ControlExtend.RegisterProperty("Unit", typeof(string), typeof(NumberTextBox), "");

		public static readonly DependencyProperty StepProperty = ControlExtend.RegisterProperty("Step", typeof(double), typeof(NumberTextBox), 0.0);

		public double Step
		{
			get
			{
				return (double)GetValue(StepProperty);
			}
			set
			{
				SetValue(StepProperty, value);
			}
		}

		public double MaxValue
		{
			get
			{
				return (double)GetValue(MaxValueProperty);
			}
			set
			{
				SetValue(MaxValueProperty, value);
			}
		}

		public double MinValue
		{
			get
			{
				return (double)GetValue(MinValueProperty);
			}
			set
			{
				SetValue(MinValueProperty, value);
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

		public new string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		/// <summary>
		/// The number in the box; text that does not parse reads 0. Setting it rewrites the text.
		/// </summary>
		public double Value
		{
			get
			{
				double.TryParse(Text, out double result);
				return result;
			}
			set
			{
				Text = value.ToString();
			}
		}

		/// <summary>True while the mouse is over the box.</summary>
		public bool ContainMouse => IsMouseOver;

		public NumberTextBox()
		{
			InitializeComponent();
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
		}

		private void TextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			if (!double.TryParse(Text, out double result))
			{
				Text = MinValue.ToString();
				return;
			}
			// When MinValue equals MaxValue, as with both defaults of 0, no clamping happens and
			// the typed text stays as entered.
			if (MinValue != MaxValue)
			{
				// With MinValue 0 and MaxValue 10, "12" becomes "10" and "-3" becomes "0"; values
				// inside the range are rewritten in their ToString form.
				if (result <= MinValue)
				{
					result = MinValue;
				}
				else if (result >= MaxValue)
				{
					result = MaxValue;
				}
				Text = result.ToString();
			}
		}

		private void TextBox_GotFocus(object sender, RoutedEventArgs e)
		{
			SelectAll();
		}

		private void TextBoxMenu_Initialized(object sender, EventArgs e)
		{
			// Hides the cut, copy and paste entries of the context menu by name; other items stay
			// visible.
			foreach (MenuItem item in (sender as MenuItem).Items)
			{
				if (item.Name.Equals("CutItem") || item.Name.Equals("CopyItem") || item.Name.Equals("PasteItem"))
				{
					item.Visibility = Visibility.Collapsed;
				}
			}
		}
	}
}
