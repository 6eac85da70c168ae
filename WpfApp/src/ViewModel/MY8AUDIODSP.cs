using DevOperate;

namespace WpfApp.ViewModel
{
    /// <summary>The data of the eight-input audio DSP.</summary>
    public class MY8AUDIODSP : DevMess
    {
        /// <summary>How many inputs it has.</summary>
        public int MaxInput = 8;

        public MY8AUDIODSP(DevRelatedInfo related) : base(related)
        {
        }
    }
}
