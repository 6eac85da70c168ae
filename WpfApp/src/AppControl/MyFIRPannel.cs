using System.Collections.Generic;
using System.Drawing;

namespace AppControl
{
    /// <summary>
    /// The engine of WpfApp.Control.MyFIRPannel: shows the response of FirPeq bands and FirHlpf
    /// filters (no dragging, only hovering) and notes which of them were set since the page last
    /// read modifyList.
    /// </summary>
    public class MyFIRPannel : EqualizerGraph<FirPeq, FirHlpf>
    {
        /// <summary>The bands set since the page cleared it: "PEQ1", "PEQ2", ..., "HPF", "LPF".</summary>
        public Dictionary<string, bool> modifyList = new Dictionary<string, bool>();

        public override void SetEQ(FirPeq peq, int idx, string chan)
        {
            base.SetEQ(peq, idx, chan);
            modifyList["PEQ" + (idx + 1)] = true;
        }

        public override void SetHLPF(FirHlpf hlpf, bool high, string chan)
        {
            base.SetHLPF(hlpf, high, chan);
            modifyList[high ? "HPF" : "LPF"] = true;
        }

        public void DrawFirPic(Graphics g, Graphics gra, int w, int h)
        {
            DrawEqPic(g, gra, w, h);
        }
    }
}
