/*
 * Shows a FIR response graph that AppControl.MyBigFIRPannel (FirPan) draws into a System.Drawing
 * bitmap, which OnRender copies into a WPF WriteableBitmap. The bitmaps are sized from the
 * control's actual width on the first render that is wide enough. After that, Redraw repaints
 * FirPan's picture and invalidates the visual. Only mouse moves and mouse leaving are forwarded,
 * as whole-pixel points, so FirPan reacts to hovering but not to clicks.
 */
using AppControl;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WpfApp.Control
{
    public class MyBigFIRPannel : FrameworkElement
    {
        public AppControl.MyBigFIRPannel FirPan { get; }

        public string Channel { get; internal set; }
        public event System.Action RenderSizeChanged;
        int width, height;

        private WriteableBitmap wbmp;
        private System.Drawing.Bitmap bmp;
        private Graphics gra;
        public MyBigFIRPannel()
        {
            FirPan = new AppControl.MyBigFIRPannel();
            Unloaded += (s, e) => { SysMessage.Instance.RemoveDelegate(RenderSizeChanged); };
            // Repaints on size notifications only after the bitmaps exist and the control is more
            // than 10 wide. The bitmap size itself does not follow later resizes.
            RenderSizeChanged = () => 
            {
                if (bmp != null && ActualWidth > 10)
                {
                    Redraw();
                }
            };
            SysMessage.Instance.AddDelegate(RenderSizeChanged);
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
        /// 用一个集合可以将FirPan（显示器）的各子对象的修改变化存入，传给处理函数使用Dictionary<TKey, TValue>
        /// 可以实现很方便的增删改
        /// </summary>
        public Dictionary<string, bool> ModifyList
        {
            get { return FirPan.modifyList; }
        }
        /// <summary>
        /// 用一个集合可以将FirPan（显示器）的各子对象的可见性存入
        /// </summary>
        public Dictionary<string, bool> VisibleList
        {
            get { return FirPan.VisibleList; }
        }

        /// <summary>
        /// 手动刷新FIR菜单
        /// </summary>
        public void Redraw()
        {
            if (bmp == null)
                return;
            // Prepares FirPan's bitmap state, then draws with a fresh Graphics and the persistent
            // anti-aliased gra. The next render copies the result.
            FirPan.BmpSameWithGraph(bmp);
            using (var g = Graphics.FromImage(bmp))
            {
                FirPan.DrawFirPic(g, gra, width, height);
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
            // If the control was under 10 pixels wide, BuildGraphics leaves wbmp null and this
            // render draws nothing; the next render tries again.
            if (wbmp == null)
            {
                BuildGraphics();
                if (wbmp == null) return;
            }
            //bmp是drawing里的Bitmap类型，可以使用graphics类操作
            if (FirPan != null)
            {
                // wbmp is recorded first and filled afterwards in the same call. WritePixels
                // copies Stride * Height bytes, for example 6400 bytes per row at a width of 1600.
                dc.DrawImage(wbmp, new Rect(0, 0, width, height));
                wbmp.Lock();
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    FirPan.DrawFirPic(g, gra, width, height);
                }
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
            // Width is truncated from layout and height is 80% of it, so 1000 becomes 1000 by 800.
            // Below 10, nothing is built.
            width = (int)ActualWidth;
            if (width < 10)
            {
                return;
            }
            height = (int)(width * 0.8);
            wbmp = new WriteableBitmap(width, height, 120, 120, PixelFormats.Pbgra32, null);
            bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            gra = Graphics.FromImage(bmp);
            gra.SmoothingMode = SmoothingMode.AntiAlias;
        }

        /// <summary>
        /// 鼠标离开Pannel区域之后的回调
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            FirPan.MouseLeave();
        }

        /// <summary>
        /// 鼠标在Pannel里移动
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Coordinates are relative to this control and truncated to whole pixels, the space
            // the bitmap is drawn in.
            FirPan.MouseMove(new System.Drawing.Point((int)e.GetPosition(this).X, (int)e.GetPosition(this).Y));
            base.OnMouseMove(e);
        }
    }
}
