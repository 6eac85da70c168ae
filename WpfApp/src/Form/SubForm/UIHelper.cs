using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp.Form.SubForm
{
    /// <summary>The look the dialogs share: AppSet holds its brushes and templates.</summary>
    public class UIHelper
    {
        public static readonly UIHelper AppSet = new UIHelper();

        /// <summary>The background of the dialogs' items.</summary>
        public Brush Background = Brushes.Transparent;

        /// <summary>Gives every button inside element the style found under key, when there is one.</summary>
        public static void SetElementStyle(FrameworkElement element, string key)
        {
            System.Windows.Style style = element.TryFindResource(key) as System.Windows.Style;
            if (style != null)
                foreach (object child in LogicalTreeHelper.GetChildren(element))
                    if (child is Button)
                        ((Button)child).Style = style;
                    else if (child is FrameworkElement)
                        SetElementStyle((FrameworkElement)child, key);
        }

        /// <summary>The template of an item of kind (a "file": a preset) named name: it shows its content.</summary>
        public object GetElement(string kind, string name)
        {
            return new ControlTemplate(typeof(ListBoxItem)) { VisualTree = new FrameworkElementFactory(typeof(ContentPresenter)) };
        }
    }
}
