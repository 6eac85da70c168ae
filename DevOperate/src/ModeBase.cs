namespace DevOperate
{
    /// <summary>The work mode a device last reported (a ConferenceType; 0 until it reports one).</summary>
    public class ModeBase
    {
        public byte Mode;
    }
}
