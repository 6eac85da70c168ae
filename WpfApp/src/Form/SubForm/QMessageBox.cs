namespace WpfApp.Form.SubForm
{
    /// <summary>The lock prompt of a dialog (FrmWinBase.LockVerify): LockMsg says what the password is asked for.</summary>
    public class QMessageBox
    {
        public string LockMsg;
    }
}
