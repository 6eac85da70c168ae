namespace AppControl
{
    /// <summary>A device's output side.</summary>
    public class OutputSystem
    {
        public readonly PresetsStatus PresetsStatus = new PresetsStatus();
    }
}
