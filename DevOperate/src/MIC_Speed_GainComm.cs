namespace DevOperate
{
    /// <summary>The tracking mics' gains and speeds as the dialog keeps them: "gain:speed" by mic, comma-separated (a missing speed is 0).</summary>
    public class MIC_Speed_GainComm
    {
        public SpeedGain[] Value = new SpeedGain[0];

        public MIC_Speed_GainComm SetVal(string text)
        {
            string[] items = text.Split(',');
            Value = new SpeedGain[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                string[] parts = items[i].Split(':');
                Value[i] = new SpeedGain();
                byte.TryParse(parts[0], out Value[i].Gain);
                if (parts.Length > 1)
                    byte.TryParse(parts[1], out Value[i].Speed);
            }
            return this;
        }
    }
}
