using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// One channel's small AGC panel beside the AGC page (named "gridChannel" and its channel): its
    /// enable button shows whether the channel's AGC is on and whether the page draws its curve.
    /// </summary>
    public class SmallAGCControl : UserControl
    {
        public SelectableButton btnEnable = new SelectableButton { Text = "AGC", ClickToSelect = false };

        /// <summary>Its channel ("Input_0" to "Input_3", as its name ends) and the name the page's ResetButton gives it.</summary>
        public string Channel { get; set; }
        public string Setpt { get; set; }

        public SmallAGCControl()
        {
            Content = btnEnable;
            btnEnable.Click += SelectableButton_Click;
        }

        public bool isEnable
        {
            get { return btnEnable.IsSelected; }
        }

        /// <summary>Shows the channel's AGC as the device has it: on while its greatest gain is not 0.</summary>
        public void ResetButton()
        {
            DevPara setpt = DevPara.GetInstance().setpt[0];
            if (setpt != null)
                btnEnable.IsSelected = setpt.AGC.Packet.Ch(int.Parse(Channel.Substring(Channel.LastIndexOf('_') + 1)) + 1).AGCGainMax.Value != 0;
        }

        /// <summary>Flips the enable button.</summary>
        public void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
            btnEnable.IsSelected = !btnEnable.IsSelected;
        }
    }
}
