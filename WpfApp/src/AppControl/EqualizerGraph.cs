/*
 * The engine shared by the equalizer graphs and the FIR panels. It keeps the filter bands (the
 * peaking list, the high pass and the low pass), draws their summed response into a System.Drawing
 * picture and maps mouse points (pixels of that picture) to the bands: frequency on a log axis
 * from MinFreq to MaxFreq, gain from -GainRange to +GainRange dB, the phase (when shown) from -180
 * to 180 degrees over the same height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using DevOperate;

namespace AppControl
{
    public class EqualizerGraph<TPeq, THlpf> where TPeq : Peq where THlpf : Hlpf, new()
    {
        public const double MinFreq = 20, MaxFreq = 20000, GainRange = 20;
        const int NodeRadius = 5, PickRadius = 12, Points = 200;

        public List<TPeq> Peqlst = new List<TPeq>();
        public THlpf Hpf = new THlpf { Freq = MinFreq };
        public THlpf Lpf = new THlpf { Freq = MaxFreq };

        /// <summary>The parts drawn ("Grid", "Magnitude", "Phase", "Nodes"); each is drawn while true.</summary>
        public Dictionary<string, bool> VisibleList = new Dictionary<string, bool>
        {
            { "Grid", true }, { "Magnitude", true }, { "Phase", false }, { "Nodes", true }
        };

        /// <summary>Written in the top right corner when not empty.</summary>
        public string Channel;

        /// <summary>A dragged band moved; sender is the band (a TPeq).</summary>
        public event EventHandler PeqMoved;

        /// <summary>A dragged high or low pass moved; sender is the filter (a THlpf).</summary>
        public event EventHandler HlpMoved;

        /// <summary>Pixel size of the last picture, through which mouse points are read.</summary>
        int width = 1, height = 1;
        object held, hover;
        System.Drawing.Point mouse;
        bool inside;

        public virtual void SetEQ(TPeq peq, int idx, string chan)
        {
            if (idx < Peqlst.Count)
                Peqlst[idx] = peq;
            else
                Peqlst.Add(peq);
            Channel = chan;
        }

        /// <summary>Sets the high pass (high) or the low pass.</summary>
        public virtual void SetHLPF(THlpf hlpf, bool high, string chan)
        {
            if (high)
                Hpf = hlpf;
            else
                Lpf = hlpf;
            Channel = chan;
        }

        /// <summary>The response of all the filters together at f (Hz).</summary>
        public Complex Response(double f)
        {
            Complex h = FilterResponse.At(FilterResponse.HighLowPass(Hpf.Freq, true), f)
                * FilterResponse.At(FilterResponse.HighLowPass(Lpf.Freq, false), f);
            foreach (TPeq p in Peqlst)
                h *= FilterResponse.At(FilterResponse.Peaking(p.Freq, p.Gain, p.Q), f);
            return h;
        }

        float X(double f) { return (float)(width * Math.Log(f / MinFreq) / Math.Log(MaxFreq / MinFreq)); }
        double FreqAt(double x) { return MinFreq * Math.Pow(MaxFreq / MinFreq, x / width); }
        float Y(double db) { return (float)(height / 2.0 * (1 - db / GainRange)); }
        double GainAt(double y) { return GainRange * (1 - 2 * y / height); }

        bool Shown(string part)
        {
            bool shown;
            return VisibleList.TryGetValue(part, out shown) && shown;
        }

        /// <summary>Each band with its node point: the high pass, the low pass, then the peaking bands.</summary>
        List<KeyValuePair<object, PointF>> Nodes()
        {
            var nodes = new List<KeyValuePair<object, PointF>>
            {
                new KeyValuePair<object, PointF>(Hpf, new PointF(X(Hpf.Freq), Y(0))),
                new KeyValuePair<object, PointF>(Lpf, new PointF(X(Lpf.Freq), Y(0)))
            };
            foreach (TPeq p in Peqlst)
                nodes.Add(new KeyValuePair<object, PointF>(p, new PointF(X(p.Freq), Y(p.Gain))));
            return nodes;
        }

        /// <summary>The band whose node is nearest to p, if one is within PickRadius.</summary>
        object Nearest(System.Drawing.Point p)
        {
            object best = null;
            double dist = PickRadius;
            foreach (var n in Nodes())
            {
                double d = Math.Sqrt(Math.Pow(n.Value.X - p.X, 2) + Math.Pow(n.Value.Y - p.Y, 2));
                if (d <= dist)
                {
                    dist = d;
                    best = n.Key;
                }
            }
            return best;
        }

        public void MouseDown(System.Drawing.Point p)
        {
            held = Nearest(p);
        }

        public void MouseUp()
        {
            held = null;
        }

        public void MouseLeave()
        {
            held = null;
            hover = null;
            inside = false;
        }

        /// <summary>Drags the band taken at MouseDown to p (a high or low pass only sideways), else hovers.</summary>
        public void MouseMove(System.Drawing.Point p)
        {
            mouse = p;
            inside = true;
            if (held == null)
            {
                hover = Nearest(p);
                return;
            }
            double f = Math.Round(Math.Max(MinFreq, Math.Min(MaxFreq, FreqAt(p.X))));
            Hlpf hlpf = held as Hlpf;
            if (hlpf != null)
            {
                hlpf.Freq = f;
                if (HlpMoved != null)
                    HlpMoved(held, EventArgs.Empty);
                return;
            }
            Peq peq = (Peq)held;
            peq.Freq = f;
            peq.Gain = Math.Round(Math.Max(-GainRange, Math.Min(GainRange, GainAt(p.Y))), 1);
            if (PeqMoved != null)
                PeqMoved(held, EventArgs.Empty);
        }

        /// <summary>Takes the size of the bitmap that the picture is drawn into.</summary>
        public void BmpSameWithGraph(Bitmap bmp)
        {
            width = bmp.Width;
            height = bmp.Height;
        }

        /// <summary>Draws the picture at w by h: grid and text through g, curves and nodes through the anti-aliased gra.</summary>
        public void DrawEqPic(Graphics g, Graphics gra, int w, int h)
        {
            width = w;
            height = h;
            g.Clear(Color.FromArgb(32, 32, 32));
            using (Font font = new Font(FontFamily.GenericSansSerif, 8f))
            {
                if (Shown("Grid"))
                    DrawGrid(g, font);
                DrawCurves(gra);
                if (Shown("Nodes"))
                    DrawNodes(gra, font);
                if (!string.IsNullOrEmpty(Channel))
                    g.DrawString(Channel, font, Brushes.White, width - g.MeasureString(Channel, font).Width - 2, 2);
            }
        }

        void DrawGrid(Graphics g, Font font)
        {
            using (Pen pen = new Pen(Color.FromArgb(72, 72, 72)))
            {
                foreach (double f in new double[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 })
                {
                    g.DrawLine(pen, X(f), 0, X(f), height);
                    g.DrawString(f >= 1000 ? f / 1000 + "k" : f.ToString(), font, Brushes.Gray, X(f), height - 14);
                }
                for (double db = -GainRange; db <= GainRange; db += 5)
                {
                    g.DrawLine(pen, 0, Y(db), width, Y(db));
                    g.DrawString(db.ToString(), font, Brushes.Gray, 0, Y(db));
                }
            }
        }

        void DrawCurves(Graphics gra)
        {
            PointF[] mag = new PointF[Points], phase = new PointF[Points];
            for (int i = 0; i < Points; i++)
            {
                float x = (float)i * width / (Points - 1);
                Complex r = Response(FreqAt(x));
                mag[i] = new PointF(x, Y(20 * Math.Log10(r.Magnitude)));
                phase[i] = new PointF(x, (float)(height / 2.0 * (1 - r.Phase / Math.PI)));
            }
            if (Shown("Phase"))
                using (Pen pen = new Pen(Color.MediumSeaGreen, 1))
                    gra.DrawLines(pen, phase);
            if (Shown("Magnitude"))
                using (Pen pen = new Pen(Color.DeepSkyBlue, 2))
                    gra.DrawLines(pen, mag);
        }

        /// <summary>Draws each node with its name, and the values of the band under the mouse (or of the point).</summary>
        void DrawNodes(Graphics gra, Font font)
        {
            int n = 0;
            foreach (var node in Nodes())
            {
                string name = node.Key == Hpf ? "H" : node.Key == Lpf ? "L" : (++n).ToString();
                bool on = node.Key == held || node.Key == hover;
                PointF p = node.Value;
                gra.FillEllipse(on ? Brushes.Yellow : Brushes.Orange, p.X - NodeRadius, p.Y - NodeRadius, 2 * NodeRadius, 2 * NodeRadius);
                gra.DrawString(name, font, Brushes.White, p.X + NodeRadius, p.Y - 2 * NodeRadius);
            }
            object band = held ?? hover;
            Peq peq = band as Peq;
            Hlpf hlpf = band as Hlpf;
            string text = peq != null ? string.Format("{0:0} Hz  {1:0.0} dB  Q {2:0.00}", peq.Freq, peq.Gain, peq.Q)
                : hlpf != null ? string.Format("{0:0} Hz", hlpf.Freq)
                : inside ? string.Format("{0:0} Hz  {1:0.0} dB", FreqAt(mouse.X), 20 * Math.Log10(Response(FreqAt(mouse.X)).Magnitude))
                : null;
            if (text != null)
                gra.DrawString(text, font, Brushes.White, 30, 2);
        }
    }
}
