using System;
using System.Windows.Controls;
using System.Windows.Media;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>One input of the DIF440 input page: a lamp that is lit while the input has a signal.</summary>
    public class DIF440_Input : UserControl
    {
        private readonly StatusLight light = new StatusLight { Width = 16, Height = 16, Margin = new System.Windows.Thickness(8), OfflineColor = Brushes.Gray, OnlineColor = Brushes.LimeGreen };

        /// <summary>The input it shows, from 0.</summary>
        public int Channel { get; set; }

        public DIF440_Input()
        {
            Content = light;
        }

        /// <summary>Shows the signal presence the current device last reported for this input (on the control's own thread).</summary>
        public void SignalStatusUpdate()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                DevMess mess = DevDataOpr.Instance.CurDevMess;
                light.Online = mess != null && Channel < mess.SignalPresence.Length && mess.SignalPresence[Channel] == 1;
            }));
        }
    }
}
