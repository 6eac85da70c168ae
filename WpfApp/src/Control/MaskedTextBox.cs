/*
 * A TextBox that checks input in two steps. PreviewTextInput drops typed characters the Mask does
 * not allow, and TextChanged tests the whole text against strRegex, warning and clearing it on a
 * mismatch. The static helpers format a finished string for display and fall back to the input
 * when it is too short.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp.Control
{
    public class MaskedTextBox : TextBox
    {
        //mask
        public TextBoxMask Mask { get; set; } //输入类型

        //数据验证的正则表达式
        public string strRegex { get; set; }

        public MaskedTextBox()
        {
            this.TextChanged += new TextChangedEventHandler(MaskedTextBox_TextChanged);
            PreviewTextInput += new TextCompositionEventHandler(MaskedTextBox_PreviewTextInput);
        }

        //输入的内容验证
        void MaskedTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            if (this.strRegex != null)
            {
                // Regex.Matches counts a match anywhere, so an unanchored pattern such as \d
                // accepts "a1b". Empty text always passes, which lets the cleared text through
                // when clearing raises this handler again.
                bool isValid = txtBox.Text.Length == 0 || (System.Text.RegularExpressions.Regex.Matches(txtBox.Text, this.strRegex).Count > 0);
                if (!isValid)
                {
                    MessageBox.Show("请输入正确的数据", "错误");
                    this.Text = "";
                }
            }
        }

        void MaskedTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled drops the typed text. Phone10Digit and ZipCode accept only numeric
            // characters, the other four listed masks accept digits and '-', and any other mask
            // accepts everything.
            switch (this.Mask)
            {
                case TextBoxMask.Phone10Digit:
                case TextBoxMask.ZipCode:
                    e.Handled = !e.Text.All(c => char.IsNumber(c));
                    break;
                case TextBoxMask.BankCard16:
                case TextBoxMask.IdCard:
                case TextBoxMask.Date:
                case TextBoxMask.DateRegex:
                    e.Handled = !e.Text.All(c => char.IsNumber(c) || c == '-');
                    break;

            }
        }

        //格式化显示内容
        public static string formatText(string MaskedNum, TextBoxMask mask)
        {
            switch (mask)
            {
                case TextBoxMask.Phone10Digit:
                    return FormatFor10DigitPhone(MaskedNum)?.ToString() ?? MaskedNum;
                case TextBoxMask.IdCard:
                    return FormatForSSN(MaskedNum)?.ToString() ?? MaskedNum;
            }
            return MaskedNum;
        }

        //电话号码格式：(区号)号码
        public static StringBuilder FormatFor10DigitPhone(string number)
        {

            // Example: "5551234567" becomes "(5551234567", then with ")" inserted at index 4 it
            // becomes "(555)1234567".
            if (number.Trim().Length < 10) return null;
            StringBuilder formatted = new StringBuilder(number);
            formatted.Insert(0, "(");
            formatted.Insert(4, ")");
            return formatted;
        }

        public static StringBuilder FormatForSSN(string number)
        {
            if (number.Trim().Length < 9) return null;
            StringBuilder formatted = new StringBuilder(number);
            // The dash at 6 goes in first so it does not shift the one at 3: "123456789" becomes
            // "123456-789" and then "123-456-789".
            formatted.Insert(6, "-");
            formatted.Insert(3, "-");
            return formatted;
        }

    }
}
