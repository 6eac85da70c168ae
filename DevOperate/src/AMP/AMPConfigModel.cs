using DevOperate.Section;
using Newtonsoft.Json;

namespace DevOperate.AMP
{
    /// <summary>What a .amp file holds: a device's amplifier settings.</summary>
    public class AMPConfigModel
    {
        public AmpUpper AmpUpper { get; set; }
        public double Magnification { get; set; }
        public Amplifier AmpLineThresholdSwitch { get; set; }

        /// <summary>The current device's settings (DataBase.MainDev), as they are now.</summary>
        public AMPConfigModel()
        {
            DevMess dev = DataBase.MainDev;
            if (dev == null)
                return;
            AmpUpper = dev.AmpUpper.Clone();
            Magnification = dev.Magnification;
            AmpLineThresholdSwitch = JsonConvert.DeserializeObject<Amplifier>(JsonConvert.SerializeObject(dev.AmpLineThresholdSwitch));
        }

        /// <summary>The settings a file holds, as they are written there.</summary>
        [JsonConstructor]
        private AMPConfigModel(AmpUpper ampUpper, double magnification, Amplifier ampLineThresholdSwitch)
        {
            AmpUpper = ampUpper;
            Magnification = magnification;
            AmpLineThresholdSwitch = ampLineThresholdSwitch;
        }
    }
}
