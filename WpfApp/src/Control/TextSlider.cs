namespace WpfApp.Control
{
    /// <summary>
    /// The slider with a value text box under the name the pages use: NewSlider (whose own handler
    /// is still called TextSlider_ValueChanged), with its SliderValueChanged, ValueChanged and Value.
    /// </summary>
    public class TextSlider : NewSlider
    {
        /// <summary>The unit its text box shows with the value.</summary>
        public string Unit
        {
            get { return txtValue?.Unit; }
            set
            {
                ApplyTemplate();
                if (txtValue != null)
                    txtValue.Unit = value;
            }
        }

        // AGC page
        /// <summary>Its slider (the control itself) and the text box of its value.</summary>
        public System.Windows.Controls.Slider valueSlider
        {
            get { return this; }
        }

        public System.Windows.Controls.TextBox textSlider
        {
            get { return txtValue; }
        }
    }
}
