namespace DevOperate
{
    /// <summary>A set of mixer settings the device runs; a ProMixer is sent into one of them.</summary>
    public class RunTeleSet
    {
        /// <summary>The set's number on the device.</summary>
        public byte Index;
    }
}
