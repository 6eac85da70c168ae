/*
 * Edits the setting of one GPIO port by choosing a direction, an action type under it, and values
 * in editors built at run time in gridControl. On load the window reads channel names through
 * CmdClient, the type rows and the directions, and applies the window's texts. Only then does it
 * clear loading and call loadParam, which sets loading again while it rebuilds, so the direction
 * and action-type handlers ignore events raised while the boxes are filled. loadParam fetches the
 * port's current setting through FunHelper, and MakeGPIOInfo copies it into the editors.
 * btnSubmit_Click reads the editors back into a tuple string and writes it, and btnResetALL_Click
 * sends default values for each row.
 */
#pragma warning disable CS0169
#pragma warning disable CS1591

using DevOperate;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmGPIO.xaml 的交互逻辑
    /// </summary>
    public partial class FrmGPIO : FrmWinBase
    {
        /// <summary>
        /// Comma-separated channel entries read in getAllChannelNames. addOptions lists the output
        /// ones, each written as "name" or "name:value".
        /// </summary>
        private string InputChannelNames;
        private string OutputChannelNames;
        /// <summary>
        /// All GPIO type rows, read once on load and filtered by each handler.
        /// </summary>
        List<GPIOTypeAndParam> dtGPIOTypeAndParam;
        Dictionary<string, string> languageMap;

        /// <summary>
        /// True from construction until the load finishes, and during each loadParam run. The
        /// direction and action-type handlers return at once while it is set.
        /// </summary>
        bool loading = true;

        public FrmGPIO()
        {
            InitializeComponent();
        }
        public FrmGPIO(string key)
        {
            InitializeComponent();
        }
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Records the connection type in force when the window opens.
            MainCfg.ConnTypeBeforeFrm = CmdClient.IsConnType;

            getAllChannelNames();

            dtGPIOTypeAndParam = new GPIOType().Select(DB.GPIOType_DbPath, "TYPENO,TYPENAME,TYPEVARARGE,TYPERANGE");
            // Any selection event raised while the directions are bound is ignored, because
            // loading is still true.
            comGpioDir.ItemsSource = GPIOType.Directions(DB.GPIOType_DbPath);

            languageMap = MainCfg.ShowLang.Where(l => l.TYPE.Equals("FrmGPIO")).ToDictionary(l => l.ID, l => l.COTENT);

            LanguageHelper.WriteLangInfo(this, languageMap);

            // Cleared before loadParam, which sets it again for its own run.
            loading = false;
            loadParam();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void comGPIONo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new port reloads its setting. Unlike the direction and action-type handlers, this
            // one does not check loading.
            loadParam();
        }

        private void comGpioDir_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (loading)
            {
                return;
            }

            // The old action types and bound row are dropped first, so a direction with no
            // matching rows leaves comActType empty.
            comActType.Items.Clear();
            comActType.BindSource = null;

            GPIOType rowGPIOType = (GPIOType)comGpioDir.SelectedItem;

            if (rowGPIOType == null)
            {
                return;
            }


            if (dtGPIOTypeAndParam == null || dtGPIOTypeAndParam.Count == 0)
            {
                return;
            }

            List<GPIOTypeAndParam> dtFilter = new List<GPIOTypeAndParam>();

            // Rows under the chosen direction are those whose PARENT_NO equals the direction's
            // TYPENO.
            foreach (GPIOTypeAndParam g in dtGPIOTypeAndParam)
            {
                if (g.PARENT_NO == rowGPIOType.TYPENO)
                {
                    dtFilter.Add(g);
                }
            }
            // Grouping on COMNO and COMNAME keeps one row per action type.
            dtFilter = dtFilter.GroupBy(g => new { COMNO = g.COMNO, COMNAME = g.COMNAME }).Select(g => g.First()).ToList();

            // Each added item is tagged with its row's COMNO, which the rebuild in
            // comActType_SelectionChanged compares the rows against; a row is skipped when its
            // COMNO equals the running counter.
            uint comNo = 0;

            foreach (GPIOTypeAndParam d in dtFilter)
            {
                if (d.COMNO == comNo)
                {
                    continue;
                }

                ComboBoxHelper.AddItem(comActType, d.COMNAME, d.COMNO);

                comNo++;
            }

            // Selecting the first action type raises comActType_SelectionChanged, which lays out
            // the editors for it.
            comActType.SelectedIndex = 0;
        }

        private void comActType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (loading)
            {
                return;
            }

            if (comActType.Items.Count == 0)
            {
                return;
            }

            // A missing selection falls back to the first item; assigning the index to itself
            // leaves it unchanged.
            if (comActType.SelectedIndex < 0)
            {
                comActType.SelectedIndex = 0;
            }
            else
            {
                comActType.SelectedIndex = comActType.SelectedIndex;
            }

            // Editors from the previous action type are removed before new ones are laid out.
            gridControl.Children.Clear();
            gridControl.RowDefinitions.Clear();

            if (dtGPIOTypeAndParam == null || dtGPIOTypeAndParam.Count == 0)
            {
                return;
            }

            // the row of the action type chosen, in the direction chosen
            comActType.BindSource = dtGPIOTypeAndParam.FirstOrDefault(g => g.PARENT_NO == (uint)comGpioDir.SelectedValue && g.COMNO == (uint)((ComboBoxItem)comActType.SelectedItem).Tag);
            // BindSource keeps the action type's row; loadParam and btnSubmit_Click read it back.
            GPIOTypeAndParam rowGPIOType = (GPIOTypeAndParam)comActType.BindSource;

            if (rowGPIOType == null)
            {
                return;
            }

            GPIOType rowControlType = (GPIOType)comGpioDir.SelectedItem;
            if (rowControlType == null)
            {
                return;
            }

            string controlTypeVal = string.Empty;

            // Only the Input and Output directions get editors; any other direction closes the
            // window.
            if (rowControlType.TYPENO == (uint)GPIODir.Input)
            {
                controlTypeVal = "Input";
            }
            else if (rowControlType.TYPENO == (uint)GPIODir.Output)
            {
                controlTypeVal = "Output";
            }
            else
            {
                this.Close();
                return;
            }

            // Rows whose CONTROL_TYPE matches the direction name. Of these, only rows under the
            // direction with the chosen action type's COMNO get a grid row below.
            List<GPIOTypeAndParam> dtFilter = dtGPIOTypeAndParam.Where(g => g.CONTROL_TYPE.Equals(controlTypeVal)).ToList();

            int i = 0;
            foreach (GPIOTypeAndParam g in dtFilter)
            {
                if (comActType.SelectedItem == null)
                {
                    continue;
                }

                if (g.PARENT_NO != rowControlType.TYPENO)
                {
                    continue;
                }

                if (g.COMNO != (uint)((ComboBoxItem)comActType.SelectedItem).Tag)
                {
                    continue;
                }

                // Each matching row gets a 50-unit grid row, with its PARAMNAME in column 0 and,
                // for Input or Output rows, an editor grid in column 1.
                RowDefinition row = new RowDefinition();
                row.Height = new GridLength(50);
                gridControl.RowDefinitions.Add(row);

                TextBlock txtParam = new TextBlock();
                txtParam.Margin = new Thickness(5, 5, 2, 5);
                txtParam.Text = g.PARAMNAME;
                txtParam.SetValue(Grid.RowProperty, i);
                txtParam.SetValue(Grid.ColumnProperty, 0);
                txtParam.Width = 200;
                txtParam.VerticalAlignment = VerticalAlignment.Center;
                txtParam.HorizontalAlignment = HorizontalAlignment.Center;
                txtParam.FontSize = 15;

                // With MainCfg.IsAddControl set, the label's tooltip shows the row's VARFUNCTION.
                if (MainCfg.IsAddControl)
                {
                    txtParam.ToolTip = g.VARFUNCTION;
                }



                gridControl.Children.Add(txtParam);

                // The editor offers the opposite kind: an Input row lists Output types and an
                // Output row lists Input types. Any other CONTROL_TYPE gets no editor.
                string controlVal = g.CONTROL_TYPE;
                if (controlVal.Equals("Input"))
                {
                    controlVal = "Output";
                }
                else if (controlVal.Equals("Output"))
                {
                    controlVal = "Input";
                }

                if (controlVal.Equals("Input") || controlVal.Equals("Output"))
                {
                    UIElement ele = null;
                    Grid grid = new Grid();
                    grid.Margin = new Thickness(5, 5, 2, 5);
                    grid.SetValue(Grid.RowProperty, i);
                    grid.SetValue(Grid.ColumnProperty, 1);
                    grid.Width = 150;
                    grid.VerticalAlignment = VerticalAlignment.Center;
                    grid.HorizontalAlignment = HorizontalAlignment.Center;

                    // A GPIOType is built for each row of that kind from a filter text naming its
                    // TYPENO and TYPENAME. Entries with the same name and number are then merged.
                    List<GPIOType> gt = dtGPIOTypeAndParam.Where(l => l.CONTROL_TYPE.Equals(controlVal))
                        .Select(a => new GPIOType(" TYPENO = " + a.TYPENO + " AND TYPENAME = '" + a.TYPENAME + "'")).ToList();
                    gt = gt.GroupBy(t => new { TYPENAME = t.TYPENAME, TYPENO = t.TYPENO }).Select(t => t.First()).ToList();

                    // When types are found, the editor is a combo box over them plus a hidden
                    // value box; otherwise it is a plain digits-only box.
                    if (gt != null && gt.Count > 0)
                    {
                        // Named com plus the first type's TYPENO. BindControlOperate later
                        // registers the name so FindName can reach it.
                        string comName = "com" + gt[0].TYPENO;
                        MyComboBox combo = new MyComboBox();
                        combo.Name = comName;
                        combo.Margin = new Thickness(5, 2, 5, 2);
                        combo.Width = 130;
                        combo.Height = 25;

                        combo.BindName = TableCName.GPIOTYPE;
                        combo.DisplayMemberPath = "TYPENAME";
                        combo.SelectedValuePath = "TYPENO";

                        combo.ButtonStyle = this.Resources["MetroComboBoxButton"] as Style;
                        combo.ComboBoxItemStyle = this.Resources["ComboBoxItemStyle1"] as Style;
                        combo.BindSource = gt;
                        ele = combo;

                        string vararge = gt[0].TYPEVARARGE;
                        string range = gt[0].TYPERANGE;

                        string boxName = "box" + gt[0].TYPENO;
                        TextBox box = new TextBox();
                        box.Name = boxName;
                        box.Width = 100;
                        box.Height = 25;
                        box.VerticalContentAlignment = VerticalAlignment.Center;
                        box.BorderThickness = new Thickness(1);
                        box.BorderBrush = new SolidColorBrush(Colors.Gray);
                        box.FontSize = 14;
                        box.Margin = new Thickness(5, 2, 5, 2);
                        // Starts at 100 and stays hidden until a type whose name contains Delay is
                        // chosen.
                        box.Text = "100";
                        box.PreviewTextInput += TxtParam_PreviewTextInput;
                        box.Visibility = Visibility.Hidden;
                        grid.Children.Add(box);

                        // Indexes gt by SelectedIndex and looks up the box named after the
                        // selected type's TYPENO. For example, choosing a Delay type with TYPENO 7
                        // shows box7 if that name is registered.
                        combo.SelectionChanged += (s, c) =>
                        {
                            string tmpBoxName = "box" + gt[combo.SelectedIndex].TYPENO;
                            TextBox tmpBox = (TextBox)FindName(tmpBoxName);

                            if (tmpBox != null)
                            {
                                if (gt[combo.SelectedIndex].TYPENAME.Contains("Delay"))
                                {
                                    tmpBox.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    tmpBox.Visibility = Visibility.Hidden;
                                }
                            }
                        };
                    }
                    else
                    {
                        string boxName = "box" + g.TYPENO;
                        TextBox box = new TextBox();
                        box.Name = boxName;
                        box.Width = 130;
                        box.Height = 25;
                        box.VerticalContentAlignment = VerticalAlignment.Center;
                        box.BorderThickness = new Thickness(1);
                        box.BorderBrush = new SolidColorBrush(Colors.Gray);
                        box.FontSize = 14;
                        box.Margin = new Thickness(5, 2, 5, 2);
                        box.PreviewTextInput += TxtParam_PreviewTextInput;
                        ele = box;
                    }

                    // The value box, when one is made, is added to the grid before the combo box,
                    // which is the child order btnSubmit_Click reads.
                    gridControl.Children.Add(grid);
                    grid.Children.Add(ele);
                }

                i++;
            }

            // Binds the combo boxes and registers the new names, so the FindName calls in the
            // handlers can find them.
            BindControlOperate(gridControl);

            // loadParam clears gridControl and lays it out again with the port's current setting.
            loadParam();
        }

        private void TxtParam_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only digit characters pass: "12" is accepted, while "1a" or "-" is blocked. An empty
            // text passes, because All is true on an empty string.
            e.Handled = !e.Text.All(char.IsDigit);
        }

        /// <summary>
        /// When output channel names were read, they take over: each comma-separated entry is shown
        /// by its name and tagged with the part after a colon, or with the name itself, and nothing
        /// is selected. For example, "A:1,B" adds A tagged 1 and B tagged B. Otherwise fixedVal
        /// "2:5" adds 2 and 5, or an empty fixedVal with i = 3 adds 1 to 3.
        /// </summary>
        private void addOptions(MyComboBox com, int i, string fixedVal)
        {
            if (!string.IsNullOrEmpty(OutputChannelNames))
            {
                string[] vals = OutputChannelNames.Split(new char[] { ',' });
                foreach (string val1 in vals)
                {
                    string[] vs = val1.Split(new char[] { ':' });
                    if (vs.Length == 1)
                    {
                        ComboBoxHelper.AddItem(com, vs[0], vs[0]);
                        continue;
                    }

                    ComboBoxHelper.AddItem(com, vs[0], vs[1]);
                }

                return;
            }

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

        private void loadParam()
        {
            // Set for the whole rebuild, so selection events raised by it are ignored by the
            // direction and action-type handlers.
            loading = true;

            gridControl.Children.Clear();
            gridControl.RowDefinitions.Clear();

            int i = 0;
            // The row chosen in comActType_SelectionChanged. It is null until an action type has
            // been chosen, and FunHelper receives it as it is.
            GPIOTypeAndParam rowActType = (GPIOTypeAndParam)comActType.BindSource;

            // The port's current setting, keyed by table name. With none, the first action type is
            // selected (no rebuild follows, since loading is set) and no editors are built.
            Dictionary<string, string> paraMap = new FunHelper().GetControlParam(rowActType, comGPIONo);

            if (paraMap == null || paraMap.Count == 0)
            {
                comActType.SelectedIndex = 0;
                MakeGPIOInfo(paraMap);
                loading = false;
                return;
            }

            // Each row under the chosen direction with the chosen action type's COMNO gets a
            // 35-unit grid row with its PARAMNAME label.
            foreach (GPIOTypeAndParam g in dtGPIOTypeAndParam)
            {
                GPIOType rowControlType = (GPIOType)comGpioDir.SelectedItem;

                if (rowControlType == null)
                {
                    continue;
                }

                if (g.PARENT_NO != rowControlType.TYPENO)
                {
                    continue;
                }
                if (g.COMNO != (uint)((ComboBoxItem)comActType.SelectedItem).Tag)
                {
                    continue;
                }

                RowDefinition row = new RowDefinition();
                row.Height = new GridLength(35);
                gridControl.RowDefinitions.Add(row);

                TextBlock txtParam = new TextBlock();
                txtParam.Margin = new Thickness(5, 5, 2, 5);
                txtParam.Text = g.PARAMNAME;
                txtParam.VerticalAlignment = VerticalAlignment.Center;
                txtParam.HorizontalAlignment = HorizontalAlignment.Center;

                txtParam.SetValue(Grid.RowProperty, i);
                txtParam.SetValue(Grid.ColumnProperty, 0);

                gridControl.Children.Add(txtParam);

                if (MainCfg.IsAddControl)
                {
                    // The tooltip shows CONTROL_TYPE and VARFUNCTION on separate lines.
                    txtParam.ToolTip = g.CONTROL_TYPE + "\r" + g.VARFUNCTION;
                }

                string controlVal = g.CONTROL_TYPE;
                GPIOType rowControlType1 = (GPIOType)comGpioDir.SelectedItem;

                if (rowControlType1.TYPENO == (uint)GPIODir.Input)
                {
                    controlVal = "Input";
                }
                else if (rowControlType1.TYPENO == (uint)GPIODir.Output)
                {
                    controlVal = "Output";
                }
                else
                {
                    // A direction other than Input or Output closes the window with loading still
                    // set.
                    this.Close();
                    return;
                }

                // controlVal is now the direction's name, so rows of the same kind as the
                // direction get a label and no editor. For example, under Input an Input row is
                // label-only and an Output row gets an editor.
                bool isReadOnly = g.CONTROL_TYPE.Equals(controlVal);

                if (isReadOnly == false)
                {
                    UIElement ele = null;
                    Grid grid = new Grid();
                    grid.Margin = new Thickness(5, 5, 2, 5);
                    grid.SetValue(Grid.RowProperty, i);
                    grid.SetValue(Grid.ColumnProperty, 1);
                    grid.Width = 250;
                    grid.VerticalAlignment = VerticalAlignment.Center;
                    grid.HorizontalAlignment = HorizontalAlignment.Center;

                    // Types of the direction's kind, built from a filter text asking for TYPENO n
                    // and a TYPEDESC containing fixed. Entries with the same name and number are
                    // merged.
                    List<GPIOType> gt = dtGPIOTypeAndParam.Where(l => l.CONTROL_TYPE.Equals(controlVal))
                        .Select(a => new GPIOType(" TYPENO = '" + a.TYPENO + "' AND TYPEDESC LIKE '%fixed%'")).ToList();
                    gt = gt.GroupBy(t => new { TYPENAME = t.TYPENAME, TYPENO = t.TYPENO }).Select(t => t.First()).ToList();

                    if (gt != null && gt.Count > 0)
                    {
                        string comName = "com" + gt[0].TYPENO;
                        MyComboBox combo = new MyComboBox();
                        combo.Name = comName;
                        combo.Width = 130;
                        combo.Height = 25;
                        combo.FontSize = 14;

                        combo.BindName = TableCName.GPIOTYPE;
                        combo.DisplayMemberPath = "TYPENAME";
                        combo.SelectedValuePath = "TYPENO";
                        combo.BindSource = gt;
                        ele = combo;

                        string vararge = gt[0].TYPEVARARGE;
                        string range = gt[0].TYPERANGE;

                        // This is string concatenation, not addition: row 0 with TYPENO 3 gives
                        // box031, so each row's value box gets its own name.
                        string boxName = "box" + i + gt[0].TYPENO + 1;
                        TextBox box = new TextBox();
                        box.Name = boxName;
                        box.Width = 120;
                        box.Height = 25;
                        box.VerticalContentAlignment = VerticalAlignment.Center;
                        box.BorderThickness = new Thickness(1);
                        box.BorderBrush = new SolidColorBrush(Colors.Gray);
                        box.FontSize = 14;
                        box.Margin = new Thickness(5, 2, 5, 2);
                        box.Text = "100";
                        box.PreviewTextInput += TxtParam_PreviewTextInput;
                        box.Visibility = Visibility.Hidden;
                        grid.Children.Add(box);

                        // The closure keeps boxName, so it shows or hides this row's own box:
                        // shown when the chosen type's TYPENAME contains Delay.
                        combo.SelectionChanged += (s, c) =>
                        {
                            string tmpBoxName = boxName;
                            TextBox tmpBox = FindName(tmpBoxName) as TextBox;

                            if (tmpBox != null)
                            {
                                if (gt[combo.SelectedIndex].TYPENAME.Contains("Delay"))
                                {
                                    tmpBox.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    tmpBox.Visibility = Visibility.Hidden;
                                }
                            }
                        };
                    }
                    else
                    {
                        // Without fixed types the combo box gets no BindSource, so
                        // BindControlOperate gives it no items. The value box here is visible from
                        // the start.
                        string comName = "com" + g.TYPENO;
                        MyComboBox combo = new MyComboBox();
                        combo.Name = comName;
                        combo.Width = 130;
                        combo.Height = 25;

                        combo.BindName = TableCName.GPIOTYPE;
                        combo.DisplayMemberPath = "TYPENAME";
                        combo.SelectedValuePath = "TYPENO";
                        ele = combo;

                        // For example, row 2 with TYPENO 5 gives box25.
                        string boxName = "box" + i + g.TYPENO;
                        TextBox box = new TextBox();
                        box.Name = boxName;
                        box.Width = 90;
                        box.Height = 25;
                        box.VerticalContentAlignment = VerticalAlignment.Center;
                        box.BorderThickness = new Thickness(1);
                        box.BorderBrush = new SolidColorBrush(Colors.Gray);
                        box.FontSize = 14;
                        box.Margin = new Thickness(5, 2, 5, 2);
                        box.PreviewTextInput += TxtParam_PreviewTextInput;
                        grid.Children.Add(box);


                        combo.SelectionChanged += (s, c) =>
                        {
                            string tmpBoxName = boxName;
                            TextBox tmpBox = FindName(tmpBoxName) as TextBox;

                            if (tmpBox != null)
                            {
                                // Tests the selected item's ToString text rather than a TYPENAME.
                                if (combo.SelectedItem != null && combo.SelectedItem.ToString().Contains("Delay"))
                                {
                                    tmpBox.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    tmpBox.Visibility = Visibility.Hidden;
                                }
                            }
                        };
                    }

                    // As in the action-type layout, the value box is the grid's first child and
                    // the combo box its second.
                    gridControl.Children.Add(grid);
                    grid.Children.Add(ele);
                }

                i++;
            }

            // Registers the names made above; the closures' FindName calls depend on this.
            BindControlOperate(gridControl);

            // Copies the port's setting into the editors just built.
            MakeGPIOInfo(paraMap);

            loading = false;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Collects one "(type,value,0)" tuple per editor grid, in the order the grids sit in
            // gridControl.
            string strSQL = string.Empty;
            // Every child is looked at and only the column-1 grids are taken: a read-only row adds
            // its label and no grid.
            for (int i = 0; i < gridControl.Children.Count; i++)
            {
                string strTemp = string.Empty;
                UIElement uiElement = gridControl.Children[i];
                if (uiElement is Grid)
                {
                    Grid grid1 = (Grid)uiElement;

                    // A grid with a value box first and a combo box second gives (combo value, box
                    // value, 0). For example, type 4 with 100 typed gives "(4,100,0),".
                    if (grid1.Children.Count > 1 && grid1.Children[0] is TextBox)
                    {
                        TextBox box = (TextBox)grid1.Children[0];

                        if (box != null)
                        {
                            // An empty value box stops the submit before anything is written.
                            if (string.IsNullOrEmpty(box.Text))
                            {
                                return;
                            }
                        }

                        // UInt32.Parse throws on a value above 4294967295 or on non-digit text.
                        strTemp = string.Format("({0},{1},{2}),", UInt32.Parse(((MyComboBox)grid1.Children[1]).SelectedValue.ToString()), UInt32.Parse(box.Text), 0);
                    }
                    else
                    {
                        // A grid whose first child is not a value box is read as a combo box
                        // alone, giving (type,0,0).
                        strTemp = string.Format("({0},{1},{2}),", UInt32.Parse(((MyComboBox)grid1.Children[0]).SelectedValue.ToString()), 0, 0);
                    }
                }

                strSQL += strTemp;
            }

            if (!string.IsNullOrEmpty(strSQL))
            {
                // The trailing comma becomes a semicolon, so "(4,100,0),(2,0,0)," becomes
                // "(4,100,0),(2,0,0);".
                strSQL = strSQL.Substring(0, strSQL.Length - 1);
                strSQL += ";";
            }

            GPIOTypeAndParam cType = (GPIOTypeAndParam)comActType.BindSource;

            Dictionary<string, string> paraMap = new Dictionary<string, string>();
            // Stored under the GPIOGeneral key, the same key MakeGPIOInfo reads.
            paraMap[TableCName.GPIOGeneral] = strSQL;

            // Written through FunHelper with the direction, the tuples and the port box. On
            // failure the editors are left as they are.
            bool res = new FunHelper(cType).SetParamSQLInfo((uint)comGpioDir.SelectedValue, paraMap, comGPIONo);

            if (res == false)
            {
                return;
            }

            // On success the written setting is shown back in the editors.
            MakeGPIOInfo(paraMap);
        }

        /// <summary>
        /// Shows the port's setting in the editors: the n-th "(type,value,0)" tuple goes to the n-th
        /// editor grid, its type to the combo box and its value to the value box.
        /// </summary>
        private void MakeGPIOInfo(Dictionary<string, string> paraMap)
        {
            string setting;
            if (paraMap == null || !paraMap.TryGetValue(TableCName.GPIOGeneral, out setting))
            {
                return;
            }

            // The trailing semicolon is cut and the text is split on "),(", so
            // "(4,100,0),(2,0,0);" gives "(4,100,0" and "2,0,0)". Trim then strips the remaining
            // brackets.
            string[] tuples = setting.TrimEnd(';').Split(new string[] { "),(" }, StringSplitOptions.RemoveEmptyEntries);
            List<Grid> grids = gridControl.Children.OfType<Grid>().ToList();
            // Tuples and grids pair up by position; any extra on either side is left alone.
            for (int i = 0; i < tuples.Length && i < grids.Count; i++)
            {
                string[] vals = tuples[i].Trim('(', ')').Split(',');
                MyComboBox combo = grids[i].Children.OfType<MyComboBox>().FirstOrDefault();
                TextBox box = grids[i].Children.OfType<TextBox>().FirstOrDefault();
                if (combo != null)
                {
                    // The type text is converted to a uint before it is matched against the TYPENO
                    // values.
                    combo.SelectedValue = PublicMethod.StringConvertUInt32(vals[0]);
                }
                if (box != null && vals.Length > 1)
                {
                    box.Text = vals[1];
                }
            }
        }

        /// <summary>
        /// Binds the editors built into panel: each combo box lists its BindSource rows, and each named
        /// element is registered under its name, so FindName finds it.
        /// </summary>
        private void BindControlOperate(Panel panel)
        {
            // Recurses into nested panels, so editors inside the per-row grids are handled too.
            foreach (FrameworkElement element in panel.Children.OfType<FrameworkElement>())
            {
                MyComboBox combo = element as MyComboBox;
                if (combo != null && combo.BindSource != null)
                {
                    combo.ItemsSource = (System.Collections.IEnumerable)combo.BindSource;
                }
                if (!string.IsNullOrEmpty(element.Name))
                {
                    // RegisterName throws on a name already in use, so an existing registration is
                    // removed first and the newest element of that name wins.
                    if (FindName(element.Name) != null)
                    {
                        UnregisterName(element.Name);
                    }
                    RegisterName(element.Name, element);
                }
                if (element is Panel)
                {
                    BindControlOperate((Panel)element);
                }
            }
        }

        /// <summary>
        /// Sends default values for each row and closes the window after the last one has gone
        /// through.
        /// </summary>
        private void btnResetALL_Click(object sender, RoutedEventArgs e)
        {
            List<GPIOTypeAndParam> dtInfo = dtGPIOTypeAndParam;

            if (dtInfo == null || dtInfo.Count == 0)
            {
                MessageShowHelper.ShowInfo("FrmGPIO_9");
                return;
            }

            int i = 0;
            foreach (GPIOTypeAndParam g in dtInfo)
            {
                if (g.PARENT_NO == (uint)GPIODir.Input)
                {
                    // Input rows get ((COMNO + 1) << 8) plus the low level; COMNO 2 gives 768 plus
                    // PortLevel.Low.
                    g.Param = ((g.COMNO + 1) << 8) + (uint)PortLevel.Low;
                    g.Arge = 0;
                    g.ActTime = 0;
                }
                else if (g.PARENT_NO == (uint)GPIODir.Output)
                {
                    // Output rows alternate: even COMNO 4 gives (6 << 8) = 1536 plus
                    // PortLevel.High, and odd COMNO 3 gives (4 << 8) = 1024 plus PortLevel.Low.
                    if (g.COMNO % 2 == 0)
                    {
                        g.Param = ((g.COMNO + 2) << 8) + (uint)PortLevel.High;
                        g.Arge = 0;
                        g.ActTime = 0;
                    }
                    else
                    {
                        g.Param = ((g.COMNO + 1) << 8) + (uint)PortLevel.Low;
                        g.Arge = 0;
                        g.ActTime = 0;
                    }
                }

                // Each row is sent twice, once for the setting and once for its arguments, against
                // the port chosen in comGPIONo. Rows under neither direction are sent with the
                // values they already hold.
                GPIOOperate comOpers = new GPIOOperate(g, comGPIONo, GPIOOperate.Operate.UpdateOperate);
                bool res = DeviceCommon.ComDoOperate(comOpers);

                // The reset stops when either operation fails. Rows already sent stay changed when
                // it stops.
                GPIOOperate argeOpers = new GPIOOperate(g, comGPIONo, GPIOOperate.Operate.UpdateArgeOperate);
                res &= DeviceCommon.ComDoOperate(argeOpers);

                if (res == false)
                {
                    return;
                }

                // After the last row, TransferData is called with the result; a false return
                // leaves the window open.
                if (dtInfo.Count() == i + 1)
                {
                    if (!CmdClient.TransferData(res))
                    {
                        return;
                    }
                }
                i++;

            }

            this.Close();
        }

        /// <summary>
        /// 获取所有通道名称
        /// </summary>
        private void getAllChannelNames()
        {
            // Reads the Delay, TrigOut, Output and Input channel names. The last two are kept in
            // this window and in MainCfg.
            MainCfg.DelayNames = CmdClient.GetChannelsProName("Delay");

            MainCfg.TriggerNames = CmdClient.GetChannelsProName("TrigOut");

            OutputChannelNames = CmdClient.GetChannelsProName("Output");
            InputChannelNames = CmdClient.GetChannelsProName("Input");
            MainCfg.InputChannelNames = InputChannelNames;
            MainCfg.OutputChannelNames = OutputChannelNames;
        }
    }
}
