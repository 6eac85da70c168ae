/*
 * Lets the user pick a centre-control type and a control under it from the ControlTypeAndParam
 * rows, then shows either the row's code text or a frame built from it. FrmWinBase_Loaded reads
 * every row once into dtControlTypeAndParam and fills comControlType with the top-level types.
 * Choosing a type refills comControl. Choosing a control adds parameter text boxes to gridControl
 * and stores the row's REGISTER in MainCfg.FrmControl_register. buildFrame reads that register
 * together with both selections, so a register has to be stored before it runs, and every
 * keystroke in an added box calls it again.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmCenterControl.xaml 的交互逻辑
    /// </summary>
    public partial class FrmCenterControl : FrmWinBase
    {
        /// <summary>
        /// Every row read on load. The handlers filter this list instead of querying again, so it
        /// stays null until FrmWinBase_Loaded has run.
        /// </summary>
        List<ControlTypeAndParam> dtControlTypeAndParam;
        /// <summary>
        /// Texts for this window keyed by ID, taken from the MainCfg.ShowLang entries whose TYPE is
        /// FrmCenterControl.
        /// </summary>
        Dictionary<string, string> languageMap;
        /// <summary>
        /// Set by buildFrame from the register. BitConverter follows the machine's byte order, so
        /// on a little-endian machine 0x0102 gives 02 01.
        /// </summary>
        private byte[] frameHead;
        /// <summary>
        /// Last byte of the frame most recently built.
        /// </summary>
        private byte frameEnd;
        /// <summary>
        /// Convert.ToUInt16 throws when the selected value is above 65535, so type and control
        /// values must fit in 16 bits.
        /// </summary>
        private ushort valType;
        private ushort valControl;
        public FrmCenterControl()
        {
            InitializeComponent();
        }
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // ToDictionary throws if two of this window's entries share an ID.
            languageMap = MainCfg.ShowLang.Where(l => l.TYPE.Equals("FrmCenterControl")).ToDictionary(l => l.ID, l => l.COTENT);

            // The second argument lists the columns to read. The resulting list is kept for the
            // whole life of the window.
            dtControlTypeAndParam = new ControlTypeAndParam().Select(DB.ControlTypeAndParam_DbPath, "TYPE,CONTROLNO,CONTROLNAME,CONTROLVARARGE,CONTROLRANGE,COMNO,COMNAME,TYPEDESC,TYPERANGE,TYPEVARARGE,VARFUNCTION,REGISTER");
            // the control types: the rows under none
            foreach (ControlTypeAndParam c in dtControlTypeAndParam.Where(c => c.PARENT_NO == 0))
            {
                // Each item shows CONTROLNAME and carries TYPENO; the handlers later cast
                // comControlType.SelectedValue to uint.
                ComboBoxHelper.AddItem(comControlType, c.CONTROLNAME, c.TYPENO);
            }

            // Runs last, once the rows and the type list are in place.
            LanguageHelper.WriteLangInfo(this, languageMap);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void comControlType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The previous type's controls and bound row are dropped first, so a type without
            // children leaves comControl empty.
            comControl.Items.Clear();
            comControl.BindSource = null;

            // The rows of the chosen type itself. With none, the code box is blanked and
            // comControl stays empty.
            var vals = dtControlTypeAndParam.Where(c => c.TYPENO == (uint)comControlType.SelectedValue).ToArray();

            if (vals == null || vals.Length == 0)
            {
                txtCodeStr.Text = string.Empty;
                return;
            }

            // Children of the chosen type are the rows whose PARENT_NO is its TYPENO.
            List<ControlTypeAndParam> dtFilter = dtControlTypeAndParam.Where(c => c.PARENT_NO == (uint)comControlType.SelectedValue).ToList();

            // Grouping on CONTROLNO, CONTROLNAME, COMNO and COMNAME keeps the first row of each
            // combination, so parameter rows that repeat a control list it once.
            dtFilter = dtFilter.GroupBy(c => new { CONTROLNO = c.CONTROLNO, CONTROLNAME = c.CONTROLNAME, COMNO=c.COMNO, COMNAME=c.COMNAME }).Select(c => c.First()).ToList();

            // A single child is tagged with its own COMNO, and its code text is shown directly.
            // Several children are listed below, each tagged with its COMNO too.
            if(dtFilter.Count == 1)
            {
                ControlTypeAndParam c = dtFilter[0];

                ComboBoxHelper.AddItem(comControl, c.COMNAME, c.COMNO);
                // Moving the selection from none to the first item raises
                // comControl_SelectionChanged, which runs its own lookups.
                comControl.SelectedIndex = 0;

                // The code row has CONTROLNO equal to the child's COMNO, COMNO equal to the type
                // and PARENT_NO equal to the selected control. For example, type 3 with child
                // COMNO 5 looks for CONTROLNO 5, COMNO 3 and PARENT_NO 5.
                List<ControlTypeAndParam> dt = dtControlTypeAndParam.Where(f => f.CONTROLNO == c.COMNO
                && f.COMNO == (uint)comControlType.SelectedValue && f.PARENT_NO == (uint)comControl.SelectedValue).ToList();

                if (dt != null && dt.Count > 0)
                {
                    txtCodeStr.Text = dt[0].VARFUNCTION;
                    // The register must be stored before buildFrame, which reads it for the frame
                    // head.
                    MainCfg.FrmControl_register = dt[0].REGISTER;
                    // buildFrame writes txtCodeStr, so the frame text replaces the VARFUNCTION
                    // text just shown.
                    buildFrame();
                }
                else
                {
                    txtCodeStr.Text = string.Empty;
                }

                return;
            }

            // Each item is tagged with its row's COMNO, which comControl_SelectionChanged looks the
            // rows up by. A row whose COMNO equals the running counter is skipped.
            uint comNo = 0;
            foreach (ControlTypeAndParam d in dtFilter)
            {
                if (d.COMNO == comNo)
                {
                    continue;
                }

                ComboBoxHelper.AddItem(comControl, d.COMNAME, d.COMNO);

                // The counter counts added items, not rows. With COMNOs 1, 1, 2: 1 is added and
                // the counter becomes 1, the second 1 equals the counter and is skipped, then 2 is
                // added.
                comNo++;
            }

            // With items present, selecting the first one raises comControl_SelectionChanged for
            // it.
            comControl.SelectedIndex = 0;
        }

        private void comControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing comControl in the type handler raises this event with no selection, so both
            // values are checked before the uint casts below.
            if (comControlType.SelectedValue == null || comControl.SelectedValue == null)
            {
                return;
            }

            // A chosen type with no row of its own shows the LoadParamError message and stops.
            var vals1 = dtControlTypeAndParam.Where(g => g.TYPENO == (uint)comControlType.SelectedValue).ToArray();
            if (vals1 == null || vals1.Length == 0)
            {
                MessageShowHelper.ShowOperateInfo("LoadParamError");
                return;
            }

            // Same lookup as the single-child case of the type handler, with the selected control
            // as both CONTROLNO and PARENT_NO. No match blanks the code box and stops.
            var vals2 = dtControlTypeAndParam.Where(g => g.CONTROLNO == (uint)comControl.SelectedValue
            && g.COMNO == (uint)comControlType.SelectedValue && g.PARENT_NO == (uint)comControl.SelectedValue).ToArray();
            if (vals2 == null || vals2.Length == 0)
            {
                txtCodeStr.Text = string.Empty;
                return;
            }

            // The first row anywhere whose CONTROLNO is the selected control. Its PARENT_NO picks
            // which grouped child rows get a parameter box below.
            ControlTypeAndParam rowControlType = dtControlTypeAndParam.Where(g => g.CONTROLNO == (uint)comControl.SelectedValue).FirstOrDefault();

            List<ControlTypeAndParam> dtFilter1 = dtControlTypeAndParam.Where(g => g.PARENT_NO == (uint)comControl.SelectedValue).ToList();

            dtFilter1 = dtFilter1.GroupBy(g => new { CONTROLNO = g.CONTROLNO, CONTROLNAME = g.CONTROLNAME, COMNAME=g.COMNAME, COMNO=g.COMNO }).Select(g => g.First()).ToList();

            foreach (ControlTypeAndParam d in dtFilter1)
            {
                if (d.COMNO != rowControlType.PARENT_NO)
                {
                    continue;
                }

                // Any box of the same name is removed first, so choosing the same control again
                // does not stack duplicates.
                string boxName = "box" + d.COMNO;
                DeleteControl(boxName);
                // The new box gets no row or column set, so it sits in the grid's first cell.
                Grid grid = (Grid)FindName("gridControl");

                TextBox box = new TextBox();
                box.Name = "box" + d.COMNO;
                box.Width = 130;
                box.Height = 25;
                box.VerticalContentAlignment = VerticalAlignment.Center;
                box.BorderThickness = new Thickness(1);
                box.BorderBrush = new SolidColorBrush(Colors.Gray);
                box.FontSize = 14;
                box.Margin = new Thickness(5, 2, 5, 2);
                // Every edit rebuilds the frame through buildFrame.
                box.TextChanged += Box_TextChanged;
                grid.Children.Add(box);

            }

            // When no combo box of this name is registered, the method stops here, before the code
            // text and the register are written.
            string comName = "com" + comControl.SelectedValue;

            // Rows under the chosen type whose COMNO is the control row's PARENT_NO. The closure
            // below indexes this list by com.SelectedIndex.
            var val = dtControlTypeAndParam.Where(c => c.PARENT_NO == (uint)comControlType.SelectedValue && c.COMNO == rowControlType.PARENT_NO).ToList();

            MyComboBox com = this.FindName(comName) as MyComboBox;

            if (com == null)
            {
                return;
            }

            com.Items.Clear();

            foreach (ControlTypeAndParam d in val)
            {
                if (d.COMNO != (uint)comControl.SelectedValue)
                {
                    continue;
                }
                string vararge = d.VARARGE;
                string range = d.RANGE;

                string boxName = "box" + d.PARENT_NO;
                TextBox box = this.FindName(boxName) as TextBox;

                if (box == null)
                {
                    continue;
                }

                // Handlers accumulate: one is attached per matching row each time this method
                // runs. Each shows the box named after the selected entry's PARENT_NO when its
                // VARARGE converts to 10, and hides it otherwise.
                com.SelectionChanged += (s1, c1) =>
                {
                    string tmpBoxName = "box" + val[com.SelectedIndex].PARENT_NO;
                    TextBox tmpBox = FindName(tmpBoxName) as TextBox;

                    if (tmpBox != null)
                    {
                        if (PublicMethod.StringConvertUInt32(val[com.SelectedIndex].VARARGE) == 10)
                        {
                            tmpBox.Visibility = Visibility.Visible;
                            vararge = val[com.SelectedIndex].VARARGE;
                            range = val[com.SelectedIndex].RANGE;
                        }
                        else
                        {
                            tmpBox.Visibility = Visibility.Hidden;
                            vararge = val[com.SelectedIndex].VARARGE;
                            range = val[com.SelectedIndex].RANGE;
                        }
                    }
                };
            }

            if (vals2 == null || vals2.Length == 0)
            {
                txtCodeStr.Text = string.Empty;
            }
            else
            {
                txtCodeStr.Text = vals2[0].VARFUNCTION;
            }

            // vals2 holds at least one row here, because an empty result returned earlier.
            MainCfg.FrmControl_register = vals2[0].REGISTER;
        }

        /// <summary>
        /// Fills com from a colon-separated fixedVal, each part shown as text and tagged with its
        /// int value (0 when it does not parse), or else with 1 to i. For example, "2:5" adds 2 and
        /// 5, while an empty fixedVal with i = 3 adds 1, 2, 3; a non-empty fixedVal sets i to 0, so
        /// no counted items follow.
        /// </summary>
        private void addOptions(MyComboBox com, int i, string fixedVal)
        {
            if (!string.IsNullOrEmpty(fixedVal))
            {
                string[] fixedVals = fixedVal.Split(new char[] { ':' });
                foreach (string val in fixedVals)
                {
                    int val1 = 0;
                    int.TryParse(val, out val1);
                    ComboBoxHelper.AddItem(com, val, val1);
                }
                i = 0;
            }

            for (int j = 1; j <= i; j++)
            {
                ComboBoxHelper.AddItem(com, j, j);
            }

            com.SelectedIndex = 0;
        }

        private void Box_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any keystroke in a parameter box rebuilds the whole frame.
            buildFrame();
        }

        private void Com_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            buildFrame();
        }

        /// <summary>
        /// Builds the centre-control frame of the chosen type and control from its parameter boxes
        /// (named "box" + the type; those of a type chosen before stay behind; an empty box, not yet
        /// typed in, gives no value), headed by the chosen row's register, sends it to the device and
        /// shows it as the code.
        /// </summary>
        private void buildFrame()
        {
            // The cast keeps only the low 16 bits of the register value, so 0x12345 becomes
            // 0x2345.
            frameHead = BitConverter.GetBytes((ushort)PublicMethod.StringConvertUInt32(MainCfg.FrmControl_register));
            valType = Convert.ToUInt16(comControlType.SelectedValue);
            valControl = Convert.ToUInt16(comControl.SelectedValue);
            // Only boxes named "box" plus the type value count, in their order in gridControl.
            // Empty boxes are skipped, so the list can be shorter than the boxes shown.
            List<uint> vals = gridControl.Children.OfType<TextBox>().Where(b => b.Name == "box" + valType && b.Text != "").Select(b => PublicMethod.StringConvertUInt32(b.Text)).ToList();

            byte[] frame = DevRelated.DevCenterControl(frameHead, valType, valControl, vals);
            frameEnd = frame[frame.Length - 1];
            // Shown as hex pairs separated by spaces, so bytes 01 and 0A display as "01 0A".
            txtCodeStr.Text = BitConverter.ToString(frame).Replace("-", " ");
        }

        /// <summary>Removes the element named name from gridControl, if it holds one.</summary>
        private void DeleteControl(string name)
        {
            // Searches direct children only; elements nested inside them are not matched.
            FrameworkElement element = gridControl.Children.OfType<FrameworkElement>().FirstOrDefault(c => c.Name == name);
            if (element != null)
            {
                gridControl.Children.Remove(element);
            }
        }
    }
}
