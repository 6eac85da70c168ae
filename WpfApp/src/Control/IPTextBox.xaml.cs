/*
 * Edits a dotted four-part address in four text boxes, txt1 to txt4, which the XAML lays out. Text
 * joins the four boxes with dots when read and splits a dotted string back into them when written.
 * The key and text handlers move the caret between the boxes. Three characters, a period or Right
 * go forward, and Backspace in an empty box goes back. Every box is cut to at most three
 * characters.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Control
{
    /// <summary>
    /// IPTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class IPTextBox : UserControl
    {
        public IPTextBox()
        {
            InitializeComponent();
        }

        public string Text
        {
            get
            {
                return string.Format("{0}.{1}.{2}.{3}", txt1.Text.ToString(), txt2.Text.ToString(), txt3.Text.ToString(), txt4.Text.ToString());
            }
            set
            {
                // Split on a null value throws. Parts after the fourth are ignored, so
                // "10.0.0.1.5" fills the boxes with 10, 0, 0 and 1. Each assignment raises that
                // box's TextChanged, so a three-character part moves focus on to the next box.
                string[] arrIp = value.Split('.');

                // Fewer than four parts, such as "10.0.1", leave all four boxes unchanged.
                if (arrIp.Length < 4)
                    return;
                txt1.Text = arrIp[0];
                txt2.Text = arrIp[1];
                txt3.Text = arrIp[2];
                txt4.Text = arrIp[3];
            }
        }

        public bool IsReadOnly
        {
            get { return true; }
            // True disables all four boxes, and false enables them again.
            set
            {
                txt1.IsEnabled = !value;
                txt2.IsEnabled = !value;
                txt3.IsEnabled = !value;
                txt4.IsEnabled = !value;
            }
        }

        #region 事件

        /// <summary>
        /// The four key handlers differ only in their neighbours. Backspace with the caret at the
        /// start of an empty box jumps to the end of the previous box; from txt1 the previous box
        /// is txt4.
        /// </summary>
        private void txt1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back && this.txt1.SelectionStart == 0 && this.txt1.Text.Length == 0)
            {
                this.txt4.Focus();
                this.txt4.Select(this.txt4.Text.Length, 0);
            }
            // The period and Right are consumed, so no dot is typed and Right never moves the
            // caret inside the box. Focus moves on only when this box has text, and the caret
            // lands at the end of the next box.
            if (e.Key == Key.OemPeriod || e.Key == Key.Right)
            {
                e.Handled = true;
                if (this.txt1.Text.Length > 0)
                {
                    this.txt2.Focus();
                    this.txt2.Select(this.txt2.Text.Length, 0);
                }
            }
        }
        private void txt2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back && this.txt2.SelectionStart == 0 && this.txt2.Text.Length == 0)
            {
                this.txt1.Focus();
                this.txt1.Select(this.txt1.Text.Length, 0);
            }
            if (e.Key == Key.OemPeriod || e.Key == Key.Right)
            {
                e.Handled = true;
                if (this.txt2.Text.Length > 0)
                {
                    this.txt3.Focus();
                    this.txt3.Select(this.txt3.Text.Length, 0);
                }
            }
        }
        private void txt3_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back && this.txt3.SelectionStart == 0 && this.txt3.Text.Length == 0)
            {
                this.txt2.Focus();
                this.txt2.Select(this.txt2.Text.Length, 0);
            }
            if (e.Key == Key.OemPeriod || e.Key == Key.Right)
            {
                e.Handled = true;
                if (this.txt3.Text.Length > 0)
                {
                    this.txt4.Focus();
                    this.txt4.Select(this.txt4.Text.Length, 0);
                }
            }
        }
        private void txt4_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back && this.txt4.SelectionStart == 0 && this.txt4.Text.Length == 0)
            {
                this.txt3.Focus();
                this.txt3.Select(this.txt3.Text.Length, 0);
            }
            // txt4 has no next box, so here the period and Right are only swallowed.
            if (e.Key == Key.OemPeriod || e.Key == Key.Right)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Once a box reaches three characters it is cut to three, e.g. a pasted "1234" becomes
        /// "123". Focus then moves on with the next box's text selected, so typing replaces it.
        /// Cutting sets Text, which raises this handler again with exactly three characters.
        /// </summary>
        private void txt1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.txt1.Text.Length >= 3)
            {
                if (this.txt1.Text.Length != 3)
                {
                    this.txt1.Text = this.txt1.Text.Substring(0, 3);
                }
                this.txt2.Focus();
                this.txt2.Select(0, this.txt2.Text.Length);
            }

        }
        private void txt2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.txt2.Text.Length >= 3)
            {
                if (this.txt2.Text.Length != 3)
                {
                    this.txt2.Text = this.txt2.Text.Substring(0, 3);
                }
                this.txt3.Focus();
                this.txt3.Select(0, this.txt3.Text.Length);
            }

        }
        private void txt3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.txt3.Text.Length >= 3)
            {
                if (this.txt3.Text.Length != 3)
                {
                    this.txt3.Text = this.txt3.Text.Substring(0, 3);
                }
                this.txt4.Focus();
                this.txt4.Select(0, this.txt4.Text.Length);
            }

        }
        /// <summary>
        /// The last box is only cut to three characters, and focus stays here.
        /// </summary>
        private void txt4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.txt4.Text.Length >= 3)
            {
                if (this.txt4.Text.Length != 3)
                {
                    this.txt4.Text = this.txt4.Text.Substring(0, 3);
                }
            }
        }

        /// <summary>
        /// A box that gets focus has its text selected, so typing replaces the octet.
        /// </summary>
        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        #endregion
    }
}
