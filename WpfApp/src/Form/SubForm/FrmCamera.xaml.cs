/*
 * Shows and sends a device's camera settings: threshold, attack and release sliders, an on/off
 * text, and eight input buttons with indicator ellipses. The constructor subscribes to
 * DataReceive.ReadCameraSetEvent and moves each callback onto the UI thread. It unsubscribes when
 * the window closes, and it asks SaveRec for the current settings when the device is
 * command-connected. The settings handler reads its values from DevParam.CurrentParam rather than
 * from the event argument, then pushes them into the controls. Moving a slider sends a single
 * packet to the current device's Equipment, and the threshold slider also shows a loading box that
 * a 1.5 s one-shot timer closes.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmCamera.xaml 的交互逻辑
    /// </summary>
    public partial class FrmCamera : FrmWinBase
    {
        /// <summary>
        /// One-shot timer, since AutoReset is set to false below. When the threshold slider starts
        /// it, it closes the loading box 1500 ms later, whether or not the device answered.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer(1500);
        public FrmCamera()
        {
            InitializeComponent();
            // The order here matters: index i in ButtonList and in EllipseList is input i, and bit
            // i of the AVSELECT value drives ButtonList[i].
            ButtonList = new Control.SelectableButton[] { btnIn0, btnIn1, btnIn2, btnIn3, btnIn4, btnIn5, btnIn6, btnIn7 };
            EllipseList = new Ellipse[] { ellipseIn0, ellipseIn1, ellipseIn2, ellipseIn3, ellipseIn4, ellipseIn5, ellipseIn6, ellipseIn7 };
            // The first brush comes from the ButtonBackgroundBrush resource, and the other three
            // are built from the Color3, Color8 and Color6 colour resources.
            BrushList = new SolidColorBrush[]{
                FindResource("ButtonBackgroundBrush") as SolidColorBrush,
                new SolidColorBrush((Color)FindResource("Color3")),
                new SolidColorBrush((Color)FindResource("Color8")),
                new SolidColorBrush((Color)FindResource("Color6"))
            };
            timer.AutoReset = false;
            // Elapsed fires on a thread-pool thread, so closing the loading box goes through
            // Dispatcher.BeginInvoke to reach the UI thread.
            timer.Elapsed += ((s1, e1) =>
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    LoadingInfo.Instance.Close();
                }));
            });

            int type = SystemData.Instance.CurrentDev.Type;
            UserOperateHelper.UserOperRecord(DevicePublic.GetDevTypeAndAdd(), UserOper.BNT_Camar, "通道参数");

            // The delegate is kept in a local so the Closed handler can remove the same instance.
            // Without that, the singleton DataReceive would keep calling into a closed window.
            Action<string, DevOperate.ProCameraFunctionSet> onSet = (k, set) => Dispatcher.BeginInvoke(new Action(() => DataReceive_ReadCameraSetEvent(k, set)));
            DataReceive.Instance.ReadCameraSetEvent += onSet;
            Closed += (s, e) => DataReceive.Instance.ReadCameraSetEvent -= onSet;
            // The current settings are requested from the device only when it is
            // command-connected; otherwise the controls keep their XAML defaults until an event
            // arrives.
            if (SystemData.Instance.CurrentDev.IsCommand)
            {
                SaveRec.Instance.GetCameraSet();
            }
        }
        private Control.SelectableButton[] ButtonList;
        /// <summary>
        /// Deselects all eight input buttons; the Loaded handler calls this after showing the
        /// ellipses.
        /// </summary>
        private void ResetButton()
        {
            foreach (var item in ButtonList)
            {
                item.IsSelected = false;
            }
        }

        #region
        private Ellipse[] EllipseList;
        private SolidColorBrush[] BrushList;
        #endregion


        #region 事件
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded already runs on the UI thread, so Invoke here runs the body at once. It shows
            // one ellipse per related channel, which relies on the count being at most eight, the
            // length of EllipseList.
            Dispatcher.Invoke(new Action(() =>
            {
                int count = DevSet.GetChannelCountByRelated();
                for (int i = 0; i < count; i++)
                {
                    EllipseList[i].Visibility = System.Windows.Visibility.Visible;
                }
            })); ResetButton();
        }
        /// <summary>
        /// Returns for keys of other devices and does nothing further for the current one.
        /// </summary>
        private void DataReceive_ReadCameraEvent(string key, DevOperate.ProCameraStatusRead status)
        {
            if (key != SystemData.Instance.CurrentDev.DevGuid) return;
        }
        private void DataReceive_ReadCameraSetEvent(string key, DevOperate.ProCameraFunctionSet set)
        {
            // A null set is ignored. Otherwise the argument is not read again, and every value
            // below comes from DevParam.CurrentParam.
            if (set == null) return;

            // Find yields the list of parameters with this index. The first entry's value goes to
            // the slider, and a null or empty result leaves the slider as it was.
            List<DevOperate.Param> p = DevParam.CurrentParam.Find(d => d.Index == (uint)DataSpecialFunctionCamera.THRESHOLDVALUE);
            if (p != null&&p.Count > 0)
            {
                sliderThrd.SliderValue = p[0].Value;
            }

            p = DevParam.CurrentParam.Find(d => d.Index == (uint)DataSpecialFunctionCamera.ATTACKTIME);
            if (p != null && p.Count > 0)
            {
                sliderAttack.SliderValue = p[0].Value;
            }

            p = DevParam.CurrentParam.Find(d => d.Index == (uint)DataSpecialFunctionCamera.RELEASETIME);
            if (p != null && p.Count > 0)
            {
                sliderRelease.SliderValue = p[0].Value;
            }

            // AUTOVALVE is applied only when every entry with that index carries the same value.
            // Any mismatch returns from the whole handler, which also skips the AVSELECT and
            // second AUTOVALVE blocks below.
            p = DevParam.CurrentParam.Find(d => d.Index == (uint)DataSpecialFunctionCamera.AUTOVALVE);
            if (p!=null&&p.Any())
            {
                foreach (var item in DevParam.CurrentParam.Where(d=>d.Index== (uint)DataSpecialFunctionCamera.AUTOVALVE))
                {
                    if (item.Value!= p[0].Value)
                    {
                        return;
                    }
                }
                // Bit 0 chooses the text: a value of 0x03 shows SelectButtonOn, and 0x02 shows
                // SelectButtonOff.
                txtSelect.Text = (p[0].Value & 0x01) > 0 ? Res.DevMessage.Instance.CurrentRes.SelectButtonOn :
                    Res.DevMessage.Instance.CurrentRes.SelectButtonOff;
                btnOnOff.IsSelected = false;

                // Mirrors the value into the DevCameraParam kept at position DataParam.COUNT of
                // the related device's data list, when that slot holds one.
                List<object> ls = DevOperate.DataAccess.Instance.GetDevMess(DevSet.GetRelated().DevGuid).Data;
                if (ls.Count > 0 && ls[DataParam.COUNT] is DevCameraParam)
                    (ls[DataParam.COUNT] as DevCameraParam).AutoValve = p[0].Value;

                // Clears every input button before AVSELECT below may select some of them again.
                for (int i = 0; i < ButtonList.Length; i++)
                {
                    btnIn0.IsSelected = false;
                    btnIn1.IsSelected = false;
                    btnIn2.IsSelected = false;
                    btnIn3.IsSelected = false;
                    btnIn4.IsSelected = false;
                    btnIn5.IsSelected = false;
                    btnIn6.IsSelected = false;
                    btnIn7.IsSelected = false;
                }
            }

            // AVSELECT is a bitmask over the eight inputs, and it is applied only when every
            // AVSELECT entry agrees, like AUTOVALVE above.
            p = DevParam.CurrentParam.Find(d => d.Index == (uint)DataSpecialFunctionCamera.AVSELECT);
            if (p != null && p.Count > 0)
            {
                foreach (var item in DevParam.CurrentParam.Where(d => d.Index == (uint)DataSpecialFunctionCamera.AVSELECT))
                {
                    if (item.Value != p[0].Value)
                    {
                        return;
                    }
                }
                for (int i = 0; i < 8; i++)
                {

                    // Bit i selects button i. For example, a value of 0x05 selects buttons 0 and 2
                    // and deselects the rest.
                    ButtonList[i].IsSelected = (p[0].Value >> i & 1) == 1;
                }
            }
            // AUTOVALVE is applied again here without the agreement check, so the text and the
            // mirrored DevCameraParam value follow the first entry.
            p = DevParam.CurrentParam.Find(d => d.Index == (uint)DataSpecialFunctionCamera.AUTOVALVE);
            if (p != null && p.Count > 0)
            {
                txtSelect.Text = (p[0].Value & 0x01) > 0 ? Res.DevMessage.Instance.CurrentRes.SelectButtonOn :
                    Res.DevMessage.Instance.CurrentRes.SelectButtonOff;
                btnOnOff.IsSelected = false;

                List<object> ls = DevOperate.DataAccess.Instance.GetDevMess(DevSet.GetRelated().DevGuid).Data;
                if (ls.Count > 0 && ls[DataParam.COUNT] is DevCameraParam)
                    (ls[DataParam.COUNT] as DevCameraParam).AutoValve = p[0].Value;
            }
        }

        private void slider_SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider's Tag picks the parameter: "1" is threshold, "2" attack and "3" release.
            // Any other tag sends nothing, and the new value is truncated to int before it is
            // packed.
            switch ((sender as Control.NewStyleSlider).Tag.ToString())
            {
                case "1":
                    // The timer is started before the box is shown, so the box closes 1.5 s after
                    // every threshold change.
                    timer.Start();
                    LoadingInfo.Instance.Show(Res.ConnectRes.Instance.CurrentRes.ConnectionSuccess2,
                        Res.ConnectRes.Instance.CurrentRes.Disconnect, "");
                    CTcpPacket.SinglePackSend(DataCamera.GetPicture(DataSpecialFunctionCamera.THRESHOLDVALUE, (int)e.NewValue), SystemData.Instance.CurrentDev.Equipment);
                    break;
                case "2":
                    CTcpPacket.SinglePackSend(DataCamera.GetPicture(DataSpecialFunctionCamera.ATTACKTIME, (int)e.NewValue), SystemData.Instance.CurrentDev.Equipment);
                    break;
                case "3":
                    CTcpPacket.SinglePackSend(DataCamera.GetPicture(DataSpecialFunctionCamera.RELEASETIME, (int)e.NewValue), SystemData.Instance.CurrentDev.Equipment);
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
