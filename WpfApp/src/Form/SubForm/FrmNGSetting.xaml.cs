/*
 * Runs a noise gate dialog for a line input and two microphones. On load it reads the three gates
 * from the device and limits all six number boxes to the line gate's threshold and hold ranges. It
 * then shows each gate's current values and enabled state. OK copies the line values into the
 * first two Lines entries, builds a new list of gates from the form, sends that list to the sound
 * engine and closes. The three check boxes exclude each other, and the key handlers map Enter and
 * Escape to OK and Cancel while switching the master keyboard control.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;

using DevOperate;
using WpfApp.Control;
using AppControl;

namespace WpfApp.Form.SubForm
{
	/// <summary>
	/// FrmNGSetting.xaml 的交互逻辑
	/// </summary>
	public partial class FrmNGSetting : FrmWinBase
	{
		#region THRESHOLD / ATTACK
		/// <summary>
		/// These fields are filled in the Loaded handler from the line gate's parameter limits; the
		/// attack pair holds the range of MicNoiseGateHold.
		/// </summary>
		private float maxThrd = 0, minThrd = 0;
		private float maxAttack = 0, minAttack = 0;
		#endregion

		public FrmNGSetting()
		{
			InitializeComponent();

			Loaded += FrmNGSetting_Loaded;
		}

		private void FrmNGSetting_Loaded(object sender, RoutedEventArgs e)
		{
			// GlobalPara.EQMode picks which Lines entry is read and shown; the microphones are
			// always Mics entries 0 and 1.
			int index = GlobalPara.EQMode;
			// the gates shown, as the device has them now
			Master.Device.Lines[index].ReadNoiseGate();
			Master.Device.Mics[0].ReadNoiseGate();
			Master.Device.Mics[1].ReadNoiseGate();
			MicNoiseGate line = Master.Device.Lines[index].NoiseGate;
			MicNoiseGate mic0 = Master.Device.Mics[0].NoiseGate;
			MicNoiseGate mic1 = Master.Device.Mics[1].NoiseGate;

			cbxLine.IsChecked = line.NGEnabled;
			cbxMic0.IsChecked = mic0.NGEnabled;
			cbxMic1.IsChecked = mic1.NGEnabled;

			// Each lookup finds the parameter by its PRO_PARA_INDEX and takes the first match; the
			// line gate's limits are then applied to all three rows.
			var minThrdValue = line.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateThreshold).FirstOrDefault().Minimum;
			var maxThrdValue = line.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateThreshold).FirstOrDefault().Maximum;

			var minAttackValue = line.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateHold).FirstOrDefault().Minimum;
			var maxAttackValue = line.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateHold).FirstOrDefault().Maximum;

			maxThrd = maxThrdValue;
			minThrd = minThrdValue;
			maxAttack = maxAttackValue;
			minAttack = minAttackValue;

			#region LINE
			numLineThrd.Minimum = numMic0Thrd.Minimum = numMic1Thrd.Minimum = minThrd;
			numLineThrd.Maximum = numMic0Thrd.Maximum = numMic1Thrd.Maximum = maxThrd;
			numLineThrd.Value = line.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateThreshold).FirstOrDefault().Value;

			numLineAttack.Minimum = numMic0Attack.Minimum = numMic1Attack.Minimum = minAttack;
			numLineAttack.Maximum = numMic0Attack.Maximum = numMic1Attack.Maximum = maxAttack;
			numLineAttack.Value = line.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateHold).FirstOrDefault().Value;
			#endregion

			#region MIC 0
			numMic0Thrd.Value = mic0.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateThreshold).FirstOrDefault().Value;
			numMic0Attack.Value = mic0.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateHold).FirstOrDefault().Value;
			#endregion

			#region MIC 1
			numMic1Thrd.Value = mic1.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateThreshold).FirstOrDefault().Value;
			numMic1Attack.Value = mic1.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateHold).FirstOrDefault().Value;
			#endregion
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			#region CHANGE THRD/ ATTACK
			// The values are written to Lines[0] and Lines[1] whatever EQMode was on load, so both
			// line entries get the same threshold and hold. The Mics objects are not written here.
			Master.Device.Lines[0].NoiseGate.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateThreshold).FirstOrDefault().Value = (float)numLineThrd.Value;
			Master.Device.Lines[0].NoiseGate.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateHold).FirstOrDefault().Value = (float)numLineAttack.Value;

			Master.Device.Lines[1].NoiseGate.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateThreshold).FirstOrDefault().Value = (float)numLineThrd.Value;
			Master.Device.Lines[1].NoiseGate.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateHold).FirstOrDefault().Value = (float)numLineAttack.Value;
			#endregion

			// The microphone values reach the device only through this new list.
			List<MicNoiseGate> listNG = generalMicNgList();

			IXTEDORSoundEngine.Instance.devicesSetMicNoiseGates(listNG);

			DialogResult = true;
		}

		/// <summary>
		/// Builds new gate objects from the form's check boxes and number boxes; the device's own
		/// gate objects are not changed here.
		/// </summary>
		private List<MicNoiseGate> generalMicNgList()
		{
			List<MicNoiseGate> retList = new List<MicNoiseGate>();

			MicNoiseGate ngLine = new MicNoiseGate();
			ngLine.NGEnabled = (bool)cbxLine.IsChecked;
			ngLine.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateThreshold).FirstOrDefault().Value = (float)numLineThrd.Value;
			ngLine.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateHold).FirstOrDefault().Value = (float)numLineAttack.Value;

			MicNoiseGate ngMic0 = new MicNoiseGate();
			ngMic0.NGEnabled = (bool)cbxMic0.IsChecked;
			ngMic0.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateThreshold).FirstOrDefault().Value = (float)numMic0Thrd.Value;
			ngMic0.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateHold).FirstOrDefault().Value = (float)numMic0Attack.Value;

			MicNoiseGate ngMic1 = new MicNoiseGate();
			ngMic1.NGEnabled = (bool)cbxMic1.IsChecked;
			ngMic1.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateThreshold).FirstOrDefault().Value = (float)numMic1Thrd.Value;
			ngMic1.Param.Where(d => d.Index == (uint)PRO_PARA_INDEX.MicNoiseGateHold).FirstOrDefault().Value = (float)numMic1Attack.Value;
			// The list has six entries in this order: the same ngLine object four times, then mic
			// 0, then mic 1. The four line entries are one object and so share one set of values.
			retList.Add(ngLine);
			retList.Add(ngLine);
			retList.Add(ngLine);
			retList.Add(ngLine);
			retList.Add(ngMic0);
			retList.Add(ngMic1);
			return retList;
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		/// <summary>
		/// Enter and Escape turn keyboard control back on before closing; other keys are ignored
		/// here.
		/// </summary>
		private void txtKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Escape:
					Master.EnKeyboardControl();
					btnCancel_Click(this, null);
					return;
				case Key.Enter:
					Master.EnKeyboardControl();
					btnOK_Click(this, null);
					return;
				default:
					return;
			}
		}

		/// <summary>
		/// While the user types, other keys call DisKeyboardControl. Enter and Escape call
		/// EnKeyboardControl before closing, so both ways out turn it back on.
		/// </summary>
		private void txtAttack_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Escape:
					Master.EnKeyboardControl();
					btnCancel_Click(this, null);
					return;
				case Key.Enter:
					Master.EnKeyboardControl();
					btnOK_Click(this, null);
					return;
				default:
					Master.DisKeyboardControl();
					return;
			}
		}

		/// <summary>
		/// Handles keys the same way as txtAttack_PreviewKeyDown.
		/// </summary>
		private void txtThrd_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Escape:
					Master.EnKeyboardControl();
					btnCancel_Click(this, null);
					return;
				case Key.Enter:
					Master.EnKeyboardControl();
					btnOK_Click(this, null);
					return;
				default:
					Master.DisKeyboardControl();
					return;
			}
		}

		/// <summary>
		/// Checking the line box clears both mic boxes, and the two mic handlers do the same for
		/// the other boxes, so at most one box stays checked. Unchecking a box leaves none checked.
		/// </summary>
		private void cbxLine_Checked(object sender, RoutedEventArgs e)
		{
			if ((bool)cbxLine.IsChecked)
			{
				cbxMic0.IsChecked = false;
				cbxMic1.IsChecked = false;
			}
		}

		private void cbxMic0_Checked(object sender, RoutedEventArgs e)
		{
			if ((bool)cbxMic0.IsChecked)
			{
				cbxLine.IsChecked = false;
				cbxMic1.IsChecked = false;
			}
		}

		private void cbxMic1_Checked(object sender, RoutedEventArgs e)
		{
			if ((bool)cbxMic1.IsChecked)
			{
				cbxLine.IsChecked = false;
				cbxMic0.IsChecked = false;
			}
		}

	}
}
