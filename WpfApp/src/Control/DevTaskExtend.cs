using System.Collections.Generic;
using System.Threading;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp.Control
{
    public static class DevTaskExtend
    {
        /// <summary>
        /// Queues task last in a channel's collection (the top of the stack goes first) and has the
        /// waiting tasks sent to the current device on a worker thread; what went out is no longer
        /// among CSysMess.HaveGain.
        /// </summary>
        public static void Enqueue(this Stack<DevTaskMess> tasks, DevTaskMess task)
        {
            lock (tasks)
            {
                DevTaskMess[] waiting = tasks.ToArray();
                tasks.Clear();
                tasks.Push(task);
                for (int i = waiting.Length - 1; i >= 0; i--)
                    tasks.Push(waiting[i]);
            }
            ThreadPool.QueueUserWorkItem(state =>
            {
                DevRelatedInfo rel = DevDataOpr.Instance.CurRelatedInfo;
                if (rel == null)
                    return;
                List<string> sent = DevTaskInfoQueue.SendTasks(rel);
                lock (CSysMess.HaveGain)
                    foreach (string mess in sent)
                        CSysMess.HaveGain.Remove(mess);
            });
        }
    }
}
