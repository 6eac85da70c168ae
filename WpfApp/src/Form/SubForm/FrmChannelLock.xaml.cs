/*
 * Sets a protection password on either a ProEQLock or a ChannelPreset. OK requires a non-blank
 * password typed the same way twice, stores Word.Encryptor.Encrypt of it in ProtectPwd of
 * whichever target was given, locks the current device with it, and closes with DialogResult
 * true. Each constructor sets the password box width to 96 for the CN and TW languages.
 */
using DevOperate;
using DevOperate.Section;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmChannelLock.xaml 的互動邏輯
    /// </summary>
    public partial class FrmChannelLock : FrmWinBase
    {
        ProEQLock PresetLock;
        ChannelPreset ChannelPreset;
        public FrmChannelLock()
        {
            InitializeComponent();
            txtConfirmPwd.SetBinding(TextBlock.NameProperty, "confirmPassword");
            txtPwd.SetBinding(TextBlock.NameProperty, "password");
            if (DataBase.Language == DevOperate.Language.CN)
            {
                tbxPwd.Width = 96;
            }
            else if (DataBase.Language == DevOperate.Language.TW)
            {
                tbxPwd.Width = 96;
            }
        }

        public FrmChannelLock(DevMess dm, ProEQLock prelock)
        {
            InitializeComponent();
            txtConfirmPwd.SetBinding(TextBlock.NameProperty, "confirmPassword");
            txtPwd.SetBinding(TextBlock.NameProperty, "password");
            if (DataBase.Language == DevOperate.Language.CN)
            {
                tbxPwd.Width = 96;
            }
            else if (DataBase.Language == DevOperate.Language.TW)
            {
                tbxPwd.Width = 96;
            }

            // A null argument is replaced by a new ProEQLock, so OK always has a target; the
            // parameterless constructor leaves both targets null, and then OK only sets
            // DialogResult.
            PresetLock = prelock ?? new ProEQLock();
        }

        public FrmChannelLock(DevMess dm, ChannelPreset prelock)
        {
            InitializeComponent();
            txtConfirmPwd.SetBinding(TextBlock.NameProperty, "confirmPassword");
            txtPwd.SetBinding(TextBlock.NameProperty, "password");
            if (DataBase.Language == DevOperate.Language.CN)
            {
                tbxPwd.Width = 96;
            }
            else if (DataBase.Language == DevOperate.Language.TW)
            {
                tbxPwd.Width = 96;
            }

            // Each constructor sets only one of the two targets, so OK writes to a single object.
            ChannelPreset = prelock ?? new ChannelPreset();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // A blank or mismatched entry returns with the window still open and nothing stored.
            if (string.IsNullOrWhiteSpace(tbxPwd.Password) || tbxPwd.Password != tbxConfirmPwd.Password)
            {
                return;
            }
            else
            {
                if (PresetLock is not null)
                {
                    PresetLock.ProtectPwd = Word.Encryptor.Encrypt(tbxPwd.Password);
                    DataBase.MainDev.Lock(PresetLock);
                }
                if (ChannelPreset is not null)
                {
                    ChannelPreset.ProtectPwd = Word.Encryptor.Encrypt(tbxPwd.Password);
                    DataBase.MainDev.Lock(ChannelPreset);
                }

                // Set after the password is stored, so a caller that sees true can read ProtectPwd
                // from the object it passed in.
                DialogResult = true;
            }
        }
    }
}
