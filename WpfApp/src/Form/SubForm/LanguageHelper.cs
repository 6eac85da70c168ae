using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form.SubForm
{
    public static class LanguageHelper
    {
        /// <summary>Gives each element of frm named in texts its text: a TextBlock's Text, a button's or label's Content.</summary>
        public static void WriteLangInfo(FrameworkElement frm, Dictionary<string, string> texts)
        {
            foreach (KeyValuePair<string, string> text in texts)
            {
                object element = frm.FindName(text.Key);
                if (element is TextBlock)
                    ((TextBlock)element).Text = text.Value;
                else if (element is ContentControl && !(element is Window))
                    ((ContentControl)element).Content = text.Value;
            }
        }
    }
}
