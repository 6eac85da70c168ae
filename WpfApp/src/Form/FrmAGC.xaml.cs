using DevOperate;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Control;
using System.Windows.Shapes;

namespace WpfApp.Form
{
    /// <summary>
    /// FrmAGC.xaml 的交互逻辑
    /// </summary>
    public class FrmAGC : FrmBase, System.Windows.Markup.IComponentConnector
    {
        public static readonly DependencyProperty ChannelTypeProperty = ControlExtend.RegisterProperty(
    "ChannelType", typeof(string), typeof(FrmAGC), "Input"
  );
        public static readonly DependencyProperty SliderBrushProperty = ControlExtend.RegisterProperty(
    "SliderBrush", typeof(Brush), typeof(FrmAGC), null
);
        #region attribute
        private SelectableButton _btnAGCEnable;
        private TextSlider _sliderTargetThrd;
        private TextSlider _sliderRatio;
        private TextSlider _sliderAttackThrd;
        private TextSlider _sliderRelease;
        private TextSlider _sliderAttack;
        private Chart _chart;
        private Grid _gridAGC;
        private MyGrid _myGrid;
        private Dictionary<string, SelectableButton> btnChanList = new Dictionary<string, SelectableButton>();
        private Dictionary<string, string> chanList = new Dictionary<string, string>();
        private Dictionary<string, decimal[]> thrdRange = new Dictionary<string, decimal[]>();
        private string[] linkChans = new string[0];
        private double minValue = 0;
        private double maxValue = 0;
        private double virtualMinValue = 0;
        private double virtualMaxValue = 0;
        private Dictionary<string, Stack> dicStack = new Dictionary<string, Stack>();
        private Dictionary<string, Stack> dicRelStack = new Dictionary<string, Stack>();
        private System.Timers.Timer updateTimer = new System.Timers.Timer(50) { AutoReset = false };
        private bool _contentLoaded;
        #endregion
        public FrmAGC()
        {
            this.InitializeComponent();
            // the channel buttons, each named as its Tag, with their undo stacks and their curves on the
            // chart, which is each channel's chart ("chart" and the channel without "Channel")
            foreach (SelectableButton btn in ((Panel)myGrid.Content).Children)
            {
                this.btnChanList[btn.Name = (string)btn.Tag] = btn;
                this.dicStack[this.ChannelType + btn.Name.Replace("Channel", "")] = new Stack();
                this.dicRelStack[this.ChannelType + btn.Name.Replace("Channel", "")] = new Stack();
                this.chart.GetLine(btn.Name.Replace("Channel", "") + "_AGCEnable");
                this.RegisterName("chart" + btn.Name.Replace("Channel", ""), this.chart);
            }
            grdFrmContent.Children.Add(myGrid);
            this.IsVisibleChanged += FrmAGC_IsVisibleChanged;
            // the refresh reads the page's controls, so it runs on the page's thread
            this.updateTimer.Elapsed += (s, e) => this.Dispatcher.BeginInvoke(new Action(() => this.UpdateTimer_Elapsed(s, e)));
        }

        /// <summary>
        /// The page on the panel it is shown on: a StackPanel with the page and each channel's small
        /// AGC panel, named "gridChannel" and the channel without "Channel" (gridChannelInput_0, ...),
        /// where the page looks them up (this.Parent).
        /// </summary>
        public static FrmAGC OnPanel()
        {
            FrmAGC page = new FrmAGC();
            StackPanel panel = new StackPanel();
            panel.Children.Add(page);
            foreach (string chan in page.btnChanList.Keys)
                panel.Children.Add(new SmallAGCControl { Name = "gridChannel" + chan.Replace("Channel", "") });
            return page;
        }

        private void FrmAGC_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!this.IsVisible)
                return;
            // shown: the device's AGC values, its panels' and its channels' links are read, and shown once they are in (OnDMChanged)
            AGC.Instance().ReadShown(this.CurMess, this.ChannelType, this.btnChanList.Keys.ToArray());
            this.updateTimer.Start();
        }

        protected override void OnDMChanged(string guid, DevRelatedInfo devRel, DevMess mess)
        {
            this.updateTimer.Start();
        }

        #region public property
        public string ChannelType
        {
            get
            {
                return this.GetValue(ChannelTypeProperty) as string;
            }
            set
            {
                this.SetValue(ChannelTypeProperty, value);
            }
        }

        public string Channel
        {
            get
            {
                foreach (var dic in this.btnChanList)
                {
                    if (dic.Value.IsSelected)
                    {
                        return dic.Key;
                    }
                }
                return "";
            }
        }

        public Brush SliderBrush
        {
            get
            {
                {
                    return this.GetValue(SliderBrushProperty) as Brush;
                }
            }
            set
            {
                this.SetValue(SliderBrushProperty, value);
            }
        }
        private MyGrid myGrid => _myGrid;
        private SelectableButton btnAGCEnable => _btnAGCEnable;
        private TextSlider sliderAttack => _sliderAttack;
        private TextSlider sliderRatio => _sliderRatio;
        private TextSlider sliderAttackThrd => _sliderAttackThrd;
        private TextSlider sliderTargetThrd => _sliderTargetThrd;
        private TextSlider sliderRelease => _sliderRelease;
        private Grid gridAGC => _gridAGC;
        private Chart chart => _chart;
        private Chart gridChartHelper => _chart;
        private TextBlock guiUnSyncTip => this.FindName("guiUnSyncTip") as TextBlock;
        private bool IsLinked => this.linkChans.Length > 0;
        /// <summary>Whether the channels are set together (the page's host sets it).</summary>
        public bool IsMuteSetChecked { get; set; }
        /// <summary>The curve the sliders give: from (attack threshold, release) to (attack + target threshold, release + attack).</summary>
        private Point[] BaseParam => new[] { new Point(sliderAttackThrd.Value, sliderRelease.Value),
            new Point(sliderAttackThrd.Value + sliderTargetThrd.Value, sliderRelease.Value + sliderAttack.Value) };
        #endregion
        #region function

        private void SliderResetLine(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (sender is Chart chart)
            {
                var smallAGCEnable = (this.Parent as StackPanel).Children.OfType<SmallAGCControl>()
                    .Single(p => p.Name.Replace("gridChannel", "") == chart.Name.Replace("chart", ""))
                    .btnEnable.IsSelected;
                FrmBase.ResetSliderInfo(this.BaseParam, this.gridChartHelper, chart,
                    this.gridChartHelper.linesDic[$"{chart.Name.Replace("chart", "")}_AGCEnable"] as Line, !chart.IsPointMoving && smallAGCEnable);
            }
        }

        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!this.IsVisible)
            {
                Debug.WriteLine("UpdateTimer_Elapsed not visible:");
                return;
            }
            try
            {
                var setpt = this.Channel;
                if (setpt == "") return;
                var devPara = DevPara.GetInstance();
                if (DevPara.GetInstance().setpt[0] == null) return;
                var infor = devPara.setpt[0].GetType().GetProperty(this.ChannelType)
                  .GetValue(devPara.setpt[0]).GetType().GetProperty(setpt).GetValue(devPara.setpt[0].GetType().GetProperty(this.ChannelType).GetValue(devPara.setpt[0]));

                // shown, not written: the sliders' handlers write only the user's moves
                AGC.Instance().Show(() => this.Dispatcher.Invoke(new Action(() =>
                {
                    this.sliderTargetThrd.valueSlider.Value = (double)(infor.GetType().
                        GetField("Thrd").GetValue(infor).GetType().
                        GetProperty("Value").GetValue(infor.GetType().
                        GetField("Thrd").GetValue(infor)));
                    this.sliderAttackThrd.valueSlider.Value = (double)(infor.GetType().
                        GetField("VolHighThrd_Value").GetValue(infor).GetType().
                        GetProperty("Value").GetValue(infor.GetType().
                        GetField("VolHighThrd_Value").GetValue(infor)));
                    if (devPara.setpt[0].AGC.Packet.ModeAGC.Value == 0)
                    {
                        this.sliderAttack.valueSlider.Value = 2 * (double)(uint)(infor.GetType().
                       GetField("AGC_Attack").GetValue(infor).GetType().
                       GetField("Value").GetValue(infor.GetType().
                       GetField("AGC_Attack").GetValue(infor)).GetType().
                       GetField("value").GetValue(infor.GetType().
                       GetField("AGC_Attack").GetValue(infor).GetType().
                       GetField("Value").GetValue(infor.GetType().
                       GetField("AGC_Attack").GetValue(infor)))) / 53.376048338744450230258437447764 / 1000;
                        this.sliderRatio.valueSlider.Value = 2 * (double)(uint)(infor.GetType().
                      GetField("AGC_Ratio").GetValue(infor).GetType().
                      GetField("Value").GetValue(infor.GetType().
                      GetField("AGC_Ratio").GetValue(infor)).GetType().
                      GetField("value").GetValue(infor.GetType().
                      GetField("AGC_Ratio").GetValue(infor).GetType().
                      GetField("Value").GetValue(infor.GetType().
                      GetField("AGC_Ratio").GetValue(infor)))) * 256 / 16777216;
                        this.sliderRelease.valueSlider.Value = 2 * (double)(uint)(infor.GetType().
                       GetField("AGC_Release").GetValue(infor).GetType().
                       GetField("Value").GetValue(infor.GetType().
                       GetField("AGC_Release").GetValue(infor)).GetType().
                       GetField("value").GetValue(infor.GetType().
                       GetField("AGC_Release").GetValue(infor).GetType().
                       GetField("Value").GetValue(infor.GetType().
                       GetField("AGC_Release").GetValue(infor)))) * 256 / 16777216;
                        this.btnAGCEnable.IsSelected = 0 == (uint)(infor.GetType().
                        GetField("AGCBypass").GetValue(infor).GetType().
                        GetField("Value").GetValue(infor.GetType().
                        GetField("AGCBypass").GetValue(infor)).GetType().
                        GetField("value").GetValue(infor.GetType().
                        GetField("AGCBypass").GetValue(infor).GetType().
                        GetField("Value").GetValue(infor.GetType().
                        GetField("AGCBypass").GetValue(infor))));
                    }
                    else
                    {
                        this.sliderAttack.valueSlider.Value = (double)(uint)(infor.GetType().
                       GetField("AGC_Attack").GetValue(infor).GetType().
                       GetField("Value").GetValue(infor.GetType().
                       GetField("AGC_Attack").GetValue(infor)).GetType().
                       GetField("value").GetValue(infor.GetType().
                       GetField("AGC_Attack").GetValue(infor).GetType().
                       GetField("Value").GetValue(infor.GetType().
                       GetField("AGC_Attack").GetValue(infor))));
                       
                        this.sliderRatio.valueSlider.Value = (double)(uint)(infor.GetType().
                      GetField("AGC_Ratio").GetValue(infor).GetType().
                      GetField("Value").GetValue(infor.GetType().
                      GetField("AGC_Ratio").GetValue(infor)).GetType().
                      GetField("value").GetValue(infor.GetType().
                      GetField("AGC_Ratio").GetValue(infor).GetType().
                      GetField("Value").GetValue(infor.GetType().
                      GetField("AGC_Ratio").GetValue(infor)))) / 256;
                        this.sliderRelease.valueSlider.Value = (double)(uint)(infor.GetType().
                       GetField("AGC_Release").GetValue(infor).GetType().
                       GetField("Value").GetValue(infor.GetType().
                       GetField("AGC_Release").GetValue(infor)).GetType().
                       GetField("value").GetValue(infor.GetType().
                       GetField("AGC_Release").GetValue(infor).GetType().
                       GetField("Value").GetValue(infor.GetType().
                       GetField("AGC_Release").GetValue(infor)))) / 256;
                        this.btnAGCEnable.IsSelected = 0 == (uint)(infor.GetType().
                        GetField("AGCBypass").GetValue(infor).GetType().
                        GetField("Value").GetValue(infor.GetType().
                        GetField("AGCBypass").GetValue(infor)).GetType().
                        GetField("value").GetValue(infor.GetType().
                        GetField("AGCBypass").GetValue(infor).GetType().
                        GetField("Value").GetValue(infor.GetType().
                        GetField("AGCBypass").GetValue(infor))));
                    }
                })));
                if (this.IsMuteSetChecked)
                {
                    (this.Parent as StackPanel).Children.OfType<SmallAGCControl>().Where(p => p.Name != ("gridChannel" + this.Channel.Replace("Channel", "")) && p.isEnable == true).ToList().ForEach(p => p.ResetButton());
                }
                if (this.IsMuteSetChecked == false)
                {
                    this.ResetSmallAGC();
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void setAttack(uint v) => this.SetCurve("AGC_Attack", v);
        private void setRelease(uint v) => this.SetCurve("AGC_Release", v);
        private void setRatio(uint v) => this.SetCurve("AGC_Ratio", v);

        /// <summary>Keeps name of the channel (and of the channel linked with it) as v and sends the curve.</summary>
        private void SetCurve(string name, uint v)
        {
            var result = string.Empty;
            AGC.Instance().SetValue(v, name, this.ChannelType, this.Channel, false, out result);
            if (!bool.Parse(result)) return;
            if (this.IsLinked) AGC.Instance().SetValue(v, name, ChannelType, linkChans[0], false, out result);
            UdpSend.GetInstance().SendCommandSetDataAgc25();
        }

        private void GetLinkInfo(string para)
        {
            var resCode = "";
            this.linkChans = AGC.Instance().GetLinkChannel(this.Channel, ref resCode);
            // under the page's names: the device's answers name them in lower case
            this.linkChans = this.btnChanList.Keys.Where(k => this.linkChans.Contains(k, StringComparer.OrdinalIgnoreCase)).ToArray();
            if (resCode == "103" && para == "SendPara") this.GetLinkInfo(para);
        }
        #endregion

        #region event
        private void SliderTargetThrd_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var result = string.Empty;
            var v = this.sliderTargetThrd.valueSlider.Value;
            if (this.sliderTargetThrd.textSlider.Text == "") { this.sliderTargetThrd.textSlider.Text = ((int)this.sliderTargetThrd.valueSlider.Minimum).ToString(); return; }
            var channelchoose = this.ChannelType + this.Channel.Replace("Channel", "").Trim();
            var channel = this.Channel;
            var thrd = int.Parse(this.sliderTargetThrd.textSlider.Text);
            this.sliderTargetThrd.textSlider.Text = thrd.ToString();
            AGC.Instance().SetThrd((int)v, this.ChannelType, this.Channel, out result);
            if (!bool.Parse(result)) return;
            if (this.IsLinked) AGC.Instance().SetThrd((int)v, ChannelType, linkChans[0], out result);
            UdpSend.GetInstance().SendCommandSetDataAgc25();
            this.dicStack[channelchoose].Push(new Group<string, int, string>(ChannelType, thrd, channel));
            this.dicRelStack.Values.ToList().ForEach(p => p.Clear());
        }

        private void SliderAttack_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (DevPara.GetInstance().setpt[0].AGC.Packet.ModeAGC.Value == 0 
                && double.TryParse(this.sliderAttack.textSlider.Text, out double attack))
            {
                if (Math.Abs(attack) < 0.09)
                    attack = attack;
                else if (attack >= 0.09)
                    attack = Math.Floor(attack / 10) * 10;
                else if (attack <= -0.09)
                    attack = Math.Ceiling(attack / 10) * 10;
                else return;
                this.setAttack((uint)(attack * 1.5 * 53.376048338744450230258437447764));

            }
            else
                this.setAttack((uint)this.sliderAttack.valueSlider.Value);
        }
        private void SliderRelease_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (DevPara.GetInstance().setpt[0].AGC.Packet.ModeAGC.Value == 0 
                && double.TryParse(this.sliderRelease.textSlider.Text, out double release))
            {
                if (Math.Abs(release) < 0.09)
                    release = release;
                else if (release >= 0.09)
                    release = Math.Floor(release / 10) * 10;
                else if (release <= -0.09)
                    release = Math.Ceiling(release / 10) * 10;
                else return;
                this.setRelease((uint)(release * 1.5 * 256));
            }
            else
                this.setRelease((uint)this.sliderRelease.valueSlider.Value * 256);
        }
        private void SliderRatio_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (DevPara.GetInstance().setpt[0].AGC.Packet.ModeAGC.Value == 0 
                && double.TryParse(this.sliderRatio.textSlider.Text, out double ratio))
            {
                if (Math.Abs(ratio) < 0.09)
                    ratio = ratio;
                else if (ratio >= 0.09)
                    ratio = Math.Floor(ratio / 10) * 10;
                else if (ratio <= -0.09)
                    ratio = Math.Ceiling(ratio / 10) * 10;
                else return;
                this.setRatio((uint)(ratio * 8.5 * 16777216 / 256));
            }
            else
                this.setRatio((uint)this.sliderRatio.valueSlider.Value * 256);
   
        }
        private void SliderAttackThrd_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var result = string.Empty;
            var v = this.sliderAttackThrd.valueSlider.Value;
            if (this.sliderAttackThrd.textSlider.Text == "") { this.sliderAttackThrd.textSlider.Text = ((int)this.sliderAttackThrd.valueSlider.Minimum).ToString(); return; }
            var channelchoose = this.ChannelType + this.Channel.Replace("Channel", "").Trim();
            var channel = this.Channel;
            var thrd = int.Parse(this.sliderAttackThrd.textSlider.Text);
            this.sliderAttackThrd.textSlider.Text = thrd.ToString();
            AGC.Instance().SetVolHighThrd((int)v, this.ChannelType, this.Channel, out result);
            if (!bool.Parse(result)) return;
            if (this.IsLinked) AGC.Instance().SetVolHighThrd((int)v, ChannelType, linkChans[0], out result);
            UdpSend.GetInstance().SendCommandSetDataAgc30();
            this.dicRelStack[channelchoose].Push(new Group<string, int, string>(ChannelType, thrd, channel));
            this.dicStack.Values.ToList().ForEach(p => p.Clear());
        }
        #endregion

        protected override void OnDeviceChanged(string guid, DevRelatedInfo devRel, DevMess mess)
        {
            this.myGrid.btnChanList.ForEach(p =>
            {
                p.Visibility = Visibility.Collapsed;
            });
            var btn = this.myGrid.btnChanList.Where(p => p.Name == (this.ChannelType + "_" + this.Channel).Trim()).FirstOrDefault();
            if (btn != null)
                btn.Visibility = Visibility.Visible;


            var count = 0;
            var predBorder = this.myGrid.VisibleList.Where(p =>
            {
                count++;
                if (btn != null && p.Name == btn.Name)
                    return true;
                return false;
            }).Count() == 0;
            if (predBorder)
            {
                this.myGrid.VisibleList.Clear();
                this.myGrid.VisibleList.AddRange(this.myGrid.btnChanList.Where(p => p.Visibility == Visibility.Visible).Take(3));
            }
            this.myGrid.InitButton();
        }

        public void ResetButton()
        {
            var listControl = (this.Parent as StackPanel).Children.OfType<SmallAGCControl>();
            var devPara = DevPara.GetInstance();
            foreach (SmallAGCControl item in listControl)
            {
                item.Setpt = item.Name.Replace("gridChannel", "Channel");
                if (item.Setpt == "Channel0")
                {
                    if(listControl.Count() == 4 && DevPara.GetInstance().setpt[0].Mixer.Packet.MugeChannel.En.Value == 0)
                    {
                        item.btnEnable.IsSelected = DevPara.GetInstance().setpt[0].AGC.Packet.Ch1.AGCGainMax.Value == 0 ? false : true;
                    }
                    if(listControl.Count() == 3)
                        item.btnEnable.IsSelected = DevPara.GetInstance().setpt[0].AGC.Packet.Ch1.AGCGainMax.Value == 0 ? false : true;
                }
                if (item.Setpt == "Channel1")
                {
                    if(listControl.Count() == 4 && DevPara.GetInstance().setpt[0].Mixer.Packet.MugeChannel.En.Value == 0 || listControl.Count() == 3)
                    {
                        item.btnEnable.IsSelected = DevPara.GetInstance().setpt[0].AGC.Packet.Ch2.AGCGainMax.Value == 0 ? false : true;
                    }
                }
                if (item.Setpt == "Channel2")
                {
                    if(listControl.Count() == 4 && DevPara.GetInstance().setpt[0].Mixer.Packet.MugeChannel.En.Value == 0 || listControl.Count() == 3)
                    {
                        item.btnEnable.IsSelected = DevPara.GetInstance().setpt[0].AGC.Packet.Ch3.AGCGainMax.Value == 0 ? false : true;
                    }
                }
                if (item.Setpt == "Channel3")
                {
                    item.btnEnable.IsSelected = DevPara.GetInstance().setpt[0].AGC.Packet.Ch4.AGCGainMax.Value == 0 ? false : true;
                }
            }
        }
        public void ResetSmallAGC()
        {
            this.Dispatcher.Invoke(() =>
            {
                AGC.Instance().GetChanLinks("AGC", out string[] chans);
                var listControl = (this.Parent as StackPanel).Children.OfType<SmallAGCControl>();
                foreach (SmallAGCControl item in listControl)
                {
                    item.Channel = item.Name.Replace("gridChannel", "");
                    item.ResetButton();
                }
                if (bool.Parse(this.guiUnSyncTip.Text)) return;
                    this.ResetButton();
                if (AppConfig.GetInstance().IsUnSync)
                    this.ResetLine();
            });
        }
        private void ResetLine()
        {
            FrmBase.ResetSliderInfo(this.BaseParam, this.gridChartHelper, this.chart,
                this.gridChartHelper.linesDic[$"{this.Channel.Replace("Channel", "").Trim()}_AGCEnable"] as Line, this.btnAGCEnable.IsSelected);
            if (this.IsLinked)
            {
                var enable = (this.Parent as StackPanel).Children.OfType<SmallAGCControl>()
                                .Single(p => p.Name.Replace("gridChannel", "") == this.Channel.Replace("Channel", "")).btnEnable.IsSelected;
                FrmBase.ResetSliderInfo(this.BaseParam, this.gridChartHelper, this.chart,
                                this.gridChartHelper.linesDic[$"{this.Channel.Replace("Channel", "")}_AGCEnable"] as Line, enable);
                this.linkChans.ToList().ForEach(chan =>
                {
                    enable = (this.Parent as StackPanel).Children.OfType<SmallAGCControl>()
                                .Single(p => p.Name.Replace("gridChannel", "") == chan.Replace("Channel", "")).btnEnable.IsSelected;
                    FrmBase.ResetSliderInfo(this.BaseParam, this.gridChartHelper, this.FindName("chart" + chan.Replace("Channel", "")) as Chart,
                        this.gridChartHelper.linesDic[$"{chan.Replace("Channel", "")}_AGCEnable"] as Line, enable);
                });
            }
        }
        #region set
        private void btnAGCEnable_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var result = string.Empty;
                var enable = !this.btnAGCEnable.IsSelected;

                AGC.Instance().SetInHPFEnable(enable, this.ChannelType, this.Channel, out result);
                if (result.Cast<bool>() == true)
                {
                    if (this.IsLinked)
                        AGC.Instance().SetInHPFEnable(enable, ChannelType, linkChans[0], out result);
                    this.btnAGCEnable.IsSelected = enable;
                    this.ResetSmallAGC();
                }
            }
            catch (Exception ex)
            {

            }
        }

        #region mute
        internal void SetAGCressBypass(string chantype, string channel, uint val, bool chanLink = true)
        {
            var pre = "";
            switch (chantype)
            {
                case "Input": pre = "AGC"; break;
                case "Mixer": pre = "AGCMixer"; break;
            }
            var msg = "";
            AGC.Instance().SetAGCressBypass(pre, val, channel, out msg);
            if (msg.Cast<bool>() && chanLink)
            {
                if (AppConfig.GetInstance().IsUnSync)
                    this.ResetSmallAGC();
                else
                    this.ResetButton();
            }
        }
        #endregion

        private void chart_PointMoved(int idx, Point pos, bool update)
        {
            var result = string.Empty;
            if (idx == 0)
            {
                if (!update)
                {
                    if (double.Parse(this.sliderRelease.textSlider.Text) != pos.Y)
                        this.minValue = double.Parse(this.sliderRelease.textSlider.Text);
                    if ((double.Parse(this.sliderAttackThrd.textSlider.Text)) != pos.X)
                        this.maxValue = double.Parse(this.sliderAttackThrd.textSlider.Text);
                }
                else
                {
                    var channelchoose = this.ChannelType + this.Channel.Replace("Channel", "").Trim();
                    var channel = this.Channel;
                    if (this.maxValue != pos.X)
                    {
                        AGC.Instance().SetVolHighThrd((int)pos.X, this.ChannelType, this.Channel, out result);
                        if (!bool.Parse(result)) return;
                        if (this.IsLinked) AGC.Instance().SetVolHighThrd((int)pos.X, this.ChannelType, linkChans[0], out result);
                        UdpSend.GetInstance().SendCommandSetDataAgc30();
                        this.dicRelStack[channelchoose].Push(new Group<string, int, string>(ChannelType, (int)this.maxValue, channel));
                        this.dicStack.Values.ToList().ForEach(p => p.Clear());
                    }

                    if (this.minValue != pos.Y)
                    {
                        this.setRelease((uint)pos.Y);
                    }
                }
            }
            if (idx == 1)
            {
                if (!update)
                {
                    if ((double.Parse(this.sliderAttackThrd.textSlider.Text) + double.Parse(this.sliderTargetThrd.textSlider.Text)) != pos.X)
                        this.virtualMinValue = double.Parse(this.sliderAttackThrd.textSlider.Text) + double.Parse(this.sliderTargetThrd.textSlider.Text);
                    if ((double.Parse(this.sliderRelease.textSlider.Text) + double.Parse(this.sliderAttack.textSlider.Text)) != pos.Y)
                        this.virtualMaxValue = double.Parse(this.sliderRelease.textSlider.Text) + double.Parse(this.sliderAttack.textSlider.Text);
                }
                else
                {
                    var channelchoose = this.ChannelType + this.Channel.Replace("Channel", "").Trim();
                    var channel = this.Channel;
                    if (this.virtualMinValue != pos.X)
                    {
                        AGC.Instance().SetThrd((int)pos.X - int.Parse(this.sliderAttackThrd.textSlider.Text),
                            this.ChannelType, this.Channel, out result);
                        if (!bool.Parse(result)) return;
                        if (this.IsLinked) AGC.Instance().SetThrd((int)pos.X - int.Parse(this.sliderAttackThrd.textSlider.Text),
                            ChannelType, linkChans[0], out result);
                        UdpSend.GetInstance().SendCommandSetDataAgc25();
                        this.dicStack[channelchoose].Push(new Group<string, int, string>(ChannelType, (int)this.virtualMinValue - int.Parse(this.sliderAttackThrd.textSlider.Text), channel));
                        this.dicRelStack.Values.ToList().ForEach(p => p.Clear());
                    }
                    if (this.virtualMaxValue != pos.Y)
                    {
                        this.setAttack((uint)Math.Max(0, pos.Y - double.Parse(this.sliderRelease.textSlider.Text)));
                    }
                }
            }
        }
        #endregion
        private void SelectableButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is SelectableButton btnChannel)) return;
            btnChannel.IsSelected = !btnChannel.IsSelected;
            var channelName = btnChannel.Name;
            if (!this.btnChanList.Keys.Contains(channelName)) return;
            this.btnChanList.Values.ToList().ForEach(p => p.IsSelected = false);
            this.btnChanList[channelName].IsSelected = true;
            // the channels linked with it, and its values shown
            this.GetLinkInfo("SendPara");
            this.updateTimer.Start();
            if (channelName.Trim().Split('_')[0] == "MOutput")
            {
                if (this.IsMuteSetChecked == false && AppConfig.GetInstance().IsUnSync == false)
                {
                    this.ResetSmallAGC();
                }
            }
            else
            {
                if (AppConfig.GetInstance().IsUnSync)
                {
                    (this.Parent as StackPanel).Children.OfType<SmallAGCControl>().FirstOrDefault(p => p.Name == "gridChannel" + this.Channel.Replace("Channel", ""))?.SelectableButton_Click(null, null);
                }
                this.ResetLine();
            }
            this.ChannelType = channelName.Split('_')[0];
        }
        #region the auto-load
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/WpfApp;component/src/form/frmagc.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 2:
                    this._myGrid = ((MyGrid)(target));
                    this._myGrid.SelectableButton_Click += new MyGrid.ButtonEventHandel(this.SelectableButton_Click);
                    break;
                case 3:
                    this._btnAGCEnable = ((WpfApp.Control.SelectableButton)(target));
                    this._btnAGCEnable.Click += new System.Windows.RoutedEventHandler(this.btnAGCEnable_Click);
                    break;
                case 4:
                    this._sliderTargetThrd = ((WpfApp.Control.TextSlider)(target));
                    this._sliderTargetThrd.SliderValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.SliderTargetThrd_SliderValueChanged);
                    break;
                case 5:
                    this._sliderAttack = ((WpfApp.Control.TextSlider)(target));
                    this._sliderAttack.SliderValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.SliderAttack_SliderValueChanged);
                    break;
                case 6:
                    this._sliderRelease = ((WpfApp.Control.TextSlider)(target));
                    this._sliderRelease.SliderValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.SliderRelease_SliderValueChanged);
                    break;
                case 7:
                    this._sliderRatio = ((WpfApp.Control.TextSlider)(target));
                    this._sliderRatio.SliderValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.SliderRatio_SliderValueChanged);
                    break;
                case 8:
                    this._sliderAttackThrd = ((WpfApp.Control.TextSlider)(target));
                    this._sliderAttackThrd.SliderValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.SliderAttackThrd_SliderValueChanged);
                    break;
                case 9:
                    this._chart = ((WpfApp.Control.Chart)(target));
                    this._chart.PointMoved += this.chart_PointMoved;
                    // the value changes of the sliders in the chart, with the chart as sender
                    this._chart.AddHandler(System.Windows.Controls.Primitives.RangeBase.ValueChangedEvent, new RoutedPropertyChangedEventHandler<double>(this.SliderResetLine));
                    return;
                case 10:
                    this._gridAGC = ((System.Windows.Controls.Grid)(target));
                    return;
                default:
                    this._contentLoaded = true;
                    break;
            }
        }
        #endregion
    }
}
