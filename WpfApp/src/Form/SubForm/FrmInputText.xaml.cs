/*
 * Modal prompt for one text value: the box starts with FixText, OK stores the typed text in Value
 * and returns true, and Cancel returns false.
 */
using System.Windows;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>Asks for a text: Tip says what, FixText is what the box starts with, Value what OK took.</summary>
    public partial class FrmInputText : FrmWinBase
    {
        public static readonly DependencyProperty TipProperty = ControlExtend.RegisterProperty("Tip", typeof(string), typeof(FrmInputText));
        public string Tip
        {
            get { return GetValue(TipProperty) as string; }
            set { SetValue(TipProperty, value); }
        }

        public static readonly DependencyProperty MaxLengthProperty = ControlExtend.RegisterProperty("MaxLength", typeof(int), typeof(FrmInputText), 0);
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// Reads and writes the text box itself, so a value set before showing becomes the starting
        /// text, and after Cancel it still holds what was typed.
        /// </summary>
        public string FixText
        {
            get { return txtInput.Text; }
            set { txtInput.Text = value; }
        }

        public string Value { get; private set; }

        public FrmInputText()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, so Value is captured
            // first; after Cancel it stays null.
            Value = txtInput.Text;
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
