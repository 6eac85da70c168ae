/*
 * Runs a password entry dialog. On OK or Enter the typed password is compared with CheckPwd, and
 * only when they match is it stored for the current user through UserSvr.UpdatePwd. A mismatch
 * clears the box, shows a warning and puts the focus back on the input.
 */
using AppControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
	/// <summary>
	/// FrmInputPassword.xaml 的交互逻辑
	/// </summary>
	public partial class FrmInputPassword : FrmWinBase
	{
		#region PROPERTY
		public static readonly DependencyProperty TipProperty = ControlExtend.RegisterProperty("Tip", typeof(string), typeof(FrmInputPassword));
		public string Tip
		{
			get { return GetValue(TipProperty) as string; }
			set { SetValue(TipProperty, value); }
		}

		public static readonly DependencyProperty WarnInfoProperty = ControlExtend.RegisterProperty("WarnInfo", typeof(string), typeof(FrmInputPassword), string.Empty);
		public string WarnInfo
		{
			get { return GetValue(WarnInfoProperty) as string; }
			set { SetValue(WarnInfoProperty, value); }
		}

		private string pwd;
		public string Pwd
		{
			get { return pwd; }
			set { pwd = value; }
		}

		private string checkPwd;
		public string CheckPwd
		{
			// When CheckPwd has never been set it returns Pwd, so the comparison in btnOK_Click
			// always passes. Assigning CheckPwd makes the typed text have to equal that value.
			get
			{
				if (checkPwd == null) return Pwd;
				else return checkPwd;
			}
			set { checkPwd = value; }
		}
		#endregion

		public static readonly DependencyProperty MaxLengthProperty = ControlExtend.RegisterProperty("MaxLength", typeof(int), typeof(FrmInputPassword), 0);
		public int MaxLength
		{
			get { return (int)GetValue(MaxLengthProperty); }
			set { SetValue(MaxLengthProperty, value); }
		}

		public FrmInputPassword()
		{
			InitializeComponent();
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			Pwd = txtInput.Password;

			if (Pwd != CheckPwd)
			{
				txtInput.Clear();
                WarnInfo = "Inconsistent password, please re-enter!";
				txtInput.Focus();
				return;
			}
			else
			{
				// DialogResult is set only when the update returns true; on false the window stays
				// open and no message is shown.
				if (new UserSvr().UpdatePwd(Master.AppInfo.Username, Pwd))
				{
					DialogResult = true;
				}
			}
		}

		/// <summary>
		/// Enter and Escape call the button handlers with null arguments. Every other key clears
		/// the warning text box directly.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Enter:
					btnOK_Click(this, null);
					break;
				case Key.Escape:
					btnCancel_Click(this, null);
					break;
				default:
					txtWarnInfo.Text = "";
					break;
			}
		}
	}
}
