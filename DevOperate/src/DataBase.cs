using System.Media;
using WpfApp.Operation;

namespace DevOperate
{
    /// <summary>
    /// What the amplifier settings read from the program: the current device (MainDev, the data of
    /// DevDataOpr's current device) and its kind, the folder of .amp files and the prompt sounds.
    /// </summary>
    public static class DataBase
    {
        /// <summary>The folder, under the program's, that .amp files are imported from and exported to.</summary>
        public const string PresetDir = "Preset";

        /// <summary>Whether the amplifier templates are the program's own; false once a .amp file is being imported.</summary>
        public static bool UseLocalFauPreset = true;

        /// <summary>The language the program's texts are in (the language table is English).</summary>
        public static Language Language = Language.EN;

        /// <summary>The current device's data.</summary>
        public static DevMess MainDev
        {
            get { return DevDataOpr.Instance.CurDevMess; }
        }

        /// <summary>The current device's kind (DevRelatedInfo.explan).</summary>
        public static string Type
        {
            get { return DevDataOpr.Instance.CurRelatedInfo?.explan; }
        }

        public static class PlayAudio
        {
            /// <summary>Plays the system sound that goes with code.</summary>
            public static void Play_audio_internal_prompt(EnumAudioCode code)
            {
                if (code == EnumAudioCode.Err)
                    SystemSounds.Hand.Play();
            }
        }
    }
}
