using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>One task for a device: the messages it writes (BitOperation messages), its kind, whether its answer is checked and how often it is sent again.</summary>
    public class DevTaskMess
    {
        public List<string> Par = new List<string>();
        public TaskType Task;
        public bool NeedCheck;
        public int NeedReCount;
    }
}
