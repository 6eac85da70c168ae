using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>The tasks waiting for the device, by channel (the one to go first on top).</summary>
    public class DevTaskInfoQueue
    {
        public static Dictionary<uint, Stack<DevTaskMess>> FloVcaMap = new Dictionary<uint, Stack<DevTaskMess>>();

        /// <summary>Sends every waiting task to the device rel (each message as a parameter write), empties the collections and returns the messages sent.</summary>
        public static List<string> SendTasks(DevRelatedInfo rel)
        {
            List<Stack<DevTaskMess>> stacks;
            lock (FloVcaMap)
                stacks = new List<Stack<DevTaskMess>>(FloVcaMap.Values);
            // one lock at a time: the writers take a channel's collection and the map in either order
            List<DevTaskMess> tasks = new List<DevTaskMess>();
            foreach (Stack<DevTaskMess> stack in stacks)
                lock (stack)
                    while (stack.Count > 0)
                        tasks.Add(stack.Pop());
            List<string> sent = new List<string>();
            foreach (DevTaskMess task in tasks)
            {
                foreach (string mess in task.Par)
                {
                    string key;
                    uint value;
                    if (BitOperation.ParseMess(mess, out key, out value))
                        rel.DevMess.SetParam(new Param(key, value), true);
                    sent.Add(mess);
                }
            }
            return sent;
        }
    }
}
