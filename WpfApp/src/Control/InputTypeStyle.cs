using System.Windows.Media;

namespace WpfApp.Control
{
    /// <summary>
    /// 输入源标记的各种样式集合
    /// </summary>
    public class InputTypeStyle
    {
        /// <summary>
        /// A look whose fields the caller fills in one by one.
        /// </summary>
        public InputTypeStyle()
        {
        }

        /// <summary>
        /// Holds one badge look. The constructor only copies its arguments into public fields, so
        /// callers can still change any field afterwards.
        /// </summary>
        public InputTypeStyle(Brush bg, Brush fg, System.Windows.Visibility txtVisible,System.Windows.Visibility danteVisible, string txt, double txtSize)
        {
            Backgound = bg;
            Foreground = fg;
            TextVisibility = txtVisible;
            DanteVisibility = danteVisible;
            Text = txt;
            FontSize = txtSize;
        }

        /// <summary>
        /// 背景色
        /// </summary>
        public Brush Backgound;
        /// <summary>
        /// 显示的汉字
        /// </summary>
        public string Text;
        /// <summary>
        /// 字体颜色
        /// </summary>
        public Brush Foreground;
        /// <summary>
        /// 文字显示状态
        /// </summary>
        public System.Windows.Visibility TextVisibility;
        /// <summary>
        /// 文字大小
        /// </summary>
        public double FontSize;
        /// <summary>
        /// Dante图片显示状态
        /// </summary>
        public System.Windows.Visibility DanteVisibility;
        /// <summary>
        /// Style of the volume slider
        /// </summary>
        public System.Windows.Style sliderStyle;
        /// <summary>
        /// Margins of the value box, the tick bar and the tick labels
        /// </summary>
        public System.Windows.Thickness textBoxMargin;
        public System.Windows.Thickness tickBarMargin;
        public System.Windows.Thickness tickMargin;
    }

}
