/*
 * Shows a FIR graph that AppControl.MyFIRPannel (FirPan) draws into a System.Drawing bitmap.
 * OnRender copies it into a WPF WriteableBitmap, which is built on the first render that is wide
 * enough. ShowPhase, read only during that build, narrows the picture and halves its height.
 * Redraw repaints FirPan's picture and invalidates the visual, and only mouse moves and mouse
 * leaving reach FirPan.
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
    /// <summary>
    /// The FIR view box as the core of PEQ control
    /// </summary>
    public class MyFIRPannel : FrameworkElement
    {
        public AppControl.MyFIRPannel FirPan { get; }

        public string Channel { get; internal set; }

        /// <summary>
        /// Must be set before the first render, because the bitmaps are built once and never
        /// resized.
        /// </summary>
        public bool ShowPhase { get; set; } = false;

        public event System.Action RenderSizeChanged;

        int width, height;

        private WriteableBitmap wbmp;
        private System.Drawing.Bitmap bmp;
        private Graphics gra;
        public MyFIRPannel()
        {
            FirPan = new AppControl.MyFIRPannel();
        }

        /// <summary>
        /// 当前控件需要的宽度发生改变时候的处理函数
        /// </summary>
        /// <param name="sizeInfo"></param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Nothing subscribes inside this class, so size changes reach only handlers attached
            // by callers.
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
            // Does nothing until the first successful render has built bmp.
            if (bmp == null)
                return;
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
            if (wbmp == null)
            {
                BuildGraphics();
                if (wbmp == null) return;
            }
            //bmp是drawing里的Bitmap类型，可以使用graphics类操作
            if (FirPan != null)
            {
                // wbmp is recorded first and then filled from bmp in the same call, copying Stride
                // * Height bytes.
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
            // ShowPhase takes 1000 pixels off the width and halves the height. ActualWidth 1600
            // gives 600 by 240 (600 * 0.8 = 480, halved); without ShowPhase it gives 1600 by 1280.
            // With ShowPhase, any ActualWidth under 1010 builds nothing.
            width = (int)ActualWidth - (ShowPhase ? 1000 : 0);
            if (width < 10)
            {
                return;
            }
            height = (int)(width * 0.8);
            if (ShowPhase)
                height = height / 2;
            FirPan.VisibleList["Phase"] = ShowPhase;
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
            // Coordinates are relative to this control and truncated to whole pixels, matching the
            // bitmap drawn at 0,0.
            FirPan.MouseMove(new System.Drawing.Point((int)e.GetPosition(this).X, (int)e.GetPosition(this).Y));
            base.OnMouseMove(e);
        }
    }
}
