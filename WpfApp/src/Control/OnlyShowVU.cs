namespace WpfApp.Control
{
    /// <summary>The levels the meters show, by slot (a channel, or a PC sound device's Index): one value, or one a side.</summary>
    public static class OnlyShowVU
    {
        public static readonly float[][] UsbVU = new float[64][];
    }
}
