namespace WpfApp.Control
{
    /// <summary>
    /// The slider with a value text box under the name the pages use: NewSlider (whose own handler
    /// is still called TextSlider_ValueChanged), with its SliderValueChanged, ValueChanged and Value.
    /// </summary>
    public class TextSlider : NewSlider
    {
    }
}
