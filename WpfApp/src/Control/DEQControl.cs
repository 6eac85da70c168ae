using System.Windows.Controls;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>
    /// One dynamic EQ band of the DEQ page (Band: which one), on an equalizer graph. Dragging it
    /// writes the band to the current device for the selected channel: the output channel
    /// (OutputChan) when the selected channel button is an output's ("Output_..."), else the input
    /// channel (InputChan).
    /// </summary>
    public class DEQControl : UserControl
    {
        private readonly MyEqualizer eq = new MyEqualizer { MinHeight = 120 };
        private Peq peq = new Peq();
        private string inputChan;
        private string outputChan;
        private SelectableButton onlySelected;

        public DEQControl()
        {
            eq.Eq.Peqlst.Add(peq);
            eq.PeqChanged += band =>
            {
                DevMess mess = DevDataOpr.Instance.CurDevMess;
                if (Channel != null && mess != null)
                    mess.SetDEQBand(Channel, Band, peq);
            };
            Content = eq;
        }

        /// <summary>The band it edits, from 0.</summary>
        public int Band { get; set; }

        /// <summary>The input channel's parameter path.</summary>
        public string InputChan
        {
            get { return inputChan; }
            set { inputChan = value; ShowChannel(); }
        }

        /// <summary>The output channel's parameter path.</summary>
        public string OutputChan
        {
            get { return outputChan; }
            set { outputChan = value; ShowChannel(); }
        }

        /// <summary>The selected channel button.</summary>
        public SelectableButton OnlySelected
        {
            get { return onlySelected; }
            set { onlySelected = value; ShowChannel(); }
        }

        /// <summary>The parameter path of the channel the band is written for.</summary>
        public string Channel
        {
            get { return onlySelected != null && onlySelected.Name.Split('_')[0] == "Output" ? outputChan : inputChan; }
        }

        /// <summary>Shows the band as the device's data holds it for the channel shown.</summary>
        private void ShowChannel()
        {
            DevMess mess = DevDataOpr.Instance.CurDevMess;
            if (Channel != null && mess != null)
                peq = mess.GetDEQBand(Channel, Band);
            eq.SetEQ(Channel, 0, peq);
        }
    }
}
