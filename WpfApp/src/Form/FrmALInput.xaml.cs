/*
 * Shows and edits the input settings of up to eight channel strips, and keeps them in step with
 * the device. A static constructor builds source-name tables from the language texts. The instance
 * constructor keys the eight input controls by their Channel and fills the comInIndex list. On
 * load the page asks the device for each channel's parameters. Device and parser notifications
 * then route to SetDigital, SetSource, SetSenseLevel, ResetButton and ResetSlider, while user
 * picks in a source list go through InputSourceChange to MainWindow's SettingDialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DevOperate;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WpfApp.Control;
using System.Windows.Media.Media3D;
using System.Linq.Expressions;
using WpfApp.Operation;

namespace WpfApp.Form
{
	/// <summary>
	/// Interaction logic for FrmALInput
	/// </summary>
	public partial class FrmALInput : FrmBase
	{
		/// <summary>
		/// Read-only views of the eight XAML input controls; the constructor keys them by Channel
		/// into GainControlMap.
		/// </summary>
		public ALInputControl alIn0 { get { return _alIn0; } }
		public ALInputControl alIn1 { get { return _alIn1; } }
		public ALInputControl alIn2 { get { return _alIn2; } }
		public ALInputControl alIn3 { get { return _alIn3; } }
		public ALInputControl alIn4 { get { return _alIn4; } }
		public ALInputControl alIn5 { get { return _alIn5; } }
		public ALInputControl alIn6 { get { return _alIn6; } }
		public ALInputControl alIn7 { get { return _alIn7; } }
		/// <summary>
		/// Every method below takes the text before the first '_' of a key as the channel id, so a
		/// key without '_' makes Substring(0, -1) throw.
		/// </summary>
		Dictionary<string, ALInputControl> gainControlMap;
		public Dictionary<string, ALInputControl> GainControlMap { get { return gainControlMap; } set { gainControlMap = value; } }
		static public Dictionary<uint, string> InputSourceNames = new Dictionary<uint, string>();//输入源名称映射
		/// <summary>
		/// Keyed by the mode part of a language text, the text after its first comma. The "" key
		/// holds the sources with no mode. ResetSlider looks a table up by an InModeMap name, so a
		/// table is found only when that part equals the language name of an EIN_MODE.
		/// </summary>
		static public Dictionary<string, Dictionary<uint, string>> ChanInputSourceNames = new Dictionary<string, Dictionary<uint, string>>();
		static public Dictionary<uint, string> NoiseNames = new Dictionary<uint, string>();//噪声抑制名称映射
		static public Dictionary<int, string> InModeMap = new Dictionary<int, string>();//输入模式集--模拟、DSP、AES3/DANTE
		static public List<string> DanteChannel = new List<string>();
		static public List<string> NotAnalogChannel = new List<string>();
		/// <summary>
		/// Codes of the sources with no mode part. InputSourceChange reassigns this shared list to
		/// a de-duplicated copy.
		/// </summary>
		static public List<uint> _48VMap = new List<uint>();
		static public int danteNum = -1;
		static public int dsNum = -1;
		static public int aesNum = -1;
		/// <summary>
		/// The input modes and the sources, from the language table (group FrmALInput): the name of
		/// each EIN_MODE, and each source as "code=name,mode"; a source of no mode is in _48VMap.
		/// </summary>
		static FrmALInput()
		{
			MultiLang lang = new MultiLang();
			foreach (EIN_MODE mode in Enum.GetValues(typeof(EIN_MODE)))
				InModeMap[(int)mode] = lang.getByKeyV2("FrmALInput", mode.ToString());
			foreach (KeyValuePair<string, string> text in MultiLang.Texts)
			{
				if (!text.Key.StartsWith("FrmALInput/0x"))
					continue;
				// Convert.ToUInt32 with base 16 accepts the "0x" prefix, so the key
				// "FrmALInput/0x86" gives 134. A key that does not parse throws inside the static
				// constructor.
				uint code = Convert.ToUInt32(text.Key.Substring("FrmALInput/".Length), 16);
				// The appended comma makes a text without a mode give source[1] == "": "Mic"
				// becomes ["Mic", ""]. "Mic,ANALOG-A" gives ["Mic", "ANALOG-A", ""], and parts
				// after the second are ignored.
				string[] source = (text.Value + ",").Split(',');
				InputSourceNames[code] = source[0];
				if (!ChanInputSourceNames.ContainsKey(source[1]))
					ChanInputSourceNames[source[1]] = new Dictionary<uint, string>();
				ChanInputSourceNames[source[1]][code] = source[0];
				// A source with no mode goes both into the "" table and into _48VMap. SetSource
				// and ResetSlider read its display name from the "" table.
				if (source[1] == "")
					_48VMap.Add(code);
			}
		}
		public FrmALInput()
		{
			// Must run first, because the alIn properties return controls that InitializeComponent
			// creates. ToDictionary below throws if two controls share a Channel.
			this.InitializeComponent();
			// each channel's input control, by its channel ("{strip}_In")
			GainControlMap = new[] { alIn0, alIn1, alIn2, alIn3, alIn4, alIn5, alIn6, alIn7 }.ToDictionary(a => a.Channel);
			// Each item shows the source name and carries its code in Tag; InputSourceChange
			// parses that Tag back into the code.
			foreach (KeyValuePair<uint, string> source in InputSourceNames)
				comInIndex.Items.Add(new ComboBoxItem { Content = source.Value, Tag = source.Key });
		}
		/// <summary>
		/// The page opens: it reads from the device its channels' parameters that its input controls
		/// find (mode, source) and that it reads itself (input mode, sample rate, input source,
		/// digital gain, detection threshold).
		/// </summary>
		void FrmALInput_Loaded(object sender, RoutedEventArgs e)
		{
			foreach (KeyValuePair<string, ALInputControl> item in GainControlMap)
			{
				// For a key such as "A1_In" this gives "A1". The first two requests below are
				// built from the whole key, as "A1_InMode" and "A1_InSrc".
				string chan = item.Key.Substring(0, item.Key.IndexOf('_'));
				// Seven reads are requested per input control, covering mode, source, sample rate,
				// digital gain and detection threshold.
				foreach (string key in new[] { $"{item.Key}Mode", $"{item.Key}Src", DevMess.ChanKey(chan, "In.Mode"), DevMess.ChanKey(chan, "SampleRate"),
					DevMess.ChanKey(chan, "In.InSource"), DevMess.ChanKey(chan, "_InDsp.Digital"), DevMess.ChanKey(chan, "_InAna.DGExp_Threold") })
					CurMess.ReadParam(key);
			}
		}
		protected override void OnInChannelChanged()
		{
			foreach (KeyValuePair<string, ALInputControl> item in GainControlMap)
			{
				int idx = item.Key.IndexOf('_');
				String chan = item.Key.Substring(0, idx);
				// Rebinds each input control to the strip of its channel. FindGainControl throws
				// if GlobalVar.GainControlMap has no such channel.
				GainControl gc = FindGainControl(chan);
				item.Value.SetChannel(item.Key, gc);
				
			}
			
			// Buttons and sliders are refreshed after the rebinding so they act on the new strips,
			// and only then does the base class run.
			ResetButton();
			ResetSlider();
			base.OnInChannelChanged();
		}

		protected override void OnDeviceChanged(string guid, DevRelatedInfo rel, DevMess mess)
		{
			// The checks are independent, so one notification can trigger several updates.
			if (rel.changed.Find(d => d.t == "_InDsp.Digital") != null)
			{ //更改数字增益
				SetDigital(mess.device_chan, mess.device_data);
			}
			if (rel.changed.Find(d => d.t == "_In.InSource") != null)
			{ //更改输入源
				// mess.device_data is passed on as SetSource's mode argument, which SetSource
				// forwards to ResetAlSlider.
				SetSource(mess.device_chan, mess.device_data);
			} 
			if(rel.changed.Find(d => d.t == "_DECHO_INSEL.INDIV" || d.t == "_DECHO_INSEL.UTR" || d.t == "_DECHO_INSEL.SYS0"
					|| d.t == "_DECHO_INSEL.SYS1"|| d.t == "_DECHO_INSEL.AES") != null)
			{ //跟新模拟按钮状态
				// Any of the DECHO_INSEL input-select flags refreshes the buttons of the changed
				// channel only.
				ResetButton(mess.device_chan);
			}
			
			if(rel.changed.Find(d => d.t == "_InAna.DGExp_Threold") != null)
			{//检测门限
				SetSenseLevel(mess.device_chan, mess.device_data);
			}
			if(rel.changed.Find(d => d.t == "_DECHO_INSEL.SRC") != null)
			{
				SetSource(mess.device_chan, mess.device_data);
				// A change of the echo source also redraws the sliders and lists, because
				// ResetSlider rebuilds them from the start channel.
				ResetSlider();
			}
		}
		protected override void OnDMChanged(string guid, DevRelatedInfo rel, DevMess mess)
		{
			// the parser reports the device's parameters as a data change: OnDeviceChanged handles them
			OnDeviceChanged(guid, rel, mess);
			// A change of input mode or input group, in any of the INDIV, UTR or SYS blocks,
			// affects every selected channel, so all buttons and sliders are rebuilt.
			if (rel.changed.Find(d => d.t == "INDIV.ABEIN" || d.t == "UTR.ABEIN" || d.t == "SYS.ABEIN" || d.t == "INDIV.AINMOD" || d.t == "UTR.AINMOD" || d.t == "SYS.AINMOD") != null)
			{ //更改输入模式、输入组
				ResetButton();
				ResetSlider();
			}
			if(rel.changed.Find(d => d.t == "INDIV.BYPASS" || d.t == "UTR.BYPASS" || d.t == "SYS.BYPASS") != null)
			{
				// On a bypass change the start channel's source is reselected, with 0 passed as
				// the mode to ResetAlSlider.
				SetSource(MainWindow._mw._config.InCurChannel._StartChan, 0);
			}
			
		}
		internal void ResetButton()
		{
			// _CurChanID is a comma-separated list of the selected channels, e.g. "A1,A2", and
			// each one is refreshed in turn.
			string chans = MainWindow._mw._CurChanID;
			string[] chan = chans.Split(',');
			foreach (var item in chan)
				ResetButton(item);
		}
		internal void ResetButton(string chan)
		{
			// Matches map keys whose channel part equals chan exactly. An unknown chan does
			// nothing.
			foreach (KeyValuePair<string, ALInputControl> item in GainControlMap)
			{
				int idx = item.Key.IndexOf('_');
				String keyChan = item.Key.Substring(0, idx);
				if (chan != keyChan)
					continue;

				item.Value.ResetButton(item.Key);
			}
		}
		internal void SetSenseLevel(string chan, int idx)
		{

			// The value is applied only when chan is among the selected channels. idx is the
			// threshold value written to the strip's slider, not a position.
			string chans = MainWindow._mw._CurChanID;
			string[] selection = chans.Split(',');
			foreach (var item in selection)
			{
				if (chan != item)
					continue;

				GainControl gc = FindGainControl(item);
				gc.slider.Value = idx;
			}
		}

		internal void ResetSlider()
		{
			// Mode, source and bypass are all read from the start channel of the current input
			// selection, and every strip handled below uses them.
			InputParam ip = MainWindow._mw._config.InCurChannel;
			string start = ip._StartChan;
			string basePath = "InDsp.";
			uint mode = GetInMode(ip._StartChan);
			uint src = MainWindow._mw.DevInfo.GetUInt(ip._StartChan, "In.InSource");
			uint vBypass = MainWindow._mw.DevInfo.GetUInt(ip._StartChan, $"{basePath}BYPASS");
			// This is the Dante case: AES3 mode on a Dante start channel whose Ver has its low two
			// bits equal to 2 (Ver 6 gives 6 & 3 = 2). The output tab then enables the Dante trim
			// and disables AES3 attenuation.
			if (mode == (uint)EIN_MODE.AES3 && AbstractDevice.IsDanteChan(start) && (ip.Ver & 3) == 2)
			{
				MainWindow._mw._Main._tabOut._txtAES3Att.IsEnabled = false;
				MainWindow._mw._Main._tabOut._comDante.IsEnabled = true;
				MainWindow._mw._Main._tabOut._txtDante.IsEnabled = true;
				MainWindow._mw._Main._tabOut._comPreUltra.IsEnabled = false;
				MainWindow._mw._Main._tabOut._txtPreUltra.IsEnabled = false;
				// When DevSource for sendIP is 2, this block is skipped and basePath stays
				// "InDsp.".
				if (!(MainWindow._mw._config.DevSource[MainWindow.sendIP] == 2))
				{
					if (MainWindow._mw._config.OutCurChannel._IsMainDev)
						basePath = "SOUT_NMOD.";
					else
						basePath = "SUBOUT.";
					// PreUltra is enabled only when the selection string equals that device's
					// master channel string exactly.
					if (MainWindow._mw._config.ChanMaster[MainWindow.sendIP] != MainWindow._mw._CurChanID)
					{
						MainWindow._mw._Main._tabOut._comPreUltra.IsEnabled = false;
						MainWindow._mw._Main._tabOut._txtPreUltra.IsEnabled = false;
					}
					else
					{
						MainWindow._mw._Main._tabOut._comPreUltra.IsEnabled = true;
						MainWindow._mw._Main._tabOut._txtPreUltra.IsEnabled = true;
					}
				}

				UInt32 dgtTrim = MainWindow._mw.DevInfo.GetUInt(ip._StartChan, $"{basePath}DGTtrim");
				// The trim is stored offset by 0x800000: 0x800000 shows "0", 0x80000A shows "10"
				// and 0x7FFFF6 shows "-10".
				MainWindow._mw._Main._tabOut._txtDante.Text = ((Int32)dgtTrim - 0x800000).ToString();
			}
			else
			{
				if (!(MainWindow._mw._config.DevSource[MainWindow.sendIP] == 2))
				{
					MainWindow._mw._Main._tabOut._txtAES3Att.IsEnabled = true;
					MainWindow._mw._Main._tabOut._comDante.IsEnabled = true;
					MainWindow._mw._Main._tabOut._txtDante.IsEnabled = false;
					MainWindow._mw._Main._tabOut._txtPreUltra.IsEnabled = true;
					MainWindow._mw._Main._tabOut._comPreUltra.IsEnabled = true;
				}

				MainWindow._mw._Main._tabOut._txtDante.Text = "±0";
			}



			// Strips are chosen by the first character of their channel id, so start "B2" also
			// resets "B1" and "B3".
			foreach (KeyValuePair<string, ALInputControl> item in GainControlMap)
			{
				int idx = item.Key.IndexOf('_');
				String chan = item.Key.Substring(0, idx);
				if (chan[0] != ip._StartChan[0])
					continue;

				GainControl gc = FindGainControl(chan);
				gc.ResetAlSlider(mode, vBypass);
				gc.ResetDgSlider();
				gc.IsEnabled = true;
			}
			string soft0 = MainWindow._mw.DevInfo.GetStr(ip._StartChan, "Device_Soft");
			// When the device software text is not listed in AbstractDevice._48vSwitch, the 48V
			// switch is enabled and its red indicator hidden.
			if (!AbstractDevice._48vSwitch.Contains(soft0))
			{
				foreach (KeyValuePair<string, ALInputControl> item in GainControlMap)
				{
					int idx = item.Key.IndexOf('_');
					String chan = item.Key.Substring(0, idx);
					if (chan[0] != ip._StartChan[0])
						continue;
					GainControl gc = FindGainControl(chan);
					gc.sw48.IsEnabled = true;
					gc.red48.Visibility = Visibility.Hidden;
				}
			}

			// DIGITAL and AES3 return here. That skips the source lists, the digital gain and
			// threshold, and the version-based visibility below.
			if (mode == (uint)EIN_MODE.DIGITAL || mode == (uint)EIN_MODE.AES3)
				return;

			// Strips are handled in order of id length, 1 to 3 characters, so shorter ids are done
			// first. Ids longer than 3 characters are not handled by this loop.
			for (int idLength = 1; idLength <= 3; idLength++)
			{
				foreach (KeyValuePair<string, ALInputControl> item in GainControlMap)
				{
					int i = item.Key.IndexOf('_');
					String chan = item.Key.Substring(0, i);

					if (chan[0] != ip._StartChan[0])
						continue;
					if (chan.Length != idLength)
						continue;

					GainControl gc = FindGainControl(chan);
					//项目名称、模拟、dsp、AES3/DANTE  
					if (mode == (uint)EIN_MODE.AE)
						mode = 1;
					if (mode == (uint)EIN_MODE.DE)
						mode = 0;
					if (mode == (int)EIN_MODE.AES3)
						mode = 2;
					// The list is refilled with KeyValuePair<uint, string> items from the mode's
					// table; FindComboItem matches these by Key.
					if (ChanInputSourceNames.ContainsKey(InModeMap[(int)(EIN_MODE)mode]) == true)
					{
						gc.comSource.Items.Clear();
						foreach (var chanInSource in ChanInputSourceNames[InModeMap[(int)(EIN_MODE)mode]])
							gc.comSource.Items.Add(chanInSource);
					}
					// A no-mode source is appended so it can be shown even though the mode's table
					// lacks it. src is the start channel's source, the same for every strip.
					if (_48VMap.Contains(src))
						gc.comSource.Items.Add(new KeyValuePair<uint, string>(src, FrmALInput.ChanInputSourceNames[""][src]));
					// A nonzero source not in _48VMap is shown by its name from the "ANALOG-A"
					// table. First() throws if no entry there has that name.
					if (_48VMap.Contains(src) != true && 0 != src)
						gc.comSource.Text = FrmALInput.ChanInputSourceNames["ANALOG-A"].Where(p => p.Value == InputSourceNames[src]).First().Value;
					else
						gc.comSource.Text = InputSourceNames[src];


					// The processing lists are disabled for "AES3", "DANTE" and "None". Otherwise
					// they are enabled only when DevSource is not 2, and at 2 they keep their
					// state.
					if (gc.comSource.Text == "AES3" || gc.comSource.Text == "DANTE" || gc.comSource.Text == "None")
					{
						gc.comDecho.IsEnabled = false;
						gc.comNS.IsEnabled = false;
						gc.comNum.IsEnabled = false;
						gc.comEqin.IsEnabled = false;
						gc.comAttn.IsEnabled = false;
					}
					else
					{
						if (MainWindow._mw._config.DevSource[MainWindow.sendIP] != 2)
						{
							gc.comDecho.IsEnabled = true;
							gc.comNS.IsEnabled = true;
							gc.comNum.IsEnabled = true;
							gc.comEqin.IsEnabled = true;
							gc.comAttn.IsEnabled = true;
						}
					}


					// Digital gain and threshold come from the cached DevInfo. They reach a strip
					// only if its channel is selected.
					SetDigital(chan, MainWindow._mw.DevInfo.GetInt(chan, "_InDsp.Digital"));
					SetSenseLevel(chan, MainWindow._mw.DevInfo.GetInt(chan, "_InAna.DGExp_Threold"));
				}
			}

			// Only digits, '-' and '.' are kept, so "V4.10" becomes "4.10", read as 4.1, which is
			// the middle tier. A text with no digits leaves "", and float.Parse throws.
			string soft = MainWindow._mw.DevInfo.GetStr(ip._StartChan, "Device_Soft");
			StringBuilder sbSoft = new StringBuilder();
			foreach (char c in soft)
			{
				if (Char.IsDigit(c) || c == '-' || c == '.')
					sbSoft.Append(c);
			}

			float fSoft = float.Parse(sbSoft.ToString(), System.Globalization.CultureInfo.InvariantCulture);
			// Below 4.08 the number and EQ-in lists are hidden. Below 4.99 only the number list
			// shows, and from 4.99 both show.
			if (fSoft < 4.08f)
			{
				foreach (KeyValuePair<string, ALInputControl> item in GainControlMap)
				{
					int idx = item.Key.IndexOf('_');
					String chan = item.Key.Substring(0, idx);
					if (chan[0] != ip._StartChan[0])
						continue;

					GainControl gc = FindGainControl(chan);
					gc.comNum.Visibility = Visibility.Hidden;
					gc.logoNum.Visibility = Visibility.Hidden;
					gc.comEqin.Visibility = Visibility.Hidden;
					gc.logoEqin.Visibility = Visibility.Hidden;
				}
			}
			else if (fSoft < 4.99f)
			{
				foreach (KeyValuePair<string, ALInputControl> item in GainControlMap)
				{
					int idx = item.Key.IndexOf('_');
					String chan = item.Key.Substring(0, idx);
					if (chan[0] != ip._StartChan[0])
						continue;

					GainControl gc = FindGainControl(chan);
					gc.comNum.Visibility = Visibility.Visible;
					gc.logoNum.Visibility = Visibility.Visible;
					gc.comEqin.Visibility = Visibility.Hidden;
					gc.logoEqin.Visibility = Visibility.Hidden;
				}
			}
			else
			{
				foreach (KeyValuePair<string, ALInputControl> item in GainControlMap)
				{
					int idx = item.Key.IndexOf('_');
					String chan = item.Key.Substring(0, idx);
					if (chan[0] != ip._StartChan[0])
						continue;

					GainControl gc = FindGainControl(chan);
					gc.comNum.Visibility = Visibility.Visible;
					gc.logoNum.Visibility = Visibility.Visible;
					gc.comEqin.Visibility = Visibility.Visible;
					gc.logoEqin.Visibility = Visibility.Visible;
				}
			}

		}
		//获取设备通道对应的ChanInputSourceNames
		internal void FindComboItem(string chan, MyComboBox comSource)
		{
			// The list ResetSlider fills (each source's code and name): the channel's source is
			// selected.
			UInt32 src = MainWindow._mw.DevInfo.GetUInt(chan, "_In.InSource", false);
			// Items that are not KeyValuePair<uint, string> are skipped. If no item matches, the
			// selection is left unchanged.
			foreach (object d in comSource.Items)
			{
				if (d is KeyValuePair<uint, string> source && source.Key == src)
					comSource.SelectedItem = d;
			}
		}
		internal void SetDigital(string chan, int dgt)
		{
			string chans = MainWindow._mw._CurChanID;
			string[] selection = chans.Split(',');
			foreach (var item in selection)
			{
				if (chan != item)
					continue;

				GainControl gc = FindGainControl(item);
				gc.slider_dig.Value = dgt;
				// After the slider takes the device value, the text box is marked unmodified.
				if (gc.txt_dig is MyTextBox)
				{
					(gc.txt_dig as MyTextBox).IsModified = false;
				}
			}
		}
		internal void SetSource(string chan, uint mode)
		{
			string chans = MainWindow._mw._CurChanID;
			string[] selection = chans.Split(',');
			foreach (var item in selection)
			{
				if (chan != item)
					continue;

				GainControl gc = FindGainControl(item);
				UInt32 src = MainWindow._mw.DevInfo.GetUInt(item, "_In.InSource", false);
				uint vBypass = MainWindow._mw.DevInfo.GetUInt(item, "_InDsp.BYPASS");
				// A source found in a mode table is selected in the list. A no-mode source is set
				// by its text from the "" table instead.
				if (_48VMap.Contains(src) != true)
					FindComboItem(item, gc.comSource);
				else
					gc.comSource.Text = FrmALInput.ChanInputSourceNames[""][src];
				// ResetAlSlider gets the caller's mode and this channel's bypass, and the
				// channel's buttons are then refreshed.
				gc.ResetAlSlider(mode, vBypass);
				ResetButton(item);
			}
		}
		void InputSourceChange(string chans, RoutedEventArgs e)
		{
			string[] chans1 = chans.Split(',');
			if (e.OriginalSource is MyComboBox)
			{
				int position = (e.OriginalSource as MyComboBox).SelectedIndex; 
				// -1 means nothing is selected, so nothing is sent.
				if (position == -1)
					return;
				if ((e.OriginalSource as MyComboBox).Name == "comSource")
				{
					_48VMap = _48VMap.Distinct().ToList();
					uint index = 0;
					// The list position, not a code, is tested against _48VMap. When it is absent,
					// SelectedValue must be a boxed uint for the cast to succeed; otherwise
					// ItemIndex is used as the code.
					if(_48VMap.Contains((uint)position) != true)
					{
						index = (uint)(e.OriginalSource as MyComboBox).SelectedValue;
					}
					else
					{
						index = (e.OriginalSource as MyComboBox).ItemIndex;
					}
					// Source 0x86 is refused, with a message and no write, when the first selected
					// channel's SampleRate text contains "192K".
					if(index == 0x86)
					{
						String rate = MainWindow._mw.DevInfo.GetStr(chans1[0], "SampleRate");
						if(rate.Contains("192K"))
						{
							MainWindow._mw._MessageTxt.ShowMessage("Please change the sample rate from 192k to 44.1k/48k/88.2k/96k.", true);
							return;
						}
					}
					MainWindow._mw.SettingDialog(chans1, "In.InSource", index);

                    // The loop body acts at most once: when index is 0x80–0x87 but not 0x84 and
                    // the device's channel map has it, DECHO_INSEL.SRC is set to its last
                    // character minus 0x31, so '3' (0x33) gives 2 and '1' gives 0.
                    for (uint i = 0x80; i < 0x88; i++)
                    {
                        if (i == index && i != 0x84)
                        {
                            if (MainWindow._mw._config._DevCallVC[MainWindow._mw._CurDevIdentify]._DevChanMap.TryGetValue(index, out string s))
                                MainWindow._mw.SettingDialog(chans1, "DECHO_INSEL.SRC", ((uint)s.Last() - 0x31));
                        }
                    }

					// comInIndex is moved to match the code just written.
					if (_48VMap.Contains((uint)position) != true)
						comInIndex.SelectedIndex = (int)index;
					else
						comInIndex.SelectedIndex = (int)(e.OriginalSource as MyComboBox).ItemIndex;

                    return;
				}
			}
			if (e.OriginalSource == comInIndex)
			{
				int position = (e.OriginalSource as MyComboBox).SelectedIndex; 
				if (position == -1)
					return;
				// Tag holds the source code that the constructor stored with each item.
				int index = int.Parse((comInIndex.SelectedValue as ComboBoxItem).Tag.ToString());
				MainWindow._mw.SettingDialog(chans1, "In.InSource", (uint)index);

                for (uint i = 0x80; i < 0x88; i++)
                {

                    if (i == index && i != 0x84)
                    {
                        if (MainWindow._mw._config._DevCallVC[MainWindow._mw._CurDevIdentify]._DevChanMap.TryGetValue((uint)index, out string s))
                            MainWindow._mw.SettingDialog(chans1, "DECHO_INSEL.SRC", ((uint)s.Last() - 0x31));
                    }
                }

				// The code picked here is mirrored into comSource.
				if (_48VMap.Contains((uint)index))
					comSource.SelectedIndex = (int)(e.OriginalSource as MyComboBox).ItemIndex;
				else
					comSource.SelectedIndex = index;
                return;
			}
		}

		// the strip of a channel, its input mode, and the user's choice of source
		/// <summary>The channel strip of chan.</summary>
		GainControl FindGainControl(string chan)
		{
			// Throws KeyNotFoundException for a channel that has no strip.
			return GlobalVar.GainControlMap[chan];
		}
		/// <summary>The input mode (an EIN_MODE) the current device keeps for chan.</summary>
		uint GetInMode(string chan)
		{
			return MainWindow._mw.DevInfo.GetUInt(chan, "In.Mode");
		}
		/// <summary>A source picked by the user goes to the selected channels.</summary>
		void InputSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Selection changes are written to the device only while IsDrapDown is true; others
			// are ignored.
			if ((sender as MyComboBox).IsDrapDown)
				InputSourceChange(MainWindow._mw._CurChanID, e);
		}
	}
}
