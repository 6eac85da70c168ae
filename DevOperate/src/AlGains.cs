namespace DevOperate
{
    /// <summary>
    /// The gains of a device's AL unit (DevMess.AL): each input, delay and output channel's, and the
    /// main gain; HasData[0] tells whether the main gain has been loaded into a fake DSP.
    /// </summary>
    public class AlGains
    {
        public readonly AlGain[] InGain = Gains();
        public readonly AlGain[] DGain = Gains();
        public readonly AlGain[] OutGain = Gains();
        public readonly AlGain MGain = new AlGain(0);
        public readonly bool[] HasData = new bool[1];

        private static AlGain[] Gains()
        {
            AlGain[] gains = new AlGain[AlgniData.Channels];
            for (int i = 0; i < gains.Length; i++)
                gains[i] = new AlGain(i);
            return gains;
        }
    }
}
