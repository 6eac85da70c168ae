namespace AppControl
{
    /// <summary>Width bounds (pixels) of the FIR chart figure that the big equalizer draws.</summary>
    public static class FirChFig
    {
        public static double MaxWidth = 500;
        public static double MinWidth = 300;
    }
}
