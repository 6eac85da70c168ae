/*
 * Paints pixels with System.Drawing into memory shared with a WPF WriteableBitmap, then shows them
 * on render. OnRenderSizeChanged rebuilds the bitmap pair and graphics object on each resize,
 * Redraw repaints into them, and OnRender flags the whole bitmap dirty and draws it. A timer
 * callback drains a stack of pending Peq and Hlpf objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DevOperate;
using Graphics = System.Drawing.Graphics;
using Size = System.Windows.Size;

namespace WpfApp.Control
{
    public class MyEqualizer : FrameworkElement
    {
        #region Init

        AppControl.MyEqualizer eq;

        public AppControl.MyEqualizer Eq
        {
            get { return eq; }
        }

        public MyEqualizer()
        {
            eq = new AppControl.MyEqualizer();
            eq.PeqMoved += Eq_PeqMoved;
            eq.HlpMoved += Eq_HlpMoved;
        }

        public string Channel { get; internal set; }

        #endregion

        #region 绘制相关

        /// <summary>
        /// Pixel size truncated from the last layout; OnRender tests it to know whether the buffers
        /// exist.
        /// </summary>
        int width, height;
        WriteableBitmap wbmp;
        Bitmap bmp;
        Graphics gra;
        public bool window_max;

        public event Action RenderSizeChanged;

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            Size size = sizeInfo.NewSize;
            width = (int)size.Width;
            height = (int)size.Height;
            // An element under one pixel wide or high gets no bitmap, so all three drawing objects
            // are dropped together and Redraw and OnRender return early.
            if (size.Width < 1 || size.Height < 1)
            {
                wbmp = null;
                bmp = null;
                gra = null;
            }
            else
            {
                wbmp = new WriteableBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32, null);
                // Wraps the WriteableBitmap's back buffer instead of copying it, at 4 bytes per
                // pixel: a 300 by 200 element gives a 1200-byte stride. Premultiplied ARGB matches
                // the Pbgra32 layout.
                bmp = new Bitmap(width, height, width * 4, PixelFormat.Format32bppPArgb, wbmp.BackBuffer);
                gra = Graphics.FromImage(bmp);

                BuildGraphics();

                // Set after the first BuildGraphics call, so it applies only to later Redraw
                // calls, which reuse this Graphics object.
                gra.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                gra.DrawRectangles(Pens.Red, new Rectangle[] { new Rectangle(0, 0, width, height) });

                // Raised only once new buffers exist; shrinking below one pixel never raises it.
                if (RenderSizeChanged != null)
                    RenderSizeChanged();
            }
        }

        public void Redraw()
        {
            // Redraw does not invalidate the element, so new pixels appear at the next OnRender.
            if (gra == null)
                return;

            gra.Clear(Color.Transparent);
            BuildGraphics();
        }

        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            base.OnRender(dc);
            if (width < 1 || height < 1)
                return;

            // AddDirtyRect is only valid between Lock and Unlock; it makes WPF pick up what GDI+
            // wrote into the back buffer.
            wbmp.Lock();
            wbmp.AddDirtyRect(new Int32Rect(0, 0, bmp.Width, bmp.Height));
            wbmp.Unlock();

            // The bitmap has a truncated size, so a 300.6-wide element stretches 300 pixels over
            // 300.6.
            dc.DrawImage(wbmp, new System.Windows.Rect(0, 0, this.ActualWidth, this.ActualHeight));
        }

        private void BuildGraphics()
        {
            Eq.BmpSameWithGraph(bmp);
            Eq.DrawEqPic(gra, gra, width, height);
        }

        #endregion

        #region Mouse Action

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            Eq.MouseLeave();
            ReloadPeqItems();
        }

        int lastUpdateCount = 0;
        Timer updateTimer;
        Stack<object> updateStack;

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            Eq.MouseUp();
            ReloadPeqItems();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            Eq.MouseDown(new System.Drawing.Point((int)e.GetPosition(this).X, (int)e.GetPosition(this).Y));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Drags the band taken at mouse down, or shows the values under the mouse.
            Eq.MouseMove(new System.Drawing.Point((int)e.GetPosition(this).X, (int)e.GetPosition(this).Y));
            ReloadPeqItems();
        }

        void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            int cnt = updateStack.Count;
            // The count is recorded before popping. So with 4 items, one tick pops 2 and records
            // 4; the next tick sees 2, pops again and records 2; a later tick sees 0 and does
            // nothing.
            if (cnt > 0 && cnt != lastUpdateCount)
            {
                // The as cast gives null for anything but a Peq, and only a Peq on top causes the
                // next item to be popped as an Hlpf.
                Peq peq = updateStack.Pop() as Peq;

                if (peq != null)
                {
                    Hlpf hlpf = updateStack.Pop() as Hlpf;
                }

                lastUpdateCount = cnt;
            }
        }

        void Eq_HlpMoved(object sender, EventArgs e)
        {
            if (PeqChanged != null)
                PeqChanged(sender);
        }

        void Eq_PeqMoved(object sender, EventArgs e)
        {
            if (PeqChanged != null)
                PeqChanged(sender);
        }

        public event Action<object> PeqChanged;

        #endregion

        #region 数据操作

        public void SetHlpf(string chan, string HorL, Hlpf hlpf)
        {
            if (chan == null)
                return;
            Eq.SetHLPF(hlpf, HorL.ToLower()[0] == 'h', chan);
            ReloadPeqItems();
        }

        public void SetEQ(string chan, int idx, Peq peq)
        {
            if (chan == null)
                return;
            Eq.SetEQ(peq, idx, chan);
            ReloadPeqItems();
        }

        public void AddItem(int idx)
        {
            Eq.Peqlst.Insert(idx, new Peq());
            ReloadPeqItems();
        }

        private void ReloadPeqItems()
        {
            Redraw();
            InvalidateVisual();
        }

        #endregion
    }
}
