using System.Collections.Generic;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>The holders the channel strips share: the current device, its strips and its channels' task collections.</summary>
    public static class GlobalVar
    {
        /// <summary>The client's state (WpfApp.CSysMess), as the strips name it here.</summary>
        public class CSysMess : WpfApp.CSysMess
        {
        }

        /// <summary>The device tasks (DevOperate.DevTaskInfoQueue), as the strips name them here.</summary>
        public class DevTaskInfoQueue : DevOperate.DevTaskInfoQueue
        {
        }

        public static DevRelatedInfo CurDevice
        {
            get { return DevDataOpr.Instance.CurRelatedInfo; }
        }

        /// <summary>The strip each channel has, by channel (filled as the strips load).</summary>
        public static readonly Dictionary<string, GainControl> GainControlMap = new Dictionary<string, GainControl>();

        // AGC panel
        /// <summary>Whether the devices are powered on: the AGC panel's switches go out only then.</summary>
        public static bool m_isPowerOn = true;

        /// <summary>
        /// The task collection (DevTaskInfoQueue.FloVcaMap) of each channel of the current device,
        /// by language and channel name: its inputs from 0, then its outputs.
        /// </summary>
        public static Dictionary<string, Dictionary<string, uint>> InputChanMap
        {
            get
            {
                Dictionary<string, uint> chans = new Dictionary<string, uint>();
                DevRelatedInfo rel = CurDevice;
                if (rel != null)
                {
                    for (int i = 0; i < rel.Input.Length; i++)
                        chans[rel.Input[i]] = (uint)i;
                    for (int i = 0; i < rel.Output.Length; i++)
                        if (!chans.ContainsKey(rel.Output[i]))
                            chans[rel.Output[i]] = (uint)(rel.Input.Length + i);
                }
                return new Dictionary<string, Dictionary<string, uint>> { { CSysMess.CSW.Language, chans } };
            }
        }
    }
}
