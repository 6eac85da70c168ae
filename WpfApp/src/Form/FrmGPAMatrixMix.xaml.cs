/*
 * Shows three matrix controls bound to the current device and keeps them in step with it. On load,
 * the controls are enabled or disabled by the user mode, and the device is asked to read each
 * matrix by its index. Device and matrix change notifications both reset every control from the
 * incoming message. Equalizers groups a high-pass filter, a low-pass filter and a peaking filter
 * array.
 */
using DevOperate;
using System.Windows;
using WpfApp.Common;

namespace WpfApp.Form
{
    public class Equalizers
    {
        public ProFirHlpf Hpf { get; set; }
        public ProFirHlpf Lpf { get; set; }
        public ProFirPeq[] Peq { get; set; }
    }
    /// <summary>
    /// FrmGPAMatrixMix.xaml 的交互逻辑
    /// </summary>
    public partial class FrmGPAMatrixMix : FrmBase
    {
        private bool displayOut = false;
        public FrmGPAMatrixMix()
        {
            InitializeComponent();
        }
        private static bool GetIsInLock()
        {
            return true;
        }
        private static bool GetIsOutLock()
        {
            return true;
        }
        /// <summary>
        /// A device switch and a matrix update take the same path, so either one rebuilds all three
        /// matrices.
        /// </summary>
        protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            ResetMixer(mess);
        }
        protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
        {
            ResetMixer(mess);
        }


        private void FrmGPAMatrixMix_Loaded(object sender, RoutedEventArgs e)
        {
            ResetButton();
            // the cells as the device keeps them; its answers reset the matrices (OnDMChanged)
            CurMess.ReadMatrix(ctrlMatrix1.Index);
            CurMess.ReadMatrix(ctrlMatrix2.Index);
            CurMess.ReadMatrix(ctrlMatrix3.Index);
        }

        public override void SetLanguage()
        {
        }

        internal void ResetButton()
        {
            // Only the SimpleUsers mode locks the matrices; every other mode leaves them editable.
            ctrlMatrix1.IsEnabled = ctrlMatrix2.IsEnabled = ctrlMatrix3.IsEnabled = Global.PWMode != PrivateWordsMode.SimpleUsers;
        }

        internal void ResetWorkMode(string workModeKey, uint oldmode)
        {
        }

        /// <summary>
        /// The same message goes to each control in turn, and each control reads its own cells from
        /// it.
        /// </summary>
        internal void ResetMixer(DevMess mess)
        {
            ctrlMatrix1.Reset(mess);
            ctrlMatrix2.Reset(mess);
            ctrlMatrix3.Reset(mess);
        }
    }
}
