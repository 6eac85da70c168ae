/*
 * A TextBox subclass whose constructor only loads its XAML content; the Initialized handler for
 * its menu does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// AlphanumericTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class AlphanumericTextBox : TextBox
    {
        public AlphanumericTextBox()
        {
            InitializeComponent();
        }

        private void TextBoxMenu_Initialized(object sender, EventArgs e)
        {

        }
    }
}
