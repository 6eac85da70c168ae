/*
 * Drives the echo-cancellation routing panel with sixteen local-input, sixteen remote-input and
 * sixteen output toggle buttons. ResetButton builds maps from parameter keys to buttons, then
 * labels the buttons from the global unit info and checks them from the current device message.
 * The click handlers write 0 to one of two parameter paths, picked by the button's new checked
 * state. Automatic mixing and the two level combo boxes each write one parameter. All reads and
 * writes go to the global device message returned by CurMess.
 */
using DevOperate;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WpfApp.Control;

namespace WpfApp.Control
{
    /// <summary>
    /// AECControl.xaml 的交互逻辑
    /// </summary>
    public partial class AECControl : UserControl
    {
        /// <summary>
        /// The suffix after "e10a1" is the channel index in hex, 0 to f.
        /// </summary>
        Dictionary<string, SelectableButton> localBtnList;
        Dictionary<string, SelectableButton> remoteBtnList;
        /// <summary>
        /// Keys run b43b10 to b43b1f but map to the buttons in reverse order within each group of
        /// eight.
        /// </summary>
        Dictionary<string, SelectableButton> outputBtnList;
        public AECControl()
        {
            InitializeComponent();

            SetLanguage();
            ResetButton();

            // Both events lead to ResetButton.
            CGlobalVar.m_gSysControl.CurDeviceChanged += CSysMess_CurDeviceChanged;
            CGlobalVar.m_gSysControl.CurDMChanged += CSysMess_CurDMChanged;
        }
        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            ResetButton();
        }

        /// <summary>
        /// Data changes on other devices are ignored; only the message currently shown triggers a
        /// refresh.
        /// </summary>
        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            if (dm == CurMess)
                ResetButton();
        }

        public virtual void SetLanguage()
        {
            try
            {

            }
            catch { };
        }
        public DevMess CurMess
        {
            get
            {

                return CGlobalVar.m_gDevMess;
            }
        }
        public DevRelatedInfo DevRel
        {
            get
            {
                return CGlobalVar.m_gDevRelatedInfo;
            }
        }

        public string InChannel
        {
            get;
            set;
        }
        public string OutChannel
        {
            get;
            set;
        }
        internal void ResetButton()
        {
            // The refresh runs only when a device message exists and its matrix state is 0 or 1;
            // otherwise labels, check states and the maps stay as they were, and the maps stay
            // null before the first refresh.
            if (null != CurMess && (0 == CurMess.MATRIX.STATE || 1 == CurMess.MATRIX.STATE))
            {
                localBtnList = new Dictionary<string, SelectableButton> { { "e10a10", btnLocalIn0 }, { "e10a11", btnLocalIn1 }, { "e10a12", btnLocalIn2 }, { "e10a13", btnLocalIn3 },
                { "e10a14", btnLocalIn4 }, { "e10a15", btnLocalIn5 }, { "e10a16", btnLocalIn6 }, { "e10a17", btnLocalIn7 }, { "e10a18", btnLocalIn8 }, { "e10a19", btnLocalIn9 },
                { "e10a1a", btnLocalIn10 }, { "e10a1b", btnLocalIn11 }, { "e10a1c", btnLocalIn12 }, { "e10a1d", btnLocalIn13 }, { "e10a1e", btnLocalIn14 }, { "e10a1f", btnLocalIn15 } };

                remoteBtnList = new Dictionary<string, SelectableButton> { { "e11a10", btnRemoteIn0 }, { "e11a11", btnRemoteIn1 },
                { "e11a12", btnRemoteIn2 }, { "e11a13", btnRemoteIn3 }, { "e11a14", btnRemoteIn4 }, { "e11a15", btnRemoteIn5 },
                { "e11a16", btnRemoteIn6 }, { "e11a17", btnRemoteIn7 }, { "e11a18", btnRemoteIn8 }, { "e11a19", btnRemoteIn9 },
                { "e11a1a", btnRemoteIn10 }, { "e11a1b", btnRemoteIn11 }, { "e11a1c", btnRemoteIn12 }, { "e11a1d", btnRemoteIn13 },
                { "e11a1e", btnRemoteIn14 }, { "e11a1f", btnRemoteIn15 } };

                outputBtnList = new Dictionary<string, SelectableButton> {

                        { "b43b17", btnOut0 }, { "b43b16", btnOut1 }, { "b43b15", btnOut2 }, { "b43b14", btnOut3 },
                        { "b43b13", btnOut4 }, { "b43b12", btnOut5 }, { "b43b11", btnOut6 }, { "b43b10", btnOut7 },
                        { "b43b1f", btnOut8 }, { "b43b1e", btnOut9 }, { "b43b1d", btnOut10 }, { "b43b1c", btnOut11 }, 
                        { "b43b1b", btnOut12 }, { "b43b1a", btnOut13 }, { "b43b19", btnOut14 }, { "b43b18", btnOut15 } };

                // Each count must stay at or below 16, since each map holds exactly sixteen keys
                // and a missing key throws. For i = 10, "{0:x}" gives "a", so the key is e10a1a.
                for (int i = 0; i < CGlobalVar.m_gUnitInfo.LocalInCount; i++)
                {
                    localBtnList[string.Format("e10a1{0:x}", i)].Text = SysControl.GetChannelName(CGlobalVar.m_gUnitInfo.LocalIn[i]);
                    localBtnList[string.Format("e10a1{0:x}", i)].IsSelected = false;
                    // A local button reflects the e11a1 parameter of the same index, with Level 0
                    // meaning checked; LocalBtn_Click writes that same path when the button is
                    // checked.
                    Param p = CurMess.GetParam(string.Format("e11a1{0:x}", i));
                    if (p.IsValid() && p.Level == 0)
                        localBtnList[string.Format("e10a1{0:x}", i)].IsSelected = true;
                }

                for (int i = 0; i < CGlobalVar.m_gUnitInfo.RemoteInCount; i++)
                {
                    remoteBtnList[string.Format("e11a1{0:x}", i)].Text = SysControl.GetChannelName(CGlobalVar.m_gUnitInfo.RemoteIn[i]);
                    remoteBtnList[string.Format("e11a1{0:x}", i)].IsSelected = false;
                    Param p = CurMess.GetParam(string.Format("e10a1{0:x}", i));
                    if (p.IsValid() && p.Level == 0)
                        remoteBtnList[string.Format("e11a1{0:x}", i)].IsSelected = true;
                }

                // With the reversed map, index 0 labels btnOut7 and index 8 labels btnOut15; the
                // checked state comes from b21b1 of the same index having a first A0 of 0.
                for (int i = 0; i < CGlobalVar.m_gUnitInfo.LocalOutCount; i++)
                {
                    outputBtnList[string.Format("b43b1{0:x}", i)].Text = SysControl.GetChannelName(CGlobalVar.m_gUnitInfo.LocalOut[i]);
                    outputBtnList[string.Format("b43b1{0:x}", i)].IsSelected = false;
                    Param p = CurMess.GetParam(string.Format("b21b1{0:x}", i));
                    if (p.IsValid() && p.Vals[0].A0 == 0)
                        outputBtnList[string.Format("b43b1{0:x}", i)].IsSelected = true;
                }
            }
        }
        /// <summary>
        /// Title is used as the hex channel suffix and lowered, so "A" gives "a". A checked button
        /// writes 0 to e11a1 plus that suffix, an unchecked one to e10a1. Exceptions are swallowed
        /// and the button keeps its clicked state.
        /// </summary>
        private void LocalBtn_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton thisBtn = (SelectableButton)sender;
            thisBtn.IsSelected = !thisBtn.IsSelected;
            try
            {
                if (thisBtn.IsSelected == true)
                    SysControl.SetParam(CurMess, "e11a1" + thisBtn.Title.ToLower(), 0);
                else
                    SysControl.SetParam(CurMess, "e10a1" + thisBtn.Title.ToLower(), 0);
            }
            catch { }

        }

        private void RemoteBtn_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton thisBtn = (SelectableButton)sender;
            thisBtn.IsSelected = !thisBtn.IsSelected;
            try
            {
                if (thisBtn.IsSelected == true)
                    SysControl.SetParam(CurMess, "e10a1" + thisBtn.Title.ToLower(), 0);
                else
                    SysControl.SetParam(CurMess, "e11a1" + thisBtn.Title.ToLower(), 0);
            }
            catch { }
        }

        /// <summary>
        /// Checked writes 0 to b21b1 plus the title, the path ResetButton reads; unchecked writes 0
        /// to b43b1.
        /// </summary>
        private void OutputBtn_Click(object sender, RoutedEventArgs e)
        {
            SelectableButton thisBtn = (SelectableButton)sender;
            thisBtn.IsSelected = !thisBtn.IsSelected;
            try
            {
                if (thisBtn.IsSelected == true)
                    SysControl.SetParam(CurMess, "b21b1" + thisBtn.Title.ToLower(), 0);
                else
                    SysControl.SetParam(CurMess, "b43b1" + thisBtn.Title.ToLower(), 0);
            }
            catch { }
        }

        /// <summary>
        /// The written value is the inverse of the check state: unchecked sends 1, checked sends 0.
        /// </summary>
        private void btnAutoMix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (btnAutoMix.IsChecked == false)
                    SysControl.SetParam(CurMess, "a11innccut10", 1);
                else
                    SysControl.SetParam(CurMess, "a11innccut10", 0);
            }
            catch { }
        }

        /// <summary>
        /// The index is scaled by 256, so index 3 sends 768. An index of -1, as a cleared selection
        /// gives, writes nothing. Unlike the button handlers, a failing write here is not caught.
        /// </summary>
        private void comANELevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comANELevel.SelectedIndex != -1)
                SysControl.SetParam(CurMess, "e10a80"
    , comANELevel.SelectedIndex * 256);
        }

        private void comNoiseLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comNoiseLevel.SelectedIndex != -1)
            SysControl.SetParam(CurMess, "e11a80"
                , comNoiseLevel.SelectedIndex * 256);
        }
    }
}
