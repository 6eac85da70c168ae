using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// One channel of a delay block: its alignment entry, and the channels it follows instead when it
    /// has no delay of its own (wear: channel to level).
    /// </summary>
    public class AlgniChannel
    {
        public AlgniItemData al = new AlgniItemData();
        public Dictionary<short, float> wear = new Dictionary<short, float>();

        public float dl
        {
            get { return al.dl; }
        }

        /// <summary>The same channel as a value: its entry as the one item of al, wear as al_wear.</summary>
        public ValueData val
        {
            get { return new ValueData { al = { al }, al_wear = wear }; }
        }
    }
}
