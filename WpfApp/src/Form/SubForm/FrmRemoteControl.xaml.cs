/*
 * Runs a power remote dialog. Its On and Off buttons call KeyStart or KeyStop on Master.Device and
 * update the status text, but only while GlobalPara.WorkMode is OnLine; at construction the button
 * states and text are set from the work mode.
 */
using System.Windows;
using System.Windows.Controls;
using AppControl;
using DevOperate;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
	/// <summary>
	/// FrmRemoteControl.xaml 的交互逻辑
	/// </summary>
	public partial class FrmRemoteControl : FrmWinBase
	{
		public FrmRemoteControl()
		{
			InitializeComponent();
			ResetButton();
		}

		private void ResetButton()
		{
			if (GlobalPara.WorkMode == DevWorkMode.OnLine)
			{
				txtPower.Text = ControlTools.GetText("STATUS_POWER_ON");
				btnOn.IsSelected = true;
				btnOff.IsSelected = false;
            }
			else
            {
				txtPower.Text = "";
				btnOn.IsSelected = false;
				btnOff.IsSelected = false;
			}
		}

		private void btnOn_Click(object sender, RoutedEventArgs e)
		{
			// When offline, the click does nothing. When online, the text changes even if
			// Master.Device is null, and the buttons' IsSelected states are not changed.
			if (GlobalPara.WorkMode == DevWorkMode.OnLine)
			{
				if (Master.Device != null)
					Master.Device.KeyStart();

				txtPower.Text = ControlTools.GetText("STATUS_POWER_ON");
			}
		}

		private void btnOff_Click(object sender, RoutedEventArgs e)
        {
			if (GlobalPara.WorkMode == DevWorkMode.OnLine)
			{
				if (Master.Device != null)
					Master.Device.KeyStop();

				txtPower.Text = ControlTools.GetText("STATUS_POWER_OFF");
			}
        }

	}
}
