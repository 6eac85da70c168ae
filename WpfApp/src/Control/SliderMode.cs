namespace WpfApp.Control
{
    /// <summary>How a NewSlider is worked.</summary>
    public enum SliderMode
    {
        /// <summary>By dragging its thumb.</summary>
        Drag,

        /// <summary>By its up and down buttons, by dragging and by clicking the track.</summary>
        UpDownDragClick
    }
}
