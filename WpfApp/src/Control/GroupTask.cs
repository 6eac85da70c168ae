using System.Collections.Generic;
using System.Windows;
using DevOperate;

namespace WpfApp.Control
{
    /// <summary>
    /// The strips' groups and gain tasks: the group buttons of each language, a group's property on
    /// the elements that belong to it, and the gain messages made for the device.
    /// </summary>
    public static class GroupTask
    {
        // made on first use, so that the gain members work where no WPF type can load
        private static readonly object sync = new object();
        private static Dictionary<string, Dictionary<string, SelectableButton>> groupChanModelMap;
        private static Dictionary<string, DependencyProperty> groupProperties;

        /// <summary>The gain each channel was last given, in SendMess.Global.</summary>
        public static readonly StackItem SendMess = new StackItem();

        /// <summary>Every gain message made, in order.</summary>
        public static readonly Queue<string> GainNowQueue = new Queue<string>();

        /// <summary>The group buttons of a strip, by language (the current one is always there).</summary>
        public static Dictionary<string, Dictionary<string, SelectableButton>> GroupChanModelMap
        {
            get
            {
                lock (sync)
                {
                    if (groupChanModelMap == null)
                        groupChanModelMap = new Dictionary<string, Dictionary<string, SelectableButton>>();
                    if (!groupChanModelMap.ContainsKey(CSysMess.CSW.Language))
                        groupChanModelMap.Add(CSysMess.CSW.Language, new Dictionary<string, SelectableButton>());
                    return groupChanModelMap;
                }
            }
        }

        /// <summary>The attached property that holds an element's group of the model model ("Group" + model).</summary>
        public static DependencyProperty GetGroupProperty(string model)
        {
            lock (sync)
            {
                if (groupProperties == null)
                    groupProperties = new Dictionary<string, DependencyProperty>();
                DependencyProperty property;
                if (!groupProperties.TryGetValue(model ?? "", out property))
                {
                    property = DependencyProperty.RegisterAttached("Group" + model, typeof(object), typeof(GroupTask));
                    groupProperties.Add(model ?? "", property);
                }
                return property;
            }
        }

        /// <summary>The gain (dB) in a message: its value's low byte, two's complement.</summary>
        public static double GetGain(StackItem item)
        {
            string key;
            uint value;
            BitOperation.ParseMess(item.Send, out key, out value);
            return (sbyte)(byte)value;
        }

        /// <summary>
        /// Gives the strip's channel the gain and queues the message of item's parameter for it,
        /// keeping the byte above the gain as the message has it.
        /// </summary>
        public static void SetGainCommond(GainControl gc, StackItem item, double gain)
        {
            string key;
            uint value;
            if (!BitOperation.ParseMess(item.Send, out key, out value))
                return;
            Param p = DevMess.Pdlst.Find(d => string.Equals(d.Key, key, System.StringComparison.OrdinalIgnoreCase));
            if (p == null)
                return;
            lock (SendMess.Global)
                SendMess.Global[gc.Channel] = (byte)(sbyte)System.Math.Round(gain);
            GainControl.UpdateGainValue(gc.CurRel, gc.CurMess, gc.Channel, gc.ChannelType, p.Name.TrimEnd('\''), (byte)(value >> 8));
        }
    }
}
