/*
 * Shows an equalizer graph that the user edits by dragging. Mouse events go as pixel points to an
 * AppControl.MyBigEqualizer (Eq), which draws the curves into a System.Drawing bitmap that
 * OnRender copies into a WPF WriteableBitmap. The bitmaps are built on the first render at a fixed
 * size taken from FirChFig, so Redraw does nothing before then. HlpMoved and PeqMoved from Eq, and
 * the SetHlpf and SetEQ setters, all end in Redraw, which repaints bmp and invalidates the visual.
 * Mouse and size events also push entries onto updateStack, which a 100 ms timer empties under a
 * lock, but only between mouse down and mouse up.
 */
using AppControl;
using DevOperate;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WpfApp.Control
{
    public class MyBigEqualizer : FrameworkElement
    {
        /// <summary>
        /// Set to 0 on every mouse down and mouse up; UpdateTimer_Elapsed compares the stack size
        /// against it.
        /// </summary>
        private int lastUpdateCount = 0;//上一次HLP更新后的监听次数
        private Timer updateTimer;

        /// <summary>
        /// Holds only references to this. Each push is followed by a clear once the count exceeds
        /// two, so it never holds more than two entries. Elapsed runs on a pool thread, so every
        /// access after construction locks the stack.
        /// </summary>
        private Stack<object> updateStack;

        public AppControl.MyBigEqualizer Eq { get; }

        public string Channel { get; internal set; }

        /// <summary>
        /// Pixel size of both bitmaps, set once in BuildGraphics and passed to every Eq drawing
        /// call.
        /// </summary>
        int width, height;

        private WriteableBitmap wbmp;
        private System.Drawing.Bitmap bmp;
        /// <summary>
        /// Long-lived anti-aliased Graphics on bmp, passed to DrawEqPic alongside a Graphics
        /// created for each call.
        /// </summary>
        private System.Drawing.Graphics gra;

        public event System.Action RenderSizeChanged;
        public MyBigEqualizer()
        {
            // Unloaded takes back the handler given to SysMessage, not the one that replaces it.
            System.Action registered = null;
            Unloaded += (s, e) => { SysMessage.Instance.RemoveDelegate(registered); };
            // This first handler is the one given to SysMessage below. It repaints only once the
            // bitmaps exist and the control is more than 10 wide.
            RenderSizeChanged = registered = () => 
            {
                if (bmp != null && ActualWidth > 10)
                {
                    Redraw();
                }
            };
            SysMessage.Instance.AddDelegate(RenderSizeChanged);
            Eq = new AppControl.MyBigEqualizer();
            Eq.HlpMoved += Eq_HlpMoved;
            Eq.PeqMoved += Eq_PeqMoved;
            // System.Timers.Timer raises Elapsed on a pool thread. Setting Enabled and then
            // calling Stop leaves it stopped until OnMouseDown starts it.
            updateTimer = new Timer(100);
            updateTimer.Elapsed += UpdateTimer_Elapsed;
            updateTimer.Enabled = true;
            updateTimer.Stop();
            // Starts with one pending entry.
            updateStack = new Stack<object>();
            updateStack.Push(this);
            // Replaces the handler after it has been registered. From here on, OnRenderSizeChanged
            // only pushes an entry, and the third push brings the count to 3, which clears the
            // stack.
            RenderSizeChanged = () =>
            {
                lock (updateStack)
                {
                    updateStack.Push(this);
                    if (updateStack.Count > 2)
                        updateStack.Clear();
                }
            };
        }


        /// <summary>
        /// 当前控件需要的宽度发生改变时候的处理函数
        /// </summary>
        /// <param name="sizeInfo"></param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            RenderSizeChanged?.Invoke();
            base.OnRenderSizeChanged(sizeInfo);
        }

        /// <summary>
        /// 手动刷新FIR菜单
        /// </summary>
        public void Redraw()
        {
            if (bmp == null)
                return;
            // Eq's bitmap setup runs before drawing. InvalidateVisual then leads OnRender to draw
            // again and copy the pixels into wbmp.
            Eq.BmpSameWithGraph(bmp);
            using (var g = Graphics.FromImage(bmp))
            {
                Eq.DrawEqPic(g, gra, width, height);
            }
            this.InvalidateVisual();
        }



        /// <summary>
        /// 调用条件看msdn，原理是利用DrawingContext去重绘一个位图，由于位图必须通过
        /// GRA才行，采用了托管的system.drawing里的各种绘制功能（以便做其他的，windowsAPI
        /// 里没有的功能，比如画线段，曲线，椭圆）
        /// </summary>
        /// <param name="dc"></param>
        protected override void OnRender(DrawingContext dc)
        {
            // The bitmaps are built lazily on the first render.
            if (wbmp == null)
            {
                BuildGraphics();
                if (wbmp == null) return;
            }
            //bmp是drawing里的Bitmap类型，可以使用graphics类操作
            if (Eq != null)
            {
                // DrawImage only records a reference to wbmp, so pixels written below in this same
                // call still appear. The image is stretched to width by height device-independent
                // units, whatever the 120 DPI setting.
                dc.DrawImage(wbmp, new Rect(0, 0, width, height));
                wbmp.Lock();
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                {
                    Eq.DrawEqPic(g, gra, width, height);
                }
                // Whole rows are copied unchanged, with four bytes per pixel in both formats. For
                // example, a width of 500 gives a 2000-byte stride, and with a height of 400 the
                // buffer is 800000 bytes.
                var bmpdata = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
                        System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                wbmp.WritePixels(new System.Windows.Int32Rect(0, 0, width, height), bmpdata.Scan0, bmpdata.Stride * bmpdata.Height, bmpdata.Stride);
                bmp.UnlockBits(bmpdata);
                wbmp.Unlock();
            }
        }

        /// <summary>
        /// 创建Drawing用的图片等资源
        /// </summary>
        private void BuildGraphics()
        {
            // The size comes from FirChFig, not from layout: MaxWidth, raised to MinWidth if
            // smaller, with height at 80% of width, so 500 gives 500 by 400. Because wbmp is built
            // only once, later size changes only redraw at this size.
            width = (int)FirChFig.MaxWidth;
            if (width < FirChFig.MinWidth)
            {
                width = (int)FirChFig.MinWidth;
            }
            height = (int)(width * 0.8);
            wbmp = new WriteableBitmap(width, height, 120, 120, PixelFormats.Pbgra32, null);
            bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            gra = System.Drawing.Graphics.FromImage(bmp);
            gra.SmoothingMode = SmoothingMode.AntiAlias;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            Eq.MouseLeave();
        }
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Ends the drag: stops the timer, then pushes an entry and redraws while holding the
            // lock.
            Eq.MouseUp();
            lastUpdateCount = 0;
            if (updateTimer.Enabled)
                updateTimer.Stop();
            lock (updateStack)
            {
                updateStack.Push(this);
                this.Redraw();
                if (updateStack.Count > 2)
                    updateStack.Clear();
            }
            base.OnMouseUp(e);
        }
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            lastUpdateCount = 0;
            // Positions are truncated to whole pixels in this control's coordinates, the same
            // space the bitmap is drawn in at 0,0.
            Eq.MouseDown(new System.Drawing.Point((int)e.GetPosition(this).X, (int)e.GetPosition(this).Y));
            // The timer runs only while a button is down.
            if (!updateTimer.Enabled)
                updateTimer.Start();
            lock (updateStack)
            {
                updateStack.Push(this);
                if (updateStack.Count > 2)
                    updateStack.Clear();
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Eq.MouseMove(new System.Drawing.Point((int)e.GetPosition(this).X, (int)e.GetPosition(this).Y));
            lock (updateStack)
            {
                updateStack.Push(this);
                if (updateStack.Count > 2)
                    updateStack.Clear();
            }
            base.OnMouseMove(e);
        }

        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (updateStack)
            {
                // With lastUpdateCount at 0, as mouse down and up leave it, any non-empty stack is
                // cleared and lastUpdateCount stays 0. For example, a count of 2 is cleared and 0
                // is stored.
                if (updateStack.Count > 0)
                {
                    if (updateStack.Count > lastUpdateCount)
                        updateStack.Clear();
                    lastUpdateCount = updateStack.Count;
                }
            }
        }

        private void Eq_HlpMoved(object sender, EventArgs e)
        {
            Redraw();
        }

        private void Eq_PeqMoved(object sender, EventArgs e)
        {
            Redraw();
        }

        /// <summary>
        /// 参数变化之后，
        /// </summary>
        public event Action<object> PeqChanged;

        public void SetHlpf(string chan, string HorL, FirHlpf hlpf)
        {
            if (chan == null)
                return;
            // Only the first letter counts, case-insensitively: "H" or "high" passes true to
            // SetHLPF, and anything else passes false. An empty HorL throws
            // IndexOutOfRangeException. chan is only checked for null.
            if (HorL.ToLower()[0] == 'h')
            {
                Eq.SetHLPF(hlpf, true, "");
            }
            else
            {
                Eq.SetHLPF(hlpf, false, "");
            }
            Redraw();
        }
        public void SetEQ(string chan, int idx, FirPeq peq)
        {
            if (chan == null)
                return;
            Eq.SetEQ(peq, idx, "");
            Redraw();
        }

        /// <summary>
        /// Appends a blank FirPeq but positions the node at idx, so idx must already be a valid
        /// index, usually the new Count - 1. The node goes to the bitmap centre, for example
        /// 250,200 for a 500 by 400 bitmap.
        /// </summary>
        public void AddItem(int idx)
        {
            Eq.Peqlst.Add(new FirPeq());
            Canvas.SetLeft(Eq.Peqlst[idx].FirPeqC.NodeFig, width / 2);
            Canvas.SetTop(Eq.Peqlst[idx].FirPeqC.NodeFig, height / 2);
        }



    }
}
