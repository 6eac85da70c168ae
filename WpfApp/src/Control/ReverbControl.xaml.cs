/*
 * Reverb panel that reads the current device's related info through CSysMess.CurDevConn and ties
 * one bypass button to six NewStyleSlider controls. The bypass state lives in the Reverb module's
 * EqBypass parameter. ResetButton copies that state into the button and the sliders' enablement,
 * while the click handler flips it and updates the same controls, so bypass on always means
 * sliders disabled.
 */
using DevOperate;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
	public partial class ReverbControl : UserControl
	{
		/// <summary>
		/// Both properties read CurDevConn on every access and are null when there is no current
		/// connection.
		/// </summary>
		public DevMess CurMess => CSysMess.CurDevConn?.Mess;

		public DevRelatedInfo DevRel => CSysMess.CurDevConn?.Rel;

		public ReverbControl()
		{
			InitializeComponent();
			CSysMess.CurDMChanged += CSysMess_CurDMChanged;
			SetLanguage();
			ResetButton();
		}

		public virtual void SetLanguage()
		{
		}
		private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
		{
		}

		private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
		{
			if (rel == null)
			{
				return;
			}
			// raised by the parser: the controls are set on their own thread
			Dispatcher.BeginInvoke(new Action(ResetButton));
		}

		private void slider_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (Visibility.Equals(Visibility.Visible))
			{
				Param singleParam = null;
				// Resolves the Param linked to the slider through its Tag and stores the new value
				// in tempValue; nothing happens while the panel is hidden or if no Param resolves.
				ControlExtend.GetValue(((Slider)sender).Tag, ref singleParam);
				if (singleParam != null)
				{
					singleParam.tempValue = e.NewValue;
				}
			}
		}

		internal void ResetButton()
		{
			bool bypassed = ((Parameter<bool>)DevRel[ModName.Reverb][ParamName.EqBypass]).Value == true;
			btnreverb_bypass.IsSelected = bypassed;
			SliderVolume.IsEnabled = !bypassed;
			SliderDry.IsEnabled = !bypassed;
			SliderHigh.IsEnabled = !bypassed;
			SliderLow.IsEnabled = !bypassed;
			SliderSDelay.IsEnabled = !bypassed;
			SliderTime.IsEnabled = !bypassed;
			// each slider's Param (its Tag): the reverb module's of the slider's name (SliderDry: reverb.dry)
			foreach (NewSlider slider in new[] { SliderVolume, SliderDry, SliderHigh, SliderLow, SliderSDelay, SliderTime })
				slider.Tag = new Param((ModName.Reverb + "." + slider.Name.Substring("Slider".Length)).ToLowerInvariant(), 0) { Owner = CurMess };
		}

		public void ReverbUpdateText()
		{
			SliderVolume.UpdateText();
			SliderDry.UpdateText();
			SliderHigh.UpdateText();
			SliderLow.UpdateText();
			SliderSDelay.UpdateText();
			SliderTime.UpdateText();
		}

		private void BtnReverB_ByPass_Click(object sender, RoutedEventArgs e)
		{
			if (!(sender is SelectableButton selectableButton))
			{
				return;
			}
			// ExtendSet writes the flipped value to the parameter, and the button and sliders are
			// then set to match without reading the parameter again.
			if (((Parameter<bool>)DevRel[ModName.Reverb][ParamName.EqBypass]).Value == true)
			{
				((Parameter<bool>)DevRel[ModName.Reverb][ParamName.EqBypass]).ExtendSet(false);
				btnreverb_bypass.IsSelected = false;
				SliderVolume.IsEnabled = true;
				SliderDry.IsEnabled = true;
				SliderHigh.IsEnabled = true;
				SliderLow.IsEnabled = true;
				SliderSDelay.IsEnabled = true;
				SliderTime.IsEnabled = true;
			}
			else if (((Parameter<bool>)DevRel[ModName.Reverb][ParamName.EqBypass]).Value == false)
			{
				((Parameter<bool>)DevRel[ModName.Reverb][ParamName.EqBypass]).ExtendSet(true);
				btnreverb_bypass.IsSelected = true;
				SliderVolume.IsEnabled = false;
				SliderDry.IsEnabled = false;
				SliderHigh.IsEnabled = false;
				SliderLow.IsEnabled = false;
				SliderSDelay.IsEnabled = false;
				SliderTime.IsEnabled = false;
			}
		}
	}
}
